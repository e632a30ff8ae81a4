using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PatchFileLib
{
    /// <summary>
    /// A firmware configuration patch, as FW_Config_Manager.FWCfgManager saves it:
    /// &lt;Patch&gt;&lt;SWCfg&gt;version&lt;/SWCfg&gt;...&lt;UUID id="..."&gt;value&lt;/UUID&gt;...&lt;/Patch&gt;
    /// </summary>
    public class PatchFile
    {
        /// <summary> Firmware configuration versions the patch applies to </summary>
        public List<string> GetCompliantSWCfg { get; private set; }

        /// <summary> Value of each element of the patch, by element id </summary>
        public Dictionary<string, object> GetUUIDValues { get; private set; }

        public PatchFile()
        {
            GetCompliantSWCfg = new List<string>();
            GetUUIDValues = new Dictionary<string, object>();
        }

        /// <summary>
        /// Reads the patch file; throws when it is not a readable patch
        /// </summary>
        public void ReadPatchFile(string file)
        {
            XElement root = XDocument.Load(file).Root;
            if (root == null || root.Name != "Patch")
                throw new FormatException("Not a patch file: " + file);
            GetCompliantSWCfg = root.Elements("SWCfg").Select(e => e.Value.Trim()).ToList();
            GetUUIDValues = root.Elements("UUID").ToDictionary(e => (string)e.Attribute("id"), e => (object)e.Value);
        }
    }
}
