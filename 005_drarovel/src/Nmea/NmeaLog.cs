using System;
using System.Collections.Generic;
using System.Linq;

using drarovel.Gnss;

using drarovel.Utils;

using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;

namespace drarovel.Nmea
{
    /// <summary>
    /// Sequences are kept in the order they were started; the log always holds at least one
    /// sequence because the constructor opens one.
    /// </summary>
    public class NmeaLog : IEnumerable<Sequence> {
        public ulong CountMessages { get; private set; }

        private readonly List<Sequence> _Log;
        private readonly Dictionary<ESentenceID, uint> _MessageIdCount;

		private GnssDate _Date;
		private GnssTimestamp _Timestamp;

		/// <summary>
		/// Starts as the current UTC time, so EndTime returns the construction moment when no
		/// sequence carries both a date and a timestamp.
		/// </summary>
		private DateTime _EndTime = DateTime.UtcNow;
		private bool _StartTimeInitialized;
		private DateTime _StartTime;
		private bool _EndTimeInitialized;

        private TimeDateFixAnalyser _tdf;
        public TimeDateFixAnalyser TDF { get {
                if (_tdf != null)
                {
                    return _tdf;
                }
                // Created on first access and then reused, so the analyser is built over whatever
                // the log holds at that point.
                return _tdf = new TimeDateFixAnalyser(this);
            } }

        private Sensors _sensors;
        public Sensors SENSORS
        {
            get
            {
                if (_sensors != null)
                {
                    return _sensors;
                }
                // Created on first access and then reused, like TDF.
                return _sensors = new Sensors(this);
            }
        }

        /// <summary>
        /// Current number of available Sequences
        /// </summary>
        public int CountSequence { get { return _Log.Count; } }

		/// <summary>
		/// Returns the first valid date record available in the NmeaLog
		/// </summary>
		public GnssDate Date
		{
			get
			{
				// The first non-null date found is cached and never searched again, so sequences
				// added later cannot change it; a null result is searched again on the next call.
				if (_Date == null)
				{
					for (int i = 0; i < _Log.Count && _Date == null; ++i)
					{
						Sequence sequence = _Log[i];
						if (sequence.Date != null)
						{
							_Date = sequence.Date;
						}
					}
				}
				return _Date;
			}
		}

		/// <summary>
		/// Returns the first valid timestamp record available in the NmeaLog
		/// </summary>
		public GnssTimestamp Timestamp
		{
			get
			{
				// Cached like Date: once found, later sequences are not consulted.
				if (_Timestamp == null)
				{
					for (int i = 0; i < _Log.Count && _Timestamp == null; ++i)
					{
						Sequence sequence = _Log[i];
						if (sequence.Timestamp != null)
						{
							_Timestamp = sequence.Timestamp;
						}
					}
				}
				return _Timestamp;
			}
		}

		/// <summary>
		/// Returns first valid StartTime from available records
		/// </summary>
		public DateTime StartTime
		{
			get
			{
				// Only a sequence with both date and timestamp counts; once set, the value stays
				// cached even if earlier data is added later. With no such sequence this returns
				// default(DateTime).
				if (!_StartTimeInitialized)
				{
					for (int i = 0; i < _Log.Count && !_StartTimeInitialized; ++i)
					{
						Sequence sequence = _Log[i];

						if (sequence.Timestamp != null && sequence.Date != null)
						{
							_StartTimeInitialized = true;
							_StartTime = new DateTime(sequence.Date.Year, sequence.Date.Month, sequence.Date.Day, sequence.Timestamp.Hour, sequence.Timestamp.Minute, sequence.Timestamp.Second, sequence.Timestamp.Millisecond, DateTimeKind.Utc);
						}
					}
				}
				return _StartTime;
			}
		}

		/// <summary>
		/// Returns last valid EndTime from available records
		/// </summary>
		public DateTime EndTime
		{
			get
			{
				if (!_EndTimeInitialized)
				{
					// Scans backwards so the last sequence with both a date and a timestamp wins,
					// then caches that value.
					for (int i = _Log.Count - 1; i > -1 && !_EndTimeInitialized; --i)
					{
						Sequence sequence = _Log[i];

						if (sequence.Timestamp != null && sequence.Date != null)
						{
							_EndTimeInitialized = true;
							_EndTime = new DateTime(sequence.Date.Year, sequence.Date.Month, sequence.Date.Day, sequence.Timestamp.Hour, sequence.Timestamp.Minute, sequence.Timestamp.Second, sequence.Timestamp.Millisecond, DateTimeKind.Utc);
						}
					}
				}
				return _EndTime;
			}
		}

		/// <summary>
		/// Returns current sequence, which is the last recognized
		/// </summary>
		public Sequence CurrentSequence { get; private set; }

		public NmeaLog() {
			_Log = new List<Sequence>();
			_MessageIdCount = new Dictionary<ESentenceID, uint>();
            CountMessages = 0;
			// Opening a sequence here lets Add be called right away without a null
			// CurrentSequence.
			NewSequence();
		}

		/// <summary>
		/// Indicates if the NmeaLog contains any message of specified type
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns>True if the NmeaLog contains any message of specified type</returns>
		public bool ContainsMessageID(ESentenceID messageId) {
			return CountMessageID(messageId) > 0;
		}

		/// <summary>
		/// Gives the number of messages for given type
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns>Message count for current type</returns>
		public uint CountMessageID(ESentenceID messageId) {
			// A type never added reports 0 instead of throwing.
			if (_MessageIdCount.ContainsKey(messageId)) {
				return _MessageIdCount[messageId];
			}
			return 0;
		}

		/// <summary>
		/// Call this method to start a new sequence
		/// </summary>
		public void NewSequence() {
			// The new sequence becomes the target of every later Add; earlier sequences are not
			// closed or checked.
			CurrentSequence = new Sequence();
			_Log.Add(CurrentSequence);
		}

		/// <summary>
		/// Add a message in the NmeaLog
		/// </summary>
		/// <param name="msg"></param>
		public void Add(IMessage msg) {
			// The per-type count and CountMessages are updated before the message reaches the
			// sequence; a throw from Sequence.Add, such as on a null message, comes after
			// msg.SentenceId is read, so a null message throws here first.
			if (!_MessageIdCount.ContainsKey(msg.SentenceId)) {
				_MessageIdCount.Add(msg.SentenceId, 1);
			}
			else {
				_MessageIdCount[msg.SentenceId] += 1;
			}
			CurrentSequence.Add(msg);
			CountMessages += 1;
		}

		/// <summary>
		/// Enumerator for every record in the NmeaLog 
		/// </summary>
		/// <returns>A (System.Collections.Generic.IEnumerator<Sequence>)</returns>
		public IEnumerator<Sequence> GetEnumerator() {
			return _Log.GetEnumerator();
		}

		/// <summary>
		/// Access to sequences through their index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Sequence this[int index] { get { return _Log[index]; } }

		/// <summary>
		/// Enumerator for every record in the NmeaLog
		/// </summary>
		/// <returns>A (System.Collections.IEnumerator)</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return _Log.GetEnumerator();
		}
	}
}
