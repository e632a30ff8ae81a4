/*
 * Collects the paths of files that look like NMEA logs. Each constructor passes paths to Add. Add
 * checks a single file, or the top-level files of a folder, with CheckNMEA and appends each match
 * to NMEAFiles. CheckNMEA reads the start of a file and scores the '$'-separated pieces that look
 * like talker or PSTM sentences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Tools.GNSS
{
  
    public class NMEAContentCheck
    {
        public List<String> NMEAFiles { get; set; }
        public NMEAContentCheck()
        {
            NMEAFiles = new List<String>();
        }
        public NMEAContentCheck(string LocationResearch)
        {
            NMEAFiles = new List<String>();            
            Add(LocationResearch);
        }
        public NMEAContentCheck(List<String> Lfiles)
        {
            NMEAFiles = new List<String>(); 
            foreach (String s in Lfiles)
                Add(s);
        }
        /// <summary>
        /// A folder is scanned only at its top level; subfolders are not searched. The folder path
        /// itself then fails CheckNMEA, so only files are added. Paths are not checked for
        /// duplicates, so adding the same file twice lists it twice.
        /// </summary>
        public void Add(string LocationResearch)
        {
            /*
             *  in order to determine if a file type concern NMEA we store a heading part and then count ID inside
             */

            if (Directory.Exists(LocationResearch))
            {

                foreach (string filename in Directory.GetFiles(LocationResearch, "*"))
                {
                    if (CheckNMEA(filename))
                        NMEAFiles.Add(filename);

                }

            }
            if (CheckNMEA(LocationResearch))
                NMEAFiles.Add(LocationResearch);
        }
        /// <summary>
        /// Rejects folders, missing files, exe and archive extensions (in any case) and hidden or
        /// temporary files before reading anything.
        /// </summary>
        bool CheckNMEA(string filename)
        {

            if (Directory.Exists(filename))
                return false;
            if (!File.Exists(filename))
                return false;
            string ext = Path.GetExtension(filename).ToLower().Replace(".", "");
            if (ext == "exe" || ext == "zip" || ext == "tar" || ext == "tgz" || ext == "rar")
                return false;
            FileAttributes attributes = File.GetAttributes(filename);
            if ((attributes & FileAttributes.Temporary) == FileAttributes.Temporary) return false;
            if ((attributes & FileAttributes.Hidden) == FileAttributes.Hidden) return false;
            try
            {
                using (FileStream fs = IOService.OpenReadOnly(filename))
                {
                    // Reads up to 30 blocks of 1024 bytes and decodes each block as UTF-8 on its
                    // own, so a sentence cut at a block edge is tested as two pieces.
                    byte[] b = new byte[1024];
                    int count = 0;
                    for (int i = 0; i < 30; i++)
                    {
                        int read = fs.Read(b, 0, 1024);
                        if (read > 0)
                        {
                            String[] st = System.Text.Encoding.UTF8.GetString(b, 0, read).Split('$');
                            // A block is scored only when it contains at least three '$'.
                            if (st.Count() > 3)
                            {
                                foreach (String s in st)
                                {
                                    // A piece scores 1 when it has a comma, an asterisk and one of
                                    // the talker markers, and 1 more for GGA or RMC. Example: six
                                    // "$GPGGA,...*hh" sentences score 12.
                                    if (s.ToString().Trim().Contains(",") && s.ToString().Trim().Contains("*")) // check whether string contain expected
                                    {
                                        if (s.ToString().Trim().Contains("GP") || s.ToString().Trim().Contains("GN")
                                            || s.ToString().Trim().Contains("GA") || s.ToString().Trim().Contains("BD")
                                            || s.ToString().Trim().Contains("GB") || s.ToString().Trim().Contains("PSTM"))
                                        {
                                            count++; // do not count standard NMEA letter since they could metch casually messages
                                            if (s.ToString().Trim().Contains("GGA") || s.ToString().Trim().Contains("RMC")) 
                                            { count++; }


                                        }
                                    }
                                }
                                // The score carries over from block to block. Above 10 the file is
                                // accepted at once. A file that never goes above 10, or that
                                // throws while being read, is rejected.
                                if (count > 10)
                                    return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;

        }
    }
}
