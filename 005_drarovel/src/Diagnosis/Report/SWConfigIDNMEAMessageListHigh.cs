/*
 * High half of an NMEA message list. It maps fourteen named entries to positions 13 down to 0 of
 * its word. It renders them as table rows whose bit numbers are shifted by 32, so they continue
 * after the low half's 32 positions.
 */
using drarovel.Nmea.Messages.ST;
using System.Text;

namespace drarovel.Diagnosis.Report
{
    internal class SWConfigIDNMEAMessageListHigh : SWConfigBlock
    {
        public SWConfigIDNMEAMessageListHigh(int id, int length)
            : base(id, length)
        { }

        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GPGBS",                new SWConfigBitDescriptor(13));
            IndexDictionary.Add("PSTMBIASDATA",         new SWConfigBitDescriptor(12));
            IndexDictionary.Add("Reserved 11",          new SWConfigBitDescriptor(11));
            IndexDictionary.Add("PSTMIONOPARAMS",       new SWConfigBitDescriptor(10));
            IndexDictionary.Add("PSTMALMANAC",          new SWConfigBitDescriptor(9));
            IndexDictionary.Add("PSTMEPHEM",            new SWConfigBitDescriptor(8));
            IndexDictionary.Add("GPDTM",                new SWConfigBitDescriptor(7));
            IndexDictionary.Add("Reserved 6",           new SWConfigBitDescriptor(6));
            IndexDictionary.Add("Reserved 5",           new SWConfigBitDescriptor(5));
            IndexDictionary.Add("PSTMANTENNASTATUS",    new SWConfigBitDescriptor(4));
            IndexDictionary.Add("PSTMADCDATA",          new SWConfigBitDescriptor(3));
            IndexDictionary.Add("PSTMUTC",              new SWConfigBitDescriptor(2));
            IndexDictionary.Add("PSTMPVQ",              new SWConfigBitDescriptor(1));
            IndexDictionary.Add("PSTMPV",               new SWConfigBitDescriptor(0));
        }

        public string ToTableHTML()
        {
            StringBuilder high_tableBuilder = new StringBuilder();
            // Rows come from IndexDictionary, not from the block itself, so no rows appear before
            // the first UpdateValues; once it has run, this[key] always finds the key because
            // UpdateValues fills both dictionaries together.
            foreach (string key in IndexDictionary.Keys)
            {
                string color;
                // The stored value is the one UpdateValues read for this key; only its lowest bit
                // decides the color, green for 1 and red otherwise.
                if (ByteUtils.GetBit(this[key], 0) == 1)
                {
                    color = "green";
                }
                else
                {
                    color = "red";
                }

                // Position 13, GPGBS, is shown as 45, continuing the numbering after the low
                // half's 0 to 31.
                high_tableBuilder.AppendLine("<tr><td>" + (IndexDictionary[key].StartIndex + 32) + "</td><td><font color=\"" + color + "\">" + key + "</font></td></tr>" + "\n");
            }
            return high_tableBuilder.ToString();
        }
    }
}
