/*
 * Describes NMEA, PSTM and DR commands as an XML-serializable list of Command entries. Each entry
 * has a packed 32-bit Name and a list of typed Element fields. Load_NMEA_descriptor and
 * Save_NMEA_descriptor move a whole NMEA object to and from an XML file. The CMD_ID masks split
 * Name into its ID, type, constellation and ACK/NACK parts, and the static dictionaries turn the
 * type and ack bits into labels and back. The size methods of Command read MulFirstPacket
 * directly, so they expect PrepareCommand to have cleared the packed key bits first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
namespace Tools.GNSS
{
    public class NMEA
    {
        /// <summary>
        /// Bit layout of Command.Name: bits 0–7 hold the ID, bits 8–9 the type (0 NMEA, 0x100 PSTM,
        /// 0x200 DR), bits 10–15 the constellation (shift 10), bit 29 NACK, bit 30 ACK and bit 31
        /// discovered. Example: 0x40000105 is ID 5, type PSTM, ACK OK.
        /// </summary>
        public static class CMD_ID {
            public const uint CONST_MASK_ID = 0xFF;
            public const uint CONST_MASK_CMD_TYPE = 0x0300;
            public const uint CONST_DR_TYPE = 0x0200;
            public const uint CONST_PSTM_TYPE = 0x0100;
            public const uint CONST_NMEA_TYPE = 0x0000;
            public const uint CONST_ACK_TYPE = 0x40000000;
            public const uint CONST_NACK_TYPE = 0x20000000;
            public const uint CONST_ACKNAK_MASK = 0x60000000;
            public const uint CONST_CONSTELLATION = 0xFC00;
            public const Int32 SHIFT_CONSTELLATION = 10;
            public const uint CONST_DISCOVERED = 0x80000000;
            };
        
        public static uint CONST_MASK_CONST = 0xffff0000;
        
        /// <summary>
        /// The same labels as the keys of DLabelToType and DLabelToAck, as lists.
        /// </summary>
        public static List<String> TypeListLabel = new List<string>() { "NMEA", "DR", "PSTM"};
        public static List<String> AckListLabel = new List<string>() { "--", "ACK OK", "NACK KO" };
        

        /// <summary>
        /// GetLabelType looks this up with Name masked by CONST_MASK_CMD_TYPE. The type value 0x300
        /// has no entry, so the result is null.
        /// </summary>
        static Dictionary<uint, String> DTypeToLabel = new Dictionary<uint, string>()
            {
                {CMD_ID.CONST_PSTM_TYPE,"PSTM"},
                {CMD_ID.CONST_NMEA_TYPE,"NMEA"},
                {CMD_ID.CONST_DR_TYPE,"DR"},
                {CMD_ID.CONST_ACK_TYPE,"ACK OK"},
                {CMD_ID.CONST_NACK_TYPE,"NACK KO"} 
            };

        public static Dictionary<String, uint> DLabelToType = new Dictionary<string, uint>()
            {
                {"PSTM",CMD_ID.CONST_PSTM_TYPE},
                {"NMEA",CMD_ID.CONST_NMEA_TYPE},
                {"DR",CMD_ID.CONST_DR_TYPE},
                
            };


        public static Dictionary<String, uint> DLabelToAck = new Dictionary<string, uint>()
            {
                {"--",0},
                {"ACK OK",CMD_ID.CONST_ACK_TYPE},
                {"NACK KO",CMD_ID.CONST_NACK_TYPE},
                
            };


        /// <summary>
        /// GetAck looks this up with Name masked by CONST_ACKNAK_MASK. When both bits are set
        /// (0x60000000) there is no entry, so the result is null.
        /// </summary>
        static Dictionary<uint, String> DAckToLabel = new Dictionary<uint, string>()
            {            
                {0,"--"},
                {CMD_ID.CONST_ACK_TYPE,"ACK OK"},
                {CMD_ID.CONST_NACK_TYPE,"NACK KO"} 
            };

        

        /// <summary>
        /// Maps type names given as text to TYPE values. Lookups are case-sensitive.
        /// </summary>
        public static Dictionary<String, TYPE> TYPEDICTIONNARY = new Dictionary<string, TYPE>()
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
        public enum TYPE
        {
            T_BOOL, T_CHAR, T_INT8, T_INT16, T_UINT16, T_INT32, T_UINT32, T_INT64, T_UINT64, T_TIME_HHMMSS_ss,T_TIME_HHMMSS, T_DATE, T_STRING, T_DOUBLE
        }

        public List<Command> LCommand;
        public NMEA()
        {
            LCommand = new List<Command>();
        }
        public void AddCommand(Command command)
        {
            LCommand.Add(command);
        }
        /// <summary>
        /// nmeadb starts as an empty NMEA and stays that object when reading fails. DTD processing
        /// is prohibited and no resolver is set, so a document carrying a DTD fails to load. Any
        /// exception, including a missing file, returns false.
        /// </summary>
        public static bool Load_NMEA_descriptor(string FileName, out NMEA nmeadb)
        {
            nmeadb = new NMEA();
            try
            {
                XmlSerializer deserializer1 = new XmlSerializer(typeof(NMEA));
                StreamReader TextFileReader1 = new StreamReader(FileName);
                XmlReader SafeReader = XmlReader.Create(TextFileReader1, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                nmeadb = (NMEA)deserializer1.Deserialize(SafeReader);
                SafeReader.Close();
                TextFileReader1.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Overwrites FileName and returns false on any exception.
        /// </summary>
        public static bool Save_NMEA_descriptor(string FileName, NMEA nmeadb)
        {
            try
            {
                // save packet list in xml file
                XmlSerializer deserializer1 = new XmlSerializer(typeof(NMEA));
                StreamWriter TextFileWriter1 = new StreamWriter(FileName);
                deserializer1.Serialize(TextFileWriter1, nmeadb);
                TextFileWriter1.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public enum TYPEFRAME { CLASSIC,PSTM,DR };
    
        [Serializable()]
        public class Command
        {
            public UInt32 Name;
            public String Label;
            public String Description;
            [NonSerializedAttribute()]
            private const Int32 SecondMultipleKeyIndexMask = 0xFF00;
            /// <summary>
            /// When set, the frame consists of MulFirstPacket leading elements, then a block of
            /// MulPacketSSize elements repeated MulNumberPacket times, then any remaining LElement
            /// entries as a footer. LElement lists the block only once.
            /// </summary>
            public bool Multiplicity;
            public Int32 MulFirstPacket;
            public Int32 MulPacketSSize;
            public Int32 MulNumberPacket;
            [NonSerializedAttribute()]
            public bool CompoundMultiplicity;
            [NonSerializedAttribute()]
            public Int32 SecondMultipleKeyIndex;
            public List<Element> LElement;
            
            /// <summary>
            /// True when LElement has entries after the first block. Example: MulFirstPacket 2,
            /// MulPacketSSize 3 and 6 elements leave one footer element.
            /// </summary>
            public bool IsFooter()
            {
                if (!Multiplicity) return false;
                if (LElement.Count > MulFirstPacket + MulPacketSSize) return true;
                else return false;
            }

            /// <summary>
            /// Position of the first footer element in the expanded frame. With 2 leading elements,
            /// 3 per block and 4 blocks it is 2 + 3×4 = 14. Returns -1 when there is no footer.
            /// </summary>
            public Int32 FooterIndex()
            {
                if (!IsFooter()) return -1;
                return MulFirstPacket + (MulPacketSSize * MulNumberPacket);
            }
            /// <summary>
            /// Element count of the expanded frame. For the example above it is 2 + 3×4 + 1 footer
            /// element = 15.
            /// </summary>
            public int FrameSize()
            {
                int size = MulPacketSSize * MulNumberPacket + MulFirstPacket;
                if (IsFooter())
                    size += (LElement.Count - (MulFirstPacket + MulPacketSSize));
                return size;
            }
            /// <summary>
            /// The same count with the block taken once: 2 + 3 + 1 = 6. When a footer exists this
            /// always equals LElement.Count.
            /// </summary>
            public int FrameNominalSize()
            {
                int size = MulPacketSSize  + MulFirstPacket;
                if (IsFooter())
                    size += (LElement.Count - (MulFirstPacket + MulPacketSSize));
                return size;
            }

            public Command()
            {
                LElement = new List<Element>();
            }
            public void AddElement(Element element)
            {
                LElement.Add(element);
            }
            /// <summary>
            /// Acts only on Multiplicity commands with a nonzero value in bits 8–15 of
            /// MulFirstPacket. Example: 0x0302 gives SecondMultipleKeyIndex 3 and leaves
            /// MulFirstPacket at 2. A second call changes nothing because those bits are then
            /// clear.
            /// </summary>
            public void PrepareCommand()
            {
                CompoundMultiplicity = (Multiplicity && ((SecondMultipleKeyIndexMask & MulFirstPacket) > 0));
                if (CompoundMultiplicity)
                {
                    // if there's a special thereafter code decreasing the first index -> extract it
                    SecondMultipleKeyIndex = (int)(SecondMultipleKeyIndexMask & MulFirstPacket) >> 8;
                    // mask it afterward
                    MulFirstPacket &= ~SecondMultipleKeyIndexMask;
                }
            }
            /// <summary>
            /// Reads MulFirstPacket without bits 8–15. Setting it keeps only bits 8–15 and ORs in
            /// the value, so 0x0302 set to 5 becomes 0x0305. The value must stay within 0–255.
            /// </summary>
            public int accMulFirstPacket { get { return MulFirstPacket & ~SecondMultipleKeyIndexMask; } set { MulFirstPacket &= (int)SecondMultipleKeyIndexMask; MulFirstPacket |= value; } }
            /// <summary>
            /// Setting it clears bits 8–15 and ORs in the value shifted left by 8, so 0x0302 set to
            /// 4 becomes 0x0402. Values above 255 reach bits above 15.
            /// </summary>
            public int accSecondMultipleKey { get { return (int)(MulFirstPacket & SecondMultipleKeyIndexMask) >> 8; } set { MulFirstPacket &= ~SecondMultipleKeyIndexMask; MulFirstPacket |= value << 8; } }
            public String GetLabelType
            {
                get
                {
                    String label;
                    DTypeToLabel.TryGetValue((uint)(Name & NMEA.CMD_ID.CONST_MASK_CMD_TYPE), out label);
                    return label;
                }
            }
            public String GetAck
            {

                get
                {
                    String label;
                    DAckToLabel.TryGetValue((uint)(Name & NMEA.CMD_ID.CONST_ACKNAK_MASK), out label);
                    return label;
                }

            }
            public ushort ID
            {
                get
                {
                    return (ushort)(Name & NMEA.CMD_ID.CONST_MASK_ID);
                }
            }
        }
        /// <summary>
        /// One field of a command: its label, value type and free comment.
        /// </summary>
        [Serializable()]
        public class Element
        {
            public string Label;
            public TYPE Type;
            public string Comment;
        }

    }
}
