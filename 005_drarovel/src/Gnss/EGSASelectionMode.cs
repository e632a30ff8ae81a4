/*
 * GSA satellite selection mode: Manual is 0, Auto is 1.
 */
namespace drarovel.Gnss
{
	public enum EGSASelectionMode
	{
		Manual = 0,
		Auto = 1, 
	}
}
