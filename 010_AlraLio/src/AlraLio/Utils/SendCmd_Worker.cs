/*
 * Sends a file of NMEA configuration commands to one device one at a time, waiting for the
 * device's answer to each before sending the next. Task_main runs a state machine (START,
 * SEND_CMD, FINISH or ERROR, STOP) that, on each SEND_CMD pass, runs Task_SendToDevice and blocks
 * for its result. That poll reads the file once into a queue with checksums added, sends the queue
 * head when the sender is idle, and reports WAITING, SUCCESS or ERROR. CmdResponse, subscribed to
 * the device's data events, removes a command when it is acknowledged or counts a retry when it is
 * refused. The poll and the handlers share the queue, the sender status and a mutex.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tools;
using Tools.Mathematics;

using MenuLib;
using System.Windows.Forms;

using GNSSStationCore;

using FW_Config_Manager;

namespace AlraLio.Utils
{
    /// <summary>
    /// Implementation of serial com with nmea.
    /// </summary>
    public class SendCmd_Worker : Tools.Scheduler.AbstractBackGroundWorker
    {

        /// <summary>
        /// Values are stored as ints in the base State; the ERROR branch casts Error.state and
        /// Error.continueWithState back to this enum.
        /// </summary>
        public enum EState
        {
            // End or start of the state machine
            STOP = 0,
            START = 1,

            // Errors
            ERROR = 2,

            // Final localization events
            FINISH = 3,

            // Specific states linked to the tasks
            SEND_CMD = 10
        }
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

        /// <summary>
        /// Result of one Task_SendToDevice poll; UNKNOWN is the value before the first poll and
        /// triggers the per-run setup in SEND_CMD.
        /// </summary>
        enum StateStatus
        {
            SUCCESS = 0,
            ERROR,
            WAITING,
            UNKNOWN
        }

        /// <summary>
        /// BUSY while a sent command waits for its answer; only the answer handlers set it back to
        /// IDLE.
        /// </summary>
        enum SenderStatus
        {
            BUSY = 0,
            IDLE
        }

        // Real state variable for state "SendNmeaFile"
        private SenderStatus _task_send_senderStatus = SenderStatus.IDLE;

        // Constructor variable
        private string _Device;
        private string _CmdFilePath;

        // Task _task_send_nmeaFile variable
        private Queue<string> _task_send_nmeaScript;
        /// <summary>
        /// Number of refusals for the current queue head; reset to 0 on acknowledgement, and
        /// sending stops once it exceeds MAX_RETRY.
        /// </summary>
        private int _task_send_nmeaScriptLineTries;
        /// <summary>
        /// Set by the answer handler once retries are exhausted; the next poll then returns ERROR.
        /// </summary>
        private bool _task_send_error;
        private bool _task_send_nmeaScriptRead;
        /// <summary>
        /// Timestamp of the last send, from DateTimeUtils.ToTimestamp, compared against 120 in the
        /// poll; it is -1 before the first send.
        /// </summary>
        private long _task_send_lastSendTimestamp;
        /// <summary>
        /// Number of sends so far, used only to choose the wording of the update message.
        /// </summary>
        private int _task_send_count;
        /// <summary>
        /// Guards the queue, the sender status and the try count between the polling task and the
        /// event handlers; it is created per run in SEND_CMD and disposed on success or
        /// cancellation.
        /// </summary>
        private System.Threading.Mutex _task_send_locker;
        private const int MAX_RETRY = 3;

        /// <summary>
        /// Number of commands read from the file, used as the base for the progress percentage.
        /// </summary>
        private int _CommandSetSize; 

        private CancellationTokenSource _cts;


        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">Device name</param>
        /// <param name="cmdFilePath">NMEA command file path</param>
        public SendCmd_Worker(string device, string cmdFilePath) : base ("FW cfg manager")
        {
            _Device = device;
            _CmdFilePath = cmdFilePath;
        }

        public SendCmd_Worker() : base("FW cfg manager")
        {
            _Device = null;
            _CmdFilePath = null;
        }
        #endregion

#region base_worker
        /// <summary>
        /// Execute task
        /// </summary>
        public override void Start(CancellationTokenSource cts = null)
        {
            base.Start(cts);

        }
        
        // Interface implement
        protected override async void Task_main()
        {
            // Result of the previous SEND_CMD poll; starting at UNKNOWN makes the first SEND_CMD
            // pass run the setup.
            StateStatus lastStatus = StateStatus.UNKNOWN;
            // State entered after ERROR, taken from the error's continueWithState; STOP unless an
            // error chooses another.
            EState stateAfterLastError = EState.STOP;

            // Task objects must be instanced in the current thread in order for Task.Wait() to work.
            Task<StateStatus> currentTask = null;

            _state = EState.START;

            do
            {
                switch (_state)
                {
                    case EState.START :
                        // START only hands over to SEND_CMD; the setup runs in the post-execution
                        // switch of the same pass.
                        _state = EState.SEND_CMD; 
                        break;

                    case EState.SEND_CMD:
                        switch (lastStatus)
                        {
                            case StateStatus.SUCCESS:

                                // Success releases the per-run mutex and unsubscribes before
                                // FINISH, so later answers no longer reach the handlers.
                                if (_task_send_locker != null)
                                {
                                    _task_send_locker.Dispose();
                                    _task_send_locker = null;
                                }

                                GSM.IRover(_Device).UnRegisterServiceDataEvent(CmdResponse);

                                _state = EState.FINISH;
                                break;

                            case StateStatus.WAITING:
                                _state = EState.SEND_CMD; // Keep waiting
                                break;

                            case StateStatus.UNKNOWN:
                            case StateStatus.ERROR:
                            default:
                                // A poll that never ran (UNKNOWN) and a failed poll both lead to
                                // ERROR.
                                _state = EState.ERROR;
                                break;
                        }
                        break;

                    case EState.FINISH :
                        _state = EState.STOP;
                        break;

                    case EState.ERROR :
                        // After ERROR the machine goes to the state chosen by the error, which is
                        // STOP by default.
                        _state = stateAfterLastError;
                        break;

                    case EState.STOP :
                        break;
                }

                // Cancellation overrides whatever state was chosen above, so the post-execution
                // switch runs its STOP branch.
                if (_schedulerCancellation.IsCancellationRequested)
                {
                    _state = EState.STOP;
                }
                switch(_state) // Post Exe
                {
                    case EState.SEND_CMD :
                        if (lastStatus == StateStatus.UNKNOWN) // it means just before this algo state change or not task is started
                        {
                            _task_send_nmeaScriptRead = false;
                            _task_send_count = 0;
                            _task_send_error = false;
                            _task_send_lastSendTimestamp = -1;
                            _task_send_nmeaScript = null;
                            _task_send_nmeaScriptLineTries = 0;
                            _task_send_senderStatus = SenderStatus.IDLE;
                            // The mutex is created before CmdResponse is subscribed, so the
                            // handlers have a lock object when the first answer arrives.
                            _task_send_locker = new Mutex();

                            GSM.IRover(_Device).RegisterServiceDataEvent(CmdResponse);
                        }

                        // Launch the task as an async task
                        currentTask = new Task<StateStatus>(Task_SendToDevice);
                        currentTask.Start();
                        // Result blocks until the poll finishes, so polls never overlap; answers
                        // are handled by CmdResponse outside this loop.
                        lastStatus = currentTask.Result;
                        break;

                    case EState.FINISH :
                        FireUpdateEv("Done");
                        break;

                    case EState.ERROR :
                        Error currentError = null;
                        // The error is peeked, not removed from _errors.
                        if (_errors != null && _errors.Count > 0)
                        {
                            currentError = _errors.Peek();
                        }
                        else
                        {
                            // With no recorded error, a generic error is built that continues with
                            // STOP.
                            currentError = new Error() 
                            { 
                                state = this.State, 
                                message = "Unknown error", 
                                exception = null, 
                                continueWithState = (int)EState.STOP 
                            };
                        }
                        stateAfterLastError = (SendCmd_Worker.EState)currentError.continueWithState;
                        FireErrorEv(currentError.exception, "Message: {0}, State: {1}.", currentError.message, ((SendCmd_Worker.EState)currentError.state).ToString());
                        break;

                    case EState.STOP :
                        if (_schedulerCancellation.IsCancellationRequested)
                        { 
                            FireUpdateEv("Cancel operations");
                        }
                        else
                        {
                            // Without cancellation, STOP fires finish with OK on every path that
                            // reaches it.
                            FireFinishEv(EResult.OKOC.OK);
                        }
                        break;
                }
                if (currentTask != null)
                {
                    // Wait is a no-op after Result above; the task is then disposed so each
                    // pass starts a fresh one.
                    currentTask.Wait();
                    currentTask.Dispose();
                    currentTask = null;
                }
            }
            while ( _state != EState.STOP && ! _schedulerCancellation.IsCancellationRequested ) ;
           

            // After cancellation, a run stopped while still in SEND_CMD releases its mutex and
            // handler here, and the job reports "Operation aborted" as an error.
            if (_schedulerCancellation.IsCancellationRequested)
            {
                if (_state == EState.SEND_CMD)
                {
                    if(_task_send_locker != null)
                    {
                        _task_send_locker.Dispose();
                        _task_send_locker = null;
                    }

                    GSM.IRover(_Device)?.UnRegisterServiceDataEvent(CmdResponse);
                }

                FireErrorEv("Operation aborted", (Exception)null);
            }
        }
        
        /// <summary>
        /// Receives every data event of the device but acts only on handshakes; SETPAR and SAVEPAR
        /// answers are checked separately, so one event can feed both handlers.
        /// </summary>
        private void CmdResponse(object sender, GNSSStationDataEvent evt)
        {
            
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
            {
                DeviceEventArgs tmp = (DeviceEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SETPAR);
                if (tmp != null)
                {
                    SetParCmdResponse(this, tmp);
                }

                tmp = (DeviceEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SAVEPAR);
                if (tmp != null)
                {
                    SaveParCmdResponse(this, tmp);
                }

            }
        }

        // Launch dans la tache le fichier de parametrage
        private StateStatus Task_SendToDevice()
        {
            try
            {
                // The file is read once per run, on the first poll; a missing file ends the poll
                // with ERROR.
                if (!_task_send_nmeaScriptRead && !_readNmeaFile())
                {
                    return StateStatus.ERROR;
                }
                // While a command is waiting for its acknowledgement, this poll sends nothing and
                // reports WAITING, or ERROR once the 120-second timeout has passed.
                if (_task_send_senderStatus == SenderStatus.BUSY)
                {
                    if (DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0) - _task_send_lastSendTimestamp > 120)
                    {
                        PushError("Timeout while sending commands to device");
                        return StateStatus.ERROR;
                    }
                    return StateStatus.WAITING;
                }
                // _sendNmeaFile runs only while commands remain, and it returns false only for a
                // null or empty queue.
                if (_task_send_error || (_task_send_nmeaScript.Count > 0 && !_sendNmeaFile()))
                {
                    return StateStatus.ERROR;
                }
                // After a send, BUSY or a non-empty queue means there is more to do; e.g. a final
                // PSTMSRR command is dequeued as it is sent, leaving an empty, idle queue and
                // SUCCESS in the same poll.
                if (_task_send_senderStatus == SenderStatus.BUSY || _task_send_nmeaScript.Count > 0)
                {
                    if (DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0) - _task_send_lastSendTimestamp > 120)
                    {
                        PushError("Timeout while sending commands to device");
                        return StateStatus.ERROR;
                    }
                    return StateStatus.WAITING;
                }

                FireUpdateEv("Commands successfully sent");

                return StateStatus.SUCCESS;
            }
            catch (Exception ex)
            {
                PushError("Error while sending commands to device.", ex);
                return StateStatus.ERROR;
            }
        }

        // Lecture du fichier de parametrage
        private bool _readNmeaFile()
        {
            if (!File.Exists(_CmdFilePath))
            {
                PushError("NMEA command file not found: {0}", _CmdFilePath);
                return false;
            }

            FireUpdateEv("Parse NMEA command file: {0}", _CmdFilePath);

            if (_task_send_nmeaScript == null)
            {
                // The queue starts with a capacity of 60; a reread clears the existing queue
                // instead of replacing it.
                _task_send_nmeaScript = new Queue<string>(60);
            }
            else
            {
                _task_send_nmeaScript.Clear();
            }

            using (TextReader tr = IOService.OpenReadOnlyText(_CmdFilePath, false))
            {
                string currentLine = "";
                while ((currentLine = tr.ReadLine()) != null)
                {
                    // Only lines beginning with $PSTM are kept; every other line of the file is
                    // skipped.
                    if (currentLine.StartsWith("$PSTM")) // as PSTM message
                        {
                        currentLine = currentLine.Remove(0, 1).TrimEnd(new char[] { '\"', '\r', '\n' });// remove $, carrier return and "
                        // e.g. the line $PSTMX" becomes $PSTMX*<checksum>\r\n, with the checksum
                        // computed over the text without the $.
                        currentLine = string.Format("${0}*{1}\r\n", currentLine, TDecodeNmea.calcCrc(currentLine));// add crc                   
                        _task_send_nmeaScript.Enqueue(currentLine); // as string to send to board
                    }
                }
            }
            // Stored once per read, so progress keeps the original total while the queue shrinks.
            _CommandSetSize = _task_send_nmeaScript.Count; 
            _task_send_nmeaScriptRead = true;
            return true;
        }

        // Envoi des commandes de parametrage au produit
        private bool _sendNmeaFile()
        {
            if (_task_send_nmeaScript == null || _task_send_nmeaScript.Count < 1)
            {
                PushError("No NMEA sentences to send.");
                return false;
            }

            // The mutex makes the idle check, the peek and the status change one step with respect
            // to the answer handlers.
            _task_send_locker.WaitOne();

            if (_task_send_senderStatus == SenderStatus.IDLE)
            {
                string nmea = _task_send_nmeaScript.Peek();
                // PSTMSRR commands are removed as they are sent and leave the sender IDLE, so no
                // answer is awaited for them; every other command stays at the head until an
                // answer removes it.
                if (nmea.Contains("PSTMSRR"))
                {
                    _task_send_nmeaScript.Dequeue();
                }
                else
                {
                    _task_send_senderStatus = SenderStatus.BUSY;
                }
                _task_send_lastSendTimestamp = DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0);
                _task_send_locker.ReleaseMutex();

                // A nonzero try count means the head was refused before; the resend then waits
                // 3000 ms, after the mutex has been released, so the handlers are not blocked
                // meanwhile.
                if (_task_send_count > 0)
                {
                    if (_task_send_nmeaScriptLineTries == 0)
                    {
                        FireUpdateEv("\r\nSend command :\r\n{0}", nmea);
                    }
                    else
                    {
                        FireUpdateEv("\r\nResend command in 3 seconds:\r\n{0}", nmea);
                        Thread.Sleep(3000);
                    }
                }
                else
                {
                    FireUpdateEv("Start sending NMEA sentences.\r\nSend command:\r\n{0}", nmea);
                }
                _task_send_count++;

                // Sent outside the mutex after the status is already BUSY, so an immediate answer
                // finds the command marked as outstanding.
                GSM.GetProduct(_Device).SendNMEAWriteCommand(nmea);
            }
            else
            {
                _task_send_locker.ReleaseMutex();
            }
            return true;
        }

        // receptio d'une ack du produit pour un message de parametrage
        private void SetParCmdResponse(object sender, DeviceEventArgs e)
        {
            // The lock keeps the two answer handlers from running at the same time; WaitOne also
            // excludes _sendNmeaFile, which takes only the mutex.
            lock(_task_send_locker)
            {
                if (e.ack)
                {
                    FireUpdateEv("Board answers OK.");

                    _task_send_locker.WaitOne();
                    _task_send_nmeaScript.Dequeue();
                    _task_send_senderStatus = SenderStatus.IDLE;
                    _task_send_nmeaScriptLineTries = 0;

                    // Progress is the percentage of commands acknowledged, e.g. 8 commands with 6
                    // left gives 100 / 8 * 2 = 25.
                    FireProgressEv(0, (Int32) (100d / _CommandSetSize * (_CommandSetSize - _task_send_nmeaScript.Count)));

                    _task_send_locker.ReleaseMutex();
                }
                else
                {
                    _task_send_locker.WaitOne();
                    _task_send_senderStatus = SenderStatus.IDLE;
                    _task_send_nmeaScriptLineTries++;
                    _task_send_locker.ReleaseMutex();

                    // With MAX_RETRY 3, the fourth refusal of the same command sets the error flag
                    // and the next poll returns ERROR; before that, the next poll resends the
                    // head.
                    if (_task_send_nmeaScriptLineTries > MAX_RETRY)
                    {
                        PushError("Too much failure, stop sending NMEA.");
                        _task_send_error = true;
                    }
                    else
                    {
                        FireUpdateEv("Board answers an error, retry...");
                    }
                }
            }
        }


        /// <summary>
        /// Any SAVEPAR answer, acknowledged or not, removes the queue head and frees the sender;
        /// only an acknowledgement is reported.
        /// </summary>
        private void SaveParCmdResponse(object sender, DeviceEventArgs e)
        {
            lock (_task_send_locker)
            {
                if (e.ack)
                {
                    FireUpdateEv("Received SAVEPAR OK.");
                }

                _task_send_locker.WaitOne();
                _task_send_nmeaScript.Dequeue();
                _task_send_senderStatus = SenderStatus.IDLE;
                _task_send_nmeaScriptLineTries = 0;
                _task_send_locker.ReleaseMutex();
            }
        }

        #endregion
    }
}
