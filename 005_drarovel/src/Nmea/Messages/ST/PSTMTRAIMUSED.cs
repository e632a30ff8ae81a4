/*
 * PSTMTRAIMUSED message type with no parameters: GetParameters returns an empty array.
 */
namespace drarovel.Nmea.Messages.ST
{
    public class PSTMTRAIMUSED : Message
    {
        public override object[] GetParameters()
        {
            return new object[0];
        }
    }
}
