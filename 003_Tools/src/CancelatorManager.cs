using System;
using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// Keeps the TimerCancelators that are waiting or sleeping under it, so that all of them can be
    /// cancelled at once. A cancelator leaves the manager when it ends or is cancelled.
    /// </summary>
    public class CancelatorManager
    {
        private List<TimerCancelator> Cancelators = new List<TimerCancelator>();
        private object _LockCancelators = new object();

        public void Register(TimerCancelator cancelator)
        {
            lock (_LockCancelators)
            {
                if (!Cancelators.Contains(cancelator))
                    Cancelators.Add(cancelator);
            }
        }

        public void Unregister(TimerCancelator cancelator)
        {
            lock (_LockCancelators)
            {
                Cancelators.Remove(cancelator);
            }
        }

        /// <summary>
        /// Cancels every registered cancelator: pending waits never call their handler and
        /// sleeps return at once.
        /// </summary>
        public void CancelAll()
        {
            List<TimerCancelator> list;
            lock (_LockCancelators)
            {
                list = new List<TimerCancelator>(Cancelators);
            }
            foreach (TimerCancelator cancelator in list)
                cancelator.Cancel();
        }
    }
}
