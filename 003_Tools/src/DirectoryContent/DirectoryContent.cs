using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Tools.DirectoryContent
{
    public class DirectoryContent
    {
        /// <summary>
        /// From a directory, this function retrieves the files from a filter list
        /// </summary>
        /// <param name="location"></param>
        /// <param name="Filters"></param>
        /// <returns></returns>
        public static List<string> DirectoryContentFilter(string location, List<string> Filters,SearchOption So=SearchOption.TopDirectoryOnly)
        {
            List<string> ls = new List<string>();
            // A missing folder gives an empty list instead of an exception; a null Filters list
            // throws.
            if(Directory.Exists(location))
            {
                foreach (string f in Filters)
                {
                    // Each filter is searched separately, with So choosing whether subfolders are
                    // included.
                    ToolList.TL_AddUnexistingElementInRefList(Directory.GetFiles(location, f,So).ToList(), ref ls, false);
                }
            }
            return ls;
        }
        /// <summary>
        /// From a directory, this function retrieves the name files whose name matches a filter list
        /// </summary>
        /// <param name="location"></param>
        /// <param name="Filters"></param>
        /// <returns></returns>
        public static List<string> DirectoryContentFilenameFilter(string location, List<string> Filters)
        {
            List<string> ls = new List<string>();
            if (Directory.Exists(location))
            {
                foreach (string f in Filters)
                {
                    // Only the top folder is searched here; full paths are reduced to bare file
                    // names before merging.
                    List<string> f1=Directory.GetFiles(location, f).ToList();
                    List<string> f2 = new List<string>();
                    foreach(string filename in  f1)
                    {
                        f2.Add(Path.GetFileName(filename));
                    }
                    ToolList.TL_AddUnexistingElementInRefList(f2, ref ls, false);
                }
            }
            return ls;
        }
    }
}
