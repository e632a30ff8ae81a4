// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            this.NewEvent = newEvent;
        }

        /// <summary>
        /// The event object; its "TargetInstance" property is the instance created or deleted.
        /// </summary>
        public ManagementBaseObject NewEvent { get; private set; }
    }
}
