/*
 * Reads firmware configuration values from one device, one storage type after another, by sending
 * a read command for each section and id and collecting the acknowledged answers. Task_main runs a
 * polling state machine that sends the first read and handles timeouts and retries. The handshake
 * handler, registered in the constructor, stores each acknowledged value and issues the next read.
 * The loop and the handler share the current storage index, section and id, and the state kept in
 * the base State. A negative answer moves to the next section, and after section 6 to the next
 * storage type; the job finishes OK once the storage index passes the end of the list, or KO on
 * repeated timeout or on cancellation.
 */
using GNSSStationCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tools;
using Tools.Mathematics;

namespace AlraLio.Utils
{
    /// <summary>
    /// Schedule trigger NMEA command to board
    /// </summary>
    internal class FWSScheduler : Tools.Scheduler.AbstractBackGroundWorker
    {
        private string _Device;
        private Queue<string> _task_send_nmeaScript = new Queue<string>();
        private const int MAX_RETRY = 3;
        private CancellationTokenSource _cts;
        private List<string> _Buffers;

        private int _TimeOut;
        private int _Retrymax;
        private int _CurrentRetry;
        private string _CurrentCommand;
        private DateTime _SentAt;

        private Ratio progress;

        /// <summary>
        /// Storage types to read, in order; current_storage_type_index points into this list and
        /// selects the key under which answers are stored.
        /// </summary>
        private List<ST_Product.STORAGE_TYPE> _LType; 
        /// <summary>
        /// Collected answers per storage type, as (CDBId, data) pairs in the order the device
        /// acknowledged them; entries are created by the answer handler on the first value for a
        /// storage type.
        /// </summary>
        private Dictionary<ST_Product.STORAGE_TYPE, List<Tuple<string, string>>> DCfgsValues = new Dictionary<ST_Product.STORAGE_TYPE, List<Tuple<string, string>>>();

        /// <summary>
        /// Highest section number read; a negative answer on section 6 advances to the next storage
        /// type.
        /// </summary>
        private const int section_max = 6;
        private int section_min = 1;
        /// <summary>
        /// Read cursor shared by Task_main and the answer handler: section and id form the numeric
        /// parameter number, and the storage index selects the entry in _LType.
        /// </summary>
        private int current_section;
        private int current_id_in_section;
        private int current_storage_type_index;


        /// <summary>
        /// Task_main acts only on STOP, RETRY, COMMAND_HAS_BEEN_SENT and FINISH; values are stored
        /// as ints in the base State.
        /// </summary>
        public enum EState
        {
            STOP = 0,
            COMMAND_HAS_BEEN_SENT,
            WAIT_ANSWER,
            RETRY,
            ERROR_RETRY,
            FINISH = 10,
        }

        /// <summary>
        /// Stores the device, the per-command timeout in milliseconds, the retry limit and the
        /// storage type list, and subscribes to the device's data events right away.
        /// </summary>
        public FWSScheduler(string device, int TimeOutms, int retry_max, List<ST_Product.STORAGE_TYPE> LType) : base("Read firmware settings")
        {

            _Device = device;

            _Retrymax = retry_max;

            _TimeOut = TimeOutms;

            _LType = LType; 


            progress = new Ratio(0, _task_send_nmeaScript.Count(), false);

            // The handler stays registered until Task_main leaves its loop.
            GSM.IRover(device).RegisterServiceDataEvent(ObjDBSupervisor__RcvFWCfgSetParResp);
        }

        private void ObjDBSupervisor__RcvFWCfgSetParResp(object sender, GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
            {
                // The SETPAR data of the device is read on every handshake event; a null result
                // means there is no answer to handle and the event is ignored.
                DeviceEventArgs tmp = (DeviceEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SETPAR);
                if (tmp != null)
                {
                    if (tmp.ack)
                    {
                        // A storage type with no entry yet gets a new list before the value is added.
                        if (!DCfgsValues.ContainsKey(_LType.ElementAt(current_storage_type_index)) || DCfgsValues[_LType.ElementAt(current_storage_type_index)] == null)
                        {
                            DCfgsValues[_LType.ElementAt(current_storage_type_index)] = new List<Tuple<string, string>>();
                        }
                        DCfgsValues[_LType.ElementAt(current_storage_type_index)].Add(new Tuple<string, string>(tmp.CDBId, tmp.data));

                        // An acknowledged read moves to the next id in the same section, e.g.
                        // parameter 203 (section 2, id 3) is followed by 204.
                        current_id_in_section++;

                        SendNewNMEACommand(current_storage_type_index, current_section, current_id_in_section);
                    }
                    else
                    {
                        //on passe a la section suivante
                        current_section++;
                        // Sections run up to section_max inclusive; only a negative answer on
                        // section 6 advances the storage index.
                        if (current_section > section_max)
                        {
                            current_storage_type_index++;
                            // The storage index is compared with Count using greater-or-equal, so
                            // the index equal to Count ends the job.
                            if (current_storage_type_index >= _LType.Count())
                            {
                                FireFinishEv(EResult.OKOC.OK);
                                _state = EState.FINISH;
                                return;
                            }
                            else
                            {
                                current_id_in_section = 0; 
                                current_section = 0; 
                            }
                        }
                        else
                        {
                            // The read for the first id of the next section is sent below.
                            current_id_in_section = 0;
                        }
                        SendNewNMEACommand(current_storage_type_index, current_section, current_id_in_section);
                    }
                }
            }
           

        }
        #region base_worker

