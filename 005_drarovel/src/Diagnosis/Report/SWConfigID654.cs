namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// GyroRawOffset - Gyro raw offset vale\nGyroSignBit- sign bit index, client will report error in case gyro value is not in the range (0<=Gyrovalue<2^properthis index).\nGYRO ADC resolution expressed in number of bits\nGyroMsgrate-Gyro message rate in milliseconds
    /// </summary>
    class SWConfigID654 : SWConfigBlock
    {
        public SWConfigID654()
            : base(654, 4)
        {
        }

        /// <summary>
        /// Raw offset in the upper 16 bits; sign bit index and ADC resolution take 4 bits each, so
        /// at most 15; message rate takes the low 8 bits, so at most 255.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GyroRawOffset", new SWConfigBitDescriptor(16, 16));
            IndexDictionary.Add("GyroSignbit", new SWConfigBitDescriptor(12, 4));
            IndexDictionary.Add("GyroADCRes", new SWConfigBitDescriptor(8, 4));            
            IndexDictionary.Add("GyroMsgRate", new SWConfigBitDescriptor(0, 8));
        }
    }
}
