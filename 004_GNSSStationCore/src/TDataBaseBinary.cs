/*
 * Collects decoded NMEA messages from a decoder into numbered sequences of records, passes each
 * finished sequence to a low-level store, and turns a stored or current sequence into DataTables
 * for display. Event_NMEA receives every message, runs the metadata trigger checks, splits
 * multi-packet messages into one record per packet and hands each record to NewRecord. NewRecord,
 * under LockDNewSequence, opens a new sequence when a trigger compound arrives, flushing the
 * previous one into _TDataBaseLowLayer, and raises _NewRecordEvent and _NewSequenceEvent unless
 * paused. The multiplicity dictionaries built by UpdateNMEADescriptor must be filled before
 * messages arrive, because the message path indexes them directly. Navigation moves
 * _SelectedSequenceIndex, and RefreshAll replays the events for that stored sequence.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Tools;

namespace GNSSStationCore
{
        public class TDataBaseBinary : IDisposable
	{
		/// <summary>
		/// Static logger shared by every instance, tagged with the database group and the binary
		/// database id.
		/// </summary>
		static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.DATABASE, (int)ApplicationSystem.ID.DBBINARY, Vortex.Collect);

		/// <summary>
		/// Converts a field label into its position in the compound's label list, which is also the
		/// field's position inside a record; an unregistered compound throws KeyNotFoundException
		/// and an unknown label gives -1 from IndexOf.
		/// </summary>
		public int LabelFieldIndex(uint Compound, string Value)
		{
			return _DLabelField[Compound].IndexOf(Value);
		}

		#region Local variables
		/// <summary>
		/// Store that receives flushed sequences; it is created in DataBaseBinary over a temporary
		/// file and answers for every index except the one still being filled.
		/// </summary>
		public TDataBaseLowLayer _TDataBaseLowLayer;
		/// <summary>
		/// Sequence being filled by NewRecord; it stays null until the first registered record
		/// arrives.
		/// </summary>
		private TDBbinSequenceRecord _CurrentSequenceRecord;
		/// <summary>
		/// Positions in LabelColumn, so the order of these members must match the order of that
		/// array.
		/// </summary>
		public enum EntryColumn {
			LabelID,
			ValueID,
			MinValueID,
			MaxValueID,
			CommentID,
			Command,
			Key,
			UID
		}

		public enum LiveRecord {
			S_STOPPED,
			S_RUNNING
		}
		string _ClassId;
		string _MsgId;
		/// <summary>
		/// Column headers read through EntryColumn indices.
		/// </summary>
		string[] LabelColumn = {"Label", "value", "Min", "Max", "Description", "Command", "Key", "UID"};
		/// <summary>
		/// _SelectedSequenceIndex is the sequence chosen for display; _CurrentSequenceIndex is the
		/// one being filled, starting at 0 and raised by one each time CreateNewSequence replaces
		/// an existing sequence.
		/// </summary>
		UInt64 _SelectedSequenceIndex;
		UInt64 _CurrentSequenceIndex;

		private IDecoderSource Idecoder { get; set; }
		private NMEASettings _NMEASettings;

		//Devices
		string _Device;
		#endregion

		#region Multiplicity dealing
		/// <summary>
		/// Ids already reported as unregistered, so each unknown message id is logged once only.
		/// </summary>
		List<string> _BlackListNMEAMessage;
		/// <summary>
		/// Compound ids whose arrival closes the current sequence and opens a new one.
		/// </summary>
		List<UInt32> _CompoundTrigger;
		/// <summary>
		/// Holds every registered compound: -1 marks a single-packet message, any other value is
		/// the number of header fields before the first packet. Event_NMEA uses the presence of a
		/// key as its registration test.
		/// </summary>
		Dictionary<UInt32, int> _DMultiplicity;				//Multiplicity
		/// <summary>
		/// This and the three dictionaries below are filled only for multi-packet compounds, so
		/// looking up a single-packet compound in them throws.
		/// </summary>
		Dictionary<UInt32, bool> _DMultiplicityCompound;		//flag compound multiplicity
		Dictionary<UInt32, int> _DMultiplicityCompoundIndex;
		Dictionary<UInt32, int> _DMultiplicityMax;				//Max value of multiplicity
		Dictionary<UInt32, int> _DMultiplicityPacketSize;		//Number of packets in the multiplicity

		//Simulator
		bool _Simulator;
		string _SimulatorFile;
		bool _SimulatorStatus;
		DateTime _SimDate;
		string _SimDeviceName;

		public bool SimStatus{ get {return _SimulatorStatus;}}
		public bool Simulator { get { return _Simulator; } }
		public string SimFile { get { return _SimulatorFile; } }
		public DateTime SimDate { get { return _SimDate; } }
		public string SimDeviceName { get { return _SimDeviceName; } }

		//Calculated table to speed up the display
		Dictionary<UInt16, DataTable> _DTableInStock;
		DataTable _TableofFavorite;

		//Live recording
		LiveRecord _LiveRecordingRun;
		string _LiveRecordingFile;
		FileStream _LiveRecordingStream;
		/// <summary>
		/// Used only to write the file header in StartRecord.
		/// </summary>
		BinaryFormatter _serializer;
		#endregion

		/// <summary>
		/// Field labels for each compound, in field order; their positions are the indices
		/// LocateValue uses.
		/// </summary>
		Dictionary<UInt32, List<string>> _DLabelField;
		/// <summary>
		/// Stays true until the first trigger compound is seen. If the very first record is not a
		/// trigger, it opens sequence 0, and the first trigger then clears this flag and joins that
		/// sequence instead of closing it; later triggers always open a new sequence.
		/// </summary>
		bool _InitSequence = true;

		//For events
		public event NewSequenceEvent _NewSequenceEvent;
		public event NewRecordEvent _NewRecordEvent;
		public event PlayerMoveBackward _PlayerMoveBackwardEvt;

		/// <summary>
		/// Also taken by the SequenceTimeOut timer callback, which runs on a thread-pool thread, so
		/// the timer and NewRecord cannot open a sequence at the same time.
		/// </summary>
		object LockDNewSequence = new object();		//to protect new sequence creation
		object LockDBAccess = new object();			//To guarantee one event at a time only

		/// <summary>
		/// 1600 ms timer used only in low-power mode; when it elapses before the next trigger,
		/// SequenceTimeOut closes the sequence on its own.
		/// </summary>
		System.Timers.Timer _TSeq;
		#region Init
		#region Object constructors
			/// <summary>
			/// Settings are stored first because DataBaseBinary reads them, and the decoder
			/// subscription comes last, so no message arrives before the dictionaries exist.
			/// </summary>
			public TDataBaseBinary(string Device, IDecoderSource idecoder, NMEASettings nmeasettings)
		{
			_NMEASettings = nmeasettings;
			DataBaseBinary(Device, idecoder);
			idecoder.GetNMEAProxy().SynchronousEvent += Event_NMEA;
		}

		#region Utility
		/// <summary>
		/// Shared initialisation: creates the dictionaries, reads the trigger pattern, fills the
		/// descriptors from settings and then builds the low-level store, which receives
		/// _DMultiplicity.
		/// </summary>
		void DataBaseBinary(string Device, IDecoderSource idecoder)
		{
			Idecoder = idecoder;
			_DMultiplicity = new Dictionary<uint, int>();
			_DMultiplicityCompound = new Dictionary<uint, bool>();
			_DMultiplicityCompoundIndex = new Dictionary<uint, int>();
			_DMultiplicityMax = new Dictionary<uint, int>();
			_DMultiplicityPacketSize = new Dictionary<uint, int>();
			_DLabelField = new Dictionary<uint, List<string>>();
			_BlackListNMEAMessage = new List<string>();

			//For Predictive reconstruction
			_DTableInStock = new Dictionary<UInt16, DataTable>();
			_CurrentSequenceRecord = null;
			_CurrentSequenceIndex = 0;
			// No-op handlers let the code raise these events without a null check.
			_NewSequenceEvent = delegate { };
			_NewRecordEvent = delegate { };

			//Recording part
			_LiveRecordingFile = "";
			_LiveRecordingStream = null;
			_LiveRecordingRun = LiveRecord.S_STOPPED;

			_Device = Device;
            try
            {
				// A missing trigger pattern leaves an empty trigger list and construction continues.
				_CompoundTrigger = _NMEASettings.GetCommandIdPattern(AppSettings.Settings.GNSS.NMEATrigger);
            }
			catch (System.Collections.Generic.KeyNotFoundException KeyNFException)
            {
				log.SetError(KeyNFException);
			}
			// A non-null list lets NewRecord call Contains without a guard.
			if (_CompoundTrigger == null) _CompoundTrigger = new List<UInt32>();
			UpdateNMEADescriptor();
			_TDataBaseLowLayer = new TDataBaseLowLayer("~DBTemp.tmp", Device, true, _DMultiplicity);
		}

		/// <summary>
		/// Rebuilds the label and multiplicity tables from the settings. Everything is cleared
		/// first so the Add calls do not throw on duplicate keys; a command with no label list in
		/// the settings throws KeyNotFoundException.
		/// </summary>
		public void UpdateNMEADescriptor()
        {
			_DLabelField.Clear();
			//each message need to be registered
			_DMultiplicity.Clear();
			_DMultiplicityCompound.Clear();
			_DMultiplicityCompoundIndex.Clear();
			_DMultiplicityMax.Clear();
			_DMultiplicityPacketSize.Clear();
			foreach (KeyValuePair<uint, NMEA.Command> pair in _NMEASettings.DNMEAIdAndCommand())
			{
				// The key is the command's Name, not the settings dictionary key, and it must
				// match the CompoundID of incoming messages.
				System.UInt32 key = pair.Value.Name;
				_DLabelField.Add(key, _NMEASettings.DNMEAListofNMEAIdAndParameterLabel()[pair.Value.Name]);
				if (pair.Value.Multiplicity == false)
				{
					// -1 is the single-packet marker that IsMultiplicity reports.
					_DMultiplicity.Add(key, -1);
				}
				else
				{
					_DMultiplicity.Add(key, pair.Value.MulFirstPacket);
					_DMultiplicityMax.Add(key, pair.Value.MulNumberPacket);
					_DMultiplicityPacketSize.Add(key, pair.Value.MulPacketSSize);
					_DMultiplicityCompound.Add(key, pair.Value.CompoundMultiplicity);
					_DMultiplicityCompoundIndex.Add(key, pair.Value.SecondMultipleKeyIndex);
				}
			}
		}

		/// <summary>
		/// Registers one command found at runtime, taking its labels from the device's product
		/// configuration; Add throws ArgumentException if the command is already registered.
		/// </summary>
		public void AddDiscoveredNMEA(NMEA.Command NMEAcmd)
        {
			UInt32 key = NMEAcmd.Name;
			_DLabelField.Add(key, GSM.GetProduct(_Device).GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[NMEAcmd.Name]);
			if (NMEAcmd.Multiplicity == false)
            {
				_DMultiplicity.Add(key, -1);
            }
            else
            {
				_DMultiplicity.Add(key, NMEAcmd.MulFirstPacket);
				_DMultiplicityMax.Add(key, NMEAcmd.MulNumberPacket);
				_DMultiplicityPacketSize.Add(key, NMEAcmd.MulPacketSSize);
				_DMultiplicityCompound.Add(key, NMEAcmd.CompoundMultiplicity);
				_DMultiplicityCompoundIndex.Add(key, NMEAcmd.SecondMultipleKeyIndex);
            }
		}
		#endregion
		#endregion
		#region Object destructors
		#endregion
		#endregion
		#region Event management
		//Receive NMEA, one by one
		public void Event_NMEA(TMessage inMsg)
		{// this event is called at each NMEA decoded.
			// Runs synchronously on the decoder's event for each message: trigger checks first,
			// then storage, with every failure logged so the decoder never sees an exception.
			try
			{
				//listen to command for inactivity reponse
				if (GSM.IRover(_Device).GetMetaDataTriggers() != null)
                {
					// An inactivity test takes priority; the running command and parameter
					// triggers are checked only when the message id matches the watched command.
					if (GSM.IRover(_Device).GetMetaDataTriggers().TriggerInactivityCommand)
                    {
						GSM.IRover(_Device).GetMetaDataTriggers().ConditionForInactivityTest();
                    }
					else if (GSM.IRover(_Device).GetMetaDataTriggers().TriggerRunningCommand || GSM.IRover(_Device).GetMetaDataTriggers().TriggerRunningParameter)
                    {
						if (GSM.IRover(_Device).GetMetaDataTriggers().CheckCommand(inMsg.MessageId) == true)
						{
							// A command trigger is satisfied by the matching message alone, while
							// a parameter trigger also needs CheckParameter to accept the message
							// contents.
							if (GSM.IRover(_Device).GetMetaDataTriggers().TriggerRunningCommand)
							{//trigger with message response
								//simply response, no parameter return
								GSM.IRover(_Device).GetMetaDataTriggers().GiveUp();
								GSM.IRover(_Device).GetMetaDataTriggers().ConditionWaitForControlReached(inMsg.Message);
							}
							else if (GSM.IRover(_Device).GetMetaDataTriggers().CheckParameter(inMsg) == true)
							{
								GSM.IRover(_Device).GetMetaDataTriggers().ConditionWaitForParameterReached(inMsg.Message);
							}
						}
					}
                }

				// Only registered compounds are stored; any other message goes to the warn-once
				// branch below.
				if (_DMultiplicity.ContainsKey(inMsg.CompoundID) == true)
				{ //selected compound only
					// Single-packet message: the whole field list becomes one record with no
					// second key.
					if (IsMultiplicity(inMsg.CompoundID) < 0)
					{
						try
						{
							NewRecord(new TDbinRecord(inMsg.CompoundID, inMsg.LstFields, (int)_DMultiplicity[inMsg.CompoundID], _Device, -1));
						}
						catch (Exception InMsgBis)
						{
							log.SetError(InMsgBis.ToString());
						}
					}
					else
					{
						// Multi-packet message: each packet becomes its own record. The loop stops
						// at MulNumberPacket or when the next full packet would pass the field
						// count, but packet 0 is always tried. Example: 3 header fields, packets
						// of 4, 12 fields: packet 0 needs 7 and packet 1 needs 11, both within 12,
						// while packet 2 needs 15, so two records are made.
						NMEA.Command CMD = GSM.GetProduct(_Device).GetNmeaConfiguration().DNMEAIdAndCommand()[inMsg.CompoundID];
						for (int Packet = 0; Packet < CMD.MulNumberPacket && (
							(Packet + 1) * CMD.MulPacketSSize + CMD.MulFirstPacket <= inMsg.LstFields.Count()) || Packet == 0; Packet++)
						{
							List<string> lst = new List<string>();
							bool empty = false;
							try
							{
								// The header fields are repeated at the front of every packet's
								// record.
								for (Int32 u = 0; u < CMD.MulFirstPacket; u++)
								{
									lst.Add(inMsg.LstFields[u]);
								}

								// A packet whose first field is empty produces no record. An index
								// past the end of the list throws; the error is logged, and the
								// record built from the fields copied so far is still added.
								if (String.Compare(inMsg.LstFields[CMD.MulFirstPacket + Packet * CMD.MulPacketSSize], "") == 0)
								{
									empty = true;
								}
								else
								{
									for (Int32 u = 0; u < CMD.MulPacketSSize && (CMD.MulFirstPacket + Packet * CMD.MulPacketSSize + u
											< inMsg.LstFields.Count); u++)
                                    {
										lst.Add(inMsg.LstFields[CMD.MulFirstPacket + Packet * CMD.MulPacketSSize + u]);
									}

									// Footer fields, from FooterIndex to the end of the message,
									// are added after each packet's own fields.
									if (CMD.IsFooter() == true)
									{
										Int32 rrr = CMD.FooterIndex();
										for (; rrr < inMsg.LstFields.Count; rrr++)
										{
											lst.Add(inMsg.LstFields[rrr]);
										}
									}
								}
							}
							catch (Exception EventNMEALstFieldExpection)
							{
								log.SetError("Exception while extract NMEA.", EventNMEALstFieldExpection);
							}
							try
							{
								if (empty == false)
								{
									// For compound multiplicity, the record gets the second key
									// index from the descriptor; otherwise it gets -1.
									if (_DMultiplicityCompound[inMsg.CompoundID])
										NewRecord(new TDbinRecord(inMsg.CompoundID, lst, (int)_DMultiplicity[inMsg.CompoundID],
												_Device, _DMultiplicityCompoundIndex[inMsg.CompoundID]));
									else
										NewRecord(new TDbinRecord(inMsg.CompoundID, lst, (int)_DMultiplicity[inMsg.CompoundID],
									_Device, -1));
								}
								empty = false;
							}
							catch (Exception EventNMEADatabaseException)
							{
								log.SetError("Exception in Event NMEA DB.", EventNMEADatabaseException);
							}
						}
					}
				}
				else
				{
					// Warn only the first time an unregistered id appears.
					if (!_BlackListNMEAMessage.Contains(inMsg.MessageId))
                    {
						_BlackListNMEAMessage.Add(inMsg.MessageId);
						log.SetWarning("Event NMEA DB: command not registered in configuration: {0}", inMsg.MessageId);
					}
				}					
			}
			catch (Exception TMsgGNSS)
			{
				// Failures in the trigger checks or the descriptor lookups drop the message with a
				// warning.
				log.SetWarning("Unknow NMEA message: {0}. Exception: {1}", inMsg.MessageId, TMsgGNSS.ToString());
			}
		}
		#endregion
		#region Sequence Management

		//Send signal to notify variable changes with event's arguments
		public void FlushCurrentSequence()
		{
			// Sends partial-update events, stores the sequence under the current index, then
			// announces the sequence. A null current sequence throws here, and the exception is
			// caught and logged.
			try
			{
				foreach (KeyValuePair<UInt32, TDbinRecord> pair in _CurrentSequenceRecord.DRecords)
				{//pair.Key = Compound
					// A multi-packet compound that received fewer packets than its maximum never
					// raised an event in NewRecord, so it is announced here; views still see the
					// partial data before the sequence closes.
					if (pair.Value.Multiplicity() && pair.Value.NbKeys < _DMultiplicityMax[pair.Key] && !_PauseResume)
					{//Not a full multiplicity, to monitor partial updates
						DBEventArgs Evt = new DBEventArgs();
						Evt.SequenceIndex = _CurrentSequenceIndex;
						Evt.CompoundID = pair.Key;
						_NewRecordEvent(this, Evt);
					}

				}
				// Storing before the sequence event makes SequenceMax count this sequence.
				_TDataBaseLowLayer.AddRecord(_CurrentSequenceRecord, _CurrentSequenceIndex);

				if (!_PauseResume)
				{
					DBEventArgs evt = new DBEventArgs();
					evt.SequenceIndex = _CurrentSequenceIndex;
					evt.SequenceMax = _TDataBaseLowLayer.GetRecordsSize;
					_NewSequenceEvent(this, evt);
				}
			}
			catch (Exception FlushCurrentSequence)
			{
				log.SetError("FlushCurrentSequence: {0}", FlushCurrentSequence.ToString());
			}
		}
		/// <summary>
		/// The first call creates sequence 0 without flushing. Each later call flushes the current
		/// sequence at its index and then raises the index, so after three flushes the open
		/// sequence is 3. Callers hold LockDNewSequence.
		/// </summary>
		public void CreateNewSequence()
		{
			//No current sequence
			if (_CurrentSequenceRecord == null)
			{
				_CurrentSequenceRecord = new TDBbinSequenceRecord();
			}
			else
			{
				//save the previous sequence
				FlushCurrentSequence();
				_CurrentSequenceRecord = new TDBbinSequenceRecord();
				_CurrentSequenceIndex++;
			}
		}

		/// <summary>
		/// Stopping the timer makes it fire once per arming; only the next trigger in NewRecord
		/// restarts it.
		/// </summary>
		void SequenceTimeOut(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            _TSeq.Stop();
			log.SetWarning("SequenceTimeOut ");
			lock (LockDNewSequence)
			{
					CreateNewSequence();
			}
		}

		/// <summary>
		/// Decides sequence boundaries, adds the record to the current sequence and raises the
		/// record event when the compound is complete.
		/// </summary>
		private void NewRecord(TDbinRecord BinRecord)
		{//Will not check the trigger for packets with multiplicty
			try
			{
				lock (LockDNewSequence)
				{
					// A boundary is considered only for a trigger compound or when no sequence
					// exists yet.
					if ((_CompoundTrigger.Contains(BinRecord.CompoundID) == true || _CurrentSequenceRecord == null))
					{//compound trigger a new sequence
						if (_CurrentSequenceRecord == null)
						{//first record ever
							CreateNewSequence();
							if (_CompoundTrigger.Contains(BinRecord.CompoundID))
							{
								_InitSequence = false;
							}
						}
						else if (_InitSequence)
						{
							_InitSequence = false;
						}
						else if (AppSettings.Settings.User.LowPwrModeTimeOutEnable)
						{
							// Low-power mode: every trigger opens a new sequence and restarts the
							// 1600 ms countdown, and the timer is created on first use.
							if (_TSeq == null)
							{
								_TSeq = new System.Timers.Timer(1600);
								_TSeq.Elapsed += new System.Timers.ElapsedEventHandler(SequenceTimeOut);
							}
							_TSeq.Stop();
							CreateNewSequence();
							_TSeq.Start();
						}
						else{
							// When low-power mode is off, the timer is stopped, detached and
							// dropped before the sequence opens.
							if (_TSeq != null)
							{
								_TSeq.Stop();
								_TSeq.Elapsed -= new System.Timers.ElapsedEventHandler(SequenceTimeOut);
								_TSeq = null;
							}
							CreateNewSequence();
                        }
					}

					// A negative result from Add means the sequence rejected the record, so no
					// event is raised.
					if (_CurrentSequenceRecord.Add(BinRecord) > -1)
					{
						// Single-packet records notify views at once.
						if (!BinRecord.Multiplicity())
						{//only NMEA message with multiplicity won't low level update (record added)
							if (!_PauseResume)
							{
								//View update SingleTon
								DBEventArgs evt = new DBEventArgs();
								evt.SequenceIndex = _CurrentSequenceIndex;
								evt.CompoundID = BinRecord.CompoundID;
								_NewRecordEvent(this, evt);
							}
						}
						else if (_CurrentSequenceRecord.NbKeys(BinRecord.CompoundID) >= _DMultiplicityMax[BinRecord.CompoundID])
						{
							// Multi-packet records notify only when the packet count reaches the
							// maximum; with a maximum of 4, only the fourth packet raises the
							// event, and partial sets are announced in FlushCurrentSequence
							// instead.
							if (!_PauseResume)
							{
								//View update NMultipleton
								DBEventArgs evt = new DBEventArgs();
								evt.SequenceIndex = _CurrentSequenceIndex;
								evt.CompoundID = BinRecord.CompoundID;
								_NewRecordEvent(this, evt);
							}
						}
					}
				}
			}
			catch (Exception NewRecordException)
			{
				log.SetError(NewRecordException.ToString());
			}
		}
		#endregion
		/// <summary>
		/// Counts stored sequences only; the sequence still being filled is not included.
		/// </summary>
		public ulong Count { get { return _TDataBaseLowLayer.GetRecordsSize; } }

		/// <summary>
		/// Returns -1 for single-packet compounds or the header field count otherwise; an
		/// unregistered compound throws KeyNotFoundException.
		/// </summary>
		public int IsMultiplicity(UInt32 Compound) { return _DMultiplicity[Compound]; }

		/// <summary>
		/// Reads from the sequence being filled, which must already exist.
		/// </summary>
		public TDbinRecord Record(UInt32 Compound)
		{
			return _CurrentSequenceRecord.Record(Compound);
		}

		public TDbinRecord RecordIndex(UInt64 SequenceIndex, UInt32 Compound)
		{
			return GetRecordSequence(Compound, SequenceIndex);
		}

		/// <summary>
		/// The sequence being filled is not yet in the low-level store, so it is served from
		/// memory.
		/// </summary>
		public TDBbinSequenceRecord GetSequenceIndex(UInt64 SequenceIndex)
		{
			if (_CurrentSequenceRecord != null && _CurrentSequenceIndex == SequenceIndex)
			{
				return _CurrentSequenceRecord;
			}
			return _TDataBaseLowLayer.GetRecord(SequenceIndex);
		}

		/// <summary>
		/// Detaches Event_NMEA while the store and caches are cleared and reattaches it afterwards.
		/// The index is reset only when the store held records, and the in-memory current sequence
		/// is not replaced.
		/// </summary>
		public void EmptyDatabase()
		{
			Idecoder.GetNMEAProxy().SynchronousEvent -= Event_NMEA;
			if (_TDataBaseLowLayer.GetRecordsSize != 0)
			{
				_TDataBaseLowLayer.Clear();
				_CurrentSequenceIndex = 0;
			}
            if (_BlackListNMEAMessage != null)
                _BlackListNMEAMessage.Clear();

            if (_DTableInStock != null)
                _DTableInStock.Clear();
			Idecoder.GetNMEAProxy().SynchronousEvent += Event_NMEA;
		}

		#region Database Live Recording

		public LiveRecord IsLiveRecording
		{
			get { return _LiveRecordingRun; }
		}
		public string LiveRecordingName
		{
			get { return _LiveRecordingFile; }
		}

		/// <summary>
		/// Switches between StartRecord and StopRecord according to the current state.
		/// </summary>
		public bool ToggleRecord()
		{
			switch (_LiveRecordingRun)
			{
				case LiveRecord.S_STOPPED: return StartRecord();
				case LiveRecord.S_RUNNING: return StopRecord();
				default: return false;
			}
		}

		/// <summary>
		/// Opens a new record file under the log folder and writes a header holding the time and
		/// device name. In the invariant general date-time text, slashes, spaces and colons are
		/// replaced with underscores to build the file name, and the state becomes running only if
		/// the open and the header write both succeed.
		/// </summary>
		public bool StartRecord()
		{
			DBFileHeader Hdr = new DBFileHeader();
			Hdr.DateTime = DateTime.Now;
			Hdr.DeviceName = _Device;
			_serializer = new BinaryFormatter();
			try
			{
				_LiveRecordingFile = AppSettings.Settings.User.ApplicationLogFile + "\\Record_" +
													DateTime.Now.ToString("G", CultureInfo.InvariantCulture).
													Replace("/", "_").Replace(" ", "_").Replace(":", "_") + ".db";
				_LiveRecordingStream = IOService.OpenCreateOnly(_LiveRecordingFile, true, false, false);
				_serializer.Serialize(_LiveRecordingStream, Hdr);
			}
			catch (Exception SreamLiveRecord)
			{
				log.SetError(SreamLiveRecord);
				return false;
			}
			_LiveRecordingRun = LiveRecord.S_RUNNING;
			return true;
		}

		/// <summary>
		/// Expects a stream opened by StartRecord.
		/// </summary>
		public bool StopRecord()
		{
			_LiveRecordingStream.Close();
			_LiveRecordingRun = LiveRecord.S_STOPPED;
			return true;
		}

		void AddRecord()
		{
		}

		#endregion

		#region IO
		#region IO 
		/// <summary>
		/// Fills the cached table for this compound with new values instead of building a new one,
		/// and calls CreateTableofRecord when nothing is cached or the packet count changed.
		/// </summary>
		public DataTable TableofRecord(UInt64 SequenceIndex, UInt16 CompoundID)
		{
			DataTable Table = null;
			string UnitSI = "";
			string valueUnitSI = "";
			if (_DTableInStock == null)
				_DTableInStock = new Dictionary<UInt16, DataTable>();
			if (_DTableInStock.ContainsKey(CompoundID))
			{
				Table = _DTableInStock[CompoundID];
				// Multi-packet layout: a label column plus one column per packet key. Example: a
				// cached table with 4 columns has room for 3 packets, so a sequence with 2 packets
				// gives 2 != 3 and forces a rebuild.
				if (_DMultiplicity[CompoundID] >= 0)
				{
					Dictionary<string, List<string>> DRecords = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID);
					if (DRecords == null)
						return null;
					if (DRecords.Count != Table.Columns.Count - 1)
					{ //Number of packets different, the table must be resized
						_DTableInStock.Remove(CompoundID);
						return CreateTableofRecord(SequenceIndex, CompoundID);
					}

					int Column = 1;
					foreach (KeyValuePair<string, List<string>> pair in DRecords)
					{
						int Row = 0;
						foreach (string str in pair.Value)
						{
							try
							{
								// Values beyond the number of label rows are dropped.
								if (Row < Table.Rows.Count)
									Table.Rows[Row++][Column] = str;
							}
							catch (Exception Table_Options_CreateTableRecord)
							{
								log.SetError(Table_Options_CreateTableRecord);
							}
						}
						Column++;
					}
				}
				else
				{
					// Single-packet layout: values come from the "Nom" entry, rows without a value
					// get the placeholder text, and the Min, Max and Description cells are always
					// empty strings.
					bool error = false;
					List<string> LstVal;
					try
					{
						// A missing sequence or a missing "Nom" entry throws, and the caller gets
						// null.
						LstVal = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID)["Nom"];
					}
					catch (Exception TableofRecordExceptionOpt3)
					{
						log.SetError("SequenceIndex out of range " + TableofRecordExceptionOpt3.ToString());
						return null;
					}
					for (int Row = 0; Row < Table.Rows.Count; Row++)
					{
						if (error == false && Row < LstVal.Count)
						{
							Table.Rows[Row][1] = LstVal[Row];
							Table.Rows[Row][2] = UnitSI;			//Min
							Table.Rows[Row][3] = valueUnitSI;		//Max
							Table.Rows[Row][4] = "";				//Description
						}
						else
						{
							Table.Rows[Row][1] = "No value for this index";
							Table.Rows[Row][2] = UnitSI;             //Min
							Table.Rows[Row][3] = valueUnitSI;        //Max
							Table.Rows[Row][4] = "";                 //Description
						}
					}
				}
				return Table;
			}
			return CreateTableofRecord(SequenceIndex, CompoundID);
		}

		/// <summary>
		/// Builds a new table with one row per field label from the device's NMEA configuration and
		/// stores it in the cache, replacing any earlier table for this compound.
		/// </summary>
		public DataTable CreateTableofRecord(UInt64 SequenceIndex, UInt16 CompoundID)
		{
			DataTable Table = null;
			string UnitSI = "";
			string valueUnitSI = "";
			Table = new DataTable();
			if (_DMultiplicity[CompoundID] >= 0)
			{
				// Multi-packet layout: column 0 holds the labels, and each packet key gets a
				// column filled down the rows with that packet's field values.
				Table.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
				Table.Columns[Table.Columns.Count - 1].ColumnName = LabelColumn[(int)EntryColumn.LabelID];
				Dictionary<string, List<string>> DRecords = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID);
				foreach (KeyValuePair<string, List<string>> val in DRecords)
				{
					Table.Columns.Add(val.Key, typeof(string));
				}
				Int16 Row = 0;
				foreach (string str in GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID])
				{
					Table.Rows.Add(new object[] { str });
					Row++;
				}

				int Column = 1;
				foreach (KeyValuePair<string, List<string>> pair in DRecords)
				{
					int Rw = 0;
					foreach (string str in pair.Value)
					{
						try
						{
							if (Rw < Table.Rows.Count)
								Table.Rows[Rw++][Column] = str;
						}
						catch (Exception CreateTableofRecord_Other)
						{
							log.SetError(CreateTableofRecord_Other);
						}
					}
					Column++;
				}
			}
			else
			{
				// Single-packet layout: label, value, min, max and description columns.
				bool error = false;
				List<string> LstVal;
				try
				{
					LstVal = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID)["Nom"];
				}
				catch (Exception CreateTableofRecordExceptionOpt3)
				{
					log.SetError("SequenceIndex out of range " + CreateTableofRecordExceptionOpt3.ToString());
					return null;
				}
				Table.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.ValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.MinValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.MaxValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.CommentID], typeof(string));
				Int16 Row = 0;
				foreach (string str in GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID])
				{
					try
					{
						if (error == false && LstVal.Count > Row)
							Table.Rows.Add(new object[] { str, LstVal[Row], UnitSI, valueUnitSI, "" });
						else
							Table.Rows.Add(new object[] { str, "No value for this index", UnitSI, valueUnitSI, "" });
					}
					catch (Exception Len)
					{ 
						log.SetError("Table value out of range :" + Len.ToString());
					}
					Row++;
				}
			}
			if (_DTableInStock == null)
				_DTableInStock = new Dictionary<UInt16, DataTable>();
			_DTableInStock[CompoundID] = Table;
			return Table;
		}

		/// <summary>
		/// The current index is answered from memory and any other index from the low-level store;
		/// any failure, such as an unknown compound or index, is logged and gives null.
		/// </summary>
		public TDbinRecord GetRecordSequence(UInt32 CompoundID, UInt64 SequenceIndex)
		{
			//There is no multiplicity problem as long as TDbinRecord is covering the multiplicity
			try
			{
				if (_CurrentSequenceRecord != null && SequenceIndex == _CurrentSequenceIndex)
				{
					return _CurrentSequenceRecord.DRecords[CompoundID];
				}
				else
				{
					return _TDataBaseLowLayer.GetRecord(SequenceIndex).Record(CompoundID);
				}
			}
			catch (Exception GetSequenceRecordsException)
			{
				log.SetError("GetRecordSequence: Compound={0}, SequenceIndex={1}. Exception: {2}", CompoundID.ToString(), 
					SequenceIndex.ToString(), GetSequenceRecordsException.ToString());
				log.SetInfo("GetRecordSequence : " + GetSequenceRecordsException.ToString());
				return null;
			}
		}
		/// <summary>
		/// Maps the label to a field position with LabelFieldIndex, then looks up that position
		/// under the given key; a missing record or a failed lookup gives null.
		/// </summary>
		public string RecordValue(UInt64 SequenceIndex, UInt32 Compound, string Key, string Label)
		{
			string val = null;
			TDbinRecord BinRecTmp = GetRecordSequence(Compound, SequenceIndex);
			try
			{
				if (BinRecTmp != null)
				{
					val = BinRecTmp.LocateValue(Key, LabelFieldIndex(Compound, Label));
				}
			}
			catch (Exception RecordIndexOutOfRange)
            {
				log.SetError("RecordValue: Compound={0}, Label={1}, Index out of range. Exception: {2}", Compound.ToString(), Label.ToString(), RecordIndexOutOfRange.ToString());
				log.SetError("RecordValue : Compound=" + Compound.ToString() + " Label= " + Label.ToString() + " Index out of range");
			}
			return val;
		}

		/// <summary>
		/// Uses the fixed key "Nom", the same key the table builders read for single-packet
		/// records.
		/// </summary>
		public string RecordValue(TDbinRecord BinRecTmp, string Label)
		{
			string val = null;
			try
			{
				if (BinRecTmp != null)
				{
					val = BinRecTmp.LocateValue("Nom", LabelFieldIndex(BinRecTmp.CompoundID, Label));
				}
			}
			catch (Exception RecordIndexOutOfRange)
			{
				log.SetError("RecordValue: Compound={0}, Label={1}, Index out of range. Exception: {2}", BinRecTmp.CompoundID.ToString(), Label.ToString(), RecordIndexOutOfRange.ToString());
				log.SetError("RecordValue : Compound=" + BinRecTmp.CompoundID.ToString() + " Label= " + Label.ToString() + " Index out of range");
			}
			return val;
		}

		/// <summary>
		/// Builds a new, uncached table on every call; the parameter order is what separates it
		/// from the cached overload. Null record values set error, which fills single-packet rows
		/// with the placeholder text.
		/// </summary>
		public DataTable TableofRecord(UInt16 CompoundID, UInt64 SequenceIndex)
		{
			DataTable Table = new DataTable();
			string UnitSI = "";
			string valueUnitSI = "";

			bool error = false;
			Dictionary<string, List<string>> DRecords;
			try
			{
				if (SequenceIndex == _CurrentSequenceIndex)
				{
					DRecords = GetSequenceIndex(SequenceIndex).GetRecordValues(CompoundID);
					if (DRecords == null)
						error = true;
				}
				else
				{
					DRecords = _TDataBaseLowLayer.GetRecord(SequenceIndex).GetRecordValues(CompoundID);
					if (DRecords == null)
						error = true;
				}
			}
			catch (Exception _TableofRecord)
			{
				log.SetError("SequenceIndex out of range " + _TableofRecord.ToString());
				return null;
			}
			// If the record values are null, the foreach throws after the label column is added;
			// the table then keeps its label rows and no value columns.
			if (_DMultiplicity[CompoundID] >= 0)
			{
				try
				{
					Table.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
					foreach (KeyValuePair<string, List<string>> verify in DRecords)
					{
						Table.Columns.Add(verify.Key, typeof(string));
					}
				}
				catch (Exception TableofRecordOpt1)
				{
					log.SetError("TableofRecord " + TableofRecordOpt1.ToString());
				}
				Int16 Row = 0;
				foreach (string str in GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID])
				{
					Table.Rows.Add(new object[] { str });
					Row++;
				}
				try
				{
					int Column = 1;
					foreach (KeyValuePair<string, List<string>> rec in DRecords)
					{
						int r = 0;
						foreach (string str in rec.Value)
						{
							// There is no row bound here: a packet with more values than labels
							// throws, the error is logged, and the remaining columns stay empty.
							Table.Rows[r++][Column] = str;
						}
						Column++;
					}
				}
				catch (Exception TableofRecordOpt2)
				{
					log.SetError(" TableofRecord" + TableofRecordOpt2.ToString());
				}
			}
			else
			{
				List<string> LstVal;
				try
				{
					if (!error)
						LstVal = DRecords["Nom"];
					else
						LstVal = null;
				}
				catch (Exception TableofRecordExceptionOpt3)
				{
					log.SetError("SequenceIndex out of range " + TableofRecordExceptionOpt3.ToString());
					return null;
				}
				Table.Columns.Add(LabelColumn[(int)EntryColumn.LabelID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.ValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.MinValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.MaxValueID], typeof(string));
				Table.Columns.Add(LabelColumn[(int)EntryColumn.CommentID], typeof(string));
				Int16 Row = 0;
				foreach (string str in GSM.IRover(_Device).GetProductInterface().GetNmeaConfiguration().DNMEAListofNMEAIdAndParameterLabel()[CompoundID])
				{
					if (!error && Row < LstVal.Count)
						Table.Rows.Add(new object[] { str, LstVal[Row], UnitSI, valueUnitSI, "" });
					else
						Table.Rows.Add(new object[] { str, "No value for this index", UnitSI, valueUnitSI, "" }); ;
					Row++;
				}
			}
			return Table;
		}
		#endregion

		#region Navigation with current sequence

		public UInt64 SelectSequenceIndex
		{
			set
			{
				// The lock makes the selection change and its refresh events happen one at a time.
				lock (LockDBAccess)
				{
					// Only stored indices or the current index are accepted; any other value
					// leaves the selection unchanged, but RefreshAll still runs.
					if (value < _TDataBaseLowLayer.GetRecordsSize || value == _CurrentSequenceIndex)
					{
						_SelectedSequenceIndex = value;
					}
					RefreshAll();
				}
			}
			get { return _SelectedSequenceIndex; }
		}

		public UInt64 SelectSequence(UInt64 id)
		{
			SelectSequenceIndex += id;
			return SelectSequenceIndex;
		}

		public UInt64 SelectNextSequence()
		{
			SelectSequenceIndex += 1;
			return SelectSequenceIndex;
		}
		public UInt64 SelectPreviousSequence()
		{
			// Under the default unchecked arithmetic, going back from 0 wraps to UInt64.MaxValue,
			// which fails the range check, so the selection stays at 0.
			SelectSequenceIndex -= 1;
			return SelectSequenceIndex;
		}
		public UInt64 GoLastRecord()
		{
			SelectSequenceIndex = (_TDataBaseLowLayer.GetRecordsSize - 1);
			return SelectSequenceIndex;
		}
		public UInt64 GetLastSequenceIndex()
		{
			// With an empty store, 0 - 1 wraps to UInt64.MaxValue under unchecked arithmetic.
			return _TDataBaseLowLayer.GetRecordsSize - 1;
		}
		public void SendMoveBackardEvent()
		{
			_PlayerMoveBackwardEvt(this, new EventArgs());
		}
		/// <summary>
		/// While true, records are still stored, but NewRecord and FlushCurrentSequence raise no
		/// view events, so the display stays on the selection.
		/// </summary>
		bool _PauseResume;
		/// <summary>
		/// Pausing also selects the sequence being filled; resuming only clears the flag.
		/// </summary>
		public void PauseResume(bool PR)
		{
			if (PR)
			{
				_PauseResume = true;
				SelectSequenceIndex = _CurrentSequenceIndex;
			}
			else
				_PauseResume = false;
		}

		public bool GetPauseResume()
		{
			return _PauseResume;
		}


		/// <summary>
		/// Replays one record event for each compound in the selected sequence, then a sequence
		/// event. It reads only from the low-level store, not from the in-memory current sequence,
		/// and does nothing while the store is empty.
		/// </summary>
		public void RefreshAll()
		{
			TDBbinSequenceRecord SRecordResfresh = new TDBbinSequenceRecord();
			if (this.Count == 0)
				return;

			SRecordResfresh = _TDataBaseLowLayer.GetRecord(_SelectedSequenceIndex);
			if (SRecordResfresh != null)
			{
				//Multiple update for the current Sequence
				foreach (KeyValuePair<UInt32, TDbinRecord> pair in SRecordResfresh.DRecords)
				{
					// Send the signal to notify
					DBEventArgs Evt = new DBEventArgs();
					Evt.SequenceIndex = _SelectedSequenceIndex;
					Evt.CompoundID = pair.Key;
					_NewRecordEvent(this, Evt);
				}
				//Sequence Update
				DBEventArgs EvtSeq = new DBEventArgs();
				EvtSeq.SequenceIndex = _SelectedSequenceIndex;
				EvtSeq.SequenceMax = this.Count;
				_NewSequenceEvent(this, EvtSeq);
			}
			else
			{
				log.SetError("NULL RECORD");
			}
		}

		/// <summary>
		/// Saving is done entirely by the low-level store.
		/// </summary>
		public bool SaveBuffer(string FileName)
		{
			return _TDataBaseLowLayer.SaveRecord(FileName);
		}

		#endregion
		public bool FlushRecordInFile(string Path)
		{
			return true;
		}
		#endregion
		#region IDisposable Support

		/// <summary>
		/// Releases the timer, the recording stream and the low-level store, and sets each field to
		/// null so a second call finds nothing left to release.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._TSeq != null)
				{
					this._TSeq.Dispose();
					this._TSeq = null;
				}
				if (_LiveRecordingStream != null)
				{
					_LiveRecordingStream.Dispose();
					_LiveRecordingStream = null;
				}
				if (_TDataBaseLowLayer != null)
				{
					_TDataBaseLowLayer.Dispose();
					_TDataBaseLowLayer = null;
				}
			}
		}

		/// <summary>
		/// Standard dispose entry point; suppressing finalisation is harmless because the class
		/// declares no finaliser.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
