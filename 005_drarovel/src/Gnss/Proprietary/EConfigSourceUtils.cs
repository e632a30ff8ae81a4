/*
 * Converts the configuration source between an integer code, or text holding one, and
 * EConfigSource.
 */
using System;
using drarovel.Nmea;

namespace drarovel.Gnss.Proprietary
{
	/// <summary>
	/// Configuration source.
	/// </summary>
	class EConfigSourceUtils
	{
		public static EConfigSource Parse(String source)
		{
			// The text is parsed as an integer first, then checked by the int overload.
			return EConfigSourceUtils.Parse(ParserUtils.ParseInt(source));
		}

		public static EConfigSource Parse(int source)
		{
			// Only codes 1 to 3 are cast to the enum, and any other code gives UNKNOWN.
			if (source < 1 || 3 < source)
			{
				return EConfigSource.UNKNOWN;
			}
			return (EConfigSource)source;
		}

		public static String ToString(EConfigSource source)
		{
			return ((int)source).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
