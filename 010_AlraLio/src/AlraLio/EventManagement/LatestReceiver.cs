using System;
using System.Threading;
using System.Threading.Tasks;

using log4net;

namespace AlraLio.EventManagement
{
    /**
     * \class LatestReceiver<DataType>
     *
     * \Latest data receiver
     * \A generic container which holds a data processor, and asynchronously 
     *   invokes the processor with the newest data when it is updated.
     *
     * \Will receive items in the order in which they were received, but discards
     *   items until the latest item has been processed.
     */
    public class LatestReceiver<DataType> : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger("LatestReceiver");

        //! Data processing declaration
        public delegate void DataProcessor(DataType data);

        //! Object class for data processing
        private DataProcessor processor;

        //! Thread (Task) management
        #region Thread management variables
        private Task scheduler;
        private CancellationTokenSource schedulerCancellation;
        #endregion Thread management variables

        #region Internal variables
        private DataType newestData;
        private bool newestDataProcessed;
        private Object newestDataLock;
        private int delay;
        #endregion internal variables

        #region Properties
        public bool IsRunning { get; private set; }
        public bool IsDisposed { get; private set; }
        #endregion Properties

        /**
         * @Constructor for Latest Receiver
        */
        public LatestReceiver(DataProcessor processor0, int delayIn = 0)
        {
            processor = processor0;
            IsRunning = false;
            IsDisposed = false;
            newestDataProcessed = true;
            newestDataLock = new Object();
            delay = delayIn;

            CreateTask();
        }//end -- LatestReceiver

        /// <summary>
        /// A Task runs once only, so a restart needs a new Task and token; the old task is waited
        /// on and disposed first.
        /// </summary>
        private void CreateTask()
        {
            // dispose of old stuff
            if (scheduler != null)
            {
                try
                {
                    // Blocks the caller until the previous run ends, which could be a full
                    // processor call plus the delay.
                    scheduler.Wait();
                }
                catch (AggregateException ag_e)
                {
                    foreach (Exception e in ag_e.InnerExceptions)
                    {
                        log.Error("Caught exception: ", e);
                    }
                }
                finally
                {
                    scheduler.Dispose();
                    schedulerCancellation.Dispose();
                }
            }

            schedulerCancellation = new CancellationTokenSource();
            // Passing the token lets a task cancelled before it starts move to Canceled without
            // calling run.
            scheduler = new Task(run, schedulerCancellation.Token, TaskCreationOptions.None);
        }

        /**
         * @brief: Update new data "data" to be processed
        */
        public void Update(DataType data)
        {
            lock (newestDataLock)
            {
                newestData = data;
                newestDataProcessed = false;
            }
        }//end -- Update

        /**
         * @brief: Clear buffer
        */
        public void ClearBuffer()
        {
            // Marking the buffer handled makes a running loop stop after its current item.
            lock (newestDataLock)
            {
                newestDataProcessed = true;
                newestData = default(DataType);
            }
        }//end -- ClearBuffer

        /**
         * @brief: Start running Task
         */
        public void Start()
        {
            // IsRunning is set inside run, so it stays false briefly after Start; the status
            // switch below covers that gap.
            if (!IsRunning) // Ignore task function when it is running
            {
                // there are multiple cases when task is stopped running
                // check the flow states and take actions respectively.
                switch (scheduler.Status)
                {
                    // Created only before the first Start or right after CreateTask; later
                    // statuses need a new task before starting.
                    case TaskStatus.Created:
                            scheduler.Start();
                      break;
                    // A pending or running task already handles new data, so nothing is started.
                    case TaskStatus.WaitingForActivation:
                    case TaskStatus.WaitingToRun:
                    case TaskStatus.Running:
                      break;
                    case TaskStatus.WaitingForChildrenToComplete:
                      CreateTask();
                      scheduler.Start();
                      break;
                    // A cancelled task is rebuilt with a fresh token unless the receiver is
                    // disposed, so Start after Abort resumes work.
                    case TaskStatus.Canceled:
                      if (IsDisposed)
                          break;
                      CreateTask();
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

                }
            }
        }//end -- Start

        private void run()
        {

            bool needStop = false;
            IsRunning = true;

            // check Cancellation
            if (schedulerCancellation.Token.IsCancellationRequested)
                needStop = true;

            // The loop exits once the newest item is handled or cancellation is seen, so an Update
            // arriving after the last check is not processed until Start is called again; items
            // replaced before being read are dropped.
            while (!newestDataProcessed && !needStop)
            {
                // Get new data to process; it is marked handled as it is taken, so an Update
                // landing while the processor runs keeps the loop going.
                DataType data;
                lock (newestDataLock)
                {
                    data = newestData;
                    newestDataProcessed = true;
                }

                Task processTask = new Task(() =>
                {
                    processor(data);
                });// end

                // task is running
                processTask.RunSynchronously(TaskScheduler.Default);

                try
                {
                    // Wait rethrows a processor exception as AggregateException; catching it here
                    // logs it and keeps the loop going instead of faulting the scheduler task.
                    processTask.Wait();
                }
                catch (AggregateException ag_e)
                {
                    foreach (Exception e in ag_e.InnerExceptions)
                    {
                        log.Error("Caught exception: ", e);
                    }
                }
                finally
                {
                    processTask.Dispose();
                }

                // With delay 100, the processor runs at most about ten times a second; a delay of
                // zero or less skips the pause.
                if (delay > 0) Thread.Sleep(delay);

                // check Cancellation
                if (schedulerCancellation.Token.IsCancellationRequested)
                    needStop = true;
            }// end while

            IsRunning = false;

        }//end -- run

        /**
         * @brief: Cancel scheduler
         */
        public void Abort()
        {
            schedulerCancellation.Cancel();

        }//end -- Abort

        /**
         * @brief: Dispose latest receiver
         */
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }//end -- Dispose

        /**
         * @brief: Compare the held data processor with "processorIn"
         */
        public bool Equals(DataProcessor processorIn)
        {
            // Lets a caller find this receiver by the processor it was built with.
            return processor.Equals(processorIn);
        }//end -- Equals

        /***********************************************************
         * \internal method (.Dispose())
         *  Dispose latest receiver
         *  @Input: true/false to dispose locker
         **********************************************************/
        protected virtual void Dispose(bool disposing)
        {
            // Sets IsDisposed before cancelling so a concurrent Start on a Canceled task does not
            // rebuild it.
            if (disposing)
            {
                IsDisposed = true;

                // kill off scheduler
                Abort();

                // wait for it to happen
                try
                {
                    // Waits for the current processor call and delay to finish before the token
                    // source is disposed.
                    scheduler.Wait();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error while stoping scheduler: {0}", e.ToString());
                }
                finally
                {
                    schedulerCancellation.Dispose();
                    scheduler.Dispose();
                }
                
                Console.WriteLine("LatestReceiver disposed.");
            }
        }//end -- Dispose   

    } //end -- LatestReceiver
}
