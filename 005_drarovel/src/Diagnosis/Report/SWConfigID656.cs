namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Value of 32bit float representing the odometer scale.In the default configuration value is 1.0
    /// </summary>
    class SWConfigID656 : SWConfigBlock
    {
        public SWConfigID656()
            : base(656, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            // The raw 32-bit word, to be read as a float.
            IndexDictionary.Add("OdoScale", new SWConfigBitDescriptor(0, 32));
        }
    }
}
