/*
 * Collects dead-reckoning sensor readings over a session into one id-keyed series per quantity.
 * Each call to Add takes one Sequence and its id. For each of three sentence types present in that
 * sequence, it appends the sentence's fields to the matching series under that same id. The series
 * are created once in the constructor with a title, legend and unit, and Add only appends to them,
 * so the stored order is the order of the calls.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Utils
{
    /// <summary>
    /// Holds one UtilsCoupleSeqDouble per field. A series gets no entry for an id whose sequence
    /// lacked the sentence or whose value was NaN, so the series can differ in length and in which
    /// ids they hold.
    /// </summary>
    public class UtilSensors
    {
        public UtilsCoupleSeqDouble AverageGyroVolts { get; set; }
        public UtilsCoupleSeqDouble GyroNoise { get; set; }
        public UtilsCoupleSeqDouble TotalOdoStep { get; set; }
        public UtilsCoupleSeqDouble DeltaOdoCount { get; set; }
        public UtilsCoupleSeqDouble DeltaCPUTime { get; set; }
        public UtilsCoupleSeqDouble DeltaCPUTime2 { get; set; }
        public UtilsCoupleSeqDouble Speed { get; set; }
        public UtilsCoupleSeqDouble Heading { get; set; }
        public UtilsCoupleSeqDouble GyroOffset { get; set; }
        public UtilsCoupleSeqDouble GyroGain { get; set; }
        public UtilsCoupleSeqDouble OdoScale { get; set; }
        public UtilsCoupleSeqDouble GyroOVST { get; set; }
        public UtilsCoupleSeqDouble DRCalib { get; set; }
        public UtilsCoupleSeqDouble OdoCalib { get; set; }
        public UtilsCoupleSeqDouble GyroGainCalib { get; set; }
        public UtilsCoupleSeqDouble GyroOffsetCalib { get; set; }
        public UtilsCoupleSeqDouble RollInstallationAngle { get; set; }
        public UtilsCoupleSeqDouble PitchInstallationAngle { get; set; }
        public UtilsCoupleSeqDouble GyroIntegrity { get; set; }

        /// <summary>
        /// Each series gets a title, a legend and a short unit; the calibration and installation
        /// series carry empty legend and unit strings.
        /// </summary>
        public UtilSensors() {

            AverageGyroVolts = new UtilsCoupleSeqDouble("Average gyro output voltage", "Volt", "V");
            GyroNoise = new UtilsCoupleSeqDouble("Gyro noise", "Voltage variation", "V");
            TotalOdoStep = new UtilsCoupleSeqDouble("total odometer count for 1 second", "counter", "tick");
            DeltaOdoCount = new UtilsCoupleSeqDouble("delta odometer count for 1 second", "counter", "tick");
            DeltaCPUTime = new UtilsCoupleSeqDouble("delta CPU Time between the last two GNSS fixes", "second", "s");
            DeltaCPUTime2 = new UtilsCoupleSeqDouble("delta 2 CPU Time between the last two GNSS fixes", "second", "s");
            Heading = new UtilsCoupleSeqDouble("Heading", "degrees", "°");
            Speed = new UtilsCoupleSeqDouble("Speed", "m/s", "m/s");
            GyroOffset = new UtilsCoupleSeqDouble("Gyroscope offset", "Volt", "V");
            GyroGain = new UtilsCoupleSeqDouble("Gyroscope gain", "Radians/s", "V");
            OdoScale = new UtilsCoupleSeqDouble("Odometer scale", "meters", "m");
            GyroOVST = new UtilsCoupleSeqDouble("Gyroscope OVST", "volt/°C", "V/°C");
            DRCalib = new UtilsCoupleSeqDouble("DR Calibration", "", "");
            OdoCalib = new UtilsCoupleSeqDouble("Odometer Calibration", "", "");
            GyroGainCalib = new UtilsCoupleSeqDouble("Gyro Gain Calibration", "", "");
            GyroOffsetCalib = new UtilsCoupleSeqDouble("Gyro Offset Calibration", "", "");
            RollInstallationAngle = new UtilsCoupleSeqDouble("Roll installation angle", "", "");
            PitchInstallationAngle = new UtilsCoupleSeqDouble("Pitch installation angle", "", "");
            GyroIntegrity = new UtilsCoupleSeqDouble("Gyroscope integrity", "", "");
        }
        /// <summary>
        /// Every series fed from one sequence receives the same id, which is what lets values from
        /// different series be matched later by id.
        /// </summary>
        public void Add(Sequence seq, int id)
        {
            // Any exception from a lookup or cast ends the method without error. Series already
            // appended for this id keep their values, so one sequence can be recorded in some
            // series and not in others.
            try
            {
                // Each block runs only when its sentence is in the sequence, so a sequence with
                // only PSTMDRSTATE adds nothing to the step or calibration series for that id.
                if (seq.ContainsMessageID(ESentenceID.PSTMDRSTEP)) {
                    AverageGyroVolts.Add(id, seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().AverageGyroVolts);
                    GyroNoise.Add(id, seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().GyroNoise);
                    TotalOdoStep.Add(id, (double)seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().TotalOdoStep);
                    DeltaOdoCount.Add(id, (double)seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().DeltaOdoCount);
                    DeltaCPUTime.Add(id, seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().DeltaCPUTime);
                    DeltaCPUTime2.Add(id, seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().DeltaCPUTime2);
                }
                // The state fields are stored as read, with no unit conversion; the units given in
                // the constructor are labels only.
                if (seq.ContainsMessageID(ESentenceID.PSTMDRSTATE)) {
                    Heading.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().Heading);
                    Speed.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().Speed);
                    GyroOffset.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().GyroOffset);
                    GyroGain.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().GyroGain);
                    OdoScale.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().OdoScale);
                    GyroOVST.Add(id, seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().GyroOVST);
                }
                // Any of these fields declared bool goes through the overload that stores true as
                // 1 and false as 0. Otherwise the double overload is used, and it drops NaN
                // readings.
                if (seq.ContainsMessageID(ESentenceID.PSTMDRCAL)) {
                    DRCalib.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().DRCalib);
                    OdoCalib.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().OdoCalib);
                    GyroGainCalib.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().GyroGainCalib);
                    GyroOffsetCalib.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().GyroOffsetCalib);
                    RollInstallationAngle.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().RollInstallationAngle);
                    PitchInstallationAngle.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().PitchInstallationAngle);
                    GyroIntegrity.Add(id, seq.Get(ESentenceID.PSTMDRCAL).As<PSTMDRCAL>().GyroIntegrity);
                }
            } catch {  }
        }
    }
}
