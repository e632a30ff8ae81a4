/*
 * Describes NMEA sentences as they are read from XML: each command has an id, a label, typed
 * elements and a repeat layout. It also packs a class id and a message id into one 16-bit value
 * and back, and stores decoded frames in memory. A TDbinRecord keeps the values of one command. A
 * single frame is filed under the key "Nom". A repeated frame is filed under the value of a key
 * field, joined to a second field with ":" when one is set. TDBbinSequenceRecord maps each
 * compound id to one record, merges later repeated frames into it through SetKeyValues, and
 * converts the whole set to and from DBSequenceSerializable.
 */
using System;
using System.Collections.Generic;

using Tools;
using System.Globalization;
using System.Xml.Serialization;
using System.Linq;
using static Tools.ApplicationSystem;
using Tools.GNSS;

namespace GNSSStationCore
{
    /// <summary>
    /// Event payload with only three public fields: two sequence counters and a compound id. It has
    /// no behaviour of its own.
    /// </summary>
    public class DBEventArgs : EventArgs
    {
        public UInt64 SequenceIndex;
        public UInt64 SequenceMax;
        public UInt32 CompoundID;
    }
    
    /// <summary>
    /// Contains all NMEA commands definitions
    /// </summary>
    [Serializable]
    public class NMEA
    {
        [Serializable]
        public class Command : ICloneable
        {
            public UInt32 Name; //main key of database and NMEA parser. Concatenation of Constellation::8 + index::8
            public string Label;
            public string Description;

            // Multiplicity attribu
            //*--------------------------------------------------------------------	
            //* Type de multiplicit? | Premi??? |	Deux???	    | Troisi???
            //*--------------------------------------------------------------------	
            //* Aucune               |    0      |    0        |    0    
            //--------------------------------------------------------------------
            //* Mono                 |   ix      |    0        |    0  
            //-------------------------------------------------------------------- 
            //* Multi                |   ix      |   ix+1      |    0    
            //--------------------------------------------------------------------
            //* CompoundMulti        |   ix      |   ix+1      |    ix+2   
            //--------------------------------------------------------------------	
            [NonSerialized] private const int SecondMultipleKeyIndexMask = 0xff00;

            /// <summary>
            /// When Multiplicity is set, LElement is read as MulFirstPacket header elements, then
            /// one packet template of MulPacketSSize elements, then optional footer elements.
            /// MulNumberPacket says how many times the template repeats in a real frame.
            /// </summary>
            public bool Multiplicity;
            public int MulFirstPacket;
            public int MulPacketSSize;
            public int MulNumberPacket;

            /// <summary>
            /// Set only by PrepareCommand, when the high byte of MulFirstPacket names a second key
            /// field.
            /// </summary>
            [NonSerialized]
            public bool CompoundMultiplicity;

            [NonSerialized] 
            public int SecondMultipleKeyIndex;

            public List<Element> LElement = new List<Element>();

