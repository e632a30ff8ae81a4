// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    /// <summary>
    /// An event query given by its parts: the event class (__InstanceCreationEvent or
    /// __InstanceDeletionEvent), the condition on the target instance ("TargetInstance ISA
    /// 'Class'") and the polling interval.
    /// </summary>
    public class WqlEventQuery : EventQuery
    {
        public string EventClassName { get; set; }

        public string Condition { get; set; }

        public TimeSpan WithinInterval { get; set; }

        /// <summary>
        /// The class named by "ISA 'Class'" in the condition, or null.
        /// </summary>
        internal string TargetClassName
        {
            get
            {
                if (this.Condition == null)
                {
                    return null;
                }
                int isa = this.Condition.IndexOf(" ISA ", StringComparison.OrdinalIgnoreCase);
                if (isa < 0)
                {
                    return null;
                }
                return this.Condition.Substring(isa + 5).Trim().Trim('\'', '"');
            }
        }
    }
}
