using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tools
{
    /// <summary>
    /// This class continuously creates processing tasks to handle the
    /// latest data in a buffer. Useful for highly responsive systems
    /// that can drop data to handle the freshest data.
    /// </summary>
    /// <typeparam name="DataType"></typeparam>
    public class LatestReceiver<DataType> : IDisposable
    {
        /// <summary>
        /// Provides a common format for processing methods to receive.
        /// </summary>
        /// <param name="data"></param>
        public delegate void DataProcessor(DataType data);

        /// <summary>
        /// Static, so one logger is shared by every receiver of the same DataType.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SCHEDULER, (int)ApplicationSystem.ID.LASTRECEIVER, Vortex.Collect);

        private DataProcessor processor;

        /// <summary>
        /// Main task which creates new task for new data received.
        /// </summary>
        private Task scheduler;

        /// <summary>
        /// Cancellation token for scheduler.
        /// </summary>
        private CancellationTokenSource schedulerCancellation;

        /// <summary>
        /// Signals when the scheduler is actively handling data.
        /// </summary>
        public bool IsRunning { get; private set; }

        private DataType newestData;

        private bool newestDataProcessed;

        private object newestDataLock = new object();

        /// <summary>
        /// Set when disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Restrict execution of processor delegate and all active tasks created.
        /// </summary>
        private int delay;

        /// <summary>
        /// Creates a class which continuously creates processing tasks to handle
        /// the latest data in a buffer. Useful for highly responsive systems that
        /// can drop data to handle the freshest data.
        /// </summary>
        /// <param name="processor0">Method to process data received.</param>
        /// <param name="delayIn">pause in milliseconds after each processed item. Default is no delay.</param>
        public LatestReceiver(DataProcessor processor0, int delayIn = 0)
        {
            processor = processor0;
            IsRunning = false;
            IsDisposed = false;
            // Starts as consumed, so a run started before any Update ends at once without calling
            // the processor.
            newestDataProcessed = true;
            delay = delayIn;
            CreateTask();
        }

        /// <summary>
        /// Blocks until the previous scheduler has finished, then replaces it with an unstarted
        /// task. Start is what runs it. Exceptions from the old run are logged, not rethrown.
        /// </summary>
        private void CreateTask()
        {
            // End old scheduling task
            if (scheduler != null)
            {
                try
                {
                    scheduler.Wait();
                }
                catch (AggregateException ae)
                {
                    foreach (Exception e in ae.InnerExceptions)
                        log.SetError("Caught exception: ", e);
                }
                finally
                {
                    scheduler.Dispose();
                    schedulerCancellation.Dispose();
                }
            }
            // Create new scheduling task
            schedulerCancellation = new CancellationTokenSource();
            // The token is passed to the task, so cancelling before Start moves it straight to
            // Canceled without running run.
            scheduler = new Task(run, schedulerCancellation.Token);
        }

        /// <summary>
        /// Holds latest data to be processed newestDataProcessed into a memory buffer.
        /// </summary>
        /// <param name="data"></param>
        public void Update(DataType data)
        {
            // Overwrites any item not yet taken, so only the freshest value is ever processed. The
            // lock keeps the value and the flag paired against ClearBuffer.
            lock (newestDataLock)
            {
                newestData = data;
                newestDataProcessed = false;
            }
        }

        /// <summary>
        /// Set the current data in the buffer as processed.
        /// </summary>
        public void ClearBuffer()
        {
            lock (newestDataLock)
            {
                newestDataProcessed = true;
                // Reset to default so the buffer no longer holds a reference to the dropped item.
                newestData = default(DataType);
            }
        }

        /// <summary>
        /// Runs a single pass only. run ends once the buffer is consumed, so Start must be called
        /// again after a later Update. It does nothing while IsRunning or while the task is pending
        /// or running.
        /// </summary>
        public void Start()
        {
            if (!IsRunning)
            {
                switch (scheduler.Status)
                {
                    case TaskStatus.WaitingForActivation:
                    case TaskStatus.WaitingToRun:
                    case TaskStatus.Running:
                        break;
                    // Dispose cancels the token, so a cancelled scheduler is rebuilt only while
                    // the object is not disposed.
                    case TaskStatus.Canceled:
                        if (!IsDisposed)
                        {
                            CreateTask();
                            scheduler.Start();
                        }
                        break;
                    case TaskStatus.Created:
                        scheduler.Start();
                        break;
                    case TaskStatus.Faulted:
                        CreateTask();
                        scheduler.Start();
                        break;
                    case TaskStatus.RanToCompletion:
                        CreateTask();
                        scheduler.Start();
                        break;
                    case TaskStatus.WaitingForChildrenToComplete:
                        CreateTask();
                        scheduler.Start();
                        break;
                }
            }
        }

        /// <summary>
        /// Processes buffered data until it is consumed or cancellation is requested, then ends.
        /// IsRunning is true for the whole pass.
        /// </summary>
        private void run()
        {
            bool cancelTrigger = false;
            IsRunning = true;
            if (schedulerCancellation.Token.IsCancellationRequested)
            {
                cancelTrigger = true;
            }
            // Coninuously create worker tasks while requested to handle new data.
            while (!newestDataProcessed && !cancelTrigger)
            {
                // Copied to a local so the processor gets this value even if Update replaces
                // newestData while it runs.
                // Taken and marked consumed under the lock, so an Update made while the processor
                // runs leaves the flag cleared and is handled on the next loop.
                DataType data;
                lock (newestDataLock)
                {
                    data = newestData;
                    newestDataProcessed = true;
                }

                Task t = new Task(delegate { processor(data); });
                // Runs on this thread, so items are never processed concurrently. Wait rethrows
                // processor exceptions as AggregateException, which is logged so the loop carries
                // on.
                t.RunSynchronously(TaskScheduler.Default);
                try
                {
                    t.Wait();
                }
                catch (AggregateException ae)
                {
                    foreach (Exception e in ae.InnerExceptions)
                        log.SetError("Caught exception: ", e);
                }
                finally
                {
                    t.Dispose();
                }
                if (delay > 0)
                {
                    // Throttles the loop. With delay 100 and a processor taking 20 ms, at most
                    // about 8 items are handled per second.
                    Thread.Sleep(delay);
                }
                if (schedulerCancellation.Token.IsCancellationRequested)
                {
                    cancelTrigger = true;
                }
            }
            // Cleared so that Start may schedule a new pass.
            IsRunning = false;
        }

        /// <summary>
        /// Cancellation is checked only between items, so a processor call already running always
        /// completes.
        /// </summary>
        public void Abort()
        {
            schedulerCancellation.Cancel();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Checks to see if this processing object is processing the same delegates.
        /// </summary>
        /// <param name="processorIn">delegate to check against presently held delegate.</param>
        /// <returns></returns>
        public bool Equals(DataProcessor processorIn)
        {
            // Delegate equality: true when target and method are the same.
            return processor.Equals(processorIn);
        }

        /// <summary>
        /// Cancels and waits for the current item to finish. Errors from the wait are printed, not
        /// thrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsDisposed = true;
                Abort();
                try
                {
                    scheduler.Wait();
                }
                catch (Exception e)
                {
                    TSConsole.WriteLine("Error while stoping scheduler: {0}", e.ToString());
                }
                finally
                {
                    schedulerCancellation.Dispose();
                    scheduler.Dispose();
                }
                TSConsole.WriteLine("LatestReceiver disposed.");
            }
        }
    }
}
