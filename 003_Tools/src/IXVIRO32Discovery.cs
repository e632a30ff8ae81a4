/*
 * Finds removable drives that look like IXVIRO32 boards and `.bin` files under a binaries folder,
 * and pairs them by a shared model tag. `DiscoverBinaries` fills a model-to-files map from the
 * model tags in each file name. `DiscoverBoardsAttached` fills a model-to-volumes map from each
 * drive's volume label. `GetOptions` joins the two maps into a drive-to-files map, so both
 * discover methods must run before it or it returns an empty map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tools.DirectoryContent;

namespace Tools
{
    /// <summary>
    /// Looks for connected IXVIRO32 boards, matches them with binaries available for upload.
    /// </summary>
    public class IXVIRO32Discovery
    {
        /// <summary>
        /// Holds one candidate board drive; `Type` is the model tag taken from the volume label and
        /// stays null when the label does not split into exactly two parts.
        /// </summary>
        public class InfoVolume
        {
            public string Location { get; private set; }

            public string Label { get; private set; }

            public string Type { get; private set; }

            public InfoVolume(string location, string label)
            {
                Location = location;
                Label = label;
                // Empty entries are dropped, so "NODE_F401RE" gives Type "F401RE", while "A_B_C"
                // (three parts) or an empty label (zero parts) leaves Type null.
                string[] L = label.Split(new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);
                if (L.Count() == 2)
                {
                    Type = L[1];
                }
            }
        }
        /// <summary>
        /// All bin files available in binaries folder
        /// Refreshed on Discover binaries
        /// Model - files list
        /// </summary>
        private Dictionary<string, List<string>> DSTM32Binaries;

        /// <summary>
        /// All IXVIRO32 boards detected
        /// Refreshed on DiscoverBoardsAttached
        /// Model - drives names
        /// </summary>
        public Dictionary<string,List<InfoVolume>> DSTM32Boards { get; private set; }

        /// <summary>
        /// Location of IXVIRO32 binaries
        /// </summary>
        private string DirectoryBinaryLibrary { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="BinariesLocation">Directory where IXVIRO32 binaries are located</param>
        public IXVIRO32Discovery( string BinariesLocation)
        {
            DSTM32Boards = new Dictionary<string,List<InfoVolume>>();
            DSTM32Binaries = new Dictionary<string,List<string>>();
            // A missing folder is stored as an empty string, which `DiscoverBinaries` treats as
            // "no library" and returns false.
            if (Directory.Exists(BinariesLocation))
            {
                DirectoryBinaryLibrary = BinariesLocation;
            }
            else
            {
                DirectoryBinaryLibrary = "";
            }
        }

        /// <summary>
        /// Discovers IXVIRO32 Binaries
        /// </summary>
        /// <returns>true if at least one IXVIRO32 has been found</returns>
        public bool DiscoverBinaries()
        {
            DSTM32Binaries.Clear();
            if (DirectoryBinaryLibrary != "" && Directory.Exists(DirectoryBinaryLibrary))
            {
                // Searches the whole tree below the library folder, including subfolders, for
                // `*.bin` files.
                List<string> bins = DirectoryContent.DirectoryContent.DirectoryContentFilter(DirectoryBinaryLibrary, new List<string>() { "*.bin" }, SearchOption.AllDirectories);
                foreach (string bin in bins)
                {
                    List<string> Ms = new List<string>();
                    // A fresh list per file, so a file carrying two model tags is filed under both
                    // keys.
                    if (GetModelInName(bin, ref Ms))
                    {
                        foreach (string m in Ms)
                        {
                            if (!DSTM32Binaries.ContainsKey(m))
                            {
                                DSTM32Binaries.Add(m, new List<string>() { bin });
                            }
                            else
                            {
                                DSTM32Binaries[m].Add(bin);
                            }
                        }
                    }
                }
            }
            // Returns true only if at least one file name held a model tag; the map was cleared
            // first, so results from an earlier call do not count.
            return DSTM32Binaries.Keys.Count() != 0;
        }

        /// <summary>
        /// Maps each board's drive location to the binaries of its model. Boards whose model has no
        /// binaries are left out. Each value is the same list object held in the binaries map, not
        /// a copy.
        /// </summary>
        public Dictionary<string, List<string>> GetOptions()
        {
            Dictionary<string, List<string>> map = new Dictionary<string, List<string>>();
            foreach (string key in DSTM32Boards.Keys)
            {
                if (DSTM32Binaries.ContainsKey(key))
                {
                    foreach (InfoVolume info in DSTM32Boards[key])
                    {
                        map.Add(info.Location, DSTM32Binaries[key]);
                    }
                }
            }
            return map;
        }



        /// <summary>
        /// Splits only the file name part on separators and keeps each whole part that contains a
        /// match somewhere in it. For example, "my_F401RE_app.bin" gives the parts my, F401RE and
        /// app.bin; only F401RE matches (one word character, three digits, two word characters).
        /// </summary>
        private bool GetModelInName(string FileName, ref List<string> Models)
        {
            FileName = Path.GetFileName(FileName);
            foreach (string part in FileName.Split(new char[] { '_', '-', ' ', ' ', '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Regex modelRegex = new Regex(@"\w{1}\d{3}\w{2}");
                if (modelRegex.IsMatch(part) && !Models.Contains(part))
                {
                    Models.Add(part);
                }
            }
            // `Models` is passed in by the caller and only added to, so the result counts any
            // entries it already held.
            return Models.Count() != 0;
        }

        /// <summary>
        /// Discovers boards accroding to name
        /// The name of the boards must have a structure like X-NUCLEO_m02 where m02 is the binary model it is compatible with
        /// </summary>
        public bool DiscoverBoardsAttached()
        {
            DSTM32Boards.Clear();
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                // A drive counts as a board only if it is removable and has a DETAILS.TXT file at
                // its root.
                if (info.DriveType == DriveType.Removable && File.Exists(Path.Combine(info.Name, "DETAILS.TXT")))
                {
                        InfoVolume vInfo = new InfoVolume(info.Name, info.VolumeLabel);
                        // Labels that give no model tag are skipped, so such a drive never appears
                        // in the map.
                        if (vInfo.Type == null)
                        {
                            continue;
                        }
                        if (DSTM32Boards.ContainsKey(vInfo.Type))
                        {
                            DSTM32Boards[vInfo.Type].Add(vInfo);
                        }
                        else
                        {
                            DSTM32Boards.Add(vInfo.Type, new List<InfoVolume>() { vInfo });
                        }
                }
            }
            return DSTM32Boards.Count() != 0;
        }
    }
}
