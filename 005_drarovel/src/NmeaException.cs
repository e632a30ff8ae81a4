using System;
using System.Runtime.Serialization;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using SmartFormat;
using Tools;

namespace drarovel
{
	/// <summary>
	/// The exception that is thrown when an error is found in a NMEA sentence.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification="This class uses the GetObjectData method.")]
	public class NmeaException : Exception
	{
		#region Inner classes
		/// <summary>
		/// The type of error that has been detected.
		/// </summary>
		public enum ErrorCode
		{
			/// <summary>
			/// An unname error is detected.
			/// </summary>
			UNKNOWN_ERROR,
			/// <summary>
			/// Missing '$' at the beginning of the sentence.
			/// </summary>
			MISSING_DOLLAR,
			/// <summary>
			/// Missing the start of the checksum data ('*').
			/// </summary>
			MISSING_CHECKSUM,
			/// <summary>
			/// The checksum of the NMEA data is not the same as the checksum of the value indicated at the end of the NMEA sentence.
			/// </summary>
			CHECKSUM_MISMATCH,
			/// <summary>
			/// The checksum at the end of the NMEA sentence is not formatted as hexadecimal number.
			/// </summary>
			CHECKSUM_BAD_FORMAT,
			/// <summary>
			/// The Talker ID is not among the ones registered.
			/// </summary>
			UNKNOWN_TALKER_ID,
			/// <summary>
			/// The Message ID is not among the ones registered.
			/// </summary>
			UNKNOWN_MESSAGE_ID,
			/// <summary>
			/// The message in the sentence is not implemented in Open NMEAReader.
			/// </summary>
			NOT_IMPLEMENT_MSG,
			/// <summary>
			/// PSTMSWCONFIG sentence doesn't contains the right data size.
			/// </summary>
			PSTMSWCONFIG_BAD_DATA_SIZE,
			/// <summary>
			/// The sentence ID in the GSV sentence is higher than the number of sentences in this group.
			/// </summary>
			BAD_GSV_SENTENCE_ID,
			/// <summary>
			/// A new multiple-NMEAsentence group started while previous group is still incomplete, no new GSV sentence ID equal to 1 is not found. 
			/// </summary>
			DUPLICATED_GSV_SENTENCE_ID,
			/// <summary>
			/// This must stay last. It has no entry in descriptions, so passing it to
			/// GetErrorDescription indexes past the end of the array.
			/// </summary>
			MAX_ERROR_CODE
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Indexed by (int)ErrorCode, so the entries must keep the enum's order. A new code needs
		/// its text inserted at the same position.
		/// </summary>
		private static readonly string[] descriptions = {
			"Unknown format error",
			"Missing $ at the beginning",
			"Missing checksum",
			"Checksum mismatch",
			"Checksum is not a two-digit hexadecimal",
			"Unknown NMEA Talker ID",
			"Unknown NMEA Message ID",
			"Message ID not implemented",
			"PSTMSWCONFIG doesn't contains the right data size",
			"Sentence ID is higher than total number of sentences in this {0}GSV group",
			"{0}GSV Identifier {1} already present in group."
														   };
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.NmeaException">NmeaException</see> class.
		/// </summary>
		public NmeaException() :
			base (string.Format(CultureInfo.InvariantCulture, "NMEA error: {0}", GetErrorDescription(ErrorCode.UNKNOWN_ERROR)))
		{
			// Any {0} or {1} in the description stays as literal text here, because no data is
			// supplied.
			Code = ErrorCode.UNKNOWN_ERROR;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.NmeaException">NmeaException</see> class with a specific error code.
		/// </summary>
		/// <param name="code">The <see cref="drarovel.NmeaException.ErrorCode">ErrorCode</see> associated with this exception.</param>
		public NmeaException(ErrorCode code) : 
			base (string.Format(CultureInfo.InvariantCulture, "NMEA error: {0}", GetErrorDescription(code)))
		{
			Code = code;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.NmeaException">NmeaException</see> class with a specific error code and extra data that generate the exception.
		/// </summary>
		/// <param name="code">The <see cref="drarovel.NmeaException.ErrorCode">ErrorCode</see> associated with this exception.</param>
		/// <param name="data">Extra data that produces the exception.</param>
		public NmeaException(ErrorCode code, params object[] data) :
			base (string.Format(CultureInfo.InvariantCulture, "NMEA error: {0} - NmeaData: [{1}]", GetErrorDescription(code, data), data.Join(", ")))
		{
			// The message reads "NMEA error: <filled description> - NmeaData: [a, b]". With data
			// {"GP", 3}, DUPLICATED_GSV_SENTENCE_ID gives "GPGSV Identifier 3 already present in
			// group.".
			Code = code;
			// This is the only constructor that sets NmeaData. The other constructors leave it
			// null.
			NmeaData = data;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.NmeaException">NmeaException</see> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="code">The <see cref="drarovel.NmeaException.ErrorCode">ErrorCode</see> associated with this exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		public NmeaException(ErrorCode code, Exception innerException) :
			base (string.Format(CultureInfo.InvariantCulture, "NMEA error: {0}", GetErrorDescription(code)), innerException)
		{
			// A call passing an Exception binds here, so the exception is never treated as params
			// data.
			Code = code;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="drarovel.NmeaException">NmeaException</see> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected NmeaException(SerializationInfo info, StreamingContext context) : 
			base (info, context)
		{
			Code = (ErrorCode)info.GetValue("Code", typeof(ErrorCode));
			NmeaData = (object[])info.GetValue("NmeaData", typeof(object[]));
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the <see cref="drarovel.NmeaException.ErrorCode">error type</see>.
		/// </summary>
		/// <value><see cref="drarovel.NmeaException.ErrorCode">Error type</see></value>
		public ErrorCode Code 
		{ 
			get;
			// Only the constructors assign Code.
			private set;
		}

		/// <summary>
		/// Gets the extra data that generate the exception.
		/// </summary>
		/// <value>The NMEA data that generate the exception.</value>
		public object[] NmeaData 
		{ 
			get;
			set; 
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets a description of the error code.
		/// </summary>
		/// <param name="code">The <see cref="drarovel.NmeaException.ErrorCode">error code</see>.</param>
		/// <returns>A description of the error code.</returns>
		public static string GetErrorDescription(ErrorCode code)
		{
			// Passing null returns the raw template, with its placeholders left unfilled.
			return GetErrorDescription(code, null);
		}
		
		/// <summary>
		/// Gets a description of the error code and an additional extra data that best describe the error.
		/// </summary>
		/// <param name="code">The <see cref="drarovel.NmeaException.ErrorCode">error code</see>.</param>
		/// <param name="data">Extra data to describe the error.</param>
		/// <returns>A description of the error code and the extra data.</returns>
		public static string GetErrorDescription(ErrorCode code, object[] data)
		{
			// A null data returns the template unchanged. An empty array still goes through the
			// formatter.
			if (data == null)
				return descriptions[(int)code];

			// The values in data fill the template's placeholders, such as the prefix in "{0}GSV".
			return Template.Formatter.Format(descriptions[(int)code], data);
		}

		/// <summary>
		/// Gets an exception data serialized.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo">SerializationInfo</see> with the serialized data.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext">StreamingContext</see> for the serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This check comes first, because AddValue would fail on a null info.
			if (info == null)
				throw new ArgumentNullException("info", "info can't be null");
			
			// The values are stored under the keys "Code" and "NmeaData". Every NmeaData item must
			// itself be serializable.
			info.AddValue("Code", Code);
			info.AddValue("NmeaData", NmeaData);

			// The base call adds the message, the inner exception and the stack trace.
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
