namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Field	Bits Size	Bits Position	Min	Max
    /// Magnetometer CS Pin Selection	6	0	0x0	0x3F
    /// Magnetometer CS Alternate function	2	6	0x0	0x3
    /// Pressure CS Pin Selection	6	8	0x0	0x3F
    /// Pressure CS Alternate function	2	14	0x0	0x3
    /// Magnetometer I2C PULL UP	1	16	0x0	0x3
    /// Pressure I2C PULL UP	1	17	0x0	0x3
    /// </summary>
    class SWConfigID673 : SWConfigBlock
    {
        public SWConfigID673()
            : base(673, 6)
        {
        }

        /// <summary>
        /// Same packing as block 670: 6-bit pin selections at bits 0 and 8 with 2-bit alternate
        /// functions above them, then single pull-up bits at 16 and 17, so each pull-up reads only
        /// 0 or 1.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("MagnetometerCSGPIOselection", new SWConfigBitDescriptor(0, 6));
            IndexDictionary.Add("MagnetometerCSGPIOAlternateFunction", new SWConfigBitDescriptor(6, 2));
            IndexDictionary.Add("PressureCSGPIOselection", new SWConfigBitDescriptor(8, 6));
            IndexDictionary.Add("PressureCSGPIOAlternateFunction", new SWConfigBitDescriptor(14, 2));
            IndexDictionary.Add("MagnetometerCSpullupinI2Cmode", new SWConfigBitDescriptor(16, 1));
            IndexDictionary.Add("PressureCSpullupinI2Cmode", new SWConfigBitDescriptor(17, 1));            
        }
    }
}
