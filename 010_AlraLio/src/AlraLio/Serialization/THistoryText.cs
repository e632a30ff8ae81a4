/*
 * Saves text to XML files and restores it in three shapes: one string, a list of strings, or one
 * string split into lines and stored as a list. SaveSplit pairs with RestoreSplit, which joins the
 * stored lines back using the platform newline. The other Save overloads pair with the Restore
 * overload of the same type, since the XmlSerializer type must match. Every method catches all
 * exceptions and returns false, and each Save creates the target folder when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace AlraLio.Serialization
{
    class THistoryText
    {
        /// <summary>
        /// Writes the text as a single XML string element, which only Restore(string, out string)
        /// reads back.
        /// </summary>
        public static bool Save(string SaveFileLocation, string Text)
        {
            try
            {
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(SaveFileLocation)) && Directory.Exists(Path.GetDirectoryName(SaveFileLocation)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SaveFileLocation));
                }
                using (StreamWriter sw = new StreamWriter(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(string));
                    serializer.Serialize(sw, Text);
                    sw.Flush();
                    sw.Close();

                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        public static bool Save(string SaveFileLocation, List<string> LText)
        {
            try
            {
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(SaveFileLocation)) && Directory.Exists(Path.GetDirectoryName(SaveFileLocation)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SaveFileLocation));
                }
                // Serializes as List<string>, the same type both Restore(string, out List<string>)
                // and RestoreSplit read.
                using (StreamWriter sw = new StreamWriter(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                    serializer.Serialize(sw, LText);
                    sw.Flush();
                    sw.Close();

                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        public static bool SaveSplit(string SaveFileLocation, string LText)
        {
            try
            {
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(SaveFileLocation)) && Directory.Exists(Path.GetDirectoryName(SaveFileLocation)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SaveFileLocation));
                }
                // Splitting on both CR and LF and removing empty entries drops blank lines. For
                // example, "a\r\n\r\nb" becomes ["a", "b"], so the blank line does not come back
                // on restore.
                List<string> List_Text = LText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                using (StreamWriter sw = new StreamWriter(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                    serializer.Serialize(sw, List_Text);
                    sw.Flush();
                    sw.Close();

                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// LText is set to an empty list before anything else, so the caller gets a non-null list
        /// even when false is returned.
        /// </summary>
        public static bool Restore(string SaveFileLocation, out List<string> LText)
        {
            StreamReader sr = null;
            LText = new List<string>();
            try
            {
                // A missing file returns false without touching LText further.
                if (File.Exists(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                    sr = new StreamReader(SaveFileLocation);
                    LText = (List<string>)(serializer.Deserialize(sr));
                    sr.Close();
                    sr = null;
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

        /// <summary>
        /// Text starts as an empty string, so a false result yields "" and not null.
        /// </summary>
        public static bool Restore(string SaveFileLocation, out string Text)
        {
            StreamReader sr = null;
            Text = "";
            try
            {
                if (File.Exists(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(string));
                    sr = new StreamReader(SaveFileLocation);
                    Text = (string)(serializer.Deserialize(sr));
                    sr.Close();
                    sr = null;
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

        /// <summary>
        /// Reads the list that SaveSplit wrote and rebuilds a single string from it.
        /// </summary>
        public static bool RestoreSplit(string SaveFileLocation, out string Text)
        {
            List<string> LText = new List<string>();
            StreamReader sr = null;
            Text = "";
            try
            {
                if (File.Exists(SaveFileLocation))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<String>));
                    sr = new StreamReader(SaveFileLocation);
                    LText = (List<string>)(serializer.Deserialize(sr));
                    sr.Close();
                    sr = null;
                    // Each stored line gets Environment.NewLine appended, so the result ends with
                    // a newline. On Windows, ["a", "b"] becomes "a\r\nb\r\n".
                    foreach (var T in LText)
                    {
                        Text = Text + T + System.Environment.NewLine;
                    }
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
