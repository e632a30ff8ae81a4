/*
 * Converts NMEA FAA mode letters to EFAAMode values and back. The string overload reads only the
 * first character and passes it to the char overload.
 */
using System;

namespace drarovel.Gnss
{
	/// <summary>
	/// Defines faa signal quality like undifferencial, differencial, and simulated mode.
	/// </summary>
	public static class EFAAModeUtils
	{
		public static EFAAMode Parse(String mode)
		{
			if (mode == null) {
				throw new ArgumentNullException("mode");
			}

			// An empty string throws IndexOutOfRangeException before any mapping is done.
			return Parse(mode[0]);
		}

		public static EFAAMode Parse(char mode)
		{
			switch (mode) {
			case 'A':
				return EFAAMode.Autonomous;
			case 'D':
				return EFAAMode.Differential;
			case 'E':
				return EFAAMode.Estimated;
			case 'M':
				return EFAAMode.Manual;
			case 'S':
				return EFAAMode.Simulated;
			case 'P':
				return EFAAMode.Precise;
			default:
				// Letters outside A, D, E, M, S and P, lowercase ones included, give Invalid.
				return EFAAMode.Invalid;
			}
		}

		public static char ToChar(EFAAMode mode)
		{
			switch (mode) {
			case EFAAMode.Autonomous:
				return 'A';
			case EFAAMode.Differential:
				return 'D';
			case EFAAMode.Estimated:
				return 'E';
			case EFAAMode.Manual:
				return 'M';
			case EFAAMode.Simulated:
				return 'S';
			case EFAAMode.Precise:
				return 'P';
			// Parse has no case for 'U', so the 'U' written here reads back as Invalid rather than
			// Unknown.
			case EFAAMode.Unknown:
				return 'U';
				default:
				// Invalid and any other value are written as 'N', which Parse reads back as
				// Invalid.
				return 'N';
			}
		}
	}
}
