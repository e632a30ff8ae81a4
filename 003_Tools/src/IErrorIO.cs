using System;
using static Tools.ApplicationSystem;

namespace Tools
{
    /// <summary>
    /// Error and message reporting as offered by ErrorIO: the last error flag and label, and the
    /// setters that hand an Information entry to the log sink.
    /// </summary>
    public interface IErrorIO
    {
        bool IsError();
        string LastErrorLabel();
        bool SetError(int ErrorNo, InformationLevel level = InformationLevel.ERROR);
        bool SetError(String format, params object[] arg);
        bool SetError(Exception ex);
        bool SetWarning(String format, params object[] arg);
        bool SetFatal(String format, params object[] arg);
        bool SetInfo(String format, params object[] arg);
        bool LoadErrorModel(string FilePath, string HandlerName);
    }
}
