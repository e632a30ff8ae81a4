// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    /// <summary>
    /// An event query.
    /// </summary>
    public class EventQuery
    {
    }
}
