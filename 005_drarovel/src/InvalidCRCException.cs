using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace drarovel
{
	/// <summary>
	/// The exception that is thrown when the checksum is invalid
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification="This class uses the GetObjectData method.")]
	public class InvalidCRCException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.InvalidCRCException">InvalidCRCException</see> class.
		/// </summary>
		public InvalidCRCException() :
			base ("NMEA Checksum is incorrect.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.InvalidCRCException">InvalidCRCException</see> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		/// <filterpriority>1</filterpriority>
		public InvalidCRCException(Exception innerException) :
			base ("NMEA Checksum is incorrect.", innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.InvalidCRCException">InvalidCRCException</see> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected InvalidCRCException(SerializationInfo info, StreamingContext context) : 
			base (info, context)
		{
		}
	}
}
