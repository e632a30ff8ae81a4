/*
 * Exposes the wheel-speed sensor message (sensor 22) as typed properties that read and write the
 * text fields of a parent message. Speeds sit in parameters 0 to 3 and reverse flags in 4 to 7.
 * Each forward flag is the negation of its reverse flag and stores through it, so the two can
 * never disagree. CPUTimestamp is forwarded to the parent as well, so a parent must be attached by
 * the constructor or SetParent before any property is used.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

    public class PSTMDRSENMSG_22 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
	{
	    /// <summary>
	    /// Owns all field text; none of the properties here keeps a value of its own.
	    /// </summary>
	    private PSTMDRSENMSG _Parent;

	    public override int DRSensorMsgID
	    {
            get { return 22; }   
	    }

        public override long CPUTimestamp
        {
            get { return this._Parent.CPUTimestamp; }
            set { this._Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Written with the invariant culture so the field gets a decimal point whatever the local
        /// culture, for example 12.5 becomes "12.5".
        /// </summary>
        public double LeftFrontWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { this._Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightFrontWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[1]); }
            set { this._Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double LeftRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[2]); }
            set { this._Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[3]); }
            set { this._Parent.Parameters[3] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Has no field of its own: setting it to true writes "0" into parameter 4 through
        /// LeftFrontWheelReverse.
        /// </summary>
        public bool LeftFrontWheelForward
        {
            get { return !LeftFrontWheelReverse; }
            set { LeftFrontWheelReverse = !value; }
        }

        /// <summary>
        /// Stored as "1" for reverse and "0" for forward.
        /// </summary>
        public bool LeftFrontWheelReverse
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[4]); }
            set { this._Parent.Parameters[4] = value ? "1" : "0"; }
        }

	    public bool RightFrontWheelForward
	    {
		    get { return !RightFrontWheelReverse; }
		    set { RightFrontWheelReverse = !value; }
	    }

        public bool RightFrontWheelReverse
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[5]); }
            set { this._Parent.Parameters[5] = value ? "1" : "0"; }
        }

	    public bool LeftRearWheelForward
	    {
		    get { return !LeftRearWheelReverse; }
		    set { LeftRearWheelReverse = !value; }
	    }

        public bool LeftRearWheelReverse
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[6]); }
            set { this._Parent.Parameters[6] = value ? "1" : "0"; }
        }

	    public bool RightRearWheelForward
	    {
		    get { return !RightRearWheelReverse; }
		    set { RightRearWheelReverse = !value; }
	    }

        public bool RightRearWheelReverse
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[7]); }
            set { this._Parent.Parameters[7] = value ? "1" : "0"; }
        }

        public PSTMDRSENMSG_22(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_22()
        { }

        /// <summary>
        /// Rejects null, and any parent whose DRSensorMsgID is not 22, so only a sensor-22 parent
        /// is wired to the parameter layout above.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 22)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 22.", "parent");
            }

            this._Parent = parent;
        }
	}
}
