using drarovel.Gnss;

namespace drarovel.Nmea.Messages
{
	/// <summary>
	/// Main interface representing a specific
	/// NMEA sentence message
	/// </summary>
	public interface IMessage
	{
		/// <summary>
		/// The line where the message has been immforted
		/// </summary>
		uint Line { get; }

		/// <summary>
		/// Internal message type
		/// </summary>
		ETalkerID TalkerId { get; }

		/// <summary>
		/// Internal message id
		/// </summary>
		ESentenceID SentenceId { get; }

		/// <summary>
		/// A implementation cast method
		/// </summary>
		MessageClass As<MessageClass>() where MessageClass : class, IMessage, new();

		/// <summary>
		/// Get all parameters as an array
		/// Parameters are a hierarchy in logistic, logically semantic and in a common way
		/// </summary>
		object[] GetParameters();


		/// <summary>
		/// Get if the message contain an embbeded timestamp
		/// </summary>
		bool ContainsTimestamp { get; }

		/// <summary>
		/// Get if the message contain an embbeded date
		/// </summary>
		bool ContainsDate { get; }

		/// <summary>
		/// Meaningful only when ContainsTimestamp is true.
		/// </summary>
		GnssTimestamp Timestamp { get; set; }

		/// <summary>
		/// Meaningful only when ContainsDate is true.
		/// </summary>
		GnssDate Date { get; set; }
	}
}
