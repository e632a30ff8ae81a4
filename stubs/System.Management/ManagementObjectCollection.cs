// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return this.objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return this.objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
