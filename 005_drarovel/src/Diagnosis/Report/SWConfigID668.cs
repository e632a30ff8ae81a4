namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Pitch- Initialization pitch value.
    /// Roll- Initialization roll value.
    /// Yaw-	Initialization yaw value.
    /// </summary>
    class SWConfigID668 : SWConfigBlock
    {
        public SWConfigID668()
            : base(668, 3)
        {
        }

        public override void InitializeIndexDictionary()
        {
            // Three 9-bit fields packed from bit 0 upward, each holding raw values 0-511.
            IndexDictionary.Add("Pitch", new SWConfigBitDescriptor(18, 9));
            IndexDictionary.Add("Roll", new SWConfigBitDescriptor(9, 9));
            IndexDictionary.Add("Yaw", new SWConfigBitDescriptor(0, 9));
        }
    }
}
