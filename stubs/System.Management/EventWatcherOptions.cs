// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    public class EventWatcherOptions
    {
        public TimeSpan Timeout { get; set; }
    }
}
