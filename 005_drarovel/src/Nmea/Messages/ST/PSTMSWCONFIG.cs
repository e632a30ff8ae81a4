namespace drarovel.Nmea.Messages.ST
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// One part of the software configuration dump; PSTMSWCONFIGGroup joins the parts.
	/// $PSTMSWCONFIG,MessageCount,MessageNumber,Data (hex, two characters per byte)
	/// </summary>
	public class PSTMSWCONFIG : Message
	{
		/// <summary>
		/// Each part is expected to carry 64 data bytes.
		/// </summary>
		public const int DATA_BYTES = 64;

		/// <summary>
		/// When set, a part whose data is not 64 bytes long throws PSTMSWCONFIG_BAD_DATA_SIZE.
		/// </summary>
		public static bool ThrowErrorWhenDataDoesntContains64Bytes { get; set; }

		/// <summary>
		/// Gets or sets the number of parts in the dump.
		/// </summary>
		public uint MessageCount { get; set; }

		/// <summary>
		/// Gets or sets the number of this part.
		/// </summary>
		public uint MessageNumber { get; set; }

		/// <summary>
		/// Gets the data bytes of this part.
		/// </summary>
		public List<byte> Data { get; internal set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			this.MessageCount = ParserUtils.ParseUInt(pieces[1]);
			this.MessageNumber = ParserUtils.ParseUInt(pieces[2]);
			this.Data = new List<byte>(DATA_BYTES);

			for (int i = 0; i + 1 < pieces[3].Length; i += 2)
			{
				this.Data.Add(byte.Parse(pieces[3].Substring(i, 2),
										 NumberStyles.HexNumber,
										 CultureInfo.InvariantCulture));
			}

			if (ThrowErrorWhenDataDoesntContains64Bytes && this.Data.Count != DATA_BYTES)
			{
				throw new NmeaException(NmeaException.ErrorCode.PSTMSWCONFIG_BAD_DATA_SIZE, this.Data.Count);
			}
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			return new object[] {
				this.MessageCount.ToString(CultureInfo.InvariantCulture),
				this.MessageNumber.ToString(CultureInfo.InvariantCulture),
				string.Concat(this.Data.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)))
			};
		}
	}
}
