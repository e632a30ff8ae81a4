/*
 * Writes two string lists, a history and a content list, into one XML file and reads them back.
 * Both methods return false instead of throwing. Save first creates the target folder when the
 * path names one that is missing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace AlraLio.Serialization
{
    public class THistoryContents
    {
        [Serializable]
        public class HistoryContent
        {
            /// <summary>
            /// A list left null is not written to the XML, and on Restore such a list comes back
            /// null.
            /// </summary>
            public List<string> History = null;
            public List<string> Content = null;
        }

        public static bool Save(string SaveFileLocation,
                                List<string> history, 
                                List<string> content)
        {
            HistoryContent Source = new HistoryContent();
            Source.History = history;
            Source.Content = content;
            try
            {
                // GetDirectoryName returns an empty string for a bare file name (the current
                // folder), so in that case no folder is created.
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(SaveFileLocation)) && Directory.Exists(Path.GetDirectoryName(SaveFileLocation)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SaveFileLocation));
                }
                // StreamWriter replaces any existing file at this path.
                using (StreamWriter sw = new StreamWriter(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(HistoryContent));
                    serializer.Serialize(sw, Source);
                    sw.Flush();
                    sw.Close();

                }
            }
            catch (Exception e)
            {
                // Any failure, whether in folder creation, I/O or serialization, ends here with
                // false and the exception is dropped.
                return false;
            }
            return true;
        }

        /// <summary>
        /// history and content are set to empty lists first, so a false result still leaves the
        /// caller with non-null lists.
        /// </summary>
        public static bool Restore(string SaveFileLocation, out List<string> history, out List<string> content)
        {
            StreamReader sr = null;
            history = new List<string>();
            content = new List<string>();
            try
            {
                // A missing file is not treated as an error, but it returns false and leaves the
                // empty lists in place.
                if (File.Exists(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(HistoryContent));
                    sr = new StreamReader(SaveFileLocation);
                    HistoryContent Dest = (HistoryContent)(serializer.Deserialize(sr));
                    sr.Close();
                    sr = null;
                    history = Dest.History;
                    content = Dest.Content;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (sr != null)
                {
                    sr.Close();
                }
                return false;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
    }
}
