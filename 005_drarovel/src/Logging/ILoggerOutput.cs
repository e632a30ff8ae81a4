namespace drarovel.Logging
{
	/// <summary>
	/// In order to give the LibraryLogger
	/// a standard way to log things, the idea
	/// is to use an interface on each Log possible
	/// implementation (like console or file)
	/// </summary>
	public interface ILoggerOutput
	{
		/// <summary>
		/// Implementation in order to support a new ILogWriter
		/// will require this method to write a message in the way it want
		/// </summary>
		void write(string message);
	}
}