        /// <summary>
        /// Execute task
        /// </summary>
        public override void Start(CancellationTokenSource cts = null)
        {
            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            _cts = cts;

            base.Start(cts);
        }

        // Interface implement

        /// <summary>
        /// Self-running task
        /// </summary>
        protected override async void Task_main()
        {
            // Starting in STOP makes the first pass send the read for section_min (1), id 0, of
            // the storage type at current_storage_type_index, which starts at 0.
            _state = EState.STOP;

            // The loop polls without sleeping; it keeps spinning until cancellation is requested
            // or FINISH is set.
            do
            {
                switch (_state)
                {
                    case EState.STOP: // NEW COMMAND or NEXT COMMAND or FIRST COMMAND
                        current_section = section_min;
                        current_id_in_section = 0;
                        SendNewNMEACommand(current_storage_type_index, current_section, current_id_in_section);
                        break;

                    case EState.RETRY: // REPEAT LAST COMMAND
                        SendNMEACommand(current_storage_type_index, current_section, current_id_in_section);
                        break;

                    case EState.COMMAND_HAS_BEEN_SENT:
                        // The timeout is checked only while a command is outstanding; each send
                        // resets _SentAt and so restarts the window.
                        if ((DateTime.UtcNow - _SentAt).TotalMilliseconds > _TimeOut)
                        {
                            // _CurrentRetry is reset only by SendNewNMEACommand, so with _Retrymax
                            // 3 a read is sent once plus up to three resends before the job ends
                            // with KO.
                            if (_CurrentRetry < _Retrymax)
                            {
                                _CurrentRetry++;
                                _state = EState.RETRY;
                            }
                            else
                            {
                                FireFinishEv(EResult.OKOC.KO);
                                _state = EState.FINISH;
                            }
                        }
                        break;
                    case  EState.WAIT_ANSWER:
                        break;
                    case EState.FINISH:
                        break;

                    default:
                        break;
                }
            }
            while ((_cts.IsCancellationRequested == false) && (_state != EState.FINISH));

            TSConsole.WriteLine("end of NMEA processus scheduler");
            // Cancellation reports KO here; the FINISH paths have already fired their own result.
            if (_cts.IsCancellationRequested)
            {
                FireFinishEv(EResult.OKOC.KO);
            }

            // Unsubscribing after the loop stops later answers from moving the cursor once the job
            // has ended.
            GSM.IRover(_Device).UnRegisterServiceDataEvent(ObjDBSupervisor__RcvFWCfgSetParResp);
        }

        /// <summary>
        /// Send a new command
        /// </summary>
        private void SendNewNMEACommand(int StorageCfg, int section, int id)
        {
            // Resetting the counter marks a fresh command; RETRY calls SendNMEACommand directly,
            // so there the count keeps growing.
            _CurrentRetry = 0;

            SendNMEACommand(StorageCfg, section, id);
        }

        /// <summary>
        /// Send a new command or try an existing by the scheduler
        /// </summary>
        private bool SendNMEACommand(int StorageCfg, int section, int id)
        {
            // The parameter number is section * 100 + id, e.g. section 3, id 7 gives 307;
            // Convert.ToUInt16 throws an OverflowException for values above 65535.
            string CurrentCommand = GSM.GetProduct(_Device).GetNMEAReadCommandString(Convert.ToUInt16(((section * 100) + id)), _LType.ElementAt(StorageCfg));
            GSM.GetProduct(_Device).SendNMEAWriteCommand(CurrentCommand);

            // With COMMAND_HAS_BEEN_SENT set, the loop stays idle until the answer handler changes
            // the state or the timeout elapses.
            _SentAt = DateTime.UtcNow;
            _state = EState.COMMAND_HAS_BEEN_SENT;

            return true;
        }
        
#endregion

#region Utils

        #region process management
        /// <summary>
        /// Maps the base class's integer State onto this class's EState, so the loop, the handler
        /// and the base worker read one shared state value.
        /// </summary>
        private EState _state
        {
            get
            {
                return (EState)(this.State);
            }
            set
            {
                this.State = (int)value;
            }
        }
#endregion

#endregion


    }

}
