/*
 * Maps NMEA direction letters to ECoordinateDirection values and back. Parse ignores letter case
 * and returns UNKNOWN for any other character.
 */
namespace drarovel.Gnss
{
	/// <summary>
	/// Conversion between coordinate directions and their NMEA letters.
	/// </summary>
	public static class ECoordinateDirectionUtils
	{
		private const string DirectionLetters = "UNSEW";

		public static ECoordinateDirection Parse(char dir)
		{
			switch (dir) {
			case 'N':
			case 'n':
				return ECoordinateDirection.NORTH;
			case 'S':
			case 's':
				return ECoordinateDirection.SOUTH;
			case 'E':
			case 'e':
				return ECoordinateDirection.EAST;
			case 'W':
			case 'w':
				return ECoordinateDirection.WEST;
			default:
				return ECoordinateDirection.UNKNOWN;
			}
		}

		public static char ToChar(ECoordinateDirection dir)
		{
			// The enum's integer value indexes "UNSEW", so value 1 gives 'N'. A value outside 0 to
			// 4 throws IndexOutOfRangeException.
			return DirectionLetters[(int)dir];
		}
	}
}
