// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    /// <summary>
    /// A "SELECT * FROM class" query: the instances of that class, as ManagementClass gives them.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string className;

        public ManagementObjectSearcher(string queryString)
        {
            string[] words = queryString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.className = words[words.Length - 1];
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(ManagementClass.Instances(this.className));
        }

        public void Dispose()
        {
        }
    }
}
