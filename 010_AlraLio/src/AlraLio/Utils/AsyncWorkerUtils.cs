using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlraLio.Utils
{
    /// <summary>
    /// Runs one job in the background and reports its updates; the job watches the cancellation
    /// token it was started with.
    /// </summary>
    public class AsyncWorkerUtils
    {
        public delegate void OnUpdate_del(AsyncWorkerUtils task, string text);

        public event OnUpdate_del OnUpdate;

        private string _Name;
        private Task<int> _Task;
        private CancellationTokenSource _Cts;

        public AsyncWorkerUtils(string Name)
        {
            _Name = Name;
        }

        public string Name
        {
            get { return _Name; }
        }

        public bool IsTaskRunning
        {
            get { return _Task != null && !_Task.IsCompleted; }
        }

        public void Start(Func<int> job, CancellationTokenSource cts)
        {
            _Cts = cts;
            _Task = Task.Run(job, cts.Token);
        }

        /// <summary>
        /// Asks the job to stop and waits for it
        /// </summary>
        public void Stop()
        {
            if (_Cts != null)
                _Cts.Cancel();
            try
            {
                if (_Task != null)
                    _Task.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        public void FireUpdateEv(string text)
        {
            if (OnUpdate != null)
                OnUpdate(this, text);
        }
    }
}
