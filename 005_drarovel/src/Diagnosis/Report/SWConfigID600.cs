/*
 * Describes configuration block 600 as nine named bit fields of one 32-bit word and turns the
 * OperatingMode field into a text description. InitializeIndexDictionary sets the layout the
 * indexer uses, and OperatingModeDescription reads OperatingMode through it and looks the value up
 * in a fixed text table.
 */
namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// The last DR operating mode indication sent to MCU at  statup If = 1 DR is working in single axis gyroscope DR.If = 0 DR is working in3D gyroscope DR.If = 2 DR is working in3D gyroscope DR using also Odometer as a measurement.If = 3 DR is working in single axis DR using also Odometer as a measurement.
    /// </summary>
    class SWConfigID600 : SWConfigBlock
    {
        /// <summary>
        /// Indexed directly by the OperatingMode value, so 0 gives the first text; the table has 19
        /// entries, which means only values 0 to 18 have a description.
        /// </summary>
        private readonly string[] DROperatingModes = { "Single axis gyro, car odometer and reverse signals are selected as DR inputs.", "3D axes gyro, car odometer and reverse signals are selected as DR inputs.", "Single axis gyro, odometer and reverse from CAN bus are selected as DR inputs.", "3D axes gyro, odometer and reverse from CAN bus are selected as DR inputs.", "Single axis gyro and car speed from CAN bus(ODBII Speed PID) are selected as DR inputs.NOTE: In this operative mode reverse gear is not supported", "3D axes gyro and car speed from CAN bus(ODBII Speed PID) are selected as DR inputs.NOTE : In this operative mode reverse gear is not supported", "CAN gyro, odometer and reverse from CAN bus are selected as DR inputs.", "CAN gyro and car speed from CAN bus(ODBII Speed PID) are selected as DR inputs.NOTE : In this operative mode reverse gear is not supported", "DWP with two wheels data on the same CAN message(reverse data comes from a different CAN message) is selected as DR input.", "DWP with two wheels and reverse data on the same CAN message is selected as DR input.", "DWP with four wheels data on the same CAN message(reverse data comes from a different CAN message) is selected as DR input.", "DWP with four wheels and reverse data on the same CAN message is selected as DR input.", "Single axis gyro and car speed from CAN bus(ODBII Speed PID CAN RX only mode) are selected as DR inputs.NOTE : this operating mode is designed for testing more than one board on the same CAN bus, if one board is already sending the Speed PID request on the CAN bus.", "3D axes gyro and car speed from CAN bus(ODBII Speed PID CAN RX only mode) are selected as DR inputs.NOTE : this operating mode is designed for testing more than one board on the same CAN bus, if one board is already sending the Speed PID request on the CAN bus.", "CAN gyro and car speed from CAN bus(ODBII Speed PID CAN RX only mode) are selected as DR inputs.NOTE : this operating mode is designed for testing more than one board on the same CAN bus, if one board is already sending the Speed PID request on the CAN bus.", "CAN gyro, DWP odometer and reverse from CAN bus are selected as DR inputs.", "DWS with two wheels data on the same CAN message(reverse data comes from a different CAN message) is selected as DR input.", "DWS with two wheels and reverse data on the same CAN message is selected as DR input.", "DWS with four wheels data on the same" };
        private const string UNKNOWN_OPERATING_MODE = "Unknown operating mode value.";

        public SWConfigID600()
            : base(600, 7)
        {
        }

        /// <summary>
        /// Each descriptor gives the lowest bit first and then the width, and a single argument
        /// names one bit. OperatingMode is bits 8 to 15 and LogMask is bits 0 to 3, so a word of
        /// 0x00000305 reads OperatingMode 3 and LogMask 5.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("DRLogDis", new SWConfigBitDescriptor(31));
            IndexDictionary.Add("MEMSsamplingrate", new SWConfigBitDescriptor(24, 6));
            IndexDictionary.Add("DRFixrate", new SWConfigBitDescriptor(20, 4));
            IndexDictionary.Add("CANPort", new SWConfigBitDescriptor(19));
            IndexDictionary.Add("3DA_SA0", new SWConfigBitDescriptor(18));
            IndexDictionary.Add("3DG_SA0", new SWConfigBitDescriptor(17));
            IndexDictionary.Add("BusType", new SWConfigBitDescriptor(16));
            IndexDictionary.Add("OperatingMode", new SWConfigBitDescriptor(8, 8));
            IndexDictionary.Add("LogMask", new SWConfigBitDescriptor(0, 4));
        }

        /// <summary>
        /// The range check stops any value the 8-bit field can hold from 19 to 255 from indexing
        /// past the table; those values return the fixed unknown text instead.
        /// </summary>
        public string OperatingModeDescription()
        {
            int ioperatingMode = this["OperatingMode"];
            if (0 <= ioperatingMode && ioperatingMode < DROperatingModes.Length)
                return DROperatingModes[ioperatingMode];
            return UNKNOWN_OPERATING_MODE;
        }
    }
}
