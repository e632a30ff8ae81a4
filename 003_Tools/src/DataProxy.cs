using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools
{
    /// <summary>
    /// Fans each incoming item out to three kinds of receiver: synchronous and append receivers get
    /// the queued item, and latest receivers get the newest one. The receiver lists and the buffer
    /// are NonSerialized, so they come back null after deserialization.
    /// </summary>
    [Serializable()]
    public class DataProxy<DataType>
    {
        /// <summary>
        /// What NewDataHandler does with an item when the buffer holds none to dispatch: with
        /// No__Block__If__Empty it returns at once and never waits for data.
        /// </summary>
        public enum QueueBehavior
        {
            No__Block__If__Empty
        }

        /// <summary>
        /// data class constructor
        /// </summary>
        /// <param name="instancerIn">data class</param>
        /// <param name="behaviorIn">queue behavior</param>
        /// <param name="delayIn">delay type</param>
        public DataProxy(string instancerIn, QueueBehavior behaviorIn, int delayIn = 0)
            : this(instancerIn, delayIn)
        {
            this.Behavior = behaviorIn;
        }

        /// <summary>
        /// data class constructor
        /// </summary>
        /// <param name="instancerIn">data class</param>
        /// <param name="delayIn">delay type</param>
        public DataProxy(string instancerIn, int delayIn = 0)
        {
            this.buffer = new DataBuffer<DataType>();
            this.synchronousReceivers = new List<SynchronousReceiver<DataType>>();
            this.latestReceivers = new List<LatestReceiver<DataType>>();
            this.appendReceivers = new List<AppendReceiver<DataType>>();

            // The fake event objects let callers write proxy.SynchronousEvent += handler, which
            // routes through Register and Unregister. Their setters are public, so replacing one
            // of them breaks the += and -= syntax.
            this.SynchronousEvent = new FakeSynchronousEvent(this);
            this.LatestEvent = new FakeLatestEvent(this);
            this.AppendEvent = new FakeAppendEvent(this);

            // Each receiver takes this value when it is registered. Changing Delay later does not
            // affect receivers that already exist.
            this.Delay = delayIn;

            instancer = instancerIn;
            Console.WriteLine("Create a new DataProxy<{0}> instanced by {1}", typeof(DataType).ToString(), instancer);
        }

        /// <summary>
        /// convert class object into a string
        /// </summary>
        /// <returns>a string</returns>
        public override string ToString()
        {
            return string.Format("DataProxy<{0}>({{synchronous[{1}], latest[{2}], append[{3}]}})",
                typeof(DataType).ToString(), synchronousReceivers.Count, latestReceivers.Count, appendReceivers.Count);
        }

        /// <summary>
        /// data receiver
        /// </summary>
        /// <param name="data">input data</param>
        public void NewDataHandler(DataType data)
        {
            // With no receivers, the data is dropped and not buffered, so GetLatestData will not
            // see it.
            if (!(synchronousReceivers.Count <= 0 && latestReceivers.Count <= 0 && appendReceivers.Count <= 0)) {
                buffer.Enqueue(data);
                DataDispatcher();
            }
        }

        /// <summary>
        /// data buffer clear
        /// </summary>
        public void Clear()
        {
            buffer.Clear();
        }

        /// <summary>
        /// return latest data
        /// </summary>
        /// <returns>last data</returns>
        public DataType GetLatestData()
        {
            return buffer.GetLatest();
        }

        /// <summary>
        /// dispatch data
        /// </summary>
        private void DataDispatcher()
        {
            if (!buffer.HaveData())
                return;

            // The newest item is read before Dequeue. If the buffer held several items, latest
            // receivers get the newest and append receivers get the oldest.
            DataType dataLatest = buffer.GetLatest();
            // Each call removes only one item, so items left in the buffer are dispatched one per
            // later call.
            DataType dataAppend = buffer.Dequeue();
            
            for (int i = 0; i < synchronousReceivers.Count; ++i) {
                // Disposed receivers are skipped but stay in the list until they are unregistered.
                if (!synchronousReceivers[i].IsDisposed) {
                    synchronousReceivers[i].Enqueue(dataAppend);
                    synchronousReceivers[i].Start();
                }
            }
            for (int i = 0; i < latestReceivers.Count; ++i) {
                if (!latestReceivers[i].IsDisposed) {
                    latestReceivers[i].Update(dataLatest);
                    latestReceivers[i].Start();
                }
            }
            for (int i = 0; i < appendReceivers.Count; ++i) {
                if (!appendReceivers[i].IsDisposed) {
                    appendReceivers[i].Enqueue(dataAppend);
                    appendReceivers[i].Start();
                }
            }
        }

        /// <summary>
        /// register a synchronous receiver
        /// </summary>
        /// <param name="receiver">data engine</param>
        public void RegisterSynchronousReceiver(SynchronousReceiver<DataType>.DataProcessor receiver)
        {
            // The same handler registered twice creates two receivers, and it will be called twice
            // for each item.
            synchronousReceivers.Add(new SynchronousReceiver<DataType>(receiver, Delay));
        }

        /// <summary>
        /// unregister a synchronous receiver
        /// </summary>
        /// <param name="receiver">data engine</param>
        public void UnregisterSynchronousReceiver(SynchronousReceiver<DataType>.DataProcessor receiver)
        {
            for (int i = 0; i < synchronousReceivers.Count; ++i){
                // This compares a receiver object with a delegate. It matches only if the
                // receiver's Equals override handles delegates. When a match is found, only the
                // first one is removed.
                if (synchronousReceivers[i].Equals(receiver)) {
                    synchronousReceivers[i].ClearQueue();
                    synchronousReceivers[i].Dispose();
                    synchronousReceivers.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// register a latest receiver 
        /// </summary>
        /// <param name="receiver">data engine</param>
        public void RegisterLatestReceiver(LatestReceiver<DataType>.DataProcessor receiver)
        {
            latestReceivers.Add(new LatestReceiver<DataType>(receiver, Delay));
        }

        /// <summary>
        /// unregister a latest receiver 
        /// </summary>
        /// <param name="receiver">data engine</param>
        public void UnregisterLatestReceiver(LatestReceiver<DataType>.DataProcessor receiver)
        {
            for (int i = 0; i < latestReceivers.Count; ++i) {
                if (latestReceivers[i].Equals(receiver)) {
                    latestReceivers[i].ClearBuffer();
                    latestReceivers[i].Dispose();
                    latestReceivers.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// register an append receiver
        /// </summary>
        /// <param name="appendReceiver">data engine</param>
        public void RegisterAppendReceiver(AppendReceiver<DataType> appendReceiver)
        {
            // The proxy's Delay overwrites whatever Delay the receiver already had.
            appendReceiver.Delay = Delay;
            appendReceivers.Add(appendReceiver);
        }

        /// <summary>
        /// unregister an append receiver
        /// </summary>
        /// <param name="receiver">data engine</param>
        public void UnregisterAppendReceiver(AppendReceiver<DataType>.DataProcessor receiver)
        {
            for (int i = 0; i < appendReceivers.Count; ++i) {
                if (appendReceivers[i].Equals(receiver)) {
                    appendReceivers[i].Clear();
                    appendReceivers[i].Dispose();
                    appendReceivers.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// a fake event to register synchronous receiver
        /// </summary>
        [Serializable()]
        public class FakeSynchronousEvent
        {
            private DataProxy<DataType> _dp;

            /// <summary>
            /// synchronous receiver constructor
            /// </summary>
            /// <param name="dp">bind data instance</param>
            public FakeSynchronousEvent(DataProxy<DataType> dp)
            {
                this._dp = dp;
            }

            /// <summary>
            /// operator to connect/register a new receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor providers</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeSynchronousEvent operator+(FakeSynchronousEvent fk, SynchronousReceiver<DataType>.DataProcessor receiver)
            {
                fk._dp.RegisterSynchronousReceiver(receiver);
                return fk;
            }

            /// <summary>
            /// operator to disconnect/unregister a receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor provider</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeSynchronousEvent operator-(FakeSynchronousEvent fk, SynchronousReceiver<DataType>.DataProcessor receiver)
            {
                fk._dp.UnregisterSynchronousReceiver(receiver);
                return fk;
            }
        }

        /// <summary>
        /// fake event for latest receiver
        /// </summary>
        [Serializable()]
        public class FakeLatestEvent
        {
            private DataProxy<DataType> _dp;

            /// <summary>
            /// latest receiver constructed
            /// </summary>
            /// <param name="dp">bind data instance</param>
            public FakeLatestEvent(DataProxy<DataType> dp)
            {
                this._dp = dp;
            }

            /// <summary>
            /// operator to connect/register a new receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor providers</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeLatestEvent operator+(FakeLatestEvent fk, LatestReceiver<DataType>.DataProcessor receiver)
            {
                fk._dp.RegisterLatestReceiver(receiver);
                return fk;
            }

            /// <summary>
            /// operator to disconnect/unregister a receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor provider</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeLatestEvent operator-(FakeLatestEvent fk, LatestReceiver<DataType>.DataProcessor receiver)
            {
                fk._dp.UnregisterLatestReceiver(receiver);
                return fk;
            }

        }

        /// <summary>
        /// fake event for append receiver
        /// </summary>
        [Serializable()]
        public class FakeAppendEvent
        {
            private DataProxy<DataType> _dp;

            /// <summary>
            /// append receiver constrcutor
            /// </summary>
            /// <param name="dp">bind data instance</param>
            public FakeAppendEvent(DataProxy<DataType> dp)
            {
                this._dp = dp;
            }

            /// <summary>
            /// operator to connect/register a new receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor providers</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeAppendEvent operator+(FakeAppendEvent fk, AppendReceiver<DataType> receiver)
            {
                fk._dp.RegisterAppendReceiver(receiver);
                return fk;
            }

            /// <summary>
            /// operator to disconnect/unregister a receiver
            /// </summary>
            /// <param name="fk">fake synchronous</param>
            /// <param name="receiver">data processor provider</param>
            /// <returns>fake synchronous instance</returns>
            public static FakeAppendEvent operator-(FakeAppendEvent fk, AppendReceiver<DataType>.DataProcessor receiver)
            {
                fk._dp.UnregisterAppendReceiver(receiver);
                return fk;
            }
        }

        /// <summary>
        /// data buffer
        /// </summary>
        [NonSerialized()]
        private DataBuffer<DataType> buffer;

        /// <summary>
        /// synchronous receivers
        /// </summary>
        [NonSerialized()]
        private List<SynchronousReceiver<DataType>> synchronousReceivers;

        /// <summary>
        /// latest receiers
        /// </summary>
        [NonSerialized()]
        private List<LatestReceiver<DataType>> latestReceivers;

        /// <summary>
        /// append receivers
        /// </summary>
        [NonSerialized()]
        private List<AppendReceiver<DataType>> appendReceivers;

        /// <summary>
        /// name of the instancer
        /// </summary>
        [NonSerialized()]
        private string instancer;
        
        /// <summary>
        /// Public setters: assigning null makes += and -= throw NullReferenceException.
        /// </summary>
        public FakeSynchronousEvent SynchronousEvent { get; set; }

        public FakeLatestEvent LatestEvent { get; set; }

        public FakeAppendEvent AppendEvent { get; set; }

        public int Delay { get; set; }

        public QueueBehavior Behavior { get; private set; }
    }
}
