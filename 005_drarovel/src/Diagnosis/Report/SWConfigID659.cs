namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// DRCANlog- CAN Log enable/disable flag.
    /// 3DAcclog- 3d Acceleration Log enable/disable flag (even if DR is in single axis it is possible to enable/disable the TAG of this message).
    /// 3DGyrolog- 3d Gyro Log enable/disable flag (even if DR is in single axis it is possible to enable/disable the TAG of this message).
    /// CANbuffersize- CAN buffer size in number of bytes.
    /// SENSbuffersize-	Accelerometer and Gyro buffer size in number of bytes.
    /// SENSEn-	Reserved.
    /// </summary>
    class SWConfigID659 : SWConfigBlock
    {
        public SWConfigID659()
            : base(659, 3)
        {
        }

        /// <summary>
        /// Three log enable flags in bits 29-31; the two buffer sizes are 12 bits each, so at most
        /// 4095 bytes. Bit 0 is the reserved SENSEn flag.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("DRCANlog", new SWConfigBitDescriptor(31));
            IndexDictionary.Add("3DAcclog", new SWConfigBitDescriptor(30));
            IndexDictionary.Add("3DGyrolog", new SWConfigBitDescriptor(29));
            IndexDictionary.Add("CANbuffersize", new SWConfigBitDescriptor(13, 12));
            IndexDictionary.Add("SENSbuffersize", new SWConfigBitDescriptor(1, 12));
            IndexDictionary.Add("SENSEn", new SWConfigBitDescriptor(0));
        }
    }
}
