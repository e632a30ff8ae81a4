/*
 * Records attitude angles and barometric pressure per sequence id and derives road slope from
 * pressure changes. Pressure becomes altitude by linear interpolation in a static
 * altitude/pressure table shared by every instance. The altitude change between consecutive ids,
 * taken over the distance travelled, gives the slope in degrees. The instance BuildBarometerSlope
 * must run after all sequences are added, because each id needs the next one's pressure; the
 * static overload works on two sequences directly.
 */
using System;
using System.Collections.Generic;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Utils
{
    class UtilSlope
    {
        public UtilsCoupleSeqDouble Slopes { get; set; }
        public UtilsCoupleSeqDouble Yaw { get; set; }
        public UtilsCoupleSeqDouble Pitch { get; set; }
        public UtilsCoupleSeqDouble Roll { get; set; }
        public UtilsCoupleSeqDouble SlopeAccuracy { get; set; }
        public UtilsCoupleSeqDouble Barometer { get; set; }
        public UtilsCoupleSeqDouble BarometerSlope { get; set; }
        public bool Is { get { return Slopes.Is || Yaw.Is || Pitch.Is || Roll.Is || SlopeAccuracy.Is|| Barometer.Is; } }
        /// <summary>
        /// Maps altitude in meters to pressure in kPa. Because it is static, it is built once and
        /// shared by all instances and static methods.
        /// </summary>
        public static Dictionary<double, double> DAltPressure;
        
        //Build a slope object
        public UtilSlope()
        {
            Slopes = new UtilsCoupleSeqDouble("Slope", "Slope in degree", "°");
            SlopeAccuracy = new UtilsCoupleSeqDouble("Slope accuracy", "Slope accuracy in degree", "°");
            Pitch = new UtilsCoupleSeqDouble("Pitch", "Pitch in degree", "°");
            Yaw = new UtilsCoupleSeqDouble("Yaw", "Yaw in degree", "°");
            Roll = new UtilsCoupleSeqDouble("Roll", "Roll in degree", "°");
            Barometer = new UtilsCoupleSeqDouble("Barometer", "hPa", "hPa");
            BarometerSlope = new UtilsCoupleSeqDouble("Slope Barometer", "degree", "°");
            BuildReferenceTable();
        }

        //Build the reference table : altitude / Pressure
        public static void BuildReferenceTable()
        {
            if (DAltPressure == null || !(DAltPressure.Count > 0))
            {
                // Entries go in by rising altitude and falling pressure, and
                // BarometerAltitudeComputing relies on enumerating them in that order.
                DAltPressure = new Dictionary<double, double>();
                DAltPressure.Add(-1524, 121.0);
                DAltPressure.Add(-1219, 116.9);
                DAltPressure.Add(-914, 112.8);
                DAltPressure.Add(-610, 108.9);
                DAltPressure.Add(-305, 105.0);
                DAltPressure.Add(-152, 103.2);
                DAltPressure.Add(0, 101.3);
                DAltPressure.Add(152, 99.5);
                DAltPressure.Add(305, 97.7);
                DAltPressure.Add(457, 96.0);
                DAltPressure.Add(610, 94.2);
                DAltPressure.Add(762, 92.5);
                DAltPressure.Add(914, 90.8);
                DAltPressure.Add(1067, 89.1);
                DAltPressure.Add(1219, 87.5);
                DAltPressure.Add(1372, 85.9);
                DAltPressure.Add(1524, 84.3);
                DAltPressure.Add(1829, 81.2);
                DAltPressure.Add(2134, 78.2);
                DAltPressure.Add(2438, 75.3);
                DAltPressure.Add(2743, 72.4);
                DAltPressure.Add(3048, 69.7);
                DAltPressure.Add(4572, 57.2);
                DAltPressure.Add(6096, 46.6);
                DAltPressure.Add(7620, 37.6);
                DAltPressure.Add(9144, 30.1);
                DAltPressure.Add(10668, 23.8);
                DAltPressure.Add(12192, 18.8);
                DAltPressure.Add(13716, 14.7);
                DAltPressure.Add(15240, 11.6);
                DAltPressure.Add(16764, 9.1);
                DAltPressure.Add(18288, 7.2);
                DAltPressure.Add(19812, 5.6);
            }
        }

        //Add the information about the slope contained into the sentence PSTMDRAHRS
        public void Add(Sequence seq, int id)
        {
            // Pressure is recorded only for sequences that also carry PSTMDRAHRS.
            if (seq.ContainsMessageID(ESentenceID.PSTMDRAHRS))
            {
                // An exception ends the call; series already appended for this id keep their
                // values.
                try {
                    Slopes.Add(id, seq.Get(ESentenceID.PSTMDRAHRS).As<PSTMDRAHRS>().Slope);
                    Pitch.Add(id, seq.Get(ESentenceID.PSTMDRAHRS).As<PSTMDRAHRS>().Pitch);
                    Yaw.Add(id, seq.Get(ESentenceID.PSTMDRAHRS).As<PSTMDRAHRS>().Yaw);
                    Roll.Add(id, seq.Get(ESentenceID.PSTMDRAHRS).As<PSTMDRAHRS>().Roll);
                    SlopeAccuracy.Add(id, seq.Get(ESentenceID.PSTMDRAHRS).As<PSTMDRAHRS>().SlopeAccuracy);
                    // A NaN from CatchPressureSensor is dropped by Add, leaving that id without a
                    // barometer entry.
                    Barometer.Add(id, CatchPressureSensor(seq));
                } catch {
                    return;
                }
            }
        }

        //Compute the slope method given by the measured distance and the difference of altitude between two probes)
        public double ComputeBarometerSlope(int seqid, double distance) {
            double delta = BarometerAltitudeDelta(seqid);
            // A rise of 1 m over distance 10 gives atan(0.1), about 5.7 degrees.
            return double.IsNaN(delta)?double.NaN: 180.0 * Math.Atan(delta / distance) / Math.PI;
        }

        //Compute the calibrated value of altitude for a pressure given in kPa
        private static double BarometerAltitudeComputing(double PressureInKPa) {
            // Holds the previous table entry, which is the higher-pressure end of the
            // interpolation segment.
            var instantPression = new KeyValuePair<double, double>(0, 0);
            BuildReferenceTable();
            
            foreach (var refPression in DAltPressure)
            {
                // The first entry whose pressure is at or below the input closes the segment the
                // input lies in.
                if (PressureInKPa >= refPression.Value)
                {
                    var deltaAltitude = refPression.Key - instantPression.Key;
                    var deltaPressure = instantPression.Value - refPression.Value;
                    var A = deltaAltitude / deltaPressure;
                    // 100 kPa lies between 101.3 at 0 m and 99.5 at 152 m, giving
                    // 152-(100-99.5)*(152/1.8), about 110 m.
                    return refPression.Key - (PressureInKPa - refPression.Value) * A;
                }
                instantPression = refPression;
            }
            // Reached when the input is below every entry (under 5.6 kPa) or is NaN, since NaN
            // fails every comparison.
            return double.NaN;
        }
        
        //Compute the delta of altitude
        private double BarometerAltitudeDelta(int id)
        {
            // Needs pressure at both id and id+1. Stored values are divided by 10 before being
            // treated as kPa, and a rise from id to id+1 gives a positive delta.
            if (Barometer.IsSeq(id) && Barometer.IsSeq(id + 1)) {
                var alt1 = BarometerAltitudeComputing(Barometer.Val(id) / 10.0);
                var alt2 = BarometerAltitudeComputing(Barometer.Val(id + 1) / 10.0);
                if (!double.IsNaN(alt1) && !double.IsNaN(alt2))
                    return alt2 - alt1;
            }
            return double.NaN;
        }

        //Build the list of the evolution of the slope over the session
        public void BuildBarometerSlope(UtilSpeed US)
        {
            // Stops before SMax because each slope uses the pressure of the following id.
            for (int i = 0; i < Barometer.SMax ; i++)
            {
                // The speed at id i, or DRSpeed when speed is absent, serves as the distance
                // between ids i and i+1. Ids at speed 2 or below are skipped, and NaN slopes are
                // dropped by Add.
                var delta = US.Speed.Val(i);
                if (double.IsNaN(delta)) delta = US.DRSpeed.Val(i);
                if (!double.IsNaN(delta) && delta>2)
                    BarometerSlope.Add(i, ComputeBarometerSlope(i, delta));
            }
        }

        //Compute the slope method given by the measured distance and the difference of altitude (between two probes)
        public static double BuildBarometerSlope(Sequence Seq,Sequence SeqNext, double speed, double Time)
        {
            double pressureInSeq = CatchPressureSensor(Seq);
            double pressureInSeqNext = CatchPressureSensor(SeqNext);
            
            // Distance is speed times Time; for example, speed 10, Time 1 and a 0.5 m rise give
            // atan(0.05), about 2.9 degrees.
            if (!double.IsNaN(pressureInSeq) && !double.IsNaN(pressureInSeqNext) && Time > 0.0 && speed>2) {
                double alt1 = BarometerAltitudeComputing(pressureInSeq / 10.0);
                double alt2 = BarometerAltitudeComputing(pressureInSeqNext / 10.0);
                return 180.0 * Math.Atan((alt2 - alt1) / (speed * Time)) / Math.PI;
            }
            return double.NaN;
        }

        //Finds the value of the pressure sensor into a SEQUENCE, returns NaN if not found
        private static double CatchPressureSensor(Sequence seq)
        {
            var BarometerEntries = new List<ulong>();
            UInt64 SeqAveragePressure = 0;

            // Only PSTMDRSENMSG sensor messages of group 32 are read; if there are none, the
            // result is NaN.
            if (seq.ContainsMessageID(ESentenceID.PSTMDRSENMSG) && seq.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>()
                .IsGetDRSensorMessageGroup(32)) {
                seq.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>().GetDRSensorMessageGroup(32).ForEach(m => {
                    var entry = m.As<PSTMDRSENMSG_32>().Pressure;
                    BarometerEntries.Add(entry);
                    // The sum and the division use unsigned integer arithmetic, so the mean is
                    // truncated before scaling: readings 409600 and 409603 average to 409601,
                    // giving 409601/4096 ≈ 100.0002.
                    SeqAveragePressure += entry;
                });
                if (BarometerEntries.Count > 0) {
                    SeqAveragePressure /= (ulong)BarometerEntries.Count;
                    return SeqAveragePressure / 4096.0;
                }
            }
            return double.NaN;
        }
    }
}
