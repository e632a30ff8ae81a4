/*
 * Turns the records decoded for one GNSS device into position, time, satellite and dead-reckoning
 * state for each sequence, and forwards command replies to the product meta-data. The registered
 * record store raises a record event for each decoded message. TDataSupervisor_DBRecEvent picks a
 * handler by compound ID from one of four tables, and each handler reads fields through
 * _TDB.RecordValue into _PVT, _DRInfo or _DSatInfo. When the store raises its sequence event,
 * those accumulators are cloned under _LockObj, published to the GNSS and DR meta-data, passed to
 * the device trigger, and reset. Other threads read only the clones, through the GetThreadSafe
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;
using Tools;
using static Tools.ApplicationSystem;
using Tools.GNSS;
using DictionnaryUtils = Tools.DictionnaryUtils;

namespace GNSSStationCore
{
    public class TDataSupervisor
    {

        /// <summary>
        /// Record store that every handler reads its fields from. Only RegisterDataBase sets it, so
        /// it is null until then, and AddDiscoveredNMEA and all handlers depend on it being
        /// registered first.
        /// </summary>
        private TDataBaseBinary _TDB;
        /// <summary>
        /// Accumulator for the current sequence's position, time, DOP, fix and CPU fields. The
        /// sequence event replaces it with a fresh instance, so its Is… flags mean "already written
        /// in this sequence" and make many handlers keep the first value they see.
        /// </summary>
        private TPVT.PVTInfo _PVT;
        /// <summary>
        /// Wrapper that is refreshed from _PVT at the end of each sequence and then cloned into
        /// _PVTCopy. It is cleared and replaced by a new instance after every sequence.
        /// </summary>
        private TPVT _TPVT;
        /// <summary>
        /// DR data refreshed from _DRInfo at the end of each sequence. Unlike _TPVT it is cleared
        /// and reused rather than replaced. The calibration and SW config handlers also write flags
        /// straight onto it instead of onto _DRInfo.
        /// </summary>
        private TDRData _DRdata;
        /// <summary>
        /// DR accumulator for the current sequence. Sensor handlers append samples to its lists and
        /// create each list on first use, because the sequence event swaps in a new instance whose
        /// lists start out unset.
        /// </summary>
        private TDRData.DRInfo _DRInfo;
        /// <summary>
        /// Clone of _TPVT taken under _LockObj at the end of a sequence. It is null until the first
        /// sequence event, and GetThreadSafeTPVTCopy returns it.
        /// </summary>
        private TPVT _PVTCopy;
        /// <summary>
        /// Container handed to the GNSS meta-data. The constructor stamps it with the device name,
        /// and each sequence event points its allSatInfo at the latest satellite clone.
        /// </summary>
        private AllSatInfo _AllSatInfo;
        /// <summary>
        /// Clone of _DSatInfo from the last completed sequence. It is returned by
        /// GetThreadSafeSatInfoCopy and also placed into _AllSatInfo.
        /// </summary>
        private DictionnaryUtils.CloneableDictionary<int, SatInfo> _SatInfCopy;
        /// <summary>
        /// Clone of _DRdata from the last completed sequence, returned by GetThreadSafeDRDataCopy.
        /// </summary>
        private TDRData _DRDataCopy;
        /// <summary>
        /// Held both while the sequence event refreshes and clones the three snapshots and while
        /// each getter reads one. A getter therefore runs entirely before or entirely after that
        /// refresh.
        /// </summary>
        private readonly object _LockObj;
        /// <summary>
        /// Software-version entries already published. SWVerExtract adds the new ones and clears
        /// the list when a reply brings nothing new.
        /// </summary>
        private List<String> _LFWInfo;
        /// <summary>
        /// SW config text built up across a series of reply messages by SWConfigExtract. It is
        /// emptied when a new series starts, that is, when the message counter is 0.
        /// </summary>
        private String _DeviceSWConfig = "";
        /// <summary>
        /// Set only when the number of appended SW config entries reaches the count announced in
        /// the reply. It is reset to false when a new series starts.
        /// </summary>
        private Boolean _SWConfigReceived;
        /// <summary>
        /// SW config data entries appended so far in the current series. It goes back to 0 when the
        /// series completes, and that 0 marks the start of the next series.
        /// </summary>
        private int _NbSWConfigMsgReceived;
        /// <summary>
        /// Threshold compared with the DRLIB version the product reports. At or above it, gyro
        /// temperatures from sensor message 24 are divided by 256.
        /// </summary>
        private VersionNumber DRLIB_4_7_1_version_number = new VersionNumber("DRLIB_4.7.1");

        // handle calculate TTFF
        private DateTime _NewTime;
        /// <summary>
        /// _NewTime and _PrevTime hold the last two GGA timestamps parsed by ComputeNMEAUTCTimeGGA,
        /// and _TimeInterval is their difference. The interval keeps its previous value while
        /// _PrevTime is still the default DateTime, whose year is 1. None of the three is reset
        /// between sequences.
        /// </summary>
        private DateTime _PrevTime;
        private TimeSpan _TimeInterval;

        //handle logging
        private List<DataLogging> LogRecords = new List<DataLogging>();
        /// <summary>
        /// Last status parsed from a $PSTMLOGSTATUS reply. It is null until one arrives, and while
        /// it is null LoadDataLoggingRecords returns false. HdlrDataLoggingQuery compares the
        /// collected LogRecords against its used_entries.
        /// </summary>
        private DataLoggingStatus DLS;

        /// <summary>
        /// Satellites seen in the current sequence. Binary and NMEA 3.x records key them by
        /// satellite ID, while NMEA 4.10 GSV keys them by the band key from PRNMapping. All
        /// extractors merge into the same entry for a given key, and the sequence event clears it.
        /// </summary>
        private DictionnaryUtils.CloneableDictionary<int, SatInfo> _DSatInfo;
        /// <summary>
        /// PRNs, grouped by constellation, that a 4.10 GSA listed as used before any GSV entry
        /// existed for them. ComputeGSV410 checks this cache when it creates or updates entries, so
        /// GSA and GSV can arrive in either order within one sequence.
        /// </summary>
        private Dictionary<GNSS.Constellation, List<int>> _DCacheSatInfo;
        /// <summary>
        /// Satellite IDs from $PSTMTS records whose constellation is neither SBAS nor negative. It
        /// is handed to the trigger together with _DSatInfo and cleared after every sequence.
        /// </summary>
        private List<int> _DSatInfoGhosts;
        /// <summary>
        /// Calculator for the 2D and 3D position error in metres, taken once from the GNSS
        /// meta-data in the constructor. The NMEA and binary position handlers call it on every fix
        /// they parse.
        /// </summary>
        private TPositionAccuracy objPositionAcc;

        private const int MAX_CHANNEL = 24;

        /// <summary>
        /// Static logger shared by all instances and by the nested factory classes. Those classes
        /// have no instance of their own, so they log their parse failures through it.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)GroupID.MANAGER, (int)ID.SUPERVISOR, Vortex.Collect);
        /// <summary>
        /// Delegate types for the three public events. The constructor gives each event an empty
        /// handler, so it can be invoked without a null check.
        /// </summary>
        public delegate void NewSatInfo(string Device);
        public delegate void NewPVTInfo(object sender, InfoEventArgs e);
        public delegate void NewDRInfo(object sender, InfoEventArgs e);
        public event TDataSupervisor.NewSatInfo _NewSatInfo;
        public event TDataSupervisor.NewPVTInfo _NewPVTInfo;
        public event TDataSupervisor.NewDRInfo _NewDRInfo;

        /// <summary>
        /// Almanac record and its sequence index, saved by the $PSTMALMANAC handler.
        /// AlmanachCompute consumes both at the end of the sequence and then sets PSeq back to
        /// null, so each saved record is processed once.
        /// </summary>
        private TDbinRecord PSeq;
        private ulong PSeqSequenceIndex;

        /// <summary>
        /// The root Meta-data handle for this Device. Used to update this device's
        /// volatile meta-data section.
        /// </summary>
        private IMetaData IMD;
        /// <summary>
        /// Name used to look up this device's trigger and product through GSM, and stamped on
        /// published acknowledgements. It holds the same constructor value as _Device.
        /// </summary>
        private string DeviceName;

        /// <summary>
        /// Decoder type
        /// </summary>
        private Decoder.DECODER_TYPE Decoder_type;

        /// <summary>
        /// Active NMEA settings
        /// </summary>
        private NMEASettings nmeaSettings;

        /// <summary>
        /// LocalSequenceIndex
        /// </summary>
        private ulong LocalSeqIndex;
        /// <summary>
        /// Handler tables filled once by Initialize_DBRecEventHandlers. Binary messages are keyed
        /// by their 16-bit message ID. Standard NMEA uses a key built from the command ID's low
        /// byte and a constellation. Proprietary and DR sentences are keyed by the full command ID
        /// that nmeaSettings returns.
        /// </summary>
        private Dictionary<UInt16, DBRecEvent_Handler> DBRecEventHandlers_bynary;
        private Dictionary<UInt32, DBRecEvent_Handler> DBRecEventHandlers_nmea_std;
        private Dictionary<UInt32, DBRecEvent_Handler> DBRecEventHandlers_nmea_pst;
        private Dictionary<UInt32, DBRecEvent_Handler> DBRecEventHandlers_dr;

        /// <summary>
        /// The complete SW config text once IsSWConfigReceived is true. While a series is still
        /// arriving it holds only the part gathered so far.
        /// </summary>
        public String GetDeviceSWConfig
        {
            get { return _DeviceSWConfig; }
        }

        public Boolean IsSWConfigReceived
        {
            get { return _SWConfigReceived; }
        }

        /// <summary>
        /// Ceil N0 to display
        /// </summary>
        public int CnoMin
        {
            get;
            set;
        }

        /// <summary>
        /// CnoMin and CnoMax are the running extremes of every C/N0 passed to CN0Limits, and the
        /// two Is… flags say whether each bound has been set yet. The sequence event does not reset
        /// them, so they span sequences until a caller clears the flags through the public setters.
        /// </summary>
        public int CnoMax
        {
            get;
            set;
        }

        public Boolean IsCnoMin
        {
            get;
            set;
        }

        public Boolean IsCnoMax
        {
            get;
            set;
        }

        /// <summary>
        /// Device name copied into each published InfoEventArgs and into the software-version
        /// arguments. The constructor sets it to the same value as DeviceName.
        /// </summary>
        public string _Device
        {
            get;
            set;
        }

        /// <summary>
        /// The order matters here. nmeaSettings must be stored before Initialize_DBRecEventHandlers
        /// runs, because the NMEA tables are keyed by the command IDs it returns, and IMD must be
        /// set before objPositionAcc is read from it. No record store is attached yet;
        /// RegisterDataBase attaches one.
        /// </summary>
        public TDataSupervisor(string Device, IMetaData imetadata, Decoder.DECODER_TYPE decoder_type, NMEASettings nMEASettings)
        {
			IMD = imetadata;
            DeviceName = Device;
            Decoder_type = decoder_type;
            nmeaSettings = nMEASettings;
            Initiliaze_Events_and_EventsProxy();
            _LFWInfo = new List<string>();
            _DSatInfo = new DictionnaryUtils.CloneableDictionary<int, SatInfo>();
            _DCacheSatInfo = new Dictionary<GNSS.Constellation, List<int>>();
            _DSatInfoGhosts = new List<int>();
            _PVT = new TPVT.PVTInfo();
            _TPVT = new TPVT();
            _DRdata = new TDRData();
            _DRInfo = new TDRData.DRInfo();
            // The reference position that every 2D and 3D accuracy value is measured against:
            // the device's own, set from the positioning view.
            objPositionAcc = IMD.GetGNSS().PositionAccuracy;
            _Device = Device;
            _LockObj = new Object();

            _NewTime = new DateTime();
            _PrevTime = new DateTime();
            _TimeInterval = new TimeSpan();
            _AllSatInfo = new AllSatInfo();

            _AllSatInfo.device = Device;

            Initialize_DBRecEventHandlers();

        }

        /// <summary>
        /// Gives each public event a no-op subscriber, so raising it never meets a null delegate
        /// even when nobody else has subscribed.
        /// </summary>
        private void Initiliaze_Events_and_EventsProxy()
        {
            _NewSatInfo = delegate(string e) { };       //Empty Event handler for carteresian location update control
            _NewPVTInfo = delegate(object e, InfoEventArgs y) { };  // Empty Event handler for PVT and DR Modeule
            _NewDRInfo = delegate(object e, InfoEventArgs y) { };  // Empty Event handler for Dr module
        }

        /// <summary>
        /// Returns the PVT clone from the last completed sequence, or null before the first one.
        /// The same object is returned until the next sequence event replaces it, so every caller
        /// shares that instance.
        /// </summary>
        public TPVT GetThreadSafeTPVTCopy()
        {
            lock (_LockObj)
            {
                return _PVTCopy;
            }
        }

        /// <summary>
        /// Returns the DR clone from the last completed sequence, or null before the first one. It
        /// is replaced, not modified, at each sequence end.
        /// </summary>
        public TDRData GetThreadSafeDRDataCopy()
        {
            lock (_LockObj)
            {
                return _DRDataCopy;
            }
        }

        /// <summary>
        /// Returns the satellite dictionary cloned at the last sequence end, or null before the
        /// first one. _AllSatInfo refers to the same object.
        /// </summary>
        public DictionnaryUtils.CloneableDictionary<int, SatInfo> GetThreadSafeSatInfoCopy()
        {
            lock (_LockObj)
            {
                return _SatInfCopy;
            }
        }

        /// <summary>
        /// Passes a newly seen NMEA command on to the registered store. _TDB must already be set by
        /// RegisterDataBase.
        /// </summary>
        public void AddDiscoveredNMEA(NMEA.Command cmd)
        {
            _TDB.AddDiscoveredNMEA(cmd);
        }

        /// <summary>
        /// Attaches the store and subscribes both handlers. Calling it twice on the same store
        /// subscribes twice, and each event would then run the handlers twice.
        /// </summary>
        public void RegisterDataBase(TDataBaseBinary db)
        {
            _TDB = db;
            _TDB._NewSequenceEvent += new NewSequenceEvent(TDataSupervisor_DBSeqEvent);
            _TDB._NewRecordEvent += new NewRecordEvent(TDataSupervisor_DBRecEvent);
        }

        /// <summary>
        /// With enable false this only stores db, without subscribing. With enable true it ignores
        /// db and subscribes the handlers to the store already held, or does nothing if none is
        /// held. A store is therefore attached by one false call and switched on by a later true
        /// call.
        /// </summary>
        public void RegisterDataBase(TDataBaseBinary db, Boolean enable)
        {
            if (enable)
            {
                if (_TDB != null)
                {
                    _TDB._NewSequenceEvent += new NewSequenceEvent(TDataSupervisor_DBSeqEvent);
                    _TDB._NewRecordEvent += new NewRecordEvent(TDataSupervisor_DBRecEvent);
                }
                return;
            }
            _TDB = db;
        }

        /// <summary>
        /// Ends a sequence. It snapshots and clones the accumulators, stamps a product sequence,
        /// publishes PVT, satellites and DR data, lets the trigger compute test-plan satellites and
        /// the almanac, and then resets every accumulator. Handlers running after this point write
        /// into the fresh objects of the next sequence.
        /// </summary>
        private void TDataSupervisor_DBSeqEvent(object sender, DBEventArgs e)
        {
            // Refresh copies the accumulators into the wrappers, and the clones are what readers
            // and meta-data receive. The originals are reset further down, so the copies must be
            // taken first.
            lock (_LockObj)
            {
                _TPVT.Refresh(_PVT);
                _DRdata.Refresh(_DRInfo);
                _PVTCopy = (TPVT)_TPVT.Clone();
                _SatInfCopy = _DSatInfo.Clone();
                _DRDataCopy = (TDRData)_DRdata.Clone();
            }

            // LocalSeqIndex is this supervisor's own counter, post-incremented, and is separate
            // from the store's e.SequenceIndex. The first product sequence gets 0.
            IMD.GetProduct().AddSequence(DateTime.Now, LocalSeqIndex++);
            
            _AllSatInfo.allSatInfo = _SatInfCopy;

            InfoEventArgs InfoArg = new InfoEventArgs();
            InfoArg.Device = _Device;
            InfoArg.SeqIdx = e.SequenceIndex;

            IMD.GetGNSS().SetPVT(_PVTCopy);
            IMD.GetGNSS().SetAllSatInfo(_AllSatInfo);
            IMD.GetDR().SetDR(_DRDataCopy);
            
            // Receives the live _DSatInfo and ghost list, not the clones, so this call must stay
            // before the Clear calls below or the trigger would see empty collections.
            GSM.GetTrigger(DeviceName).ComputeSatForTestPlan(_DSatInfo, _DSatInfoGhosts);


            // compute almanach here
            AlmanachCompute();

            // Reset for the next sequence. The new PVT and DR info objects start with every
            // first-write-wins flag cleared, _DRdata is cleared and reused, and the GSA cache and
            // the ghosts start empty.
            _DSatInfo.Clear();
            _DCacheSatInfo.Clear();
            _DSatInfoGhosts.Clear();
            _PVT = new TPVT.PVTInfo();
            _TPVT.Clear();
            _TPVT = new TPVT();

            _DRInfo = new TDRData.DRInfo();
            _DRdata.Clear();

       }

        /// <summary>
        /// Builds the four dispatch tables, each only while it is still null, so a repeated call
        /// keeps the existing tables. An exception while building is logged instead of leaving the
        /// constructor.
        /// </summary>
        private void Initialize_DBRecEventHandlers()
        {
            try
            {
                // Several binary IDs share SWConfigSetPar. 0x2AFA has its own handler because its
                // value field is parsed as signed.
                if (DBRecEventHandlers_bynary == null)
                {
                    DBRecEventHandlers_bynary = new Dictionary<UInt16, DBRecEvent_Handler>(18);
                    DBRecEventHandlers_bynary[304] = SatInfoExtract;  // 0x130
                    DBRecEventHandlers_bynary[258] = Position;  // 0x102
                    DBRecEventHandlers_bynary[259] = Fix;     // 0x103
                    DBRecEventHandlers_bynary[260] = Dop;     // 0x104
                    DBRecEventHandlers_bynary[274] = Speed;   // 0x112
                    DBRecEventHandlers_bynary[288] = TimeGps; // 0x120
                    DBRecEventHandlers_bynary[289] = TimeUTC; // 0x121
                    DBRecEventHandlers_bynary[10784] = SWVerExtract;  // 0x2A20
                    DBRecEventHandlers_bynary[10995] = SWConfigExtract;  // 0x2AF3
                    DBRecEventHandlers_bynary[10998] = SWConfigSetPar;  //0X2AF6
                    DBRecEventHandlers_bynary[10999] = SWConfigSetPar;//0X2AF7
                    DBRecEventHandlers_bynary[11000] = SWConfigSetPar;  ////0X2AF8
                    DBRecEventHandlers_bynary[11001] = SWConfigSetPar; //0x2AF9
                    DBRecEventHandlers_bynary[11003] = SWConfigSetPar; //0x2AFB
                    DBRecEventHandlers_bynary[11002] = SWConfigSetParBinSigned;   //0x2AFA
                }
                if (DBRecEventHandlers_nmea_std == null)
                {
                    // Key = command ID low byte OR (constellation << 10), which gives GSV and GSA
                    // one entry per constellation. Sentences without a constellation (GNS, GLL,
                    // GGA, RMC, ZDA, GST) use the low byte alone. Example: low byte 0x05 with
                    // constellation value 2 gives 0x05 | 0x800 = 0x805.
                    DBRecEventHandlers_nmea_std = new Dictionary<UInt32, DBRecEvent_Handler>();
                    //GPS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GPS << 10)] = SatInfoExtractNMEAGSV_GPS;
                    //GLONASS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GLONASS << 10)] = SatInfoExtractNMEAGSV_GLONASS;
                    //BEIDOU
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.BEIDOU << 10)] = SatInfoExtractNMEAGSV_BEIDOU;
                    //IRNSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.IRNSS << 10)] = SatInfoExtractNMEAGSV_IRNSS;
                    //GALILEO
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GALILEO << 10)] = SatInfoExtractNMEAGSV_GALILEO;
                    //GNSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GENERIC << 10)] = SatInfoExtractNMEAGSV_GNSS;
                    //QZSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSV") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.QZSS << 10)] = SatInfoExtractNMEAGSV_QZSS;

                    //GPS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GPS << 10)] = SatInfoExtractNMEAGSA_GPS;
                    //GLONASS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GLONASS << 10)] = SatInfoExtractNMEAGSA_GLONASS;
                    //BEIDOU
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.BEIDOU << 10)] = SatInfoExtractNMEAGSA_BEIDOU;
                    //IRNSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.IRNSS << 10)] = SatInfoExtractNMEAGSA_IRNSS;
                    //GALILEO
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GALILEO << 10)] = SatInfoExtractNMEAGSA_GALILEO;
                    //GNSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.GENERIC << 10)] = SatInfoExtractNMEAGSA_GNSS;
                    //QZSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGSA") & 0xFF) | ((uint)Tools.GNSS.GNSS.Constellation.QZSS << 10)] = SatInfoExtractNMEAGSA_QZSS;

                    //GNSS
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGNS") & 0xFF)] = SatInfoExtractGNS;
                    //GLL
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGLL") & 0xFF)] = SatInfoExtractGLL;
                    //GGA
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGGA") & 0xFF)] = SatInfoExtractGGA;
                    //RMC
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPRMC") & 0xFF)] = SatInfoExtractRMC;
                    //ZDA
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPZDA") & 0xFF)] = SatInfoExtractZDA;

                    //GST
                    DBRecEventHandlers_nmea_std[(nmeaSettings.GetCommandId("$GPGST") & 0xFF)] = SatInfoExtractGST;
                }

                // Proprietary sentences are keyed by the full command ID and looked up unmasked.
                // Several OK and error replies share one handler, for example all the AGPS v8
                // acknowledgements.
                if (DBRecEventHandlers_nmea_pst == null)
                {
                    DBRecEventHandlers_nmea_pst = new Dictionary<UInt32, DBRecEvent_Handler>();
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMPA")] = SatInfoExtractMPA;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMTS")] = SatInfoExtractNMEAMTS;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSAT")] = SatInfoExtractNMEASAT;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMRF")] = SatInfoExtractNMEARF;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMAGLO")] = SatInfoExtractNMEAAGLO;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMAGPS")] = SatInfoExtractNMEAAGPS;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSBAS")] = SatInfoExtractNMEASBAS;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMCPU")] = ExtractCPUinfo;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMTG")] = SatInfoExtractTG;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMRTCTIME")] = SatInfoExtractRTCTIME;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMVER")] = SWVerExtract;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMTTFF")] = SatTTFF;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMALMANAC")] = Almanach;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSWCONFIG")] = SWConfigExtract;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSETPAR")] = SWConfigSetPar;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSETPAROK")] = SWConfigSetParAck;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSETPARERROR")] = SWConfigSetParNAck;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMLOGSTATUS")] = HdlrDataLoggingStatus;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMLOGQUERY")] = HdlrDataLoggingQuery;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSPASSGENERROR")] = CYRIVEL_PasswordGenError;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSPASSRTN")] = CYRIVEL_PasswordGenRtn;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSATSEEDOK")] = CYRIVEL_SatSeedOk;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSATSEEDERROR")] = CYRIVEL_SatSeedError;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMVERERROR")] = ReadSWVersionError;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSAVEPARERROR")] = SaveParError;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSAVEPAROK")] = SaveParOK;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPS8PASSRTN")] = CYRIVEL_PasswordGenRtn8;
                    
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMEPHEMOK")] = CYRIVEL_LoadEphemOk;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMEPHEMERROR")] = CYRIVEL_LoadEphemError;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMALMANACOK")] = CYRIVEL_LoadAlmanacOk;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMALMANACERROR")] = CYRIVEL_LoadAlmanacError;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMINITTIMEOK")] = CYRIVEL_InitTimeOk;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMINITTIMEERROR")] = CYRIVEL_InitTimeError;

                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDPROPERROR")] = CYRIVEL_Agps8_Error;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDPKTERROR")] = CYRIVEL_Agps8_Error;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSLOTFRQERROR")] = CYRIVEL_Agps8_Error;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSBLKTYPEERROR")] = CYRIVEL_Agps8_Error;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDBEGINERROR")] = CYRIVEL_Agps8_Error;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDPROPOK")] = CYRIVEL_Agps8_Ok;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDPKTOK")] = CYRIVEL_Agps8_Ok;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSLOTFRQOK")] = CYRIVEL_Agps8_Ok;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSBLKTYPEOK")] = CYRIVEL_Agps8_Ok;
                    DBRecEventHandlers_nmea_pst[nmeaSettings.GetCommandId("$PSTMSTAGPSSEEDBEGINOK")] = CYRIVEL_Agps8_Ok;
                }

                // DR sentences, including each numbered $PSTMDRSENMSG variant, are keyed by the
                // full command ID that nmeaSettings gives for that exact text.
                if (DBRecEventHandlers_dr == null)
                {
                    DBRecEventHandlers_dr = new Dictionary<UInt32, DBRecEvent_Handler>(25);
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTM3DGYRO")] = DRInfoExtractNMEA3DGYRO;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTM3DACC")] = DRInfoExtractNMEA3DACC;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSTATE")] = DRInfoExtractNMEASTATE;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRGPS")] = DRInfoExtractNMEADRGPS;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,1")] = DRInfoExtractNMEASENMSG1;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,2")] = DRInfoExtractNMEASENMSG2;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,3")] = DRInfoExtractNMEASENMSG3;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,4")] = DRInfoExtractNMEASENMSG4;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,5")] = DRInfoExtractNMEASENMSG5;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,9")] = DRInfoExtractNMEASENMSG9;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,10")] = DRInfoExtractNMEASENMSG10;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,11")] = DRInfoExtractNMEASENMSG11;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,12")] = DRInfoExtractNMEASENMSG12;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,14")] = DRInfoExtractNMEASENMSG14;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,18")] = DRInfoExtractNMEASENMSG18;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,19")] = DRInfoExtractNMEASENMSG19;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,21")] = DRInfoExtractNMEASENMSG21;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,22")] = DRInfoExtractNMEASENMSG22;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,24")] = DRInfoExtractNMEASENMSG24;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,30")] = DRInfoExtractNMEASENMSG30;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSENMSG,31")] = DRInfoExtractNMEASENMSG31;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRDEBUG")] = DRInfoExtractNMEADEBUG;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSTYPE")] = DRInfoExtractNMEATYPE;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSAM")] = DRInfoExtractNMEASAM;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRSTEP")] = DRInfoExtractNMEASTEP;
                    DBRecEventHandlers_dr[nmeaSettings.GetCommandId("$PSTMDRCAL")] = DRInfoExtractNMEACAL;
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        #region TDataBase handling

        /// <summary>
        /// Reports an INIT_TIME failure to the product without reading the record. Its pair below
        /// reports success in the same way.
        /// </summary>
        private void CYRIVEL_InitTimeError(ulong SequenceIndex, UInt32 CompoundID)
        {
            InitTimeEventArgs initTimeEventArgs = new InitTimeEventArgs();
            initTimeEventArgs.success = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.INIT_TIME, initTimeEventArgs);
        }

        private void CYRIVEL_InitTimeOk(ulong SequenceIndex, UInt32 CompoundID)
        {
            InitTimeEventArgs initTimeEventArgs = new InitTimeEventArgs();
            initTimeEventArgs.success = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.INIT_TIME, initTimeEventArgs);
        }

        /// <summary>
        /// Both almanac-load replies only publish a LOAD_ALM result flag, false here and true in
        /// the next handler.
        /// </summary>
        private void CYRIVEL_LoadAlmanacError(ulong SequenceIndex, UInt32 CompoundID)
        {
            LoadAlmanacEventArgs loadAlmaEventArgs = new LoadAlmanacEventArgs();
            loadAlmaEventArgs.success = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.LOAD_ALM, loadAlmaEventArgs);
        }

        private void CYRIVEL_LoadAlmanacOk(ulong SequenceIndex, UInt32 CompoundID)
        {
            LoadAlmanacEventArgs loadAlmaEventArgs = new LoadAlmanacEventArgs();
            loadAlmaEventArgs.success = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.LOAD_ALM, loadAlmaEventArgs);
        }

        /// <summary>
        /// Both ephemeris-load replies only publish a LOAD_EPH result flag, true here and false in
        /// the next handler.
        /// </summary>
        private void CYRIVEL_LoadEphemOk(ulong SequenceIndex, UInt32 CompoundID)
        {
            LoadEphemEventArgs loadEphemEventArgs = new LoadEphemEventArgs();
            loadEphemEventArgs.success = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.LOAD_EPH, loadEphemEventArgs);
        }

        private void CYRIVEL_LoadEphemError(ulong SequenceIndex, UInt32 CompoundID)
        {
            LoadEphemEventArgs loadEphemEventArgs = new LoadEphemEventArgs();
            loadEphemEventArgs.success = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.LOAD_EPH, loadEphemEventArgs);
        }
  
        /// <summary>
        /// Entry point for every decoded record. It chooses a table from bits 8 and 9 of the
        /// compound ID, finds a handler, and runs it with the same sequence index and ID. An ID
        /// without a handler is ignored, and any exception a handler throws is logged here.
        /// </summary>
        private void TDataSupervisor_DBRecEvent(object sender, DBEventArgs e)
        {
            DBRecEvent_Handler handler = null;
            try
            {
                // Masking with 0x300 gives 0 for standard NMEA, 0x100 for proprietary, 0x200 for
                // DR, and 0x300 for the unknown-command warning.
                switch (e.CompoundID & 0x300)
                {
                    case 0x0:
                        if (Decoder_type == Decoder.DECODER_TYPE.NMEA_3_X)
                        {
                            // 0xFFFF03FF clears bits 10 to 15, where the table keys carry the
                            // constellation. For NMEA 3.x only entries whose bits 10 to 15 are
                            // zero can match.
                            DBRecEventHandlers_nmea_std.TryGetValue(e.CompoundID & 0xFFFF03FF, out handler);
                        }
                        else
                        {
                            // Other decoders try the exact ID first, so a constellation-specific
                            // GSV or GSA entry wins, and fall back to the masked ID only when that
                            // misses.
                            if (!DBRecEventHandlers_nmea_std.TryGetValue(e.CompoundID, out handler))
                                DBRecEventHandlers_nmea_std.TryGetValue(e.CompoundID & 0xFFFF03FF, out handler);
                        }
                        break;
                    case 0x100:
                    case 0x20000100:
                    case 0x40000100:
                        // A version reply restarts TTFF timing on the trigger before its own
                        // handler runs.
                        if (e.CompoundID == nmeaSettings.GetCommandId("$PSTMVER"))
                        {
                            GSM.GetTrigger(DeviceName).StartTTFF("PSTMVER");
                        }
                        DBRecEventHandlers_nmea_pst.TryGetValue(e.CompoundID, out handler);
                        break;
                    case 0x200:
                    case 0x20000200:
                    case 0x40000200:
                        DBRecEventHandlers_dr.TryGetValue(e.CompoundID, out handler);
                        break;
                    default:
                        log.SetWarning("Command unknow: {0}", e.CompoundID.ToString());
                        break;
                }


                if (handler != null)
                    handler(e.SequenceIndex, e.CompoundID);
            }
            catch (Exception ex) { log.SetError(ex); }
        }

        /// <summary>
        /// Runs the DR handler for a compound ID directly, without the family check the dispatcher
        /// does. An ID missing from the DR table does nothing.
        /// </summary>
        private void ProcessDRMessages(ulong SequenceIndex, UInt32 CompoundID)
        {   // Added to handle and process all DR message when back door mode has been implemented in DR_IXVIRO32
            DBRecEvent_Handler handler = null;
            if (DBRecEventHandlers_dr.TryGetValue(CompoundID, out handler))
                handler(SequenceIndex, CompoundID);
        }

        /// <summary>
        /// Values above 100 are ignored. The first accepted value sets both bounds, and after that
        /// each bound only widens. Example: 40, 35, 120, 45 gives min 35 and max 45, with 120
        /// skipped. Both bounds are then copied into the current _DRInfo.
        /// </summary>
        private void CN0Limits(int CN0)
        {
            if (CN0 > 100)
                return;
            if (IsCnoMin)
            {
                if (CN0 < CnoMin)
                    CnoMin = CN0;
            }
            else
            {
                CnoMin = CN0;
                IsCnoMin = true;
            }

            if (IsCnoMax)
            {
                if (CN0 > CnoMax)
                    CnoMax = CN0;
            }
            else
            {
                CnoMax = CN0;
                IsCnoMax = true;
            }
            _DRInfo.Cno_max = CnoMax;
            _DRInfo.Cno_min = CnoMin;
        }

        /// <summary>
        /// Reads only the last entry of the record, parses raw_x, raw_y and raw_z as signed 16-bit
        /// values onto the angular-rate lists, then sets the reverse flag from that same entry. A
        /// value outside the Int16 range throws, leaving the axes already appended in place.
        /// </summary>
        private void DRInfoExtractNMEA3DGYRO(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                if (_DRInfo.Lraw_x_ang_rate == null)
                    _DRInfo.Lraw_x_ang_rate = new List<short>();
                if (_DRInfo.Lraw_y_ang_rate == null)
                    _DRInfo.Lraw_y_ang_rate = new List<short>();
                if (_DRInfo.Lraw_z_ang_rate == null)
                    _DRInfo.Lraw_z_ang_rate = new List<short>();

                _DRInfo.Lraw_x_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));

                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (Exception e) { log.SetError(e); }

        }

        /// <summary>
        /// Same parsing as the gyro handler, but onto the acceleration lists. The lists are created
        /// outside the try, so they exist even when parsing fails.
        /// </summary>
        private void DRInfoExtractNMEA3DACC(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Lraw_x_acc == null)
                _DRInfo.Lraw_x_acc = new List<short>();
            if (_DRInfo.Lraw_y_acc == null)
                _DRInfo.Lraw_y_acc = new List<short>();
            if (_DRInfo.Lraw_z_acc == null)
                _DRInfo.Lraw_z_acc = new List<short>();
            try
            {
                _DRInfo.Lraw_x_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Overwrites the odometer step counters from the "Nom" entry. There is no local try, so a
        /// parse failure is caught and logged by the dispatcher.
        /// </summary>
        private void DRInfoExtractNMEASTEP(ulong SequenceIndex, UInt32 Compound)
        {
            _DRInfo.total_odo_step = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "total_odo_step"));
            _DRInfo.delta_odo_count = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "delta_odo_count"));
            _DRInfo.sample_cnt = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "sample_count"));
        }

        /// <summary>
        /// Takes the sensor type from the first TYPE sentence of a sequence only. Later ones are
        /// ignored until the sequence event replaces _DRInfo.
        /// </summary>
        private void DRInfoExtractNMEATYPE(ulong SequenceIndex, uint Compound)
        {
            if (!_DRInfo.IsSensorType)
            {
                _DRInfo.Sensor_type = Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Sensor_type"));
                _DRInfo.IsSensorType = true;
            }
        }

        /// <summary>
        /// Persists the DR position error coding w.r.t to PAF
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound">$PSTMDRDEBUG</param>
        private void DRInfoExtractNMEADEBUG(ulong SequenceIndex, uint Compound)
        {
            // The speed difference is scaled by 3.6, like the DR speed, and pos_error_vector is
            // the Euclidean length of the latitude and longitude differences: 3 and 4 give 5.
            try
            {
                _DRInfo.Lat_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "lat_diff"), CultureInfo.InvariantCulture);
                _DRInfo.Lon_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "lon_diff"), CultureInfo.InvariantCulture);
                _DRInfo.Heading_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "heading_diff"), CultureInfo.InvariantCulture);
                _DRInfo.Speed_error = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "speed_diff"), CultureInfo.InvariantCulture) * 3.6;
                _DRInfo.pos_error_vector = Math.Sqrt(Math.Pow(_DRInfo.Lat_error, 2) + Math.Pow(_DRInfo.Lon_error, 2));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// This sentence carries only the reverse flag, read from its "Nom" entry.
        /// </summary>
        private void DRInfoExtractNMEASAM(ulong SequenceIndex, uint Compound)
        {
            ExtractReverseInfo(SequenceIndex, Compound, "Nom");
        }

        /// <summary>
        /// Each flag is true only for the exact text "1"; any other text, empty included, gives
        /// false. The flags go straight onto _DRdata rather than _DRInfo.
        /// </summary>
        private void DRInfoExtractNMEACAL(ulong SequenceIndex, uint Compound)
        {
            if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Dr_is_calib") == "1")
                _DRdata.Dr_is_calib = true;
            else
                _DRdata.Dr_is_calib = false;

            if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "odo_is_calib") == "1")
                _DRdata.Odo_scale_is_calib = true;
            else
                _DRdata.Odo_scale_is_calib = false;

            if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Gyro_gain_is_calib") == "1")
                _DRdata.Gyro_gain_is_calib = true;
            else
                _DRdata.Gyro_gain_is_calib = false;

            if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Gyro_offset_is_calib") == "1")
                _DRdata.Gyro_offset_is_calib = true;
            else
                _DRdata.Gyro_offset_is_calib = false;
        }

        /// <summary>
        /// Multiplying dr_speed_mps by 3.6 turns metres per second into km/h, so 10 m/s becomes 36.
        /// A field that fails to parse stops the rest, and the fields written before it keep their
        /// new values.
        /// </summary>
        private void DRInfoExtractNMEASTATE(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                _DRInfo.dLat = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "lat"), CultureInfo.InvariantCulture);
                _DRInfo.dLong = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "lon"), CultureInfo.InvariantCulture);
                _DRInfo.heading = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "dr_hdng_deg"), CultureInfo.InvariantCulture);
                _DRInfo.speed = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "dr_speed_mps"), CultureInfo.InvariantCulture) * 3.6;
                _DRInfo.gyro_offset = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "gyro_offset_V"), CultureInfo.InvariantCulture);
                _DRInfo.gyro_gain = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "gyro_gain_rad_pspV"), CultureInfo.InvariantCulture);
                _DRInfo.odo_scale = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "odo_scale_mpp"), CultureInfo.InvariantCulture);
                _DRInfo.gyro_ovst = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "gyro_ovst"), CultureInfo.InvariantCulture);
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// CoordinateRealSat is set only after both coordinates have parsed, so it is never true
        /// with just one of them updated in this call.
        /// </summary>
        private void DRInfoExtractNMEADRGPS(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                _DRInfo.dLatRealSat = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "gnss_lat"), CultureInfo.InvariantCulture);
                _DRInfo.dLongRealSat = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "gnss_lon"), CultureInfo.InvariantCulture);
                _DRInfo.CoordinateRealSat = true;
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the last entry's odometer reading as an unsigned 32-bit value. A negative or
        /// non-numeric value throws and is logged.
        /// </summary>
        private void DRInfoExtractNMEASENMSG1(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<uint>();
            try
            {
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Message 2 only updates the reverse flag from the record's last entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG2(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Writes the raw odometer text to the console, appends the parsed value, then updates the
        /// reverse flag from the same last entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG3(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<uint>();
            try
            {
                Console.WriteLine(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer"));
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the last entry's gyro rate as an unsigned 16-bit value, so readings above 65535
        /// throw.
        /// </summary>
        private void DRInfoExtractNMEASENMSG4(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LGyroRate == null)
                _DRInfo.LGyroRate = new List<ushort>();
            try
            {
                _DRInfo.LGyroRate.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "gyro rate")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Combines messages 4 and 1: gyro rate and odometer are appended together, and the reverse
        /// flag is updated from the same entry.
        /// </summary>
        private void DRInfoExtractNMEASENMSG5(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LGyroRate == null)
                _DRInfo.LGyroRate = new List<ushort>();
            if (_DRInfo.LOdometer == null)
                _DRInfo.LOdometer = new List<uint>();
            try
            {
                _DRInfo.LGyroRate.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "gyro rate")));
                _DRInfo.LOdometer.Add(UInt32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "odometer")));
                ExtractReverseInfo(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey());
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the rear-left and rear-right wheel pulse counts. The front-wheel lists are left
        /// untouched.
        /// </summary>
        private void DRInfoExtractNMEASENMSG9(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<ushort>();
            try
            {
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Like message 9, but it also appends one direction byte per rear wheel. A failure at any
        /// field leaves the lists with different lengths.
        /// </summary>
        private void DRInfoExtractNMEASENMSG10(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<ushort>();

            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<byte>();
            try
            {
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends all four wheel pulse counts, front first, without directions.
        /// </summary>
        private void DRInfoExtractNMEASENMSG11(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_left_front_cnt == null)
                _DRInfo.LDWP_left_front_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_front_cnt == null)
                _DRInfo.LDWP_right_front_cnt = new List<ushort>();
            try
            {
                _DRInfo.LDWP_left_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front DWP count")));
                _DRInfo.LDWP_right_front_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front DWP count")));
                _DRInfo.LDWP_left_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear DWP count")));
                _DRInfo.LDWP_right_rear_cnt.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear DWP count")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends all four wheel pulse counts, then the four direction bytes, each list created on
        /// first use.
        /// </summary>
        private void DRInfoExtractNMEASENMSG12(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LDWP_left_rear_cnt == null)
                _DRInfo.LDWP_left_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_rear_cnt == null)
                _DRInfo.LDWP_right_rear_cnt = new List<ushort>();
            if (_DRInfo.LDWP_left_front_cnt == null)
                _DRInfo.LDWP_left_front_cnt = new List<ushort>();
            if (_DRInfo.LDWP_right_front_cnt == null)
                _DRInfo.LDWP_right_front_cnt = new List<ushort>();

            if (_DRInfo.Left_front_wheel_dir == null)
                _DRInfo.Left_front_wheel_dir = new List<byte>();
            if (_DRInfo.Right_front_wheel_dir == null)
                _DRInfo.Right_front_wheel_dir = new List<byte>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<byte>();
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
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the last entry's vehicle speed as an unsigned 16-bit value.
        /// </summary>
        private void DRInfoExtractNMEASENMSG14(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.LVehicule_speed == null)
                _DRInfo.LVehicule_speed = new List<ushort>();
            try
            {
                _DRInfo.LVehicule_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Vehicle speed")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the two rear wheel speeds.
        /// </summary>
        private void DRInfoExtractNMEASENMSG18(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<ushort>();
            try
            {
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends the two rear wheel speeds and the two rear direction bytes.
        /// </summary>
        private void DRInfoExtractNMEASENMSG19(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<ushort>();

            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<byte>();
            try
            {
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));

                _DRInfo.Left_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel direction")));
                _DRInfo.Right_rear_wheel_dir.Add(Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel direction")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends all four wheel speeds, front first.
        /// </summary>
        private void DRInfoExtractNMEASENMSG21(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Left_front_wheel_speed == null)
                _DRInfo.Left_front_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_front_wheel_speed == null)
                _DRInfo.Right_front_wheel_speed = new List<ushort>();
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<ushort>();
            try
            {
                _DRInfo.Left_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left front wheel speed")));
                _DRInfo.Right_front_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right front wheel speed")));
                _DRInfo.Left_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Left rear wheel speed")));
                _DRInfo.Right_rear_wheel_speed.Add(UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "Right rear wheel speed")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Appends all four wheel speeds and then all four direction bytes.
        /// </summary>
        private void DRInfoExtractNMEASENMSG22(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Left_front_wheel_speed == null)
                _DRInfo.Left_front_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_front_wheel_speed == null)
                _DRInfo.Right_front_wheel_speed = new List<ushort>();
            if (_DRInfo.Left_rear_wheel_speed == null)
                _DRInfo.Left_rear_wheel_speed = new List<ushort>();
            if (_DRInfo.Right_rear_wheel_speed == null)
                _DRInfo.Right_rear_wheel_speed = new List<ushort>();

            if (_DRInfo.Left_front_wheel_dir == null)
                _DRInfo.Left_front_wheel_dir = new List<byte>();
            if (_DRInfo.Right_front_wheel_dir == null)
                _DRInfo.Right_front_wheel_dir = new List<byte>();
            if (_DRInfo.Left_rear_wheel_dir == null)
                _DRInfo.Left_rear_wheel_dir = new List<byte>();
            if (_DRInfo.Right_rear_wheel_dir == null)
                _DRInfo.Right_rear_wheel_dir = new List<byte>();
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
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Only samples whose validity is exactly 1 are kept. When the product reports a DRLIB
        /// version at or above 4.7.1, the raw value is divided by 256, so 6400 becomes 25.0. With
        /// no version known, the value is kept as sent.
        /// </summary>
        private void DRInfoExtractNMEASENMSG24(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Lgyro_temperature == null)
                _DRInfo.Lgyro_temperature = new List<double>();
            try
            {
                if (Byte.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "validity")) == 1)
                {
                    double temperature = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "temperature"), CultureInfo.InvariantCulture);
                    VersionNumber drlibVerNum = IMD.GetProduct().TryGetVersion("DRLIB");
                    if (drlibVerNum != null && drlibVerNum >= DRLIB_4_7_1_version_number)
                    {
                        temperature = temperature / 256.0;
                    }
                    _DRInfo.Lgyro_temperature.Add(temperature);
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Fills the same acceleration lists as $PSTM3DACC, so both sources share one series per
        /// sequence.
        /// </summary>
        private void DRInfoExtractNMEASENMSG30(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Lraw_x_acc == null)
                _DRInfo.Lraw_x_acc = new List<short>();
            if (_DRInfo.Lraw_y_acc == null)
                _DRInfo.Lraw_y_acc = new List<short>();
            if (_DRInfo.Lraw_z_acc == null)
                _DRInfo.Lraw_z_acc = new List<short>();
            try
            {
                _DRInfo.Lraw_x_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_acc.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Fills the same angular-rate lists as $PSTM3DGYRO, but leaves the reverse flag alone.
        /// </summary>
        private void DRInfoExtractNMEASENMSG31(ulong SequenceIndex, UInt32 Compound)
        {
            if (_DRInfo.Lraw_x_ang_rate == null)
                _DRInfo.Lraw_x_ang_rate = new List<short>();
            if (_DRInfo.Lraw_y_ang_rate == null)
                _DRInfo.Lraw_y_ang_rate = new List<short>();
            if (_DRInfo.Lraw_z_ang_rate == null)
                _DRInfo.Lraw_z_ang_rate = new List<short>();
            try
            {
                _DRInfo.Lraw_x_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_x")));
                _DRInfo.Lraw_y_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_y")));
                _DRInfo.Lraw_z_ang_rate.Add(Int16.Parse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "raw_z")));
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Any text other than the exact "0" counts as reversing, so an empty field sets Reverse to
        /// true.
        /// </summary>
        private void ExtractReverseInfo(ulong SequenceIndex, UInt32 Compound, string Key)
        {
            try
            {
                if (_TDB.RecordValue(SequenceIndex, Compound, Key, "reverse") == "0")
                    _DRInfo.Reverse = false;
                else
                    _DRInfo.Reverse = true;
            }
            catch (Exception e)
            { log.SetError(e); }
        }

        /// <summary>
        /// Stores the CPU usage on _PVT, so it is published with the position data. A failure is
        /// logged with a "CPU" prefix.
        /// </summary>
        private void ExtractCPUinfo(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                _PVT.cpu_usage = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "CPU_Usage"), CultureInfo.InvariantCulture);
            }
            catch (Exception e) { log.SetError("CPU :" + e.ToString()); }
        }

        /// <summary>
        /// Only saves the record and its sequence index. The satellite updates run later, in
        /// AlmanachCompute at the sequence end, and a second almanac sentence in the same sequence
        /// replaces the saved one.
        /// </summary>
        private void Almanach(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                PSeq = _TDB.Record(Compound);
                PSeqSequenceIndex = SequenceIndex;
            }
            catch (Exception e) { log.SetError("Almanach :" + e.ToString()); }
        }

        /// <summary>
        /// For each key of the saved record it reads sat_id, N and data under compound 0x322 at the
        /// saved sequence index and passes them to the trigger's almanac. A failing key is logged
        /// and skipped. PSeq is cleared afterwards, so the next sequence starts with nothing
        /// pending.
        /// </summary>
        private void AlmanachCompute()
        {
            try
            {
                if (PSeq != null)
                {
                    foreach (var PSeqIndex in PSeq.GetKeyString())
                    {
                        try
                        {
                            GSM.GetTrigger(DeviceName).AlmanachOnLive.UpdateSatAlmanac(Int16.Parse(_TDB.RecordValue(PSeqSequenceIndex, 0x322u, PSeqIndex, "sat_id")), Int16.Parse(_TDB.RecordValue(PSeqSequenceIndex, 0x322u, PSeqIndex, "N")), _TDB.RecordValue(PSeqSequenceIndex, 0x322u, PSeqIndex, "data"));
                        }
                        catch (Exception ex)
                        {
                            log.SetError(this.ToString() + ": " + ex.ToString());
                        }
                    }
                    PSeq = null;
                }

            }
            catch (Exception e) { log.SetError("Almanach :" + e.ToString()); }
        }

        private void Ephemeris(short SequenceIndex, UInt32 Compound)
        { }
        
        /// <summary>
        /// Publishes one positive SETPAR acknowledgement for each entry in the record, each
        /// carrying that entry's BLOCK ID.
        /// </summary>
        private void SWConfigSetParAck(ulong SequenceIndex, UInt32 Compound)
        {
            String CDBId;
            foreach (String Ikey in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
            {
                CDBId = _TDB.RecordValue(SequenceIndex, Compound, Ikey, "BLOCK ID");

                DeviceEventArgs DevArg = new DeviceEventArgs();
                DevArg.dev_name = DeviceName;
                DevArg.CDBId = CDBId;
                DevArg.ack = true;
                IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SETPAR, DevArg);
            }
        }

        /// <summary>
        /// The error reply carries no block ID, so a single negative SETPAR result is published
        /// with CDBId unset.
        /// </summary>
        private void SWConfigSetParNAck(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;
            DevArg.ack = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SETPAR, DevArg);
        }

        /// <summary>
        /// Publishes a negative SWVERSION result, the same request type that SWVerExtract uses for
        /// success.
        /// </summary>
        private void ReadSWVersionError(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;
            DevArg.ack = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SWVERSION, DevArg);
        }

        /// <summary>
        /// The two save-parameter replies publish SAVEPAR with ack false here and true in the next
        /// handler.
        /// </summary>
        private void SaveParError(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;
            DevArg.ack = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAVEPAR, DevArg);
        }

        private void SaveParOK(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;
            DevArg.ack = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAVEPAR, DevArg);
        }
        /// <summary>
        /// Replaces DLS with the status parsed from this record. Fields that failed to parse are
        /// left at their defaults.
        /// </summary>
        private void HdlrDataLoggingStatus(ulong SequenceIndex, UInt32 Compound)
        {
            TDbinRecord rec = _TDB.GetRecordSequence(Compound, SequenceIndex);
            DLS = DataLoggingStatus.DataLoggingStatusFactory(_TDB, rec);
        }

        /// <summary>
        /// Sends a stop, then a query for DLS.used_entries records through the trigger. The replies
        /// arrive as $PSTMLOGQUERY and are collected by HdlrDataLoggingQuery. Returns false,
        /// sending nothing, when no status has been received.
        /// </summary>
        public bool LoadDataLoggingRecords()
        {
            if (DLS != null)
            {
                GSM.GetTrigger(DeviceName).SendPortCtrl("$PSTMLOGSTOP");
                GSM.GetTrigger(DeviceName).SendPortCtrl(string.Format("$PSTMLOGREQQUERY,000000,00000000,{0}", DLS.used_entries));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends every entry parsed from a query reply to LogRecords and prints progress against
        /// the status count. The comparison uses DLS, so a status must have arrived first. Entries
        /// that failed to parse are not counted.
        /// </summary>
        private void HdlrDataLoggingQuery(ulong SequenceIndex, UInt32 Compound)
        {
            TDbinRecord rec = _TDB.GetRecordSequence(Compound, SequenceIndex);
            if (rec != null)
            {
                // The factory itself walks every key of rec, so it is run once per reply.
                foreach (DataLogging dl in DataLogging.DataLoggingFacotry(rec))
                {
                    LogRecords.Add(dl);
                }
                TSConsole.WriteLine("Entries {0}/{1}", LogRecords.Count(), DLS.used_entries);
                // All expected entries have arrived once the collected count equals used_entries,
                // and only then is the blank line printed.
                if (DLS.used_entries == (uint)LogRecords.Count())
                {
                    TSConsole.WriteLine("");
                }
            }
        }
        /// <summary>
        /// One logged fix, filled positionally from a $PSTMLOGQUERY entry by DataLoggingFacotry.
        /// </summary>
        public class DataLogging
        {
            public bool status_bitmap;
            public UInt32 log_mask;
            public DateTime DT;
            public UInt32 fix_status;
            public UInt32 quality;
            public UInt32 geo_status;
            public double latitude;
            public double longitude;
            public double height;
            public double speed;
            public double odometer;

            /// <summary>
            /// Builds one DataLogging for each key of the record from its value list. Positions: 0
            /// status, 1 mask, 2 time HHmmss, 3 date yyyyMMdd, 4 fix, 5 quality, 6 geo status, 7 to
            /// 11 latitude, longitude, height, speed and odometer. An entry that fails is logged
            /// and left out, so the list can be shorter than the key count.
            /// </summary>
            public static List<DataLogging> DataLoggingFacotry(TDbinRecord Rec)
            {
                List<DataLogging> lvdl = new List<DataLogging>();
                foreach (string r in Rec.GetKeyString())
                {
                    try
                    {
                        DataLogging ndl = new DataLogging();
                        // Any nonzero integer counts as true.
                        ndl.status_bitmap = (int.Parse(Rec.Values[r].ElementAt(0)) == 0 ? false : true);
                        ndl.log_mask = UInt32.Parse(Rec.Values[r].ElementAt(1));

                        // Date and time are cut by fixed offsets, so both fields must be
                        // zero-padded to full width. A shorter string throws and drops the entry.
                        ndl.DT = new DateTime(int.Parse(Rec.Values[r].ElementAt(3).Substring(0, 4)),
                                                int.Parse(Rec.Values[r].ElementAt(3).Substring(4, 2)),
                                                int.Parse(Rec.Values[r].ElementAt(3).Substring(6, 2)),
                                                int.Parse(Rec.Values[r].ElementAt(2).Substring(0, 2)),
                                                int.Parse(Rec.Values[r].ElementAt(2).Substring(2, 2)),
                                                int.Parse(Rec.Values[r].ElementAt(2).Substring(4, 2)));
                        ndl.fix_status = UInt32.Parse(Rec.Values[r].ElementAt(4));
                        ndl.quality = UInt32.Parse(Rec.Values[r].ElementAt(5));
                        ndl.geo_status = UInt32.Parse(Rec.Values[r].ElementAt(6));
                        ndl.latitude = double.Parse(Rec.Values[r].ElementAt(7), CultureInfo.InvariantCulture);
                        ndl.longitude = double.Parse(Rec.Values[r].ElementAt(8), CultureInfo.InvariantCulture);
                        ndl.height = double.Parse(Rec.Values[r].ElementAt(9), CultureInfo.InvariantCulture);
                        ndl.speed = double.Parse(Rec.Values[r].ElementAt(10), CultureInfo.InvariantCulture);
                        ndl.odometer = double.Parse(Rec.Values[r].ElementAt(11), CultureInfo.InvariantCulture);
                        lvdl.Add(ndl);
                    }
                    catch (Exception e)
                    {
                        log.SetError(e);
                    }
                }

                return lvdl;

            }
        }
        /// <summary>
        /// Buffer status of the receiver's data log, built only through DataLoggingStatusFactory
        /// because every setter is private.
        /// </summary>
        public class DataLoggingStatus
        {
            public DateTime FirstEntry { get; private set; }
            public DateTime LastEntry { get; private set; }
            public UInt32 used_entries { get; private set; }
            public UInt32 buffer_status { get; private set; }
            public UInt32 free_entries { get; private set; }

            /// <summary>
            /// Formats the entry range and counts on separate lines. A buffer_status of 0 reads
            /// "Not full" and any other value "Full".
            /// </summary>
            public string ToString()
            {
                return string.Format("First entry {0}\nLast entry {1}\nUsed : {2},Free : {3},Status {4}",
                       FirstEntry.ToString(), LastEntry.ToString(), used_entries.ToString(), free_entries.ToString(),
                       (buffer_status == 0 ? "Not full" : "Full"));
            }
            /// <summary>
            /// Reads named fields from the record through the store. If any field fails, the error
            /// is logged and the object is returned with the fields parsed so far and defaults for
            /// the rest.
            /// </summary>
            public static DataLoggingStatus DataLoggingStatusFactory(TDataBaseBinary TDB, TDbinRecord Rec)
            {
                DataLoggingStatus DLS = new DataLoggingStatus();
                try
                {
                    DLS.FirstEntry = new DateTime(int.Parse(TDB.RecordValue(Rec, "date_first_entry").Substring(0, 4)),
                                                    int.Parse(TDB.RecordValue(Rec, "date_first_entry").Substring(4, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "date_first_entry").Substring(6, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_first_entry").Substring(0, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_first_entry").Substring(2, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_first_entry").Substring(4, 2)));

                    DLS.LastEntry = new DateTime(int.Parse(TDB.RecordValue(Rec, "date_last_entry").Substring(0, 4)),
                                                    int.Parse(TDB.RecordValue(Rec, "date_last_entry").Substring(4, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "date_last_entry").Substring(6, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_last_entry").Substring(0, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_last_entry").Substring(2, 2)),
                                                    int.Parse(TDB.RecordValue(Rec, "time_last_entry").Substring(4, 2)));
                    DLS.used_entries = UInt32.Parse(TDB.RecordValue(Rec, "used_entries"));
                    DLS.buffer_status = UInt32.Parse(TDB.RecordValue(Rec, "buffer_status"));
                    DLS.free_entries = UInt32.Parse(TDB.RecordValue(Rec, "free_entries"));
                }
                catch (Exception e)
                {
                    log.SetError(e);
                }
                return DLS;
            }
        }

        /// <summary>
        /// Publishes only the version entries not already in _LFWInfo and records them in the
        /// product's version list. When a reply brings nothing new, _LFWInfo is cleared, so the
        /// next identical reply is published again in full. Example: replies A,B then A,B then A,B
        /// publish, clear, publish.
        /// </summary>
        private void SWVerExtract(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                DeviceEventArgs _DevArg = new DeviceEventArgs();

                _DevArg.dev_name = DeviceName;
                _DevArg.device = _Device;

                List<String> _LSWInfo = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();

                List<String> _LNewEntry = new List<String>();

                foreach (String entry in _LSWInfo)
                {
                    // Contains is a linear search, and it stops an entry repeated within one reply
                    // from being published twice.
                    if (_LFWInfo.Contains(entry) == false)
                    {
                        _LFWInfo.Add(entry);
                        _LNewEntry.Add(entry);
                    }
                }

                if (_LNewEntry.Count > 0)
                {
                    _DevArg.label = _LNewEntry.ToArray();
                    _DevArg.ack = true;
                    IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SWVERSION, _DevArg);
                    // the product's version list, which the version window and the test plans
                    // read (a product read back from a saved session has none: not serialized)
                    TeseoInfo info = GSM.GetProduct(DeviceName).GetInfo();
                    if (info.Versions == null)
                        info.Versions = new Dictionary<string, VersionNumber>();
                    foreach (String entry in _LNewEntry)
                        info.SetValue(entry);
                    _LNewEntry.Clear();
                }
                else
                { _LFWInfo.Clear(); }
            }
            catch (Exception e) { log.SetError("SWVerExtract :" + e.ToString()); }
        }

        /// <summary>
        /// Publishes one CDBID result for each entry of the reply. When the ID text after its first
        /// character parses to a number from 400 to 499, the data is the four values joined by
        /// commas; otherwise it is the single value. Example: a suffix of "402" gives
        /// "v1,v2,v3,v4".
        /// </summary>
        private void SWConfigSetPar(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;
            try
            {
                foreach (String Ikey in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    DevArg.CDBId = _TDB.RecordValue(SequenceIndex, Compound, Ikey, "ConfigBlock ID");

                    // A suffix that fails to parse leaves cdbid at 0, which takes the single-value
                    // branch. The same DevArg object is reused for every entry.
                    UInt16.TryParse(DevArg.CDBId.Substring(1), out DevArg.cdbid);
                    if (DevArg.cdbid >= 400 && DevArg.cdbid < 500)
                    {
                        DevArg.data = String.Format("{0},{1},{2},{3}",
                           _TDB.RecordValue(SequenceIndex, Compound, Ikey, "value"),
                           _TDB.RecordValue(SequenceIndex, Compound, Ikey, "value2"),
                           _TDB.RecordValue(SequenceIndex, Compound, Ikey, "value3"),
                           _TDB.RecordValue(SequenceIndex, Compound, Ikey, "value4"));
                    }
                    else
                    {
                        DevArg.data = _TDB.RecordValue(SequenceIndex, Compound, Ikey, "value");
                    }
                    IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.CDBID, DevArg);
                }
            }
            catch (Exception e)
            { log.SetError(e); }
        }

        /// <summary>
        /// Builds the block ID from three numeric parts and reports the signed value as hex. The
        /// whole reply is read from the single "Nom" entry.
        /// </summary>
        private void SWConfigSetParBinSigned(ulong SequenceIndex, UInt32 Compound)
        {
            DeviceEventArgs DevArg = new DeviceEventArgs();
            DevArg.dev_name = DeviceName;

            // the value shall be read as signed
            try
            {
                UInt16 configType = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "configType"));
                UInt16 configSection = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "configSection"));
                UInt16 configParamId = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "configParamId"));
                // ID = type*1000 + section*100 + param, so 2, 1, 5 gives 2105. The cast wraps sums
                // above 65535: type 70 alone gives 70000 - 65536 = 4464.
                UInt16 cdbid = (UInt16)(configType * 1000 + configSection * 100 + configParamId);

                DevArg.CDBId = cdbid.ToString();
                // X4 pads to at least four hex digits: 10 gives "000A", while a negative Int32
                // prints all eight digits, so -1 gives "FFFFFFFF".
                DevArg.data = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "value")).ToString("X4");

                TSConsole.WriteLine("DataSupervisor; Response to SW cfg param 0x2A 0xFA: {0},{1}", DevArg.CDBId, DevArg.data);
                IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.CDBID, DevArg);
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
        }

        /// <summary>
        /// Gathers a SW config that can span several messages. Data entries are appended until
        /// their count reaches the "number of message" field, and then the full text is published
        /// as SWCONFIGBLOCK. Separately, once per _DRdata, it searches the data for a marker and
        /// stores the low byte of the four hex digits that follow it as the DR operating mode.
        /// </summary>
        private void SWConfigExtract(ulong SequenceIndex, UInt32 Compound)
        {
            StringBuilder _DeviceSWConfigbuilder = new StringBuilder();

            // A counter of 0 means a new series, so the previous text and the received flag are
            // dropped before appending.
            if (_NbSWConfigMsgReceived == 0)
            {
                _SWConfigReceived = false;
                _DeviceSWConfig = String.Empty;
            }
            try
            {
                String _NbMsg = _TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).LastKey(), "number of message");

                foreach (String _DataMsg in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    // Each key of this reply is appended while the running count is at most the
                    // announced total. Example: total 3 with three keys in one reply appends all
                    // three, the counter reaches 3, and the block is published.
                    if (_NbSWConfigMsgReceived <= Byte.Parse(_NbMsg))
                    {
                        _DeviceSWConfigbuilder.Append(_TDB.RecordValue(SequenceIndex, Compound, _DataMsg, "data"));
                        _NbSWConfigMsgReceived++;
                    }
                }
                TSConsole.WriteLine("SWCONFIG Received : {0}/{1}", _NbSWConfigMsgReceived.ToString(), (Byte.Parse(_NbMsg)).ToString());

                // Inserting at the current length appends this reply's part to what earlier
                // replies built.
                _DeviceSWConfig = _DeviceSWConfig.Insert(_DeviceSWConfig.Length, _DeviceSWConfigbuilder.ToString());
                if (_NbSWConfigMsgReceived >= Byte.Parse(_NbMsg))
                {
                    _SWConfigReceived = true;
                    _NbSWConfigMsgReceived = 0;

                    DeviceEventArgs DevArg = new DeviceEventArgs();
                    DevArg.dev_name = DeviceName;
                    DevArg.ack = true;
                    DevArg.data = _DeviceSWConfig;
                    IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK, DevArg);
                }
            }
            catch (Exception e) { log.SetError(e.ToString()); }

            // The flag is set before searching, so even a failed search is not repeated on this
            // _DRdata instance.
            if (!_DRdata.IsSwConfig)
            {
                _DRdata.IsSwConfig = true;
                bool start = false;
                String keyword = "abefcdab";
                String sub = "";
                UInt16 cdb = 0;

                try
                {
                    // go to line
                    foreach (String msg_indx in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                    {
                        string buf = _TDB.RecordValue(SequenceIndex, Compound, msg_indx, "data");
                        // find cdbid
                        if (buf.Contains(keyword))
                        {
                            start = true;
                            // The four characters after the eight-character marker are read as
                            // hex. Example: "03a1" gives cdb 0x03A1, and the mode byte stored
                            // below is 0xA1. Every entry from the first one with the marker is
                            // concatenated into sub.
                            cdb = System.Convert.ToUInt16(buf.Substring(buf.IndexOf(keyword) + 8, 4), 16);
                        }
                        if (start)
                            sub += buf;
                    }
                    // find mode string
                    if (sub != "")
                    {
                        if (sub.Length > 560)
                        {
                            String opmode = sub.Substring(sub.IndexOf(keyword) + 8 + 400, 2);
                        }
                    }
                    // Stored even when no marker was found, in which case cdb is still 0 and the
                    // mode is 0.
                    _DRdata._DROpModeSwConfig = (byte)(cdb & 0xFF);
                }
                catch (Exception e)
                {
                    log.SetError(e);
                }
            }
        }

        /// <summary>
        /// GNS supplies position and HDOP only. PDOP and VDOP are passed as 0, which
        /// ComputeNMEAxDOP treats as absent.
        /// </summary>
        private void SatInfoExtractGNS(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                ComputeNMEAPosition(SequenceIndex, Compound);
                ComputeNMEAxDOP(0d, Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "HDOP"), CultureInfo.InvariantCulture), 0d);
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Stores the receiver-reported TTFF in milliseconds and hands the same value to the
        /// trigger to stop its TTFF timing.
        /// </summary>
        private void SatTTFF(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                _PVT.TimeToFix = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "ttff_ms"), CultureInfo.InvariantCulture);
                GSM.GetTrigger(DeviceName).StopTTFF(_PVT.TimeToFix);
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Splits NMEA ddmm.mmmm latitude and dddmm.mmmm longitude into degree and minute strings
        /// for display and converts them to signed decimal degrees with the hemisphere letters. The
        /// 3D error is computed only once a GGA altitude has been stored in this sequence.
        /// </summary>
        private void ComputeNMEAPosition(ulong SequenceIndex, UInt32 Compound)
        {
            String latDegrees, latMinutes;

            try
            {
                _PVT.LatNS = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "N/S");
                _PVT.LongEW = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "E/W");

                if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Lat").Length != 0)
                {
                    // Latitude uses a two-digit degree field: "4807.038" gives "48" and "07.038",
                    // shown as 48°07.038. An empty field leaves the previous latitude in place.
                    latDegrees = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Lat").Remove(2);
                    latMinutes = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Lat").Substring(2);
                    StringBuilder buil = new StringBuilder(latDegrees + "°" + latMinutes);
                    _PVT.Lat = buil.ToString();

                    _PVT.dLat = TCoordUtilities.ConvToDecDegrees(latDegrees, latMinutes, _PVT.LatNS);
                }

                if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Long").Length != 0)
                {
                    // Longitude uses three degree digits: "01131.000" gives "011" and "31.000".
                    // The variables reuse the latitude names.
                    latDegrees = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Long").Remove(3);
                    latMinutes = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Long").Substring(3);

                    _PVT.dLong = TCoordUtilities.ConvToDecDegrees(latDegrees, latMinutes, _PVT.LongEW);

                    StringBuilder buil = new StringBuilder(latDegrees + "°" + latMinutes);
                    _PVT.Long = buil.ToString();
                }

                // The accuracy is measured against the device's reference position
                // (objPositionAcc). It is recomputed on every position sentence.
                _PVT._2DPosAccuracy = this.objPositionAcc.calcError2DInMeters(_PVT.dLat, _PVT.dLong);
                if (_PVT.IsAltitudeMSL)
                {
                    _PVT._3DPosAccuracy = this.objPositionAcc.calcError3DInMeters(_PVT.dLat, _PVT.dLong, _PVT.AltitudeMSL);
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// THis command is for pvt information without GGA frame to detect the UTC time roll start
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        private void ComputeNMEAUTCTime(ulong SequenceIndex, UInt32 Compound)
        {
            // Keeps the first timestamp of the sequence. When it parses as a number, it also
            // becomes the global UTC time reference: "123519.00" gives 123519.0. Text that fails
            // to parse is still stored in UTCTime, but the flag stays false, so a later sentence
            // can replace it.
            try
            {
                if (!_PVT.IsUTCTime)
                {
                    _PVT.UTCTime = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Timestamp");

                    double num;
                    if (Double.TryParse(this._PVT.UTCTime, NumberStyles.Currency, CultureInfo.InvariantCulture, out num))
                    {
                        _PVT.IsUTCTime = true;
                        AppSettings.UTCTimeReference = num;
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// THis command use pvt frame with GGA frame to process the UTC time start as reference for the TB UTC time test
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        private void ComputeNMEAUTCTimeGGA(ulong SequenceIndex, UInt32 Compound)
        {
            // Parses the GGA timestamp as HHmmss.fff in UTC and counts a missed fix in _DRInfo
            // whenever the gap from the previous GGA exceeds 1.2 s. It also stores the time of day
            // as the sequence's UTC time if none is set yet.
            try
            {
                DateTime newTime;
                string format = "HHmmss.fff";
                TimeSpan ttfix_maxtime = new TimeSpan(0, 0, 0, 1, 200);
                DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
                if (DateTime.TryParseExact(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Timestamp"), format, null, styles, out newTime))
                {
                    _PrevTime = _NewTime;
                    _NewTime = newTime;
                    if (_PrevTime.Year != 1)
                        _TimeInterval = _NewTime - _PrevTime;

                    // Example: 120000.000 followed by 120002.000 gives a 2 s interval, which is
                    // above 1.2 s, so No_fix_cnt goes up by one. A gap of exactly 1.200 s does not
                    // count.
                    if (_TimeInterval > ttfix_maxtime)
                    {
                        _DRInfo.No_fix_cnt++;
                    }


                    if (!_PVT.IsUTCTime)
                    {
                        _PVT.UTCTime = newTime.TimeOfDay.ToString();
                        _PVT.IsUTCTime = true;
                    }
                }
                else if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Timestamp") != null 
                        && _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Timestamp").Trim().Count() > 0)
                {
                    // An empty or whitespace-only timestamp is silently skipped. Only non-empty
                    // text that fails to parse logs a warning.
                    log.SetWarning("Unable to parse time string");
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Takes the fix mode once per sequence from the given entry and mirrors it into _DRInfo. A
        /// parse failure leaves IsFixMode false, so a later sentence can still set it.
        /// </summary>
        private void ComputeNMEAFixMode(ulong SequenceIndex, UInt32 Compound, String Key)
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
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Each DOP is kept from the first sentence in the sequence that gives a nonzero value. A 0
        /// counts as absent, so a GSA with HDOP 0 does not block a later GGA HDOP.
        /// </summary>
        private void ComputeNMEAxDOP(double PDOP, double HDOP, double VDOP)
        {
            if (PDOP != 0.0 && !_PVT.IsPDOP)
            {
                _PVT.PDOP = PDOP;
                _PVT.IsPDOP = true;
            }
            if (HDOP != 0.0 && !_PVT.IsHDOP)
            {
                _PVT.HDOP = HDOP;
                _PVT.IsHDOP = true;
            }
            if (VDOP != 0.0 && !_PVT.IsVDOP)
            {
                _PVT.VDOP = VDOP;
                _PVT.IsVDOP = true;
            }
        }

       

        /// <summary>
        /// GLL updates position and, when no earlier sentence set it, the sequence's UTC time.
        /// </summary>
        private void SatInfoExtractGLL(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                ComputeNMEAPosition(SequenceIndex, Compound);
                ComputeNMEAUTCTime(SequenceIndex, Compound);
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
        }

        /// <summary>
        /// Fills HDOP, UTC time, fix quality, satellite count, geoid separation and MSL altitude,
        /// and drives the trigger's TTFF state. An empty field leaves its value unset, and the
        /// count, geoid and altitude keep the first value seen in the sequence.
        /// </summary>
        private void SatInfoExtractGGA(ulong SequenceIndex, UInt32 Compound)
        {
            short GPSQual = 0;
            try
            {
                if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "HDOP").Length != 0)
                {
                    ComputeNMEAxDOP(0.0, Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "HDOP"), CultureInfo.InvariantCulture), 0.0);
                }
                ComputeNMEAUTCTimeGGA(SequenceIndex, Compound);
                if (_TDB.RecordValue(SequenceIndex, Compound, "Nom", "GPSQual").Length != 0)
                {
                    GPSQual = Convert.ToInt16(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "GPSQual"));
                }
                // Quality 1 or 2 counts as a fix and stops TTFF timing with this record. Any other
                // value, including 0 from an empty field, reports no-fix to the trigger.
                if (GPSQual == 1 || GPSQual == 2)
                {
                    GSM.GetTrigger(DeviceName).StopTTFF(_TDB.GetRecordSequence(Compound, SequenceIndex));
                }
                else
                {
                    GSM.GetTrigger(DeviceName).TTFFNoFixInfo(_TDB.GetRecordSequence(Compound, SequenceIndex));
                }
                if (!_PVT.IsFixUsedNbSats && _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Sats").Length != 0)
                {
                    _PVT.FixUsedNbSats = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Sats"));
                    _DRInfo.FixUsedNbSats = _PVT.FixUsedNbSats;
                    _PVT.IsFixUsedNbSats = true;
                }
                if (!_PVT.IsGeoid && _TDB.RecordValue(SequenceIndex, Compound, "Nom", "GEOSep").Length != 0)
                {
                    // Parsed with en-US culture, so a decimal point is expected regardless of the
                    // system locale.
                    _PVT.Geoid = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "GEOSep"), CultureInfo.CreateSpecificCulture("en-US"));
                    _PVT.IsGeoid = true;
                }
                if (!_PVT.IsAltitudeMSL && _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Alt").Length != 0)
                {
                    _PVT.AltitudeMSL = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Alt"), CultureInfo.CreateSpecificCulture("en-US"));
                    _PVT.IsAltitudeMSL = true;
                    _DRInfo.AltitudeMSL = _PVT.AltitudeMSL;
                }
                // After the altitude, which the 3D accuracy needs
                ComputeNMEAPosition(SequenceIndex, Compound);
                _PVT.GPSQual = GPSQual;
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// RMC adds position and UTC time, plus heading and ground speed the first time they appear
        /// in the sequence. An empty track leaves the heading unchanged but still marks it as set.
        /// </summary>
        private void SatInfoExtractRMC(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                ComputeNMEAPosition(SequenceIndex, Compound);
                ComputeNMEAUTCTime(SequenceIndex, Compound);
                if (!_PVT.IsHeading)
                {
                    String heading = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Trackgood");
                    if (heading != "")
                        _PVT.Heading = Double.Parse(heading, CultureInfo.InvariantCulture);

                    _PVT.MagVarDir = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "MagVarDir");

                    _PVT.IsHeading = true;
                }
                if (!_PVT.IsSpeedGround)
                {
                    double speed;
                    if (Double.TryParse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Speed"), NumberStyles.Currency, CultureInfo.InvariantCulture, out speed))
                    {
                        // Converts knots to km/h: 10 knots gives about 18.52.
                        _PVT.SpeedGround = speed * 1.851999999984; //speed in Knots
                        _PVT.IsSpeedGround = true;
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Copies the PosA field unparsed as the filter mode, overwriting any earlier value in the
        /// sequence.
        /// </summary>
        private void SatInfoExtractMPA(ulong SequenceIndex, UInt32 Compound)
        {
            _PVT.FilterMode = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "PosA");
        }

        /// <summary>
        /// UTC time is taken first, outside the try, and has its own error handling. Day, month and
        /// year are kept as text from the first ZDA of the sequence.
        /// </summary>
        private void SatInfoExtractZDA(ulong SequenceIndex, UInt32 Compound)
        {
            ComputeNMEAUTCTime(SequenceIndex, Compound);
            try
            {
                if (!_PVT.IsDMYW)
                {
                    _PVT.Day = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Day");
                    _PVT.Month = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Month");
                    _PVT.Year = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Year");
                    _PVT.IsDMYW = true;
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Week and TOW are overwritten on every TG. The used-satellite count is filled from
        /// Tot-Sat only when GGA has not already set it in this sequence.
        /// </summary>
        private void SatInfoExtractTG(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                _PVT.Week = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Week");
                _PVT.TOW = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "TOW");
                if (!_PVT.IsFixUsedNbSats)
                {
                    _PVT.FixUsedNbSats = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "Tot-Sat"));
                    _DRInfo.FixUsedNbSats = _PVT.FixUsedNbSats;
                    _PVT.IsFixUsedNbSats = true;
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// An RTC status of 0 resets the trigger's RTC time to the default DateTime. Otherwise the
        /// date and time are parsed into the trigger, and a pending wait for the RTC is released.
        /// </summary>
        private void SatInfoExtractRTCTIME(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                UInt16 rtc_status = UInt16.Parse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "rtc_status"));
                if (rtc_status == 0)
                {
                    // Clear the RTC information residing in GSM.
                    if (GSM.GetTrigger(DeviceName).RTCTime != null)
                    {
                        try
                        {
                            GSM.GetTrigger(DeviceName).RTCTime = new DateTime();
                        }
                        catch (Exception ex)
                        {
                            log.SetError(this.ToString() + ": " + ex.ToString());
                        }
                    }
                }
                else
                {
                    string date = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Date");
                    string time = _TDB.RecordValue(SequenceIndex, Compound, "Nom", "Time");
                    log.SetInfo("Date : " + date + " time: " + time);
                    string format = "ddMMyy HHmmss";
                    // The fractional seconds are cut off at the dot before parsing with ddMMyy
                    // HHmmss, so "123456.000" becomes "123456". A time without a dot makes IndexOf
                    // return -1, Substring throws, and the error is logged.
                    string timestr = date + " " + time.Substring(0, time.IndexOf('.'));
                    GSM.GetTrigger(DeviceName).RTCTime = DateTime.ParseExact(timestr, format, CultureInfo.InvariantCulture);

                    if (GSM.GetTrigger(DeviceName).WaitForRTCsem)
                    {
                        GSM.GetTrigger(DeviceName).stopAndSignalTimerWaiRTC();
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// TryParse writes 0 into EHPE when the RMS field does not parse, so a bad value clears
        /// EHPE instead of keeping an older one.
        /// </summary>
        private void SatInfoExtractGST(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                double.TryParse(_TDB.RecordValue(SequenceIndex, Compound, "Nom", "RMS"), NumberStyles.Currency, CultureInfo.InvariantCulture, out _PVT.EHPE);
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// For each SBAS entry with a non-empty SatID, it creates or updates the satellite and
        /// fills usage, elevation, azimuth and C/N0. These C/N0 values do not go through CN0Limits.
        /// An entry with an empty SatID is skipped.
        /// </summary>
        private void SatInfoExtractNMEASBAS(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatID") != "")
                    {
                        int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatID"));
                        if (!_DSatInfo.ContainsKey(_ISat))
                        {
                            SatInfo Info = new SatInfo(_ISat);
                            _DSatInfo.Add(_ISat, Info);
                        }
                        // Both branches mark usage as known. Only a status of exactly "1" counts
                        // as used for the fix.
                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Status") == "1")
                        {
                            _DSatInfo[_ISat].IsUse4Fix = true;
                            _DSatInfo[_ISat].Used4Fix = true;
                        }
                        else
                        {
                            _DSatInfo[_ISat].IsUse4Fix = true;
                            _DSatInfo[_ISat].Used4Fix = false;
                        }

                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Elev") != "")
                        {
                            try
                            {
                                _DSatInfo[_ISat].elevation = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Elev"));
                                if (_DSatInfo[_ISat].elevation > 0)
                                {
                                    _DSatInfo[_ISat].Iselevation = true;
                                }
                            }
                            catch (Exception e) { log.SetError(e); }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Azim") != "")
                        {
                            try
                            {
                                _DSatInfo[_ISat].azimuth = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Azim"));
                                if (_DSatInfo[_ISat].Iselevation)
                                {
                                    _DSatInfo[_ISat].Isazimuth = true;
                                }
                            }
                            catch (Exception e) { log.SetError(e); }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Sig") != "")
                        {
                            _DSatInfo[_ISat].Cno = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Sig"));
                            _DSatInfo[_ISat].IsCNO = true;
                        }
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// NMEA 3.x GSV. The satellite PRN is the dictionary key, and elevation, azimuth and C/N0
        /// are merged into the entry. An elevation of 0 or below leaves Iselevation false, and
        /// azimuth is flagged only once elevation is.
        /// </summary>
        private void SatInfoExtractNMEAGSV(ulong SequenceIndex, UInt32 Compound)
        {
            if (Decoder_type != Decoder.DECODER_TYPE.NMEA_3_X)
                return;
            try
            {
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    String _CNO = "";
                    int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatPRN"));
                    bool _bSBAS = false;
                    if (SatTypeInfo.IsTranslatedSBASPRN(_ISat))
                    {
                        // When IsTranslatedSBASPRN accepts the PRN, 87 is added to it, so the
                        // dictionary key differs from the PRN in the record.
                        _ISat += 87;
                    }
                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                        if (GNSS.IsSBAS(_ISat))
                        {
                            _bSBAS = true;
                        }

                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatElev") != "")
                    {
                        try
                        {
                            _DSatInfo[_ISat].elevation = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatElev"));
                            if (_DSatInfo[_ISat].elevation > 0)
                            {
                                _DSatInfo[_ISat].Iselevation = true;
                            }
                        }
                        catch (Exception e) { log.SetError(e); }
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatAzim") != "")
                    {
                        try
                        {
                            _DSatInfo[_ISat].azimuth = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatAzim"));
                            if (_DSatInfo[_ISat].Iselevation)
                            {
                                _DSatInfo[_ISat].Isazimuth = true;
                            }
                        }
                        catch (Exception e) { log.SetError(e); }
                    }
                    _CNO = _TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatC/N0");
                    if (_CNO != "")
                    {
                        _DSatInfo[_ISat].Cno = Int32.Parse(_CNO);
                        _DSatInfo[_ISat].IsCNO = true;
                        CN0Limits(_DSatInfo[_ISat].Cno);
                    }
                    // Only an SBAS satellite created by this entry is checked. It is removed again
                    // when its C/N0 is 0 or any of elevation, azimuth or C/N0 is missing.
                    if (_bSBAS)
                    {
                        if ((_DSatInfo[_ISat].IsCNO && _DSatInfo[_ISat].Cno == 0) ||
                            (!_DSatInfo[_ISat].Iselevation || !_DSatInfo[_ISat].Isazimuth || !_DSatInfo[_ISat].IsCNO))
                        {
                            _DSatInfo.Remove(_ISat);
                        }
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// NMEA 4.10 GSV for one constellation. The record's signal ID and the PRN are mapped to a
        /// band key, so the same PRN on two signals gives two entries. PRNs that PRNMapping rejects
        /// are skipped, and used-for-fix comes from the GSA cache.
        /// </summary>
        private void ComputeGSV410(ulong SequenceIndex, UInt32 Compound, Tools.GNSS.GNSS.Constellation constellation)
        {
            if (Decoder_type != Decoder.DECODER_TYPE.NMEA_4_10)
                return;
            try
            {
                // The signal ID comes from the first entry only and applies to every satellite in
                // the record. If it cannot be read it stays 0.
                int signalIdx = 0;
                try
                {
                    TDbinRecord rec = _TDB.RecordIndex(SequenceIndex, Compound);
                    if (rec != null)
                    {
                        List<String> keys = rec.GetKeyString();
                        if (keys != null && keys.Count() >= 1 && keys[0].Count() >= 1)
                        {
                            if (!Int32.TryParse(_TDB.RecordValue(SequenceIndex, Compound, _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString()[0], "Signal ID"), out signalIdx))
                                log.SetError("Cannot find Signal ID into frame GSV");
                        }
                    }
                }
                catch (Exception e) { log.SetError(e); }
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    String _CNO = "";
                    int prn = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatPRN"));
                    int sat_band;
                    if (Tools.GNSS.PRNMapping.TryParsePRN(constellation, signalIdx, prn, out sat_band))
                    {
                        if (!_DSatInfo.ContainsKey(sat_band))
                        {
                            SatInfo Info = new SatInfo(sat_band);
                            Info.SatID = prn;
                            // A PRN that GSA already listed as used for this constellation is
                            // marked used here, whether the entry is new or existing.
                            if (_DCacheSatInfo.ContainsKey(constellation) && _DCacheSatInfo[constellation].Contains(prn))
                            {
                                Info.Used4Fix = true;
                                Info.IsUse4Fix = true;
                            }
                            _DSatInfo.Add(sat_band, Info);
                        }
                        else
                        {
                            if (_DCacheSatInfo.ContainsKey(constellation) && _DCacheSatInfo[constellation].Contains(prn))
                            {
                                _DSatInfo[sat_band].Used4Fix = true;
                                _DSatInfo[sat_band].IsUse4Fix = true;
                            }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatElev") != "")
                        {
                            try
                            {
                                _DSatInfo[sat_band].elevation = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatElev"));
                                if (_DSatInfo[sat_band].elevation > 0)
                                {
                                    _DSatInfo[sat_band].Iselevation = true;
                                }
                            }
                            catch (Exception e) { log.SetError(e); }
                        }
                        if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatAzim") != "")
                        {
                            try
                            {
                                _DSatInfo[sat_band].azimuth = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatAzim"));
                                if (_DSatInfo[sat_band].Iselevation)
                                {
                                    _DSatInfo[sat_band].Isazimuth = true;
                                }
                            }
                            catch (Exception e) { log.SetError(e); }
                        }
                        _CNO = _TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatC/N0");
                        if (_CNO != "")
                        {
                            _DSatInfo[sat_band].Cno = Int32.Parse(_CNO);
                            _DSatInfo[sat_band].IsCNO = true;
                            CN0Limits(_DSatInfo[sat_band].Cno);
                        }
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// GPS and IRNSS GSV go to the 3.x or the 4.10 path depending on the decoder type. Any
        /// other decoder type does nothing.
        /// </summary>
        private void SatInfoExtractNMEAGSV_GPS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSV(SequenceIndex, Compound);
                    break;
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.GPS);
                    break;
            }
        }

        private void SatInfoExtractNMEAGSV_IRNSS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSV(SequenceIndex, Compound);
                    break;
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.IRNSS);
                    break;
            }
        }

        /// <summary>
        /// GLONASS, BeiDou, Galileo and QZSS call the 4.10 path directly, and it returns at once
        /// unless the decoder is NMEA 4.10.
        /// </summary>
        private void SatInfoExtractNMEAGSV_GLONASS(ulong SequenceIndex, UInt32 Compound)
        {
            ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.GLONASS);
        }

        private void SatInfoExtractNMEAGSV_BEIDOU(ulong SequenceIndex, UInt32 Compound)
        {
            ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.BEIDOU);
        }

        private void SatInfoExtractNMEAGSV_GALILEO(ulong SequenceIndex, UInt32 Compound)
        {
            ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.GALILEO);
        }

        private void SatInfoExtractNMEAGSV_QZSS(ulong SequenceIndex, UInt32 Compound)
        {
            ComputeGSV410(SequenceIndex, Compound, Tools.GNSS.GNSS.Constellation.QZSS);
        }

        /// <summary>
        /// The generic GSV is handled only by the 3.x path. Under 4.10 it does nothing.
        /// </summary>
        private void SatInfoExtractNMEAGSV_GNSS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSV(SequenceIndex, Compound);
                    break;
            }
        }

        /// <summary>
        /// We assume a NMEA 3.X version format
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        private void SatInfoExtractNMEAGSA(ulong SequenceIndex, UInt32 Compound)
        {
            // In 3.x GSA the record's keys are the used satellite IDs, and each one is created if
            // needed and marked used. Empty keys are skipped.
            if (Decoder_type != Decoder.DECODER_TYPE.NMEA_3_X)
                return;
            try
            {
                List<String> ListSat = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                String Key = String.Empty;
                foreach (String stuff in ListSat)
                {
                    Key = stuff;
                    if (stuff.Length == 0)
                    {
                        continue;
                    }
                    {
                        int _ISat = Int32.Parse(stuff);
                        if (!_DSatInfo.ContainsKey(_ISat))
                        {
                            SatInfo Info = new SatInfo(_ISat);
                            _DSatInfo.Add(_ISat, Info);
                        }
                        _DSatInfo[_ISat].IsUse4Fix = true;
                        _DSatInfo[_ISat].Used4Fix = true;
                    }
                }
                // Key is the last key visited, empty or not, and the fix mode and DOPs are read
                // from that entry.
                ComputeNMEAFixMode(SequenceIndex, Compound, Key);
                ComputeNMEAxDOP(
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "PDOP"), CultureInfo.InvariantCulture),
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "HDOP"), CultureInfo.InvariantCulture),
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "VDOP"), CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                log.SetError("SatInfoExtractNMEAGSA  " + e.ToString());
            }
        }

        /// <summary>
        /// We assume a NMEA 4.10 version format
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        private void ComputeGSA410(ulong SequenceIndex, UInt32 Compound)
        {
            // In 4.10 GSA each key has the form "PRN:systemId". Example: "12:1" gives PRN 12 and
            // system 1. A key that matches an existing entry by PRN and constellation marks it
            // used; otherwise the PRN is cached for ComputeGSV410. Keys of any other form are
            // skipped.
            try
            {
                List<String> ListSat = _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString();
                String Key = String.Empty;
                foreach (String stuff in ListSat)
                {
                    Key = stuff;
                    if (stuff.Length == 0)
                    {
                        continue;
                    }
                    int _IStatPRN = 0;
                    int _ISystemId = 0;
                    String[] _TabStat = stuff.Split(':');
                    if (_TabStat.Count() == 2)
                    {
                        if (Int32.TryParse(_TabStat[0], out _IStatPRN)
                            && Int32.TryParse(_TabStat[1], out _ISystemId))
                        {
                            Tools.GNSS.GNSS.Constellation system_id;
                            if (GNSS.TryParseSystemID4NMEA410(_ISystemId, out system_id))
                            {
                                bool bFound = false;
                                // A linear scan over all satellites in the sequence, because the
                                // dictionary is keyed by band, not by PRN.
                                foreach (SatInfo info in _DSatInfo.Values)
                                {
                                    if (info.SatID == _IStatPRN && info.Sattype.Constellation == system_id)
                                    {
                                        info.IsUse4Fix = true;
                                        info.Used4Fix = true;
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    if (!_DCacheSatInfo.ContainsKey(system_id))
                                    {
                                        _DCacheSatInfo.Add(system_id, new List<int>());
                                    }
                                    _DCacheSatInfo[system_id].Add(_IStatPRN);
                                }
                            }
                        }
                    }

                }
                ComputeNMEAFixMode(SequenceIndex, Compound, Key);
                ComputeNMEAxDOP(
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "PDOP"), CultureInfo.InvariantCulture),
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "HDOP"), CultureInfo.InvariantCulture),
                    Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, Key, "VDOP"), CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                log.SetError("SatInfoExtractNMEAGSA  " + e.ToString());
            }
        }

        /// <summary>
        /// GPS and IRNSS GSA take either the 3.x or the 4.10 path depending on the decoder type.
        /// </summary>
        private void SatInfoExtractNMEAGSA_GPS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSA(SequenceIndex, Compound);
                    break;
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        private void SatInfoExtractNMEAGSA_IRNSS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSA(SequenceIndex, Compound);
                    break;
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        /// <summary>
        /// BeiDou, GLONASS, Galileo and QZSS GSA are handled only under NMEA 4.10.
        /// </summary>
        private void SatInfoExtractNMEAGSA_BEIDOU(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        private void SatInfoExtractNMEAGSA_GLONASS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        private void SatInfoExtractNMEAGSA_GALILEO(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        private void SatInfoExtractNMEAGSA_QZSS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
            }
        }

        /// <summary>
        /// The generic GSA follows the decoder type and logs an error for any type other than 3.x
        /// and 4.10.
        /// </summary>
        private void SatInfoExtractNMEAGSA_GNSS(ulong SequenceIndex, UInt32 Compound)
        {
            switch (Decoder_type)
            {
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    SatInfoExtractNMEAGSA(SequenceIndex, Compound);
                    break;
                case Decoder.DECODER_TYPE.NMEA_4_10:
                    ComputeGSA410(SequenceIndex, Compound);
                    break;
                default:
                    log.SetError("No NMEA selection version");
                    break;
            }
        }

        /// <summary>
        /// Adds pseudorange, frequency, C/N0 and velocity for non-GLONASS satellites. C/N0 is taken
        /// only while the entry's value is still 0, so a value GSV gave earlier in the sequence
        /// wins. GLONASS IDs are not added to _DSatInfo, but they can still enter the ghost list.
        /// </summary>
        private void SatInfoExtractNMEAMTS(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Sat-ID"));
                    bool _bSBAS = false;
                    if (SatTypeInfo.SatIdToSatBand(_ISat).Constellation != GNSS.Constellation.GLONASS)
                    {

                        if (!_DSatInfo.ContainsKey(_ISat))
                        {
                            SatInfo Info = new SatInfo(_ISat);
                            _DSatInfo.Add(_ISat, Info);
                            if (GNSS.IsSBAS(_ISat))
                            {
                                _bSBAS = true;
                            }
                        }
                        _DSatInfo[_ISat].PsR = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "PsR"), CultureInfo.InvariantCulture);
                        _DSatInfo[_ISat].IsPsR = true;

                        _DSatInfo[_ISat].Freq = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Freq"), CultureInfo.InvariantCulture);
                        _DSatInfo[_ISat].IsFreq = true;

                        // A C/N0 of 0 here means none has been set yet, so an entry already
                        // holding a nonzero value keeps it.
                        if (_DSatInfo[_ISat].Cno == 0)
                        {
                            _DSatInfo[_ISat].Cno = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "CN0"));
                            _DSatInfo[_ISat].IsCNO = true;

                            CN0Limits(_DSatInfo[_ISat].Cno);
                        }

                        _DSatInfo[_ISat].Velx = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Velx"), CultureInfo.InvariantCulture);
                        _DSatInfo[_ISat].IsVelx = true;
                        _DSatInfo[_ISat].Vely = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Vely"), CultureInfo.InvariantCulture);
                        _DSatInfo[_ISat].IsVely = true;
                        _DSatInfo[_ISat].Velz = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Velz"), CultureInfo.InvariantCulture);
                        _DSatInfo[_ISat].IsVelz = true;
                    }
                    // As in the 3.x GSV, an SBAS satellite created by this entry is removed if it
                    // has no C/N0 or a C/N0 of 0.
                    if (_bSBAS)
                    {
                        if (!_DSatInfo[_ISat].IsCNO || ((_DSatInfo[_ISat].IsCNO) && (_DSatInfo[_ISat].Cno == 0)))
                        {
                            _DSatInfo.Remove(_ISat);
                        }
                    }

                    // Each ID whose band is neither SBAS nor mapped to a negative constellation
                    // value is added to the ghost list once per sequence.
                    if (SatTypeInfo.SatIdToSatBand(_ISat).Constellation != GNSS.Constellation.SBAS
                        && (int)SatTypeInfo.SatIdToSatBand(_ISat).Constellation >= 0) // temp workaround for NMEA issue.
                    {
                        if (!_DSatInfoGhosts.Contains(_ISat))
                            _DSatInfoGhosts.Add(_ISat);
                    }
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Every $PSTMSAT satellite is marked used for the fix and gets pseudorange, frequency and
        /// satellite position. The first bad field ends the whole record, leaving the satellites
        /// before it updated.
        /// </summary>
        private void SatInfoExtractNMEASAT(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatID"));
                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                    }
                    _DSatInfo[_ISat].Used4Fix = true;
                    _DSatInfo[_ISat].IsUse4Fix = true;

                    _DSatInfo[_ISat].PsR = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "PsR"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsPsR = true;

                    _DSatInfo[_ISat].Freq = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Freq"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsFreq = true;

                    _DSatInfo[_ISat].Satx = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Satx"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsSatx = true;
                    _DSatInfo[_ISat].Saty = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Saty"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsSaty = true;
                    _DSatInfo[_ISat].Satz = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "Satz"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsSatz = true;
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Overwrites frequency, phase noise and C/N0 for each satellite listed, and feeds the C/N0
        /// into the running bounds.
        /// </summary>
        private void SatInfoExtractNMEARF(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
                {
                    int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatID"));
                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                    }
                    _DSatInfo[_ISat].Freq = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatFreq"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsFreq = true;
                    _DSatInfo[_ISat].PhaseN = Double.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatPhN"), CultureInfo.InvariantCulture);
                    _DSatInfo[_ISat].IsPhaseN = true;

                    _DSatInfo[_ISat].Cno = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "SatCN0"));
                    _DSatInfo[_ISat].IsCNO = true;
                    CN0Limits(_DSatInfo[_ISat].Cno);
                }
            }
            catch (Exception e) { log.SetError(e); }
        }

        /// <summary>
        /// Reads up to 12 GLONASS IDs from positions 2 to 13 of the first entry and stops at the
        /// first empty one. The ephemeris age is folded into the number in steps of 32 above 65,
        /// and the fix mode is read first from "Nom".
        /// </summary>
        private void SatInfoExtractNMEAAGLO(ulong SequenceIndex, UInt32 Compound)
        {
            try
            {
                ComputeNMEAFixMode(SequenceIndex, Compound, "Nom");
                for (int i = 0; i < 12; i++)
                {
                    List<String> list = _TDB.RecordIndex(SequenceIndex, Compound).FirstKeyValue();
                    if (list[2 + i].Length == 0)
                    {
                        break;
                    }
                    int _ISat = Int32.Parse(list[2 + i]);
                    // Age = (n - 65) / 32 and ID = n - 32*age. Example: 100 gives age 1 and ID 68,
                    // 130 gives age 2 and ID 66, and 65 stays 65 with age 0.
                    int _IAge = (_ISat - 65) / 32;
                    _ISat -= _IAge * 32;

                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                    }
                    _DSatInfo[_ISat].EphemerisAge = _IAge;
                    _DSatInfo[_ISat].IsEphemerisAge = true;
                }
            }
            catch (Exception e) { log.SetError("AAGLO_AGPS : " + e.ToString()); }
        }

        /// <summary>
        /// Same layout as the GLONASS variant, but the age steps of 32 start at ID 1.
        /// </summary>
        private void SatInfoExtractNMEAAGPS(ulong SequenceIndex, UInt32 Compound)
        {

            try
            {
                ComputeNMEAFixMode(SequenceIndex, Compound, "Nom");
                for (int i = 0; i < 12; i++)
                {
                    List<String> list = _TDB.RecordIndex(SequenceIndex, Compound).FirstKeyValue();
                    if (list[2 + i].Length == 0)
                    {
                        break;
                    }
                    int _ISat = Int32.Parse(list[2 + i]);
                    // Example: 40 gives age (40 - 1) / 32 = 1 and ID 40 - 32 = 8, while 1 to 32
                    // keep age 0.
                    int _IAge = (_ISat - 1) / 32;
                    _ISat -= _IAge * 32;

                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                    }
                    _DSatInfo[_ISat].EphemerisAge = _IAge;
                    _DSatInfo[_ISat].IsEphemerisAge = true;



                }
            }
            catch (Exception e) { log.SetError("AAGLO_AGPS : " + e.ToString()); }
        }

        /// <summary>
        /// Binary satellite message, one entry per channel. svid keys the satellite, and elevation,
        /// azimuth, C/N0 and channel number are merged in. Each entry has its own try, so one bad
        /// entry does not stop the others. C/N0 and channel are required, unlike elevation and
        /// azimuth.
        /// </summary>
        private void SatInfoExtract(ulong SequenceIndex, UInt32 Compound)
        {
            foreach (String _IRecord in _TDB.RecordIndex(SequenceIndex, Compound).GetKeyString())
            {
                try
                {
                    int _ISat = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "svid"));
                    if (!_DSatInfo.ContainsKey(_ISat))
                    {
                        SatInfo Info = new SatInfo(_ISat);
                        _DSatInfo.Add(_ISat, Info);
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "elev") != "")
                    {
                        try
                        {
                            _DSatInfo[_ISat].elevation = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "elev"));
                            if (_DSatInfo[_ISat].elevation > 0)
                            {
                                _DSatInfo[_ISat].Iselevation = true;
                            }
                        }
                        catch (Exception e) { log.SetError(e); }
                    }
                    if (_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "azim") != "")
                    {
                        try
                        {
                            _DSatInfo[_ISat].azimuth = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "azim"));
                            if (_DSatInfo[_ISat].Iselevation)
                            {
                                _DSatInfo[_ISat].Isazimuth = true;
                            }
                        }
                        catch (Exception e) { log.SetError(e); }
                    }
                    _DSatInfo[_ISat].Cno = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "cno"));
                    _DSatInfo[_ISat].IsCNO = true;
                    _DSatInfo[_ISat].Channel = Int32.Parse(_TDB.RecordValue(SequenceIndex, Compound, _IRecord, "chn"));
                    _DSatInfo[_ISat].IsChannel = true;

                    // A satellite counts as not used only when both C/N0 and elevation are 0. Any
                    // other combination is marked used.
                    if (_DSatInfo[_ISat].Cno == 0 && _DSatInfo[_ISat].elevation == 0)
                    {
                        _DSatInfo[_ISat].IsUse4Fix = true;
                        _DSatInfo[_ISat].Used4Fix = false;
                    }
                    else
                    {
                        _DSatInfo[_ISat].IsUse4Fix = true;
                        _DSatInfo[_ISat].Used4Fix = true;
                    }
                }
                catch (Exception e) { log.SetError(e); }
            }

        }

        /// <summary>
        /// Overwrites all three DOPs with no first-write check. A parse failure reaches the
        /// dispatcher's catch and leaves the DOPs before it written.
        /// </summary>
        private void Dop(ulong SequenceIndex, UInt32 CompoundID)
        {
            _PVT.HDOP = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "hDOP"), CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.PDOP = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "pDOP"), CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.VDOP = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "vDOP"), CultureInfo.CreateSpecificCulture("en-US"));
        }

        /// <summary>
        /// Binary position message. It stops TTFF timing, stores decimal latitude and longitude
        /// with degree-minute display strings and hemisphere letters, sets MSL altitude and geoid
        /// separation, and then computes the 2D and 3D errors in parallel.
        /// </summary>
        private void Position(ulong SequenceIndex, UInt32 CompoundID)
        {
            double _Deg = 0;
            double _Min = 0;
            GSM.GetTrigger(DeviceName).StopTTFF(_TDB.GetRecordSequence(CompoundID, SequenceIndex));


            _PVT.dLat = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "lat"), CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.dLong = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "lon"), CultureInfo.CreateSpecificCulture("en-US"));


            StringBuilder sbLat = new StringBuilder();
            StringBuilder sbLon = new StringBuilder();

            // _Deg and _Min are reused for latitude and then longitude. Latitude degrees print
            // with two digits, longitude degrees with three, and minutes with six decimals.
            TCoordUtilities.ConvDecDeg2DDMM(_PVT.dLat, ref _Deg, ref _Min);

            sbLat.Append(_Deg.ToString("00"));
            sbLat.Append("°");
            sbLat.Append(_Min.ToString("00.000000", CultureInfo.CreateSpecificCulture("en-US")));
            sbLat.Append("'");
            _PVT.Lat = sbLat.ToString();

            TCoordUtilities.ConvDecDeg2DDMM(_PVT.dLong, ref _Deg, ref _Min);
            sbLon.Append(_Deg.ToString("000"));
            sbLon.Append("°");
            sbLon.Append(_Min.ToString("00.000000", CultureInfo.CreateSpecificCulture("en-US")));
            sbLon.Append("'");
            _PVT.Long = sbLon.ToString();

            if (_PVT.dLat < 0)
                _PVT.LatNS = "S";
            else
                _PVT.LatNS = "N";

            if (_PVT.dLong < 0)
                _PVT.LongEW = "W";
            else
                _PVT.LongEW = "E";

            _PVT.AltitudeMSL = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "hMSL"), CultureInfo.CreateSpecificCulture("en-US"));
            _DRInfo.AltitudeMSL = _PVT.AltitudeMSL;

            // The geoid separation is height minus MSL altitude: 100.5 and 52.0 give 48.5. A
            // height of exactly 0 is taken as missing and gives a separation of 0.
            double btShallet = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "height"), CultureInfo.CreateSpecificCulture("en-US"));
            if (btShallet != 0)
                _PVT.Geoid = btShallet - _PVT.AltitudeMSL;
            else
                _PVT.Geoid = 0;

            // Both calculations read only the already-set fields and each writes a different
            // field, so they can run concurrently. Invoke returns only after both have finished.
            Parallel.Invoke(() => { _PVT._2DPosAccuracy = this.objPositionAcc.calcError2DInMeters(_PVT.dLat, _PVT.dLong); }
                          , () => { _PVT._3DPosAccuracy = this.objPositionAcc.calcError3DInMeters(_PVT.dLat, _PVT.dLong, _PVT.AltitudeMSL); }
                        );
        }

        /// <summary>
        /// Ground speed and heading are copied without conversion, overwriting any NMEA value set
        /// earlier in the sequence.
        /// </summary>
        private void Speed(ulong SequenceIndex, UInt32 CompoundID)
        {
            _PVT.SpeedGround = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "gSpeed"), CultureInfo.CreateSpecificCulture("en-US"));
            _PVT.Heading = Double.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "heading"), CultureInfo.CreateSpecificCulture("en-US"));
        }

        /// <summary>
        /// Time of week and week number are kept as their raw text.
        /// </summary>
        private void TimeGps(ulong SequenceIndex, UInt32 CompoundID)
        {
            _PVT.TOW = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "iTOW");
            _PVT.Week = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "week");
        }

        /// <summary>
        /// {1,2} pads with spaces, not zeros: hour "9", min "5" and sec "7" give "9: 5: 7".
        /// </summary>
        private void TimeUTC(ulong SequenceIndex, UInt32 CompoundID)
        {
            _PVT.Day = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "day");
            _PVT.Month = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "month");
            _PVT.Year = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "year");
            _PVT.UTCTime = String.Format("{0}:{1,2}:{2,2}",
                _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "hour"),
                _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "min"),
                _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "sec"));

        }

        /// <summary>
        /// A fixStat of 1 reports no-fix to the trigger. Any other value stops TTFF timing with
        /// this record.
        /// </summary>
        private void Fix(ulong SequenceIndex, UInt32 CompoundID)
        {
            _PVT.FixMode = Int32.Parse(_TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "fixStat"));
            if (_PVT.FixMode == 1)
            {
                GSM.GetTrigger(DeviceName).TTFFNoFixInfo();
            }
            else
            {
                GSM.GetTrigger(DeviceName).StopTTFF(_TDB.GetRecordSequence(CompoundID, SequenceIndex));
            }
        }

        /// <summary>
        /// Publishes a failed PASSWORD_STAPGS result with no password.
        /// </summary>
        private void CYRIVEL_PasswordGenError(ulong SequenceIndex, UInt32 Compound)
        {
            CYRIVEL_RcvPasswordGenEventArgs pswdEventArgs = new CYRIVEL_RcvPasswordGenEventArgs();
            pswdEventArgs.success = false;

            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGS, pswdEventArgs);
        }

        /// <summary>
        /// Publishes the password from the "Nom" entry as a successful PASSWORD_STAPGS result. A
        /// read failure is logged and nothing is published.
        /// </summary>
        private void CYRIVEL_PasswordGenRtn(ulong SequenceIndex, UInt32 CompoundID)
        {
            try
            {
                CYRIVEL_RcvPasswordGenEventArgs pswdEventArgs = new CYRIVEL_RcvPasswordGenEventArgs();

                pswdEventArgs.password = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "password");
                pswdEventArgs.success = true;

                IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGS, pswdEventArgs);
            }
            catch (Exception e)
            { log.SetError(("CYRIVEL-Password return error :" + e.ToString())); }
        }

        /// <summary>
        /// Variant of the password reply that also carries the product ID, published under
        /// PASSWORD_STAPGSV8.
        /// </summary>
        private void CYRIVEL_PasswordGenRtn8(ulong SequenceIndex, UInt32 CompoundID)
        {
            try
            {
                CYRIVEL_RcvPasswordGen8EventArgs pswdEventArgs = new CYRIVEL_RcvPasswordGen8EventArgs();

                pswdEventArgs.password = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "password");
                pswdEventArgs.productID = _TDB.RecordValue(SequenceIndex, CompoundID, "Nom", "Product ID");
                pswdEventArgs.success = true;

                IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGSV8, pswdEventArgs);
            }
            catch (Exception e)
            { log.SetError(("CYRIVEL-Password return error :" + e.ToString())); }
        }

        /// <summary>
        /// The seed replies publish SAT_SEED with success true here and false in the next handler.
        /// </summary>
        private void CYRIVEL_SatSeedOk(ulong SequenceIndex, UInt32 Compound)
        {
            CYRIVEL_SatSeedEventArgs SatSeedEvArgs = new CYRIVEL_SatSeedEventArgs();
            SatSeedEvArgs.success = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAT_SEED, SatSeedEvArgs);
        }

        private void CYRIVEL_SatSeedError(ulong SequenceIndex, UInt32 Compound)
        {
            CYRIVEL_SatSeedEventArgs SatSeedEvArgs = new CYRIVEL_SatSeedEventArgs();
            SatSeedEvArgs.success = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAT_SEED, SatSeedEvArgs);
        }

        /// <summary>
        /// All five OK and all five error replies registered for the v8 seed steps collapse into
        /// one SAT_SEEDV8 result, so a subscriber cannot tell which step answered.
        /// </summary>
        private void CYRIVEL_Agps8_Ok(ulong SequenceIndex, UInt32 Compound)
        {
            CYRIVEL_SatSeedEventArgs SatSeedEvArgs = new CYRIVEL_SatSeedEventArgs();
            SatSeedEvArgs.success = true;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAT_SEEDV8, SatSeedEvArgs);
        }

        private void CYRIVEL_Agps8_Error(ulong SequenceIndex, UInt32 Compound)
        {
            CYRIVEL_SatSeedEventArgs SatSeedEvArgs = new CYRIVEL_SatSeedEventArgs();
            SatSeedEvArgs.success = false;
            IMD.GetProduct().InsertData(MD_Product.REQUEST_TYPE.SAT_SEEDV8, SatSeedEvArgs);
        }

        #endregion

        /// <summary>
        /// Signature shared by every table entry. Handlers receive only the sequence index and
        /// compound ID, and read the record's fields themselves through _TDB.
        /// </summary>
        private delegate void DBRecEvent_Handler(ulong SequenceIndex, UInt32 CompoundID);



    }
}
