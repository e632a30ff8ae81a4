/*
 * Configuration block 671 exposes its whole 32-bit word as one field, Acc_Sens.
 */
namespace drarovel.Diagnosis.Report
{
    class SWConfigID671 : SWConfigBlock
    {
        public SWConfigID671()
            : base(671, 1)
        {
        }

        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("Acc_Sens", new SWConfigBitDescriptor(0, 32));
        }
    }
}
