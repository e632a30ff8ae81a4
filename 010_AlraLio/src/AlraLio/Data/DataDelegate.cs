/*
 * Delegate signatures for GUI refresh, debug text and recorder buffer callbacks.
 */
namespace AlraLio.Data
{
    public delegate void DelRefreshGuiSession();

    public delegate bool DebugDataEventHandler(string DebugData);
    public delegate bool DelStartRecorderEventHandler(byte[] bufferToWriteIn, int nBytesToWrite);
    public delegate void NewDebugEvent(string DebugData);
}
