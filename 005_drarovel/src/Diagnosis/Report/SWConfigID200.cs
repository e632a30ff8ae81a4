/*
 * Block 200 splits one 32-bit word into named entries, one per bit position from 31 down to 0, so
 * every position of the word has a key, the Unused_ ones included.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID200 : SWConfigBlock
    {

        /// <summary>
        /// The size passed to the base is only an initial capacity for both dictionaries; the 32
        /// entries added below make them grow past it.
        /// </summary>
        public SWConfigID200()
            : base(200, 28) { }

        /// <summary>
        /// UpdateValues calls this only on a block's first update. Every name must be unique,
        /// because Add throws on a repeated key. Because 200 is not under 200, the whole word is
        /// kept and position 31 can be read. For example, a word of 0x80000001 sets only the
        /// positions named LowPowerAlgoEnabled and Unused_0.
        /// </summary>
        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("LowPowerAlgoEnabled",              new SWConfigBitDescriptor(31));
            IndexDictionary.Add("DSPRawMessagesEnabled",            new SWConfigBitDescriptor(30));
            IndexDictionary.Add("HighDynamicsEnable",               new SWConfigBitDescriptor(29));
            IndexDictionary.Add("SBASAutoSearchAlgoEnabled",        new SWConfigBitDescriptor(28));
            IndexDictionary.Add("TRAIMAlgoEnabled",                 new SWConfigBitDescriptor(27));
            IndexDictionary.Add("PositionHoldEnabled",              new SWConfigBitDescriptor(26));
            IndexDictionary.Add("PPSPolarityInversion",             new SWConfigBitDescriptor(25));
            IndexDictionary.Add("PPS_Enabled",                      new SWConfigBitDescriptor(24));
            IndexDictionary.Add("QZSS_UsageEnabled",                new SWConfigBitDescriptor(23));
            IndexDictionary.Add("GPS_UsageEnabled",                 new SWConfigBitDescriptor(22));
            IndexDictionary.Add("GLONASS_UsageEnabled",             new SWConfigBitDescriptor(21));
            // Positions 16 to 23 hold the constellation and usage keys for GPS, GLONASS and QZSS,
            // with the GNGSA and GNGSV output keys at 20 and 19.
            IndexDictionary.Add("NMEA_GNGSA_Enabled",               new SWConfigBitDescriptor(20));
            IndexDictionary.Add("NMEA_GNGSV_Enabled",               new SWConfigBitDescriptor(19));
            IndexDictionary.Add("QZSS_ConstellationEnabled",        new SWConfigBitDescriptor(18));
            IndexDictionary.Add("GLONASS_ConstellationEnabled",     new SWConfigBitDescriptor(17));
            IndexDictionary.Add("GPS_ConstellationEnabled",         new SWConfigBitDescriptor(16));
            IndexDictionary.Add("StopDetectionAlgo",                new SWConfigBitDescriptor(15));
            IndexDictionary.Add("WalkingModeAlgo",                  new SWConfigBitDescriptor(14));
            // Unused_3 at 13 and Unused_2 at 8, like Unused_1 and Unused_0, keep the key set
            // gap-free, so the named values cover the same 32 bits that ToHexString prints.
            IndexDictionary.Add("Unused_3",                         new SWConfigBitDescriptor(13));
            IndexDictionary.Add("FDEAlgo",                          new SWConfigBitDescriptor(12));
            IndexDictionary.Add("RTCMEnabled",                      new SWConfigBitDescriptor(11));
            IndexDictionary.Add("SendStandard_STNMEA_Headers",      new SWConfigBitDescriptor(10));
            IndexDictionary.Add("SendConfigTextInHeadermessageAtStartUp",   new SWConfigBitDescriptor(9));
            IndexDictionary.Add("Unused_2",                         new SWConfigBitDescriptor(8));
            IndexDictionary.Add("QZSSDistributedAcquisitionModeEnabled",    new SWConfigBitDescriptor(7));
            IndexDictionary.Add("NMEAv301SupportEnabled",           new SWConfigBitDescriptor(6));
            IndexDictionary.Add("TCXOSupportEnabled",               new SWConfigBitDescriptor(5));
            IndexDictionary.Add("CYRIVELEnabled",                    new SWConfigBitDescriptor(4));
            IndexDictionary.Add("SBASStatelliteReportingInGSVEnabled",      new SWConfigBitDescriptor(3));
            IndexDictionary.Add("SBASAugmentationSystem",           new SWConfigBitDescriptor(2));
            IndexDictionary.Add("Unused_1",                         new SWConfigBitDescriptor(1));
            IndexDictionary.Add("Unused_0",                         new SWConfigBitDescriptor(0));
        }
    }
}
