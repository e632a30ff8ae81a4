/*
 * Block 226 maps flags at positions 3 and 1 plus a two-bit AntennaSensing field starting at
 * position 0, which is read through the multi-bit path.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID226 : SWConfigBlock
    {
        public SWConfigID226()
            : base(226, 3) { }

        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("AntennaSwitchingCap", new SWConfigBitDescriptor(3));
            IndexDictionary.Add("PeriodicAntennaStatusReport", new SWConfigBitDescriptor(1));
            IndexDictionary.Add("AntennaSensing", new SWConfigBitDescriptor(0, 2));
        }
    }
}
