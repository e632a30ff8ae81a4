using drarovel.Nmea;
using System;

namespace drarovel.Gnss
{
	/// <summary>
	/// Converts the RMC status between its NMEA letter and ERMCStatus. Only 'V' means Warning.
	/// </summary>
	public static class ERMCStatusUtils
	{
		public static ERMCStatus Parse(String status)
		{
			if (status == null) {
				throw new ArgumentNullException("status");
			}

			// An empty string throws IndexOutOfRangeException.
			return Parse(status[0]);
		}

		public static ERMCStatus Parse(char status)
		{
			// Every other character, lowercase 'v' included, counts as Valid.
			if (status == 'V') {
				return ERMCStatus.Warning;
				}

			return ERMCStatus.Valid;
		}

		public static char ToChar(ERMCStatus status)
		{
			if (status == ERMCStatus.Warning) {
				return 'V';
				}

			return 'A';
		}
	}
}
