/*
 * Declares ZDA as a message type that contributes no parameters and rejects parsing.
 */
using System;

namespace drarovel.Nmea.Messages.GNSS
{
    public class ZDA : Message
    {
        #region implemented abstract members of Message

        public override void Parse(string[] pieces)
        {
            // Every call throws NotSupportedException.
            throw new NotSupportedException("ZDA parsing is not supported.");
        }

        public override object[] GetParameters()
        {
            return new object[] {
            };
        }

        #endregion
    }
}
