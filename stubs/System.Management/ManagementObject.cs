// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject()
        {
        }
    }
}
