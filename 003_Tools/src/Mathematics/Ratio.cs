/*
 * Converts a position Current within a Min..Max range into a whole percentage, optionally counted
 * down from 100.
 */
namespace Tools.Mathematics
{
    public class Ratio
    {
        public int Min { get; private set; }
        public int Max { get; private set; }
        public int Current { get; set; }
        public bool Reverse { get; private set; }

        public Ratio(int min, int max, bool reverse=false, int current = 0)
        {
            Min = min;
            Max = max;
            Current = current;
            Reverse = reverse;
        }

        public int GetRatio
        {
            get
            {
                // Each step is worth 100/(Max-Min+1), and Current is not offset by Min. Example:
                // Min 0, Max 9, Current 3 gives 30, or 70 when Reverse is set.
                if (Reverse == true)
                    return 100 - ((int)(((float)100 / ((float)Max - (float)Min+1)) * (float)Current));
                else
                    return ((int)(((float)100 / ((float)Max - (float)Min + 1)) * (float)Current));
            }
        }
    }
}
