/*
 * Two small accumulators for dead-reckoning statistics. DRFrequencyInfo holds counters set by
 * callers and derives an average rate from them; DRTimeStampInfo takes timestamps one at a time,
 * keeping every interval between consecutive ones along with the smallest and largest seen.
 */
using System.Collections.Generic;

namespace drarovel.Diagnosis.Report
{
    class DRFrequencyInfo
    {
        public DRFrequencyInfo()
        {
            LastFrequency = 0;
            TotalCounter = 0;
            TotalIteration = 0;
            Defect = 0;
        }

        public int LastFrequency { get; set; }
        public int TotalCounter { get; set; }
        public int TotalIteration { get; set; }
        public int Defect { get; set; }

        public double Frequency
        {
            get
            {
                // Average count per iteration; with TotalIteration zero the double division gives
                // NaN, or infinity if TotalCounter is nonzero, rather than throwing.
                return (double)TotalCounter / TotalIteration;
            }
        }
    }

    class DRTimeStampInfo
    {
        public ulong Counter;

        public DRTimeStampInfo()
        {
            LastTimeStamp = 0;
            // Starts at double.MaxValue so the first delta replaces it; it stays there until a
            // second timestamp arrives.
            DeltaTimeStampMin = double.MaxValue;
            DeltaTimeStampMax = 0;
            Counter = 0;
            DeltaList = new List<double>();
        }

        public ulong LastTimeStamp   { get; private set; }
        public double DeltaTimeStampMin { get; private set; }
        public double DeltaTimeStampMax { get; private set; }
        public List<double> DeltaList { get; set; }

        public void Add(ulong TimeStamp)
        {
            // The first call only records a base, since no delta exists yet.
            if (Counter == 0)
                LastTimeStamp = TimeStamp;
            else
            {
                // A smaller new value is taken as a 32-bit wrap. Example: last 0xFFFFFFF0, new
                // 0x10 gives 0x10 + 0xF = 31 ticks, then divided by 1023000.0.
                double delta;
                // Check on the time tick, beware of overflow
                if (TimeStamp >= LastTimeStamp)
                    delta = (TimeStamp - LastTimeStamp) / 1023000.0;
                else
                    delta = (TimeStamp + (0xFFFFFFFF - LastTimeStamp)) / 1023000.0;

                DeltaList.Add(delta);
                LastTimeStamp = TimeStamp;
                if (delta > DeltaTimeStampMax)
                    DeltaTimeStampMax = delta;
                if (delta < DeltaTimeStampMin)
                    DeltaTimeStampMin = delta;
            }
            LastTimeStamp = TimeStamp;
            Counter++;
        }
    }
}
