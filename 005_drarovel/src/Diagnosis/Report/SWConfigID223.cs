/*
 * Block 223 holds three 8-bit fields starting at positions 16, 8 and 0, each read through the
 * multi-bit path of UpdateValues.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID223 : SWConfigBlock
    {
        public SWConfigID223()
            : base(223, 3) { }

        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GLONASSPathDelay", new SWConfigBitDescriptor(16, 8));
            IndexDictionary.Add("MinSatNbr_ConstellationMode", new SWConfigBitDescriptor(8, 8));
            IndexDictionary.Add("MinSatNbr_GNSSMode", new SWConfigBitDescriptor(0, 8));
        }
    }
}
