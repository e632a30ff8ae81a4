using System;
using System.Threading;
using System.Timers;

namespace Tools
{
    /// <summary>
    /// A wait or a sleep that can be cancelled. PlugAndPlayWait blocks the caller until the delay
    /// ends, calling the handler then, or until Cancel comes first; Reload starts the delay again. PlugAndPlaySleep blocks the
    /// caller for the delay, or until Cancel is called from another thread.
    /// </summary>
    public class TimerCancelator
    {
        private System.Timers.Timer Timer = null;
        private ManualResetEventSlim SleepEvent = null;
        private ManualResetEventSlim WaitEvent = null;
        private CancelatorManager Manager = null;
        private object _LockTimer = new object();

        public void PlugAndPlayWait(int ms, ElapsedEventHandler handler, CancelatorManager manager = null)
        {
            ManualResetEventSlim ended = new ManualResetEventSlim(false);
            lock (_LockTimer)
            {
                WaitEvent = ended;
                Manager = manager;
                if (Manager != null)
                    Manager.Register(this);
                Timer = new System.Timers.Timer(ms);
                Timer.AutoReset = false;
                Timer.Elapsed += Timer_Elapsed;
                Timer.Elapsed += handler;
                Timer.Elapsed += (s, e) => ended.Set();
                Timer.Start();
            }
            ended.Wait();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The wait ends after the handler, by the last Elapsed handler: a Cancel the handler
            // makes must not release the caller before the handler has written its results.
            lock (_LockTimer) WaitEvent = null;
            if (Manager != null)
                Manager.Unregister(this);
        }

        /// <summary>
        /// Returns after ms milliseconds, or earlier when the cancelator is cancelled.
        /// </summary>
        public void PlugAndPlaySleep(int ms, CancelatorManager manager = null)
        {
            lock (_LockTimer)
            {
                SleepEvent = new ManualResetEventSlim(false);
                Manager = manager;
                if (Manager != null)
                    Manager.Register(this);
            }
            SleepEvent.Wait(ms);
            if (manager != null)
                manager.Unregister(this);
        }

        /// <summary>
        /// Restarts the delay of a pending wait from now.
        /// </summary>
        public void Reload()
        {
            lock (_LockTimer)
            {
                if (Timer != null)
                {
                    Timer.Stop();
                    Timer.Start();
                }
            }
        }

        public void Cancel()
        {
            lock (_LockTimer)
            {
                if (Timer != null)
                {
                    Timer.Stop();
                    Timer.Dispose();
                    Timer = null;
                }
                if (SleepEvent != null)
                    SleepEvent.Set();
                if (WaitEvent != null)
                    WaitEvent.Set();
                if (Manager != null)
                    Manager.Unregister(this);
            }
        }
    }
}
