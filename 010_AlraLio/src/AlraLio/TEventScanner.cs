using System;
using System.Diagnostics;
using System.Threading;

namespace AlraLio
{
    /// <summary>
    /// This event run with a timer for an extern try we would to abord you got 
    /// </summary>
    public class TEventScanner : IDisposable
    {
        private System.Timers.Timer _TimLimit;
        private Stopwatch _TimDuration;
        private ManualResetEventSlim _EventWaitFor;
        private bool disposed = false;

        /// <summary>
        /// This property is userfull to set/get any context we want to communicate
        /// </summary>
        public Object Obj { set; get; }

        /// <summary>
        /// get the elapsed time
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Get the state of timeout
        /// </summary>
        public bool Timeout { get; set; }

        /// <summary>
        /// Get the state of Abort
        /// </summary>
        public bool Aborted { get; set; }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="TimerOut"></param>
        /// <param name="ClientObject"></param>
        public TEventScanner(double TimerOut, Object ClientObject)
        {
            // TimerOut is in milliseconds. System.Timers.Timer rejects zero, negative or
            // out-of-range values with ArgumentException.
            _TimLimit = new System.Timers.Timer(TimerOut);
            // Elapsed runs on a thread-pool thread, not on the thread blocked in Start.
            _TimLimit.Elapsed += new System.Timers.ElapsedEventHandler(Elapsed);
            _EventWaitFor = new ManualResetEventSlim(false);
            // One-shot: the timeout fires at most once per Start.
            _TimLimit.AutoReset = false;
            _TimDuration = new Stopwatch();
            Obj = ClientObject;
            Timeout = false;
        }

        /// <summary>
        /// This function Abort the waitting for an event
        /// </summary>
        public void Abort()
        {
            // Duration is not updated on abort, so it keeps whatever a previous Stop or timeout
            // left.
            Aborted = true;
            _TimLimit.Stop();
            _TimDuration.Stop();
            _EventWaitFor.Set();
        }

        private void Elapsed(object obj, EventArgs e)
        {
            _TimDuration.Stop();
            this.Duration = _TimDuration.ElapsedMilliseconds;
            this.Timeout = true;
            _EventWaitFor.Set();
        }

        /// <summary>
        /// This function set the event waited
        /// </summary>
        /// <param name="ClientObject"></param>
        public void Stop(Object ClientObject)
        {
            // Obj is replaced before the event is set, so the thread returning from Start already
            // sees the client's result.
            Obj = ClientObject;
            _TimLimit.Stop();
            _TimDuration.Stop();
            this.Duration = _TimDuration.ElapsedMilliseconds;
            _EventWaitFor.Set();
        }


        /// <summary>
        /// this function start the timer and wait for an event
        /// </summary>
        /// <returns>True as no timeout or false whenn timeout or abort happenned</returns>
        public bool Start()
        {
            _TimLimit.Enabled = true;
            _TimLimit.Start();
            _TimDuration.Start();

            // Blocks the calling thread until Stop, Abort or the timer sets the event; on a UI
            // thread the window stops responding for up to TimerOut. Nothing here resets the
            // event, Timeout or Aborted, so a later Start on the same instance returns at once
            // with the earlier outcome.
            _EventWaitFor.Wait();

            if (Timeout || Aborted)
            {
                return false;
            }
            return true;
        }



        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls no-ops. The Stopwatch holds no
            // resources and needs no disposal.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (_EventWaitFor != null)
                    {
                        _EventWaitFor.Dispose();
                        _EventWaitFor = null;
                    }

                    if (_TimLimit != null)
                    {
                        _TimLimit.Dispose();
                        _TimLimit = null;
                    }
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
    }
}
