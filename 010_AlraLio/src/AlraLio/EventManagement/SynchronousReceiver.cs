using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace AlraLio.EventManagement
{
    /// <summary>
    /// Implementation of a Subscriber which is based on a callback system and the producer is 'observed' and the consumer is an observer.
    /// You can store in cache some data and perform the processing only when you want. The agent will process the cache, data first, first out.
    /// The agent runs in its thread
    /// Fundamental is the processor that you pass from the constructor which defines what to do with the data once the data come in.
    /// WORKING WITH REFERENCE TYPES
    /// ----------------------------------------------------------
    /// The type DataType may be a reference type that it is so you have to ALWAYS create a new and different reference at the location you want in a scalable way
    /// In this way the GC will clean it automatically and dynamically.
    /// E.g. SynchronousProducer can send a reference type that is shared among different threads and you may have troubles.
    /// Example:
    /// ----------------------------------------------------------
    /// internal class FilterData
    /// {
    ///     public BufferReceiver BufferData { get; set; }
    ///     public int[] OtherData { get; set; }
    ///     public string OtherData { get; set; }
    /// }
    /// 
    /// </summary>
    public class SynchronousReceiver<DataType> : IDisposable
    {
        /// <summary>
        /// Queue whose items are passed to the processor one at a time, in arrival order, on a
        /// background task. A run ends as soon as the queue is empty, so Start must be called again
        /// for items enqueued after that.
        /// </summary>
        private static ILog log = LogManager.GetLogger("SynchronousReceiver");
        public delegate void DataProcessor(DataType data);
        
        #region Attributes
        DataProcessor processor;
        private ConcurrentQueue<DataType> storage;
        Task scheduler;
        CancellationTokenSource schedulerCancellation;
        int delay;
        #endregion

        #region Properties

        public bool IsRunning { get; private set; }
        public bool IsDisposed { get; private set; }
        #endregion

        /// <summary>
        /// The constructor is important because the origin of the DataType is important. If the origin is a C++ package or dll the type MUST be
        /// handle the origin type must be by value else C# may wait infinitely due to concurrency collision.
        /// </summary>
        public SynchronousReceiver(DataProcessor processor0, int delayIn = 0)
        {
            // The task is only created here. Nothing is processed until Start, and items enqueued
            // before then wait in the queue.
            this.processor = processor0;
            storage = new ConcurrentQueue<DataType>();
            IsRunning = false;
            IsDisposed = false;
            delay = delayIn;
            CreateTask();
        }


        private void CreateTask()
        {
            if (scheduler != null)
            {
                try
                {
                    // Waits for the previous run to end before replacing it. Cancellation is only
                    // checked between items, so a processor call that never returns blocks here.
                    scheduler.Wait();
                }//here may appear an AggregatedException. The cancellation doesn't work if there is infinite loop on processing, but if there is a wait like Thread.sleep.
                catch (AggregateException ae)
                {
                    foreach (var e in ae.InnerExceptions)
                        log.Error("Caught exception: ", e);
                }
                finally
                {
                    scheduler.Dispose();
                    schedulerCancellation.Dispose();
                }
            }
            // A cancelled token source cannot be reset, so each task gets a fresh one.
            schedulerCancellation = new CancellationTokenSource();
            scheduler = new Task(new Action(run), schedulerCancellation.Token, TaskCreationOptions.None);
        }
        #region Public Methods

        public void Enqueue(DataType data)
        {
            storage.Enqueue(data);
        }

        public void Start()
        {
            if (!IsRunning)
            {
                // IsRunning is set inside run, so right after Start it can still be false. The
                // status check keeps a second task from being started in that window.
                switch (scheduler.Status)
                {
                    case TaskStatus.Created:
                        scheduler.Start();
                        break;
                    case TaskStatus.Running:
                    case TaskStatus.WaitingForActivation:
                    case TaskStatus.WaitingToRun:
                        //do nothing
                        break;
                    // After Dispose, a cancelled task is not recreated.
                    case TaskStatus.Canceled:
                        if (IsDisposed)
                        {
                            break;
                        }
                        CreateTask();
                        scheduler.Start();
                        break;
                    // RanToCompletion or Faulted means the previous run is over, so a new task is
                    // built for what is queued now.
                    default:
                        CreateTask();
                        scheduler.Start();
                        break;
                }
            }
        }
        public void Abort()
        {
            // Only requests a stop. The current item still finishes, and the rest of the queue is
            // cleared when run exits.
            schedulerCancellation.Cancel();
        }
        public void ClearQueue()
        {
            while (storage.Count > 0)
            {
                DataType res;
                storage.TryDequeue(out res);
            }
        }
        private void run()
        {
            //Here you are in the agent thread but TaskScheduler.Current returns a reference to the thread pool and not to the agent one.
            bool mustExit = false;
            IsRunning = true;
            DataType data = default(DataType);
            System.Threading.CancellationToken token1 = schedulerCancellation.Token;
            Task ts;
            Action ac = null;
            // This is the token given to the task, so throwing here ends the task as Canceled
            // rather than Faulted.
            token1.ThrowIfCancellationRequested();
            while (storage.Count > 0 && !mustExit)
            {
                if (storage.TryDequeue(out data))
                {
                    if (ac == null)
                    {
                        // The lambda captures the variable data, not its value. Each task runs
                        // synchronously before the next dequeue, so it always sees the current
                        // item.
                        ac = new Action(() => processor((DataType)data));
                    }
                    ts = new Task(ac, TaskCreationOptions.None);
                    // Runs on this thread, which keeps the order. The task wrapper turns a
                    // processor exception into an AggregateException, so one failing item is
                    // logged and the loop goes on.
                    ts.RunSynchronously(TaskScheduler.Default);
                    try
                    {
                        ts.Wait();
                    }
                    catch (AggregateException ae)
                    {
                        foreach (var e in ae.InnerExceptions)
                            log.Error("Caught exception: ", e);
                    }
                    finally
                    {
                        ts.Dispose();
                    }
                    // Pause in milliseconds after each item.
                    if (delay > 0)
                        Thread.Sleep(delay);
                }
                token1 = schedulerCancellation.Token;
                if (token1.IsCancellationRequested)
                {
                    mustExit = true;
                }
            }
            IsRunning = false;
            System.Threading.CancellationToken token = schedulerCancellation.Token;
            if (token.IsCancellationRequested)//Even If canceled for some reason the resource should be clean up
            {
                ClearQueue();
                // Leaves the task Canceled, which is the state Start and Dispose expect after
                // Abort.
                schedulerCancellation.Token.ThrowIfCancellationRequested();
            }
        }

        public bool Equals(DataProcessor processorIn)
        {
            // Delegate equality is true for the same target and method, even through a different
            // delegate instance.
            return this.processor.Equals(processorIn);
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                IsDisposed = true;
                // IsDisposed is set first so that Start no longer restarts the cancelled task.
                Abort();
                try
                {
                    // Blocks until the item being processed finishes. A run ended by cancellation
                    // makes Wait throw AggregateException, which is expected here.
                    scheduler.Wait();

                }//here may appear an AggregatedException when the task has been cancelled
                catch (AggregateException)
                {
                    Console.WriteLine("Task cancelled correctly.");
                }
                finally
                {
                    schedulerCancellation.Dispose();
                    scheduler.Dispose();
                }
            }
        }
        #endregion
    }
}
