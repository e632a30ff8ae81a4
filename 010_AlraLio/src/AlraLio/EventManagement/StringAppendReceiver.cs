using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using log4net;


/**
 * \class StringAppendReceiver StringAppendReceiver.cs "EventManagement/StringAppendReceiver.cs"
 * \brief This file contains the definition of StringAppendReceiver class.
 * \details Specific implementation of AppendReceiver for data type 'string'.
 * \sa StringAppendReceiver.cs AppendReceiver.cs
 */
namespace AlraLio.EventManagement
{
    /// <summary>
    /// Specific implementation of AppendReceiver for data type 'string'.
    /// </summary>
    public class StringAppendReceiver : AppendReceiver <string>
    {
        private const int DEFAULT_BUFFER_CAPACITY = 8000;

        protected StringBuilder storage;
        private object storageLock;

        private static ILog log = LogManager.GetLogger("AppendReceiver");

        /// <summary>
        /// The capacity is only the initial StringBuilder size. The buffer still grows past it if
        /// data arrives faster than it is drained.
        /// </summary>
        public StringAppendReceiver(DataProcessor processor0, int delayIn = 0, int bufferCapacity = DEFAULT_BUFFER_CAPACITY) : base(processor0, delayIn)
        {
            storage = new StringBuilder(bufferCapacity);
            storageLock = new object();
        }



        // Access to _storage is done under try protection
        protected override void derived_run()
        {
            string data;

            // The buffer is swapped out under the lock, and the processor then runs outside it, so
            // producers are never blocked by processing.
            lock (storageLock)
            {
                data = storage.ToString();
                storage.Clear();
            }

            // execute specific action
            Task execTask = new Task(() => processor(data), TaskCreationOptions.None);
            // The processor runs synchronously on the calling thread. Wait then surfaces its
            // exceptions as an AggregateException, which is logged instead of ending the loop.
            execTask.RunSynchronously(TaskScheduler.Default);

            try
            {
                execTask.Wait();
            }
            catch (AggregateException ae)
            {
                foreach (var e in ae.InnerExceptions)
                {
                    log.Error("Caught exception: ", e);
                }
            }
            finally
            {
                execTask.Dispose();
            }
        }

        protected override void derived_clearData()
        {
            lock (storageLock)
            {
                storage.Clear();
            }
        }

        protected override bool derived_while_condition()
        {
            // This reads Length without taking storageLock.
            return (storage.Length > 0);
        }

        protected override void derived_enqueue(string data)
        {
            lock (storageLock) storage.Append(data);
        }
    }
}
