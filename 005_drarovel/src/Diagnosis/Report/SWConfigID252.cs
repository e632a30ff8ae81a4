/*
 * Block 252 exposes its whole word as one entry named Value, read from position 0 over 32 bits.
 */
namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID252 : SWConfigBlock
    {
        public SWConfigID252()
            : base(252, 1) { }

        override public void InitializeIndexDictionary()
        {
            IndexDictionary.Add("Value", new SWConfigBitDescriptor(0, 32));
        }
    }
}
