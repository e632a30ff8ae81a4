/*
 * Collects paths of files whose content looks like NMEA. Add accepts a folder, whose top-level
 * files are each tested, or a single file. CheckNMEA rejects folders, missing files, a few archive
 * and executable extensions, and temporary or hidden files. It then samples up to 30 blocks of
 * 1024 bytes and scores '$'-separated fragments that resemble sentences, accepting the file once
 * the score passes 10. Accepted paths are appended in order, with no duplicate check.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace drarovel.Utils
{
    public class NMEAContentCheck
    {
        /// <summary>
        /// Public and settable; Add appends to whatever list it holds.
        /// </summary>
        public List<String> NMEAFiles { get; set; }


        public NMEAContentCheck()
        {
            NMEAFiles = new List<string>();

        }

        public NMEAContentCheck(String LocationResearch)
        {
            NMEAFiles = new List<string>();
            Add(LocationResearch);
        }

        /// <summary>
        /// Each entry may be a file or a folder and is handled as in Add.
        /// </summary>
        public NMEAContentCheck(List<String> Lfiles)
        {
            NMEAFiles = new List<string>();
            foreach(var f in Lfiles)
                Add(f);
        }

        /// <summary>
        /// Only files directly inside a folder are checked, not subfolders. The folder path itself
        /// then fails CheckNMEA as a directory, so only one branch ever adds. Adding the same path
        /// twice lists it twice.
        /// </summary>
        public void Add(String LocationResearch)
        {

           // if folder just search files
            if (Directory.Exists(LocationResearch))
            {
                foreach (var file in Directory.GetFiles(LocationResearch, "*"))
                {
                    if (this.CheckNMEA(file))
                        this.NMEAFiles.Add(file);
                }
            }
            //if it is a file search nothing just check it
            if (this.CheckNMEA(LocationResearch))
                this.NMEAFiles.Add(LocationResearch);

        }
        //Inspect FileNameToCheck return true if NMEA content
        private Boolean CheckNMEA(String filename)
        {
            if (Directory.Exists(filename))
            {
                return false;
            }

            if (!File.Exists(filename))
                return false;

            // The extension is compared without its dot and in lower case, so "LOG.ZIP" is
            // rejected as "zip". A file with no extension yields an empty string and goes on to
            // the content test.
            string extension = Path.GetExtension(filename).ToLower().Replace(".", "");
            if (extension == "exe" || extension == "zip" || extension == "tar" || extension == "tgz" || extension == "rar")
            {
                return false;
            }
            // get the file attributes for file or directory
            FileAttributes attr = File.GetAttributes(filename);

            //detect Temporary file
            if ((attr & FileAttributes.Temporary) == FileAttributes.Temporary)
                return false;

            //detect hidden file
            if ((attr & FileAttributes.Hidden) == FileAttributes.Hidden)
                return false;

            try
            {
                // Any exception while opening or reading makes the file count as not NMEA through
                // the catch below.
                using (FileStream fs = IOService.OpenReadOnly(filename, false))
                {
                byte[] buffer = new byte[1024];
                int numberOfNMEA = 0;


                // At most 30 reads of up to 1024 bytes. numberOfNMEA keeps its value across reads,
                // so fragments from several blocks add up.
                for (int j = 0; j < 30; j++)
                {
                    int read = fs.Read(buffer, 0, 1024);
                    if (read > 0)
                    {
                        // Each block is decoded on its own, so a sentence cut at a block boundary
                        // is split between two reads.
                        string[] LcontentFrame = Encoding.UTF8.GetString(buffer, 0, read).Split('$');
                        //tout les messages n'ont pas la meme longueur, on testant on risque de ne loupper des messages
                        // messages GGA ou RMC
                        // pas optimale, on regarde GP,GN dans le debut des valeurs, par que c'est mal defini beaucoup de NMEA devrait reconnaitre.
                        if (LcontentFrame.Count() > 3)
                        {
                            // Reached only when the block holds at least three '$', since it must
                            // split into more than three pieces.
                            foreach (var data in LcontentFrame)
                            {
                                    {
                                        // A fragment must contain both a comma and a '*' to be
                                        // considered.
                                        if (data.ToString().Trim().Contains(",") && data.ToString().Trim().Contains("*"))
                                        {
                                            {
                                                // One point for a talker-like substring anywhere in
                                                // the fragment, and a second if it also contains GGA
                                                // or RMC. "GPGGA,...*47" scores 2, so six such
                                                // fragments reach 12 and pass the test.
                                                if (data.ToString().Trim().Contains("GP") || data.ToString().Trim().Contains("GN") || data.ToString().Trim().Contains("GA") || data.ToString().Trim().Contains("BD") || data.ToString().Trim().Contains("GB") || data.ToString().Trim().Contains("PSTM"))
                                                {
                                                    numberOfNMEA = numberOfNMEA + 1;
                                                    if (data.ToString().Trim().Contains("GGA") || data.ToString().Trim().Contains("RMC"))
                                                    {
                                                        numberOfNMEA = numberOfNMEA + 1;
                                                    }
                                                }
                                            }

                                        }
                                    }
                            }
                            // Tested after each scored block, so the file is accepted as soon as
                            // the running total exceeds 10. Ending the sample without that returns
                            // false.
                            if (numberOfNMEA > 10)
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
