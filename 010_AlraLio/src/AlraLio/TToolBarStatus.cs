/*
 * Parameterless void delegate type for main toolbar refresh handlers.
 */
namespace AlraLio
{
    public delegate void DelRefreshMaintoolBarEventHandler();     
}
