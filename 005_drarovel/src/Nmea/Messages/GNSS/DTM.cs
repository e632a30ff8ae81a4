/*
 * Defines the DTM sentence type; writing it back yields an empty parameter list.
 */
namespace drarovel.Nmea.Messages.GNSS
{
    public class DTM : Message
    {
        #region implemented abstract members of Message

        public override object[] GetParameters()
        {
            return new object[0];
        }

        #endregion
    }
}
