using System;
using System.IO;
using System.Xml.Serialization;

namespace AlraLio
{
    /// <summary>
    /// Saves and loads TEphemeris as XML. Failures are logged to log and reported as false or null,
    /// never thrown.
    /// </summary>
    public class TEphemerisUtility
    {        
        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.MANAGER, (int)Tools.ApplicationSystem.ID.EPHEMERIS, Tools.Vortex.Collect);

        /// <summary>
        /// The file name is the ephemeris's own date prefix, then DeviceName, then ".Eph"; a file
        /// already at that path is overwritten by StreamWriter.
        /// </summary>
        public bool SaveInFile(TEphemeris TA, string DirPath, string DeviceName)
        {
            if (!Directory.Exists(DirPath))//check if the directory exists or not
            {
                try
                {
                    Directory.CreateDirectory(DirPath);//create folder
                }
                catch (Exception)
                {
                    // set error info
                    log.SetError("Cannot create output directory : " + DirPath);
                    return false;
                }
            }

            // attach prefix with the date
            string sDateTime = TA.GetDateTime().ToString("dd_MM_yyyy_HH_mm_ss_");

            // add to the device name the extention of the file
            string sFileNameIQ = sDateTime + DeviceName + ".Eph";

            // Create a Path Where to save the files
            string newpath = Path.Combine(DirPath, sFileNameIQ);

            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(TEphemeris));
                StreamWriter myWriter = new StreamWriter(newpath);
                mySerializer.Serialize(myWriter, TA);
                myWriter.Close();

            }
            catch (Exception ex)
            {
                log.SetError("SaveInFile :" + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// this function read file using serialization
        /// </summary>
        /// <param name="Path">File to read</param>
        /// <returns></returns>
        public TEphemeris LoadFromFile(string Path)
        {
            // A missing file returns null without logging, so callers can only tell it apart from
            // a parse failure by the log.
            if (!File.Exists(Path))
            {
                return null;
            }

            TEphemeris TA = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(TEphemeris));
                StreamReader myReader = new StreamReader(Path);
                TA = (TEphemeris)mySerializer.Deserialize(myReader);
                myReader.Close();
            }
            catch (Exception ex)
            {
                log.SetError("LoadFromFile :" + ex.ToString());
                return null;
            }

            return TA;
        }
    }
}
