/*
 * Configuration block 657 exposes its whole 32-bit word as the single field GyroOffset.
 */
namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Initialization GyroOffset value.
    /// </summary>
    class SWConfigID657 : SWConfigBlock
    {
        public SWConfigID657()
            : base(657, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GyroOffset", new SWConfigBitDescriptor(0, 32));
        }
    }
}
