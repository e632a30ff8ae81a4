namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Values of the PIDs configured in the car These are the values that the firmware will use for ODO calculation based on the reception of these two PIDs to calculate the Car speed
    /// </summary>
    class SWConfigID601 : SWConfigBlock
    {
        public SWConfigID601()
            : base(601, 1)
        {
        }

        /// <summary>
        /// The whole 32-bit word is a single field.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("CarMaker", new SWConfigBitDescriptor(0, 32));
        }
    }
}
