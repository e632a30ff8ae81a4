namespace FWUpgrade
{
    /// <summary>
    /// Parameter type of the kernel32 CreateFile import, which MainForm declares but never calls.
    /// </summary>
    public enum ECreationDisposition : uint
    {
    }
}
