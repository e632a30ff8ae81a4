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
    /// Moves a firmware configuration between the data model and its outer forms: the
    /// configuration block of a device or of a binary image, the patch file (xml) and the NMEA
    /// commands that set it on a receiver.
    /// The value of a parameter is the one the data model gives (GetCompleteCBIDValue):
    /// hexadecimal without prefix for integer parameters, text for float and text parameters;
    /// an integer parameter read from a receiver or an image keeps the bits read that none of
    /// its elements holds.
    /// </summary>
    public class FWCfgManager : IFWConfigManagerInterface
    {
        public enum FORMAT { HEXADECIMAL }

        /// <summary>
        /// FINAL: the parameter commands, then the save command.
        /// CMD_FILE_KEY_MCUWS: the same, then the reset command so the receiver restarts on them.
        /// </summary>
        public enum OUTPUT_FORMAT { FINAL, CMD_FILE_KEY_MCUWS }

        public enum Result { OK, ERROR }

        /// <summary>
        /// What the last decoded configuration block held
        /// </summary>
        public enum ConfigBlocks
        {
            UNKNOWN,
            PART1_RECEIVED,
            PART2_RECEIVED,
            BOTH_PARTS_RECEIVED,
            ERROR,
            BOTH = BOTH_PARTS_RECEIVED
        }

        private const string PART1 = "[PART1]";
        private const string PART2 = "[PART2]";

        private IDataModelInterface DataModel;
        private ConfigBlocks LastConfigBlock = ConfigBlocks.UNKNOWN;
        // for each integer parameter read, the bits of the value read that no element holds
        private Dictionary<UInt16, UInt64> DOtherBits = new Dictionary<UInt16, UInt64>();

        public FWCfgManager()
        {
        }

        public void SetDataModelInstance(IDataModelInterface dataModel)
        {
            DataModel = dataModel;
        }

        public void UnsintallDataModel()
        {
            DataModel = null;
        }

        #region values
        public string GetFWParameterValue(UInt16 CDBID, FORMAT format)
        {
            string value = "";
            UInt64 otherBits;
            if (DataModel == null || !DataModel.GetCompleteCBIDValue(CDBID, ref value))
            {
                return "";
            }
            if (DOtherBits.TryGetValue(CDBID, out otherBits))
            {
                value = (UInt64.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture) | otherBits).ToString("X");
            }
            return value;
        }

        /// <summary>
        /// Sets the elements of a parameter from its value as text. A float or text parameter
        /// takes the text as it is (a decimal comma is read as a point); an integer parameter is
        /// hexadecimal (with or without "0x") and each element takes its bits (mask, offset), a
        /// signed (bitmap) element being sign-extended on its width, and the bits that no element
        /// holds are kept for GetFWParameterValue. False when the parameter is unknown or an
        /// element refuses its value.
        /// </summary>
        public bool SetFWParamValueAsString(UInt16 CDBID, string value)
        {
            if (DataModel == null)
            {
                return false;
            }
            List<UUID> LUuid = DataModel.GetAllElemFromFWParam(CDBID);
            if (LUuid.Count == 0)
            {
                return false;
            }
            string text = value.Trim();
            bool status = true;

            Element first = DataModel.GetElementObj(LUuid[0]);
            if (first.Properties.Type == USettingsStruct.TYPE.TYPE_FLOAT)
            {
                return DataModel.UpdateElementValue(first.ElemID, text.Replace(",", "."));
            }
            if (first.Properties.Type == USettingsStruct.TYPE.TYPE_LITTERAL)
            {
                return DataModel.UpdateElementValue(first.ElemID, value);
            }

            if (text.StartsWith("0x") || text.StartsWith("0X"))
            {
                text = text.Substring(2);
            }
            UInt64 full;
            if (!UInt64.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out full))
            {
                return false;
            }

            UInt64 otherBits = full;
            foreach (UUID uuid in LUuid)
            {
                Element el = DataModel.GetElementObj(uuid);
                ElemProperties p = el.Properties;
                otherBits &= ~(((p.Mask != 0) ? p.Mask : UInt64.MaxValue) << p.Offset);
                UInt64 raw = full >> p.Offset;
                if (p.Mask != 0)
                {
                    raw &= p.Mask;
                }
                object elementValue = raw;
                if (p.Type == USettingsStruct.TYPE.TYPE_BITMAP || p.Type == USettingsStruct.TYPE.UINT32)
                {
                    Int64 signedValue = unchecked((Int64)raw);
                    // the highest bit of the mask is the sign: 0xF6 on mask 0xFF is -10
                    if (p.Mask != 0 && p.Mask != UInt64.MaxValue && (raw & ((p.Mask >> 1) + 1)) != 0)
                    {
                        signedValue -= unchecked((Int64)(p.Mask + 1));
                    }
                    elementValue = signedValue;
                }
                if (!DataModel.UpdateElementValue(uuid, elementValue))
                {
                    status = false;
                }
            }
            DOtherBits[CDBID] = otherBits;
            return status;
        }
        #endregion

        #region configuration block
        /// <summary>
        /// Decodes a configuration block (the text of the block of a device or of an image: the
        /// lines "[PART1]" and "[PART2]" then one "CDBID=VALUE" a line; a device sends these bytes in
        /// hexadecimal, as the data of its $PSTMSWCONFIG sentences) into the data model.
        /// Parameters the data model does not describe are skipped. BOTH_PARTS_RECEIVED when the
        /// two parts were there, PARTx_RECEIVED when only one, UNKNOWN for an empty block, ERROR
        /// for a line that is not a parameter.
        /// </summary>
        public ConfigBlocks DecodeFwConfigBlock(string block)
        {
            bool part1 = false;
            bool part2 = false;

            if (block == null || block.Trim().Length == 0)
            {
                LastConfigBlock = ConfigBlocks.UNKNOWN;
                return LastConfigBlock;
            }
            if (block.Length % 2 == 0 && block.All(Uri.IsHexDigit))
            {
                block = Encoding.ASCII.GetString(Enumerable.Range(0, block.Length / 2).Select(i => Convert.ToByte(block.Substring(i * 2, 2), 16)).ToArray());
            }
            foreach (string l in block.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string line = l.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line == PART1)
                {
                    part1 = true;
                    continue;
                }
                if (line == PART2)
                {
                    part2 = true;
                    continue;
                }
                int eq = line.IndexOf('=');
                UInt16 cdbid;
                if (eq <= 0 || !UInt16.TryParse(line.Substring(0, eq), NumberStyles.None, CultureInfo.InvariantCulture, out cdbid))
                {
                    LastConfigBlock = ConfigBlocks.ERROR;
                    return LastConfigBlock;
                }
                if (DataModel != null && DataModel.GetAllElemFromFWParam(cdbid).Count != 0)
                {
                    SetFWParamValueAsString(cdbid, line.Substring(eq + 1));
                }
            }
            if (part1 && part2)
            {
                LastConfigBlock = ConfigBlocks.BOTH_PARTS_RECEIVED;
            }
            else if (part1)
            {
                LastConfigBlock = ConfigBlocks.PART1_RECEIVED;
            }
            else if (part2)
            {
                LastConfigBlock = ConfigBlocks.PART2_RECEIVED;
            }
            else
            {
                LastConfigBlock = ConfigBlocks.UNKNOWN;
            }
            return LastConfigBlock;
        }

        public ConfigBlocks GetConfigBlock()
        {
            return LastConfigBlock;
        }
        #endregion

        #region binary image
        /// <summary>
        /// Loads the configuration of a binary image into the data model. Returns the number of
        /// parameters of its block, or -1 when the image has no complete configuration block.
        /// </summary>
        public int ReadBinImageFwConfig(string binImage)
        {
            string block;
            FWConfig.FWConfigEngine engine = new FWConfig.FWConfigEngine();
            if (engine.ReadConfigBlock(binImage, out block) != FWConfig.FWConfigEngine.OPERATION_RESULT.NO_ERROR)
            {
                return -1;
            }
            if (DecodeFwConfigBlock(block) != ConfigBlocks.BOTH_PARTS_RECEIVED)
            {
                return -1;
            }
            return block.Split('\n').Count(l => l.Contains("="));
        }

        /// <summary>
        /// Writes into a copy (newBinImage) of the image the parameters modified in the data
        /// model; the others keep the image's values. 0 on success, otherwise the engine's
        /// OPERATION_RESULT as a number.
        /// </summary>
        public int ApplyPatchToBinaryImage(string binImage, string newBinImage)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            foreach (UInt16 cdbid in DataModel.GetListofModifiedFWParams().OrderBy(c => c))
            {
                values.Add(new KeyValuePair<string, string>(cdbid.ToString(), GetFWParameterValue(cdbid, FORMAT.HEXADECIMAL)));
            }
            return (int)new FWConfig.FWConfigEngine().WriteConfigValues(binImage, newBinImage, values);
        }
        #endregion

        #region files
        /// <summary>
        /// Saves the modified elements in a patch file, with the wizard name and compatible
        /// software versions of the manifest (when the manifest file exists).
        /// </summary>
        public Result SaveConfigurationInFile(string manifestFile, string fileName)
        {
            Manifest.AManifest manifest = null;
            if (manifestFile != null && File.Exists(manifestFile))
            {
                manifest = new Manifest.XMLManifest();
                manifest.ReadManifest(manifestFile);
            }
            return SavePatch(fileName, DataModel.GetListofModifiedUUID(), manifest);
        }

        /// <summary>
        /// Saves the given elements in a patch file
        /// </summary>
        public Result SaveConfigurationInFile(string fileName, List<UUID> LUuid)
        {
            return SavePatch(fileName, LUuid, null);
        }

        /// <summary>
        /// The patch file read back by PatchFileLib.PatchFile:
        /// &lt;Patch WizardName=".."&gt;&lt;CompliantSWCfg&gt;FWCFG_1_0_0&lt;/CompliantSWCfg&gt;
        /// &lt;CompatibleSWVersion&gt;..&lt;/CompatibleSWVersion&gt;&lt;UUID ID=".." Value=".."/&gt;&lt;/Patch&gt;
        /// </summary>
        private Result SavePatch(string fileName, List<UUID> LUuid, Manifest.AManifest manifest)
        {
            try
            {
                XElement root = new XElement("Patch");
                if (manifest != null)
                {
                    root.Add(new XAttribute("WizardName", manifest.WizardName ?? ""));
                }
                root.Add(new XElement("CompliantSWCfg", DataModel.GetFWConfigVersion() ?? ""));
                if (manifest != null)
                {
                    foreach (string version in manifest.GetCompatibleSWVersions)
                    {
                        root.Add(new XElement("CompatibleSWVersion", version));
                    }
                }
                foreach (UUID uuid in LUuid)
                {
                    Element el = DataModel.GetElementObj(uuid);
                    if (el == null || el.Properties.Value == null)
                    {
                        continue;
                    }
                    root.Add(new XElement("UUID",
                        new XAttribute("ID", uuid.ID),
                        new XAttribute("Value", Convert.ToString(el.Properties.Value, CultureInfo.InvariantCulture))));
                }
                new XDocument(root).Save(fileName);
                return Result.OK;
            }
            catch (Exception)
            {
                return Result.ERROR;
            }
        }

        /// <summary>
        /// Builds the NMEA commands that set the modified parameters on a receiver, one a line
        /// ("$PSTMSETPAR,1CDBID,VALUE" in the current configuration), then "$PSTMSAVEPAR" to keep
        /// them (and "$PSTMSRR" for CMD_FILE_KEY_MCUWS). False when nothing was modified.
        /// </summary>
        public bool GenerateNMEACommandFile(ref string commands, OUTPUT_FORMAT format)
        {
            if (DataModel == null)
            {
                return false;
            }
            List<UInt16> LCdbid = DataModel.GetListofModifiedFWParams();
            if (LCdbid.Count == 0)
            {
                return false;
            }
            List<string> lines = new List<string>();
            foreach (UInt16 cdbid in LCdbid.OrderBy(c => c))
            {
                lines.Add(string.Format("$PSTMSETPAR,1{0},{1}", cdbid.ToString(), GetFWParameterValue(cdbid, FORMAT.HEXADECIMAL)));
            }
            lines.Add("$PSTMSAVEPAR");
            if (format == OUTPUT_FORMAT.CMD_FILE_KEY_MCUWS)
            {
                lines.Add("$PSTMSRR");
            }

            StringBuilder sb = new StringBuilder();
            foreach (string line in lines)
            {
                sb.Append(line).Append("\r\n");
            }
            commands = sb.ToString();
            return true;
        }
        #endregion
    }
}
