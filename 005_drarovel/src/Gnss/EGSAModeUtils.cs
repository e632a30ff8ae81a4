using System;

namespace drarovel.Gnss
{
	/// <summary>
	/// Correspond to the mode field in the GPGSA NMEA sentence.
	/// Defines the precision quality of the fix.
	/// </summary>
	public static class EGSAModeUtils
	{
		public static EGSAMode Parse(String mode)
		{
			if (mode == null) {
				throw new ArgumentNullException("mode");
			}

			// Only the first character is read; an empty string throws.
			return Parse(mode[0]);
		}

		public static EGSAMode Parse(char mode)
		{
			switch (mode) {
				case '2':
					return EGSAMode.Fix2D;
				case '3':
					return EGSAMode.Fix3D;
				// Anything other than '2' or '3', including '1', is treated as no fix.
				default:
					return EGSAMode.NoFix;
			}
		}

		public static char ToChar(EGSAMode mode)
		{
			// Writes the enum's integer value as one digit, so it only round-trips if the values
			// are single digits.
			return ((int)mode).ToString(System.Globalization.CultureInfo.InvariantCulture)[0];
		}
	}
}
