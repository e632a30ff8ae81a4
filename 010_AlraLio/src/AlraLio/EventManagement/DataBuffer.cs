using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace AlraLio.EventManagement
{
    /// <summary>
    /// Queue meant for one producer thread and one consumer thread; GetLatest returns the newest
    /// item enqueued, whether or not it has been dequeued.
    /// </summary>
    public class DataBuffer<DataType>
    {
        /*
         * This class supposes that for each DataBuffer instance
         * we have two threads running: one that enqueue and one that dequeue
         */
        private ConcurrentQueue<DataType> storage;
        private DataType lastData;

        // Instance of log4net
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("DataBuffer<" + typeof(DataType).Name + ">");

        /*
         * Create the buffer
         */
        public DataBuffer()
        {
            storage = new ConcurrentQueue<DataType>();
        }

        /*
         * Add the new DataType object to our queue
         */
        public void Enqueue(DataType data)
        {
            storage.Enqueue(data);
            // Set after the enqueue and not synchronised, so a reader on another thread may
            // briefly see the previous item.
            lastData = data;
        }

        /*
         * Return the next object in our buffer
         */
        public DataType Dequeue()
        {
            // Throws on an empty queue instead of returning default, so callers should check
            // HaveData first.
            DataType result = default(DataType);
            if (storage.TryDequeue(out result)) // try to dequeue. It won't throw an IndexOutOfRange
            {
                return result;
            }
            else
            {
                Exception e = new Exception("Unable to dequeue.");
                log.Error("Unable to dequeue.", e);
                throw e;
            }
        }

        public DataType GetLatest()
        {
            return lastData;
        }

        /// <summary>
        /// Swaps in a new queue at once and drains the old one on a worker task; lastData is left
        /// unchanged.
        /// </summary>
        public void Clear()
        {
            ConcurrentQueue<DataType> newConcurrentQueue = new ConcurrentQueue<DataType>();
            ConcurrentQueue<DataType> old = this.storage;
            // An Enqueue running during the swap may add to the old queue, and that item is then
            // lost.
            this.storage = newConcurrentQueue;

            Task.Run(() =>
            {
                while (old.Count != 0)
                {
                    DataType result;
                    old.TryDequeue(out result);
                }
                old = null;
            });
        }

        public bool IsEmpty()
        {
            return storage.Count == 0;
        }
        public bool HaveData()
        {
            return storage.Count == 0 ? false : true;
        }
    }
}
