using System;

namespace Tools
{
    /// <summary>
    /// Splits a line into fields kept in one reused array, so decoding many sentences does not
    /// allocate a new array each time. After Split, Results[0] to Results[count - 1] hold the
    /// fields of the last line; entries past count are left from earlier lines.
    /// </summary>
    public class StringSplitter
    {
        public string[] Results { get; private set; }

        public StringSplitter(int capacity)
        {
            Results = new string[capacity];
        }

        /// <summary>
        /// Splits the text on the separator and returns the number of fields. Empty fields are
        /// kept, so "a,,b" gives 3. The array grows when a line has more fields than it holds.
        /// </summary>
        public int Split(string text, char separator)
        {
            int count = 0;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || text[i] == separator)
                {
                    if (count == Results.Length)
                    {
                        string[] larger = new string[Math.Max(1, Results.Length * 2)];
                        Array.Copy(Results, larger, Results.Length);
                        Results = larger;
                    }
                    Results[count++] = text.Substring(start, i - start);
                    start = i + 1;
                }
            }
            return count;
        }
    }
}
