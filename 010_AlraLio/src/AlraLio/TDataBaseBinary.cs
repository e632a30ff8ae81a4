/*
 * Collects decoded device messages, either binary payloads or NMEA sentences, into numbered
 * sequences that each hold one record per compound ID, and hands finished sequences to a low-layer
 * store. The constructors subscribe BinaryEvent or Event_NMEA to the device. Both build a
 * TDbinRecord and pass it to NewRecord, which, under LockDNewSequence, decides when a trigger
 * compound or the timer closes the working sequence through CreateNewSequence and
 * FlushCurrentSequence, then adds the record and raises events. Readers ask for a sequence index:
 * the working sequence answers when the index equals _CurrentSequenceIndex, and the low layer
 * answers otherwise. These lookups feed the cached and uncached DataTable builders and the
 * favorites table. Selection goes through SelectSequenceIndex, which re-raises events via
 * RefreshAll; live recording and the test-plan trigger sit alongside this path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;
using log4net;
using AlraLio;
using AlraLio.Data;
using Tools;
using DecodePayloadBinary;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using System.Timers;

namespace AlraLio
{
    /// <summary>
    /// Base de donnees
    /// </summary>
    public class TDataBaseBinary : IDisposable
    {
        /// <summary>
        /// Each member is used as an index into LabelColumn, so the order here must match that
        /// array: LabelID selects "Label", ValueID selects "value", and so on up to UID at position
        /// 7.
        /// </summary>
        public enum EntryColumn { LabelID, ValueID, MinValueID, MaxValueID, CommentID, Command, Key, UID }

        /// <summary>
        /// StartRecord moves this state to S_RUNNING and StopRecord moves it back; ToggleRecord
        /// reads it to choose which of the two to call.
        /// </summary>
        public enum LiveRecord { S_STOPPED, S_RUNNING }

        /// <summary>
        /// One static logger is shared by every instance, and the nested trigger class writes to it
        /// too.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("TDataBaseBinary");

        /// <summary>
        /// Trigger for tesplan display control only
        /// </summary>
        /// <returns></returns>
        public TestPlanTrigger TestPlanTriggerInterface { get; set;  }

        /// <summary>
        /// Holds one pending test-plan condition. It is armed with either an NMEA message ID or a
        /// binary compound ID, plus optional per-field expectations. The message handlers call
        /// CheckCommand first, then either disarm it at once for a command-only wait or call
        /// CheckParameter, which disarms it through GiveUp when every field condition holds.
        /// </summary>
        public class TestPlanTrigger
        {
            /// <summary>
            /// TriggerRunningCommand marks a wait on the command alone, and TriggerRunningParameter
            /// marks a wait that also checks fields; the handlers only look at the trigger while
            /// one of the two is true.
            /// </summary>
            public bool TriggerRunningCommand = false;
            public bool TriggerRunningParameter = false;

            /// <summary>
            /// The string overloads compare against NMEA_Command and the ushort overloads compare
            /// against BIN_Command, so arming one form leaves the other field unchanged.
            /// </summary>
            private string NMEA_Command;
            private ushort BIN_Command;
            /// <summary>
            /// Entry k of ParameterIndex, ParameterValue, RegExp and VarName together describe one
            /// field condition: which field to read, what to compare it with, whether that value is
            /// a regex, and which variable to store it in.
            /// </summary>
            public List<int> ParameterIndex = new List<int>();
            public List<Object> ParameterValue = new List<Object>();
            /// <summary>
            /// RegExp and ParameterValue are appended to by ArmTriggerParameter and emptied only by
            /// GiveUp, so their entries line up with ParameterIndex only when GiveUp has run since
            /// the previous arming.
            /// </summary>
            private List<bool> RegExp = new List<bool>();
            private List<string> VarName;

            /// <summary>
            /// Arms a wait for the next NMEA message whose MessageId equals Command; Event_NMEA
            /// then calls GiveUp and signals the device.
            /// </summary>
            public void ArmTriggerCommand(string Command)
            {
                NMEA_Command = Command;
                TriggerRunningCommand = true;
            }

            public void ArmTriggerParameter(string Command, List<int> ParaIndex, List<string> ParaValue)
            {
                NMEA_Command = Command;
                TriggerRunningParameter = true;
                ParameterIndex = ParaIndex;
                VarName = new List<string>();
                string Val;

                foreach (string SV in ParaValue)
                {
                    Val = SV;
                    // This test needs both ends to be quotes; a value with only a leading quote is
                    // treated as a literal.
                    if (Val.StartsWith("\"") && Val.EndsWith("\""))
                    {
                        RegExp.Add(true);
                        // Only the first and the last quote characters are removed, so inner
                        // quotes stay part of the pattern: "\"A\"B\"" becomes A"B.
                        Val = SV.Remove(SV.IndexOf("\""), 1);
                        Val = Val.Remove(Val.LastIndexOf("\""), 1);
                        ParameterValue.Add(Val);
                        VarName.Add("");
                    }
                    else
                    {
                        RegExp.Add(false);
                        if (Val.StartsWith("@{") && Val.EndsWith("}"))
                        {
                            // Substring(2, Length - 3) drops the two-character "@{" prefix and the
                            // closing brace: "@{Lat}" has length 6 and gives Substring(2, 3),
                            // which is "Lat".
                            VarName.Add(Val.Substring(2, Val.Length - 3));
                            ParameterValue.Add("");
                        }
                        else
                        {
                            ParameterValue.Add(Val);
                            VarName.Add("");
                        }
                    }
                }
            }

            /// <summary>
            /// Binary counterpart of the string overload; the value is a compound ID, which
            /// BinaryEvent compares against TDataBase.Compound(class, message).
            /// </summary>
            public void ArmTriggerCommand(ushort Command)
            {
                BIN_Command = Command;
                TriggerRunningCommand = true;
            }

            /// <summary>
            /// Parses ParaValue exactly like the NMEA overload, but stores the compound ID so that
            /// CheckCommand(ushort) is the one that can match.
            /// </summary>
            public void ArmTriggerParameter(ushort Command, List<int> ParaIndex, List<string> ParaValue)
            {
                BIN_Command = Command;
                TriggerRunningParameter = true;
                ParameterIndex = ParaIndex;
                VarName = new List<string>();
                string Val;
                foreach (string SV in ParaValue)
                {
                    Val = SV;
                    if (Val.StartsWith("\"") && Val.EndsWith("\""))
                    {
                        RegExp.Add(true);
                        Val = SV.Remove(SV.IndexOf("\""), 1);
                        Val = Val.Remove(Val.LastIndexOf("\""), 1);
                        ParameterValue.Add(Val);
                        VarName.Add("");
                    }
                    else
                    {
                        RegExp.Add(false);
                        if (Val.StartsWith("@{") && Val.EndsWith("}"))
                        {
                            VarName.Add(Val.Substring(2, Val.Length - 3));
                            ParameterValue.Add("");
                        }
                        else
                        {
                            ParameterValue.Add(Val);
                            VarName.Add("");
                        }
                    }
                }
            }

            /// <summary>
            /// String.Compare returns 0 only for equal strings, and two nulls compare as equal, so
            /// an unarmed trigger matches a null message ID.
            /// </summary>
            public bool CheckCommand(string Command)
            {
                if (String.Compare(NMEA_Command, Command) == 0) return true;
                return false;
            }

            public bool CheckCommand(ushort Command)
            {
                if (BIN_Command == Command) return true;
                return false;
            }

            /// <summary>
            /// Evaluates only when the message has more fields than the largest configured index;
            /// for indexes {2, 5} the message needs at least 6 fields. ParameterIndex.Max() throws
            /// InvalidOperationException on an empty list, and Event_NMEA catches that around this
            /// call.
            /// </summary>
            public bool CheckParameter(TMessage inMsg)
            {
                if (inMsg.LstFields.Count > ParameterIndex.Max())
                {
                    bool Res = true;
                    int k = 0;
                    Match match;
                    // Every condition is evaluated with no early exit, so variable captures run
                    // even when another condition has already failed.
                    foreach (bool isRegExp in RegExp)
                    {
                        if (isRegExp)
                        {
                            // Regex.Match is not anchored, so the pattern may match anywhere in
                            // the field unless it carries ^ or $ itself.
                            match = Regex.Match(inMsg.LstFields[ParameterIndex.ElementAt(k)], (string)ParameterValue.ElementAt(k), RegexOptions.IgnoreCase);
                            if (!match.Success) Res = false;
                        }
                        else
                        {
                            // A capture condition never fails; it assigns the field through VarCol
                            // with an "= value" expression.
                            if (VarName.ElementAt(k) != "")
                            {
                                AppSettings.VarCol.Operation(VarName.ElementAt(k), "= " + inMsg.LstFields[ParameterIndex.ElementAt(k)]);
                            }
                            else if (String.Compare(inMsg.LstFields[ParameterIndex.ElementAt(k)], (string)ParameterValue.ElementAt(k)) != 0)
                            {
                                Res = false;
                            }
                        }
                        k++;
                    }
                    // On success the trigger disarms itself, so a second message cannot signal the
                    // device again.
                    if (Res)
                    {
                        GiveUp();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same evaluation as the TMessage overload, applied to the decoded binary field list
            /// that BinaryEvent receives.
            /// </summary>
            public bool CheckParameter(List<string> BinMsg)
            {
                if (BinMsg.Count > ParameterIndex.Max())
                {
                    bool Res = true;
                    int k = 0;
                    Match match;
                    foreach (bool isRegExp in RegExp)
                    {
                        if (isRegExp)
                        {
                            match = Regex.Match(BinMsg[ParameterIndex.ElementAt(k)], (string)ParameterValue.ElementAt(k), RegexOptions.IgnoreCase);
                            if (!match.Success) Res = false;
                        }
                        else
                        {
                            if (VarName.ElementAt(k) != "")
                            {
                                AppSettings.VarCol.Operation(VarName.ElementAt(k), "= " + BinMsg[ParameterIndex.ElementAt(k)]);
                            }
                            else if (String.Compare(BinMsg[ParameterIndex.ElementAt(k)], (string)ParameterValue.ElementAt(k)) != 0)
                            {
                                Res = false;
                            }
                        }
                        k++;
                    }
                    if (Res)
                    {
                        GiveUp();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Replaces the lists with new instances rather than clearing them, so the list a
            /// caller passed as ParaIndex, which ParameterIndex refers to after arming, is left
            /// untouched.
            /// </summary>
            public void GiveUp()
            {
                TriggerRunningCommand = false;
                TriggerRunningParameter = false;
                RegExp = new List<bool>();
                VarName = new List<string>();
                ParameterIndex = new List<int>();
                ParameterValue = new List<Object>();
            }
        }

        /// <summary>
        /// The three handlers start as no-op lambdas in DataBaseBinary, so the class invokes them
        /// directly without null checks even when no one subscribes.
        /// </summary>
        private NewSequenceEvent _NewSequenceHandler; //!< Evenement nouveau record/squence
        private NewRecordEvent _NewRecordHandler; //!< Evenement nouveau compound
        private PlayerMoveBackward _PlayerMoveBackwardHandler;
        /// <summary>
        /// Returns the label's position in the compound's label list, or -1 when the label is
        /// absent; an unknown compound throws KeyNotFoundException.
        /// </summary>
        public int LabelFieldIndex(ushort Compound, string Value) { return _DLabelField[Compound].IndexOf(Value); } //! Index du Label
        private TDBFavorite _TFavorite; //!< Gestion des favoris
        /// <summary>
        /// The working sequence that NewRecord fills; it stays null until the first record arrives,
        /// and it goes to the low layer only through FlushCurrentSequence.
        /// </summary>
        private TDBbinSequenceRecord _CurrentSequenceRecord; //!< Record en cours d'enregistrement
        public TDataBaseLowLayer _TDataBaseLowLayer; //!< BD
        /// <summary>
        /// Statistics per compound. When it is non-empty, the table builders index it by compound
        /// and read Min and Max through GetMinMax.
        /// </summary>
        private Dictionary<ushort, TDBStatistic> _LTDBStatistics; //!< Stat par compound
        /// <summary>
        /// _ClassId and _MsgId are scratch fields that UnCompound fills before each payload lookup
        /// in the table builders.
        /// </summary>
        private string _ClassId = null;
        private string _MsgId = null;
        /// <summary>
        /// Custom accessors combine subscribers into the private delegate, which always holds the
        /// no-op lambda first.
        /// </summary>
        public event NewSequenceEvent _NewSequenceEvent { add { _NewSequenceHandler += value; } remove { _NewSequenceHandler -= value; } } //!< accesseur
        public event NewRecordEvent _NewRecordEvent { add { _NewRecordHandler += value; } remove { _NewRecordHandler -= value; } } //!< accesseur
        public event PlayerMoveBackward _PlayerMoveBackwardEvt { add { _PlayerMoveBackwardHandler += value; } remove { _PlayerMoveBackwardHandler -= value; } }

        /// <summary>
        /// Index the user is viewing; it changes only through the SelectSequenceIndex setter, which
        /// range-checks it.
        /// </summary>
        ulong _SelectedSequenceIndex; // Squence selectionne par l'index
        /// <summary>
        /// Index under which the working sequence will be stored. It starts at 0 and rises by one
        /// each time CreateNewSequence replaces an existing sequence.
        /// </summary>
        ulong _CurrentSequenceIndex; // Squence courante
        /// <summary>
        /// True until the first trigger compound has been absorbed; it keeps the first trigger from
        /// closing a sequence that has just been opened.
        /// </summary>
        bool _InitSequence = true;
        TDevice _Device; // Reference vers le device
        /// <summary>
        /// Message IDs already warned about, so each unconfigured NMEA message is logged only once.
        /// </summary>
        List<string> _BlackListNMEAMessage; // Liste noire pour gerer les messages non configures et warnings
        /// <summary>
        /// Compound IDs whose arrival closes the working sequence and opens the next one.
        /// </summary>
        List<ushort> _CompoundTrigger; //Ne peut pas etre readonly , car change en mode Binaire/NMEA
        /// <summary>
        /// -1 marks a compound that occurs once per message. Any value of 0 or more marks a
        /// repeated compound and gives the field index where its repeated part starts. Every "&gt;=
        /// 0" test in this class relies on that split.
        /// </summary>
        Dictionary<ushort, int> _DMultiplicity; // Contient le champ multiplicite
        /// <summary>
        /// Maximum repetition count, filled only for repeated compounds; looking up a
        /// single-instance compound here throws.
        /// </summary>
        Dictionary<ushort, int> _DMultiplicityMax; // Maximum de repetition
        bool _Simulator; // Mode simulation
        string _SimulatorFile; // le fichier de simulation
        bool _SimulatorStatus = true; // bool de bon etat
        DateTime _SimDate;
        string _SimDeviceName;
        /// <summary>
        /// Table cache keyed by compound only. The same DataTable is reused for every sequence
        /// index and its values are overwritten on each request.
        /// </summary>
        Dictionary<ushort, System.Data.DataTable> _DTableInStock; // table deja computed

        /// <summary>
        /// Column titles shared by all tables; positions follow EntryColumn.
        /// </summary>
        string[] LabelColumn = { "Label", "value", "Min", "Max", "Description", "Command", "Key", "UID" };

        System.Data.DataTable _TableofFavorite;
        /// <summary>
        /// LIVE Gestion
        /// </summary>
        /// <returns></returns>

        LiveRecord _LiveRecordingRun = LiveRecord.S_STOPPED;
        /// <summary>
        /// Full path of the live recording, built in StartRecord; it stays empty until the first
        /// start.
        /// </summary>
        string _LiveRecordingFile = "";
        /// <summary>
        /// Open only between StartRecord and StopRecord; Dispose also releases it.
        /// </summary>
        FileStream _LiveRecordingStream = null;
        BinaryFormatter _serializer = null;
        /// <summary>
        /// Label list per compound, taken from the payload XML in binary mode or from the NMEA
        /// configuration; LabelFieldIndex searches it.
        /// </summary>
        Dictionary<ushort, List<string>> _DLabelField; // Liste des champs pour chaque compound
        /// <summary>
        /// Created lazily in NewRecord when the low-power timeout is enabled and set to 1600 ms.
        /// Its tick closes the sequence if no trigger has arrived in time.
        /// </summary>
        private System.Timers.Timer _TSeq; //!< Timer pour la mode desormais bascule, 
        /// <summary>
        /// While true, records are still stored, but NewRecord and FlushCurrentSequence raise no
        /// events.
        /// </summary>
        bool _PauseResume;  // Pause l'insertion

        /// <summary>
        /// False after a failed database-replay open in the simulation constructor.
        /// </summary>
        public bool SimStatus { get { return _SimulatorStatus; } }
        public bool Simulator { get { return _Simulator; } }
        public string SimFile { get { return _SimulatorFile; } }
        public DateTime SimDate { get { return _SimDate; } }
        public string SimDeviceName { get { return _SimDeviceName; } }

        /// <summary>
        /// LockDNewSequence serializes device callbacks with the timer thread around the working
        /// sequence; LockDBAccess serializes selection changes.
        /// </summary>
        object LockDNewSequence = new object();
        object LockDBAccess = new object();

        /// <summary>
        /// Taille de la base de donnees
        /// </summary>
        public ulong Count { get { return _TDataBaseLowLayer.GetRecordsSize; } }
        /// <summary>
        /// Param contient le champs multiplicite
        /// </summary>
        /// <param name="Compound"></param>
        /// <returns></returns>
        public int IsMultiplicity(ushort Compound) { return _DMultiplicity[Compound]; }
        /// <summary>
        /// Retourn le record dans le buffer de travail
        /// </summary>
        /// <param name="Compound"></param>
        /// <returns></returns>
        public TDbinRecord Record(ushort Compound) { return _CurrentSequenceRecord.Record(Compound); }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        /// <returns></returns>
        public TDbinRecord RecordIndex(ulong SequenceIndex, ushort Compound) { return GetRecordSequence(Compound, SequenceIndex); }
        /// <summary>
        /// Return le sequence record de l'index
        /// </summary>
        /// <returns></returns>
        public TDBbinSequenceRecord GetSequenceIndex(ulong SequenceIndex)
        {
            // The working sequence is not in the low layer yet, so a request for its index must be
            // answered from memory.
            if ((_CurrentSequenceRecord != null) && (_CurrentSequenceIndex == SequenceIndex))
                return _CurrentSequenceRecord;
            // Every other index, including a current index whose sequence is still null, is read
            // from the store.
            return _TDataBaseLowLayer.GetRecord(SequenceIndex);
        }
        /// <summary>
        /// Return la valeur value 
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="Compound"></param>
        /// <param name="Key"></param>
        /// <param name="Label"></param>
        /// <returns></returns>
        public string RecordValue(ulong SequenceIndex, ushort Compound, string Key, string Label)
        {
            // Returns null when the record is missing (GetRecordSequence has logged that case
            // already) or when the label lookup fails. A label that is not found gives index -1,
            // which LocateValue receives as is.
            string Res = null;
            TDbinRecord Rec;

            Rec = GetRecordSequence(Compound, SequenceIndex);
            try
            {
                if (Rec != null)
                {
                    // The key selects the occurrence of a repeated compound, and the label
                    // position selects the field within it.
                    Res = Rec.LocateValue(Key, LabelFieldIndex(Compound, Label));
                }
            }
            catch (Exception e)
            {
                // The lookup error is sent both to the log and to the application news channel.
                log.ErrorFormat("RecordValue: Compound={0}, Label={1}, Index out of range. Exception: {2}", Compound.ToString(),
                                                                                                    Label.ToString(),
                                                                                                    e.ToString());
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "RecordValue : Compound=" + Compound.ToString() + " Label= " + Label.ToString() + " Index out of range");
            }

            return Res;
        }

        /// <summary>
        /// Constructeur pour la simulation
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="FileName"></param>
        /// Mode simulation
        public TDataBaseBinary(TDevice Device, string FileName)
        {
            // Setting the simulator flags does not depend on device state, but the lines below do,
            // so DataBaseBinary must run before them.
            _Simulator = true;
            _SimulatorFile = FileName;
            // DataBaseBinary assigns _Device, which this constructor then writes through when it
            // copies the replay header.
            DataBaseBinary(Device);

            // Reinstalls the no-op handlers that DataBaseBinary has already set, so the invocation
            // points never see null.
            _NewSequenceHandler = (sender, e) => { return; };
            _NewRecordHandler = (sender, e) => { return; };
            _PlayerMoveBackwardHandler = (sender, e) => { return; };


            BinaryFormatter _serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            // Recuperation du header
            if (Device.ReplayType == TDevice.EReplayType.E_DATABASE_REPLAY)
            {
                DBFileHeader _DBFileHeader;
                try
                {
                    // In database replay DataBaseBinary skips creating the temporary store, so the
                    // replay file is opened here with the create flag false.
                    _TDataBaseLowLayer = new TDataBaseLowLayer(FileName, Device, false, _DMultiplicity);
                    _DBFileHeader = _TDataBaseLowLayer.Header;
                    _SimDeviceName = _DBFileHeader.DeviceName;
                    // The header overrides the device's name and protocol so that the rest of the
                    // application reflects the recorded session.
                    _Device.DeviceName = _DBFileHeader.DeviceName;
                    _SimDate = _DBFileHeader.DateTime;
                    _Device.DeviceMode = _DBFileHeader.Protocol;
                }
                catch (Exception e)
                {
                    // If opening fails, _TDataBaseLowLayer stays unset and SimStatus reports
                    // false; callers are expected to check it.
                    log.Error("DB Simulator KO.", e);
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "DB Simulator KO : " + e.ToString());
                    _SimulatorStatus = false;
                }
            }
            else
            {
                // Any other replay type feeds raw messages back through the device, so naming
                // comes from the file itself: its name and its creation time.
                _SimDeviceName = Path.GetFileName(FileName);
                _Device.DeviceName = Path.GetFileName(FileName);
                _SimDate = File.GetCreationTime(FileName);

                // The subscription mirrors the live constructor, so replayed messages go through
                // the same BinaryEvent or Event_NMEA path. TestPlanTriggerInterface is left null
                // in this mode, and both handlers check for that.
                if (Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    _Device.EventRefreshDB += new TDevice.DelRefreshDBEventHandler(BinaryEvent);
                }
                else
                {
                    _Device.NmeaProxy.SynchronousEvent += new SynchronousReceiver<TMessage>.DataProcessor(Event_NMEA);
                }
            }
        }
        /// <summary>
        /// Constructeur avec le Device , pour le mode normal du GPS
        /// </summary>
        /// <param name="Device"></param>
        public TDataBaseBinary(TDevice Device)
        {
            // Live mode: shared setup, then a fresh trigger object, then the subscription that
            // matches the device protocol.
            DataBaseBinary(Device);
            TestPlanTriggerInterface = new TestPlanTrigger();

            if (Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                _Device.EventRefreshDB += new TDevice.DelRefreshDBEventHandler(BinaryEvent);
            }
            else
            {
                _Device.NmeaProxy.SynchronousEvent += new SynchronousReceiver<TMessage>.DataProcessor(Event_NMEA);
            }
        }

        /// <summary>
        /// Shared initialisation. It resets state, installs no-op handlers, builds the per-compound
        /// label, multiplicity and trigger maps from the active configuration, and creates the
        /// temporary store unless a database replay will supply one.
        /// </summary>
        private void DataBaseBinary(TDevice Device)
        {
            _TFavorite = new TDBFavorite(Device);
            _DMultiplicity = new Dictionary<ushort, int>();
            _DMultiplicityMax = new Dictionary<ushort, int>();
            _LTDBStatistics = new Dictionary<ushort, TDBStatistic>();
            _DLabelField = new Dictionary<ushort, List<string>>();

            _BlackListNMEAMessage = new List<string>();
            _CurrentSequenceRecord = null;
            _CurrentSequenceIndex = 0;

            _NewSequenceHandler = (sender, e) => { return; };
            _NewRecordHandler = (sender, e) => { return; };
            _PlayerMoveBackwardHandler = (sender, e) => { return; };

            _LiveRecordingFile = "";
            _LiveRecordingStream = null;
            _LiveRecordingRun = LiveRecord.S_STOPPED;

            _Device = Device;

            if (Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                if (_CompoundTrigger == null)
                {
                    _CompoundTrigger = new List<ushort>();
                }
                // In binary mode exactly one configured command ID acts as the sequence trigger.
                _CompoundTrigger.Add(AppSettings.TbinTriggerCommandId);

                List<TPayloadXmlStruct> lstPayloadStructInXmlOutput = new List<TPayloadXmlStruct>();
                // The decoder fills the list through ref with every payload that has an output
                // description; each one becomes a compound known to this class.
                _Device.ObjDecodePayloadBin.getLstPayloadStructInXmlOutput(ref lstPayloadStructInXmlOutput);

                foreach (TPayloadXmlStruct prop in lstPayloadStructInXmlOutput)
                {
                    // Class and message IDs are combined into the single ushort key that is used
                    // throughout this class.
                    ushort Compound = TDataBase.Compound(prop.ClassId, prop.MsgId);
                    TPayloadXmlStruct outPayloadXmlStruct = _Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(prop.ClassId, prop.MsgId);
                    // Dictionary.Add throws ArgumentException if two payloads map to the same
                    // compound ID.
                    _DLabelField.Add(Compound, outPayloadXmlStruct.LstLabelField);

                    // A multiplicity of 1 means a single occurrence and is stored as -1. Any other
                    // value stores the start field of the repeated part and the maximum count.
                    if (prop.Multiplicity == 1)
                    {
                        _DMultiplicity.Add(Compound, -1);
                    }
                    else
                    {
                        _DMultiplicity.Add(Compound, prop.IndexFieldMultiplicity);
                        _DMultiplicityMax.Add(Compound, prop.Multiplicity);
                    }
                }
            }
            else // NMEA
            {
                // If the trigger pattern is not found, _CompoundTrigger is left as an empty
                // list.
                try
                {
                    // The configured NMEA trigger pattern may resolve to several command IDs. If
                    // the key is not found, the list stays null and is replaced by an empty list
                    // below. With an empty list, NewRecord only ever opens the first sequence.
                    _CompoundTrigger = _Device.NMEAConfiguration.GetCommandIdPattern(Tools.AppSettings.Settings.GNSS.NMEATrigger);
                }
                catch (KeyNotFoundException ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, ex.ToString());
                }
                if (_CompoundTrigger == null) _CompoundTrigger = new List<ushort>();

                foreach (KeyValuePair<ushort, NMEA.Command> Parse in _Device.NMEAConfiguration.DNMEAIdAndCommand)
                {
                    // For NMEA the compound ID is the command's Name value, and DNMEAIdAndCommand
                    // and the label table are keyed by it as well.
                    ushort Compound = Parse.Value.Name;
                    _DLabelField.Add(Compound, _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[Parse.Value.Name]);
                    if (Parse.Value.Multiplicity == false)
                    {
                        _DMultiplicity.Add(Compound, -1);
                    }
                    else
                    {
                        // MulFirstPacket is the number of header fields before the repeated
                        // blocks, and MulNumberPacket is the most blocks one sentence can carry;
                        // Event_NMEA uses both to split sentences.
                        _DMultiplicity.Add(Compound, Parse.Value.MulFirstPacket);
                        _DMultiplicityMax.Add(Compound, Parse.Value.MulNumberPacket);
                    }
                }
            }

            //Dans le cas du Simulator
            if (Device.ReplayType != TDevice.EReplayType.E_DATABASE_REPLAY)
            {
                // Live data goes to a temporary store file opened with the create flag; the
                // database-replay constructor opens the replay file instead.
                _TDataBaseLowLayer = new TDataBaseLowLayer("~DBTemp.tmp", Device, true, _DMultiplicity);
            }
        }
        /// <summary>
        /// Ajoute dans la base de donnees un record
        /// </summary>
        /// <param name="lstFieldPaylDec"></param>
        /// <param name="eAckNackIn"></param>
        void BinaryEvent(string strClassId, string strMessageId, List<string> lstFieldPaylDec, FormBinaryDecoding.EAckNack eAckNackIn)
        {
            // The record is stored before the trigger is checked, so the message that satisfies a
            // wait is already in the working sequence when the device is signalled.
            ushort Compound = TDataBase.Compound(strClassId, strMessageId);
            NewRecord(new TDbinRecord(Compound, lstFieldPaylDec, _DMultiplicity[Compound], ref _Device));
            // A command-only wait is released on the first matching compound. A parameter wait
            // stays armed until CheckParameter succeeds and disarms it.
            if (TestPlanTriggerInterface != null && (TestPlanTriggerInterface.TriggerRunningCommand == true || TestPlanTriggerInterface.TriggerRunningParameter == true))
            {
                if (TestPlanTriggerInterface.CheckCommand(Compound) == true)
                {
                    if (TestPlanTriggerInterface.TriggerRunningCommand == true)
                    {
                        TestPlanTriggerInterface.GiveUp();
                        _Device.ConditionWaitForControlReached();
                    }
                    else if (TestPlanTriggerInterface.CheckParameter(lstFieldPaylDec) == true)
                    {
                        _Device.ConditionWaitForParameterReached();
                    }
                }
            }
        }
        /// <summary>
        /// Receive des messages en mode NMEA
        /// </summary>
        /// <param name="inMsg"></param>
        public void Event_NMEA(TMessage inMsg)
        {
            // Unlike the binary path, the trigger is checked before the message is stored, and an
            // exception in the trigger check is logged without stopping storage.
            try
            {
                #region UI TestPlan Trigger
                if (TestPlanTriggerInterface != null)
                {
                    if (TestPlanTriggerInterface.TriggerRunningCommand == true || TestPlanTriggerInterface.TriggerRunningParameter == true)
                    {
                        // Matching uses the textual MessageId, the value that
                        // ArmTriggerCommand(string) stores.
                        if (TestPlanTriggerInterface.CheckCommand(inMsg.MessageId))
                        {
                            if (TestPlanTriggerInterface.TriggerRunningCommand == true)
                            {
                                TestPlanTriggerInterface.GiveUp();
                                _Device.ConditionWaitForControlReached();
                            }
                            else
                            {
                                try
                                {
                                    if (TestPlanTriggerInterface.CheckParameter(inMsg))
                                    {
                                        _Device.ConditionWaitForParameterReached();
                                    }
                                }
                                catch (Exception ex) { log.Error("Exception in TestPlan trigger check.", ex); }
                            }
                        }
                    }
                }
                #endregion

                // Only compounds registered from the configuration are stored; anything else goes
                // to the blacklist branch.
                if (_DMultiplicity.ContainsKey(inMsg.CompoundID))
                {
                    // A single-instance sentence becomes one record holding all of its fields.
                    if (IsMultiplicity(inMsg.CompoundID) < 0)
                    {
                        try
                        {
                            NewRecord(new TDbinRecord(inMsg.CompoundID, inMsg.LstFields, _DMultiplicity[inMsg.CompoundID], ref _Device));
                        }
                        catch (Exception ex) { log.Error(ex); }
                    }
                    else
                    {
                        /************ Protocol NMEA et Multiplicity *************/
                        NMEA.Command Parse = _Device.NMEAConfiguration.DNMEAIdAndCommand[inMsg.CompoundID];

                        // Splits a repeated sentence into one record per block. Each record holds
                        // the first MulFirstPacket header fields, then block i of MulPacketSSize
                        // fields, then any footer. The loop stops after MulNumberPacket blocks or
                        // when the end of block i reaches the field count. With 3 header fields,
                        // block size 4 and 20 fields, blocks end at 7, 11, 15 and 19, so four
                        // blocks are taken and the fifth (23) stops the loop.
                        for (int i = 0; ((i < Parse.MulNumberPacket) && ((((i + 1) * Parse.MulPacketSSize) + Parse.MulFirstPacket) < inMsg.LstFields.Count())); i++)
                        {
                            List<string> LstStrDeCoom = new List<string>();
                            bool EndPacket = false;
                            try
                            {
                                for (int j = 0; j < Parse.MulFirstPacket; j++) LstStrDeCoom.Add(inMsg.LstFields[j]);
                                // A block whose first field is empty is treated as absent and is
                                // not stored, but later blocks are still examined.
                                if (String.Compare(inMsg.LstFields[Parse.MulFirstPacket + (i * Parse.MulPacketSSize)], "") == 0)
                                {
                                    EndPacket = true;
                                }
                                else
                                {
                                    for (int j = 0; j < Parse.MulPacketSSize; j++)
                                        LstStrDeCoom.Add(inMsg.LstFields[Parse.MulFirstPacket + (i * Parse.MulPacketSSize) + j]);

                                    // Footer fields run from FooterIndex to the end of the
                                    // sentence and are appended to every block's record.
                                    if (Parse.IsFooter())
                                    {
                                        for (int j = Parse.FooterIndex(); j < inMsg.LstFields.Count; j++) LstStrDeCoom.Add(inMsg.LstFields[j]);
                                    }
                                }
                            }
                            catch (Exception ex) { log.Error("Exception while extract NMEA.", ex); }
                            // Each block is stored as its own record under the same compound ID,
                            // so one sentence can add several records to the working sequence.
                            try { if (EndPacket == false) NewRecord(new TDbinRecord(inMsg.CompoundID, LstStrDeCoom, _DMultiplicity[inMsg.CompoundID], ref _Device)); }
                            catch (Exception ex) { log.Error("Exception in Event NMEA DB.", ex); }
                            EndPacket = false;
                        }
                    }
                }
                else
                {
                    if (!_BlackListNMEAMessage.Contains(inMsg.MessageId))
                    {
                        _BlackListNMEAMessage.Add(inMsg.MessageId);
                        log.WarnFormat("Event NMEA DB: command not registered in configuration: {0}", inMsg.MessageId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the steps above is logged as an unknown message
                // rather than passed back to the proxy.
                log.WarnFormat("Unknow NMEA message: {0}. Exception: {1}", inMsg.MessageId, ex.ToString());
            }
        }
        /// <summary>
        /// Insert le sequence record courant dans la BD.
        /// </summary>
        public void FlushCurrentSequence()
        {
            // Closes out the working sequence. Repeated compounds that never reached their maximum
            // count are announced first, because NewRecord announces them only at the maximum. The
            // sequence is then stored under _CurrentSequenceIndex and NewSequence is raised with
            // the stored count. Exceptions are only logged, and CreateNewSequence still replaces
            // the working sequence afterwards.
            try
            {
                #region Compound multiple non generique, ex TRK_META_STATUS

                DBEventArgs EventArgs;
                foreach (KeyValuePair<ushort, TDbinRecord> Rec in _CurrentSequenceRecord.DRecords)
                {
                    // Multiplicity() is checked first, so _DMultiplicityMax is read only for
                    // repeated records and the missing key of a single-instance compound is never
                    // looked up.
                    if (Rec.Value.Multiplicity() && (Rec.Value.NbKeys < _DMultiplicityMax[Rec.Key]))
                    {
                        if (!_PauseResume)
                        {
                            EventArgs = new DBEventArgs();
                            EventArgs.SequenceIndex = _CurrentSequenceIndex;
                            EventArgs.CompoundID = Rec.Key;
                            _NewRecordHandler(this, EventArgs);
                        }
                    }
                }
                #endregion
                // The store receives the sequence under the index it was filled with; the caller
                // increments that index only after this call.
                _TDataBaseLowLayer.AddRecord(_CurrentSequenceRecord, _CurrentSequenceIndex);

                #region Event pour Newsequence
                if (!_PauseResume)
                {
                    DBEventArgs _DBEventArgs = new DBEventArgs();
                    _DBEventArgs.SequenceIndex = _CurrentSequenceIndex;
                    // SequenceMax is read after AddRecord, so it already counts the sequence just
                    // stored.
                    _DBEventArgs.SequenceMax = _TDataBaseLowLayer.GetRecordsSize;
                    _NewSequenceHandler(this, _DBEventArgs);
                }
                #endregion
            }
            catch (Exception e)
            {
                log.ErrorFormat("FlushCurrentSequence: {0}", e.ToString());
            }
        }
        /// <summary>
        /// The first call only creates sequence 0. Later calls store the current sequence, start an
        /// empty one and increment the index. Callers hold LockDNewSequence.
        /// </summary>
        public void CreateNewSequence()
        {
            if (_CurrentSequenceRecord == null)
            {
                _CurrentSequenceRecord = new TDBbinSequenceRecord();
            }
            else
            {
                FlushCurrentSequence();
                _CurrentSequenceRecord = new TDBbinSequenceRecord();
                _CurrentSequenceIndex++;
            }
        }

        /// <summary>
        /// Appelee par le timer
        /// </summary>
        private void SequenceTimeOut(object source, ElapsedEventArgs e)
        {
            // Stopping first makes each arming fire at most once, even though System.Timers.Timer
            // repeats by default.
            _TSeq.Stop();
            log.Debug("SequenceTimeOut ");
            // The timer thread takes the same lock as NewRecord, so closing a sequence cannot
            // interleave with adding a record to it.
            lock (LockDNewSequence)
            {
                CreateNewSequence();
            }
        }
        /// <summary>
        /// Ajoute un record dans la Database
        /// </summary>
        /// <param name="BinRecord"></param>
        void NewRecord(TDbinRecord BinRecord)
        {
            // Decides where an incoming record goes, then stores it and raises events. With
            // trigger T and records A, T, B, T, C: A opens sequence 0, the first T only clears
            // _InitSequence and joins sequence 0, B joins sequence 0, the second T closes sequence
            // 0 and starts sequence 1, and C joins sequence 1.
            try
            {
                lock (LockDNewSequence)
                {
                    // Garde pour demarrage
                    if (_CompoundTrigger.Contains(BinRecord.CompoundID) || (_CurrentSequenceRecord == null))
                    {
                        // When there is no working sequence, the first record opens one. If that
                        // record is itself a trigger, the init flag is consumed so the next
                        // trigger closes the sequence.
                        if (_CurrentSequenceRecord == null)
                        {
                            CreateNewSequence();
                            if (_CompoundTrigger.Contains(BinRecord.CompoundID)) _InitSequence = false;
                        }
                        else if (_InitSequence)
                        {
                            // The first trigger after a non-trigger start is absorbed, so the
                            // records that came before it share its sequence.
                            _InitSequence = false; // premiere comme trigger
                        }
                        else if (Tools.AppSettings.Settings.User.LowPwrModeTimeOutEnable == true) // gestion par timer
                        {
                            // Timer mode: each trigger closes the sequence and restarts the 1600
                            // ms countdown. If no trigger follows in time, SequenceTimeOut closes
                            // the sequence itself.
                            if (_TSeq == null)
                            {
                                _TSeq = new System.Timers.Timer(1600); // temp config
                                _TSeq.Elapsed += new System.Timers.ElapsedEventHandler(SequenceTimeOut);
                            }
                            _TSeq.Stop();
                            CreateNewSequence();
                            _TSeq.Start();
                        }
                        else // par defaut attente trigger
                        {
                            // When timer mode is off, any existing timer is stopped, detached and
                            // dropped. Removing a newly created delegate works because delegates
                            // compare by target and method.
                            if (_TSeq != null)
                            {
                                _TSeq.Stop();
                                _TSeq.Elapsed -= new System.Timers.ElapsedEventHandler(SequenceTimeOut);
                                _TSeq = null;
                            }
                            CreateNewSequence();
                        }
                    }
                    // Add reports a negative value when it does not accept the record; in that
                    // case favorites are not updated and no event is raised.
                    if (_CurrentSequenceRecord.Add(BinRecord) > -1) // Ajout
                    {
                        // Favorites receive the latest value with no statistics object; a favorite
                        // failure is logged and does not block the event below.
                        if (_TFavorite != null)
                            try { _TFavorite.Update(BinRecord.CompoundID, BinRecord, null); }
                            catch (Exception e) { log.Error(e); }

                        #region Event
                        // A single-instance record is announced at once. A repeated one is
                        // announced only when the sequence holds the maximum number of keys for
                        // its compound, and a partial set is announced later by
                        // FlushCurrentSequence.
                        if (BinRecord.Multiplicity() == false)
                        {
                            if (!_PauseResume)
                            {
                                DBEventArgs EventArgs = new DBEventArgs();
                                EventArgs.SequenceIndex = _CurrentSequenceIndex;
                                EventArgs.CompoundID = BinRecord.CompoundID;
                                _NewRecordHandler(this, EventArgs);
                            }
                        }
                        else
                        {
                            if ((_CurrentSequenceRecord.NbKeys(BinRecord.CompoundID) >= _DMultiplicityMax[BinRecord.CompoundID]) && !_PauseResume)
                            {
                                // Nouveau sequence record
                                DBEventArgs EventArgs = new DBEventArgs();
                                EventArgs.SequenceIndex = _CurrentSequenceIndex;
                                EventArgs.CompoundID = BinRecord.CompoundID;
                                _NewRecordHandler(this, EventArgs);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unknown compound in the lookups, is logged and the
                // record is dropped; the lock statement still releases the lock.
                log.Error(e);
            }
        }
        /// <summary>
        /// Efface la base de donnees
        /// </summary>
        public void EmptyDatabase()
        {
            // The handler is detached while the stores are cleared, so no message can be added
            // halfway through, and it is reattached at the end. Removal with a new delegate
            // matches by target and method.
            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                _Device.EventRefreshDB -= new TDevice.DelRefreshDBEventHandler(BinaryEvent);
            }
            else
            {
                _Device.NmeaProxy.SynchronousEvent -= new SynchronousReceiver<TMessage>.DataProcessor(Event_NMEA);
            }

            // The index goes back to 0 only when something was stored. The working sequence object
            // itself is kept.
            if (_TDataBaseLowLayer.GetRecordsSize != 0)
            {
                _TDataBaseLowLayer.Clear();
                _CurrentSequenceIndex = 0;
            }
            if (_LTDBStatistics.Count != 0)
            {
                _LTDBStatistics.Clear();
            }

            if (_BlackListNMEAMessage != null) _BlackListNMEAMessage.Clear();
            // Cached tables are dropped so that the next TableofRecord call rebuilds them from the
            // emptied store.
            if (_DTableInStock != null) _DTableInStock.Clear();

            // A optimiser
            _Device.formDBViewer.ClearDBViewer();


            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                _Device.EventRefreshDB += new TDevice.DelRefreshDBEventHandler(BinaryEvent);
            }
            else
            {
                _Device.NmeaProxy.SynchronousEvent += new SynchronousReceiver<TMessage>.DataProcessor(Event_NMEA);
            }
        }
        /// <summary>
        /// Determine si un record en lecture ou pas
        /// </summary>
        public LiveRecord IsLiveRecording { get { return _LiveRecordingRun; } }
        /// <summary>
        /// Create le fichier de record live
        /// </summary>
        public string LiveRecordingName { get { return _LiveRecordingFile; } }
        /// <summary>
        /// Toggle
        /// </summary>
        /// <returns>True si en cours False si en arret</returns>
        public bool ToggleRecord()
        {
            // Returns the result of the start or stop call; it is false only when the start fails.
            if (_LiveRecordingRun == LiveRecord.S_STOPPED)
                return StartRecord();
            if (_LiveRecordingRun == LiveRecord.S_RUNNING)
                return StopRecord();
            return false;
        }

        /// <summary>
        /// Writes a binary header with the current time, the session name (spaces removed) joined
        /// to the device name, and the protocol, into a new .db file in the application log folder.
        /// The invariant "G" pattern MM/dd/yyyy HH:mm:ss becomes MM_dd_yyyy_HH_mm_ss after the
        /// three replacements.
        /// </summary>
        public bool StartRecord()
        {
            DBFileHeader _DBFileHeader = new DBFileHeader();
            _DBFileHeader.DateTime = DateTime.Now;
            _DBFileHeader.DeviceName = _Device.GetObjSession.SessionName.Replace(" ", "") + "_" + _Device.DeviceName;
            _DBFileHeader.Protocol = _Device.DeviceMode;
            _serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            try
            {
                _LiveRecordingFile = Tools.AppSettings.Settings.User.ApplicationLogFile
                                   + "\\Record_"
                                   + DateTime.Now.ToString("G", CultureInfo.InvariantCulture);
                _LiveRecordingFile = _LiveRecordingFile.Replace("/", "_");
                _LiveRecordingFile = _LiveRecordingFile.Replace(" ", "_");
                _LiveRecordingFile = _LiveRecordingFile.Replace(":", "_");  
                _LiveRecordingFile = _LiveRecordingFile + ".db";
                // FileMode.Create replaces an existing file of the same name, such as one started
                // within the same second.
                _LiveRecordingStream = new FileStream(_LiveRecordingFile, FileMode.Create);
                _serializer.Serialize(_LiveRecordingStream, _DBFileHeader);
            }
            catch (Exception e)
            {
                // On failure the state stays S_STOPPED and the error goes to the news channel.
                AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString());
                return false;
            }
            _LiveRecordingRun = LiveRecord.S_RUNNING;
            return true;
        }

        public bool StopRecord()
        {
            // ToggleRecord calls this only in the running state, when the stream was opened by
            // StartRecord.
            _LiveRecordingStream.Close();
            _LiveRecordingRun = LiveRecord.S_STOPPED;
            return true;
        }

        void AddRecord()
        {
        }

        /// <summary>
        /// Construit ou retourne une table pour un sequence index donne
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="CompoundID"></param>
        /// <returns></returns>
        public System.Data.DataTable TableofRecord(ulong SequenceIndex, ushort CompoundID)
        {
            // Returns the cached table for the compound with its values rewritten for the
            // requested sequence, or builds and caches a new one. The same instance is returned
            // every time, so a table a caller already holds changes with each call.
            System.Data.DataTable Res = null;
            string Max = "";
            string Min = "";

            if (_DTableInStock == null) _DTableInStock = new Dictionary<ushort, System.Data.DataTable>();

            // table deja construite
            if (_DTableInStock.ContainsKey(CompoundID))
            {
                Res = _DTableInStock[CompoundID];
                // Multiple 
                if (_DMultiplicity[CompoundID] >= 0)
                {
                    Dictionary<string, List<string>> DLabelValue = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID);
                    // A repeated table has a label column plus one column per key. A cached table
                    // with 3 keys has 4 columns, so a sequence with 5 keys gives 5 != 3 and the
                    // table is rebuilt.
                    if (DLabelValue.Count != (Res.Columns.Count - 1))
                    {
                        // Car le firmwware a change des champs  au fil du temps, voir GNSS_TrackingMgr_Backup_v2
                        _DTableInStock.Remove(CompoundID);
                        return CreateTableofRecord(SequenceIndex, CompoundID);
                    }
                    int i = 1;
                    foreach (KeyValuePair<string, List<string>> Kvp in DLabelValue)
                    {
                        int j = 0;
                        foreach (string Val in Kvp.Value)
                        {
                            // Values past the last row are skipped, and rows past the last value
                            // keep what an earlier sequence wrote.
                            try { if (j < Res.Rows.Count) Res.Rows[j++][i] = Val; }
                            catch (Exception ex) { AppSettings.News(AppEnv.AppModule.DATA_BASE, ex.ToString()); }
                        }
                        i++;
                    }
                }
                else
                {
                    bool BNoValue = false;
                    List<string> IndexValue;
                    // A single-instance compound stores its values under AppSettings.NoKey; if
                    // that entry or the sequence is missing, the method reports it and returns
                    // null.
                    try { IndexValue = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID)[AppSettings.NoKey]; } // Si la value n'existe pas
                    catch (Exception ex)
                    {
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, "SequenceIndex out of range " + ex.ToString()); return null;
                    }

                    for (int i = 0; i < Res.Rows.Count; i++)
                    {
                        if (_LTDBStatistics.Count != 0)
                        {
                            // GetMinMax fills Max and Min by ref for field i. When there are no
                            // statistics, both keep their previous values, starting from "".
                            _LTDBStatistics[CompoundID].GetMinMax(ref Max, ref Min, (short)i, AppSettings.NoKey);
                        }
                        // A sequence with fewer values than table rows gets the placeholder text
                        // in the extra rows.
                        if (!BNoValue && (IndexValue.Count > i))
                        {
                            Res.Rows[i][1] = IndexValue[i];
                            Res.Rows[i][2] = Max;
                            Res.Rows[i][3] = Min;
                            Res.Rows[i][4] = "";
                        }
                        else
                        {
                            Res.Rows[i][1] = "No value for this index";
                            Res.Rows[i][2] = Max;
                            Res.Rows[i][3] = Min;
                            Res.Rows[i][4] = "";
                        }
                    }
                }
                return Res;
            }
            return CreateTableofRecord(SequenceIndex, CompoundID);
        }

        /// <summary>
        /// Test
        /// </summary>
        /// <param name="SequenceIndex"></param>
        /// <param name="CompoundID"></param>
        /// <returns></returns>
        public System.Data.DataTable CreateTableofRecord(ulong SequenceIndex, ushort CompoundID)
        {
            // Always builds a new table and ends by storing it in the cache, replacing any earlier
            // table for the compound.
            System.Data.DataTable Res = null;
            string Max = "";
            string Min = "";

            Res = new System.Data.DataTable();

            // Multiple
            if (_DMultiplicity[CompoundID] >= 0)
            {
                // Construit la table de l'entete des champs
                Res.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string)); //NMEALabel
                Res.Columns[Res.Columns.Count - 1].ColumnName = LabelColumn[(int)EntryColumn.LabelID];

                // Construit le lable pour chaque occurence
                Dictionary<string, List<string>> DLabelValue = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID);
                // Each key of the repeated compound becomes one column after the label column, so
                // column i holds occurrence i.
                foreach (KeyValuePair<string, List<string>> Kvp in DLabelValue)
                {
                    // Ajoute les columns headers pour les records 1 .. x
                    Res.Columns.Add(Kvp.Key, typeof(string));
                }
                // Contruit les sub headers
                int I = 0;

                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    // The compound is split back into class and message ID strings, which the
                    // payload lookup needs.
                    TDataBase.UnCompound(ref _ClassId, ref _MsgId, CompoundID);
                    TPayloadXmlStruct outPayloadXmlStruct = _Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(_ClassId, _MsgId);

                     // Without a payload description the table keeps its columns but has no rows,
                     // so the value loop below writes nothing because j < Rows.Count fails.
                     if (outPayloadXmlStruct != null)
                     {
                        foreach (string LS in outPayloadXmlStruct.LstLabelField)
                        {
                            Res.Rows.Add(new object[] { LS });
                            I++;
                        }
                    }
                    else
                    {
                        StringBuilder message = new StringBuilder("No payload in xml for Class Id " + _ClassId + " MsgId " + _MsgId);
                        log.Error(message.ToString());
                    }
                }
                else
                {
                    // In NMEA mode the row labels come straight from the configuration table keyed
                    // by the compound ID.
                    foreach (string LS in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID])
                    {
                        Res.Rows.Add(new object[] { LS });
                        I++;
                    }
                }

                // Ajoute les valeurs pour chaque sub-header
                int i = 1;
                // Row j holds field j, so Val is written to field j of the occurrence's column;
                // the bound check drops values with no matching label row.
                foreach (KeyValuePair<string, List<string>> Kvp in DLabelValue)
                {
                    int j = 0;
                    foreach (string Val in Kvp.Value)
                    {
                        try
                        {
                            if (j < Res.Rows.Count)
                                Res.Rows[j++][i] = Val;
                        }
                        catch (Exception ex)
                        {
                            AppSettings.News(AppEnv.AppModule.DATA_BASE, ex.ToString());
                        }
                    }
                    i++;
                }
            }
            else // Mono
            {
                bool BNoValue = false;

                List<string> IndexValue;

                // The NoKey entry holds the values of a single-instance compound; a missing entry
                // returns null rather than an empty table.
                try { IndexValue = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID)[AppSettings.NoKey]; } // Si la value n'existe pas
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "SequenceIndex out of range " + ex.ToString()); return null;
                }

                // Construit la table de l'entete des champs
                Res.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.ValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.MinValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.MaxValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.CommentID], typeof(string));
                // Contruit les sub headers
                short I = 0;

                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    TDataBase.UnCompound(ref _ClassId, ref _MsgId, CompoundID);
                    TPayloadXmlStruct outPayloadXmlStruct = _Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(_ClassId, _MsgId);
                    if (outPayloadXmlStruct != null)
                    {
                        foreach (string LS in outPayloadXmlStruct.LstLabelField)
                        {
                            if (_LTDBStatistics.Count != 0)
                            {
                                _LTDBStatistics[CompoundID].GetMinMax(ref Max, ref Min, I, AppSettings.NoKey);
                            }
                            if (!BNoValue)
                                Res.Rows.Add(new object[] { LS, IndexValue[I], Max, Min, "" });
                            else
                                Res.Rows.Add(new object[] { LS, "No value for this index", Max, Min, "" });
                            I++;
                        }
                    }
                    else
                    {
                        StringBuilder message = new StringBuilder("No payload in xml for Class Id " + _ClassId + " MsgId " + _MsgId);
                        log.Error(message.ToString());
                    }
                }
                else
                {
                    foreach (string LS in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID])
                    {
                        try
                        {
                            if (_LTDBStatistics.Count != 0)
                            {
                                _LTDBStatistics[CompoundID].GetMinMax(ref Max, ref Min, I, AppSettings.NoKey);
                            }
                            // The NMEA branch checks the value count and catches per row, so a
                            // short sentence still yields one row per configured label.
                            if (!BNoValue && (IndexValue.Count > I))
                                Res.Rows.Add(new object[] { LS, IndexValue[I], Max, Min, "" });
                            else
                                Res.Rows.Add(new object[] { LS, "No value for this index", Max, Min, "" });
                        }
                        catch (Exception ex)
                        {
                            AppSettings.News(AppEnv.AppModule.GPS_DATA, "Table value out of range :" + ex.ToString());
                        }                        
                        I++;
                    }
                }
            }

            // Ajoute dans le stock de table
            if (_DTableInStock == null) _DTableInStock = new Dictionary<ushort, System.Data.DataTable>();
            // The cache entry is overwritten even when TableofRecord removed it moments earlier.
            _DTableInStock[CompoundID] = Res;

            return Res;
        }

        /// <summary>
        /// Construit la table pour les Favorites
        /// </summary>
        private void BuildTableofFavorite()
        {
            // Builds the eight-column table once. After that it rebuilds the rows only when their
            // count differs from the favorite count, since callers rewrite the rows in place by
            // position. CompoundID is written in hexadecimal.
            if (_TableofFavorite == null)
            {
                _TableofFavorite = new System.Data.DataTable();
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.ValueID], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.MinValueID], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.MaxValueID], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.CommentID], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.Command], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.Key], typeof(string));
                _TableofFavorite.Columns.Add(LabelColumn[(int)EntryColumn.UID], typeof(string));

                foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
                {
                    _TableofFavorite.Rows.Add(new object[] { FE.Label, FE.Value, FE.Min, FE.Max, "", FE.CompoundID.ToString("X"), FE.Key, FE.UID.ToString() });
                }
            }
            else if (_TableofFavorite.Rows.Count != _TFavorite.FavoriteList.Count)
            {
                _TableofFavorite.Clear();
                foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
                {
                    _TableofFavorite.Rows.Add(new object[] { FE.Label, FE.Value, FE.Min, FE.Max, "", FE.CompoundID.ToString("X"), FE.Key, FE.UID.ToString() });
                }
            }
        }
        /// <summary>
        /// Table pour Favar
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable TableofFavorite()
        {
            // Rewrites every row from the current favorite values. Row j matches favorite j
            // because BuildTableofFavorite has just made the counts equal.
            BuildTableofFavorite();
            int j = 0;
            foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
            {
                _TableofFavorite.Rows[j].ItemArray = new object[] { FE.Label, FE.Value, FE.Min, FE.Max, "", FE.CompoundID.ToString("X"), FE.Key, FE.UID.ToString() };
                j++;
            }
            return _TableofFavorite;
        }
        /// <summary>
        /// Returns null when nothing is stored. Otherwise it refreshes each favorite from the
        /// stored sequence, passing statistics when the compound has any, and then rewrites the
        /// rows.
        /// </summary>
        public System.Data.DataTable TableofFavorite(ulong SequenceIndex)
        {
            if (_TDataBaseLowLayer.GetRecordsSize == 0) return null;
            BuildTableofFavorite();

            // Reads the store directly, so the working sequence's index is not served from memory
            // here.
            foreach (KeyValuePair<ushort, TDbinRecord> Rec in _TDataBaseLowLayer.GetRecord(SequenceIndex).DRecords)
            {
                _TFavorite.Update(Rec.Key, Rec.Value, (_LTDBStatistics != null && _LTDBStatistics.ContainsKey(Rec.Key)) ? _LTDBStatistics[Rec.Key] : null);
            }

            int j = 0;
            foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
            {
                _TableofFavorite.Rows[j].ItemArray = new object[] { FE.Label, FE.Value, FE.Min, FE.Max, "", FE.CompoundID.ToString("X"), FE.Key, FE.UID.ToString() };
                j++;
            }
            return _TableofFavorite;
        }
        /// <summary>
        /// Writes comma-terminated text: one line of favorite labels before the first sequence,
        /// then one line of favorite values per stored sequence, counting from 0 up to the stored
        /// count. It returns the final counter, which equals the stored count normally, or that
        /// count plus one after an error, for example 11 for 10 stored sequences.
        /// </summary>
        public ulong TableofFavoriteExport(ulong SequenceIndexStart, ulong SequenceIndexStop, TextWriter TW)
        {
            ulong I = 0;
            if (SequenceIndexStop == 0)
                SequenceIndexStop = _TDataBaseLowLayer.GetRecordsSize;
            while (I < _TDataBaseLowLayer.GetRecordsSize)
            {
                try
                {
                    foreach (KeyValuePair<ushort, TDbinRecord> Rec in _TDataBaseLowLayer.GetRecord(I).DRecords)
                    {
                        // Favorites keep values from earlier sequences for compounds this sequence
                        // lacks, so each line shows the latest known value.
                        _TFavorite.Update(Rec.Key, Rec.Value, (_LTDBStatistics != null && _LTDBStatistics.ContainsKey(Rec.Key)) ? _LTDBStatistics[Rec.Key] : null);
                    }

                    if (I == 0)
                    {
                        foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
                        {
                            TW.Write(FE.Label + ",");
                        }
                        TW.Write("\n");
                    }
                    foreach (TDBFavorite.FavoriteEntry FE in _TFavorite.FavoriteList)
                    {
                        TW.Write(FE.Value + ",");
                    }
                    TW.Write("\n");
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "TableofFavoriteExport : " + ex.ToString());
                    // An exception ends the export by pushing the counter to the stored count; the
                    // I++ below then adds one more.
                    I = _TDataBaseLowLayer.GetRecordsSize;
                }
                I++;
            }
            return I;
        }

        /// <summary>
        /// Retourn le Record de l'index
        /// </summary>
        /// <param name="CompoundID"></param>
        /// <param name="SequenceIndex"></param>
        /// <returns></returns>
        public TDbinRecord GetRecordSequence(ushort CompoundID, ulong SequenceIndex)
        {
            // Returns the record of one compound in one sequence, or null after logging when the
            // compound or the index is missing.
            try
            {
                // The working sequence's dictionary indexer throws KeyNotFoundException for an
                // absent compound, and the catch below turns that into null.
                if ((_CurrentSequenceRecord != null) && (SequenceIndex == _CurrentSequenceIndex))
                    return _CurrentSequenceRecord.DRecords[CompoundID];
                return _TDataBaseLowLayer.GetRecord(SequenceIndex).Record(CompoundID);
            }
            catch (Exception e)
            {
                log.ErrorFormat("GetRecordSequence: Compound={0}, SequenceIndex={1}. Exception: {2}", CompoundID.ToString(),
                                                                                          SequenceIndex.ToString(),
                                                                                          e.ToString());
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "GetRecordSequence : " + e.ToString());
                return null;
            }
        }
        /// <summary>
        /// table pour un compound Pas de cache
        /// </summary>
        /// <param name="CompoundID"></param>
        public System.Data.DataTable TableofRecord(ushort CompoundID, ulong SequenceIndex)
        {
            string Max = "";
            string Min = "";

            bool BNoValue = false;
            // Construit la table de l'entete des champs

            System.Data.DataTable Res = new System.Data.DataTable();

            Dictionary<string, List<string>> DLabelValue;
            try
            {
                // The current index is resolved through GetSequenceIndex, which serves the working
                // sequence when there is one. A null value dictionary sets BNoValue instead of
                // failing.
                if (SequenceIndex == _CurrentSequenceIndex)
                {
                    if ((DLabelValue = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID)) == null)
                        BNoValue = true;
                }
                else if ((DLabelValue = _TDataBaseLowLayer.GetRecord(SequenceIndex).GetRecordValues(CompoundID)) == null)
                {
                    BNoValue = true;
                }
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "SequenceIndex out of range " + ex.ToString());
                return null;
            }
            #region Multiple
            // Repeated compound: one column per key after the label column, one row per label,
            // then the values by position; a column or value failure is reported and leaves the
            // table partly filled.
            if (_DMultiplicity[CompoundID] >= 0)
            {
                try
                {
                    Res.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
                    foreach (KeyValuePair<string, List<string>> Kvp in DLabelValue)
                    {
                        Res.Columns.Add(Kvp.Key, typeof(string));
                    }
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "TableofRecord " + ex.ToString());
                }

                // Contruit les sub headers
                int I = 0;
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    TDataBase.UnCompound(ref _ClassId, ref _MsgId, CompoundID);
                    TPayloadXmlStruct outPayloadXmlStruct = _Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(_ClassId, _MsgId);
                    foreach (string LS in outPayloadXmlStruct.LstLabelField)
                    {
                        Res.Rows.Add(new object[] { LS });
                        I++;
                    }
                }
                else
                {
                    foreach (string LS in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID])
                    {
                        Res.Rows.Add(new object[] { LS });
                        I++;
                    }
                }
                try
                {
                    // Ajoute les valeurs pour chaque sub-header
                    int i = 1;
                    // Row j holds field j of each occurrence; writing beyond the last row throws
                    // and ends the filling for all remaining columns.
                    foreach (KeyValuePair<string, List<string>> Kvp in DLabelValue)// anomalie de readOnly collection !
                    {
                        int j = 0;
                        foreach (string Val in Kvp.Value)
                        {
                            Res.Rows[j++][i] = Val;
                        }
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, " TableofRecord" + ex.ToString());
                }
            }
            #endregion
            #region Monfo


            else
            {
                List<string> IndexValue;

                // When there are no values, IndexValue stays null and every row gets the
                // placeholder text.
                try { if (BNoValue == false) IndexValue = DLabelValue[AppSettings.NoKey]; else IndexValue = null; } // Si la value n'existe pas
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "SequenceIndex out of range " + ex.ToString()); return null;
                }
                // Construit la table de l'entete des champs
                Res.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.ValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.MinValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.MaxValueID], typeof(string));
                Res.Columns.Add(LabelColumn[(int)EntryColumn.CommentID], typeof(string));

                // Contruit les sub headers
                short I = 0;
                if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    TDataBase.UnCompound(ref _ClassId, ref _MsgId, CompoundID);
                    TPayloadXmlStruct outPayloadXmlStruct = _Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(_ClassId, _MsgId);
                    foreach (string LS in outPayloadXmlStruct.LstLabelField)
                    {
                        if (_LTDBStatistics.Count != 0)
                        {
                            _LTDBStatistics[CompoundID].GetMinMax(ref Max, ref Min, I, AppSettings.NoKey);
                        }
                        // The binary branch indexes IndexValue[I] directly, so it expects at least
                        // as many values as labels, while the NMEA branch below checks the count.
                        if (!BNoValue)
                            Res.Rows.Add(new object[] { LS, IndexValue[I], Max, Min, "" });
                        else
                            Res.Rows.Add(new object[] { LS, "No value for this index", Max, Min, "" });
                        I++;
                    }
                }
                else
                {
                    foreach (string LS in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID])
                    {
                        if (_LTDBStatistics.Count != 0)
                        {
                            _LTDBStatistics[CompoundID].GetMinMax(ref Max, ref Min, I, AppSettings.NoKey);
                        }
                        if (!BNoValue && (IndexValue.Count > I))
                            Res.Rows.Add(new object[] { LS, IndexValue[I], Max, Min, "" });
                        else
                            Res.Rows.Add(new object[] { LS, "No value for this index", Max, Min, "" });
                        I++;
                    }
                }

            }
            #endregion
            return Res;
        }
        /// <summary>
        /// Retourne l'index du record courant
        /// </summary>
        public ulong SelectSequenceIndex
        {
            // Read without a lock.
            get { return _SelectedSequenceIndex; }
            // Accepts only a stored index or the working sequence's index and otherwise keeps the
            // previous selection, but RefreshAll runs either way. With 5 stored and current index
            // 5, the value 5 is accepted and 6 is ignored.
            set
            {
                lock (LockDBAccess)
                {
                    if ((value < _TDataBaseLowLayer.GetRecordsSize) ||
                        (value == _CurrentSequenceIndex)) _SelectedSequenceIndex = value;
                    RefreshAll();
                }
            }
        }

        /// <summary>
        /// +1
        /// </summary>
        /// <returns></returns>
        public ulong SelectSequence(ulong id)
        {
            // Moves by id; an id that lands beyond the range is rejected by the setter and the
            // unchanged index is returned.
            SelectSequenceIndex = SelectSequenceIndex + id;
            return SelectSequenceIndex;
        }

        /// <summary>
        /// +1
        /// </summary>
        /// <returns></returns>
        public ulong SelectNextSequence()
        {
            SelectSequenceIndex = SelectSequenceIndex + 1;
            return SelectSequenceIndex;
        }
        /// <summary>
        /// -1
        /// </summary>
        /// <returns></returns>
        public ulong SelectPreviousSequence()
        {
            // At index 0 the ulong wraps to its maximum value, which the setter rejects, so the
            // selection stays at 0.
            SelectSequenceIndex = SelectSequenceIndex - 1;
            return SelectSequenceIndex;
        }
        /// <summary>
        /// Go last record
        /// </summary>
        /// <returns></returns>
        public ulong GoLastRecord()
        {
            // With an empty store, 0 - 1 wraps to the ulong maximum and the setter ignores it.
            SelectSequenceIndex = _TDataBaseLowLayer.GetRecordsSize - 1;
            return SelectSequenceIndex;
        }
        /// <summary>
        /// Retourn la longueur
        /// </summary>
        /// <returns></returns>
        public ulong GetLastSequenceIndex() { return _TDataBaseLowLayer.GetRecordsSize - 1; }

        /// <summary>
        /// Send on backward event
        /// </summary>
        public void SendMoveBackardEvent()
        {
            // Raises the backward event with an empty EventArgs; the handler is never null because
            // of the no-op lambda.
            _PlayerMoveBackwardHandler(this, new EventArgs());
        }


        /// <summary>
        /// Pausing also jumps the view to the working sequence; resuming only clears the flag and
        /// leaves the selection where it is.
        /// </summary>
        public void PauseResume(bool PR)
        {
            if (PR)
            {
                _PauseResume = true;
                this.SelectSequenceIndex = _CurrentSequenceIndex;
            }
            else
                _PauseResume = false;
        }
        public bool GetPauseResume()
        {
            return _PauseResume;
        }

        /// <summary>
        /// Raffraichit la base de donnees
        /// </summary>
        public void RefreshAll()
        {
            // Skipped while the device is loading, except in database replay, where loading is how
            // the data arrives.
            if ((_Device.LoadingInProgress == true) && (_Device.ReplayType != TDevice.EReplayType.E_DATABASE_REPLAY))
                return;

            TDBbinSequenceRecord Res = new TDBbinSequenceRecord();

            // With an empty store nothing is raised, even when the selection is the working
            // sequence.
            if (_TDataBaseLowLayer.GetRecordsSize == 0) { return; }
            Res = GetSequenceIndex(_SelectedSequenceIndex);

            if (Res != null)
            {
                // Re-announces every compound of the selected sequence and refreshes favorites
                // from it. Unlike NewRecord, these events are not gated by _PauseResume, so
                // navigating while paused still updates listeners.
                foreach (KeyValuePair<ushort, TDbinRecord> Rec in Res.DRecords)
                {
                    DBEventArgs EventArgs = new DBEventArgs();
                    EventArgs.SequenceIndex = _SelectedSequenceIndex;
                    EventArgs.CompoundID = Rec.Key;
                    _NewRecordHandler(this, EventArgs);
                    _TFavorite.Update(Rec.Key, Rec.Value, (_LTDBStatistics != null && _LTDBStatistics.ContainsKey(Rec.Key)) ? _LTDBStatistics[Rec.Key] : null);
                }

                DBEventArgs _DBEventArgs = new DBEventArgs();
                _DBEventArgs.SequenceIndex = _SelectedSequenceIndex;
                _DBEventArgs.SequenceMax = _TDataBaseLowLayer.GetRecordsSize;
                // SequenceIndex here is the selected index, while FlushCurrentSequence reports the
                // current one.
                _NewSequenceHandler(this, _DBEventArgs);
            }
            else
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "NULL RECORD");
        }

        /// <summary>
        /// Flush buffer
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public bool FlushRecordInFile(string Path)
        {
            return true;
        }

        /// <summary>
        /// Add une liste d'element dans la list Favorit
        /// Note, si un nouvel element porte le meme UID
        /// il n'est pas ajoute
        /// </summary>
        /// <param name="LFav"></param>
        public void FavoriteAddElements(List<TDBFavorite.FavoriteEntry> LFav)
        {
            // TDBFavorite.Add decides how entries are merged into the list.
            _TFavorite.Add(LFav);
        }


        /// <summary>
        /// The default file names are relative paths, so they resolve against the process's current
        /// directory; device modes other than binary and text return false.
        /// </summary>
        public bool FavoriteSaveAsDefault()
        {
            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                return FavoriteSave("FavoriteDefaultBin.xml");

            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                return FavoriteSave("FavoriteDefaultNMEA.xml");

            return false;
        }

        public bool FavoriteLoadDefault()
        {
            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                return FavoriteLoad("FavoriteDefaultBin.xml");

            if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                return FavoriteLoad("FavoriteDefaultNMEA.xml");

            return false;
        }

        public bool FavoriteSave(string FileName)
        {
            try
            {
                // The favorite list is converted into its serializable form and written with
                // XmlSerializer; any exception is reported and gives false.
                FavSerializable FSer = _TFavorite.BuildSerializedData();
                XmlSerializer SerializerObj = new XmlSerializer(typeof(FavSerializable));
                StreamWriter WriteFileStream = new StreamWriter(FileName);
                SerializerObj.Serialize(WriteFileStream, FSer);
                WriteFileStream.Close();
                return true;
            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString()); return false;
            }
        }

        public bool FavoriteLoad(string FileName)
        {
            // A missing file returns false without a report; a present but unreadable file is
            // reported through the catch.
            if (!File.Exists(FileName))
                return false;
            try
            {
                FavSerializable FSer = null;

                XmlSerializer SerializerObj = new XmlSerializer(typeof(FavSerializable));
                // Create a new file stream to read the serialized object from file
                StreamReader ReadFileStream = new StreamReader(FileName);
                // Load the object saved above by using the Deserialize function
                FSer = (FavSerializable)SerializerObj.Deserialize(ReadFileStream);
                // Cleanup
                ReadFileStream.Close();
                // The result reports whether TDBFavorite accepted the loaded data, not just
                // whether the file was parsed.
                return _TFavorite.BuildDeSerializedData(FSer);
            }
            catch (Exception e) { AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString()); return false; }
        }
        /// <summary>
        /// Efface les elements Favorites
        /// </summary>
        /// <param name="Lindex"></param>
        public void RemoveIndex(List<ulong> Lindex) { _TFavorite.RemoveIndex(Lindex); }
        public void RemoveAll() { _TFavorite.RemoveAll(); }
        /// <summary>
        /// Save les record dans un fichier .db Attention enregistre toute les sequenceIndex
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool SaveBuffer(string FileName)
        {
            // The choice of file format and content is left to the low layer.
            return _TDataBaseLowLayer.SaveRecord(FileName);
        }

        /// <summary>
        /// Releases the timer, the live recording stream, the favorites table and the store, and
        /// sets each to null so that a second Dispose call finds nothing left to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_TSeq != null)
                {
                    _TSeq.Dispose();
                    _TSeq = null;
                }
                if (_LiveRecordingStream != null)
                {
                    _LiveRecordingStream.Dispose();
                    _LiveRecordingStream = null;
                }
                if (_TableofFavorite != null)
                {
                    _TableofFavorite.Dispose();
                    _TableofFavorite = null;
                }
                if (_TDataBaseLowLayer != null)
                {
                    _TDataBaseLowLayer.Dispose();
                    _TDataBaseLowLayer = null;
                }

            }
        }

        /// <summary>
        /// Standard dispose pattern: managed cleanup through Dispose(true), then finalization is
        /// suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
