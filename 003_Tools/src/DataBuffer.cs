using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace Tools
{
    /// <summary>
    /// A thread-safe data buffer backed by a concurrent queue.
    /// </summary>
    public class DataBuffer<DataType>
    {
        private ConcurrentQueue<DataType> storage = null;
        /// <summary>
        /// Not reset by Dequeue or Clear, so GetLatest can return a value that is no longer queued,
        /// or default before the first Enqueue.
        /// </summary>
        private DataType lastData = default(DataType);

        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SCHEDULER, (int)ApplicationSystem.ID.DATABUFFER, Vortex.Collect);

        public DataBuffer()
        {
            // queue for incoming messages
            storage = new ConcurrentQueue<DataType>();
        }

        /// <summary>
        /// Put the new data into our queue
        /// </summary>
        /// <param name="data"></param>
        public void Enqueue(DataType data)
        {
            storage.Enqueue(data);
            lastData = data;
        }

        /// <summary>
        /// Get the data from our queue
        /// </summary>
        /// <returns></returns>
        public DataType Dequeue()
        {
            DataType returnData = default(DataType);

            // An empty queue logs and throws. Check HaveData first, though with several consumers
            // the queue can still empty in between.
            if (storage.TryDequeue(out returnData))
            {
                return returnData;
            }
            else
            {
                Exception exception = new Exception("Unable to dequeue.");
                log.SetError("Unable to dequeue.",exception);
                throw exception;
            }
        }

        /// <summary>
        /// Peek the last data which was put into our queue.
        /// </summary>
        /// <returns></returns>
        public DataType GetLatest()
        {
            return lastData;
        }

        /// <summary>
        /// Clear our DataBuffer. 
        /// A new queue replaces the current one, and the old queue is
        /// emptied in the background.
        /// </summary>
        public void Clear()
        {
            ConcurrentQueue<DataType> newQueue = new ConcurrentQueue<DataType>();
            ConcurrentQueue<DataType> old = storage;
            // Callers see an empty buffer at once; draining the old queue happens on a pool thread
            // and does not block Clear.
            storage = newQueue;

            // Async function, empty the old queue, then assign null.
            Task.Run(() =>
            {
                while (old.Count != 0)
                {
                    DataType garbage = default(DataType);
                    old.TryDequeue(out garbage);
                }

                old = null;
            });
        }

        public bool IsEmpty()
        {
            return (storage.Count == 0);
        }

        public bool HaveData()
        {
            return (storage.Count != 0);
        }

    }

}
