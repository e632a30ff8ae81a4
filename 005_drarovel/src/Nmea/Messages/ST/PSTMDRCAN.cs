namespace drarovel.Nmea.Messages.ST
{
	using drarovel.Gnss;
	using System;
	using System.Globalization;

	/// <summary>
	/// Sent when Vehicle odometer and directions are computed, typically at a 1 Hz rate.
	/// $PSTMDRCAN,t,CarMakerID,CanObjectID,timestamp[,l_status,l_value,[timestamp,l_status,l_value,...]][D*csum]
	/// </summary>
	public class PSTMDRCAN : Message
	{
		/// <summary>
		/// Gets or sets the car maker ID.
		/// </summary>
		public Int32 CarMakerID { get; set; }
		/// <summary>
		/// Gets or sets the can object ID.
		/// </summary>
		public Int32 CanObjectID { get; set; }
		/// <summary>
		/// Gets or sets the timestamp of the message.
		/// </summary>
		public Int64 CPUTimestamp { get; set; }
		/// <summary>
		/// Gets or sets the raw data. Use cyclic_mask and merge mask to get the values.
		/// </summary>
		public Int64 RawData { get; set; }

		/// <summary>
		/// Always true - this message contains a timestamp(Timestamp property should be useful).
		/// </summary>
		public override bool ContainsTimestamp => true;
		/// <summary>
		/// Timestamp of the message - converts CPUTimestamp in microseconds to Timestamp.
		/// </summary>
		public override GnssTimestamp Timestamp
		{
			// Derived from CPUTimestamp in microseconds; the setter keeps only the microsecond
			// count.
			get { return new GnssTimestamp(CPUTimestamp); }
			set { CPUTimestamp = value.Microseconds; }
		}

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Needs five fragments. An optional trailing list of status and value pairs beyond
			// index 4 is ignored.
			CarMakerID = ParserUtils.ParseInt(pieces[1]);
			CanObjectID = ParserUtils.ParseInt(pieces[2]);
			CPUTimestamp = ParserUtils.ParseLong(pieces[3]);
			// The second argument selects a different parse mode for the raw data field than the
			// other integers use.
			RawData = ParserUtils.ParseLong(pieces[4], true);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Formats as at least eight uppercase hex digits, so 255 becomes "000000FF". Wider
			// values print in full.
			return new object[] {
				CarMakerID.ToString(CultureInfo.InvariantCulture),
				CanObjectID.ToString(CultureInfo.InvariantCulture),
				CPUTimestamp.ToString(CultureInfo.InvariantCulture),
				RawData.ToString("X8", CultureInfo.InvariantCulture)
			};
		}
	}
}
