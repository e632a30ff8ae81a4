/*
 * Builds dead-reckoning sensor messages from split sentence fields. CreateFrom reads the sensor ID
 * in field 1 and picks the matching subclass, then sets the message ID and rolling count.
 * ParseFirstSegment reads fields 2 and 3, and the tail taken by MessageUtils.Tail with 5 goes to
 * Parse. Each subclass overrides DRSensorMsgID with its fixed sensor number.
 */
namespace drarovel.Nmea.Messages.ST
{
    using System;
    using ST;

    public abstract class PSTMDRSENMSG : Message
    {
        public abstract int DRSensorMsgID { get; }

        public ulong RollingCount { get; set; }

        public virtual long CPUTimestamp { get; set; }

        /// <summary>
        /// A forceRollingCount of 0 means the count comes from field 2; any other value is kept.
        /// Sensor IDs other than 22, 24, 30, 31 and 32 throw InvalidOperationException.
        /// </summary>
        public static PSTMDRSENMSG CreateFrom(string[] pieces, ulong forceRollingCount = 0)
        {
            int msgId = ParserUtils.ParseInt(pieces[1]);
            
            PSTMDRSENMSG ret;
            switch (msgId)
            {
                case 22:
                    ret = new PSTMDRSENMSG_22();
                    break;
                case 24:
                    ret = new PSTMDRSENMSG_24();
                    break;
                case 30:
                    ret = new PSTMDRSENMSG_30();
                    break;
                case 31:
                    ret = new PSTMDRSENMSG_31();
                    break;
                case 32:
                    ret = new PSTMDRSENMSG_32();
                    break;
                default:
                    throw new InvalidOperationException("The DR Sensor Message ID " + msgId + " is not yet supported.");
            }
            ret.ID = MessageID.PSTMDRSEN;
            ret.RollingCount = forceRollingCount;

            ret.ParseFirstSegment(pieces);
            string[] tail = MessageUtils.Tail(pieces, 5);
            ret.Parse(tail);
            return ret;
        }

        private void ParseFirstSegment(string[] pieces)
        {
            this.ID = MessageID.PSTMDRSEN;

            // Zero doubles as "not forced", so a forced count of 0 is replaced by field 2.
            if (this.RollingCount == 0)
            {
                this.RollingCount = ParserUtils.ParseULong(pieces[2]);
            }

            // 3 is CPUTimestamp
            this.CPUTimestamp = ParserUtils.ParseLong(pieces[3]);
        }
    }
}
