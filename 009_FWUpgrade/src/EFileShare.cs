using System;

namespace FWUpgrade
{
    /// <summary>
    /// Parameter type of the kernel32 CreateFile import, which MainForm declares but never calls.
    /// </summary>
    [Flags]
    public enum EFileShare : uint
    {
    }
}
