/*
 * Delegate types for exiting with a status, a per-port boolean callback, and replacing or removing
 * devices by name.
 */
namespace AlraLio
{
    public delegate void CloseAndExit(int status);
    public delegate bool InvokeDelegate(GNSSStationCore.TPort p);
    public delegate void DelReplaceDeviceFromTableEventHandler(string devicename, GNSSStationCore.RoverStationIdentity rsi);
    public delegate void DelRemoveDeviceFromTableEventHandler(string devicename);
}
