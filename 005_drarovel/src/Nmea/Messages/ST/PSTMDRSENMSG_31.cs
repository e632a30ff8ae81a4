/*
 * Exposes the sensor-31 message as X, Y and Z angular rates held as 16-bit integers in parameters
 * 0 to 2 of a parent message. Reads parse the parent's field text each time and writes format it
 * with the invariant culture. CPUTimestamp also lives in the parent, so a parent with
 * DRSensorMsgID 31 must be set through the constructor or SetParent first.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

    public class PSTMDRSENMSG_31 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        private PSTMDRSENMSG _Parent;

        public override int DRSensorMsgID
        {
            get { return 31; }   
        }

        public override long CPUTimestamp
        {
            get { return this._Parent.CPUTimestamp; }
            set { this._Parent.CPUTimestamp = value; }
        }

        public short AngularRateX
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[0]); }
            set { this._Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public short AngularRateY
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[1]); }
            set { this._Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public short AngularRateZ
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[2]); }
            set { this._Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public PSTMDRSENMSG_31(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_31()
        { }

        /// <summary>
        /// Null or a parent for another sensor throws, leaving any earlier parent in place.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 31)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 31.", "parent");
            }

            this._Parent = parent;
        }
    }
}
