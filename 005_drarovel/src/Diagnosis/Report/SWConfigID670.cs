namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Gyro selection- Gyro Pins Selection	6	0	0x0	0x3F
    /// Gyro Alternate function	2	6	0x0	0x3
    /// Acc selection	6	8	0x0	0x3F
    /// Acc Alternate function	2	14	0x0	0x3
    /// Gyro  I2C PULL UP	1	16	0x0	0x3
    /// Acc I2C PULL UP	1	17	0x0	0x3
    /// </summary>
    class SWConfigID670 : SWConfigBlock
    {
        public SWConfigID670()
            : base(670, 6)
        {
        }

        public override void InitializeIndexDictionary()
        {
            // The GPIO selection fields are 6 bits (0-63) and the alternate functions 2 bits
            // (0-3); each pull-up field is a single bit, so only 0 or 1 can be read.
            IndexDictionary.Add("GyroSelection", new SWConfigBitDescriptor(0, 6));
            IndexDictionary.Add("GyroAF", new SWConfigBitDescriptor(6, 2));
            IndexDictionary.Add("AccSelection", new SWConfigBitDescriptor(8, 6));
            IndexDictionary.Add("AccAF", new SWConfigBitDescriptor(14, 2));
            IndexDictionary.Add("Gyroi2cPullupode", new SWConfigBitDescriptor(16, 1));
            IndexDictionary.Add("Acci2cPullupode", new SWConfigBitDescriptor(17, 1));
        }
    }
}
