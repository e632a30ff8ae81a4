/*
 * Exposes the temperature sensor message (sensor 24) through a parent message's fields: parameter
 * 0 holds the temperature and parameter 1 a validity flag. The temperature has two encodings,
 * plain whole degrees and a packed form with degrees in the high byte and fraction digits in the
 * low byte. Every property goes through the parent, which must be set first.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

    public class PSTMDRSENMSG_24 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        private PSTMDRSENMSG _Parent;

        public override int DRSensorMsgID
        {
            get { return 24; }
        }

        public override long CPUTimestamp
        {
            get { return this._Parent.CPUTimestamp; }
            set { this._Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Magnitudes up to 256 are whole degrees. Larger values are decoded as packed: bit 15 is
        /// cleared, the high byte gives degrees, and the low byte's digit count sets the divisor.
        /// For example 33541 (0x8305) gives 3 + 5/10 = 3.5, and a low byte of 25 gives 0.25.
        /// </summary>
        public double Temperature
        {
            get
            {
                int temp = ParserUtils.ParseInt(_Parent.Parameters[0]);

                if (Math.Abs(temp) <= 256)
                {
                    return temp;
                }

                ushort cleanTemp = (ushort) ((ushort) temp & 0x7FFF);
                temp = cleanTemp >> 8;
                double ret = temp;
                ushort rem = cleanTemp;
                rem &= 0xFF;
        
                if(rem/100 > 0)
                {
                    ret += rem/1000.0d;
                }
                else if(rem/10 > 0)
                {
                    ret += rem/100.0d; 
                }
                else
                {
                    ret += rem/10.0d;
                }

                return ret;
            }
            // Whole degrees are written as they are. A fraction takes the packed form, bit 15 set so
            // that it is never read as whole degrees, the fraction kept to tenths; the packed form
            // carries no sign, so a negative value keeps whole degrees.
            set
            {
                // Rounds to tenths first: 3.46 becomes 35 and is written as 0x8305 = 33541, while
                // 20.0 becomes 200 and is written as 20.
                int tenths = (int)Math.Round(value * 10);
                this._Parent.Parameters[0] = (tenths % 10 == 0 || tenths < 0 ? tenths / 10
                    : 0x8000 | (tenths / 10) << 8 | tenths % 10).ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool TempValidity
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[1]); }
            set { this._Parent.Parameters[1] = value ? "1" : "0"; }   
        }

        public PSTMDRSENMSG_24(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_24()
        { }

        /// <summary>
        /// Accepts only a non-null parent whose DRSensorMsgID is 24; null throws
        /// ArgumentNullException.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 24)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 24.", "parent");
            }

            this._Parent = parent;
        }
    }
}
