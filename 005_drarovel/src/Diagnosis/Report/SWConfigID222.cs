/*
 * Block 222 maps two 8-bit fields starting at positions 16 and 8 and three single flags at 2, 1
 * and 0; the other positions of the word get no key.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID222 : SWConfigBlock
    {
        public SWConfigID222()
            : base(222, 5) { }

        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("PosResidualAfterRAIM", new SWConfigBitDescriptor(16, 8));
            IndexDictionary.Add("PosResidual", new SWConfigBitDescriptor(8, 8));
            IndexDictionary.Add("GLONASSPathDelayLockEnabled", new SWConfigBitDescriptor(2));
            IndexDictionary.Add("HDOPErrorMetricEnabled", new SWConfigBitDescriptor(1));
            IndexDictionary.Add("2DFixEnabled", new SWConfigBitDescriptor(0));
        }
    }
}
