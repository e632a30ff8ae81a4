/*
 * Runs a background Task that repeatedly calls subclass hooks until their loop condition fails or
 * cancellation is seen, and keeps a processor delegate for those subclasses. Subclasses supply how
 * data is enqueued and cleared, the loop condition and the work done in each pass. The Task is
 * created but not started: Start must be called, Abort requests cooperative cancellation, and a
 * later Start builds a fresh Task. Dispose cancels, waits for the loop and releases the Task and
 * its token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using log4net;

namespace AlraLio.EventManagement
{
    public abstract class AppendReceiver<DataType> : IDisposable
    {
        private static ILog log = log4net.LogManager.GetLogger("AppendReceiver");

        public delegate void DataProcessor(DataType data);
        /// <summary>
        /// Stored for subclasses; the Equals overload compares against it.
        /// </summary>
        protected DataProcessor processor;
        private Task scheduler;
        private CancellationTokenSource schedulerCancellation;
 
        /// <summary>
        /// Milliseconds to sleep after each pass; zero or negative means no pause.
        /// </summary>
        public int Delay { get; set; }
        public bool IsRunning { get; private set; }
        public bool IsDisposed { get; private set; }
 
        protected abstract void derived_run();
        protected abstract void derived_clearData();
        protected abstract bool derived_while_condition();
        protected abstract void derived_enqueue(DataType data);

        public AppendReceiver(DataProcessor processor0, int delayIn = 0)
        {
            this.processor = processor0;
            this.IsRunning = false;
            this.IsDisposed = false;
            this.Delay = delayIn;
            CreateTask();
        }

        /// <summary>
        /// A Task cannot be restarted once it has left Created, so a new one is built each time. A
        /// previous Task is waited on first, each inner exception is logged, and the old Task and
        /// token source are then disposed.
        /// </summary>
        private void CreateTask()
        {
            if (scheduler != null)
            {
                try
                {
                    scheduler.Wait();
                }
                catch (AggregateException exceptions)
                {
                    foreach (var inner in exceptions.InnerExceptions)
                    {
                        log.Error("Caught exception: ", inner);
                    }
                }
                finally
                {
                    scheduler.Dispose();
                    schedulerCancellation.Dispose();
                }

            }
          
            this.schedulerCancellation = new CancellationTokenSource();
            // Passing the token lets a cancellation requested before the Task starts mark it
            // Canceled.
            this.scheduler = new Task(run, schedulerCancellation.Token, TaskCreationOptions.None);
             
        }

        public void Enqueue(DataType data)
        {
            derived_enqueue(data);
        }
 
        public void Clear()
        {
            derived_clearData();
        }
 
        public void Start()
        {
            if (!IsRunning)
            {
                // IsRunning is only set inside run, so a Task that has just been started may still
                // be WaitingToRun and is left alone. For example, after Abort stops the loop, run
                // returns normally, the status is RanToCompletion, and a fresh Task is started.
                switch (scheduler.Status)
                {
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
                    case TaskStatus.WaitingForActivation:
                        break;
                    case TaskStatus.WaitingForChildrenToComplete:
                        CreateTask();
                        scheduler.Start();
                        break;
                    case TaskStatus.WaitingToRun:
                        break;
                    case TaskStatus.Running:
                        break;
                    default:
                        break;

                }

            }
        }

        public void Abort()
        {
            // This only signals. The loop notices after the current pass and its sleep, so this
            // returns before the loop stops.
            schedulerCancellation.Cancel();
        }
 
        private void run()
        {
            bool endCondition = false;
            IsRunning = true;
            // A cancellation that arrived before the first pass skips the loop entirely.
            if (schedulerCancellation.Token.IsCancellationRequested)
            {
                endCondition = true;
            }
                
            // Separate loop so we can cancel in the middle of a segment or before
            while (derived_while_condition() && !endCondition)
            {
                derived_run();
 
                if (Delay > 0)
                {
                    Thread.Sleep(Delay);
                }
 
                if (schedulerCancellation.Token.IsCancellationRequested)
                {
                    endCondition = true;
                }
            }
            IsRunning = false;
            
            // Data is cleared only when cancellation ended the loop. When the loop condition turns
            // false, the remaining data is kept.
            if (schedulerCancellation.Token.IsCancellationRequested)
            {
                derived_clearData();
            }
    
        }
 
        /// <summary>
        /// Uses delegate equality, which matches on the same target and method.
        /// </summary>
        public bool Equals(DataProcessor processorIn)
        {
            return processor.Equals(processorIn);
        }
 
        #region IDisposable Members
 
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
 
        protected virtual void Dispose(bool disposing)
        {
            // A call with false does nothing, not even setting IsDisposed.
            if (!disposing) return;
            this.IsDisposed = true;
 
            Abort();
 
            try
            {
                // Blocks until the running pass and its sleep finish.
                scheduler.Wait();
            }
            catch (Exception e)
            {
                // Failures here go to the console rather than the log4net logger. Disposal still
                // continues in finally.
                Console.WriteLine("Error during task cancellation: {0}", e.ToString());
            }
            finally
            {
                schedulerCancellation.Dispose();
                scheduler.Dispose();
            }
       
        }
 
        #endregion
 
    }
}
