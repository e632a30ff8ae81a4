/*
 * Configuration block 602 holds a 3-bit CAN baud rate field and turns the configuration word into
 * a readable rate.
 */
using System.Collections.Generic;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// CAN bus baud rate speed.
    /// </summary>
    class SWConfigID602 : SWConfigBlock
    {
        /// <summary>
        /// Null until InitializeIndexDictionary runs, which fills codes 0 to 5.
        /// </summary>
        public Dictionary<int, string> DEnum;

        public SWConfigID602()
            : base(602, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("CANbusbaudrate", new SWConfigBitDescriptor(0, 3));
            DEnum = new Dictionary<int, string>();
            DEnum.Add(0, "50kbps");
            DEnum.Add(1, "100kbps");
            DEnum.Add(2, "125kbps");
            DEnum.Add(3, "250kbps");
            DEnum.Add(4, "500kbps");
            DEnum.Add(5, "1Mbps");
        }

        /// <summary>
        /// Looks up the whole word, not only the field: 4 gives 500kbps, while 6, or a word with
        /// higher bits set, comes back as the plain number.
        /// </summary>
        public string toEnum
        {
            get 
            {
                if (DEnum.Keys.Contains(word))
                    return DEnum[word];
                else
                    return word.ToString();
            }
        }
    }
}
