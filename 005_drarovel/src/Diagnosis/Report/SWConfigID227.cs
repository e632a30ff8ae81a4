/*
 * Block 227 maps ten single-position entries to bits 9 down to 0 of its word. They cover Galileo
 * and Compass enables, interface selection keys and three NMEA options. Positions 10 to 31 get no
 * key.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID227 : SWConfigBlock
    {
        public SWConfigID227()
            : base(227, 10) { }

        /// <summary>
        /// Since 227 is 200 or more, UpdateValues keeps the full word, though only the low ten
        /// positions are named here.
        /// </summary>
        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("Compass_UsageEnabled",             new SWConfigBitDescriptor(9));
            IndexDictionary.Add("Compass_ConstellationEnabled",     new SWConfigBitDescriptor(8));
            IndexDictionary.Add("Galileo_UsageEnabled",             new SWConfigBitDescriptor(7));
            IndexDictionary.Add("Galileo_ConstellationEnabled",     new SWConfigBitDescriptor(6));
            IndexDictionary.Add("NMEA_in_out_InterfaceSelection",   new SWConfigBitDescriptor(5));
            IndexDictionary.Add("Reserved",                         new SWConfigBitDescriptor(4));
            IndexDictionary.Add("STBIN_in_out_InterfaceSelection",  new SWConfigBitDescriptor(3));
            IndexDictionary.Add("FewSatsEstimationEnabled",         new SWConfigBitDescriptor(2));
            IndexDictionary.Add("NMEA_TTFF_Enabled",                new SWConfigBitDescriptor(1));
            IndexDictionary.Add("NMEA_CommandsECOEnabled",          new SWConfigBitDescriptor(0));
        }
    }
}
