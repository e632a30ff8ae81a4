/*
 * Collects string pieces into one shared StringBuilder and hands the whole text to the processor
 * delegate at once. Enqueue and clear hooks take the lock to change the builder; the run hook
 * takes its contents and empties it inside the same lock, so text added during processing waits
 * for the next run.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;

namespace Tools
{
    /// <summary>
    /// Fills in the derived_ hooks of AppendReceiver&lt;string&gt; for string data.
    /// </summary>
    public class StringAppendReceiver: AppendReceiver<string>
    {
        protected StringBuilder storage;
        private object storageLock = null;
        private const int DEFAULT_BUFFER_CAPACITY = 8000;

        public StringAppendReceiver(DataProcessor processor0, int delayIn = 0, int bufferCapacity = DEFAULT_BUFFER_CAPACITY) : base(processor0, delayIn)
        {
            storage = new StringBuilder(bufferCapacity);
            storageLock = new object();
        }

        /// <summary>
        /// Copying and clearing inside one lock means no appended text is lost or handed over
        /// twice.
        /// </summary>
        protected override void derived_run()
        {
            string data;
            // lock the storage
            lock (storageLock)
            {
                data = storage.ToString();
                storage.Clear();
            }

            var t = new Task(() =>
            {
                processor(data);
            });

            // The processor runs on the calling thread; an exception it throws is kept in the task
            // and surfaces from Wait as an AggregateException, where each inner exception is
            // logged and not rethrown.
            t.RunSynchronously(TaskScheduler.Default);

            try
            {
                t.Wait();
            }
            catch (AggregateException ae)
            {
                foreach (var e in ae.InnerExceptions)
                {
                    StringAppendReceiver.log.SetError("Caught exception: ", e);
                }
            }
            finally
            {
                t.Dispose();
            }
        }

        protected override void derived_clearData()
        {
            lock (storageLock)
            {
                storage.Clear();
            }
        }

        /// <summary>
        /// True while any text is waiting.
        /// </summary>
        protected override bool derived_while_condition()
        {
            return storage.Length > 0;
        }

        /// <summary>
        /// Appends to the text waiting for the next run; nothing is processed here.
        /// </summary>
        protected override void derived_enqueue(string data)
        {
            lock (storageLock)
            {
                storage.Append(data);
            }
        }

        private static ErrorIO log = new ErrorIO(12, 15, Vortex.Collect);

    }
}
