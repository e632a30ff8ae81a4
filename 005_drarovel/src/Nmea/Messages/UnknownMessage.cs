namespace drarovel.Nmea.Messages
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A message that was not handled by a self-defined message.
	/// </summary>
	internal class UnknownMessage : Message
	{
		/// <summary>
		/// The sentence id (without the leading $).
		/// </summary>
		public string SentenceIDStr { get; set; }
		/// <summary>
		/// The parameters of the message, comma-separated.
		/// </summary>
		public List<string> Parameters { get; set; }

		/// <summary>
		/// Parses a sentence (not using regex to have a safer alternative just in case regexes just don't work).
		/// </summary>
		/// <param name="pieces">The sentence's fragments.</param>
		public override void Parse(string[] pieces)
		{
			// Strips the leading '$' from the first fragment, so an empty first fragment throws
			// here. The id keeps any talker prefix as it stands.
			SentenceIDStr = pieces[0].Remove(0, 1);
			// Copies every fragment and then drops the id, so Parameters holds only the
			// comma-separated fields in their original order.
			Parameters = new List<string>(pieces);
			Parameters.RemoveAt(0);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Returns a fresh array, so callers formatting the message cannot change Parameters
			// through it.
			return Parameters.ToArray();
		}
	}
}
