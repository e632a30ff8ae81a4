/*
 * Declares a compile-time version constant, VERSION, set to 1.
 */
namespace drarovel
{
	static class Capture2Map
	{
		public const int VERSION = 1;
	}
}
