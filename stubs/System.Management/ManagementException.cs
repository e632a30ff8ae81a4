// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
