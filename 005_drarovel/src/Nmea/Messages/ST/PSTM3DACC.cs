namespace drarovel.Nmea.Messages.ST
{
	using Gnss;
	using System;
	using System.Globalization;

	/// <summary>
	/// Sent when a 3D accelerometer is logged, typically at a 50 Hz rate.
	/// It holds the frame acceleration, not including influence of gravity.
	/// <para>$PSTM3DACC, t, x, y, z</para>
	/// <para>$PSTM3DACC,85069552,57,128,524</para>
	/// </summary>
	public class PSTM3DACC : Message
	{
		/// <summary>
		/// Gets or sets the timestamp of the measurement.
		/// </summary>
		public Int64 CPUTimestamp { get; set; }

		/// <summary>
		/// Gets or sets the raw x-axis acceleration information.
		/// </summary>
		public Int16 RawX { get; set; }

		/// <summary>
		/// Gets or sets the raw y-axis acceleration information.
		/// </summary>
		public Int16 RawY { get; set; }

		/// <summary>
		/// Gets or sets the raw z-axis acceleration information.
		/// </summary>
		public Int16 RawZ { get; set; }

		/// <summary>
		/// Always true - this message contains a timestamp(Timestamp property should be useful).
		/// </summary>
		public override bool ContainsTimestamp => true;

		/// <summary>
		/// Timestamp of the message - converts CPUTimestamp in microseconds to Timestamp.
		/// </summary>
		public override GnssTimestamp Timestamp
		{
			// The timestamp is always rebuilt from CPUTimestamp, so setting either property keeps
			// the two in step.
			get { return new GnssTimestamp(CPUTimestamp); }
			// Only the microsecond count survives a set; any other state carried by the assigned
			// GnssTimestamp is dropped.
			set { CPUTimestamp = value.Microseconds; }
		}

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Index 0 is the sentence id, so fields start at 1. A sentence with fewer than five
			// fragments throws IndexOutOfRangeException.
			CPUTimestamp = ParserUtils.ParseLong(pieces[1]);
			// Raw axes are Int16, so a field outside -32768..32767 cannot be stored as is.
			RawX = ParserUtils.ParseShort(pieces[2]);
			RawY = ParserUtils.ParseShort(pieces[3]);
			RawZ = ParserUtils.ParseShort(pieces[4]);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Invariant culture keeps the output free of locale group separators, so formatted
			// values match the sentence text.
			return new object[]{
				CPUTimestamp.ToString(CultureInfo.InvariantCulture),
				RawX.ToString(CultureInfo.InvariantCulture),
				RawY.ToString(CultureInfo.InvariantCulture),
				RawZ.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
