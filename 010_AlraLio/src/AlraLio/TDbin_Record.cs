/*
 * Describes an NMEA protocol as commands made of typed elements, with optional repeated packets
 * and a footer. It also packs a hex class id and message id into one 16-bit compound id.
 * TDbinRecord stores the decoded payload values of one compound id. When Multiplicity is negative,
 * a record holds a single list under AppSettings.NoKey. Otherwise each payload is keyed by its
 * value at position Multiplicity minus AppSettings.OffsetDBIndexMultiplicity. SetKeyValues merges
 * further payloads of the same id, and BuildSerializedRecord flattens the dictionary into parallel
 * key and value lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace AlraLio
{
    public class DBEventArgs : EventArgs
    {
        public UInt64 SequenceIndex;
        public UInt64 SequenceMax;
        public UInt16 CompoundID;
    }

    [System.Serializable]
    public class NMEA
    {
        public enum TYPE
        {
            T_BOOL = 0,
            T_CHAR,
            T_INT8,
            T_INT16,
            T_UINT16,
            T_INT32,
            T_UINT32,
            T_INT64,
            T_UINT64,
            T_TIME_HHMMSS_ss,
            T_TIME_HHMMSS,
            T_DATE,
            T_STRING,
			T_DOUBLE
        }

        /// <summary>
        /// Maps the type names used in text to TYPE, for example "UINT16" to T_UINT16; the lookup
        /// uses the default comparer, so it is case-sensitive.
        /// </summary>
        public static Dictionary<String, TYPE> TYPEDICTIONNARY = new Dictionary<String, TYPE>
        {
            {"BOOL",TYPE.T_BOOL},
            {"CHAR",TYPE.T_CHAR},
            {"INT8",TYPE.T_INT8},
            {"INT16",TYPE.T_INT16},
            {"UINT16",TYPE.T_UINT16},
            {"INT32",TYPE.T_INT32},
            {"UINT32",TYPE.T_UINT32},
            {"INT64",TYPE.T_INT64},
            {"UINT64",TYPE.T_UINT64},
            {"TIME_HHMMSS_ss",TYPE.T_TIME_HHMMSS_ss},
            {"TIME_HHMMSS",TYPE.T_TIME_HHMMSS},
            {"DATE",TYPE.T_DATE},
            {"STRING",TYPE.T_STRING},
            {"DOUBLE",TYPE.T_DOUBLE},

        };

        [System.Serializable]
        public class Element
        {
            public String Label;
            public NMEA.TYPE Type;
            public String Comment;
        }

        public List<Command> LCommand;

        [System.Serializable]
        public class Command
        {
            public UInt16 Name;
            public String Label;
            public String Description;
            /// <summary>
            /// When Multiplicity is set, LElement holds MulFirstPacket leading elements, then one
            /// packet of MulPacketSSize elements, then any footer elements; the packet repeats
            /// MulNumberPacket times in a frame.
            /// </summary>
            public bool Multiplicity;
            public Int32 MulFirstPacket;
            public Int32 MulPacketSSize;
            public Int32 MulNumberPacket;

            public List<Element> LElement;

            /// <summary>
            /// Indicate if a command contain footer
            /// </summary>
            /// <returns></returns>
            public Boolean IsFooter()
            {
                if (Multiplicity == false) return false;

                // A footer exists only when elements remain after the leading part and one packet,
                // e.g. first 3, packet 4, 9 elements gives a 2-element footer.
                if (LElement.Count > (MulFirstPacket + MulPacketSSize)) return true;
                else return false;
                
            }

            /// <summary>
            /// Give the index off the footer in the element list
            /// </summary>
            /// <returns></returns>
            public Int32 FooterIndex()
            {
                if (IsFooter() == false) return -1;

                // Position counted in the expanded frame, e.g. first 3, packet 4, 5 packets gives
                // 3 + 4×5 = 23.
                return (MulFirstPacket + (MulPacketSSize * MulNumberPacket));
            }

            /// <summary>
            /// Frame size is composed of all packet size + first Packet + Footer Size
            /// </summary>
            /// <returns></returns>
            public Int32 FrameSize() 
            {
                // Example: first 3, packet 4, 5 packets, footer 2 gives 3 + 20 + 2 = 25; without
                // Multiplicity no footer is added.
                Int32 FSize = (MulPacketSSize * MulNumberPacket) + MulFirstPacket ;

                if (IsFooter()) FSize +=  (LElement.Count - (MulFirstPacket + MulPacketSSize));

                return FSize;
            }

            /// <summary>
            /// Frame size if multiplicity = 1
            /// </summary>
            /// <returns></returns>
            public Int32 FrameNominalSize()
            {
                // With one packet the same example gives 3 + 4 + 2 = 9, which equals
                // LElement.Count whenever a footer exists.
                Int32 FSize =  (MulPacketSSize ) + MulFirstPacket;

                if (IsFooter()) FSize +=  (LElement.Count - (MulFirstPacket + MulPacketSSize));

                return FSize;
            }

            public Command()
            {
                LElement = new List<Element>();
            }

            public void AddElement(Element element)
            {
                LElement.Add(element);
            }
        }
        
        public NMEA()
        {
            LCommand = new List<Command>();
        }

        public void AddCommand(Command command)
        {
            LCommand.Add(command);
        }
    }


	
    public static class TDataBase
    {
        public static UInt16 Compound(String ClassId, String MsgId)
        {
            // Each id is parsed as hexadecimal, e.g. "01" and "05" give 0x0105 = 261.
            UInt16 ClassIdInt = (UInt16)(Int16.Parse(ClassId, System.Globalization.NumberStyles.HexNumber));
            UInt16 MsgIdInt = (UInt16)(Int16.Parse(MsgId, System.Globalization.NumberStyles.HexNumber));

            return (UInt16)((ClassIdInt << 8) + MsgIdInt); 
        }
        
        public static void UnCompound(ref String ClassId, ref String MsgID, UInt16 Compound)
        {
            // Gives uppercase two-digit hex, so 0x0105 yields "01" and "05"; the two single-id
            // helpers below give lowercase.
            ClassId = string.Format("{0:X2}", ((Int16)(Compound >> 8)));
            MsgID = string.Format("{0:X2}", ((Int16)(Compound & 0xff)));
        }

        public static String UnCompoundClassId(UInt16 Compound)
        {
            return string.Format("{0:x2}", ((Int16)(Compound>>8)));
        }

        public static String UnCompoundMsgId(UInt16 Compound)
        {
            return string.Format("{0:x2}", ((Int16)(Compound & 0xff)));
        }
        
        public static UInt16 ClassID(UInt16 Compound)
        {
            return (UInt16)(Compound >> 8);
        }

        public static UInt16 MsgID(UInt16 Compound)
        {
            return (UInt16)(Compound & 0xff);
        }
    }

    public class TDbinRecord
    {
        private static ILog log = LogManager.GetLogger("TDBbinRecord"); 

        private UInt16 _Id;
        public UInt16 CompoundID
        {
            get { return _Id; }
        }
        /// <summary>
        /// Negative means the record is not keyed; otherwise this value minus
        /// AppSettings.OffsetDBIndexMultiplicity is the position of the key field in each payload
        /// list.
        /// </summary>
        private int _Multiplicity;
        private Dictionary<String, List<String>> _DValues;

            /// <summary>
            /// KeyValues throws for an unknown key, and FirstKeyValue throws when the dictionary is
            /// empty.
            /// </summary>
            public List<String> KeyValues(String Key) { return _DValues[Key]; }
            public List<String> FirstKeyValue() { return _DValues.First().Value; }
            public List<String> GetKeyString() { return _DValues.Keys.ToList(); }
            public Dictionary<String, List<String>> Values { get { return _DValues; } }
            public int NbKeys { get { return _DValues.Count; } }
   

        public String KeyValue()
        { 
            // Returns the key field of the first stored payload, using the same index rule as the
            // constructor.
            return FirstKeyValue()[_Multiplicity-AppSettings.OffsetDBIndexMultiplicity]; 
        }

        public String LastKey()
        {
            return _DValues.Last().Key;
        }

        public List<String> LastKeyValue()
        {
            return _DValues.Last().Value;
        }

        /// <summary>
        /// Returns 0 when the other record's first payload is added under its key field; it returns
        /// -1 when that key already exists, since the stored entry is kept. It also returns -1 when
        /// indexing fails, and that case is logged.
        /// </summary>
        public int SetKeyValues(TDbinRecord TbinRec)
        {
            int retval=-1;
            try
            { 
                if ( _DValues.ContainsKey(TbinRec.FirstKeyValue()[_Multiplicity-AppSettings.OffsetDBIndexMultiplicity]) == false )
                    {
                    _DValues.Add(TbinRec.FirstKeyValue()[_Multiplicity-AppSettings.OffsetDBIndexMultiplicity], TbinRec.FirstKeyValue());
                    retval = 0;// new command added 
                    }
                
                return retval;
            }
            catch
            {
                log.ErrorFormat("! Multiple command {0}",TbinRec._Id);
                return retval;
            }
        }


        public bool Multiplicity()
        {
            // Zero counts as keyed; only negative values mean single-list records.
            return (_Multiplicity >= 0);
        }

        public String LocateValue(String Key, int Index)
        {
            // Unkeyed records ignore Key and read from their only list.
            if (_Multiplicity < 0)
            {
                return FirstKeyValue()[Index];
            }
         
            return _DValues[Key][Index]; 
        }

        public DBElementSerializable BuildSerializedRecord()
        {
            DBElementSerializable ST = new DBElementSerializable();
            List<String> LS = new List<String>();
            List<List<String>> LLS = new List<List<string>>();
            // Keys and values are collected in two passes over the same unmodified dictionary, so
            // Keys[i] pairs with Values[i].
            foreach (KeyValuePair<String, List<String>> E in _DValues)
            {
                LS.Add(E.Key);
            }
            foreach (KeyValuePair<String, List<String>> E in _DValues)
            {
                LLS.Add(E.Value);
            }
            ST.Keys = LS;
            ST.Values = LLS;
            ST.Compound = _Id;

            return ST;
        }

        public TDbinRecord( UInt16 CompoundID, 
                            List<String> lstValuePayloadDecoded, 
                            int Multiplicity, ref Data.TDevice TED)
        {
            _DValues = new Dictionary<string, List<String>>();
 
            _Id = CompoundID;
            _Multiplicity = Multiplicity;
            try
            {
                //Need to correct or add strings in the lst for a Elements, ie in decoding strings from TEXT frame
                if(TED.DeviceMode==Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT
                    && TED.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID].Count > lstValuePayloadDecoded.Count)
                {
                    int num = TED.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID].Count - lstValuePayloadDecoded.Count;
                    for(int i = 0; i < num; i++)
                    {
                        lstValuePayloadDecoded.Add("0");
                    }
                }
                
                if (_Multiplicity < 0)
                {
                    _DValues.Add(AppSettings.NoKey , lstValuePayloadDecoded);
                }
                else
                {
                    _DValues.Add(lstValuePayloadDecoded[_Multiplicity-AppSettings.OffsetDBIndexMultiplicity], lstValuePayloadDecoded);
                }
            }
            catch (Exception E)
            {
                 // A missing compound id in the configuration or an out-of-range key index ends up
                 // here, leaving the record with no entries.
                 AppSettings.News(AppEnv.AppModule.DATA_BASE, " TDbinRecord cannot fullfill record " + E.ToString());
            }  
        }

        public TDbinRecord(UInt16 CompoundID, 
                           int Multiplicity, 
                           Dictionary<String, List<String>> Values)
        {
            // The dictionary is stored as given, not copied, so later changes by the caller show
            // in this record.
            _DValues = Values;
            _Multiplicity = Multiplicity;

            _Id = CompoundID;
        }
    }
}