            /// <summary>
            /// A footer exists when LElement holds more than the header plus one packet template.
            /// For example, MulFirstPacket 2, MulPacketSSize 3 and 7 elements give 7 &gt; 5, so a
            /// footer of two elements.
            /// </summary>
            public bool IsFooter()
            {
                if (Multiplicity == false)
                {
                    return false;
                }

                if (LElement.Count > MulFirstPacket + MulPacketSSize)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Position of the first footer element in the expanded frame, or -1 without a footer.
            /// With header 2, packet 3 and 4 packets, the footer starts at 2 + 3*4 = 14.
            /// </summary>
            public int FooterIndex()
            {
                if (!IsFooter())
                {
                    return (-1);
                }
                return (MulFirstPacket + (MulPacketSSize * MulNumberPacket));
            }

            /// <summary>
            /// Length of the expanded frame: every packet repeated, plus the header, plus the
            /// footer elements only when IsFooter is true. With the example above this is 3*4 + 2 +
            /// 2 = 16.
            /// </summary>
            public int FrameSize()
            {
                int ret = (MulPacketSSize * MulNumberPacket) + MulFirstPacket;

                if (IsFooter())
                {
                    ret += (LElement.Count - (MulFirstPacket + MulPacketSSize));
                }

                return ret;
            }

            /// <summary>
            /// Same as FrameSize but with one packet. For a command with a footer this equals
            /// LElement.Count, for example 3 + 2 + 2 = 7.
            /// </summary>
            public int FrameNominalSize()
            {
                int ret = MulPacketSSize + MulFirstPacket;

                if (IsFooter())
                {
                    ret += (LElement.Count - (MulFirstPacket + MulPacketSSize));
                }

                return ret;
            }

            public void AddElement(Element element)
            {
                LElement.Add(element);
            }

            public void PrepareCommand()
            {
                // The high byte of MulFirstPacket, when Multiplicity is set, carries the index of
                // a second key field. For example, 0x0305 gives SecondMultipleKeyIndex 3 and
                // MulFirstPacket 5. A second call (NMEASettings prepares each talker's copy of a "??"
                // command again) finds the high byte cleared and keeps the key it took.
                if (Multiplicity && ((SecondMultipleKeyIndexMask & MulFirstPacket) > 0))
                {
                    CompoundMultiplicity = true;
                    SecondMultipleKeyIndex = (SecondMultipleKeyIndexMask & MulFirstPacket) >> 8;
                    // Clearing the high byte lets IsFooter, FooterIndex and the frame sizes use
                    // MulFirstPacket as a plain header length.
                    MulFirstPacket = (MulFirstPacket & ~SecondMultipleKeyIndexMask);
                }
            }

            #region ICloneable Members
            /// <summary>
            /// Copies every field, but LElement is the same list object. An AddElement on a clone
            /// therefore also changes the source command and every other clone.
            /// </summary>
            public object Clone()
            {
                return new Command
                {
                    Name = this.Name,
                    Label = this.Label,
                    Description = this.Description,
                    Multiplicity = this.Multiplicity,
                    MulFirstPacket = this.MulFirstPacket,
                    MulPacketSSize = this.MulPacketSSize,
                    MulNumberPacket = this.MulNumberPacket,
                    CompoundMultiplicity = this.CompoundMultiplicity,
                    SecondMultipleKeyIndex = this.SecondMultipleKeyIndex,
                    LElement = this.LElement
                };
            }
            #endregion

            public Command() { }
        }

        [Serializable]
        public class Element
        {
            public string Label;
            public TYPE Type;
            public string Comment;
            public Element() { }
        }

        public enum TYPE
        {
            T_BOOL = 0,
            T_CHAR = 1,
            T_INT8 = 2,
            T_INT16 = 3,
            T_UINT16 = 4,
            T_INT32 = 5,
            T_UINT32 = 6,
            T_INT64 = 7,
            T_UINT64 = 8,
            T_TIME_HHMMSS_ss = 9,
            T_TIME_HHMMSS = 10,
            T_DATE = 11,
            T_STRING = 12,
            T_DOUBLE = 13
        }

        /// <summary>
        /// Maps element type names as written without the "T_" prefix to TYPE values. The lookup
        /// uses the default case-sensitive string comparer.
        /// </summary>
        public static Dictionary<string, TYPE> TYPEDICTIONNARY = new Dictionary<string, TYPE>
        {
            { "BOOL", TYPE.T_BOOL },
            { "CHAR", TYPE.T_CHAR },
            { "INT8", TYPE.T_INT8 },
            { "INT16", TYPE.T_INT16 },
            { "UINT16", TYPE.T_UINT16 },
            { "INT32", TYPE.T_INT32 },
            { "UINT32", TYPE.T_UINT32 },
            { "INT64", TYPE.T_INT64 },
            { "UINT64", TYPE.T_UINT64 },
            { "TIME_HHMMSS_ss", TYPE.T_TIME_HHMMSS_ss },
            { "TIME_HHMMSS", TYPE.T_TIME_HHMMSS },
            { "DATE", TYPE.T_DATE },
            { "STRING", TYPE.T_STRING },
            { "DOUBLE", TYPE.T_DOUBLE }
        };
        
        public List<Command> LCommand;
        public NMEA() { LCommand = new List<Command>(); }

        public void AddCommand(Command command) { LCommand.Add(command); }

        /// <summary>
        /// Returns the labels in LCommand order and keeps any duplicates.
        /// </summary>
        public List<string> GetNames()
        {
            List<string> listName = new List<string>();

            foreach (var Command in LCommand)
            {
                listName.Add(Command.Label);
            }
            return listName;
        }

    }
    
    public static class TDataBase
    {

