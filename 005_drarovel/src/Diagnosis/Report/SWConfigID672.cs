namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Field	Bits Size	Bits Position	Min	Max
    /// GyroI2CSlaveAdr	8	0	0x0	0xFF
    /// AccI2CSlaveAdr	8	8	0x0	0xFF
    /// reserved	8	16	0x0	0xFF
    /// Pressure	8	24	0x0	0xFF
    /// </summary>
    class SWConfigID672 : SWConfigBlock
    {
        public SWConfigID672()
            : base(672, 4)
        {
        }

        /// <summary>
        /// Four 8-bit I2C addresses packed from the low byte upward; the pressure address is the
        /// top byte.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GyroI2CSlaveAdr", new SWConfigBitDescriptor(0, 8));
            IndexDictionary.Add("AccI2CSlaveAdr", new SWConfigBitDescriptor(8, 8));
            IndexDictionary.Add("reserved", new SWConfigBitDescriptor(16, 8));
            IndexDictionary.Add("PressureI2CSlaveAddress", new SWConfigBitDescriptor(24, 8));
        }
    }
}
