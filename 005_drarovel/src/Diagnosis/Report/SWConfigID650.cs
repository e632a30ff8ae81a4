/*
 * Configuration block 650 splits one word into a speed unit, a speed resolution and a counter
 * maximum, and uses the first two to name the unit and to scale raw speed readings.
 */
using System.Collections.Generic;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
    class SWConfigID650 : SWConfigBlock
    {
        public SWConfigID650()
            : base(650, 3)
        {
        }

        /// <summary>
        /// Reads the top two bits directly, the same bits as DWSSpeedUnit: 0x40000000 gives 1,
        /// kilometers per hour, and unit 3 has no name, so it returns "3".
        /// </summary>
        public string ToEnum
        {
            get
            {
                Dictionary<int, string> DEnum = new Dictionary<int, string>();
                DEnum.Add(0, "meters per second");
                DEnum.Add(1, "kilometers per hour");
                DEnum.Add(2, "revolutions per minute");
                if (DEnum.Keys.Contains((word >> 30) & 0x3))
                    return DEnum[(word >> 30) & 0x3];
                else
                    return ((word >> 30) & 0x3).ToString();
            }
        }

        /// <summary>
        /// The three fields cover all 32 bits: bits 30 to 31, 16 to 29 and 0 to 15.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("DWSSpeedUnit", new SWConfigBitDescriptor(30, 2));
            IndexDictionary.Add("DWSSpeedResolution", new SWConfigBitDescriptor(16, 14));
            IndexDictionary.Add("DWPCountersMaxValue", new SWConfigBitDescriptor(0, 16));
        }

        public double RawTranslation(double raw)
        {
            // Held as a double so the divisions below are floating-point divisions.
            double resolution = this["DWSSpeedResolution"];

            // Converts a raw speed reading with the configured resolution. With resolution 100 and
            // raw 500: unit 0 gives 5, unit 1 gives 500*100/36000 ≈ 1.39, unit 2 gives
            // 500*100/10000/60 ≈ 0.0833. Unit 3 returns the raw value unchanged.
            switch (this["DWSSpeedUnit"])
            {
                case 0:
                    return (raw * resolution / 10000);
                case 1:
                    return (raw * resolution / 36000);
                case 2:
                    return (raw * resolution / 10000 / 60);
                default:
                    return raw;
            }
        }
    }
}
