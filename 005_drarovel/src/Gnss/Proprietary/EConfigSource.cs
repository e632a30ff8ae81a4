/*
 * Configuration source: UNKNOWN is 0, then current, default and saved take 1 to 3.
 */
namespace drarovel.Gnss.Proprietary
{
	internal enum EConfigSource
	{
		UNKNOWN = 0,
		CURRENT_CONFIGURATION,
		DEFAULT_CONFIGURATION,
		SAVED_CONFIGURATION
	}
}
