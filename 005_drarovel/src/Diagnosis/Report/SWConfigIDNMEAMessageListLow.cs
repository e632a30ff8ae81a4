/*
 * Low half of an NMEA message list. It maps one message name to each of the 32 positions of its
 * word, from 31 down to 0. It renders each name as a table row colored by whether that position
 * was set in the last decoded group.
 */
using drarovel.Nmea.Messages.ST;
using System.Text;

namespace drarovel.Diagnosis.Report
{
    internal class SWConfigIDNMEAMessageListLow : SWConfigBlock
    {
        /// <summary>
        /// In SWConfigID2xx the id is a low list ID such as 201 or 231, always 200 or more, so
        /// UpdateValues keeps the full word rather than just its low byte.
        /// </summary>
        public SWConfigIDNMEAMessageListLow(int id, int length)
            : base(id, length)
        { }

        /// <summary>
        /// Every position gets a key, so the rows describe exactly the bits that ToHexString
        /// prints. For example, a raw word of 0x00000041 marks only the positions named GPRMC at 6
        /// and GPGNS at 0.
        /// </summary>
        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("PSTMTM", new SWConfigBitDescriptor(31));
            IndexDictionary.Add("PSTMNOTCHSTATUS", new SWConfigBitDescriptor(30));
            IndexDictionary.Add("PSTMLOWPOWERDATA", new SWConfigBitDescriptor(29));
            IndexDictionary.Add("PSTMAGPS", new SWConfigBitDescriptor(28));
            IndexDictionary.Add("PSTMKFCOV", new SWConfigBitDescriptor(27));
            IndexDictionary.Add("PSTMPOSHOLD", new SWConfigBitDescriptor(26));
            IndexDictionary.Add("PSTMTRAIMSTATUS", new SWConfigBitDescriptor(25));
            IndexDictionary.Add("GPZDA", new SWConfigBitDescriptor(24));
            IndexDictionary.Add("PSTMCPU", new SWConfigBitDescriptor(23));
            IndexDictionary.Add("Reserved", new SWConfigBitDescriptor(22));
            IndexDictionary.Add("PSTMPPSDATA", new SWConfigBitDescriptor(21));
            IndexDictionary.Add("GPGLL", new SWConfigBitDescriptor(20));
            IndexDictionary.Add("GPGSV", new SWConfigBitDescriptor(19));
            IndexDictionary.Add("PSTMTESTRF", new SWConfigBitDescriptor(18));
            IndexDictionary.Add("PSTMSBAS", new SWConfigBitDescriptor(17));
            IndexDictionary.Add("PSTMCORR", new SWConfigBitDescriptor(16));
            IndexDictionary.Add("PSTMDIFF", new SWConfigBitDescriptor(15));
            IndexDictionary.Add("PSTMWAAS", new SWConfigBitDescriptor(14));
            IndexDictionary.Add("PSTMTIM", new SWConfigBitDescriptor(13));
            IndexDictionary.Add("PSTMRES", new SWConfigBitDescriptor(12));
            IndexDictionary.Add("PSTMSAT", new SWConfigBitDescriptor(11));
            IndexDictionary.Add("PSTMPA", new SWConfigBitDescriptor(10));
            IndexDictionary.Add("PSTMTS", new SWConfigBitDescriptor(9));
            IndexDictionary.Add("PSTMTG", new SWConfigBitDescriptor(8));
            IndexDictionary.Add("PSTMRF", new SWConfigBitDescriptor(7));
            IndexDictionary.Add("GPRMC", new SWConfigBitDescriptor(6));
            IndexDictionary.Add("PSTMNOISE", new SWConfigBitDescriptor(5));
            IndexDictionary.Add("GPVTG", new SWConfigBitDescriptor(4));
            IndexDictionary.Add("GPGST", new SWConfigBitDescriptor(3));
            IndexDictionary.Add("GPGSA", new SWConfigBitDescriptor(2));
            IndexDictionary.Add("GPGGA", new SWConfigBitDescriptor(1));
            IndexDictionary.Add("GPGNS", new SWConfigBitDescriptor(0));
        }

        public string ToTableHTML()
        {
            StringBuilder Low_tableBuilder = new StringBuilder();
            foreach (string key in IndexDictionary.Keys)
            {
                string color;
                // Same coloring rule as the high half: bit 0 of the stored value gives green when
                // it is 1 and red otherwise.
                if (ByteUtils.GetBit(this[key], 0) == 1)
                {
                    color = "green";
                }
                else
                {
                    color = "red";
                }

                // Unlike the high half, this row shows StartIndex unchanged, so the numbers 0 to
                // 31 here and 32 and up there never collide in the shared table.
                Low_tableBuilder.AppendLine("<tr><td>" + IndexDictionary[key].StartIndex + "</td><td><font color=\"" + color + "\">" + key + "</font></td></tr>" + "\n");
            }
            return Low_tableBuilder.ToString();
        }
    }
}
