/*
 * Exposes the sensor-32 message, a single pressure reading kept as unsigned 64-bit text in
 * parameter 0 of a parent message. Reads parse the field and writes format it with the invariant
 * culture; CPUTimestamp is held by the parent too.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

    public class PSTMDRSENMSG_32 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        private PSTMDRSENMSG _Parent;

        public override int DRSensorMsgID
        {
            get { return 32; }   
        }

        public override long CPUTimestamp
        {
            get { return this._Parent.CPUTimestamp; }
            set { this._Parent.CPUTimestamp = value; }
        }

        public ulong Pressure
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { this._Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }    
        }

        public PSTMDRSENMSG_32(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_32()
        { }

        /// <summary>
        /// Accepts only a non-null parent whose DRSensorMsgID is 32, and throws otherwise.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 32)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 32.", "parent");
            }

            this._Parent = parent;
        }
    }
}
