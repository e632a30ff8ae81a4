/*
 * Loads an input and an output NMEA description from XML when it is built. When both loads
 * succeed, each input command gets a numeric id and is entered into lookup tables: id to label and
 * back, id to command, and id or label to its element labels and types. A label containing "??" is
 * expanded into one command per talker id in GNSS.DTalkerID, with the talker's position in bits 10
 * and up. $PSTMDR and $PSTM labels take ids from their own counters, ORed with family bits, and
 * OK, KO or ERROR suffixes add ack bits. Sentences missing from the description can be added later
 * with AddNewNmeaCommand, which flags them with 0x80000000 and raises eventRefreshNMEADataBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Linq;

using Tools;
using Tools.GNSS;
using static Tools.ApplicationSystem;

namespace GNSSStationCore
{
    public class NMEASettings: INMEASettings
    {
        /// <summary>
        /// These counters are the instance's, so each device's descriptor numbers its sentences from
        /// 1 (shared, they rose with every device made until PSTM ids ran into the DR family bit).
        /// Clearing the dictionaries never resets them, so a second load gives the same labels new ids.
        /// </summary>
        private ushort nmea_id = 1;
        private ushort pstm_id = 1;
        private ushort dr_id = 1;

        private Tools.ErrorIO log = new ErrorIO((int)GroupID.SYSTEM, (int)ID.NMEA_SETTINGS, Vortex.Collect);

        /// <summary>
        /// Input description, left null when its file fails to load; GetListCommand then returns an
        /// empty list.
        /// </summary>
        private NMEA NMEAConfig;
        /// <summary>
        /// Outgoing NMEA standard
        /// </summary>
        public NMEA NMEAOutputConfig;

        /// <summary>
        /// Selected NMEA standard
        /// </summary>
        public Decoder.DECODER_TYPE NMEAStandardSelection;
        /// <summary>
        /// True only when both the input and the output files were deserialized. BuildInfo runs
        /// only in that case.
        /// </summary>
        public bool NMEASettingsStatus;

        public delegate void EvtNewNMEAString(string NewMessage);
        /// <summary>
        /// Starts with an empty delegate, so AddNewNmeaCommand can raise the event without any
        /// subscriber.
        /// </summary>
        public event EvtNewNMEAString eventRefreshNMEADataBase = delegate { };

        //{(0,0x400065ac) : "$PSTMAIDINFO"}
        public SortedDictionary<uint, string> DNMEADecoder;

        //{"$PSTMAIDINFO" : (0,0x400065ac)}
        public SortedDictionary<string, uint> DNMEADecoderInverse;

        //{"$PSTMAIDINFO" : ["SRF","HWVERSION","ANTENNA STATUS","SWVERSION","NUMCH MSATCH_BY_USER","NUMCH MSATCH_BY_ROV","UPTIME(s)"]}
        private Dictionary<string, List<string>> _DNMEAListofNMEALabelAndParameterLabel;

        //{(0,0x400065ac) : ["SRF","HWVERSION","ANTENNA STATUS","SWVERSION","NUMCH MSATCH_BY_USER","NUMCH MSATCH_BY_ROV","UPTIME(s)"]}
        private Dictionary<uint, List<string>> _DNMEAListofNMEAIdAndParameterLabel;

        //{(0,0x400065ac) ; SNMEACmd }
        private Dictionary<uint, NMEA.Command> _DNMEAIdAndCommand;

        //{"(0x0,0x400065ac)" : ["T_STRING","T_STRING","T_STRING","T_STRING","T_STRING","T_STRING","T_STRING"]}
        private Dictionary<uint, List<NMEA.TYPE>> _DNMEAListofNMEAIdAndParameterType;

        //{1 : "$PSTMDRSENMSG,1"}
        private Dictionary<uint, string> _DNMEAListofDRSENMSG;

        //{"my_command",0x0100}
        private Dictionary<string, uint> _DDiscoveredNmeaFrame;

        //{0x0100,0x0101...}
        private List<uint> _DiscoveredNmeaFrameNames;

        /// <summary>
        /// Builds a new list on each call, ordered by the SortedDictionary's default string
        /// comparer.
        /// </summary>
        public List<string> LNMEAListofNMEALabel()
        {
            return DNMEADecoderInverse.Keys.ToList();
        }

        /// <summary>
        /// This accessor and the ones below return the live dictionaries, so a caller's changes
        /// alter the decoder's tables.
        /// </summary>
        public Dictionary<string, List<string>> DNMEAListofNMEALabelAndParameterLabel()
        {
            return _DNMEAListofNMEALabelAndParameterLabel;
        }

        public Dictionary<uint, List<string>> DNMEAListofNMEAIdAndParameterLabel()
        {
            return _DNMEAListofNMEAIdAndParameterLabel;
        }

        public Dictionary<uint, NMEA.Command> DNMEAIdAndCommand()
        {
            return _DNMEAIdAndCommand;
        }

        public Dictionary<uint, List<NMEA.TYPE>> DNMEAListofNMEAIdAndParameterType()
        {
            return _DNMEAListofNMEAIdAndParameterType;
        }

        public Dictionary<uint, string> DNMEAListofDRSENMSG()
        {
            return _DNMEAListofDRSENMSG;
        }

        public bool NMEACmdExists(string CmdLabel)
        {
            if (LNMEAListofNMEALabel().Contains(CmdLabel))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id that was never registered.
        /// </summary>
        public virtual string GetCommandLabel(uint id)
        {
            return DNMEADecoder[id];
        }

        /// <summary>
        /// Returns 0xFFFF for an unknown label instead of throwing.
        /// </summary>
        public virtual uint GetCommandId(string CmdLabel)
        {
            if (!DNMEADecoderInverse.ContainsKey(CmdLabel))
                return 0xFFFF;

            return DNMEADecoderInverse[CmdLabel];
        }

        /// <summary>
        /// Ors the talker's constellation, shifted by SHIFT_CONSTELLATION, into the id found for
        /// the exact label. An unknown label still returns 0xFFFF even when the talker was
        /// recognised.
        /// </summary>
        public virtual uint GetCommandIdAndConst(string CmdLabel, out GNSS.Constellation Constel)
        {
            Constel = GNSS.Constellation.UNKNOWN;
            UInt32 Constel_Id = 0;
            if (GNSS.TryParseTalkerID(CmdLabel, out Constel))
            {
                if (Constel != GNSS.Constellation.UNKNOWN)
                {
                    Constel_Id |= (UInt32)((UInt32)Constel << Tools.GNSS.NMEA.CMD_ID.SHIFT_CONSTELLATION);
                }
            }

            if (!DNMEADecoderInverse.ContainsKey(CmdLabel))
                return 0xFFFF;

            return DNMEADecoderInverse[CmdLabel] | Constel_Id;
        }

        public virtual Decoder.DECODER_TYPE GetSelectedStandard()
        {
            return this.NMEAStandardSelection;
        }

        /// <summary>
        /// Renders the id in hex followed by one word for each flag bit it carries. Bits 0x200 and
        /// 0x100 are tested separately and each appends " DR".
        /// </summary>
        public string CompoundIdDescription(uint compoundid)
        {
            StringBuilder _Description = new StringBuilder(compoundid.ToString("X"));
            _Description.Append(":");

            //command type
            if ((compoundid & 0x40000000u) > 0)
            {
                _Description.Append(" ACK");
            }

            if ((compoundid & 0x20000000u) > 0)
            {
                _Description.Append(" NACK");
            }

            if ((compoundid & 0x80000000u) > 0)
            {
                _Description.Append(" DISCOVERED");
            }

            if ((compoundid & 0x200u) > 0)
            {
                _Description.Append(" DR");
            }

            if ((compoundid & 0x100u) > 0)
            {
                _Description.Append(" DR");
            }

            //Constellation
            int n = 0;
            // Bits 10 to 15 are read as a position in GNSS.DTalkerID key order, the same position
            // FullFillNMEADictionnary packs in. For example, 0x0401 appends the second talker key.
            // An id with those bits at zero gets the first talker key.
            foreach (string sc in GNSS.DTalkerID.Keys)
            {
                if (((compoundid & 0xFC00u) >> 10) == n)
                {
                    _Description.Append(" " + sc);
                    break;
                }
                n++;
            }

            return _Description.ToString();
        }

        public virtual List<NMEA.Command> GetListCommand()
        {
            if (this.NMEAConfig != null)
            {
                return this.NMEAConfig.LCommand;
            }

            return new List<NMEA.Command>();
        }

        /// <summary>
        /// Return all nmea commands ids having part of the sentence matching the pattern
        /// </summary>
        /// <param name="CmdLabel">NMEA pattern</param>
        /// <returns>List of command ids</returns>
        public virtual List<uint> GetCommandIdPattern(string CmdLabel)
        {
            List<uint> list = null;
            foreach (KeyValuePair<string, uint> pair in DNMEADecoderInverse)
            {
                if (pair.Key.Contains(CmdLabel))
                {
                    if (list == null)
                    {
                        list = new List<uint>();
                    }

                    list.Add(pair.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Output NMEA standard configuration
        /// </summary>
        /// <param name="Label"></param>
        /// <returns> String list of NMEA pattern </returns>
        public virtual List<NMEA.Element> OutputParameterElement(String Label)
        {            
            foreach (NMEA.Command _c in NMEAOutputConfig.LCommand)
            {
                if (Label.CompareTo(_c.Label) == 0 )
                {
                    return _c.LElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Parse NMEAConfig xml file and load all NMEA commands definition
        /// </summary>
        private void BuildInfo()
        {
            this.DNMEADecoder.Clear();
            this.DNMEADecoderInverse.Clear();
            _DNMEAIdAndCommand.Clear();
            _DNMEAListofNMEALabelAndParameterLabel.Clear();
            _DNMEAListofNMEAIdAndParameterLabel.Clear();
            _DNMEAListofNMEAIdAndParameterType.Clear();
            _DiscoveredNmeaFrameNames.Clear();
            _DDiscoveredNmeaFrame.Clear();

            foreach (NMEA.Command _c in NMEAConfig.LCommand)
            {
                try
                {
                    // Runs before FullFillNMEADictionnary clones the command, so every talker copy
                    // starts from the already split key index.
                    _c.PrepareCommand();
                    List<string> lstr = new List<string>();
                    List<NMEA.TYPE> lst = new List<NMEA.TYPE>();
                    foreach (NMEA.Element _e in _c.LElement)
                    {
                        lstr.Add(_e.Label);
                        lst.Add(_e.Type);
                    }

                    FullFillNMEADictionnary(_c, _c.Label, false, lstr, lst);

                }
                catch (Exception ex)
                {
                    this.log.SetError("Your NMEA xml file is corrupted or contains duplicated commands :" + ex.ToString());
                    continue;
                }
            }
            InitDRSENMSGDict();
        }

        /// <summary>
        /// The "??" branch registers only the clones. Each clone gets the id nmea_id | n &lt;&lt;
        /// 10; for example, nmea_id 3 and the third talker (n 2) give 0x0803. All clones share the
        /// same element label and type lists. nmea_id advances once per such command, and the early
        /// return skips the family and ack bits.
        /// </summary>
        private void FullFillNMEADictionnary(NMEA.Command command, string label, bool Added, List<string> LElementLabel, List<NMEA.TYPE> LElementType)
        {
            //Are there constellation id ?
            if (command.Label.Contains("??"))
            {
                //Add the constellation
                int n = 0;
                foreach (string ss in GNSS.DTalkerID.Keys)
                {
                    //make a clone of the command
                    NMEA.Command _nc = (NMEA.Command)command.Clone();

                    _nc.Name = (ushort)((UInt16)nmea_id | n << 10);
                    _nc.Label = _nc.Label.Replace("??", ss);
                    _nc.PrepareCommand();

                    this.DNMEADecoder.Add(_nc.Name, _nc.Label);
                    this.DNMEADecoderInverse.Add(_nc.Label, _nc.Name);
                    _DNMEAIdAndCommand.Add(_nc.Name, _nc);

                    _DNMEAListofNMEALabelAndParameterLabel.Add(_nc.Label, LElementLabel);
                    _DNMEAListofNMEAIdAndParameterLabel.Add(_nc.Name, LElementLabel);
                    _DNMEAListofNMEAIdAndParameterType.Add(_nc.Name, LElementType);

                    n++;
                }
                nmea_id++;
                return;                    
            }

            // $PSTMDR is tested first because those labels also start with $PSTM. Labels of
            // neither family keep the Name they already carry.
            if (command.Label.StartsWith("$PSTMDR"))
            {
                command.Name = dr_id;
                command.Name |= Tools.GNSS.NMEA.DLabelToType["DR"];
                dr_id++;
            }
            else if (command.Label.StartsWith("$PSTM"))
            {
                command.Name = pstm_id;
                command.Name |= Tools.GNSS.NMEA.DLabelToType["PSTM"];
                pstm_id++;
            }

            // ERROR or KO endings take the NACK bits; only otherwise is an OK ending given the ACK
            // bits.
            if (command.Label.EndsWith("ERROR") || command.Label.EndsWith("KO"))
            {
                command.Name |= (UInt32)Tools.GNSS.NMEA.DLabelToAck["NACK KO"];
            }
            else if(command.Label.EndsWith("OK"))
            {
                command.Name |= (UInt32)Tools.GNSS.NMEA.DLabelToAck["ACK OK"];
            }

            if (Added)
            {
                command.Name |= 0x80000000u;
            }

            command.PrepareCommand();
            // Dictionary.Add throws on a repeated id or label. BuildInfo catches this, but
            // AddNewNmeaCommand does not, so there the exception reaches its caller.
            this.DNMEADecoder.Add(command.Name, label);
            this.DNMEADecoderInverse.Add(label, command.Name);
            _DNMEAIdAndCommand.Add(command.Name, command);

            _DNMEAListofNMEALabelAndParameterLabel.Add(label, LElementLabel);
            _DNMEAListofNMEAIdAndParameterLabel.Add(command.Name, LElementLabel);
            _DNMEAListofNMEAIdAndParameterType.Add(command.Name, LElementType);
        }

        /// <summary>
        /// Registers a sentence absent from the description, with one string parameter per field of
        /// msg. Its Name ends up carrying the 0x80000000 flag that FullFillNMEADictionnary adds for
        /// discovered frames. A label starting with $PSTM has its number replaced by the PSTM
        /// counter.
        /// </summary>
        public virtual NMEA.Command AddNewNmeaCommand(TMessage msg)
        {
            NMEA.Command command = new NMEA.Command();
            command.Label = msg.MessageId;

            UInt32 value = (UInt32)(_DiscoveredNmeaFrameNames.Count + 1);
            value |= 0x80000000u;

            // The UInt16 cast drops the 0x80000000 flag, so the discovered lists hold 1, 2, 3 and
            // so on. A MessageId already discovered makes the second Add throw after the first has
            // succeeded.
            _DiscoveredNmeaFrameNames.Add((UInt16)value);
            _DDiscoveredNmeaFrame.Add(msg.MessageId, (UInt16)value);

            List<string> LParameterStr = new List<string>();
            List<NMEA.TYPE> LParameterType = new List<NMEA.TYPE>();
            foreach (string str in msg.LstFields)
            {
                // Names parameters by position, so three fields give "parameter 0", "parameter 1"
                // and "parameter 2".
                LParameterStr.Add(string.Format("parameter {0}", LParameterStr.Count()));
                LParameterType.Add(NMEA.TYPE.T_STRING);
            }

            command.Multiplicity   = false;
            command.Name           = (UInt16)value;
            command.Description    = "discovered NMEA frame";
            
            FullFillNMEADictionnary(command, command.Label, true, LParameterStr, LParameterType);

            log.SetWarning("Add new NMEA command {0}",command.Label);
            // Raised after the tables are updated, so a handler can already look up the new label.
            eventRefreshNMEADataBase(command.Label);

            return command;
        }

        /// <summary>
        /// Init nmea commands dictionarry for decoding purpose
        /// </summary>
        private void InitDRSENMSGDict()
        {
            //add standard DR sensors
            ushort[] a = { 1, 2, 3, 4, 5, 9, 10, 11, 12, 14, 18, 19, 21, 22, 24, 30, 31, 32 };
            _DNMEAListofDRSENMSG.Clear();
            try
            {
                for (int i = 0; i < a.Length; i++)
                {
                    _DNMEAListofDRSENMSG.Add((UInt32)a[i], string.Format("$PSTMDRSENMSG,{0}", a[i]));
                }
            }
            catch (Exception ex){
                log.SetError(ex);
            }
        }

        /// <summary>
        /// Loads the input file first, loads the output file only if that succeeded, and builds the
        /// tables only if both loaded. A load error is logged and clears NMEASettingsStatus instead
        /// of propagating.
        /// </summary>
        public NMEASettings(string NMEAFileDescriptorIn, string NMEAFileDescriptorOut)
        {
            //init all the dictionaries
            this.DNMEADecoder = new SortedDictionary<uint, string>();
            this.DNMEADecoderInverse = new SortedDictionary<string, uint>();
            this._DNMEAListofNMEALabelAndParameterLabel = new Dictionary<string, List<string>>();
            this._DNMEAListofNMEAIdAndParameterLabel = new Dictionary<uint, List<string>>();
            this._DNMEAIdAndCommand = new Dictionary<uint, NMEA.Command>();
            this._DNMEAListofNMEAIdAndParameterType = new Dictionary<uint, List<NMEA.TYPE>>();

            this._DNMEAListofDRSENMSG = new Dictionary<uint, string>();

            this._DDiscoveredNmeaFrame = new Dictionary<string, uint>();
            this._DiscoveredNmeaFrameNames = new List<uint>();
            
            //Open NMEA input config file
            try
            {
                log.SetInfo("Load NMEA Input configuration file : {0}", NMEAFileDescriptorIn);
                XmlSerializer XmlSerializerObj = new XmlSerializer(typeof(NMEA));
                StreamReader Filestream = new StreamReader(NMEAFileDescriptorIn);
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // entities while deserializing.
                NMEAConfig = (NMEA)XmlSerializerObj.Deserialize(XmlReader.Create(Filestream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));

                Filestream.Close();

                this.NMEASettingsStatus = true;

            }catch (Exception ex)
            {
                log.SetError(ex);
                this.NMEASettingsStatus = false;
            }

            //Open NMEA xml config file out
            try 
            { 
                if (this.NMEASettingsStatus == true) 
                { 
                    log.SetInfo("Load NMEA Output configuration file : {0}", NMEAFileDescriptorOut);
                    XmlSerializer XmlSerializerObj2 = new XmlSerializer(typeof(NMEA));
                    StreamReader Filestream2 = new StreamReader(NMEAFileDescriptorOut);
                    NMEAOutputConfig = (NMEA)XmlSerializerObj2.Deserialize(XmlReader.Create(Filestream2, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
                    Filestream2.Close();
                } 
            } catch (Exception ex) 
            {
                log.SetError(ex);
                this.NMEASettingsStatus = false;
            }

            //Create dictionnaries for both serialization and decoding purpose
            if (this.NMEASettingsStatus == true)
            {
                BuildInfo();
            }
            
        }
    }
}