        // convert two char classId and MsgID into one UInt16
        public static UInt16 Compound(string ClassId, string MsgId)
        {
            // Both strings are parsed as hexadecimal and the class id goes into the high byte. For
            // example, "01" and "07" give 0x0107.
            UInt16 Id = (UInt16)(short.Parse(ClassId, System.Globalization.NumberStyles.HexNumber));
            UInt16 mID = (UInt16)(short.Parse(MsgId, System.Globalization.NumberStyles.HexNumber));

            return (UInt16)(((UInt16)(Id << 8)) + mID);
        }
        // Convert an UInt16 as compound into separate ClassId and MsgID
        public static void UnCompound(ref string ClassId, ref string MsgID, UInt16 Compound)
        {
            // Reverses Compound and formats both bytes as uppercase two-digit hex. For example,
            // 0x0107 gives "01" and "07".
            ClassId = String.Format("{0:X2}", (Int16)(Compound >> 8));
            MsgID = String.Format("{0:X2}", (Int16)(Compound & 0xff));
        }

        public static string UnCompoundClassId(UInt16 Compound)
        {
            // Uses lowercase "x2", so 0x0A0B gives "0a" here but "0A" from UnCompound.
            return (String.Format("{0:x2}", (Int16)(Compound >> 8)));
        }

        public static string UnCompoundMsgId(UInt16 Compound)
        {
            return (String.Format("{0:x2}", (Int16)(Compound & 0xff)));
        }

        public static UInt16 ClassID(UInt16 Compound)
        {
            return ((UInt16)(Compound >> 8));
        }

        public static UInt16 MsgID(UInt16 Compound)
        {
            return ((UInt16)(Compound & 0xff));
        }
    }

    /// <summary>
    /// Decoded values of one command. _Multiplicity below zero marks a single frame. Otherwise,
    /// _Multiplicity minus ApplicationOptions.OffsetDBIndexMultiplicity is the position of the key
    /// field in each value list.
    /// </summary>
    public class TDbinRecord
    {
        private static ErrorIO log = new ErrorIO((int)GroupID.DATABASE, (int)ID.BINRECORD, Vortex.Collect);
        
        private UInt32 _Id;
        private Int32 _Multiplicity;
        /// <summary>
        /// Position of the second key field, or -1 when the key is the first field alone.
        /// </summary>
        private Int32 _MulIndexCompound;
        private Dictionary<string, List<String>> _DValues;

        public UInt32 CompoundID { get { return _Id; } }
        public List<String> KeyValues(String Key) { return _DValues[Key]; }
        /// <summary>
        /// Returns the list of the first entry the dictionary enumerates. It throws when the record
        /// holds no entries, which happens when the first constructor failed.
        /// </summary>
        public List<String> FirstKeyValue() { return _DValues.First().Value; }

        public List<string> GetKeyString() { return _DValues.Keys.ToList(); }

        public Dictionary<string, List<String>> Values { get { return _DValues; } }
        public Int32 NbKeys { get { return _DValues.Count; } }

        /// <summary>
        /// Reads the key field from the first entry's value list, using the same offset as the
        /// constructor.
        /// </summary>
        public string KeyValue()
        {
            return this.FirstKeyValue()[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity];
        }

        public string LastKey() { return _DValues.Last().Key;}

        public List<string> LastKeyValue() { return _DValues.Last().Value; }

        /// <summary>
        /// Merges another record of the same command into this one, indexing the other record's
        /// first list with this record's key positions. It returns 0 when a new entry is added and
        /// -1 when the key is already present or Add fails. The presence test looks only at the key
        /// field, while a compound key is stored as "key:second". A repeated compound key therefore
        /// makes Add throw, which the catch logs and turns into -1.
        /// </summary>
        public int SetKeyValues(TDbinRecord TbinRec)
        {
            Int32 ReturnValue = (-1);
            try
            {
                if (!_DValues.ContainsKey(TbinRec.FirstKeyValue()[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity]))
                {
                    if (_MulIndexCompound >= 0)
                    {
                        _DValues.Add(TbinRec.FirstKeyValue()[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity] + ":" + TbinRec.FirstKeyValue()[_MulIndexCompound], TbinRec.FirstKeyValue());
                    }
                    else
                    {
                        _DValues.Add(TbinRec.FirstKeyValue()[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity], TbinRec.FirstKeyValue());
                    }
                    
                    ReturnValue = (0);
                }
                return ReturnValue;
            }
            catch
            {
                log.SetError("! Multiple command {0}", TbinRec._Id);
                return ReturnValue;
            }
        }

