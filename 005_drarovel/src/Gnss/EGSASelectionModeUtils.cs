using System;

namespace drarovel.Gnss
{
	/// <summary>
	/// Selection mode: NMEA Specification.
	/// <para>M: manually set to operate in 2D mode or in 3D mode.</para>
	/// <para> A: automatically switch between 2D/3D mode.</para>
	/// </summary>
	public static class EGSASelectionModeUtils
	{
		public static EGSASelectionMode Parse(String mode)
		{
			if (mode == null) {
				throw new ArgumentNullException("mode", "mode can't be null");
			}

			return Parse(mode[0]);
		}

		public static EGSASelectionMode Parse(char mode)
		{
			switch (mode) {
			case 'M':
				return EGSASelectionMode.Manual;
				// Anything other than 'M', including invalid input, is treated as automatic.
				default:
				return EGSASelectionMode.Auto;
			}
		}

		public static char ToChar(EGSASelectionMode mode)
		{
			switch (mode) {
			case EGSASelectionMode.Manual :
				return 'M';
				default:
				return 'A';
			}
		}
	}
}
