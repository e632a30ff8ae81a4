namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Carticksperrevolution -- car measurement.Cartrackdistancemm -- car wheel track in cm.Cartyrecircumferencemm -- car tyre circumference in millimetres.
    /// </summary>
    class SWConfigID653 : SWConfigBlock
    {
        public SWConfigID653()
            : base(653, 3)
        {
        }

        /// <summary>
        /// Ticks per revolution take the top 8 bits; track distance and tyre circumference take 12
        /// bits each, so each is capped at 4095.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("Carticksperrevolution", new SWConfigBitDescriptor(24, 8));
            IndexDictionary.Add("Cartrackdistancemm", new SWConfigBitDescriptor(12, 12));                        
            IndexDictionary.Add("Cartirecircumferencemm", new SWConfigBitDescriptor(0, 12));    
        }
    }
}
