namespace drarovel.Nmea.Messages.ST
{
	using Gnss;
	using System;

	/// <summary>
	/// Sent when a 3D gyro is logged, typically at a 50 Hz rate.
	/// <para>$PSTM3DGYRO, t, x, y, z, d, fr</para>
	/// </summary>
	public class PSTM3DGYRO : Message
	{
		/// <summary>
		/// Gets or sets the timestamp of the measurement.
		/// </summary>
		public Int64 CPUTimestamp { get; set; }

		/// <summary>
		/// Gets or sets the raw x-axis angular speed information.
		/// </summary>
		public Int16 RawX { get; set; }

		/// <summary>
		/// Gets or sets the raw y-axis angular speed information.
		/// </summary>
		public Int16 RawY { get; set; }

		/// <summary>
		/// Gets or sets the raw z-axis angular speed information.
		/// </summary>
		public Int16 RawZ { get; set; }

		/// <summary>
		/// Gets or sets the measured odometer information (in mm).
		/// </summary>
		public Int64 Odometer { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the measured direction is backward.
		/// </summary>
		public Boolean Reverse { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the measured direction is forward.
		/// </summary>
		public Boolean Forward { get { return !Reverse; } set { Reverse = !value; } }

		/// <summary>
		/// Always true - this message contains a timestamp(Timestamp property should be useful).
		/// </summary>
		public override bool ContainsTimestamp => true;

		/// <summary>
		/// Timestamp of the message - converts CPUTimestamp in microseconds to Timestamp.
		/// </summary>
		public override GnssTimestamp Timestamp
		{
			// Derived from CPUTimestamp on each read; the setter keeps only the microseconds.
			get { return new GnssTimestamp(CPUTimestamp); }
			set { CPUTimestamp = value.Microseconds; }
		}

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Needs at least seven fragments. Index 5 is the odometer and index 6 the direction
			// flag.
			CPUTimestamp = ParserUtils.ParseLong(pieces[1]);
			RawX = ParserUtils.ParseShort(pieces[2]);
			RawY = ParserUtils.ParseShort(pieces[3]);
			RawZ = ParserUtils.ParseShort(pieces[4]);
			Odometer = ParserUtils.ParseLong(pieces[5]);
			// Only Reverse is stored; Forward is always its negation, so the two can never
			// disagree.
			Reverse = ParserUtils.ParseBool(pieces[6]);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Values are boxed unformatted here, unlike the accelerometer message, so later
			// formatting may depend on the current culture.
			return new object[] { CPUTimestamp, RawX, RawY, RawZ, Odometer, Reverse };
		}
	}
}
