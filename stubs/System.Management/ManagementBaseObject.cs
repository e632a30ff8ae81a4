// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// A WMI object: named properties.
    /// </summary>
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject()
        {
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!this.properties.TryGetValue(propertyName, out value))
                {
                    throw new ManagementException("Not found");
                }
                return value;
            }
            set
            {
                this.properties[propertyName] = value;
            }
        }
    }
}
