using System;
using System.Collections.Generic;
using System.IO;

namespace Manifest
{
    public static class ManifestUtils
    {
        public const string MANIFEST_FILENAME = "manifest.xml";

        /// <summary>
        /// The manifests of the wizards of a folder: each sub-folder holding a manifest.xml that
        /// can be read, in name order. Empty when the folder does not exist.
        /// </summary>
        public static List<AManifest> GetAvailableManifests(string wizardFolder)
        {
            List<AManifest> LManifest = new List<AManifest>();
            if (!Directory.Exists(wizardFolder))
            {
                return LManifest;
            }
            List<string> LDirectory = new List<string>(Directory.GetDirectories(wizardFolder));
            LDirectory.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string directory in LDirectory)
            {
                string file = Path.Combine(directory, MANIFEST_FILENAME);
                if (File.Exists(file))
                {
                    AManifest manifest = new XMLManifest();
                    if (manifest.ReadManifest(file))
                    {
                        LManifest.Add(manifest);
                    }
                }
            }
            return LManifest;
        }

        /// <summary>
        /// Firmware version of a binary image, from its "BINIMG_" text (for example
        /// "BINIMG_4.6.14.1_ARM" gives "4.6.14.1"); null when the image holds none or several.
        /// </summary>
        public static string GetBinImageSWVersion(string binImageFile)
        {
            List<string> strlist = new List<string>();
            if (Tools.ByteArray.ToolByteArray.CatchPatternInFile("BINIMG_", binImageFile, ref strlist) && strlist.Count == 1)
            {
                return new Tools.VersionNumber(strlist[0]).VersionNumbersAsString;
            }
            return null;
        }

        /// <summary>
        /// True when the firmware version (as VersionNumbersAsString gives it) is one of the
        /// manifest's; a manifest naming no version suits none.
        /// </summary>
        public static bool IsCompatibleSWVersion(AManifest manifest, string swVersion)
        {
            return swVersion != null && manifest.GetCompatibleSWVersions.Contains(swVersion);
        }
    }
}
