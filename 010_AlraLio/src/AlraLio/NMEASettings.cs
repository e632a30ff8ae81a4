/*
 * Loads the NMEA command definitions from XML payload files and turns them into lookup tables that
 * link numeric command ids, command labels, parameter labels and parameter types. The constructor
 * first creates every table empty. LoadNMEAPayload then deserializes NMEAConfig, and for a
 * connected device also NMEAOutputConfig, either from a file the user picks or from the device's
 * payload folder. BuildInfo fills the tables only if that load succeeds, while the fixed DRSE
 * message table is filled in either case. After construction the public query methods only read
 * these tables, and NMEASettingsStatus tells callers whether the command tables were filled.
 */
namespace AlraLio
{
    using System.Collections.Generic;
    using Data;
    using System.Windows.Forms;
    using System;
    using System.IO;
    using System.Linq;

    public class NMEASettings
    {
        private TDevice objDevice;

        /// <summary>
        /// Input command definitions deserialized from ConfigPayloadNMEA.xml; BuildInfo walks its
        /// LCommand list to fill every lookup table.
        /// </summary>
        public NMEA NMEAConfig;
        /// <summary>
        /// Output command definitions read from ConfigPayloadOutputNMEA.xml; within this class only
        /// OutputParameterElement reads it.
        /// </summary>
        public NMEA NMEAOutputConfig;

        /// <summary>
        /// True when LoadNMEAPayload succeeded and BuildInfo ran; false means the id and label
        /// tables stayed empty.
        /// </summary>
        public bool NMEASettingsStatus;

        /// <summary>
        /// Maps a command id (the command's Name) to its Label; DNMEADecoderInverse holds the same
        /// pairs reversed, and SortedDictionary keeps both in key order.
        /// </summary>
        public SortedDictionary<UInt16, String> DNMEADecoder;
        public SortedDictionary<String, UInt16> DNMEADecoderInverse;

        /// <summary>
        /// For each command, the label-keyed and id-keyed parameter-label tables hold the same List
        /// instance, so a change made through one table shows in the other.
        /// </summary>
        private Dictionary<String, List<String>> _DNMEAListofNMEALabelAndParameterLabel;
        private Dictionary<UInt16, List<String>> _DNMEAListofNMEAIdAndParameterLabel;
        private Dictionary<UInt16, NMEA.Command> _DNMEAIdAndCommand;
        private Dictionary<UInt16, List<NMEA.TYPE>> _DNMEAListofNMEAIdAndParameterType;

        /// <summary>
        /// Maps a DRSE message id to its sentence text; filled by InitDRSENMSGDict.
        /// </summary>
        private Dictionary<UInt16, String> _DNMEAListofDRSENMSG;

        /// <summary>
        /// Property Device
        /// </summary>
        /// <value>contains device information</value>
        public TDevice Device
        {
            get { return objDevice; }
            set { objDevice = value; }
        }
        /// <summary>
        /// Property DNMEAListofNMEALabel
        /// </summary>
        /// <value>contains NMEA command label</value>
        public List<String>       LNMEAListofNMEALabel { get { return DNMEADecoderInverse.Keys.ToList(); } }
        /// <summary>
        /// Property DNMEAListofNMEALabelAndParameterLabel
        /// </summary>
        /// <value>contains key value pair for NMEA command label (Key) and parameter label value (List) </value>
        public Dictionary<String, List<String>> DNMEAListofNMEALabelAndParameterLabel { get { return _DNMEAListofNMEALabelAndParameterLabel; } }
        /// <summary>
        /// Property DNMEAListofNMEAIdAndParameterLabel 
        /// </summary>
        /// <value>contains key value pair for NMEA command id (Key) and parameter label value (List) </value>
        public Dictionary<UInt16,List<String>> DNMEAListofNMEAIdAndParameterLabel { get { return _DNMEAListofNMEAIdAndParameterLabel; } }
        /// <summary>
        ///  Property DNMEAIdAndCommand
        /// </summary>
        /// <value> contains key value pair for NMEA command 'id' (Key) and command formmated in xml (value)</value>
        public Dictionary<UInt16, NMEA.Command> DNMEAIdAndCommand { get { return _DNMEAIdAndCommand; } }
        /// <summary>
        ///  Property DNMEAListofNMEAIdAndParameterType
        /// </summary>
        /// <value>contains key value pair for NMEA command id (Key) and parameter type value (List) </value>
        public Dictionary<UInt16, List<NMEA.TYPE>> DNMEAListofNMEAIdAndParameterType { get { return _DNMEAListofNMEAIdAndParameterType; } }
        /// <summary>
        ///  Property DNMEAListofDRSENMSG
        /// </summary>
        /// <value>contains key value pair of DRSE NMSG 'id' (Key) and DRSE NMSG string (value)</value>
        public Dictionary<UInt16,String> DNMEAListofDRSENMSG { get { return _DNMEAListofDRSENMSG; } }

