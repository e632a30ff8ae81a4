using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PatchFileLib
{
    /// <summary>
    /// A configuration patch file, as FW_Config_Manager.FWCfgManager.SaveConfigurationInFile
    /// writes it: the data-model versions it suits (CompliantSWCfg) and one UUID element a
    /// modified element with its value as text.
    /// </summary>
    public class PatchFile
    {
        /// <summary> Element identifier and value of each element of the patch </summary>
        public Dictionary<string, object> GetUUIDValues { get; private set; }

        /// <summary> Data-model versions (FWConfigVersion) the patch suits </summary>
        public List<string> GetCompliantSWCfg { get; private set; }

        public PatchFile()
        {
            GetUUIDValues = new Dictionary<string, object>();
            GetCompliantSWCfg = new List<string>();
        }

        /// <summary>
        /// Throws when the file cannot be read or holds no data-model version.
        /// </summary>
        public void ReadPatchFile(string file)
        {
            XElement root = XDocument.Load(file).Root;
            GetCompliantSWCfg = root.Elements("CompliantSWCfg").Select(e => e.Value.Trim()).Where(v => v.Length != 0).ToList();
            if (GetCompliantSWCfg.Count == 0)
            {
                throw new FormatException("No CompliantSWCfg in " + file);
            }
            GetUUIDValues = new Dictionary<string, object>();
            foreach (XElement uuid in root.Elements("UUID"))
            {
                GetUUIDValues[uuid.Attribute("ID").Value] = uuid.Attribute("Value").Value;
            }
        }
    }
}
