/*
 * Collects the fields of each decoded receiver record into accumulators for the sequence in
 * progress, and publishes them as snapshots when that sequence ends. TDataSupervisor subscribes to
 * a TDataBaseBinary's record and sequence events. On each record it picks a handler from one of
 * four tables keyed by compound ID (binary, standard NMEA, proprietary, DR). The handler reads
 * named fields back through RecordValue and fills _PVT, _DRInfo, _DRdata or _DSatInfo. At the
 * sequence end those accumulators are refreshed, cloned under _LockObj, raised as events, fed to
 * the test-plan satellite counter and the almanac update, and then reset; many Is flags make the
 * first value seen in a sequence win. Configuration, version and CYRIVEL replies are raised as
 * events or written to the session form instead of being accumulated.
 */
using System;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using drarovel;
using AlraLio.Utils;
using AlraLio.Data;
using Tools.DictionnaryUtils;
using log4net;
using Tools;
using System.Windows.Forms;
using VersionNumber = Tools.VersionNumber;
using TPVT = GNSSStationCore.TPVT;

namespace AlraLio
{
    /// <summary>
    /// Bound to one TDevice at construction. Every handler runs on whichever thread raises the
    /// database events. Only the snapshot swap in the sequence handler and the public getters take
    /// _LockObj; the accumulators are read and written without it.
    /// </summary>
    public class TDataSupervisor
    {
        #region Events

        /// <summary>
        /// Each delegate types one outgoing notification. NewSatInfo carries the whole per-sequence
        /// satellite snapshot with no sender. The others use the sender/args pattern with device,
        /// info or CYRIVEL argument objects.
        /// </summary>
        public delegate void NewSatInfo(AllSatInfo Device);
        public delegate void NewPVTInfo(object sender, InfoEventArgs e);
        public delegate void NewDRInfo(object sender, InfoEventArgs e);
        public delegate void RcvFWCfgParam(object sender, DeviceEventArgs e);
        public delegate void RcvDeviceFWCfg(object sender, DeviceEventArgs e);
        public delegate void RcvSWVersionMsg(object sender, DeviceEventArgs e);
        public delegate void RcvFWCfgSetParAck(object sender, DeviceEventArgs e);
        public delegate void RcvFWCfgSetParNAck(object sender, DeviceEventArgs e);
        public delegate void GetSWVersionError(object sender, DeviceEventArgs e);
        public delegate void RcvSaveParRsp(object sender, DeviceEventArgs e);

        public delegate void CYRIVEL_RcvPasswordGenError(object sender, EventArgs e);
        public delegate void CYRIVEL_RcvPasswordGen(object sender, CYRIVEL_RcvPasswordGenEventArgs e);
        public delegate void CYRIVEL_SatSeed(object sender, CYRIVEL_SatSeedEventArgs e);

        /// <summary>
        /// Events are invoked directly as delegate fields. The constructor seeds most of them with
        /// empty lambdas, so raising one that has no subscribers does nothing instead of throwing
        /// on null.
        /// </summary>
        public event NewSatInfo _NewSatInfo;
        public event NewPVTInfo _NewPVTInfo;
        public event NewDRInfo _NewDRInfo;
        public event RcvFWCfgParam _RcvFWCfgParam;
        public event RcvDeviceFWCfg _RcvDeviceFWCfg;
        public event RcvSWVersionMsg _RcvSWVersionMsg;
        public event RcvFWCfgSetParAck _RcvFWCfgSetParAck;
        public event RcvFWCfgSetParNAck _RcvFWCfgSetParNAck;
        public event GetSWVersionError _GetSWVersionError;
        public event RcvSaveParRsp _RcvSaveParRsp;

        public event CYRIVEL_RcvPasswordGenError _CYRIVEL_RcvPasswordGenError;
        public event CYRIVEL_RcvPasswordGen _CYRIVEL_RcvPasswordGen;
        public event CYRIVEL_SatSeed _CYRIVEL_SatSeed;

        #endregion

        /// <summary>
        /// Subscribed to _NewSatInfo during construction, so every satellite snapshot raised at a
        /// sequence end also reaches this proxy's NewDataHandler, after the empty placeholder
        /// handler.
        /// </summary>
        public DataProxy<AllSatInfo> NewSatInfoProxy { get; private set; }

        private static ILog log = LogManager.GetLogger("TDataSupervisor");

        /// <summary>
        /// Constellation or signal class worked out from a PRN by SatTypeInfo.SatIdToSatType.
        /// SAT_UNKNOWN is the result for any PRN outside every listed range.
        /// </summary>
        public enum SatType
        {
            SAT_GPS = 0,
            SAT_GLONASS,
            SAT_BAS,
            SAT_COMPASS,
            SAT_GALILEO,
            SAT_QZSS,
            SAT_GPS_L2C,
            SAT_GPS_L5,
            SAT_GALILEO_E5,
            SAT_GALILEO_E6,
            SAT_UNKNOWN,
        };

        /// <summary>
        /// Indexes FrequencyBand. SatTypeIs casts these values to int to pick a label, so the enum
        /// and the array must stay in the same order and have the same length.
        /// </summary>
        private enum FreqBandEnum
        {
            E_L1_BAND = 0,
            E_L2_BAND,
            E_L5_BAND,
            E_E1_BAND,
            E_E5_BAND,
            E_E6_BAND,
            UNKNOWN,
        };

        /// <summary>
        /// Band labels in FreqBandEnum order. The last, empty entry is the label for the UNKNOWN
        /// band, so an unclassified satellite gets an empty FreqBand rather than null.
        /// </summary>
        public static string[] FrequencyBand =
        {
            "L1",
            "L2",
            "L5",
            "E1",
            "E5",
            "E6",
            "",
        };

        /// <summary>
        /// Range checks on PRN numbers, shared by the satellite parsers, the SatInfo constructor
        /// and the test-plan counter; no state.
        /// </summary>
        public static class SatTypeInfo
        {
            /// <summary>
            /// True for PRNs 33 to 51 inclusive. The GSV parser adds 87 to these, so 33 becomes 120
            /// and 51 becomes 138, which is exactly the SAT_BAS range in SatIdToSatType.
            /// </summary>
            public static bool IsTranslatedSBASPRN(int PRN)
            {
                bool ret = false;

                if ((PRN >= 33) && (PRN <= 51))
                {
                    ret = true;
                }
                return ret;
            }
            /// <summary>
            /// Tests the ranges in order and returns the first match. For example, 70 gives
            /// SAT_GLONASS, 305 gives SAT_GALILEO, 410 gives SAT_GPS_L2C and 620 gives
            /// SAT_GALILEO_E5. Gaps such as 33 to 64, 99 to 119, 139 to 140 or 171 to 182 fall
            /// through to SAT_UNKNOWN, as do negative values.
            /// </summary>
            public static SatType SatIdToSatType(int PRN)
            {
                if ((0 <= PRN) && (PRN <= 32))
                {
                    return SatType.SAT_GPS;
                }
                if ((65 <= PRN) && (PRN <= 98))
                {
                    return SatType.SAT_GLONASS;
                }
                if ((120 <= PRN) && (PRN <= 138))
                {
                    return SatType.SAT_BAS;
                }
                if ((141 <= PRN) && (PRN <= 170))
                {
                    return SatType.SAT_COMPASS;
                }
                // QZSS covers three spans: 183 to 192 and 193 to 197, which together form one
                // contiguous block of 183 to 197, and separately 293 to 297.
                if (((183 <= PRN) && (PRN <= 192)) ||
                    ((193 <= PRN) && (PRN <= 197)) ||
                    ((293 <= PRN) && (PRN <= 297)))
                {
                    return SatType.SAT_QZSS;
                }
                if ((301 <= PRN) && (PRN <= 330))
                {
                    return SatType.SAT_GALILEO;
                }
                if ((401 <= PRN) && (PRN <= 432))
                {
                    return SatType.SAT_GPS_L2C;
                }
                if ((501 <= PRN) && (PRN <= 532))
                {
                    return SatType.SAT_GPS_L5;
                }
                if ((601 <= PRN) && (PRN <= 651))
                {
                    return SatType.SAT_GALILEO_E5;
                }
                if ((701 <= PRN) && (PRN <= 751))
                {
                    return SatType.SAT_GALILEO_E6;
                }

                return SatType.SAT_UNKNOWN;
            }
        }


        /// <summary>
        /// Payload of _NewSatInfo, built fresh at each sequence end. It holds a cloned satellite
        /// dictionary keyed by PRN, the fix-used satellite count taken from the PVT copy, and the
        /// owning device.
        /// </summary>
        public class AllSatInfo
        {
            public CloneableDictionary<int, SatInfo> allSatInfo { get; set; }
            public int sats;
            public TDevice device { get; set; }
        }

        /// <summary>
        /// Per-PRN record that several parsers build up within one sequence. Each measured value
        /// has a matching Is flag that records whether any parser set it, because 0 is also a
        /// possible real value.
        /// </summary>
        public class SatInfo : ICloneable
        {
            public int Channel { get; set; }
            public int PRN { get; set; }
            public int elevation { get; set; }
            public int azimuth { get; set; }
            public int Cno { get; set; }
            public bool Used4Fix { get; set; }
            public bool IsValues { get; set; }
            public SatType Sattype { get; set; }
            public int EphemerisAge { get; set; }
            public double PsR { get; set; }
            public double Freq { get; set; }
            public double Velx { get; set; }
            public double Vely { get; set; }
            public double Velz { get; set; }
            public double Satx { get; set; }
            public double Saty { get; set; }
            public double Satz { get; set; }
            public double PhaseN { get; set; }
            public string FreqBand { get; set; }

            public bool IsChannel { get; set; }
            public bool IsCNO { get; set; }
            public bool IsUse4Fix { get; set; }
            public bool Iselevation { get; set; }
            public bool Isazimuth { get; set; }
            public bool IsEphemerisAge { get; set; }
            public bool IsPsR { get; set; }
            public bool IsFreq { get; set; }
            public bool IsVelx { get; set; }
            public bool IsVely { get; set; }
            public bool IsVelz { get; set; }
            public bool IsSatx { get; set; }
            public bool IsSaty { get; set; }
            public bool IsSatz { get; set; }
            public bool IsPhaseN { get; set; }

