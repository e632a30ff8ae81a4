/*
 * Configuration block 658 exposes its whole 32-bit word as the single field GyroGain.
 */
namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Initialization Gyro Gain value.
    /// </summary>
    class SWConfigID658 : SWConfigBlock
    {
        public SWConfigID658()
            : base(658, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("GyroGain", new SWConfigBitDescriptor(0, 32));
        }
    }
}
