namespace drarovel.Nmea.Messages.ST
{
	using System;

	/// <summary>
	/// Answer to $PSTMGETSWVER.
	/// $PSTMVER,Component_Version
	/// </summary>
	public class PSTMVER : Message
	{
		/// <summary>
		/// Gets or sets the component name: the text before the first '_'.
		/// </summary>
		public String Components { get; set; }

		/// <summary>
		/// Gets or sets the version: the text after the first '_', empty when there is none.
		/// </summary>
		public String Version { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// A version text holding commas is taken whole.
			String text = String.Join(",", pieces, 1, pieces.Length - 1);
			int separator = text.IndexOf('_');
			Components = separator < 0 ? text : text.Substring(0, separator);
			Version = separator < 0 ? "" : text.Substring(separator + 1);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			return new object[] {
				Version.Length > 0 ? Components + "_" + Version : Components
			};
		}
	}
}
