/*
 * Exposes the sensor-30 message as raw X, Y and Z readings held as 16-bit integers in parameters 0
 * to 2 of a parent message. Each property parses or writes the parent's field text on every
 * access, and CPUTimestamp is forwarded to the parent. A parent with DRSensorMsgID 30 must
 * therefore be attached, by the constructor or SetParent, before any property is used.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

    public class PSTMDRSENMSG_30 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        private PSTMDRSENMSG _Parent;

        public override int DRSensorMsgID
        {
            get { return 30; }   
        }

        public override long CPUTimestamp
        {
            get { return this._Parent.CPUTimestamp; }
            set { this._Parent.CPUTimestamp = value; }
        }

        public short RawX
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[0]); }
            set { this._Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }
        public short RawY
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[1]); }
            set { this._Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }
        public short RawZ
        {
            get { return ParserUtils.ParseShort(_Parent.Parameters[2]); }
            set { this._Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public PSTMDRSENMSG_30(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_30()
        { }

        /// <summary>
        /// Throws on a null parent or on one that carries another sensor ID.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 30)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 30.", "parent");
            }

            this._Parent = parent;
        }
    }
}
