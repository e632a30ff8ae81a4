using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Tools
{
    /// <summary>
    /// This class creates a processing mechanism on a different thread to handle all the
    /// data received on its queue but will take as much time as needed to complete each item.
    /// </summary>
    /// <typeparam name="DataType"></typeparam>
    public class SynchronousReceiver<DataType> : IDisposable
    {
        /// <summary>
        /// Provides a common format for processing methods to receive.
        /// </summary>
        /// <param name="data"></param>
        public delegate void DataProcessor(DataType data);

        /// <summary>
        /// Static, so one logger is shared by every receiver of the same DataType.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SCHEDULER, (int)ApplicationSystem.ID.SYNCHORNOUSRECEIVER, Vortex.Collect);

        private DataProcessor processor;

        private ConcurrentQueue<DataType> storage;

        private Task scheduler;

        private CancellationTokenSource schedulerCancellation;

        /// <summary>
        /// Signals when the scheduler is actively handling data.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Set when disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Restrict execution of processor delegate and all active tasks created.
        /// </summary>
        private int delay;

        /// <summary>
        /// Creates a class which puts data into a queue and uses a different thread to handle
        /// the items in the queue in FIFO order. All the information will be processed.
        /// </summary>
        /// <param name="processor0">Method to process data received.</param>
        /// <param name="delayIn">pause in milliseconds after each processed item. Default is no delay.</param>
        public SynchronousReceiver(DataProcessor processor0, int delayIn = 0)
        {
            processor = processor0;
            storage = new ConcurrentQueue<DataType>();
            IsRunning = false;
            IsDisposed = false;
            delay = delayIn;
            CreateTask();
        }

        /// <summary>
        /// Blocks until the previous scheduler has finished, then replaces it with an unstarted
        /// task. Exceptions, including cancellation, are logged.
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
            scheduler = new Task(run, schedulerCancellation.Token);
        }

        /// <summary>
        /// Enqueues a data item. The item will be processed by the
        /// processor delegate in separate task.
        /// </summary>
        /// <param name="data"></param>
        public void Enqueue(DataType data)
        {
            // Thread-safe, and it does not start processing: call Start to drain the queue.
            storage.Enqueue(data);
        }

        /// <summary>
        /// Begin processing task.
        /// </summary>
        public void Start()
        {
            // A pass ends when the queue is empty, so Start must be called again after later
            // Enqueue calls. It does nothing while IsRunning or while the task is pending or
            // running.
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

        public void Abort()
        {
            schedulerCancellation.Cancel();
        }

        /// <summary>
        /// Concurrent Enqueue calls can keep this loop going. TryDequeue tolerates another thread
        /// emptying the queue first.
        /// </summary>
        public void ClearQueue()
        {
            while (storage.Count != 0)
            {
                DataType throwaway;
                storage.TryDequeue(out throwaway);
            }
        }

        /// <summary>
        /// Drains the queue in FIFO order until it is empty or cancelled. Items enqueued during
        /// processing are picked up in the same pass.
        /// </summary>
        private void run()
        {
            DataType data = default(DataType);
            bool cancelTrigger = false;
            IsRunning = true;
            // Throwing with the task's own token ends the task as Canceled, not Faulted.
            schedulerCancellation.Token.ThrowIfCancellationRequested();
            while (storage.Count != 0 && !cancelTrigger)
            {
                // Can fail when ClearQueue empties the queue between the Count check and this
                // call.
                if (storage.TryDequeue(out data))
                {
                    // data is shared across iterations. This holds only because each task
                    // completes before the next dequeue.
                    Task t = new Task(delegate { processor(data); });
                    // Runs on this thread, so items are handled one at a time in order. Processor
                    // exceptions are logged and the next item follows.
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
                        Thread.Sleep(delay);
                    }
                }
                if (schedulerCancellation.Token.IsCancellationRequested)
                {
                    cancelTrigger = true;
                }
            }
            IsRunning = false;
            // When cancelled, the remaining items are discarded. The throw leaves the task
            // Canceled, which Start handles by recreating it.
            if (schedulerCancellation.Token.IsCancellationRequested)
            {
                ClearQueue();
                schedulerCancellation.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Checks to see if this processing object is processing the same delegates.
        /// </summary>
        /// <param name="processorIn">delegate to check against presently held delegate.</param>
        /// <returns></returns>
        public bool Equals(DataProcessor processorIn)
        {
            return processor.Equals(processorIn);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsDisposed = true;
                Abort();
                // If just disposing, this ensures that the catch is handled correctly.
                try
                {
                    scheduler.Wait();
                }
                catch (AggregateException)
                {
                    TSConsole.WriteLine("Task cancelled correctly.");
                }
                finally
                {
                    schedulerCancellation.Dispose();
                    scheduler.Dispose();
                }
            }
        }
    }
}
