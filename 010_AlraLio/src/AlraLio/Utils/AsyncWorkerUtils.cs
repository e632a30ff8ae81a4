using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlraLio.Utils
{
    /// <summary>
    /// Runs one job at a time on a background task (the player's seek through a log). The job
    /// checks the cancellation source itself and reports through FireUpdateEv.
    /// </summary>
    public class AsyncWorkerUtils
    {
        public delegate void OnUpdate_del(AsyncWorkerUtils task, string text);

        /// <summary>
        /// Raised on the worker's thread each time the job reports.
        /// </summary>
        public event OnUpdate_del OnUpdate;

        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.REPLAY, Tools.Vortex.Collect);

        private string _Name;
        private Task<int> _Task;
        private CancellationTokenSource _Cts;

        public AsyncWorkerUtils(string name)
        {
            _Name = name;
            OnUpdate = (a, e) => { };
        }

        /// <summary>
        /// True from Start until the job returns.
        /// </summary>
        public bool IsTaskRunning
        {
            get
            {
                Task<int> t = _Task;
                return (t != null && !t.IsCompleted);
            }
        }

        /// <summary>
        /// Starts the job; cts is the source the job watches, Stop cancels it.
        /// </summary>
        public void Start(Func<int> job, CancellationTokenSource cts)
        {
            _Cts = cts;
            _Task = Task.Run(() =>
            {
                int res = job();
                log.SetInfo("{0} worker ended with {1}", _Name, res);
                return res;
            });
        }

        /// <summary>
        /// Asks the job to stop and returns at once: the job reports to the UI thread, so waiting
        /// for it here could block both.
        /// </summary>
        public void Stop()
        {
            if (_Cts != null)
            {
                _Cts.Cancel();
            }
        }

        public void FireUpdateEv(string text)
        {
            OnUpdate(this, text);
        }
    }
}
