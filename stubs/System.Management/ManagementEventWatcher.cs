// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
using System.Collections.Generic;
using System.Threading;

namespace System.Management
{
    /// <summary>
    /// Watches instance creation or deletion by polling the instances of the queried class every
    /// WithinInterval, and raises EventArrived on its own thread for each instance (by DeviceID)
    /// that appeared or went away since the previous poll.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly WqlEventQuery query;

        private Thread thread;

        private volatile bool running;

        public ManagementEventWatcher(EventQuery query)
        {
            this.query = query as WqlEventQuery;
            this.Options = new EventWatcherOptions();
        }

        public EventWatcherOptions Options { get; set; }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            if (this.running || this.query == null)
            {
                return;
            }
            this.running = true;
            this.thread = new Thread(this.Poll);
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Stop()
        {
            this.running = false;
            this.thread = null;
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void Poll()
        {
            string className = this.query.TargetClassName;
            bool creation = string.Equals(this.query.EventClassName, "__InstanceCreationEvent", StringComparison.OrdinalIgnoreCase);
            bool deletion = string.Equals(this.query.EventClassName, "__InstanceDeletionEvent", StringComparison.OrdinalIgnoreCase);
            TimeSpan interval = this.query.WithinInterval > TimeSpan.Zero ? this.query.WithinInterval : TimeSpan.FromSeconds(1);
            Dictionary<string, ManagementObject> before = Snapshot(className);
            while (this.running)
            {
                Thread.Sleep(interval);
                if (!this.running)
                {
                    break;
                }
                Dictionary<string, ManagementObject> now = Snapshot(className);
                if (creation)
                {
                    foreach (KeyValuePair<string, ManagementObject> instance in now)
                    {
                        if (!before.ContainsKey(instance.Key))
                        {
                            this.Raise(instance.Value);
                        }
                    }
                }
                if (deletion)
                {
                    foreach (KeyValuePair<string, ManagementObject> instance in before)
                    {
                        if (!now.ContainsKey(instance.Key))
                        {
                            this.Raise(instance.Value);
                        }
                    }
                }
                before = now;
            }
        }

        private static Dictionary<string, ManagementObject> Snapshot(string className)
        {
            Dictionary<string, ManagementObject> snapshot = new Dictionary<string, ManagementObject>();
            foreach (ManagementObject instance in ManagementClass.Instances(className))
            {
                snapshot[(string)instance["DeviceID"]] = instance;
            }
            return snapshot;
        }

        private void Raise(ManagementObject targetInstance)
        {
            EventArrivedEventHandler handler = this.EventArrived;
            if (handler != null && this.running)
            {
                ManagementBaseObject newEvent = new ManagementBaseObject();
                newEvent["TargetInstance"] = targetInstance;
                handler(this, new EventArrivedEventArgs(newEvent));
            }
        }
    }
}
