namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// This sentence carries no fields. The empty array means only the sentence name is written.
    /// </summary>
    public class PSTMDROFFSET : Message
    {
        /// <summary>
        /// Returns an array of strings that represent the message parameters.
        /// </summary>
        /// <returns>Returns a string array where each element is a parameter.</returns>
        public override object[] GetParameters()
        {
            return new object[0];
        }
    }
}