        /// <summary>
        /// True for a repeated-frame record, false for a single frame.
        /// </summary>
        public Boolean Multiplicity()
        {
            return (_Multiplicity >= 0);
        }

        /// <summary>
        /// For a single frame, Key is ignored and Index reads the first entry; an index out of
        /// range throws. For a repeated frame, an index past the end writes an empty console line
        /// and returns "", while an unknown Key throws KeyNotFoundException.
        /// </summary>
        public String LocateValue(string Key, Int32 Index)
        {
            if (_Multiplicity < 0)
            {
                return this.FirstKeyValue()[Index];
            }
            else
            {
                if (Index >= _DValues[Key].Count)
                {
                    TSConsole.WriteLine("");
                    return "";
                }
                else
                {
                    return _DValues[Key][Index];
                }
            }
        }
        
        /// <summary>
        /// Writes keys and value lists as two parallel lists in enumeration order. The value lists
        /// are the record's own list objects, not copies.
        /// </summary>
        public DBElementSerializable BuildSerializedRecord()
        {
            DBElementSerializable DbElem = new DBElementSerializable();
            List<string> lstKeys = new List<string>();
            List<List<string>> valuelist = new List<List<String>>();

            foreach (var key in _DValues)
            {
                lstKeys.Add(key.Key);
                valuelist.Add(key.Value);
            }

            DbElem.Keys = lstKeys;
            DbElem.Values = valuelist;
            DbElem.Compound = _Id;

            return DbElem;
        }

        /// <summary>
        /// Builds a record from one decoded payload for the command CompoundID of device _Device.
        /// Any failure, such as a compound id missing from that device's NMEA configuration or a
        /// key index past the payload, is logged, and the record is left with no entries.
        /// </summary>
        public TDbinRecord(UInt32 CompoundID, List<string> lstValuePayloadDecoded, Int32 Multiplicity, string _Device, Int32 MulIndexCompound = -1)
        {
            this._DValues = new Dictionary<string, List<String>>();
            this._Id = CompoundID;
            this._Multiplicity = Multiplicity;
            this._MulIndexCompound = MulIndexCompound;

            // If payload is declared shorter than configuration add missing tags
            try
            {
                // Pads a short payload with "0" up to the number of labels configured for the
                // command. For example, 7 labels and 5 values append two "0" entries. The entries
                // go into the caller's list itself.
                if (GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID].Count > lstValuePayloadDecoded.Count)
                {
                    for (int missing = GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID].Count - lstValuePayloadDecoded.Count, i = 0; i < missing; i++)
                    {
                        lstValuePayloadDecoded.Add("0");
                    }
                }

                if (_Multiplicity < 0)
                {
                    this._DValues.Add("Nom", lstValuePayloadDecoded);
                }
                else
                {
                    if (_MulIndexCompound >= 0)
                    {
                        this._DValues.Add(lstValuePayloadDecoded[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity] + ":" + lstValuePayloadDecoded[_MulIndexCompound], lstValuePayloadDecoded);
                    }
                    else
                    {
                        this._DValues.Add(lstValuePayloadDecoded[_Multiplicity - ApplicationOptions.OffsetDBIndexMultiplicity], lstValuePayloadDecoded);
                    }
                }

            }
            catch (Exception ex) {
                log.SetError(" TDbinRecord cannot fullfill record " + ex.ToString());
                return; }
        }