            /// <summary>
            /// Sets Sattype from the PRN and maps it to a band label. GPS, GLONASS, SBAS, COMPASS
            /// and QZSS get L1 and Galileo gets E1. The split signal ranges get L2, L5, E5 or E6,
            /// and an unknown type gets the empty label. For example, PRN 605 gives SAT_GALILEO_E5
            /// with "E5", and PRN 20 gives SAT_GPS with "L1".
            /// </summary>
            private void SatTypeIs(int PRN)
            {
                Sattype = SatTypeInfo.SatIdToSatType(PRN);
                switch (Sattype)
                {
                    case SatType.SAT_GPS:
                    case SatType.SAT_GLONASS:
                    case SatType.SAT_BAS:
                    case SatType.SAT_COMPASS:
                    case SatType.SAT_QZSS:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_L1_BAND];
                        break;
                    case SatType.SAT_GALILEO:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_E1_BAND];
                        break;
                    case SatType.SAT_GPS_L2C:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_L2_BAND];
                        break;
                    case SatType.SAT_GPS_L5:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_L5_BAND];
                        break;
                    case SatType.SAT_GALILEO_E5:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_E5_BAND];
                        break;
                    case SatType.SAT_GALILEO_E6:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.E_E6_BAND];
                        break;
                    default:
                        FreqBand = FrequencyBand[(int)FreqBandEnum.UNKNOWN];
                        break;
                }
            }

            /// <summary>
            /// Type and band are fixed here from the constructor argument. Assigning PRN later
            /// through its setter does not recompute them.
            /// </summary>
            public SatInfo(int prn)
            {
                PRN = prn;
                SatTypeIs(PRN);
            }

            /// <summary>
            /// Keeps bits 5 to 7 with the mask and then shifts right by 6, so the stored age is 0
            /// to 3. For example, 0xC5 masks to 0xC0 and shifts to 3, and 0x25 masks to 0x20 and
            /// shifts to 0.
            /// </summary>
            public void EphemerisAges(int RawPrn)
            {
                EphemerisAge = (RawPrn & 0xE0) >> 6;
                IsEphemerisAge = true;
            }

            /// <summary>
            /// Member-wise copy. Every member is a value type, an enum or a string, so the copy
            /// shares no mutable object with the original.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }

            /// <summary>
            /// Compares only PRN, the Is flags for C/N0, use, elevation and azimuth, and those four
            /// values. Pseudorange, frequency, velocities, positions, channel and ephemeris age do
            /// not take part, so two records that differ only there count as equal.
            /// </summary>
            public bool AsIs(SatInfo y)
            {
                if ((PRN == y.PRN) &&
                    (IsCNO == y.IsCNO) &&
                    (IsUse4Fix == y.IsUse4Fix) &&
                    (Iselevation == y.Iselevation) &&
                    (Isazimuth == y.Isazimuth) &&
                    (Cno == y.Cno) &&
                    (Used4Fix == y.Used4Fix) &&
                    (elevation == y.elevation) &&
                    (azimuth == y.azimuth))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Latest configuration dump assembled by SWConfigExtract. In text mode it is the
        /// concatenated data fields; in binary mode it is the hex value with spaces removed. Empty
        /// until such a record arrives.
        /// </summary>
        private String _DeviceSWConfig = "";
        public string GetDeviceSWConfig
        {
            get
            {
                return _DeviceSWConfig;
            }
        }

        /// <summary>
        /// Running C/N0 extremes kept by CN0Limits across all sequences. They are not reset at
        /// sequence end, so clearing IsCnoMin and IsCnoMax through their setters makes the next
        /// accepted sample restart both ends.
        /// </summary>
        private int _CnoMin = 0;
        public int CnoMin
        {
            get
            {
                return _CnoMin;
            }
            set
            {
                _CnoMin = value;
            }
        }
        private int _CnoMax = 0;
        public int CnoMax
        {
            get
            {
                return _CnoMax;
            }
            set
            {
                _CnoMax = value;
            }
        }

        /// <summary>
        /// While false, the next accepted C/N0 sample overwrites CnoMin instead of being compared
        /// with it, and the flag then turns true.
        /// </summary>
        private bool _IsCnoMin = false;
        public bool IsCnoMin
        {
            get
            {
                return _IsCnoMin;
            }
            set
            {
                _IsCnoMin = value;
            }
        }
        /// <summary>
        /// Same role for CnoMax: while false, the next accepted sample is taken as the maximum
        /// outright.
        /// </summary>
        private bool _IsCnoMax = false;
        public bool IsCnoMax
        {
            get
            {
                return _IsCnoMax;
            }
            set
            {
                _IsCnoMax = value;
            }
        }

        private const int MAX_CHANNEL = 24;

        /// <summary>
        /// Database that every handler reads records back from. It is assigned by RegisterDataBase,
        /// which must run before any record event arrives, since the handlers dereference it
        /// without a null check.
        /// </summary>
        private TDataBaseBinary _TDB;
        /// <summary>
        /// Accumulators for the sequence in progress. _PVT and _DRInfo collect parsed fields; _TPVT
        /// and _DRdata turn them into displayable state at sequence end. The sequence handler
        /// replaces all four afterwards.
        /// </summary>
        private TPVT.PVTInfo _PVT;
        private TPVT _TPVT;
        private TDRData _DRdata;
        private TDRData.DRInfo _DRInfo;
        /// <summary>
        /// Published snapshots. A new clone is stored under _LockObj at each sequence end and
        /// handed out by the thread-safe getters.
        /// </summary>
        private TPVT _PVTCopy;
        private AllSatInfo _AllSatInfo;
        private CloneableDictionary<int, SatInfo> _SatInfCopy;
        private TDRData _DRDataCopy;

        /// <summary>
        /// Guards only the snapshot assignments in TDataSupervisor_DBSeqEvent and the reads in the
        /// getters. Parsers write the accumulators without it.
        /// </summary>
        private object _LockObj;
        /// <summary>
        /// Timestamps of the current and the previous GGA sentence. _PrevTime holds year 1, the
        /// default DateTime, until two timestamps have been parsed; ComputeNMEAUTCTimeGGA uses that
        /// to skip the first interval.
        /// </summary>
        private DateTime _NewTime, _PrevTime;
        private TimeSpan _TimeInterval;
        public TDevice _Device { get; set; }
        /// <summary>
        /// Live satellite records for the current sequence. They are keyed by PRN, or by the
        /// computed slot number for the two assistance messages. The sequence handler clones the
        /// dictionary for publication and then clears it.
        /// </summary>
        private CloneableDictionary<int, SatInfo> _DSatInfo;
        /// <summary>
        /// PRNs seen in proprietary measurement records during this sequence, leaving out SBAS and
        /// unknown ones. When the device is Untracked, the test-plan counter uses this list instead
        /// of _DSatInfo.
        /// </summary>
        private List<int> _DSatInfoGhosts;
        private TPositionAccuracy objPositionAcc;

        /// <summary>
        /// Write-only. The assigned form is passed to the accuracy calculator's event registration
        /// and is not kept here.
        /// </summary>
        public FormPVT _PVTform
        {
            set
            {
                objPositionAcc.RegisterOnEvent(value);
            }
        }

        /// <summary>
        /// Returns the PVT snapshot stored at the last sequence end, or null before the first one.
        /// Callers share the returned instance; a later sequence end stores a new clone rather than
        /// changing this one.
        /// </summary>
        public TPVT GetThreadSafeTPVTCopy()
        {
            lock (_LockObj)
            {
                return _PVTCopy;
            }
        }

        /// <summary>
        /// Same contract for the DR snapshot: null before the first sequence end, then the clone
        /// made at the latest one.
        /// </summary>
        public TDRData GetThreadSafeDRDataCopy()
        {
            lock (_LockObj)
            {
                return _DRDataCopy;
            }
        }

        public CloneableDictionary<int, SatInfo> GetThreadSafeSatInfoCopy()
        {
            lock (_LockObj)
            {
                return _SatInfCopy;
            }
        }

        /// <summary>
        /// Almanac record captured by Almanach, together with the sequence index to read its values
        /// from. AlmanachCompute consumes both at the sequence end and then sets PSeq back to null.
        /// </summary>
        private TDbinRecord PSeq;
        private ulong PSeqSequenceIndex;

        /// <summary>
        /// Events are seeded first, so the proxy is attached before anything can raise them. The
        /// accumulators, the lock and the first AllSatInfo come next. The dispatch tables are built
        /// last; they need no database, which is attached afterwards through RegisterDataBase.
        /// </summary>
        public TDataSupervisor(TDevice Device)
        {
            // Events instanciation
            Initiliaze_Events_and_EventsProxy();

            _DSatInfo = new CloneableDictionary<int, SatInfo>();
            _DSatInfoGhosts = new List<int>();
            _PVT = new TPVT.PVTInfo();
            _TPVT = new TPVT();
            _DRdata = new TDRData();
            _DRInfo = new TDRData.DRInfo();
            objPositionAcc = new TPositionAccuracy();

            _Device = Device;
            _LockObj = new object();
            _NewTime = new DateTime();
            _PrevTime = new DateTime();
            _TimeInterval = new TimeSpan();
            _AllSatInfo = new AllSatInfo();
            _AllSatInfo.device = Device;

            Initialize_DBRecEventHandlers();
        }

        /// <summary>
        /// Gives each event an empty handler, so raising it never throws on null.
        /// _RcvFWCfgSetParAck and _RcvFWCfgSetParNAck are not seeded here, and their raisers test
        /// for null before invoking.
        /// </summary>
        private void Initiliaze_Events_and_EventsProxy()
        {
            _NewSatInfo = (AllSatInfo) => { };
            _NewPVTInfo = (obj, e) => { };
            _NewDRInfo = (obj, e) => { };
            _RcvFWCfgParam = (obj, e) => { };
            _RcvDeviceFWCfg = (obj, e) => { };
            _RcvSWVersionMsg = (obj, e) => { };
            _GetSWVersionError = (obj, e) => { };
            _RcvSaveParRsp = (obj, e) => { };

            _CYRIVEL_RcvPasswordGenError = (obj, e) => { };
            _CYRIVEL_RcvPasswordGen = (obj, e) => { };
            _CYRIVEL_SatSeed = (obj, e) => { };

            // EventProxies
            NewSatInfoProxy = new DataProxy<AllSatInfo>("TDataSupervisor" + "." + "NewSatInfoProxy");
            // Chains the proxy after the empty handler, so every _NewSatInfo raise reaches it as
            // well as any subscriber added later.
            _NewSatInfo += NewSatInfoProxy.NewDataHandler;

        }

        // ------------------------------------

        public void RegisterDataBase(TDataBaseBinary db)
        {
            // Each call adds another subscription to both database events. Calling it twice makes
            // every record and every sequence end be handled twice.
            _TDB = db;
            _TDB._NewSequenceEvent += TDataSupervisor_DBSeqEvent;
            _TDB._NewRecordEvent += TDataSupervisor_DBRecEvent;
        }

        // ------------------------------------

        public void RegisterDataBase(TDataBaseBinary db, Boolean enable)
        {
            // With enable true, the stored _TDB is subscribed and db is ignored; nothing happens
            // if no database is stored yet. With false, db is only stored, with no subscribing or
            // unsubscribing. Subscribing a new database through this overload therefore takes a
            // call with false followed by one with true.
            if (enable)
            {
                if (_TDB != null)
                {
                    _TDB._NewSequenceEvent += TDataSupervisor_DBSeqEvent;
                    _TDB._NewRecordEvent += TDataSupervisor_DBRecEvent;
                }
            }
            else
            {
                _TDB = db;
            }
        }

        // ------------------------------------

        // Sets informations
        private void TDataSupervisor_DBSeqEvent(object sender, DBEventArgs e)
        {
            InfoEventArgs eventArgs;
            //Critical section
            lock (_LockObj)
            {
                // Refresh moves the accumulated fields into the display objects before they are
                // cloned, so the snapshots include this sequence's data.
                _TPVT.Refresh(_PVT);
                _DRdata.Refresh(_DRInfo);

                _PVTCopy = (TPVT)_TPVT.Clone();
                // A new AllSatInfo is built each time, so a subscriber still holding the previous
                // one does not see it change. Its satellite count comes from the PVT clone made
                // just above.
                _AllSatInfo = new AllSatInfo();
                _AllSatInfo.device = _Device;
                _AllSatInfo.sats = _PVTCopy.GetFixUsedNbSats;
                // The dictionary is cloned here because the live _DSatInfo is cleared further down
                // in this handler.
                _AllSatInfo.allSatInfo = _DSatInfo.Clone();
                _DRDataCopy = (TDRData)_DRdata.Clone();
            }

            // Events are raised after the lock is released, so a subscriber on another thread that
            // calls a getter is not blocked for the length of the raise.
            eventArgs = new InfoEventArgs();
            eventArgs.Device = _Device;
            eventArgs.SeqIdx = e.SequenceIndex;

            // PVT subscribers receive only the device and the sequence index. They fetch the data
            // itself through GetThreadSafeTPVTCopy.
            _NewPVTInfo(this, eventArgs);
            _NewSatInfo(_AllSatInfo);

            // DR subscribers are notified only while the session has a DR form open; the DR
            // snapshot is stored either way.
            if (_Device.GetObjSession.formDRmain != null)
                _NewDRInfo(this, eventArgs);

            // Used in LAB test plan configuration
            ComputeSatForTestPlan();

            AlmanachCompute();

            // Resets the per-sequence state. New PVTInfo and DRInfo objects replace the old ones,
            // so flags such as IsUTCTime, IsFixUsedNbSats or IsSensorType start false again, and
            // the next sequence's first values win.
            _DSatInfo.Clear();
            _DSatInfoGhosts.Clear();
            _PVT = new TPVT.PVTInfo();
            _TPVT.Clear();
            _TPVT = new TPVT();
            _DRInfo = new TDRData.DRInfo();
            _DRdata.Clear();
        }
        // ------------------------------------

        public void EnableSatTracked()
        {
            if (_DWaitForSatTracked == null)
                _DWaitForSatTracked = new SortedDictionary<int, int>();
            _DWaitForSatTracked.Clear();
            TriggerSatTracked = true;
        }

        /// <summary>
        /// Disarms the counter and empties it if it exists. The next sequence end then sets lCount
        /// back to 0.
        /// </summary>
        public void GiveUpSatTracked()
        {
            if (_DWaitForSatTracked != null)
                _DWaitForSatTracked.Clear();
            TriggerSatTracked = false;
        }

        /// <summary>
        /// Read by ComputeSatForTestPlan at every sequence end; while false, that method only
        /// resets lCount.
        /// </summary>
        public bool TriggerSatTracked
        {
            get;
            set;
        }

        /// <summary>
        /// Counts, for each satellite, how many consecutive sequences it has stayed in use, and
        /// tells the device when at least SatTrackedNumber satellites have lasted
        /// SatTrackedDuration. With a duration of 3, a satellite first used in sequence 1 has
        /// counters 0, 1, 2 and 3 in sequences 1 to 4, so it qualifies at sequence 4. A sequence in
        /// which it is missing or unused removes it, and the count starts again from 0.
        /// </summary>
        private void ComputeSatForTestPlan()
        {
            try
            {
                if (TriggerSatTracked)
                {
                    if (_DWaitForSatTracked == null)
                        _DWaitForSatTracked = new SortedDictionary<int, int>();

                    int conditionReached = 0;
                    List<int> toBeRemoved = new List<int>();

                    // In normal mode the use flags come from the parsed satellites. In Untracked
                    // mode only the PRN list gathered from measurement records is available, so
                    // being listed counts as being in use.
                    if (!_Device.Untracked)
                    {
                        // First pass: a newly used non-SBAS satellite starts at 0, and one already
                        // being counted goes up by one.
                        foreach (KeyValuePair<int, SatInfo> sat in _DSatInfo)
                        {
                            if ((sat.Value.Sattype != SatType.SAT_BAS) &&
                                (sat.Value.IsUse4Fix) &&
                                (sat.Value.Used4Fix))
                            {
                                if (_DWaitForSatTracked.ContainsKey(sat.Key))
                                {
                                    _DWaitForSatTracked[sat.Key] = (int)_DWaitForSatTracked[sat.Key] + 1;
                                }
                                else
                                {
                                    _DWaitForSatTracked.Add(sat.Key, 0);
                                }
                            }
                        }
                        // Second pass: satellites that vanished or dropped out of use are marked
                        // for removal, and those at or past the duration are counted. Removal
                        // waits for the third loop, because changing a SortedDictionary while
                        // enumerating it throws InvalidOperationException.
                        foreach (KeyValuePair<int, int> w in _DWaitForSatTracked)
                        {
                            if (!_DSatInfo.ContainsKey(w.Key))
                            {
                                toBeRemoved.Add(w.Key);
                            }
                            else
                            {
                                if ((_DSatInfo[w.Key].Sattype != SatType.SAT_BAS) &&
                                    (_DSatInfo[w.Key].IsUse4Fix) &&
                                    (_DSatInfo[w.Key].Used4Fix))
                                {
                                    if ((int)w.Value >= _Device.SatTrackedDuration)
                                    {
                                        conditionReached++;
                                    }
                                }
                                else
                                {
                                    toBeRemoved.Add(w.Key);
                                }
                            }
                        }
                        foreach (int sat in toBeRemoved)
                        {
                            _DWaitForSatTracked.Remove(sat);
                        }
                    }
                    else
                    {
                        // The same three passes over the ghost list. SBAS is judged from the PRN
                        // range, because these PRNs have no SatInfo to read a type from.
                        foreach (int sat in _DSatInfoGhosts)
                        {
                            if (SatTypeInfo.SatIdToSatType(sat) != SatType.SAT_BAS)
                            {
                                if (_DWaitForSatTracked.ContainsKey(sat))
                                {
                                    _DWaitForSatTracked[sat] = (int)_DWaitForSatTracked[sat] + 1;
                                }
                                else
                                {
                                    _DWaitForSatTracked.Add(sat, 0);
                                }
                            }
                        }

                        foreach (KeyValuePair<int, int> w in _DWaitForSatTracked)
                        {
                            if (!_DSatInfoGhosts.Contains(w.Key))
                            {
                                toBeRemoved.Add(w.Key);
                            }
                            else
                            {
                                if (SatTypeInfo.SatIdToSatType(w.Key) != SatType.SAT_BAS)
                                {
                                    if ((int)w.Value >= _Device.SatTrackedDuration)
                                    {
                                        conditionReached++;
                                    }
                                }
                                else
                                {
                                    toBeRemoved.Add(w.Key);
                                }
                            }
                        }
                        foreach (int sat in toBeRemoved)
                        {
                            _DWaitForSatTracked.Remove(sat);
                        }
                    }
                    {
                        // Logs the number of sequences since arming and the PRNs still being
                        // followed. The device is then notified on every sequence end where the
                        // threshold holds, not only the first one.
                        string strOut;

                        strOut = "Sat followed (" + lCount.ToString() + ")";
                        foreach (KeyValuePair<int, int> w in _DWaitForSatTracked)
                        {
                            strOut += " " + w.Key.ToString();
                        }
                        AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR,strOut);
                        if (conditionReached >= _Device.SatTrackedNumber)
                        {
                            _Device.SatTrackedConditionReached(conditionReached);
                        }
                        // Incremented after the log, so the first armed sequence is reported as 0.
                        lCount++;
                    }
                }
                else
                {
                    // Restarts the sequence count while tracking is off, so after re-arming the
                    // log counts from 0 again.
                    lCount = 0;
                }
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "Sat tracked : " + ex.ToString());
            }
        }

        /// <summary>
        /// Number of sequence ends processed since tracking was armed. It drops to 0 on the first
        /// sequence end with tracking off.
        /// </summary>
        int lCount = 0;
        /// <summary>
        /// Maps PRN to its consecutive-sequence counter. Being sorted, it lists PRNs in ascending
        /// order in the log.
        /// </summary>
        SortedDictionary<int, int> _DWaitForSatTracked;

        /// <summary>
        /// Common shape of every record handler: the sequence index and compound ID are enough to
        /// read the record back from _TDB.
        /// </summary>
        private delegate void DBRecEvent_Handler(ulong SequenceIndex, ushort CompoundID);
        /// <summary>
        /// Four dispatch tables; TDataSupervisor_DBRecEvent picks one from the device mode and the
        /// protocol byte of the compound ID.
        /// </summary>
        private Dictionary<UInt16, DBRecEvent_Handler> DBRecEventHandlers_bynary, DBRecEventHandlers_nmea_std, DBRecEventHandlers_nmea_pst, DBRecEventHandlers_dr;

        /// <summary>
        /// Builds each table only once; the null checks make a repeated call harmless. The
        /// constructor argument of each dictionary is only a capacity hint.
        /// </summary>
        private void Initialize_DBRecEventHandlers()
        {
            {
                if (DBRecEventHandlers_bynary == null)
                {
                    DBRecEventHandlers_bynary = new Dictionary<UInt16, DBRecEvent_Handler>(18);

                    // Binary-mode table keyed by compound ID. Several configuration replies at
                    // fixed offsets from CYRIVEL_MAX_BIN share SWConfigSetPar, and the signed
                    // variant goes to SWConfigSetParBinSigned. MON_VER and the NMEA version
                    // message both end in SWVerExtract, which branches on the mode itself.
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_SV_INFO] = SatInfoExtract;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_POSLLH] = Position;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_STATUS] = Fix;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_DOP] = Dop;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_VELNED] = Speed;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_TIMEGPS] = TimeGps;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.NAV_TIMEUTC] = TimeUTC;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.MON_VER] = SWVerExtract;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN] = SWConfigExtract;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 3] = SWConfigSetPar;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 4] = SWConfigSetPar;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 5] = SWConfigSetPar;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 6] = SWConfigSetPar;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 8] = SWConfigSetPar;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 7] = SWConfigSetParBinSigned;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 8978] = UploadRealEphemResponse;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.CYRIVEL_MAX_BIN + 8977] = GetCYRIVELStatusResp;
                    DBRecEventHandlers_bynary[(UInt16)CompoundID.MON_ALLVER] = SWAllVerBinaryExtract;
                }
            }

            // Keyed by plain NmeaMessageID values; the dispatcher clears the NMEAID_MAX bits from
            // the incoming ID before looking it up here.
            if (DBRecEventHandlers_nmea_std == null)
            {
                DBRecEventHandlers_nmea_std = new Dictionary<UInt16, DBRecEvent_Handler>(8);
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GSV] = SatInfoExtractNMEAGSV;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GSA] = SatInfoExtractNMEAGSA;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GNS] = SatInfoExtractGNS;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GLL] = SatInfoExtractGLL;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GGA] = SatInfoExtractGGA;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_RMC] = SatInfoExtractRMC;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_ZDA] = SatInfoExtractZDA;
                DBRecEventHandlers_nmea_std[(UInt16)NmeaMessageID.NMEAID_GST] = SatInfoExtractGST;
            }

            // Keyed by the full compound ID, without the masking used for the standard NMEA table.
            // PSTMVER additionally triggers the restart check in the dispatcher before its lookup.
            if (DBRecEventHandlers_nmea_pst == null)
            {
                DBRecEventHandlers_nmea_pst = new Dictionary<UInt16, DBRecEvent_Handler>(26);
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMA_POS] = SatInfoExtractMPA;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMTS] = SatInfoExtractNMEAMTS;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSAT] = SatInfoExtractNMEASAT;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMRF] = SatInfoExtractNMEARF;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMAGLO] = SatInfoExtractNMEAAGLO;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMAGPS] = SatInfoExtractNMEAAGPS;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSBAS] = SatInfoExtractNMEASBAS;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMCPU] = ExtractCPUinfo;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMTG] = SatInfoExtractTG;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMRTCTIME] = SatInfoExtractRTCTIME;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMVER] = SWVerExtract;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMTTFF] = SatTTFF;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMALM] = Almanach;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMCFG] = SWConfigExtract;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMCFGPAR] = SWConfigSetPar;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMCFGACK] = SWConfigSetParAck;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMCFGNACK] = SWConfigSetParNAck;
                // These two offsets from PSTMSTAGPS both reach UploadRealEphemResponse, which
                // tells acknowledgement from rejection by which ID arrived.
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSTAGPS + 100] = UploadRealEphemResponse;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSTAGPS + 101] = UploadRealEphemResponse;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSTAGPS + 102] = GetCYRIVELStatusResp;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMPSWDGEN] = CYRIVEL_PasswordGenError;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMPSWDGENRTN] = CYRIVEL_PasswordGenRtn;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSATSEEDOK] = CYRIVEL_SatSeedOk;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMSATSEEDERROR] = CYRIVEL_SatSeedError;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMPSAT_DR] = ReadSWVersionError;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMPSAT_DR_RECV] = SaveParError;
                DBRecEventHandlers_nmea_pst[(UInt16)PstMessageID.PSTMPSAT_DR_SEND] = SaveParOK;
            }

            {
                // Sensor and dead-reckoning messages. Several IDs share a parser whenever their
                // records carry the same fields, such as the raw accelerometer and gyro axes.
                if (DBRecEventHandlers_dr == null)
                {
                    DBRecEventHandlers_dr = new Dictionary<UInt16, DBRecEvent_Handler>(25);
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_3D_GYRO] = DRInfoExtractNMEA3DGYRO;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_3D_ACC] = DRInfoExtractNMEA3DACC;

                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_STATE] = DRInfoExtractNMEASTATE;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG1] = DRInfoExtractNMEASENMSG1;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG2] = DRInfoExtractNMEASENMSG2;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG3] = DRInfoExtractNMEASENMSG3;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG4] = DRInfoExtractNMEASENMSG4;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG5] = DRInfoExtractNMEASENMSG5;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG9] = DRInfoExtractNMEASENMSG9;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG10] = DRInfoExtractNMEASENMSG10;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG11] = DRInfoExtractNMEASENMSG11;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG12] = DRInfoExtractNMEASENMSG12;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG14] = DRInfoExtractNMEASENMSG14;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG18] = DRInfoExtractNMEASENMSG18;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG19] = DRInfoExtractNMEASENMSG19;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG21] = DRInfoExtractNMEASENMSG21;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG22] = DRInfoExtractNMEASENMSG22;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG24] = DRInfoExtractNMEASENMSG24;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG30] = DRInfoExtractNMEASENMSG30;
                    DBRecEventHandlers_dr[(UInt16)CompoundID.NMEA_SEN_MSG31] = DRInfoExtractNMEASENMSG31;
                    DBRecEventHandlers_dr[(UInt16)(CompoundID.NMEA_DEBUG)] = DRInfoExtractNMEADEBUG;
                    DBRecEventHandlers_dr[(UInt16)(CompoundID.NMEA_TYPE)] = DRInfoExtractNMEATYPE;
                    DBRecEventHandlers_dr[(UInt16)(CompoundID.NMEA_SAM)] = DRInfoExtractNMEASAM;
                    DBRecEventHandlers_dr[(UInt16)(CompoundID.NMEA_STEP)] = DRInfoExtractNMEASTEP;
                    DBRecEventHandlers_dr[(UInt16)(CompoundID.NMEA_CAL)] = DRInfoExtractNMEACAL;
                }
            }
        }

        /// <summary>
        /// Routes one record to its handler. The handler reads the record back from _TDB by
        /// sequence index and compound ID. Any exception from the lookup or from a handler without
        /// its own try is logged here and not passed back to the database.
        /// </summary>
        private void TDataSupervisor_DBRecEvent(object sender, DBEventArgs e)
        {
            DBRecEvent_Handler dBRecEvent_Handler = null;

            try
            {
                // In binary mode StartTTFF is called for every record before dispatch, whatever
                // its type.
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    _Device.StartTTFF();

                    if (DBRecEventHandlers_bynary.ContainsKey((UInt16)e.CompoundID))
                        dBRecEvent_Handler = DBRecEventHandlers_bynary[(UInt16)e.CompoundID];
                }
                else
                {
                    // In text mode the high byte of the compound ID names the protocol family, and
                    // only these three families are dispatched.
                    switch (((UInt16)e.CompoundID) & (0xFF00))
                    {
                        case ((int)drarovel.TCommonHeader.EProtocol_BaseObj.PROTOCOL_OBJECT_ST_NMEA):
                            // Clears the NMEAID_MAX bits from the ID before the lookup, because
                            // that table is keyed by plain NmeaMessageID values.
                            DBRecEventHandlers_nmea_std.TryGetValue((UInt16)(((UInt16)e.CompoundID) & (~(UInt16)NmeaMessageID.NMEAID_MAX)), out dBRecEvent_Handler);
                            break;
                        case ((int)drarovel.TCommonHeader.EProtocol_BaseObj.PROTOCOL_OBJECT_ST_PSTM):
                            //Intercep Restart detection
                            if ((UInt16)e.CompoundID == (UInt16)PstMessageID.PSTMVER)
                            {
                                _Device.StartTTFF();
                            }
                            // An ID missing from the table leaves the handler null, so the message
                            // is dropped without any trace. Only an unknown protocol byte reaches
                            // the trace below.
                            DBRecEventHandlers_nmea_pst.TryGetValue((UInt16)e.CompoundID, out dBRecEvent_Handler);
                            break;
                        case ((int)drarovel.TCommonHeader.EProtocol_BaseObj.PROTOCOL_OBJECT_ST_DR):
                            DBRecEventHandlers_dr.TryGetValue((UInt16)e.CompoundID, out dBRecEvent_Handler);
                            break;
                        default:
                            AppSettings.Trace(AppEnv.AppModule.DATA_BASE, "Command unknow: " + e.CompoundID.ToString());
                            break;
                    }
                }
                if (dBRecEvent_Handler != null)
                    dBRecEvent_Handler(e.SequenceIndex, e.CompoundID);
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Looks the compound ID up directly in the DR table, skipping the mode and protocol
        /// checks. An ID that is not in the table does nothing.
        /// </summary>
        private void ProcessDRMessages(ulong SequenceIndex, UInt16 CompoundID)
        {
            DBRecEvent_Handler dBRecEvent_Handler = null;

            if (DBRecEventHandlers_dr.TryGetValue(CompoundID, out dBRecEvent_Handler))
                dBRecEvent_Handler(SequenceIndex, CompoundID);
        }

        /// <summary>
        /// Widens the running C/N0 range with one sample and copies it into the DR accumulator.
        /// Values above 100 are ignored, and the first accepted sample sets both ends. Samples 35,
        /// 42, 120 and 28 leave a minimum of 28 and a maximum of 42.
        /// </summary>
        private void CN0Limits(int CN0)
        {
            if (CN0 > 100) return;

            if (_IsCnoMin)
            {
                if (CN0 < _CnoMin)
                {
                    _CnoMin = CN0;
                }
            }
            else
            {
                _CnoMin = CN0;
                _IsCnoMin = true;
            }

            if (_IsCnoMax)
            {
                if (CN0 > _CnoMax)
                {
                    _CnoMax = CN0;
                }
            }
            else
            {
                _CnoMax = CN0;
                _IsCnoMax = true;
            }
            // Copied on every accepted sample, because _DRInfo is replaced at each sequence end
            // while the limits carry over.
            _DRInfo.Cno_max = _CnoMax;
            _DRInfo.Cno_min = _CnoMin;
        }

        /// <summary>
        /// Appends the newest raw gyro axes for this compound in the sequence. LastKey picks the
        /// most recent entry, so each call adds one sample per axis. The lists are created on first
        /// use because a fresh DRInfo starts with them null.
        /// </summary>
        private void DRInfoExtractNMEA3DGYRO(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                if (_DRInfo.Lraw_x_ang_rate == null)
                    _DRInfo.Lraw_x_ang_rate = new List<Int16>();
                if (_DRInfo.Lraw_y_ang_rate == null)
                    _DRInfo.Lraw_y_ang_rate = new List<Int16>();
                if (_DRInfo.Lraw_z_ang_rate == null)
                    _DRInfo.Lraw_z_ang_rate = new List<Int16>();

                _DRInfo.Lraw_x_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));

                // Also refreshes the reverse flag from the same entry as the axes.
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Same pattern for the accelerometer axes. These lists are shared with
        /// DRInfoExtractNMEASENMSG30, so both message types append to one series.
        /// </summary>
        private void DRInfoExtractNMEA3DACC(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Lraw_x_acc == null)
                _DRInfo.Lraw_x_acc = new List<Int16>();
            if (_DRInfo.Lraw_y_acc == null)
                _DRInfo.Lraw_y_acc = new List<Int16>();
            if (_DRInfo.Lraw_z_acc == null)
                _DRInfo.Lraw_z_acc = new List<Int16>();
            try
            {
                _DRInfo.Lraw_x_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Overwrites the step counters with the latest record. It has no try of its own, so a
        /// parse failure is logged by the dispatcher.
        /// </summary>
        private void DRInfoExtractNMEASTEP(ulong SequenceIndex, UInt16 Compound)
        {
            _DRInfo.total_odo_step = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "total_odo_step"));
            _DRInfo.delta_odo_count = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "delta_odo_count"));
            _DRInfo.sample_cnt = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "sample_count"));
        }
        /// <summary>
        /// Sensor type is read once per DRInfo, that is once per sequence; later TYPE records in
        /// the same sequence are ignored.
        /// </summary>
        private void DRInfoExtractNMEATYPE(ulong SequenceIndex, UInt16 Compound)
        {
            if (!_DRInfo.IsSensorType)
            {
                _DRInfo.Sensor_type = Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Sensor_type"));
                _DRInfo.IsSensorType = true;
            }
        }
        /// <summary>
        /// Reads the differences reported for the DR solution. The speed difference is scaled by
        /// 3.6, converting metres per second into kilometres per hour. The position error is the
        /// planar length of the latitude and longitude differences, so 3 and 4 give 5.
        /// </summary>
        private void DRInfoExtractNMEADEBUG(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                _DRInfo.Lat_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "lat_diff"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.Lon_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "lon_diff"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.Heading_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "heading_diff"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.Speed_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "speed_diff"), System.Globalization.CultureInfo.InvariantCulture) * 3.6;
                _DRInfo.pos_error_vector = Math.Sqrt(Math.Pow(_DRInfo.Lat_error, 2) + Math.Pow(_DRInfo.Lon_error, 2));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Takes only the reverse flag, from the record's unkeyed entry.
        /// </summary>
        private void DRInfoExtractNMEASAM(ulong SequenceIndex, UInt16 Compound)
        {
            ExtractReverseInfo(SequenceIndex, Compound, AppSettings.NoKey);
        }

        /// <summary>
        /// Writes the calibration flags straight to _DRdata, not to _DRInfo. Each flag is true only
        /// for the exact string "1", so an empty field or any other value reads as false.
        /// </summary>
        private void DRInfoExtractNMEACAL(ulong SequenceIndex, UInt16 Compound)
        {
            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Dr_is_calib") == "1")
            {
                _DRdata.Dr_is_calib = true;
            }
            else
            {
                _DRdata.Dr_is_calib = false;
            }
            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "odo_is_calib") == "1")
            {
                _DRdata.Odo_scale_is_calib = true;
            }
            else
            {
                _DRdata.Odo_scale_is_calib = false;
            }
            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Gyro_gain_is_calib") == "1")
            {
                _DRdata.Gyro_gain_is_calib = true;
            }
            else
            {
                _DRdata.Gyro_gain_is_calib = false;
            }
            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Gyro_offset_is_calib") == "1")
            {
                _DRdata.Gyro_offset_is_calib = true;
            }
            else
            {
                _DRdata.Gyro_offset_is_calib = false;
            }
        }

        /// <summary>
        /// The latest DR solution overwrites the previous one within the sequence, and speed is
        /// scaled by 3.6. Fields are parsed in order, so if one fails the earlier ones keep this
        /// record's values and the later ones keep what they had before.
        /// </summary>
        private void DRInfoExtractNMEASTATE(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                _DRInfo.dLat = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "lat"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.dLong = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "lon"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.heading = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "dr_hdng_deg"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.speed = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "dr_speed_mps"), System.Globalization.CultureInfo.InvariantCulture) * 3.6;
                _DRInfo.gyro_offset = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "gyro_offset_V"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.gyro_gain = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "gyro_gain_rad_pspV"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.odo_scale = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "odo_scale_mpp"), System.Globalization.CultureInfo.InvariantCulture);
                _DRInfo.gyro_ovst = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "gyro_ovst"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Odometer only. LOdometer is shared with messages 3 and 5, so it holds one series across
        /// all three.
        /// </summary>
        private void DRInfoExtractNMEASENMSG1(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<UInt32>();
            try
            {
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Carries only the reverse flag for the newest entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG2(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Odometer plus the reverse flag, read from the same newest entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG3(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<UInt32>();
            try
            {
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Gyro rate parsed as unsigned 16-bit, so a negative or larger value fails and is logged
        /// without being appended.
        /// </summary>
        private void DRInfoExtractNMEASENMSG4(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LGyroRate == null)
                _DRInfo.LGyroRate = new List<UInt16>();
            try
            {
                _DRInfo.LGyroRate.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "gyro rate")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Gyro rate, odometer and reverse flag from one entry, appended to the lists shared with
        /// messages 1, 3 and 4.
        /// </summary>
        private void DRInfoExtractNMEASENMSG5(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LGyroRate == null)
                _DRInfo.LGyroRate = new List<UInt16>();
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<UInt32>();
            try
            {
                _DRInfo.LGyroRate.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "gyro rate")));
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Rear wheel pulse counts. Messages 10, 11 and 12 append to the same two lists, so the
        /// series mixes whichever of them the receiver sends.
        /// </summary>
        private void DRInfoExtractNMEASENMSG9(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<UInt16>();
            try
            {
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Rear counts plus rear wheel direction bytes, appended to lists shared with messages 9,
        /// 12, 19 and 22.
        /// </summary>
        private void DRInfoExtractNMEASENMSG10(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<UInt16>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<Byte>();
            try
            {
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Front and rear pulse counts in one record; all four lists are created on first use.
        /// </summary>
        private void DRInfoExtractNMEASENMSG11(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_left_front_cnt == null)
                _DRInfo.LDWP_left_front_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_front_cnt == null)
                _DRInfo.LDWP_right_front_cnt = new List<UInt16>();
            try
            {
                _DRInfo.LDWP_left_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front DWP count")));
                _DRInfo.LDWP_right_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front DWP count")));
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Front and rear counts plus all four direction bytes, appended in that order to the
        /// shared lists.
        /// </summary>
        private void DRInfoExtractNMEASENMSG12(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_left_front_cnt == null)
                _DRInfo.LDWP_left_front_cnt = new List<UInt16>();
            if (_DRInfo.LDWP_right_front_cnt == null)
                _DRInfo.LDWP_right_front_cnt = new List<UInt16>();
            if (_DRInfo.Left_front_wheel_dir == null)
                _DRInfo.Left_front_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_front_wheel_dir == null)
                _DRInfo.Right_front_wheel_dir = new List<Byte>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<Byte>();
            try
            {
                _DRInfo.LDWP_left_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front DWP count")));
                _DRInfo.LDWP_right_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front DWP count")));
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
                _DRInfo.Left_front_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front wheel direction")));
                _DRInfo.Right_front_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front wheel direction")));
                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Vehicle speed as unsigned 16-bit, one sample per record.
        /// </summary>
        private void DRInfoExtractNMEASENMSG14(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.LVehicule_speed == null)
                _DRInfo.LVehicule_speed = new List<UInt16>();
            try
            {
                _DRInfo.LVehicule_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Vehicle speed")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Rear wheel speeds; messages 19, 21 and 22 share these lists.
        /// </summary>
        private void DRInfoExtractNMEASENMSG18(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<UInt16>();
            try
            {
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Rear wheel speeds and directions from one entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG19(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<Byte>();
            try
            {
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// All four wheel speeds from one entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG21(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Left_front_wheel_speed == null)
                _DRInfo.Left_front_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_front_wheel_speed == null)
                _DRInfo.Right_front_wheel_speed = new List<UInt16>();
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<UInt16>();
            try
            {
                _DRInfo.Left_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front wheel speed")));
                _DRInfo.Right_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front wheel speed")));
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// All four wheel speeds and directions from one entry, eight lists in total.
        /// </summary>
        private void DRInfoExtractNMEASENMSG22(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Left_front_wheel_speed == null)
                _DRInfo.Left_front_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_front_wheel_speed == null)
                _DRInfo.Right_front_wheel_speed = new List<UInt16>();
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<UInt16>();
            if (_DRInfo.Left_front_wheel_dir == null)
                _DRInfo.Left_front_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_front_wheel_dir == null)
                _DRInfo.Right_front_wheel_dir = new List<Byte>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<Byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<Byte>();
            try
            {
                _DRInfo.Left_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front wheel speed")));
                _DRInfo.Right_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front wheel speed")));
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
                _DRInfo.Left_front_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front wheel direction")));
                _DRInfo.Right_front_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front wheel direction")));
                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Adds a gyro temperature only when validity is exactly 1. For a DR library at DRLIB_4.7.1
        /// or later the raw value is divided by 256, so 6400 becomes 25. If the device has no known
        /// DR library version, the value is kept as received.
        /// </summary>
        private void DRInfoExtractNMEASENMSG24(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Lgyro_temperature == null)
                _DRInfo.Lgyro_temperature = new List<Double>();
            try
            {
                if (Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "validity")) == 1)
                {
                    double temp = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "temperature"), System.Globalization.CultureInfo.InvariantCulture);
                    VersionNumber dRLibVersion = _Device.DeviceInfo.DRLIB;
                    if (dRLibVersion != null)
                    {
                        if (dRLibVersion >= new VersionNumber("DRLIB_4.7.1"))
                        {
                            temp = temp / 256;
                        }
                    }
                    _DRInfo.Lgyro_temperature.Add(temp);
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Raw accelerometer axes, appended to the same lists as DRInfoExtractNMEA3DACC.
        /// </summary>
        private void DRInfoExtractNMEASENMSG30(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Lraw_x_acc == null)
                _DRInfo.Lraw_x_acc = new List<Int16>();
            if (_DRInfo.Lraw_y_acc == null)
                _DRInfo.Lraw_y_acc = new List<Int16>();
            if (_DRInfo.Lraw_z_acc == null)
                _DRInfo.Lraw_z_acc = new List<Int16>();
            try
            {
                _DRInfo.Lraw_x_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Raw angular rates, appended to the same lists as DRInfoExtractNMEA3DGYRO but without the
        /// reverse flag.
        /// </summary>
        private void DRInfoExtractNMEASENMSG31(ulong SequenceIndex, UInt16 Compound)
        {
            if (_DRInfo.Lraw_x_ang_rate == null)
                _DRInfo.Lraw_x_ang_rate = new List<Int16>();
            if (_DRInfo.Lraw_y_ang_rate == null)
                _DRInfo.Lraw_y_ang_rate = new List<Int16>();
            if (_DRInfo.Lraw_z_ang_rate == null)
                _DRInfo.Lraw_z_ang_rate = new List<Int16>();
            try
            {
                _DRInfo.Lraw_x_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Only the exact string "0" clears the flag. Any other text, including an empty field,
        /// sets Reverse.
        /// </summary>
        private void ExtractReverseInfo(ulong SequenceIndex, UInt16 Compound, String Key)
        {
            try
            {
                if (_TDB.RecordValue(SequenceIndex, Compound, Key, "reverse") == "0")
                {
                    _DRInfo.Reverse = false;
                }
                else
                {
                    _DRInfo.Reverse = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }
        /// <summary>
        /// Takes the CPU load into the PVT accumulator; the last record of the sequence wins.
        /// </summary>
        private void ExtractCPUinfo(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                _PVT.cpu_usage = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "CPU_Usage"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "CPU :" + e.ToString());
            }
        }

        /// <summary>
        /// Only remembers where the almanac is. Its values are read at the sequence end, when
        /// AlmanachCompute walks the keys. A second almanac message in the same sequence replaces
        /// the first reference.
        /// </summary>
        private void Almanach(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                PSeq = _TDB.Record(Compound);
                PSeqSequenceIndex = SequenceIndex;
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "Almanach :" + e.ToString());
            }
        }

        /// <summary>
        /// Passes each almanac entry's satellite ID, N and data string to the device's live
        /// almanac. The inner try lets a bad entry be skipped while the rest still go through.
        /// Clearing PSeq afterwards means each captured record is applied once.
        /// </summary>
        private void AlmanachCompute()
        {
            try
            {
                if (PSeq != null)
                {
                    List<string> keyStrings = PSeq.GetKeyString();

                    foreach (String keyString in keyStrings)
                    {
                        try
                        {
                            // Values are read under PSTMALM, the only compound mapped to Almanach,
                            // from the sequence index stored with the capture.
                            _Device.AlmanachOnLive.UpdateSatAlmanac(
                                        Int16.Parse(_TDB.RecordValue(PSeqSequenceIndex, (UInt16)PstMessageID.PSTMALM, keyString, "sat_id")),
                                        Int16.Parse(_TDB.RecordValue(PSeqSequenceIndex, (UInt16)PstMessageID.PSTMALM, keyString, "N")),
                                        _TDB.RecordValue(PSeqSequenceIndex, (UInt16)PstMessageID.PSTMALM, keyString, "data"));
                        }
                        catch (System.Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, ToString() + ": " + e.ToString());
                        }
                    }
                    PSeq = null;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "Almanach :" + e.ToString());
            }
        }

        private void Ephemeris(short SequenceIndex, UInt16 Compound)
        {

        }

        /// <summary>
        /// Raises one acknowledgement per key, each with that key's block ID, so a record listing
        /// several blocks produces several events.
        /// </summary>
        private void SWConfigSetParAck(ulong SequenceIndex, UInt16 Compound)
        {
            String SWBlockId;
            DeviceEventArgs deviceEventArgs;
            List<String> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

            foreach (String keyString in keyStrings)
            {
                SWBlockId = _TDB.RecordValue(SequenceIndex, Compound, keyString, "BLOCK ID");

                if (_RcvFWCfgSetParAck != null)
                {
                    deviceEventArgs = new DeviceEventArgs();
                    deviceEventArgs.dev_name = _Device.DeviceName;
                    deviceEventArgs.CDBId = SWBlockId;
                    _RcvFWCfgSetParAck(this, deviceEventArgs);
                }
            }
        }

        /// <summary>
        /// Carries only the device name; which parameter was refused is not taken from the record.
        /// </summary>
        private void SWConfigSetParNAck(ulong SequenceIndex, UInt16 Compound)
        {
            if (_RcvFWCfgSetParNAck != null)
            {
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs();

                deviceEventArgs.dev_name = _Device.DeviceName;
                _RcvFWCfgSetParNAck(this, deviceEventArgs);
            }
        }

        /// <summary>
        /// Reports a version read failure with only the device name; the record's fields are not
        /// read.
        /// </summary>
        private void ReadSWVersionError(ulong SequenceIndex, UInt16 Compound)
        {
            if (_GetSWVersionError != null)
            {
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs();

                deviceEventArgs.dev_name = _Device.DeviceName;
                _GetSWVersionError(this, deviceEventArgs);
            }
        }

        /// <summary>
        /// Reports a save result with ack false; SaveParOK raises the same event with ack true, so
        /// subscribers tell the two apart by that field.
        /// </summary>
        private void SaveParError(ulong SequenceIndex, UInt16 Compound)
        {
            if (_RcvSaveParRsp != null)
            {
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs();

                deviceEventArgs.dev_name = _Device.DeviceName;
                deviceEventArgs.ack = false;
                _RcvSaveParRsp(this, deviceEventArgs);
            }
        }

        private void SaveParOK(ulong SequenceIndex, UInt16 Compound)
        {
            if (_RcvSaveParRsp != null)
            {
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs();

                deviceEventArgs.dev_name = _Device.DeviceName;
                deviceEventArgs.ack = true;
                _RcvSaveParRsp(this, deviceEventArgs);
            }
        }

        /// <summary>
        /// Acts only while the session's CYRIVEL form exists. In text mode it looks for the key
        /// whose sat_id equals the form's last uploaded satellite and records an ACK or a NACK. In
        /// either mode it then sets the form's wait handle, releasing whatever waits for the reply.
        /// </summary>
        private void UploadRealEphemResponse(ulong SequenceIndex, UInt16 Compound)
        {
            //If form is opened
            if (_Device.GetObjSession.formCYRIVEL != null)
            {
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                {
                    List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    // Stays 0 if no key matches the last uploaded satellite, and the comparisons
                    // below then take the branch for a reply to a different satellite.
                    int sat_id = 0;
                    foreach (String keyString in keyStrings)
                    {
                        if (_Device.GetObjSession.formCYRIVEL.GetLastUpldRealEphmSatId == Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "sat_id")))
                        {
                            sat_id = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "sat_id"));
                        }
                    }
                    // Only this offset counts as an acknowledgement; every other ID routed here
                    // takes the NACK branch. An ACK that does not match the last uploaded
                    // satellite is recorded as a NACK.
                    if (Compound == (UInt16)PstMessageID.PSTMSTAGPS + 100) //ACK
                    {
                        _Device.GetObjSession.formCYRIVEL.SetUpldRealEphmSatId = sat_id;
                        if (_Device.GetObjSession.formCYRIVEL.GetLastUpldRealEphmSatId == sat_id)
                        {
                            Console.WriteLine("Received CYRIVEL ACK for sat {0}", sat_id.ToString());
                            _Device.GetObjSession.formCYRIVEL.SetUpldRealEphmResp = FormSTAPGS.EnumACKNACK.E_CYRIVEL_ACK;
                        }
                        else
                        {
                            Console.WriteLine("Received CYRIVEL ACK for a wrong sat id, try again ...");
                            _Device.GetObjSession.formCYRIVEL.SetUpldRealEphmResp = FormSTAPGS.EnumACKNACK.E_CYRIVEL_NACK;
                        }
                    }
                    else //NACK
                    {
                        _Device.GetObjSession.formCYRIVEL.SetUpldRealEphmSatId = sat_id;
                        _Device.GetObjSession.formCYRIVEL.SetUpldRealEphmResp = FormSTAPGS.EnumACKNACK.E_CYRIVEL_NACK;

                        if (_Device.GetObjSession.formCYRIVEL.GetLastUpldRealEphmSatId == sat_id)
                        {
                            Console.WriteLine("Received CYRIVEL NACK for sat {0}", sat_id.ToString());
                        }
                        else
                        {
                            Console.WriteLine("Response for a wrong sat id, try again ...");
                        }
                    }
                }
                // Set after the mode check, so a binary-mode reply also wakes the waiter, although
                // the form's result fields were not updated.
                _Device.GetObjSession.formCYRIVEL.GetEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Stores the numeric status on the open CYRIVEL form. Both mode branches read the same
        /// field. The wait handle is set even when parsing fails, so the waiter is released with
        /// the form's previous status.
        /// </summary>
        private void GetCYRIVELStatusResp(ulong SequenceIndex, UInt16 Compound)
        {
            //If form is opened
            if (_Device.GetObjSession.formCYRIVEL != null)
            {
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                {
                    try
                    {
                        _Device.GetObjSession.formCYRIVEL.SetCYRIVELProcessingStatus = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "status"));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {
                    try
                    {
                        _Device.GetObjSession.formCYRIVEL.SetCYRIVELProcessingStatus = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "status"));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                _Device.GetObjSession.formCYRIVEL.GetEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Serves both MON_VER and PSTMVER. In text mode the labels are the record's key strings
        /// themselves; in binary mode a single swVersID value is sent.
        /// </summary>
        private void SWVerExtract(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
                deviceEventArgs.dev_name = _Device.DeviceName;

                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                {
                    List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    deviceEventArgs.label = keyStrings.ToArray();
                    _RcvSWVersionMsg(this, deviceEventArgs);
                }
                else //binary version
                {
                    String swVersID;

                    swVersID = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "swVersID");
                    deviceEventArgs.label = new String[] { swVersID };
                    _RcvSWVersionMsg(this, deviceEventArgs);
                }
            }
            catch (System.Exception Ex)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "SWVerExtract :" + Ex.ToString());
            }
        }

        /// <summary>
        /// Binary mode only: collects one SWID label per key and sends them in one event. In text
        /// mode nothing is raised.
        /// </summary>
        private void SWAllVerBinaryExtract(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    if (keyStrings != null)
                    {
                        DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
                        deviceEventArgs.dev_name = _Device.DeviceName;

                        List<string> labels = new List<string>();
                        foreach (String keyString in keyStrings)
                        {
                            labels.Add(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SWID"));
                        }
                        deviceEventArgs.label = labels.ToArray();
                        _RcvSWVersionMsg(this, deviceEventArgs);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "SWAllVerExtract :" + Ex.ToString());
            }
        }

        /// <summary>
        /// Forwards parameter values to _RcvFWCfgParam, one raise per key. The same args object is
        /// reused for every key, so a subscriber that keeps the reference sees the last key's
        /// values.
        /// </summary>
        private void SWConfigSetPar(ulong SequenceIndex, UInt16 Compound)
        {
            DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
            deviceEventArgs.dev_name = _Device.DeviceName;
            List<String> keyStrings;

            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
            {
                try
                {
                    keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    foreach (String keyString in keyStrings)
                    {
                        // Text replies carry the block ID and value directly, with no decoding.
                        deviceEventArgs.CDBId = _TDB.RecordValue(SequenceIndex, Compound, keyString, "ConfigBlock ID");
                        deviceEventArgs.data = _TDB.RecordValue(SequenceIndex, Compound, keyString, "value");
                        Console.WriteLine("DataSupervisor; $PSTMSETPAR,{0},{1}", deviceEventArgs.CDBId, deviceEventArgs.data);
                        if (_RcvFWCfgParam != null)
                        {
                            _RcvFWCfgParam(this, deviceEventArgs);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                }
            }
            else
            {
                try
                {
                    keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    foreach (String keyString in keyStrings)
                    {
                        // Binary replies split the ID into three parts, combined as type*1000 +
                        // section*100 + id. Type 2, section 1 and id 5 give 2105. The cast to
                        // UInt16 wraps any sum above 65535 in the default unchecked context.
                        UInt16 configType = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "configType"));
                        UInt16 configSection = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "configSection"));
                        UInt16 configParamId = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "configParamId"));

                        UInt16 ConfigBlockId = (UInt16)(configType * 1000
                                                        + configSection * 100
                                                        + configParamId);
                        deviceEventArgs.CDBId = ConfigBlockId.ToString();

                        // Drops the first digit and tests for 400 to 499. For example, 2401 gives
                        // "401" and takes the DOP branch, which sends pdop, vdop, hdop and gdop as
                        // one comma-separated string.
                        if ((400 <= int.Parse(deviceEventArgs.CDBId.Substring(1))) &&
                            (int.Parse(deviceEventArgs.CDBId.Substring(1)) < 500))
                        {
                            StringBuilder Msg = new StringBuilder();

                            Msg.Append(_TDB.RecordValue(SequenceIndex, Compound, keyString, "pdop"))
                                .Append(",")
                                .Append(_TDB.RecordValue(SequenceIndex, Compound, keyString, "vdop"))
                                .Append(",")
                                .Append(_TDB.RecordValue(SequenceIndex, Compound, keyString, "hdop"))
                                .Append(",")
                                .Append(_TDB.RecordValue(SequenceIndex, Compound, keyString, "gdop"));
                            deviceEventArgs.data = Msg.ToString();
                        }
                        else
                        {
                            // Otherwise the section decides the encoding. Section 1 is a byte
                            // shown as two hex digits, so 10 gives "0A". Section 2 is shown with
                            // at least four hex digits, so 300 gives "012C". Sections 3 and 5 pass
                            // the text unchanged. Any other section leaves data as it was before
                            // this key.
                            switch (configSection)
                            {
                                case 1:     // byte
                                    deviceEventArgs.data = (byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "value"))).ToString("X2");
                                    break;
                                case 2:     // word
                                    deviceEventArgs.data = (UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "value"))).ToString("X4");
                                    break;
                                case 3:     // char[]
                                case 5:
                                    deviceEventArgs.data = _TDB.RecordValue(SequenceIndex, Compound, keyString, "value");
                                    break;
                                default:
                                    System.Console.WriteLine("DataSupervisor ERROR; Response to SW cfg param 0x2A 0xFC: {0}, wrong cfg section {1}", deviceEventArgs.CDBId, configSection);
                                    break;
                            }
                        }

                        // Raised without a null check; it relies on the empty handler seeded at
                        // construction.
                        _RcvFWCfgParam(this, deviceEventArgs);
                        Console.WriteLine("DataSupervisor; Response to SW cfg param 0x2A 0xFC: {0},{1}", deviceEventArgs.CDBId, deviceEventArgs.data);
                    }
                }
                catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                }
            }
        }

        /// <summary>
        /// Single unkeyed reply carrying a signed value, with the ID built as in SWConfigSetPar.
        /// "X4" on a negative Int32 prints all 32 bits in two's complement, so -1 gives "FFFFFFFF"
        /// while 255 gives "00FF".
        /// </summary>
        private void SWConfigSetParBinSigned(ulong SequenceIndex, UInt16 Compound)
        {
            DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
            deviceEventArgs.dev_name = _Device.DeviceName;
            try
            {
                UInt16 configType = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "configType"));
                UInt16 configSection = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "configSection"));
                UInt16 configParamId = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "configParamId"));

                UInt16 ConfigBlockId = (UInt16)(configType * 1000
                                                        + configSection * 100
                                                        + configParamId);
                deviceEventArgs.CDBId = ConfigBlockId.ToString();

                deviceEventArgs.data = (Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "value"))).ToString("X4");

                System.Console.WriteLine("DataSupervisor; Response to SW cfg param 0x2A 0xFA: {0},{1}", deviceEventArgs.CDBId, deviceEventArgs.data);
                _RcvFWCfgParam(this, deviceEventArgs);
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// In text mode, a dump with more than 8 keys is concatenated into _DeviceSWConfig and
        /// announced. In binary mode, the single hex value is stored with its spaces removed and
        /// announced, so "AB CD" becomes "ABCD".
        /// </summary>
        private void SWConfigExtract(ulong SequenceIndex, UInt16 Compound)
        {
            StringBuilder Msg = new StringBuilder();
            DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
            deviceEventArgs.dev_name = _Device.DeviceName;


            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
            {
                if (_TDB.RecordIndex(SequenceIndex, Compound).NbKeys > 8)
                {
                    List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                    foreach (String keyString in keyStrings)
                    {
                        Msg.Append(_TDB.RecordValue(SequenceIndex, Compound, keyString, "data"));
                    }

                    _DeviceSWConfig = Msg.ToString();

                    _RcvDeviceFWCfg(this, deviceEventArgs);
                }

                // Done once per _DRdata, as guarded by IsSwConfig. It scans the data fields for
                // the marker string, collects from the field that holds it onward, and reads the
                // four hex characters that follow the marker's eight as the API configuration.
                if (!_DRdata.IsSwConfig)
                {
                    // The flag is set before the scan, so a scan that throws is not retried for
                    // this _DRdata.
                    _DRdata.IsSwConfig = true;
                    bool swConfigStart = false;
                    string swConfigKeyStart = "abefcdab";
                    UInt16 fwApiCfg = 0;
                    String strMisbApiCfg;
                    string startstr;
                    String strTemp;

                    String FwAPIStr = "";

                    try
                    {
                        List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                        foreach (String keyString in keyStrings)
                        {
                            strTemp = _TDB.RecordValue(SequenceIndex, Compound, keyString, "data");

                            if (strTemp.Contains(swConfigKeyStart))
                            {
                                swConfigStart = true;
                                // If those four characters are "0103", fwApiCfg becomes 0x0103 and
                                // the DR operating mode gets the low byte 0x03. A marker closer
                                // than 12 characters to the end of its field makes Substring
                                // throw, and the catch below logs it.
                                startstr = strTemp.Substring(strTemp.IndexOf(swConfigKeyStart) + 8, 4);
                                fwApiCfg = Convert.ToUInt16(startstr, 16);
                            }

                            if (swConfigStart)
                            {
                                FwAPIStr += strTemp;
                            }
                        }

                        if (FwAPIStr != "" && FwAPIStr.Length > 560)
                        {
                            strMisbApiCfg = FwAPIStr.Substring(FwAPIStr.IndexOf(swConfigKeyStart) + 8 + 400, 2);
                        }

                        // If no marker was found, fwApiCfg is still 0, so the operating mode is
                        // set to 0.
                        _DRdata._DROpModeSwConfig = (Byte)(fwApiCfg & 0xFF);
                    }
                    catch (System.Exception e)
                    {
                        AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                    }
                }
            }
            else
            {
                try
                {
                    Msg.Append(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "value [HEX]").Replace(" ", ""));

                    _DeviceSWConfig = Msg.ToString();

                    _RcvDeviceFWCfg(this, deviceEventArgs);
                }
                catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                }
            }
        }

        /// <summary>
        /// Position plus HDOP only. PDOP and VDOP are passed as 0, which ComputeNMEAxDOP treats as
        /// not supplied.
        /// </summary>
        private void SatInfoExtractGNS(ulong SequenceIndex, UInt16 Compound)
        {
            ComputeNMEAPosition(SequenceIndex, Compound);
            ComputeNMEAxDOP(0,
                            Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "HDOP"), System.Globalization.CultureInfo.InvariantCulture),
                            0
                            );
        }

        /// <summary>
        /// Stores the receiver-reported time to first fix and passes the same value to the device's
        /// TTFF timer.
        /// </summary>
        private void SatTTFF(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                _PVT.TimeToFix = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "ttff_ms"), System.Globalization.CultureInfo.InvariantCulture);
                _Device.StopTTFF(_PVT.TimeToFix);
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }



        /// <summary>
        /// Splits an NMEA ddmm.mmmm latitude after 2 characters and a dddmm.mmmm longitude after 3.
        /// For example, "4807.038" gives "48°07.038" and "01131.000" gives "011°31.000"; each is
        /// then converted to signed decimal degrees using the hemisphere letter. An empty field
        /// keeps the previous coordinate, which the accuracy step below still uses.
        /// </summary>
        private void ComputeNMEAPosition(ulong SequenceIndex, UInt16 Compound)
        {
            String Left = "";
            String Right = "";

            try
            {
                _PVT.LatNS = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "N/S");
                _PVT.LongEW = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "E/W");
                if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Lat").Length != 0)
                {
                    Left = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Lat").Remove(2);
                    Right = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Lat").Substring(2);

                    StringBuilder Msg = new StringBuilder(Left + "°" + Right);
                    _PVT.Lat = Msg.ToString();
                    _PVT.dLat = TCoordUtilities.ConvToDecDegrees(Left, Right, _PVT.LatNS);
                }

                if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Long").Length != 0)
                {
                    Left = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Long").Remove(3);
                    Right = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Long").Substring(3);
                    _PVT.dLong = TCoordUtilities.ConvToDecDegrees(Left, Right, _PVT.LongEW);

                    StringBuilder Msg = new StringBuilder(Left + "°" + Right);
                    _PVT.Long = Msg.ToString();
                }


                // 3D accuracy is computed only once altitude is known in this sequence. GGA parses
                // its altitude after calling this method, so on the first GGA of a sequence its
                // own position update gets only the 2D value.
                _PVT._2DPosAccuracy = objPositionAcc.calcError2DInMeters(_PVT.dLat, _PVT.dLong);
                if (_PVT.IsAltitudeMSL)
                {
                    _PVT._3DPosAccuracy = objPositionAcc.calcError3DInMeters(_PVT.dLat, _PVT.dLong, _PVT.AltitudeMSL);
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// The first timestamp of a sequence wins. It is also parsed as a number into the global
        /// UTCTimeReference, so "123519.00" gives 123519. IsUTCTime is set before that parse, so a
        /// timestamp that cannot be parsed stays as text and is not retried.
        /// </summary>
        private void ComputeNMEAUTCTime(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                if (!_PVT.IsUTCTime)
                {
                    _PVT.UTCTime = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Timestamp");
                    _PVT.IsUTCTime = true;
                    AppSettings.UTCTimeReference = double.Parse(_PVT.UTCTime, System.Globalization.CultureInfo.InvariantCulture);

                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Parses the GGA timestamp as HHmmss.fff in UTC. From the second parsed timestamp on, a
        /// gap of more than 1.2 s between consecutive GGA times adds one to No_fix_cnt;
        /// 12:35:19.000 followed by 12:35:21.000 is a 2 s gap and counts. No_fix_cnt lives in
        /// _DRInfo, so it starts again with each new DRInfo.
        /// </summary>
        private void ComputeNMEAUTCTimeGGA(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                string format = "HHmmss.fff";
                var expectedDifference = new TimeSpan(0, 0, 0, 1, 200);
                DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;

                DateTime currentDateTime;

                if (DateTime.TryParseExact(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Timestamp"), format, null, styles, out currentDateTime))
                {
                    _PrevTime = _NewTime;
                    _NewTime = currentDateTime;
                    // Year 1 means _PrevTime still holds the default DateTime, so there is no
                    // earlier timestamp to subtract. A time-only format gets the current date when
                    // parsed, so real values never have year 1.
                    if (_PrevTime.Year != 1)
                        _TimeInterval = _NewTime - _PrevTime;
                    if (_TimeInterval > expectedDifference)
                    {
                        _DRInfo.No_fix_cnt++;
                    }
                }
                else
                {
                    AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, " Unable to parse time string");
                }

                // When the parse fails, currentDateTime is DateTime.MinValue, so the text becomes
                // "00:00:00" if no earlier sentence of the sequence set the time.
                if (!_PVT.IsUTCTime)
                {
                    _PVT.UTCTime = currentDateTime.TimeOfDay.ToString();
                    _PVT.IsUTCTime = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// The first fix mode of a sequence wins and is copied into the DR accumulator. Key selects
        /// which entry of a keyed record is read; the assistance messages pass NoKey.
        /// </summary>
        private void ComputeNMEAFixMode(ulong SequenceIndex, UInt16 Compound, String Key)
        {
            try
            {
                if (!_PVT.IsFixMode)
                {
                    _PVT.FixMode = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "CurrentMode"));
                    _PVT.IsFixMode = true;
                    _DRInfo.FixMode = _PVT.FixMode;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Zero means not supplied. Each of the three DOPs keeps the first non-zero value of the
        /// sequence, so once GSA's full set or GGA's HDOP is stored, later sentences do not
        /// overwrite it.
        /// </summary>
        private void ComputeNMEAxDOP(double PDOP, double HDOP, double VDOP)
        {
            if ((PDOP != 0) && (!_PVT.IsPDOP))
            {
                _PVT.PDOP = PDOP;
                _PVT.IsPDOP = true;
            }
            if ((HDOP != 0) && (!_PVT.IsHDOP))
            {
                _PVT.HDOP = HDOP;
                _PVT.IsHDOP = true;
            }
            if ((VDOP != 0) && (!_PVT.IsVDOP))
            {
                _PVT.VDOP = VDOP;
                _PVT.IsVDOP = true;
            }
        }

        /// <summary>
        /// Position and the first-wins UTC time; GLL supplies no DOP, fix mode or satellite count.
        /// </summary>
        private void SatInfoExtractGLL(ulong SequenceIndex, UInt16 Compound)
        {
            ComputeNMEAPosition(SequenceIndex, Compound);
            ComputeNMEAUTCTime(SequenceIndex, Compound);
        }

        /// <summary>
        /// Handles position, HDOP, the time gap check, the TTFF timer, the satellite count, geoid
        /// separation and altitude. Quality 1 or 2 stops the TTFF timer. Any other value, including
        /// an empty field read as 0, reports no fix.
        /// </summary>
        private void SatInfoExtractGGA(ulong SequenceIndex, UInt16 Compound)
        {
            Int16 gpsFix = 0;

            ComputeNMEAPosition(SequenceIndex, Compound);

            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "HDOP").Length != 0)
            {
                ComputeNMEAxDOP(0,
                                Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "HDOP"), System.Globalization.CultureInfo.InvariantCulture),
                                0
                                );
            }

            ComputeNMEAUTCTimeGGA(SequenceIndex, Compound);

            // Convert.ToInt16 throws on non-numeric text. With no try in this method, the
            // dispatcher logs the error and the remaining fields of this sentence are skipped.
            if (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "GPSQual").Length != 0)
                gpsFix = Convert.ToInt16(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "GPSQual"));

            switch (gpsFix)
            {
                case 1:
                case 2:
                    _Device.StopTTFF(SequenceIndex, Compound);
                    break;
                case 0:
                default:
                    _Device.TTFFNoFixInfo(SequenceIndex, Compound);
                    break;
            }

            // Satellites used, geoid and altitude keep the first value of the sequence. GEOSep and
            // Alt are parsed with en-US rules, so '.' is the decimal separator whatever the
            // machine's culture.
            if (!_PVT.IsFixUsedNbSats &&
                (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Sats").Length != 0))
            {
                _PVT.FixUsedNbSats = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Sats"));
                _DRInfo.FixUsedNbSats = _PVT.FixUsedNbSats;
                _PVT.IsFixUsedNbSats = true;
            }

            if (!_PVT.IsGeoid && (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "GEOSep").Length != 0))
            {
                _PVT.Geoid = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "GEOSep"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                _PVT.IsGeoid = true;
            }

            if (!_PVT.IsAltitudeMSL && (_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Alt").Length != 0))
            {
                _PVT.AltitudeMSL = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Alt"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                _PVT.IsAltitudeMSL = true;
                _DRInfo.AltitudeMSL = _PVT.AltitudeMSL;
            }

            // Written on every GGA, so the last GGA of the sequence decides the published quality.
            _PVT.GPSQual = gpsFix;
        }

        /// <summary>
        /// IsHeading is set even when Trackgood is empty, so a later RMC in the same sequence
        /// cannot supply the heading. Speed in knots times 1.852 gives km/h. An empty Speed field
        /// throws, is logged, and leaves IsSpeedGround false.
        /// </summary>
        private void SatInfoExtractRMC(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                ComputeNMEAPosition(SequenceIndex, Compound);
                ComputeNMEAUTCTime(SequenceIndex, Compound);


                if (!_PVT.IsHeading)
                {
                    String HeadingString = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Trackgood");
                    if (HeadingString != "")
                    {
                        _PVT.Heading = Double.Parse(HeadingString, System.Globalization.CultureInfo.InvariantCulture);
                    }

                    _PVT.MagVarDir = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "MagVarDir");
                    _PVT.IsHeading = true;
                }

                if (!_PVT.IsSpeedGround)
                {
                    _PVT.SpeedGround = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Speed"), System.Globalization.CultureInfo.InvariantCulture) * 1.851999999984;
                    _PVT.IsSpeedGround = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Overwritten by each record; the last one of the sequence is published. A failure reaches
        /// the dispatcher's log.
        /// </summary>
        private void SatInfoExtractMPA(ulong SequenceIndex, UInt16 Compound)
        {
            _PVT.FilterMode = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "PosA");
        }
        /// <summary>
        /// Time follows the shared first-wins rule. Day, month and year are then stored as text
        /// once per sequence.
        /// </summary>
        private void SatInfoExtractZDA(ulong SequenceIndex, UInt16 Compound)
        {
            ComputeNMEAUTCTime(SequenceIndex, Compound);

            try
            {
                if (!_PVT.IsDMYW)
                {
                    _PVT.Day = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Day");
                    _PVT.Month = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Month");
                    _PVT.Year = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Year");
                    _PVT.IsDMYW = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Week and TOW are overwritten by every record. The satellite count is taken only if
        /// neither GGA nor an earlier TG has set it in this sequence, so whichever of the two comes
        /// first decides it.
        /// </summary>
        private void SatInfoExtractTG(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                _PVT.Week = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Week");
                _PVT.TOW = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "TOW");

                if (!_PVT.IsFixUsedNbSats)
                {
                    _PVT.FixUsedNbSats = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Tot-Sat"));
                    _DRInfo.FixUsedNbSats = _PVT.FixUsedNbSats;
                    _PVT.IsFixUsedNbSats = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Status 0 resets the device's RTC time to the default DateTime and stops there. Otherwise
        /// the ddMMyy date and the time cut at its '.' are parsed together, so a time of
        /// "123045.50" becomes "123045". A time with no '.' makes IndexOf return -1; Substring then
        /// throws, and the error is logged.
        /// </summary>
        private void SatInfoExtractRTCTIME(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                UInt16 rtcStatus = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "rtc_status"));

                if (rtcStatus == 0)
                {
                    try
                    {
                        _Device.RTCTime = new DateTime();
                    }
                    catch (System.Exception e)
                    {
                        AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, ToString() + ": " + e.ToString());
                    }
                    return;
                }

                string tmpDate = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Date");
                string tmpTime = _TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "Time");

                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "Date : " + tmpDate + " time: " + tmpTime);

                string format = "ddMMyy HHmmss";
                string inputDateTime = tmpDate + " " + tmpTime.Substring(0, tmpTime.IndexOf('.'));  //Remove milliseconds

                // The device's RTC wait is signalled only after a successful parse.
                _Device.RTCTime = DateTime.ParseExact(inputDateTime, format, System.Globalization.CultureInfo.InvariantCulture);

                if (_Device.WaitForRTCsem)
                {
                    _Device.stopAndSignalTimerWaiRTC();
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Stores the RMS value as EHPE; the last GST of the sequence wins.
        /// </summary>
        private void SatInfoExtractGST(ulong SequenceIndex, UInt16 Compound)
        {
            _PVT.EHPE = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, AppSettings.NoKey, "RMS"), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each key is one SBAS satellite. Status "1" marks it used; any other status marks it as
        /// reported but not used. Its signal value is stored without widening the C/N0 limits.
        /// </summary>
        private void SatInfoExtractNMEASBAS(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                foreach (String keyString in keyStrings)
                {
                    int PRN;
                    if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatID") != "")
                    {
                        PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatID"));

                        if (!_DSatInfo.ContainsKey(PRN))
                        {
                            SatInfo TmpSatInfo = new SatInfo(PRN);
                            _DSatInfo.Add(PRN, TmpSatInfo);
                        }

                        if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "Status") == "1")
                        {
                            _DSatInfo[PRN].IsUse4Fix = true;
                            _DSatInfo[PRN].Used4Fix = true;
                        }
                        else
                        {
                            _DSatInfo[PRN].IsUse4Fix = true;
                            _DSatInfo[PRN].Used4Fix = false;
                        }

                        if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "Elev") != "")
                        {
                            try
                            {
                                _DSatInfo[PRN].elevation = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Elev"));
                                // An elevation of 0 or less is stored but not flagged. Azimuth is
                                // flagged only when elevation is, so a satellite at or below the
                                // horizon has neither flag set.
                                if (_DSatInfo[PRN].elevation > 0)
                                {
                                    _DSatInfo[PRN].Iselevation = true;
                                }
                            }
                            catch (System.Exception e)
                            {
                                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                            }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "Azim") != "")
                        {
                            try
                            {
                                _DSatInfo[PRN].azimuth = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Azim"));
                                if (_DSatInfo[PRN].Iselevation)
                                {
                                    _DSatInfo[PRN].Isazimuth = true;
                                }
                            }
                            catch (System.Exception e)
                            {
                                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                            }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "Sig") != "")
                        {
                            _DSatInfo[PRN].Cno = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Sig"));
                            _DSatInfo[PRN].IsCNO = true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Creates or updates one satellite per key with elevation, azimuth and C/N0. PRNs 33 to 51
        /// are shifted by 87 first so that the entry falls in the SBAS range; 44 becomes 131.
        /// </summary>
        private void SatInfoExtractNMEAGSV(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                string Cno;
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                foreach (String keyString in keyStrings)
                {
                    Cno = "";
                    int PRN;
                    // An unparseable PRN throws out of the loop, and the keys after it in this
                    // sentence are skipped.
                    PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatPRN"));

                    if (SatTypeInfo.IsTranslatedSBASPRN(PRN))
                    {
                        PRN += 87;
                    }

                    if (!_DSatInfo.ContainsKey(PRN))
                    {

                        SatInfo TmpSatInfo = new SatInfo(PRN);
                        _DSatInfo.Add(PRN, TmpSatInfo);
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatElev") != "")
                    {
                        try
                        {
                            _DSatInfo[PRN].elevation = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatElev"));
                            if (_DSatInfo[PRN].elevation > 0)
                            {
                                _DSatInfo[PRN].Iselevation = true;
                            }
                        }
                        catch (System.Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                        }
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatAzim") != "")
                    {
                        try
                        {
                            _DSatInfo[PRN].azimuth = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatAzim"));
                            if (_DSatInfo[PRN].Iselevation)
                            {
                                _DSatInfo[PRN].Isazimuth = true;
                            }
                        }
                        catch (System.Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                        }
                    }

                    // C/N0 from GSV, RF and MTS widens CN0Limits; SBAS and binary satellite
                    // records do not.
                    Cno = _TDB.RecordValue(SequenceIndex, Compound, keyString, "SatC/N0");
                    if (Cno != "")
                    {
                        _DSatInfo[PRN].Cno = int.Parse(Cno);
                        _DSatInfo[PRN].IsCNO = true;
                        CN0Limits(_DSatInfo[PRN].Cno);
                    }
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Each non-empty key is a PRN used in the fix. Fix mode and the DOP set are read for every
        /// key, the empty one included, but ComputeNMEAFixMode and ComputeNMEAxDOP keep only the
        /// first values of the sequence.
        /// </summary>
        private void SatInfoExtractNMEAGSA(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                string tmpKey = "";

                foreach (String keyString in keyStrings)
                {
                    tmpKey = keyString;
                    if (keyString.Length != 0)
                    {
                        int tmpPRN = Int32.Parse(keyString);

                        if (!_DSatInfo.ContainsKey(tmpPRN))
                        {
                            SatInfo TmpSatInfo = new SatInfo(tmpPRN);
                            _DSatInfo.Add(tmpPRN, TmpSatInfo);
                        }
                        _DSatInfo[tmpPRN].IsUse4Fix = true;
                        _DSatInfo[tmpPRN].Used4Fix = true;
                    }

                    ComputeNMEAFixMode(SequenceIndex, Compound, tmpKey);
                    ComputeNMEAxDOP(Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, tmpKey, "PDOP"), System.Globalization.CultureInfo.InvariantCulture),
                                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, tmpKey, "HDOP"), System.Globalization.CultureInfo.InvariantCulture),
                                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, tmpKey, "VDOP"), System.Globalization.CultureInfo.InvariantCulture)
                                    );
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "SatInfoExtractNMEAGSA  " + e.ToString());
            }
        }

        /// <summary>
        /// Adds pseudorange, frequency and velocity for every PRN outside the GLONASS range. C/N0
        /// is taken only when no earlier parser stored a non-zero value. Every known, non-SBAS PRN,
        /// GLONASS included, is also added once to the ghost list used in Untracked mode.
        /// </summary>
        private void SatInfoExtractNMEAMTS(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                int PRN;
                foreach (String keyString in keyStrings)
                {
                    PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Sat-ID"));
                    if (!(SatTypeInfo.SatIdToSatType(PRN) == SatType.SAT_GLONASS))
                    {
                        if (!_DSatInfo.ContainsKey(PRN))
                        {
                            SatInfo TmpSatInfo = new SatInfo(PRN);
                            _DSatInfo.Add(PRN, TmpSatInfo);
                        }
                        _DSatInfo[PRN].PsR = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "PsR"), System.Globalization.CultureInfo.InvariantCulture);
                        _DSatInfo[PRN].IsPsR = true;
                        _DSatInfo[PRN].Freq = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Freq"), System.Globalization.CultureInfo.InvariantCulture);
                        _DSatInfo[PRN].IsFreq = true;

                        if (_DSatInfo[PRN].Cno == 0)
                        {
                            _DSatInfo[PRN].Cno = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "CN0"));
                            _DSatInfo[PRN].IsCNO = true;
                            CN0Limits(_DSatInfo[PRN].Cno);
                        }

                        _DSatInfo[PRN].Velx = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Velx"), System.Globalization.CultureInfo.InvariantCulture);
                        _DSatInfo[PRN].IsVelx = true;
                        _DSatInfo[PRN].Vely = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Vely"), System.Globalization.CultureInfo.InvariantCulture);
                        _DSatInfo[PRN].IsVely = true;
                        _DSatInfo[PRN].Velz = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Velz"), System.Globalization.CultureInfo.InvariantCulture);
                        _DSatInfo[PRN].IsVelz = true;
                    }
                    if ((SatTypeInfo.SatIdToSatType(PRN) != SatType.SAT_BAS) &&
                        (SatTypeInfo.SatIdToSatType(PRN) != SatType.SAT_UNKNOWN) &&
                        (!((_DSatInfoGhosts.Contains(PRN)))))
                    {
                        _DSatInfoGhosts.Add(PRN);
                    }
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Marks each listed satellite as used and stores its pseudorange, frequency and satellite
        /// position.
        /// </summary>
        private void SatInfoExtractNMEASAT(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                int PRN;
                foreach (String keyString in keyStrings)
                {
                    PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatID"));
                    if (!_DSatInfo.ContainsKey(PRN))
                    {
                        SatInfo TmpSatInfo = new SatInfo(PRN);
                        _DSatInfo.Add(PRN, TmpSatInfo);
                    }
                    _DSatInfo[PRN].Used4Fix = true;
                    _DSatInfo[PRN].IsUse4Fix = true;
                    _DSatInfo[PRN].PsR = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "PsR"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsPsR = true;
                    _DSatInfo[PRN].Freq = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Freq"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsFreq = true;
                    _DSatInfo[PRN].Satx = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Satx"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsSatx = true;
                    _DSatInfo[PRN].Saty = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Saty"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsSaty = true;
                    _DSatInfo[PRN].Satz = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "Satz"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsSatz = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Stores frequency, phase value and C/N0 for each satellite, overwriting any C/N0 an
        /// earlier parser set, and widens the C/N0 limits.
        /// </summary>
        private void SatInfoExtractNMEARF(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                int PRN;
                foreach (String keyString in keyStrings)
                {
                    PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatID"));
                    if (!_DSatInfo.ContainsKey(PRN))
                    {
                        SatInfo TmpSatInfo = new SatInfo(PRN);
                        _DSatInfo.Add(PRN, TmpSatInfo);
                    }
                    _DSatInfo[PRN].Freq = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatFreq"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsFreq = true;
                    _DSatInfo[PRN].PhaseN = double.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatPhN"), System.Globalization.CultureInfo.InvariantCulture);
                    _DSatInfo[PRN].IsPhaseN = true;
                    _DSatInfo[PRN].Cno = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "SatCN0"));
                    _DSatInfo[PRN].IsCNO = true;
                    CN0Limits(_DSatInfo[PRN].Cno);
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
            }
        }

        /// <summary>
        /// Reads up to 12 PRNs from fields 2 onward of the record's first entry and splits each
        /// into an age and a slot: age = (PRN-65)/32 and slot = PRN - 32*age. So 100 gives age 1
        /// and slot 68, and 70 gives age 0 and slot 70. An empty field ends the list; a list with
        /// fewer fields throws, and the error is logged.
        /// </summary>
        private void SatInfoExtractNMEAAGLO(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                int PRN;
                int sat_age, sat_slotID;

                ComputeNMEAFixMode(SequenceIndex, Compound, AppSettings.NoKey);

                for (int i = 0; i < 12; i++)
                {
                    List<string> keyValues = _TDB.RecordIndex(SequenceIndex, Compound).FirstKeyValue();
                    if (keyValues[2 + i].Length == 0)
                    {
                        break;
                    }

                    PRN = int.Parse(keyValues[2 + i]);
                    sat_age = (PRN - 65) / 32;
                    sat_slotID = PRN - 32 * sat_age;


                    if (!_DSatInfo.ContainsKey(sat_slotID))
                    {
                        SatInfo TmpSatInfo = new SatInfo(sat_slotID);
                        _DSatInfo.Add(sat_slotID, TmpSatInfo);
                    }
                    _DSatInfo[sat_slotID].EphemerisAge = sat_age;
                    _DSatInfo[sat_slotID].IsEphemerisAge = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "AAGLO_AGPS : " + e.ToString());
            }
        }

        /// <summary>
        /// Same layout, with age = (PRN-1)/32. So 40 gives age 1 and slot 8, and 5 gives age 0 and
        /// slot 5. The slot is the _DSatInfo key, so it shares an entry with that PRN.
        /// </summary>
        private void SatInfoExtractNMEAAGPS(ulong SequenceIndex, UInt16 Compound)
        {
            try
            {
                int PRN;
                int sat_age, sat_slotID;

                ComputeNMEAFixMode(SequenceIndex, Compound, AppSettings.NoKey);

                for (int i = 0; i < 12; i++)
                {
                    List<string> keyValues = _TDB.RecordIndex(SequenceIndex, Compound).FirstKeyValue();
                    if (keyValues[2 + i].Length == 0)
                    {
                        break;
                    }

                    PRN = int.Parse(keyValues[2 + i]);
                    sat_age = (PRN - 1) / 32;
                    sat_slotID = PRN - 32 * sat_age;


                    if (!_DSatInfo.ContainsKey(sat_slotID))
                    {
                        SatInfo TmpSatInfo = new SatInfo(sat_slotID);
                        _DSatInfo.Add(sat_slotID, TmpSatInfo);
                    }
                    _DSatInfo[sat_slotID].EphemerisAge = sat_age;
                    _DSatInfo[sat_slotID].IsEphemerisAge = true;
                }
            }
            catch (System.Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "AAGLO_AGPS : " + e.ToString());
            }
        }

        /// <summary>
        /// One key per tracked satellite. A satellite with both C/N0 and elevation at 0 is marked
        /// not used; any other is marked used. Failures are caught per key, so one bad entry does
        /// not drop the rest.
        /// </summary>
        private void SatInfoExtract(ulong SequenceIndex, UInt16 Compound)
        {
            int PRN;
            List<string> keyStrings = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

            foreach (String keyString in keyStrings)
            {
                try
                {
                    PRN = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "svid"));
                    if (!_DSatInfo.ContainsKey(PRN))
                    {
                        SatInfo TmpSatInfo = new SatInfo(PRN);
                        _DSatInfo.Add(PRN, TmpSatInfo);
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "elev") != "")
                    {
                        try
                        {
                            _DSatInfo[PRN].elevation = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "elev"));
                            if (_DSatInfo[PRN].elevation > 0)
                            {
                                _DSatInfo[PRN].Iselevation = true;
                            }
                        }
                        catch (System.Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                        }
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, keyString, "azim") != "")
                    {
                        try
                        {
                            _DSatInfo[PRN].azimuth = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "azim"));
                            if (_DSatInfo[PRN].Iselevation)
                            {
                                _DSatInfo[PRN].Isazimuth = true;
                            }
                        }
                        catch (System.Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, e.ToString());
                        }
                    }
                    _DSatInfo[PRN].Cno = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "cno"));
                    _DSatInfo[PRN].IsCNO = true;
                    _DSatInfo[PRN].Channel = int.Parse(_TDB.RecordValue(SequenceIndex, Compound, keyString, "chn"));
                    _DSatInfo[PRN].IsChannel = true;
                    if ((_DSatInfo[PRN].Cno == 0) && (_DSatInfo[PRN].elevation == 0))
                    {
                        _DSatInfo[PRN].IsUse4Fix = true;
                        _DSatInfo[PRN].Used4Fix = false;
                    }
                    else
                    {
                        _DSatInfo[PRN].IsUse4Fix = true;
                        _DSatInfo[PRN].Used4Fix = true;
                    }
                }
                catch (System.Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString());
                }
            }
        }

        /// <summary>
        /// Overwrites all three DOPs each time, without the first-wins flags used for NMEA. A
        /// failure reaches the dispatcher's log.
        /// </summary>
        private void Dop(ulong SequenceIndex, UInt16 CompoundID)
        {
            _PVT.HDOP = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "hDOP"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.PDOP = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "pDOP"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.VDOP = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "vDOP"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
        }

        /// <summary>
        /// Stops the TTFF timer on every position record, then stores decimal degrees and builds
        /// degree and minute text from them. A negative latitude or longitude gives S or W; zero or
        /// positive gives N or E.
        /// </summary>
        private void Position(ulong SequenceIndex, UInt16 CompoundID)
        {
            double Left = 0;
            double Right = 0;

            _Device.StopTTFF(SequenceIndex, CompoundID);

            _PVT.dLat = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "lat"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.dLong = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "lon"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

            TCoordUtilities.ConvDecDeg2DDMM(_PVT.dLat, ref Left, ref Right);
            _PVT.Lat = Left.ToString("00") + "°" + Right.ToString("00.000000", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";
            TCoordUtilities.ConvDecDeg2DDMM(_PVT.dLong, ref Left, ref Right);
            _PVT.Long = Left.ToString("000") + "°" + Right.ToString("00.000000", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "'";
            if (_PVT.dLat < 0)
            {
                _PVT.LatNS = "S";
            }
            else
            {
                _PVT.LatNS = "N";
            }
            if (_PVT.dLong < 0)
            {
                _PVT.LongEW = "W";
            }
            else
            {
                _PVT.LongEW = "E";
            }

            _PVT.AltitudeMSL = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "hMSL"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _DRInfo.AltitudeMSL = _PVT.AltitudeMSL;
            double lTemp = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "height"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

            // Geoid is height minus hMSL, so 100.5 and 52.3 give 48.2. A height of exactly 0 is
            // treated as absent and gives 0.
            if (lTemp != 0)
            {
                _PVT.Geoid = lTemp - _PVT.AltitudeMSL;
            }
            else
            {
                _PVT.Geoid = 0;
            }

            // Runs the two accuracy computations concurrently and returns once both have finished;
            // each writes a different field.
            Parallel.Invoke(() => _PVT._2DPosAccuracy = objPositionAcc.calcError2DInMeters(_PVT.dLat, _PVT.dLong),
                            () => _PVT._3DPosAccuracy = objPositionAcc.calcError3DInMeters(_PVT.dLat, _PVT.dLong, _PVT.AltitudeMSL));
        }

        /// <summary>
        /// Ground speed and heading are overwritten as received, with no unit scaling.
        /// </summary>
        private void Speed(ulong SequenceIndex, UInt16 CompoundID)
        {
            _PVT.SpeedGround = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "gSpeed"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.Heading = double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "heading"), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
        }

        /// <summary>
        /// GPS time of week and week number, stored as text as received.
        /// </summary>
        private void TimeGps(ulong SequenceIndex, UInt16 CompoundID)
        {
            _PVT.TOW = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "iTOW");
            _PVT.Week = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "week");
        }

        /// <summary>
        /// Width 2 right-aligns minutes and seconds with spaces, not zeros: hour "9", min "5" and
        /// sec "7" give "9: 5: 7".
        /// </summary>
        private void TimeUTC(ulong SequenceIndex, UInt16 CompoundID)
        {
            _PVT.Day = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "day");
            _PVT.Month = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "month");
            _PVT.Year = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "year");
            _PVT.UTCTime = String.Format("{0}:{1,2}:{2,2}", _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "hour"), _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "min"), _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "sec"));
        }

        /// <summary>
        /// A fixStat of 1 reports no fix to the TTFF timer; every other value, 0 included, stops
        /// it.
        /// </summary>
        private void Fix(ulong SequenceIndex, UInt16 CompoundID)
        {
            _PVT.FixMode = Int32.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "fixStat"));
            if (_PVT.FixMode == 1)
            {
                _Device.TTFFNoFixInfo();
            }
            else
            {
                _Device.StopTTFF(SequenceIndex, CompoundID);
            }
        }

        /// <summary>
        /// Raised with empty arguments; the record's fields are not read.
        /// </summary>
        private void CYRIVEL_PasswordGenError(ulong SequenceIndex, UInt16 CompoundID)
        {
            _CYRIVEL_RcvPasswordGenError(this, new EventArgs());
        }

        /// <summary>
        /// Forwards the generated password only in text mode; in binary mode the record is ignored.
        /// </summary>
        private void CYRIVEL_PasswordGenRtn(ulong SequenceIndex, UInt16 CompoundID)
        {
            try
            {
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                {
                    CYRIVEL_RcvPasswordGenEventArgs argObj = new CYRIVEL_RcvPasswordGenEventArgs();
                    argObj.password = _TDB.RecordValue(SequenceIndex, CompoundID, AppSettings.NoKey, "password");
                    _CYRIVEL_RcvPasswordGen(this, argObj);
                }
            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DB_SUPERVISOR, "CYRIVEL-Password return error :" + e.ToString());
            }
        }

        /// <summary>
        /// Reports a successful seed load; CYRIVEL_SatSeedError raises the same event with success
        /// false.
        /// </summary>
        private void CYRIVEL_SatSeedOk(ulong SequenceIndex, UInt16 CompoundID)
        {
            CYRIVEL_SatSeedEventArgs argObj = new CYRIVEL_SatSeedEventArgs();
            argObj.success = true;
            _CYRIVEL_SatSeed(this, argObj);
        }

        private void CYRIVEL_SatSeedError(ulong SequenceIndex, UInt16 CompoundID)
        {
            CYRIVEL_SatSeedEventArgs argObj = new CYRIVEL_SatSeedEventArgs();
            argObj.success = false;
            _CYRIVEL_SatSeed(this, argObj);
        }
    }
}