        /// <summary>
        /// The label list is rebuilt from the dictionary keys and searched linearly on every call.
        /// </summary>
        public bool NMEACmdExists(string CmdLabel)
        {
            if (LNMEAListofNMEALabel.Contains(CmdLabel))
                return true;
            return false;
        }
        
        /// <summary>
        /// Indexes DNMEADecoder directly, so an id that is not in the table throws
        /// KeyNotFoundException rather than returning a sentinel.
        /// </summary>
        public string GetCommandLabel(UInt16 id)
        {
            return DNMEADecoder[id];
        }

        /// <summary>
        /// Returns UInt16.MaxValue (65535) when the label is not found, so callers must compare the
        /// result against that value instead of catching an exception.
        /// </summary>
        public UInt16 GetCommandId(string CmdLabel)
        {
            if (DNMEADecoderInverse.ContainsKey(CmdLabel))
                return DNMEADecoderInverse[CmdLabel];
            else
                return UInt16.MaxValue;
        }

        /// <summary>
        /// Collects the ids of every label that contains CmdLabel as a substring, in the sorted key
        /// order of DNMEADecoderInverse. Result is created only on the first match, so the method
        /// returns null, not an empty list, when nothing matches.
        /// </summary>
        public List<UInt16> GetCommandIdPattern(String CmdLabel)
        {
            List<UInt16> Result = null;

            foreach (var entry in DNMEADecoderInverse)
            {
                if (entry.Key.Contains(CmdLabel))
                {
                    if(Result == null)
                        Result = new List<UInt16>();
                    Result.Add(entry.Value);
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the LElement list of the first output command whose Label compares equal to
        /// Label, or null when no command matches; the list returned is the one the command holds.
        /// </summary>
        public List<NMEA.Element> OutputParameterElement(string Label)
        {
            // NMEAOutputConfig is set only on the device-path branch of LoadNMEAPayload; in
            // offline mode it stays null and no element list is returned.
            if (NMEAOutputConfig == null)
                return null;
            foreach (NMEA.Command commandNmea in NMEAOutputConfig.LCommand)
            {
                if (Label.CompareTo(commandNmea.Label) == 0)
                {
                    return commandNmea.LElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Build inner info based on NMEAConfig read from xml file
        /// to be used inside Teseo Suite
        /// </summary>
        private void BuildInfo()
        {
            List<String> Label; // contains the list of all parameter for a command (Only Label)
            List<NMEA.TYPE> Type;   // contains the list of all parameter for a command (Only Type)

            // Each command is handled inside its own try, so a failure on one command is reported
            // and the loop continues with the next.
            foreach (NMEA.Command command in NMEAConfig.LCommand)
            {
                try
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key. Because the adds
                    // run in sequence, a command whose Label repeats an earlier label still has
                    // its id entered in DNMEADecoder before the inverse Add throws, and its
                    // parameter lists are never added.
                    DNMEADecoder.Add(command.Name, command.Label);
                    DNMEADecoderInverse.Add(command.Label, command.Name);
                    _DNMEAIdAndCommand.Add(command.Name, command);

                    // Each command gets fresh lists, and Label and Type stay index-aligned:
                    // element i of one list describes the same parameter as element i of the
                    // other.
                    Label = new List<String>();
                    Type = new List<NMEA.TYPE>();

                    foreach (NMEA.Element element in command.LElement)
                    {
                        Label.Add(element.Label);
                        Type.Add(element.Type);
                    }

                    _DNMEAListofNMEALabelAndParameterLabel.Add(command.Label, Label);
                    _DNMEAListofNMEAIdAndParameterLabel.Add(command.Name, Label);
                    _DNMEAListofNMEAIdAndParameterType.Add(command.Name, Type);


                }
                catch (Exception e)
                {
                    // Every exception for this command ends here, including the
                    // NullReferenceException that a null LElement would cause in the foreach.
                    AppSettings.News(AppEnv.AppModule.NMEA_DECODER, "Your NMEA xml file is corrupted or contains duplicated commands :" + e.ToString());
                }
            }                            
        }
        /// <summary>
        /// Simply add DRSE NMEA msg payload
        /// </summary>
        private void InitDRSENMSGDict()
        {
            // A fixed set of eighteen DRSE message ids. Each id becomes an entry whose text is the
            // id appended to the PSTMDRSENMSG prefix; for example, 9 gives "$PSTMDRSENMSG,9".
            UInt16[] DRSENMSGId = new UInt16[]{  1,
                                                 2,
                                                 3,
                                                 4,
                                                 5,
                                                 9,
                                                 10,
                                                 11,
                                                 12,
                                                 14,
                                                 18,
                                                 19,
                                                 21,
                                                 22,
                                                 24,
                                                 30,
                                                 31,
                                                 32
                                              };
            // One try wraps the whole loop, so if an Add threw, the remaining ids would be skipped
            // and only the entries added before it would stay.
            try
            {
                for (int i = 0; i < DRSENMSGId.Length; i++)
                    _DNMEAListofDRSENMSG.Add(DRSENMSGId[i], String.Format("$PSTMDRSENMSG,{0}", DRSENMSGId[i]));
            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, e.ToString());
            }
        }
        /// <summary>
        /// Default constructor NMEASettings class
        /// </summary>
        public NMEASettings(TDevice device)
        {
            // All tables are created before loading, so the properties and query methods find
            // empty tables rather than null when loading fails.
            DNMEADecoder = new SortedDictionary<ushort, string>();
            DNMEADecoderInverse = new SortedDictionary<string, UInt16>();

            _DNMEAListofNMEALabelAndParameterLabel = new Dictionary<string, List<string>>();
            _DNMEAListofNMEAIdAndParameterLabel = new Dictionary<ushort, List<string>>();
            _DNMEAIdAndCommand = new Dictionary<ushort, NMEA.Command>();
            _DNMEAListofNMEAIdAndParameterType = new Dictionary<ushort, List<NMEA.TYPE>>();

            _DNMEAListofDRSENMSG = new Dictionary<ushort, string>();

            objDevice = device;
            // BuildInfo reads NMEAConfig, which only LoadNMEAPayload sets, so it runs only when
            // the load reported success.
            NMEASettingsStatus = this.LoadNMEAPayload();
            if (NMEASettingsStatus)
                this.BuildInfo();

            // Runs regardless of the load result, so DNMEAListofDRSENMSG is filled even when the
            // command tables stay empty.
            this.InitDRSENMSGDict();
        }
        /// <summary>
        /// Load NMEA command payload based on device information
        /// </summary>
        /// <returns></returns>
#region Load from xml
        private bool LoadNMEAPayload()
        {
            if (objDevice.DeviceInfo.BIN_IMG_INFO.Equals("")) // offline mode
            {
                string NMEA_Input_Payload_Path;
                OpenFileDialog ofd = new OpenFileDialog();
                // Uses the NMEA_Payload folder under the current working directory when no
                // previous folder is stored or the stored folder no longer exists.
                if (Properties.Settings.Default.LastNMEAXmlPayloadPath == "" || !Directory.Exists(Properties.Settings.Default.LastNMEAXmlPayloadPath))
                {
                    ofd.InitialDirectory = Path.Combine(Directory.GetCurrentDirectory(), "NMEA_Payload");
                }
                else
                {
                    ofd.InitialDirectory = Properties.Settings.Default.LastNMEAXmlPayloadPath;
                }
                // The filter shows only files named exactly ConfigPayloadNMEA.xml.
                ofd.Filter = "xml|ConfigPayloadNMEA.xml";
                ofd.Title = "Select the NMEA payload file (XML) ";

                if (System.Windows.Forms.DialogResult.OK == ofd.ShowDialog())
                {
                    NMEA_Input_Payload_Path = ofd.FileName;
                    // Stores the chosen folder so the next dialog opens there; this line only sets
                    // the value and does not save the settings.
                    Properties.Settings.Default.LastNMEAXmlPayloadPath = Path.GetDirectoryName(ofd.FileName);
                }
                else
                    return false;

                // Load input command
                try
                {
                    System.Xml.Serialization.XmlSerializer nmeaDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(NMEA));
                    StreamReader ConfigFile = new StreamReader(NMEA_Input_Payload_Path);
                    // Deserializes the whole NMEA document; any read or XML error is caught below
                    // and makes the load return false.
                    NMEAConfig = (NMEA)nmeaDeserializer.Deserialize(ConfigFile);
                    ConfigFile.Close();
                }
                catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.SYSTEM, "LoadNMEAPayload " + e.ToString());
                    return false;
                }
            }
            else
            {
                // The input and output payload files are both expected in the folder that
                // SelectPayloadPath picks for this device.
                string Model_Build_Payload_Path = AppSettings.SelectPayloadPath(objDevice);
                string NMEA_Input_Payload_Path = Path.Combine(Model_Build_Payload_Path, "ConfigPayloadNMEA.xml");
                string NMEA_Output_Payload_Path = Path.Combine(Model_Build_Payload_Path, "ConfigPayloadOutputNMEA.xml");
                
                if (File.Exists(NMEA_Input_Payload_Path))
                {
                try
                {
                    System.Xml.Serialization.XmlSerializer nmeaDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(NMEA));
                    StreamReader ConfigFile = new StreamReader(NMEA_Input_Payload_Path);
                    NMEAConfig = (NMEA)nmeaDeserializer.Deserialize(ConfigFile);
                    ConfigFile.Close();
                }
                    catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.SYSTEM, "LoadNMEAPayload " + e.ToString());
                    return false;
                }
                }
                else
                {
                    // A missing input file is reported to the user in a modal box, and the load
                    // stops before the output file is checked.
                    MessageBox.Show(String.Format("The file {0} doesn't exist",NMEA_Input_Payload_Path), 
                        "Error", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error );

                    return false;
                }

                // On this path the output definitions are required: a missing or unreadable output
                // file returns false even though NMEAConfig has already loaded, so BuildInfo is
                // skipped.
                if (File.Exists(NMEA_Output_Payload_Path))
                {
                    try
                    {
                        // Load output command
                        System.Xml.Serialization.XmlSerializer nmeaOutputDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(NMEA));
                        StreamReader ConfigFileOutput = new StreamReader(NMEA_Output_Payload_Path);
                        NMEAOutputConfig = (NMEA)nmeaOutputDeserializer.Deserialize(ConfigFileOutput);
                        ConfigFileOutput.Close();
                    }
                    catch (Exception e)
                    {
                        AppSettings.News(AppEnv.AppModule.SYSTEM, "LoadNMEAPayload " + e.ToString());
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show(String.Format("The file {0} doesn't exist",NMEA_Output_Payload_Path), 
                        "Error", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error );
                    return false;

                }
            }

            // Reached when the offline input file has loaded, or when both device files have
            // loaded.
            return true;
        }
#endregion
    }
}
