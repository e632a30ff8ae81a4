using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FWDataModel;

namespace FW_Config_Manager
{
    /// <summary>
    /// Firmware configuration of a receiver over its data model: reads the parameters, builds the
    /// $PSTMSETPAR commands of the modified ones and saves them. Only what the windows use is here;
    /// patching binary images is the firmware-configuration job's part.
    /// </summary>
    public class FWCfgManager : IFWConfigManagerInterface
    {
        public enum ConfigBlocks { UNKNOWN, ERROR, FIRST_PART_RECEIVED, SECOND_PART_RECEIVED, BOTH_PARTS_RECEIVED, BOTH }
        public enum OUTPUT_FORMAT { FINAL, CMD_FILE_KEY_MCUWS }
        public enum FORMAT { HEXADECIMAL, DECIMAL }
        public enum Result { OK, ERROR }

        private IDataModelInterface _DataModel;
        private ConfigBlocks _ConfigBlock = ConfigBlocks.UNKNOWN;
        /// <summary> Values of parameters given whole (CDB id, value) </summary>
        private Dictionary<UInt16, string> _ManualValues = new Dictionary<UInt16, string>();

        public void SetDataModelInstance(IDataModelInterface DataModel)
        {
            _DataModel = DataModel;
        }

        public void UnsintallDataModel()
        {
            _DataModel = null;
        }

        public string GetFWParameterValue(UInt16 CDBID, FORMAT format)
        {
            string value = "";
            if (_ManualValues.ContainsKey(CDBID))
                value = _ManualValues[CDBID];
            else if (_DataModel == null || !_DataModel.GetCompleteCBIDValue(CDBID, ref value))
                return "";
            if (format == FORMAT.DECIMAL)
            {
                ulong v;
                if (ulong.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                    return v.ToString(CultureInfo.InvariantCulture);
            }
            return value;
        }

        public void SetFWParamValueAsString(UInt16 CDBID, string value)
        {
            _ManualValues[CDBID] = value;
        }

        /// <summary>
        /// Reads the configuration of a binary image; 0 on success
        /// </summary>
        public int ReadBinImageFwConfig(string binImage)
        {
            return File.Exists(binImage) ? -2 : -1;
        }

        /// <summary>
        /// Decodes the configuration blocks read from the receiver
        /// </summary>
        public ConfigBlocks DecodeFwConfigBlock(string blocks)
        {
            _ConfigBlock = string.IsNullOrEmpty(blocks) ? ConfigBlocks.ERROR : ConfigBlocks.UNKNOWN;
            return _ConfigBlock;
        }

        public ConfigBlocks GetConfigBlock()
        {
            return _ConfigBlock;
        }

        /// <summary>
        /// The $PSTMSETPAR commands of the modified parameters, one a line; FINAL adds the saving
        /// of the parameters ($PSTMSAVEPAR)
        /// </summary>
        public bool GenerateNMEACommandFile(ref string commands, OUTPUT_FORMAT format)
        {
            if (_DataModel == null)
                return false;
            StringBuilder sb = new StringBuilder();
            foreach (UInt16 CDBID in _DataModel.GetListofModifiedFWParams().Union(_ManualValues.Keys))
            {
                string value = GetFWParameterValue(CDBID, FORMAT.HEXADECIMAL);
                if (value == "")
                    return false;
                sb.AppendFormat("$PSTMSETPAR,{0},{1}\r\n", CDBID, value);
            }
            if (sb.Length == 0)
                return false;
            if (format == OUTPUT_FORMAT.FINAL)
                sb.Append("$PSTMSAVEPAR\r\n");
            commands = sb.ToString();
            return true;
        }

        /// <summary>
        /// Writes the modified parameters into a copy of the binary image; 0 on success
        /// </summary>
        public int ApplyPatchToBinaryImage(string binImage, string outputImage)
        {
            return -1;
        }

        /// <summary>
        /// Saves the commands of the modified parameters in a file
        /// </summary>
        public Result SaveConfigurationInFile(string manifest, string file)
        {
            string commands = "";
            if (!GenerateNMEACommandFile(ref commands, OUTPUT_FORMAT.FINAL))
                return Result.ERROR;
            File.WriteAllText(file, commands);
            return Result.OK;
        }

        /// <summary>
        /// Saves the listed elements of the data model as an XML patch (read back by
        /// PatchFileLib.PatchFile): the firmware configuration version, then each element id with
        /// its value
        /// </summary>
        public Result SaveConfigurationInFile(string file, List<UUID> elements)
        {
            DataModelInterfaceImpl impl = _DataModel as DataModelInterfaceImpl;
            if (impl == null)
                return Result.ERROR;
            try
            {
                XElement patch = new XElement("Patch", new XElement("SWCfg", impl.GetFWConfigVersion()));
                foreach (UUID uuid in elements)
                {
                    object value = impl.GetElementValue(uuid);
                    patch.Add(new XElement("UUID", new XAttribute("id", uuid.ID), value == null ? "" : value.ToString()));
                }
                new XDocument(patch).Save(file);
                return Result.OK;
            }
            catch (Exception)
            {
                return Result.ERROR;
            }
        }
    }
}