        /// <summary>
        /// Adopts an already keyed dictionary, as DeserializeSequence needs. _MulIndexCompound is
        /// not set here and keeps the default 0.
        /// </summary>
        public TDbinRecord(UInt32 CompoundID, Int32 Multiplicity, Dictionary<string, List<String>> Values)
        {
            this._DValues = Values;
            this._Multiplicity = Multiplicity;
            this._Id = CompoundID;
        }
    }
    /// <summary>
    /// Holds at most one TDbinRecord per compound id. Repeated frames of one command collect as
    /// entries inside that record.
    /// </summary>
    [Serializable]
    public class TDBbinSequenceRecord
    {
        Dictionary<UInt32, TDbinRecord> _DtbinRecord;
        private static ErrorIO log = new ErrorIO((int)GroupID.DATABASE, (int)ID.BINSEQRECORD, Vortex.Collect);

        public Int32 Count { get { return this._DtbinRecord.Count; } }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown compound id, unlike Record, which returns
        /// null.
        /// </summary>
        public int NbKeys(uint CompoundID)
        {
            return this._DtbinRecord[CompoundID].NbKeys;
        }

        public Dictionary<UInt32, TDbinRecord> DRecords
        {
            get
            {
                return _DtbinRecord;
            }
        }

        public TDbinRecord Record(UInt32 Compound)
        {
            if (_DtbinRecord.ContainsKey(Compound))
            {
                return _DtbinRecord[Compound];
            }
            else
            {
                return null;
            }
        }

        public DBSequenceSerializable BuildSerializeSequence()
        {
            DBSequenceSerializable DbSequence = new DBSequenceSerializable();
            foreach (KeyValuePair<UInt32, TDbinRecord> record in _DtbinRecord)
            {
                DbSequence.Add(record.Value.BuildSerializedRecord());
            }
            return DbSequence;
        }

        /// <summary>
        /// Rebuilds records by pairing Keys[i] with Values[i]. Multiplicity must hold an entry for
        /// every compound in SeqSer. A compound already stored here, or fewer value lists than
        /// keys, throws; nothing is caught.
        /// </summary>
        public void DeserializeSequence(DBSequenceSerializable SeqSer, ref Dictionary<UInt32, Int32> Multiplicity)
        {
            Dictionary<string, List<String>> dico;
            foreach (DBElementSerializable record in SeqSer.Values)
            {
                dico = new Dictionary<string, List<string>>();

                var lstKeys = record.Keys;
                var values = record.Values;
                int count = 0;

                foreach (var key in lstKeys)
                {
                    dico.Add(key, values[count]);
                    count++;
                }

                _DtbinRecord.Add(record.Compound, new TDbinRecord(record.Compound, Multiplicity[record.Compound], dico));
            }
        }

        public TDBbinSequenceRecord()
        {
            this._DtbinRecord = new Dictionary<UInt32, TDbinRecord>();
        }

        /// <summary>
        /// Returns the live key-to-values dictionary of the record, or null when the compound is
        /// unknown.
        /// </summary>
        public Dictionary<string, List<string>> GetRecordValues(UInt16 Compound)
        {
            try
            {
                return _DtbinRecord[Compound].Values;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the fields at the positions in Index from the entry keyed IMul, in Index order. An
        /// empty Index gives an empty list. A missing key or position logs a warning and gives
        /// null.
        /// </summary>
        public List<string> GetRecordValues(UInt16 Compound, List<int> Index, string IMul)
        {
            if (!_DtbinRecord.ContainsKey(Compound))
            {
                return null;
            }

            try
            {
                List<string> lstrecords = new List<string>();
                foreach (int i in Index)
                {
                    lstrecords.Add(_DtbinRecord[Compound].Values[IMul][i]);
                }
                return lstrecords;
            }
            catch
            {
                log.SetWarning("GetRecordValues out of range");
                return null;
            }
        }

        public void Close() { }

        /// <summary>
        /// Returns 0 when a new compound is stored or a new key is merged into an existing
        /// repeated-frame record. It returns -1 otherwise, so a second single-frame record for a
        /// stored compound is dropped and the first one is kept.
        /// </summary>
        public Int32 Add(TDbinRecord tBinRecord)
        {
            Int32 ReturnValue = (-1);
            try
            {
                if (_DtbinRecord.ContainsKey(tBinRecord.CompoundID) && _DtbinRecord[tBinRecord.CompoundID].Multiplicity())
                {
                    return (_DtbinRecord[tBinRecord.CompoundID].SetKeyValues(tBinRecord));
                }
                else
                {
                    try
                    {
                        if (!_DtbinRecord.ContainsKey(tBinRecord.CompoundID))
                        {
                            _DtbinRecord.Add(tBinRecord.CompoundID, tBinRecord);
                            ReturnValue = (0);
                        }
                        return ReturnValue;
                    }
                    catch (Exception E1)
                    {
                        log.SetError("Exception while adding non-mutiple record.", E1);
                        return ReturnValue;
                    }
                }
            }
            catch (Exception E0)
            {
                log.SetError("Exception while adding record.", E0);
                return ReturnValue;
            }
        }
    }
}
