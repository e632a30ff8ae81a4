namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Number of CAN IDs used for DR functionality
    /// </summary>
    class SWConfigID603 : SWConfigBlock
    {
        public SWConfigID603()
            : base(603, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            // The count fills the whole 32-bit word.
            IndexDictionary.Add("NumberofCANmessages", new SWConfigBitDescriptor(0, 32));
        }
    }
}
