/*
 * Holds a dead-reckoning step report with eight values in fields 1 to 8. Parse converts each field
 * to its typed property, and GetParameters returns them as strings in the same order. Numbers are
 * written with the invariant culture so the output does not depend on the local decimal separator.
 */
namespace drarovel.Nmea.Messages.ST
{
    using System.Globalization;

    public class PSTMDRSTEP : Message
    {
        public int SampleCount { get; set; }
        public double AverageGyroVolts { get; set; }
        public double GyroNoise { get; set; }
        public int TotalOdoStep { get; set; }
        public int DeltaOdoCount { get; set; }
        public double DeltaCPUTime { get; set; }
        public double DeltaCPUTime2 { get; set; }
        public bool ValidOdo { get; set; }

        /// <summary>
        /// Field 0 is skipped; pieces needs at least nine entries or the indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override void Parse(string[] pieces)
        {
            this.SampleCount = ParserUtils.ParseInt(pieces[1]);
            this.AverageGyroVolts = ParserUtils.ParseDouble(pieces[2]);
            this.GyroNoise = ParserUtils.ParseDouble(pieces[3]);
            this.TotalOdoStep = ParserUtils.ParseInt(pieces[4]);
            this.DeltaOdoCount = ParserUtils.ParseInt(pieces[5]);
            this.DeltaCPUTime = ParserUtils.ParseDouble(pieces[6]);
            this.DeltaCPUTime2 = ParserUtils.ParseDouble(pieces[7]);
            this.ValidOdo = ParserUtils.ParseBool(pieces[8]);
        }

        /// <summary>
        /// ValidOdo is written by bool.ToString as "True" or "False", not as a digit.
        /// </summary>
        public override object[] GetParameters()
        {
            return new object[]
            {
                this.SampleCount.ToString(CultureInfo.InvariantCulture),
                this.AverageGyroVolts.ToString(CultureInfo.InvariantCulture),
                this.GyroNoise.ToString(CultureInfo.InvariantCulture),
                this.TotalOdoStep.ToString(CultureInfo.InvariantCulture),
                this.DeltaOdoCount.ToString(CultureInfo.InvariantCulture),
                this.DeltaCPUTime.ToString(CultureInfo.InvariantCulture),
                this.DeltaCPUTime2.ToString(CultureInfo.InvariantCulture),
                this.ValidOdo.ToString()
            };
        }
    }
}
