using System;

namespace Tools.Logs
{
    /// <summary>
    /// One named text log: its alias, its busy state, and the writes and close of LogHandle.
    /// </summary>
    public interface ILogHandle
    {
        string Alias { get; }
        Boolean IsBusy();
        bool Close();
        bool Write(string content);
        bool WriteLine(string content);
    }
}
