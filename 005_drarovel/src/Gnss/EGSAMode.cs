/*
 * GSA fix modes: UNKNOWN is 0, then NoFix 1, Fix2D 2, Fix3D 3.
 */
namespace drarovel.Gnss
{
	public enum EGSAMode
	{
		UNKNOWN = 0,
		NoFix,
		Fix2D,
		Fix3D
	}
}
