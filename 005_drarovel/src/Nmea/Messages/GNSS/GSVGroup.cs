using System.Linq;

namespace drarovel.Nmea.Messages.GNSS
{
    /// <summary>
    /// The sentences of one GSV cycle of one talker: sentence 1 up to NumberOfSentences.
    /// </summary>
    public class GSVGroup : Group<GSV>
    {
        public uint GSVGroupId { get; set; }

        /// <summary>
        /// How many sentences the cycle announces; Count lower than this means some were lost.
        /// </summary>
        public int NumberOfSentences { get; set; }

        public bool Contains(int sentenceNumber)
        {
            return this.Any(gsv => gsv.SentenceNumber == sentenceNumber);
        }
    }
}
