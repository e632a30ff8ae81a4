using System;
using System.Linq;
using System.Text;
using drarovel;
using Tools;
using System.IO;

namespace drarovel.IO
{
	/// <summary>
	/// Class for utility Read operation on a stream containing NMEA data.
	/// Have an EndOfStream property.
	/// </summary>
	public class NmeaStreamReader : IDisposable
	{
		/// <summary>
		/// Create an instance of Nmea Stream Reader
		/// </summary>
		/// <param name="filePath">a file path with NMEA inside</param>
		public NmeaStreamReader(string filePath)
		{
			// The stream is positioned at the start explicitly because ReadNMEAMessage reads byte
			// by byte from the current position.
			_File = IOService.OpenReadOnly(filePath, false);
			_File.Position = 0;
			//Count number of lines to read
			NumberOfLines = CountLines(filePath);
			EndOfStream = false;
			CurrentLine = 0;
		}

		public static uint CountLines(string filePath)
		{
			//get number of line
			return (uint)File.ReadLines(filePath).Count();
		}


		/// <summary>
		/// set internaly to signal the End of the Stream
		/// </summary>
		public Boolean EndOfStream { get; private set; }


		/// <summary>
		/// reference to the filestream
		/// </summary>
		private FileStream _File { get; set; }

		/// <summary>
		/// give the number of read lines.
		/// </summary>
		public uint CurrentLine { get; private set; }

		/// <summary>
		/// give the number of line in this NMEA stream.
		/// </summary>
		public uint NumberOfLines { get; private set; }

		/// <summary>
		/// read the next NMEA message in the Stream.
		/// Return a string containing the message or "" if end of stream
		/// </summary>
		public string ReadNMEAMessage()
		{
			StringBuilder s = new StringBuilder();
			byte[] bytes = new byte[1];
			int count;
			Char c;
			Boolean end = false;

			EndOfStream = false;

			while (!end)
			{
				// we have to read each byte one by one...
				count = _File.Read(bytes, 0, 1);
				// Each byte becomes one char, so multi-byte text is not decoded; on end of stream
				// the buffer still holds the previous byte.
				c = Convert.ToChar(bytes[0]);

				if (count == 0)
				{
					//end of stream
					EndOfStream = true;
					end = true;
				}
				else if ((c == '$') && (s.Length > 0))
				{
					//End of NMEA Message.
					//Move back one byte.
					_File.Position--;
					end = true;
				}
				else {
					//if we are on \r\n, update current line
					if ((c == '\n') && (s.Length > 0) && (s[s.Length -1] == '\r'))
					{
						CurrentLine++;
						end = true;
					}
					s.Append(c);
				}
			}

			// Trimming removes the trailing "\r\n", and returns "" at end of stream when nothing
			// was read.
			return s.ToString().Trim();
		}

		public void Dispose()
		{
			_File.Dispose();
		}

	}
}
