/*
 * Keeps per-device metadata for a GNSS receiver station. MD_Product keeps the latest event
 * arguments for each request type, buffers NMEA messages, counts RTCM messages per message number
 * and numbers upload sequences. It raises its product event when new data lands, and listeners
 * pull the data back through GetData, GetAllNMEAmsg, GetSequence or GetRtcmMsg. VersionUpdate
 * feeds it a TeseoInfo, which turns version strings into a dictionary keyed by product name and
 * derives the chip family from the keys present. MetaData builds one MD_Product, MD_Debug, MD_GNSS
 * and MD_DR for a device name and re-raises their events as its own, and Teseo3 is an ST_Product
 * reporting a product ID fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;



namespace GNSSStationCore
{
    /// <summary>
    /// Every setter here raises CALL_METADATA_EVT_PRODUCT with the device name and request type, so
    /// listeners learn what changed and then read it back by type.
    /// </summary>
    public class MD_Product : IMD_Product
    {
        #region Enums
        /// <summary>
        /// Selects which stored result InsertData writes and GetData returns; NMEA_STREAM and
        /// RTCM_MSG are only used as event types, and SEQUENCE is only readable through GetData.
        /// </summary>
        public enum REQUEST_TYPE
        {
            LOAD_EPH,               // Ephemeris
            LOAD_ALM,               // Almanach
            INIT_TIME,              // Init time
            SAT_SEED,               // Sat Seed
            SAT_SEEDV8,             // Sat Seed V8
            PASSWORD_STAPGS,        // Password CYRIVEL
            PASSWORD_STAPGSV8,      // Password CYRIVEL V8
            CDBID,                  // CDBID
            SWVERSION,              // SW Version
            SAVEPAR,
            SETPAR,
            SWCONFIGBLOCK,          // SW configBlock
            NMEA_STREAM,            // NMEA_STREAM
            SEQUENCE,               // Data for new uploaed pseq
            RTCM_MSG                // RTCM Message
        }
        #endregion


        /// <summary>
        /// Null until the first VersionUpdate, so Clear and TryGetVersion go through the
        /// null-conditional operator and TryGetVersion yields null before then.
        /// </summary>
        private TeseoInfo DeviceInfo;


        #region Object to store a request results
        /// <summary>
        /// One slot per request type, each holding only the latest arguments, so a new result of
        /// the same type replaces the old one.
        /// </summary>
        LoadEphemEventArgs REQ_EPH;                             // Ephemeris
        LoadAlmanacEventArgs REQ_ALMANACH;                      // Almanach
        InitTimeEventArgs REQ_INITIM;
        CYRIVEL_SatSeedEventArgs REQ_CYRIVEL;
        CYRIVEL_SatSeedEventArgs REQ_STAGPSV8;
        CYRIVEL_RcvPasswordGenEventArgs REQ_AGPS_PASSWD;
        CYRIVEL_RcvPasswordGen8EventArgs REQ_AGPS_PASSWDV8;
        DeviceEventArgs REQ_SWVERSION;
        DeviceEventArgs CDBID;
        DeviceEventArgs SAVEPAR;
        DeviceEventArgs SETPAR;
        DeviceEventArgs SWCONFIGBLOCK;
        #endregion

        string DeviceName { get; set; }

        bool RTCTime { get; set; }
        DateTime RtcTime { get; set; }

        /// <summary>
        /// Buffer of NMEA messages waiting to be drained by GetAllNMEAmsg; guarded by LockTMSGNMEA.
        /// </summary>
        List<TMessage> MessageStack { get; set; }
        /// <summary>
        /// When an add brings the count to exactly this value the whole buffer is emptied, so
        /// between drains it holds at most 999 messages.
        /// </summary>
        int MessageStackMax = 1000;

        /// <summary>
        /// Guards MessageStack in AddNmeaMsg, GetAllNMEAmsg and EmptyDataBase.
        /// </summary>
        private object LockTMSGNMEA = new object();
        /// <summary>
        /// Serializes InsertData so two results are never stored at once; GetData reads without it.
        /// </summary>
        private object LockInsertData = new object();

        /// <summary>
        /// The data bases of the device's NMEA decoders, emptied by EmptyDataBase.
        /// </summary>
        private List<TDataBaseBinary> DataBases = new List<TDataBaseBinary>();

        /// <summary>
        /// One upload sequence: the computer's time when it was recorded, the time passed in by the
        /// caller, and a running index.
        /// </summary>
        public class Sequence
        {
            public DateTime DT_Computer { get; set; }
            public DateTime DT_Feeder { get; set; }
            public ulong SequenceIdx { get; set; }

            public Sequence(DateTime dt_local, DateTime dt_feeder, ulong SeqIdx)
            {
                DT_Computer = dt_local;
                DT_Feeder = dt_feeder;
                SequenceIdx = SeqIdx;
            }
        }
        /// <summary>
        /// Latest sequence only; null until the first AddSequence and again after EmptyDataBase.
        /// </summary>
        private Sequence SequenceIdx;

        /// <summary>
        /// Per-message-number RTCM tally: a counter plus the times of the last two changes of that
        /// counter.
        /// </summary>
        public class RTCMStatistics
        {
            /// <summary>
            /// The message number this tally belongs to, as passed by AddRtcmMsg.
            /// </summary>
            public int DFD { get; private set; }

            public DateTime TimeStamp { get; private set; }
            public DateTime PreviousTimeStamp { get; private set; }


            /// <summary>
            /// Starts at 0 and either counts arrivals itself or mirrors a counter supplied with the
            /// message, depending on how Update is called.
            /// </summary>
            public ulong FreeCounter { get; private set; }

            public RTCMStatistics(int dfd)
            {
                DFD = dfd;

                TimeStamp = DateTime.Now;
                FreeCounter = 0;
            }

            /// <summary>
            /// A counter of -1 means the caller has no counter of its own, so the tally increments
            /// FreeCounter and stamps the time on every call.
            /// </summary>
            public void Update(int counter)
            {
                if (counter == -1)
                {
                    FreeCounter++;

                    PreviousTimeStamp = TimeStamp;
                    TimeStamp = DateTime.Now;
                }
                else
                {
                    // With a supplied counter, timestamps only move when the value changes: stored
                    // 5, Update(5) leaves both times as they are, Update(6) moves TimeStamp into
                    // PreviousTimeStamp, stamps now and stores 6.
                    if (counter != (long)FreeCounter)
                    {
                        PreviousTimeStamp = TimeStamp;
                        TimeStamp = DateTime.Now;
                    }

                    // A negative counter other than -1 would wrap to a large ulong here.
                    FreeCounter = (ulong)counter;
                }
            }
        }
        /// <summary>
        /// Keyed by RTCM message number; filled by AddRtcmMsg and cleared by EmptyDataBase.
        /// </summary>
        public Dictionary<int, RTCMStatistics> DRTCMStatistics = new Dictionary<int, RTCMStatistics>();

        static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.DATABASE, (int)ApplicationSystem.ID.MD_PRODUCT, Vortex.Collect);

        public delegate void INTERNAL_METADATA_EVT_PRODUCT(object sender, MD_EVT_Product evt);
        /// <summary>
        /// Initialised with an empty delegate so it can be invoked without a null check even when
        /// nobody has subscribed.
        /// </summary>
        public event INTERNAL_METADATA_EVT_PRODUCT CALL_METADATA_EVT_PRODUCT = delegate { };

        /// <summary>
        /// Message number whose arrival raises the RTCM_MSG event; 0 until AddSequenceTrigger sets
        /// it.
        /// </summary>
        int SeqTrigger;

        public MD_Product(string devicename)
        {
            DeviceName = devicename;
            MessageStack = new List<TMessage>();
        }

        /// <summary>
        /// The first call builds the TeseoInfo, which also picks the product from the version keys;
        /// later calls only refresh its version dictionary, so the product chosen first is kept.
        /// </summary>
        public virtual void VersionUpdate(string[] raw)
        {
            if (DeviceInfo == null)
            {
                DeviceInfo = new TeseoInfo(raw);
            }
            else
            {
                DeviceInfo.UpdateFromRaw(raw);
            }
        }

        /// <summary>
        /// Empties the version dictionary but keeps the TeseoInfo and its product.
        /// </summary>
        public virtual void Clear()
        {
            DeviceInfo?.Clear();
        }

        public virtual Tools.VersionNumber TryGetVersion(string product)
        {
            return DeviceInfo?.TryGetVersion(product);
        }

        /// <summary>
        /// Reads the RTC time from the device's trigger; the default DateTime, including when there
        /// is no trigger, means no RTC time, and then dt is left untouched and false is returned.
        /// </summary>
        public virtual bool IsRTCTime(ref DateTime dt)
        {
            RtcTime = GSM.GetTrigger(DeviceName)?.RTCTime ?? new DateTime();
            RTCTime = RtcTime != new DateTime();
            if (RTCTime)
            {            
                dt = RtcTime;
            }

            return RTCTime;
        }

        /// <summary>
        /// Drains the buffer: returns everything collected since the last call and leaves it empty.
        /// </summary>
        public virtual List<TMessage> GetAllNMEAmsg()
        {
            List<TMessage> result = new List<TMessage>();

            lock (LockTMSGNMEA)
            {
                // Copy and clear happen under one lock so a message added concurrently lands
                // either in this result or in the next one, never lost between them.
                result = MessageStack.Select(tmsg => tmsg).ToList();
                MessageStack.Clear();
            }

            return result;
        }

        /// <summary>
        /// The event is raised after the lock is released, so handlers may call GetAllNMEAmsg
        /// without waiting on this thread.
        /// </summary>
        public virtual void AddNmeaMsg(TMessage tmsg)
        {
            lock (LockTMSGNMEA)
            {
                MessageStack.Add(tmsg);

                if (MessageStack.Count() == MessageStackMax)
                {
                    MessageStack.Clear();
                }
            }
            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.NMEA_STREAM));
        }

        public void RegisterDataBase(TDataBaseBinary db)
        {
            DataBases.Add(db);
        }

        /// <summary>
        /// Returns false and logs if any data base throws; the data bases after it and the local
        /// state are then left as they were.
        /// </summary>
        public bool EmptyDataBase()
        {
            try
            {
                // the records of the data bases and their files start again, and so do the
                // messages, sequences and RTCM counts kept here for the views
                foreach (TDataBaseBinary db in DataBases)
                    db.EmptyDatabase();
                lock (LockTMSGNMEA)
                {
                    MessageStack.Clear();
                }
                SequenceIdx = null;
                DRTCMStatistics.Clear();
                return true;
            }
            catch (Exception e)
            {
                log.SetError(e);
                return false;
            }
        }

        /// <summary>
        /// Stores the arguments in the slot for the type and raises the matching product event; the
        /// cast throws if evt is not the type that slot holds.
        /// </summary>
        public void InsertData(REQUEST_TYPE type, EventArgs evt)
        {
            // Handlers run while this lock is held, so a slow handler delays other InsertData
            // calls; re-entry from the same thread is allowed by Monitor.
            lock (LockInsertData)
            {
                log.SetInfo("Data event {0} : {1}", DeviceName, type.ToString());
                // NMEA_STREAM, SEQUENCE and RTCM_MSG have no case here, so for them nothing is
                // stored and no event is raised.
                switch (type)
                {

                    case REQUEST_TYPE.CDBID:
                        {
                            CDBID = (DeviceEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.CDBID));
                            break;
                        }
                    case REQUEST_TYPE.INIT_TIME:
                        {
                            REQ_INITIM = (InitTimeEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.INIT_TIME));
                            break;
                        }
                    case REQUEST_TYPE.LOAD_ALM:
                        {
                            REQ_ALMANACH = (LoadAlmanacEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.LOAD_ALM));
                            break;
                        }
                    case REQUEST_TYPE.LOAD_EPH:
                        {
                            REQ_EPH = (LoadEphemEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.LOAD_EPH));
                            break;
                        }
                    case REQUEST_TYPE.PASSWORD_STAPGS:
                        {
                            REQ_AGPS_PASSWD = (CYRIVEL_RcvPasswordGenEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.PASSWORD_STAPGS));
                            break;
                        }
                    case REQUEST_TYPE.PASSWORD_STAPGSV8:
                        {
                            REQ_AGPS_PASSWDV8 = (CYRIVEL_RcvPasswordGen8EventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.PASSWORD_STAPGSV8));
                            break;
                        }
                    case REQUEST_TYPE.SAT_SEED:
                        {
                            REQ_CYRIVEL = (CYRIVEL_SatSeedEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SAT_SEED));
                            break;
                        }
                    case REQUEST_TYPE.SAT_SEEDV8:
                        {
                            REQ_STAGPSV8 = (CYRIVEL_SatSeedEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SAT_SEEDV8));
                            break;
                        }
                    case REQUEST_TYPE.SWVERSION:
                        {
                            REQ_SWVERSION = (DeviceEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SWVERSION));
                            break;
                        }
                    case REQUEST_TYPE.SAVEPAR:
                        {
                            SAVEPAR = (DeviceEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SAVEPAR));
                            break;
                        }
                    case REQUEST_TYPE.SETPAR:
                        {
                            SETPAR = (DeviceEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SETPAR));
                            break;
                        }
                    case REQUEST_TYPE.SWCONFIGBLOCK:
                        {
                            SWCONFIGBLOCK = (DeviceEventArgs)evt;
                            CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.SWCONFIGBLOCK));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns the latest stored result for the type, or null if none has arrived yet; callers
        /// cast it to the type InsertData stored.
        /// </summary>
        public object GetData(REQUEST_TYPE type)
        {
            switch (type)
            {
                case REQUEST_TYPE.CDBID:
                    {
                        return CDBID;
                    }
                case REQUEST_TYPE.INIT_TIME:
                    {
                        return REQ_INITIM;
                    }
                case REQUEST_TYPE.LOAD_ALM:
                    {
                        return REQ_ALMANACH;
                    }
                case REQUEST_TYPE.LOAD_EPH:
                    {
                        return REQ_EPH;
                    }
                case REQUEST_TYPE.PASSWORD_STAPGS:
                    {
                        return REQ_AGPS_PASSWD;
                    }
                case REQUEST_TYPE.PASSWORD_STAPGSV8:
                    {
                        return REQ_AGPS_PASSWDV8;
                    }
                case REQUEST_TYPE.SAT_SEED:
                    {
                        return REQ_CYRIVEL;
                    }
                case REQUEST_TYPE.SAT_SEEDV8:
                    {
                        return REQ_STAGPSV8;
                    }
                case REQUEST_TYPE.SWVERSION:
                    {
                        return REQ_SWVERSION;
                    }
                case REQUEST_TYPE.SAVEPAR:
                    {
                        return SAVEPAR;
                    }
                case REQUEST_TYPE.SETPAR:
                    {
                        return SETPAR;
                    }
                case REQUEST_TYPE.SWCONFIGBLOCK:
                    {
                        return SWCONFIGBLOCK;
                    }
                // Returns the Sequence object itself, so the caller sees the same instance until
                // the next AddSequence replaces it.
                case REQUEST_TYPE.SEQUENCE:
                    {
                        return SequenceIdx;
                    }
            }
            // Reached for NMEA_STREAM and RTCM_MSG, which have their own getters.
            return null;
        }

        /// <summary>
        /// Numbers sequences from 0: the first call after construction or EmptyDataBase gets index
        /// 0, later ones 1, 2 and so on; DT_Computer is now and DT_Feeder is dt_local.
        /// </summary>
        public void AddSequence(DateTime dt_local, ulong LocalSequenceIndex)
        {
            if (SequenceIdx != null)
            {
                SequenceIdx = new Sequence(DateTime.Now, dt_local, SequenceIdx.SequenceIdx + (ulong)(1));
            }
            else
            {
                SequenceIdx = new Sequence(DateTime.Now, dt_local, 0);
            }
        }
        
        /// <summary>
        /// Gives back the current Sequence by reference and true, or leaves Seq unchanged and
        /// returns false when none exists.
        /// </summary>
        public bool GetSequence(ref Sequence Seq)
        {
            if (SequenceIdx == null)
            {
                return false;
            }
            else
            {
                Seq = SequenceIdx;
                return true;
            }
        }

        /// <summary>
        /// cnt defaults to -1, which makes the tally count arrivals itself instead of mirroring a
        /// supplied counter.
        /// </summary>
        public void AddRtcmMsg(int msg, int cnt = -1)
        {
            if (DRTCMStatistics.ContainsKey(msg))
            {
                DRTCMStatistics[msg].Update(cnt);
            }
            else
            {
                // The first message of a number only creates its tally, with FreeCounter 0 and
                // TimeStamp now; its cnt is not applied until the second arrival.
                DRTCMStatistics.Add(msg, new RTCMStatistics(msg));
            }

            // The event fires only for the configured trigger number; other message numbers update
            // their tallies silently.
            if (msg == SeqTrigger)
            {
                CALL_METADATA_EVT_PRODUCT(this, new MD_EVT_Product(DeviceName, REQUEST_TYPE.RTCM_MSG));
            }
        }
  
        /// <summary>
        /// Copies the dictionary but not the tallies, so later Update calls show through in the
        /// returned entries.
        /// </summary>
        public Dictionary<int, RTCMStatistics> GetRtcmMsg()
        {
            Dictionary<int, RTCMStatistics> result = new Dictionary<int, RTCMStatistics>();

            foreach (int key in DRTCMStatistics.Keys)
            {
                result.Add(key, DRTCMStatistics[key]);
            }

            return result;
        }

        /// <summary>
        /// Selects which RTCM message number raises RTCM_MSG in AddRtcmMsg.
        /// </summary>
        public void AddSequenceTrigger(int seqtrigger)
        {
            SeqTrigger = seqtrigger;
        }
    }


    /// <summary>
    /// Owns the four per-device metadata stores and funnels their events through its own events,
    /// with itself as sender.
    /// </summary>
    public class MetaData : IMetaData
    {

        #region Event argument handlers

        public delegate void METADATA_EVT_PRODUCT(
          object sender,
          MD_EVT_Product evt);

        public delegate void METADATA_EVT_GNSS(
          object sender,
          MD_EVT_GNSS evt);

        public delegate void METADATA_EVT_DR(
          object sender,
          MD_EVT_DR evt);

        public delegate void METADATA_EVT_DEBUG(
          object sender,
          MD_EVT_Debug evt);

        #endregion//event args

        #region Events

        /// <summary>
        /// All four events start with an empty delegate so the relay handlers can invoke them
        /// without a null check.
        /// </summary>
        public event METADATA_EVT_DEBUG CALL_METADATA_EVT_DEBUG = delegate { };
        public event METADATA_EVT_PRODUCT CALL_METADATA_EVT_PRODUCT = delegate { };
        public event METADATA_EVT_GNSS CALL_METADATA_EVT_GNSS = delegate { };
        public event METADATA_EVT_DR CALL_METADATA_EVT_DR = delegate { };

        #endregion

        public string DeviceName { get; private set; }

        public MD_Product MD_product { get; private set; }
        public MD_Debug MD_debug { get; private set; }
        public MD_GNSS MD_gnss { get; private set; }
        public MD_DR MD_dr { get; private set; }



        /// <summary>
        /// Both slots stay null until set; CreateNewSequence only rotates them when CurrentSequence
        /// is already set.
        /// </summary>
        private Sequence CurrentSequence;
        private Sequence PreviousSequence;
        /// <summary>
        /// Holds a tag and a creation time; the IMD_Product argument is accepted but not stored, so
        /// Iproduct, IDr and IGnss stay null.
        /// </summary>
        private class Sequence
        {
            public string Tag { get; private set; }
            public DateTime Dt { get; private set; }
            public IMD_Product Iproduct { get; private set; }
            public IMD_DR IDr { get; private set; }
            public IMD_GNSS IGnss { get; private set; }
            public Sequence(string tag, DateTime dt, IMD_Product Ip = null)
            {
                Tag = tag;
                Dt = dt;
            }
        }

        /// <summary>
        /// Subscribes to each store right after creating it, so events raised later by the stores
        /// reach this object's subscribers.
        /// </summary>
        public MetaData(string devicename)
        {

            DeviceName = devicename;

            MD_product = new MD_Product(DeviceName);
            MD_debug = new MD_Debug(DeviceName);
            MD_gnss = new MD_GNSS(DeviceName);
            MD_dr = new MD_DR(DeviceName);


            MD_debug.CALL_METADATA_EVT_DEBUG += MD_debug_CALL_METADATA_EVT_DEBUG;
            MD_dr.CALL_METADATA_EVT_DR += MD_dr_CALL_METADATA_EVT_DR;
            MD_gnss.CALL_METADATA_EVT_GNSS += MD_gnss_CALL_METADATA_EVT_GNSS;
            MD_product.CALL_METADATA_EVT_PRODUCT += MD_product_CALL_METADATA_EVT_PRODUCT;

        }

        /// <summary>
        /// Each relay replaces the sender with this MetaData, so subscribers see the aggregate, not
        /// the inner store; the event argument passes through unchanged.
        /// </summary>
        private void MD_product_CALL_METADATA_EVT_PRODUCT(object sender, MD_EVT_Product evt)
        {
            CALL_METADATA_EVT_PRODUCT(this, evt);
        }

        private void MD_gnss_CALL_METADATA_EVT_GNSS(object sender, MD_EVT_GNSS evt)
        {
            CALL_METADATA_EVT_GNSS(this, evt);
        }

        private void MD_dr_CALL_METADATA_EVT_DR(object sender, MD_EVT_DR evt)
        {
            CALL_METADATA_EVT_DR(this, evt);
        }

        private void MD_debug_CALL_METADATA_EVT_DEBUG(object sender, MD_EVT_Debug evt)
        {
            CALL_METADATA_EVT_DEBUG(this, evt);
        }


        /// <summary>
        /// Moves the current sequence to PreviousSequence and starts a new one stamped now with the
        /// given tag, only when a current sequence exists.
        /// </summary>
        public void CreateNewSequence(string Tag = "")
        {
            if (CurrentSequence != null)
            {
                PreviousSequence = CurrentSequence;
                CurrentSequence = new Sequence(Tag, DateTime.Now, MD_product);
            }
        }

        /// <summary>
        /// Only the product store is emptied here; the GNSS, debug and DR stores are not touched.
        /// </summary>
        public bool EmptyDataBase()
        {
            return MD_product.EmptyDataBase();
        }

        public IMD_GNSS GetGNSS()
        {
            return MD_gnss;
        }

        public IMD_Debug GetDebug()
        {
            return MD_debug;
        }
        public IMD_Product GetProduct()
        {
            return MD_product;
        }
        public IMD_DR GetDR()
        {
            return MD_dr;
        }
    }
}
namespace GNSSStationCore
{
    /// <summary>
    /// Describes one receiver: the product model, a binary image version, and a dictionary of
    /// component versions keyed by their product names.
    /// </summary>
    [Serializable]
    public class TeseoInfo
    {
        /// <summary>
        /// Left out of serialization, so a deserialized instance may hold null here; TryGetVersion
        /// checks for that.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, VersionNumber> Versions;
        /// <summary>
        /// GENERIC means not yet decided; SetProduct only writes while it is GENERIC.
        /// </summary>
        ST_Product.product Product;

        private VersionNumber BinaryImageVersion;
        public TeseoInfo()
        {
            Versions = new Dictionary<string, VersionNumber>();
        }

        /// <summary>
        /// Sets the product and image version directly without parsing any version strings.
        /// </summary>
        public TeseoInfo(ST_Product.product product, 
                               VersionNumber binaryImageVersion)
        {
            Product = product;
            BinaryImageVersion = binaryImageVersion;
            Versions = new Dictionary<string, VersionNumber>();
        }

        /// <summary>
        /// Starts as GENERIC with an empty image version, parses the strings, then picks the
        /// product from the keys found.
        /// </summary>
        public TeseoInfo(string[] raw)
        {
            Product = ST_Product.product.GENERIC;
            BinaryImageVersion = new VersionNumber();

            Versions = new Dictionary<string, VersionNumber>();
            UpdateFromRaw(raw);

            // The order matters: STA8088 wins outright, and LIV3F is tested before STA8089 and
            // STA8090 because it needs one of those keys plus an SWCFG starting with SWCFG_82;
            // with keys STA8090 and such an SWCFG the product becomes TESEO3_LIV, not
            // TESEO3_STA8090.
            if (IsSTA8088)
            {
                Product = ST_Product.product.TESEO2_STA8088;
            }
            else if (IsLIV3F)
            {
                Product = ST_Product.product.TESEO3_LIV;
            }
            else if (IsSTA8089)
            {
                Product = ST_Product.product.TESEO3_STA8089;
            }
            else if (IsSTA8090)
            {
                Product = ST_Product.product.TESEO3_STA8090;
            }
            else if (IsSTA8100)
            {
                Product = ST_Product.product.TESEO5;
            }
        }

        /// <summary>
        /// Sets the product only if still GENERIC and reports whether it did, so a product already
        /// chosen is never overwritten.
        /// </summary>
        private bool SetProduct(ST_Product.product product)
        {
            if (Product == ST_Product.product.GENERIC)
            {
                Product = product;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from scratch; when two strings give the same product name, the
        /// later one wins.
        /// </summary>
        public void UpdateFromRaw(string[] raw)
        {
            VersionNumber vn = null;
            Versions.Clear();
            for (int i = 0; i < raw.Length; i++)
            {
                vn = new VersionNumber(raw[i]);
                Versions[vn.Product] = vn;
            }
            // A GNSSLIB whose first version number is 9 with no STA8100 entry gets a built STA8100
            // entry, which makes IsSTA8100, IsTeseo5 and Hardware report that chip.
            if (!Versions.ContainsKey("STA8100") && Versions.ContainsKey("GNSSLIB") && Versions["GNSSLIB"].VersionNumbers[0] == 9)
            {
                string raw_HW_5 = "PSTMVER,STA8100_0*00";
                Versions.Add("STA8100", new VersionNumber(raw_HW_5));
            }
        }

        /// <summary>
        /// Adds one version string without clearing others and returns the parsed value even when
        /// an entry for that product already exists, in which case the stored one is kept.
        /// </summary>
        public VersionNumber SetValue(string raw)
        {
            // Same STA8100 rule as in UpdateFromRaw, but checked against the dictionary before
            // this string is added.
            if (!Versions.ContainsKey("STA8100") && Versions.ContainsKey("GNSSLIB") && Versions["GNSSLIB"].VersionNumbers[0] == 9)
            {
                string raw_HW_5 = "PSTMVER,STA8100_0*00";
                Versions.Add("STA8100", new VersionNumber(raw_HW_5));
            }

            if (raw.Contains("BINIMG") && raw.Contains("BINIMG_5_"))
            {
                // Rewrites only a whole string of that shape: PSTMVER,BINIMG_5_12_3_xyz becomes
                // PSTMVER,BINIMG_5.12.3_xyz, with $1=12, $2=3 and $3=xyz; strings that do not
                // match stay as they are.
                raw = System.Text.RegularExpressions.Regex.Replace(raw, @"^PSTMVER,BINIMG_5_(\d+)_(\d+)_(.*)$", "PSTMVER,BINIMG_5.$1.$2_$3");
            }

            VersionNumber vn = new VersionNumber(raw);
            if (!Versions.ContainsKey(vn.Product))
            {
                Versions[vn.Product] = vn;
            }

            return vn;
        }

        /// <summary>
        /// Null or empty names, a null dictionary and unknown names all yield null, so callers only
        /// need one null check.
        /// </summary>
        public VersionNumber TryGetVersion(string product)
        {
            if (product == null || product =="")
            {
                return null;
            }
            else
            {
                if (Versions != null && Versions.ContainsKey(product))
                {
                    return Versions[product];
                }
                else
                {
                    return null;
                }
            }
        }

        public void Clear()
        {
            Versions.Clear();
        }

        public VersionNumber GNSSLIB
        {
            get { return TryGetVersion("GNSSLIB"); }
        }
        public VersionNumber OS20LIB
        {
            get { return TryGetVersion("OS20LIB"); }
        }
        public VersionNumber GPSAPP
        {
            get {return TryGetVersion("GPSAPP"); }
        }
        public VersionNumber WASSLIB
        {
            get { return TryGetVersion("WAASLIB"); }
        }
        public VersionNumber STAGPSLIB
        {
            get { return TryGetVersion("STAGPSLIB"); }
        }  
        public VersionNumber DRLIB
        {
            get { return TryGetVersion("DRLIB"); }
        }
        public VersionNumber BINIMG
        {
            get {return TryGetVersion("BINIMG"); }
        }
        public VersionNumber FreeRTOS
        {
            get { return TryGetVersion("FreeRTOS"); }
        }
        /// <summary>
        /// Checks chips in the order STA8088, STA8089, STA8090, STA8100 and returns the version for
        /// the first family that matches; null when none does or when that family's key is missing.
        /// </summary>
        public VersionNumber Hardware
        {
            get {
                if (IsSTA8088) return TryGetVersion("STA8088");
                if (IsSTA8089) return TryGetVersion("STA8089");
                if (IsSTA8090) return TryGetVersion("STA8090");
                if (IsSTA8100) return TryGetVersion("STA8100");
                return null;
            }
        }
        public Tools.GNSS.NMEAStandard.VERSION nmeastandard { get; set; }
        public VersionNumber SWCFG
        {
            get {
                return TryGetVersion("SWCFG");
            }
        }

        /// <summary>
        /// True either from a version key or from the product set at construction, so it can hold
        /// after Clear empties the dictionary.
        /// </summary>
        public bool IsSTA8088
        {
            get { return Versions.ContainsKey("STA8088") || Product == ST_Product.product.TESEO2_STA8088; }
        }

        public bool IsSTA8089
        {
            get { return Versions.ContainsKey("STA8089") || Product == ST_Product.product.TESEO3_STA8089; }
        }

        public bool IsSTA8090
        {
            get { return Versions.ContainsKey("STA8090") || Product == ST_Product.product.TESEO3_STA8090; }
        }
        public bool IsSTA8100
        {
            get { return Versions.ContainsKey("STA8100") || Product == ST_Product.product.TESEO5; }
        }

        /// <summary>
        /// The SWCFG lookup is guarded by IsSWCFG, so the indexer is only reached when the key
        /// exists.
        /// </summary>
        public bool IsLIV3F
        {
            get { return (IsTeseo3 && IsSWCFG && Versions["SWCFG"].ToString().StartsWith("SWCFG_82")) || Product == ST_Product.product.TESEO3_LIV; }
        }
        public bool IsTeseo2 { get { return IsSTA8088; } }
        public bool IsTeseo3 { get { return IsSTA8089 || IsSTA8090; } }
        public bool IsTeseo5 { get { return IsSTA8100; } }
        /// <summary>
        /// Counts only the Teseo2 and Teseo3 families; a chip seen only as STA8100 does not set
        /// this.
        /// </summary>
        public bool IsHWTypeDetected { get { return IsTeseo2 || IsTeseo3; } }

        public bool IsBINIMG { get { return Versions.ContainsKey("BINIMG"); } }
        public bool IsSWCFG { get { return Versions.ContainsKey("SWCFG"); } }
        public bool IsSWInfoDetected { get { return IsBINIMG || IsSWCFG; } }
        /// <summary>
        /// True when either BINIMG or SWCFG has a version; same result as IsSWInfoDetected but
        /// reached through TryGetVersion.
        /// </summary>
        public bool IsSWCfgBinImgPresent
        {
            get { return !(BINIMG == null && SWCFG == null); }
        }

        public ST_Product.product GetProductID
        {
            get { return Product; }
        }
        public VersionNumber GetBinaryImageVersion
        {
            get { return BinaryImageVersion; }
        }
    }
}
namespace GNSSStationCore
{
    /// <summary>
    /// Product whose ID is whatever model was passed in, not one derived from the TeseoInfo.
    /// </summary>
    public class Teseo3 : ST_Product
    {

        private product PID { get; set; }

        /// <summary>
        /// Returns the model given to the constructor; it never changes afterwards.
        /// </summary>
        public override product GetProductID()
        {
            return PID;
        }

        public Teseo3(string Devicename, product model, TeseoInfo Teseoinfo) : base(Devicename, Teseoinfo)
        {
            PID = model;
        }
    }
}
