// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.IO;
using System.IO.Compression;

namespace SharpKml.Engine
{
    /// <summary>A KMZ archive: a zip holding the document as doc.kml.</summary>
    public class KmzFile
    {
        public const string DefaultKmlName = "doc.kml";

        private readonly KmlFile _kml;

        private KmzFile(KmlFile kml)
        {
            _kml = kml;
        }

        public static KmzFile Create(KmlFile kml)
        {
            return new KmzFile(kml);
        }

        /// <summary>Writes the zip to the stream, which is left open.</summary>
        public void Save(Stream stream)
        {
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                ZipArchiveEntry entry = archive.CreateEntry(DefaultKmlName);
                using (Stream entryStream = entry.Open())
                {
                    _kml.Save(entryStream);
                }
            }
        }
    }
}
