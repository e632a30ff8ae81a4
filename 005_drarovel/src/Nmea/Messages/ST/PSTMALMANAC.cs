namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// Pushes a GPS almanac message.
	/// <para>$PSTMALMANAC, svid, number_of_act, fix_data</para>
	/// </summary>
	public class PSTMALMANAC : Message
	{
		/// <summary>
		/// Satellite ID.
		/// </summary>
		public int SatelliteID { get; set; }

		/// <summary>
		/// Number of almanacs.
		/// </summary>
		public int NumberOfAlmanac { get; set; }

		/// <summary>
		/// Collection of bytes containing the GPS almanac data.
		/// </summary>
		public List<byte> AlmanacBytes { get; internal set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Needs four fragments. The almanac bytes arrive as a single hex string in fragment 3.
			SatelliteID = ParserUtils.ParseInt(pieces[1]);
			NumberOfAlmanac = ParserUtils.ParseInt(pieces[2]);
			// NumberOfAlmanac only sets the initial capacity; the real byte count comes from the
			// hex string length.
			AlmanacBytes = new List<byte>(NumberOfAlmanac);
			// Reads two hex digits per byte, so "0A1F" gives two bytes, 0x0A and 0x1F. An
			// odd-length string throws on its final Substring.
			for (int i = 0; i < pieces[3].Length; i += 2)
				AlmanacBytes.Add(Byte.Parse(pieces[3].Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// The bytes are joined by the library's Join extension with a null separator.
			return new object[] {
				SatelliteID.ToString(CultureInfo.InvariantCulture),
				NumberOfAlmanac.ToString(CultureInfo.InvariantCulture),
				AlmanacBytes.Join(null)
			};
		}
	}
}
