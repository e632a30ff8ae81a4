/*
 * Runs a one-shot real-time assistance job for a GNSS receiver as a state machine in Task_main. It
 * downloads assistance data as JSON from an HTTPS server, converts it to an NMEA command file
 * through a native converter library, then sends those commands to the device and waits for each
 * reply. Each stage runs as a long-running task whose StateStatus result drives the next
 * transition, and option flags in the configuration can skip a stage by treating it as successful.
 * The download needs a password the board generates: _requestPassword sends the request, DataEvent
 * stores the answer in _password, and Task_Download polls for it. The stages share the JSON and
 * NMEA file paths built from the configured directory and constellations, errors are pushed to the
 * base class, and the top entry names the state to continue with.
 */
using GNSSStationCore;
using MapLibrary;
using AlraLio.Controls;
using AlraLio.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tools;

namespace AlraLio.CYRIVEL
{
    /// <summary>
    /// Start and run the task retrieving AGNSS data from server, convert and send to the device.
    /// </summary>
    class RealTime : CYRIVEL_Task
    {
        #region Utilities

        /// <summary>
        /// States of the worker; the value is stored in the base class's integer State through
        /// _state, so these numbers are what readers of State see.
        /// </summary>
        private enum EState : int
        {
            STOP = 0,
            START = 1,
            ERROR = 2,
            FINISH = 3,
            DOWNLOAD_RTDATA = 4,
            CONVERT_RTDATA = 5,
            SEND_RTDATA = 6,
        }

        /// <summary>
        /// Result of one stage run: WAITING makes the main loop run the same stage again, and
        /// UNKNOWN marks a stage not yet entered, which is what triggers that stage's one-time
        /// field reset.
        /// </summary>
        private enum StateStatus : int
        {
            SUCCESS = 0,
            ERROR = 1,
            WAITING = 2,
            UNKNOWN = 3,
        }

        /// <summary>
        /// Sender state held in _task_send_senderStatus; set to IDLE when the send state is first
        /// entered.
        /// </summary>
        private enum SenderStatus
        {
            BUSY,
            IDLE
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the current state.
        /// </summary>
        private EState _state
        {
            get
            {
                // Casts the base class's integer State; by the language rules any int casts to
                // EState without error, even one matching no member.
                return (EState)State;
            }
            set
            {
                State = (int)value;
            }
        }

        /// <summary>
        /// Get or set the configuration to use.
        /// </summary>
        /// <exception cref="InvalidOperationException">Can't update config while worker is running.</exception>
        public RealTimeConfig Config
        {
            get { return _config; }
            set
            {
                // The guard keeps the configuration fixed for the whole run, since every stage
                // reads _config while the worker runs.
                if (IsRunning)
                {
                    throw new InvalidOperationException("Can't update config while worker is running.");
                }
                _config = value;
            }
        }

        #endregion

        #region Days based workers

        #region Methods

        /// <summary>
        /// Start and run the task retrieving AGNSS data from server, convert and send to the device
        /// </summary>
        protected override async void Task_main()
        {
            // Each status starts UNKNOWN so the first entry into a stage runs its setup;
            // afterwards it holds that stage's last result, which the next pass of the loop uses
            // to pick the next state.
            StateStatus downloadStatus = StateStatus.UNKNOWN;
            StateStatus convertStatus = StateStatus.UNKNOWN;
            StateStatus sendStatus = StateStatus.UNKNOWN;
            // State to move to after an ERROR pass; set from the reported error, and STOP until
            // then.
            EState errorNextState = EState.STOP;
            Task<StateStatus> task = null;

            _state = EState.START;
            FireStartEv();

            // Each pass first picks the next state from the status the previous action left, then
            // runs that state's action. Example: a download returning WAITING keeps
            // DOWNLOAD_RTDATA, so the download task runs again on the next pass, while SUCCESS
            // moves to CONVERT_RTDATA and runs the converter in that same pass.
            do
            {
                switch (_state)
                {
                    case EState.START:
                        _state = EState.DOWNLOAD_RTDATA;
                        break;

                    case EState.DOWNLOAD_RTDATA:
                        switch (downloadStatus)
                        {
                            case StateStatus.SUCCESS: _state = EState.CONVERT_RTDATA; break;
                            case StateStatus.WAITING: _state = EState.DOWNLOAD_RTDATA; break;
                            case StateStatus.ERROR: _state = EState.ERROR; break;
                            case StateStatus.UNKNOWN:
                            default:
                                _state = EState.ERROR;
                                break;
                        }
                        break;

                    case EState.CONVERT_RTDATA:
                        if (convertStatus == StateStatus.SUCCESS)
                        {
                            _state = EState.SEND_RTDATA;
                        }
                        else
                        {
                            _state = EState.ERROR;
                        }
                        break;

                    case EState.SEND_RTDATA:
                        switch (sendStatus)
                        {
                            // The mutex created on first entry into the send state is released
                            // here, once the data has been sent.
                            case StateStatus.SUCCESS:
                                if (_task_send_locker != null)
                                {
                                    _task_send_locker.Dispose();
                                    _task_send_locker = null;
                                }
                                _state = EState.FINISH;
                                break;
                            case StateStatus.WAITING: _state = EState.SEND_RTDATA; break;
                            case StateStatus.UNKNOWN:
                            case StateStatus.ERROR:
                            default:
                                _state = EState.ERROR; break;
                        }
                        break;

                    case EState.FINISH:
                        _state = EState.STOP;
                        break;

                    // The ERROR action has already read the error and set errorNextState, so the
                    // worker goes on where that error said, STOP by default.
                    case EState.ERROR:
                        _state = errorNextState;
                        break;

                    case EState.STOP:
                        break;
                }

                // cancellation means => switch to state STOP
                if (_schedulerCancellation.IsCancellationRequested)
                {
                    _state = EState.STOP;
                }

                // Second switch: runs the action of the state just chosen; each action stores its
                // stage's StateStatus for the first switch of the next pass.
                switch (_state)
                {
                    case EState.START:
                        // should not reach this case.
                        log.SetWarning("Execute START action in real time AGPS worker. Should not happen normally.");
                        break;

                    case EState.DOWNLOAD_RTDATA:
                        if (RTOption.IsDownload(_config.Options))
                        {
                            // The reset runs only on first entry: while the download keeps
                            // returning WAITING the status is no longer UNKNOWN, so the password
                            // request flags and timestamp survive between polls.
                            if (downloadStatus == StateStatus.UNKNOWN)
                            {
                                FireUpdateEv("\r\nEnter state: Download real time data\r\n**************************");
                                _task_dl_passwordRequested = false;
                                _task_dl_passwordRequestTimestamp = -1;
                                _task_dl_passwordGenError = false;
                                _password = "";
                            }
                            // Each pass creates and awaits a new long-running task; Task_Download
                            // returns WAITING until the password arrives, so the loop keeps
                            // polling it.
                            task = new Task<StateStatus>(Task_Download, TaskCreationOptions.LongRunning);
                            task.Start();
                            downloadStatus = await task;
                        }
                        else
                        {
                            // With download turned off, the conversion reads whatever JSON file is
                            // already at _getJSONFilename().
                            downloadStatus = StateStatus.SUCCESS;
                        }
                        break;

                    case EState.CONVERT_RTDATA:
                        if (RTOption.IsConvert(_config.Options))
                        {
                            FireUpdateEv("\r\nEnter state: Convert RT JSON format -> NMEA\r\n**************************");
                            task = new Task<StateStatus>(Task_Convert, TaskCreationOptions.LongRunning);
                            task.Start();
                            convertStatus = await task;
                        }
                        else
                        {
                            convertStatus = StateStatus.SUCCESS;
                        }
                        break;

                    case EState.SEND_RTDATA:
                        if (RTOption.IsSend(_config.Options))
                        {
                            // First entry into the send state resets the sender fields and creates
                            // the mutex that the SUCCESS branch above disposes.
                            if (sendStatus == StateStatus.UNKNOWN)
                            {
                                FireUpdateEv("\r\nEnter state: Send real time data\r\n**************************");
                                _task_send_nmeaScriptRead = false;
                                _task_send_count = 0;
                                _task_send_error = false;
                                _task_send_lastSendTimestamp = -1;
                                _task_send_nmeaScript = null;
                                _task_send_nmeaScriptLineTries = 0;
                                _task_send_senderStatus = SenderStatus.IDLE;
                                _task_send_locker = new Mutex();
                            }

                            // With a cold or warm start chosen, that restart is sent and a fix-wait
                            // task started before the data is sent, so the time to first fix is
                            // measured from the restart and includes the assistance transfer.
                            if (RTOption.IsCold(_config.Options) || RTOption.IsWarm(_config.Options))
                            {
                                // When both cold and warm options are set, the cold restart is
                                // chosen.
                                string hotStartCmd = "";
                                if (RTOption.IsCold(_config.Options))
                                {
                                    hotStartCmd = "$PSTMCOLD,15";
                                }
                                else
                                {
                                    hotStartCmd = "$PSTMWARM";
                                }

                                FireUpdateEv("Restart done, wait for Fix ..... (Time out = 60 seconds)");
                                // The failure flag is cleared and a 60 000 ms limit is set on the
                                // device trigger before the wait task starts, so the wait begins
                                // from a clean state.
                                GSM.GetTrigger(_device).TestPlanFailure = false;
                                GSM.GetTrigger(_device).MsWaitFix = 60 * 1000;
                                // The fix wait runs in parallel with sending; Task_SendToDevice
                                // waits on TaskWaitForFix only when the same restart is set,
                                // keeping the two in step.
                                TaskWaitForFix = Task<TWaitFixRet>.Factory.StartNew(GSM.GetTrigger(_device).waitFixDevice, CancellationToken.None);

                                ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetProductInterface().SendCtrlCommand(hotStartCmd);
                            }

                            FireUpdateEv("Send data to device");

                            // Task_SendToDevice sends the whole queued script in one run and,
                            // after a restart, also waits for the fix task started above.
                            task = new Task<StateStatus>(Task_SendToDevice, TaskCreationOptions.LongRunning);
                            task.Start();
                            sendStatus = await task;
                        }
                        else
                        {
                            sendStatus = StateStatus.SUCCESS;
                        }
                        break;

                    case EState.FINISH:
                        FireUpdateEv("Real Time AGPS worker finish.");
                        break;

                    case EState.ERROR:
                        // The error returned by Peek stays in _errors and decides the next state;
                        // when none is recorded, an 'Unknown error' bound for STOP is built so the
                        // loop still ends.
                        Error lerror = null;
                        if (_errors != null && _errors.Count > 0)
                        {
                            lerror = _errors.Peek();
                        }
                        else
                        {
                            lerror = new Error()
                            {
                                state = State,
                                message = "Unknown error",
                                exception = null,
                                continueWithState = (int)EState.STOP
                            };
                        }
                        errorNextState = (EState)lerror.continueWithState;
                        FireErrorEv(lerror.exception, "Message: {0}, State: {1}.", lerror.message, ((EState)lerror.state).ToString());
                        break;

                    case EState.STOP:
                    default:
                        // STOP is reached both by a normal finish and by cancellation; only
                        // cancellation is reported here.
                        if (_schedulerCancellation.IsCancellationRequested)
                        {
                            FireUpdateEv("Cancel Real Time AGPS worker.");
                        }
                        break;
                }

                // The awaited task has already completed here; Wait and Dispose release it before
                // the next pass creates another.
                if (task != null)
                {
                    task.Wait();
                    task.Dispose();
                    task = null;
                }
            }
            while (_state != EState.STOP);

            // Success is reported only when no error was pushed during the run, including errors
            // after which the run continued to another state.
            FireFinishEv(_errors.Count == 0);
        }

        /// <summary>
        /// EState.DOWNLOAD_RTDATA state. Internet task state.
        /// </summary>
        /// 
        StateStatus Task_Download()
        {
            try
            {
                // The JSON file is deleted on every call, including each WAITING poll, so a failed
                // download does not leave earlier data for the conversion to read.
                string filename = _getJSONFilename();
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                // The password command is sent once per entry into the download state; Task_main
                // clears this flag only on first entry.
                if (!_task_dl_passwordRequested)
                {
                    FireUpdateEv("Request password for download.");
                    _requestPassword();
                    _task_dl_passwordRequested = true;
                    // Timestamp from DateTimeUtils.ToTimestamp relative to the epoch passed in the
                    // call; the difference is compared below against 60 for the one-minute wait.
                    _task_dl_passwordRequestTimestamp = Utils.DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0);
                }

                // _password is filled asynchronously by ReceivePasswordGen8 from the board's
                // reply; until then each call ends in a timeout error, a generation error flagged
                // by ReceivePasswordGenError, or WAITING.
                if (_password == "")
                {
                    // wait for the password for a minute.
                    if (_task_dl_passwordRequested && Utils.DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0) - _task_dl_passwordRequestTimestamp > 60)
                    {
                        PushError("Timeout while requesting password from board", null);
                        return StateStatus.ERROR;
                    }
                    if (_task_dl_passwordGenError)
                    {
                        PushError("Error while generating password on board.", null);
                        return StateStatus.ERROR;
                    }
                    return StateStatus.WAITING;
                }

                // _RTdataRequest pushes its own error, so none is added here.
                if (!_RTdataRequest())
                {
                    return StateStatus.ERROR;
                }
                FireUpdateEv("Real Time data successfully downloaded.");
            }
            catch (Exception e)
            {
                // Any exception, including from file deletion or the board command, ends the stage
                // with ERROR.
                PushError("Error while downloading real time", e);
                return StateStatus.ERROR;
            }
            return StateStatus.SUCCESS;
        }

        /// <summary>
        /// Native converter called by Task_Convert with the NMEA output path, the JSON input path,
        /// a constellation character and the useGSM flag; a negative return is treated as failure
        /// there.
        /// </summary>
        [DllImport("Ephemeris_tool_RT_dll.dll", CallingConvention = CallingConvention.Cdecl,
        EntryPoint = "?JSON_2_NMEA@@YAHPBD0DH@Z")]
        private static extern int JSON_2_NMEA(string filename, string rt_json_file_name, char mode, int useGSM);

        public const string LibraryFilename = "Ephemeris_tool_RT_dll.dll";
        public const string LibraryName = "Ephemeris tool real time converter";
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        private static extern uint GetLastError();

        /// <summary>
        /// Loads the converter library from the application base directory; a non-zero handle means
        /// it could be loaded, and the module then stays loaded in the process.
        /// </summary>
        public static bool CheckLibrary()
        {
            return LoadLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LibraryFilename)) != IntPtr.Zero;
        }

        public static uint GetLibraryError()
        {
            return GetLastError();
        }

        /// <summary>
        /// Joins the code from GetLastError with the system message for Marshal.GetLastWin32Error,
        /// replacing the %1 insert in that message with the library file name, as '#code -
        /// message'.
        /// </summary>
        public static string GetLibraryErrorString()
        {
            uint dllError = GetLibraryError();
            string errorMsg = new Win32Exception(Marshal.GetLastWin32Error()).Message;
            errorMsg = errorMsg.Replace("%1", LibraryFilename);
            return string.Format("#{0} - {1}", dllError, errorMsg);
        }

        /// <summary>
        /// Static logger shared by all instances, tagged with the assisted group and real-time IDs.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.ASSISTED, (int)ApplicationSystem.ID.REAL_TIME, Vortex.Collect);

        /// <summary>
        /// EState.CONVERT_RTDATA state. 
        /// convert downloaded real time data into NMEA file format
        /// The current file format to build command is the following:
        /// INITTIME
        /// EPHEMERIS
        /// ALMANAC
        /// COLD if required
        /// WARM if required
        /// </summary>
        StateStatus Task_Convert()
        {
            // Every failure below pushes an error and sets ERROR; the status returned is ERROR if
            // any step failed.
            StateStatus status = StateStatus.SUCCESS;
            try
            {
                // 'n' is the default flag, used when no configured constellation matches.
                char c_constellationFlag = 'n';
                int converresult = -1;
                string jsonFilename = _getJSONFilename();

                if (!File.Exists(jsonFilename))
                {
                    PushError("JSON real time data file not found in {0}", _config.EphemerisDirectory);
                    status = StateStatus.ERROR;
                }

                string outputNMEARTFile = _getNmeaFilename();

                // assume that at least one constellation is selected. 
                foreach (var item in _config.RTConstellations)
                {
                    // Only the first listed constellation picks the converter flag, since the loop
                    // breaks on the first match. Example: [GLONASS, GPS] gives 'g', although
                    // build_constellation_param also requests GPS data.
                    if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GPS)
                    {
                        c_constellationFlag = 'n'; FireUpdateEv("Constellation = GPS");
                        break;
                    }
                    else if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GLONASS)
                    {
                        c_constellationFlag = 'g';
                        FireUpdateEv("Constellation = GLONASS");
                        break;
                    }
                    else if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GALILEO)
                    {
                        c_constellationFlag = 'p';
                        FireUpdateEv("Constellation = GALILEO");
                        break;
                    }
                    else if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_BEIDOU)
                    {
                        c_constellationFlag = 'c';
                        FireUpdateEv("Constellation = BEIDOU");
                        break;
                    }
                }

                try
                {
                    // useGSM is passed as 0. The native call is wrapped on its own so an exception
                    // from it, such as the library failing to load, is reported as a convert
                    // error.
                    converresult = JSON_2_NMEA(outputNMEARTFile, jsonFilename, c_constellationFlag, 0);
                }
                catch (Exception e)
                {
                    PushError("Error during convert.", e);
                    status = StateStatus.ERROR;
                }



                // converresult stays -1 if the call threw, so that case also reports the library
                // error code -1.
                if (converresult < 0)
                {
                    PushError("{0} returned error code: {1}", LibraryName, converresult);
                    status = StateStatus.ERROR;
                }
                else
                {
                    FireUpdateEv("JSON file successfully converted into NMEA commands");
                }
            }
            catch (Exception e)
            {
                PushError("Error during convert.", e);
                status = StateStatus.ERROR;
            }

            return status;
        }

        /// <summary>
        /// Replies each command head waits for, passed as a set to SetupWaitForControl. For the
        /// first three, index 0 is the success reply and index 1 the error reply; for COLD and WARM
        /// the list holds output lines expected after a restart.
        /// </summary>
        private Dictionary<string, List<string>> DCmdAnswer = new Dictionary<string, List<string>> { { "$PSTMINITTIME", new List<string>() { "$PSTMINITTIMEOK", "$PSTMINITTIMEERROR" } },
            {"$PSTMEPHEM", new List<string>() { "$PSTMEPHEMOK", "$PSTMEPHEMERROR" } },
            {"$PSTMALMANAC", new List<string>() { "$PSTMALMANACOK", "$PSTMALMANACERROR" } },
            {"$PSTMCOLD", new List<string>() { "$GPTXT","NO_ERROR","$PSTMVER","$GPGGA" } },
            {"$PSTMWARM", new List<string>() { "$GPTXT","NO_ERROR","$PSTMVER","$GPGGA" } }};

        /// <summary>
        /// Sends Command through the device trigger and waits up to time_out for one of its listed
        /// replies, retrying while the trigger reports failure and repeat is true, up to MAX_RETRY
        /// attempts. The head looked up is the text before the first comma, so '$PSTMEPHEM,1,...'
        /// uses '$PSTMEPHEM'; a head not in DCmdAnswer returns false without anything being sent.
        /// </summary>
        private bool WaitForCommand(string Command, int time_out, bool repeat = true)
        {
            string cmd = Command.Split(',')[0];
            if (DCmdAnswer.ContainsKey(cmd))
            {

                int count = 0;
                do
                {
                    // Cleared before each attempt so the result reflects only this attempt.
                    GSM.GetTrigger(_device).TestPlanFailure = false;
                    GSM.GetTrigger(_device).SetupWaitForControl(DCmdAnswer[cmd], time_out);
                    // The wait task starts before the command is sent so a fast reply is not
                    // missed; WaitAll then blocks this thread until the wait ends.
                    Task<TWaitForControl> waitForCtrlTask = Task<TWaitForControl>.Factory.StartNew(GSM.GetTrigger(_device).waitForControl, CancellationToken.None);
                    GSM.GetTrigger(_device).SendPortCtrl(Command);
                    Task.WaitAll(waitForCtrlTask);
                    count++;
                    // Index 1 of each reply list is treated as the error reply; catching it is
                    // turned into a failure so the loop retries after RetryDelay seconds. For COLD
                    // and WARM, index 1 is "NO_ERROR", a success reply, so that rule skips them.
                    if (!GSM.GetTrigger(_device).TestPlanFailure && DCmdAnswer[cmd][1] != "NO_ERROR" && GSM.GetTrigger(_device).CommandCatched == DCmdAnswer[cmd][1])
                    {
                        FireUpdateEv("Received error command", DCmdAnswer[cmd][1]);
                        GSM.GetTrigger(_device).TestPlanFailure = true;
                        // Pauses RetryDelay seconds before the next attempt; example: a RetryDelay
                        // of 1.5 sleeps 1500 ms.
                        Thread.Sleep((int)(_config.RetryDelay * 1000));
                    }
                }
                while (GSM.GetTrigger(_device).TestPlanFailure && repeat && count < MAX_RETRY);
                // TestPlanFailure still set after the last attempt, from a timeout or the error
                // reply, means failure.
                return !GSM.GetTrigger(_device).TestPlanFailure;
            }
            return false;

        }
        /// <summary>
        /// Attempts per command including the first, so a command is sent at most 3 times.
        /// </summary>
        private const int MAX_RETRY = 3;

        /// <summary>
        /// Device name used to reach the trigger and the rover interface through GSM.
        /// </summary>
        private string _device;

        /// <summary>
        /// EState.SEND_RTDATA state. 
        /// </summary>
        StateStatus Task_SendToDevice()
        {
            try
            {
                // The script is read once per entry into the send state; Task_main clears the read
                // flag only on first entry.
                if (!_task_send_nmeaScriptRead)
                {
                    if (!_readNmeaFile())
                    {
                        return StateStatus.ERROR;
                    }
                }

                // Dequeue on an empty script throws InvalidOperationException, which the catch
                // below turns into ERROR.
                string command = _task_send_nmeaScript.Dequeue();

                if (!WaitForCommand(command, 2000, true))
                {
                    return StateStatus.ERROR;
                }

                // Commands go out strictly in file order, each waiting for its reply before the
                // next; the first failure stops the run with the rest still queued.
                while (_task_send_nmeaScript.Count > 0)
                {
                    command = _task_send_nmeaScript.Dequeue();

                    if (!WaitForCommand(command, 2000, true))
                    {
                        return StateStatus.ERROR;
                    }
                }

                // A missing fix only logs a message; the stage still reports SUCCESS.
                if (RTOption.IsCold(_config.Options) || RTOption.IsWarm(_config.Options))
                {
                    Task.WaitAll(TaskWaitForFix);
                    if (TaskWaitForFix.Result.Failure)
                    {
                        FireUpdateEv("No fix detected, verify reception condition");
                    }
                    else
                    {
                        FireUpdateEv("First fix after {0} milliseconds", TaskWaitForFix.Result.nMsWaitFix.ToString());
                    }
                }
                return StateStatus.SUCCESS;
            }
            catch (Exception e)
            {
                PushError("Error while sending real time data to device.", e);
                return StateStatus.ERROR;
            }
        }

        /// <summary>
        /// Reports success and does nothing else.
        /// </summary>
        StateStatus Task_RestartAGNSS()
        {
            return StateStatus.SUCCESS;
        }
        /// <summary>
        /// Read NMEA real time file and parse each line into a queue.
        /// </summary>
        /// <returns></returns>
        private bool _readNmeaFile()
        {
            string inputFile = _getNmeaFilename();
            if (!File.Exists(inputFile))
            {
                PushError("NMEA command file not found: {0}", inputFile);
                return false;
            }
            FireUpdateEv("Parse NMEA script file: {0}", inputFile);
            // The queue is reused across runs and cleared first, so only this file's commands are
            // sent.
            if (_task_send_nmeaScript == null)
            {
                _task_send_nmeaScript = new Queue<string>(100);
            }
            else
            {
                _task_send_nmeaScript.Clear();
            }

            using (TextReader input = IOService.OpenReadOnlyText(inputFile, false))
            {
                try
                {
                    string line = "";
                    while ((line = input.ReadLine()) != null)
                    {
                        // Only lines starting with '$' are kept; each is rebuilt as
                        // '$body*checksum\r\n' with the checksum recomputed by TDecodeNmea.calcCrc
                        // over the body. Example: '$PSTMEPHEM,1,2*AB' loses '*AB' and '$', giving
                        // body 'PSTMEPHEM,1,2', which is queued with a fresh checksum.
                        if (line.StartsWith("$"))
                        {
                            if (line.Contains("*"))
                            {
                                int i = line.IndexOf("*");
                                // Remove(i, 3) needs two checksum characters after '*'; with fewer
                                // it throws and the catch below records the error.
                                line = line.Remove(i, 3);// remove '*' and crc.
                                // Quotes and line ends are trimmed so they don't enter the
                                // checksum.
                                line = line.TrimEnd(new char[] { '"', '\r', '\n' });
                                line = line.Remove(0, 1);

                                line = string.Format("${0}*{1}\r\n", line, TDecodeNmea.calcCrc(line));
                            }
                            else
                            {
                                line = line.Remove(0, 1);
                                line = line.TrimEnd(new char[] { '"', '\r', '\n' });

                                line = string.Format("${0}*{1}\r\n", line, TDecodeNmea.calcCrc(line));
                            }

                            _task_send_nmeaScript.Enqueue(line);
                        }
                    }
                }
                catch (Exception se)
                {
                    // A read error is pushed, and commands queued before it stay in the queue.
                    PushError("Error", se);
                }
            }
            _task_send_nmeaScriptRead = true;
            FireUpdateEv("File successfully parsed");
            return true;
        }

        /// <summary>
        /// For a '$' sentence whose last field before '*' is longer than two characters, replaces
        /// that field with 00 and rebuilds the checksum and line end; other strings are returned as
        /// they are. Example: '$A,B,123*XY' has its last comma at 4 and '*' at 8, 8 - 4 = 4 &gt; 3,
        /// so it is cut to 'A,B,' and returned as '$A,B,00*' plus a checksum and CRLF.
        /// </summary>
        private string _CancelSeedString(string s)
        {
            if (s.StartsWith("$"))
            {
                int crcIndex = s.LastIndexOf(",");
                int i = s.IndexOf("*");

                if (i - crcIndex > 3) // 3 means the length of the crc starting from '*'
                {
                    s = s.Remove(i, 3);// remove '*' and crc.
                    s = s.TrimEnd(new char[] { '"', '\r', '\n' });
                    s = s.Remove(0, 1);

                    int tseedLastComa = s.LastIndexOf(",");
                    // Keeps everything up to and including the last comma, dropping the last
                    // field.
                    s = s.Remove(tseedLastComa + 1, s.Length - 1 - tseedLastComa); // added trailing ',' 

                    StringBuilder bld = new StringBuilder(s);
                    bld.Insert(0, "$").Append("00*").Append(TDecodeNmea.calcCrc(s)).Append("\r\n");
                    return bld.ToString();
                }
                else
                {
                    return s;
                }
            }
            else
            {
                return s;
            }
        }

        /// <summary>
        /// Path of the downloaded JSON real time data file.
        /// </summary>
        private string _getJSONFilename()
        {
            // Fixed name under the configured directory: Task_Download deletes it and the download
            // writes it, then Task_Convert reads it.
            return string.Format("{0}\\rt_data.json", _config.EphemerisDirectory);
        }

        /// <summary>
        /// Path of the converted NMEA command file.
        /// </summary>
        private string _getNmeaFilename()
        {
            // Example: directory D:\eph with [GPS, GAL] gives D:\eph\NMEA_RT__GPS_GAL.nmea, the
            // double underscore coming from the flag string's leading '_'.
            return string.Format("{0}\\NMEA_RT_{1}.nmea", _config.EphemerisDirectory, _getConstellationFlagString(_config.RTConstellations));
        }

        /// <summary>
        /// Builds '&lt;flags&gt;_&lt;date&gt;': flags from _getConstellationFlagString, or DEFAULT
        /// when that is empty, and date from seedDate, or the current timestamp when seedDate is 0.
        /// Example: [GLONASS] with 1234 gives '_GLO_1234'.
        /// </summary>
        private string _getJSONFilenameSuffix(List<RealTimeAGNSSPanel.E_RT_CONSTELLATIONS> constellationFlag, long seedDate)
        {
            string flags = "";
            string date = "";
            if (constellationFlag == null || constellationFlag.Count == 0)
            {
                flags = "DEFAULT";
            }
            flags = _getConstellationFlagString(constellationFlag);
            flags = flags == "" ? "DEFAULT" : flags;

            if (seedDate == 0)
            {
                date = Utils.DateTimeUtils.ToTimestamp(DateTime.Now, 1970, 1, 1, 0, 0, 0).ToString();
            }
            else
            {
                date = seedDate.ToString();
            }
            return string.Format("{0}_{1}", flags, date);
        }

        /// <summary>
        /// Appends one tag per list entry in list order, so duplicates repeat; null or empty input
        /// gives an empty string.
        /// </summary>
        private string _getConstellationFlagString(List<RealTimeAGNSSPanel.E_RT_CONSTELLATIONS> constellations)
        {
            if (constellations == null || constellations.Count == 0)
            {
                return "";
            }

            StringBuilder bld = new StringBuilder();
            foreach (var item in constellations)
            {
                if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GPS)
                {
                    bld.Append("_GPS");
                }
                if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GLONASS)
                {
                    bld.Append("_GLO");
                }
                if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GALILEO)
                {
                    bld.Append("_GAL");
                }
                if (item == RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_BEIDOU)
                {
                    bld.Append("_BEI");
                }
            }
            return bld.ToString();
        }
        #endregion

        #region RXN Request data methods

        /// <summary>
        /// Endpoint parts that _buildDownloadURI combines into an HTTPS URI.
        /// </summary>
        private const string RXN_RT_SERVER_URL = "api.location.io";
        private const int RXN_RT_SERVER_PORT = 443;
        private const string RXN_RT_SERVER_REQUEST = "/rxn-api/locationApi";
        private const string RXN_VENDOR_ID = "YOUR_RXN_VENDOR_ID";
        private const string RXN_MODEL_ID = "rxnrequest";
        private const string RXN_DEVICE_ID = "teseo3";
        private const string USER_AGENT = "RXN_API_Client";

        /// <summary>
        /// Filled by ReceivePasswordGen8; empty means not yet received, which Task_Download polls
        /// for.
        /// </summary>
        private string _password = "";
        private string _productID = "";
        private string AUTHORIZATION_HEADER = "Authorization: RXN-SP cId=";
        private string CONTENT_TYPE_HEADER = "Content-Type: application/json";

        /// <summary>
        /// Pieces of the JSON request body joined by build_constellation_param; the entries of
        /// rt_req_msg_values are the message lists for GPS, GLONASS, Galileo and BeiDou, in that
        /// index order.
        /// </summary>
        public static string rt_req_msg_body_start = "[ { \"rtAssistance\": {\"format\": \"byte\", \"msgs\": [ ";
        public static string rt_req_msg_body_end = "] } } ]";
        public static string rt_req_msg_separator = ", ";

        public static string[] rt_req_msg_values = new string[] {
            "\"GPS:1NAC\", \"GPS:1ALM\"" ,
            "\"GLO:2NAC\", \"GLO:2NKC\", \"GLO:2ALM\"" ,
            "\"GAL:2NAC\", \"GAL:2ALM\"",
            "\"BDS:2NAC\", \"BDS:2ALM\"" };


        /// <summary>
        /// Only scheme, host, port and path are set; no query is added.
        /// </summary>
        string _buildDownloadURI()
        {
            UriBuilder uriBuilder = new UriBuilder();
            uriBuilder.Scheme = Uri.UriSchemeHttps;
            uriBuilder.Host = RXN_RT_SERVER_URL;
            uriBuilder.Port = RXN_RT_SERVER_PORT;
            uriBuilder.Path = RXN_RT_SERVER_REQUEST;

            TSConsole.WriteLine("URI: {0}", uriBuilder.ToString());

            return uriBuilder.ToString();
        }

        /// <summary>
        /// Downloads the real time data for the selected constellations into the JSON file.
        /// </summary>
        private bool _RTdataRequest()
        {
            string URI = _buildDownloadURI();

            string outputFile = _getJSONFilename();

            // The authorization header embeds _password and _productID, so this must run after the
            // board's password reply, which Task_Download ensures by calling it only once
            // _password is set.
            List<string> extraHeaders = new List<string>
            { build_authorization_request(),
                CONTENT_TYPE_HEADER
            };
            Progress<string> progress = new Progress<string>(txt => FireUpdateEv(txt));
            // TLS 1.2 is OR-ed into the process-wide ServicePointManager setting, which also
            // applies to other requests made through it in the process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            TWebReq twr = new TWebReq(_schedulerCancellation, progress);

            FireUpdateEv("Server request in progress .....");

            Task<int> download = twr.StartTaskUploadFileAsync(URI, build_constellation_param(), outputFile, extraHeaders, USER_AGENT);

            try
            {
                // Result blocks until the task ends; -1 is the failure value, and a faulted task
                // surfaces as AggregateException.
                if (download.Result == -1)
                {
                    PushError("Error while downloading the RT data");
                    return false;
                }
            }
            catch (AggregateException aex)
            {
                PushError("Error while downloading the RT data.", aex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the request body with message lists in the fixed order GPS, GLONASS, BeiDou,
        /// Galileo, whatever the configured order, with the separator only between entries.
        /// Example: GPS and Galileo give the start text, the GPS list, ', ', the Galileo list, then
        /// the end text; with no constellation nothing sits between start and end.
        /// </summary>
        public string build_constellation_param()
        {
            StringBuilder bld = new StringBuilder();

            bool needComa = false;

            bld.Append(rt_req_msg_body_start);
            if (_config.RTConstellations.Contains(RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GPS))
            {
                bld.Append(rt_req_msg_values[0]);
                needComa = true;
            }

            if (_config.RTConstellations.Contains(RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GLONASS))
            {
                if (needComa)
                {
                    bld.Append(rt_req_msg_separator);
                }
                else
                {
                    needComa = true;
                }

                bld.Append(rt_req_msg_values[1]);
            }

            if (_config.RTConstellations.Contains(RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_BEIDOU))
            {
                if (needComa)
                {
                    bld.Append(rt_req_msg_separator);
                }
                else
                {
                    needComa = true;
                }

                bld.Append(rt_req_msg_values[3]);
            }

            if (_config.RTConstellations.Contains(RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GALILEO))
            {
                if (needComa)
                {
                    bld.Append(rt_req_msg_separator);
                }
                bld.Append(rt_req_msg_values[2]);
            }

            bld.Append(rt_req_msg_body_end);

            TSConsole.WriteLine("RTAGPS JSON format payload: {0}", bld.ToString());

            return bld.ToString();
        }

        /// <summary>
        /// Result: the header prefix followed by the vendor ID, then 'dId=' product, 'mId=' model
        /// and 'pw=' password, joined by commas; the console line prints none of these values.
        /// </summary>
        public string build_authorization_request()
        {
            StringBuilder bld = new StringBuilder();
            bld.Append(AUTHORIZATION_HEADER)
                .Append(RXN_VENDOR_ID).Append(",")
                .Append("dId=").Append(_productID).Append(",")
                .Append("mId=").Append(RXN_MODEL_ID).Append(",")
                .Append("pw=").Append(_password);

            TSConsole.WriteLine("RTAGPS authorization request");

            return bld.ToString();
        }

        /// <summary>
        /// Build and send password generation command.
        /// </summary>
        void _requestPassword()
        {
            // The configured ephemeris time is converted to a GPS timestamp and sent with the
            // vendor and model IDs. The checksum covers the text after '$', then '*checksum\r\n'
            // is appended. DataEvent is registered before sending so the board's reply is not
            // missed.
            long timestamp_start = DateTimeUtils.ToGPSTimestamp(_config.EphemerisTime);
            string passwordGenCmd = string.Format("$PSTMSTAGPS8PASSGEN,{0},{1},{2}", timestamp_start, RXN_VENDOR_ID, RXN_MODEL_ID);
            passwordGenCmd = string.Format("{0}*{1}\r\n", passwordGenCmd, TDecodeNmea.calcCrc(passwordGenCmd.Substring(1)));
            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).RegisterServiceDataEvent(DataEvent);
            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetProductInterface().SendCtrlCommand(passwordGenCmd);
        }

        /// <summary>
        /// Queue password request data.
        /// </summary>
        void DataEvent(Object sender, GNSSStationDataEvent evt)
        {
            // Only HANDSHAKE events are handled; the password reply is read from the product
            // metadata, and null means it has not arrived yet.
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
            {
                CYRIVEL_RcvPasswordGen8EventArgs ev = (CYRIVEL_RcvPasswordGen8EventArgs)((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetMetaData().GetProduct().GetData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGSV8);
                if (ev != null)
                {
                    if (!ev.success)
                    {
                        ReceivePasswordGenError(this, ev);
                    }
                    else
                    {
                        ReceivePasswordGen8(this, ev);
                    }
                }
            }
        }

        /// <summary>
        /// Handle password request data.
        /// </summary>
        void ReceivePasswordGen8(object sender, CYRIVEL_RcvPasswordGen8EventArgs e)
        {
            // Setting _password lets the next Task_Download poll go on to the download; the
            // handler is then unregistered so later handshakes are ignored.
            _password = e.password;
            _productID = e.productID;
            FireUpdateEv("Password for RT GPS assistance received.");
            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(DataEvent);
        }

        /// <summary>
        /// Handle password generation error on Board.
        /// </summary>
        void ReceivePasswordGenError(object sender, EventArgs e)
        {
            // Task_Download sees this flag on its next poll and fails the stage; the handler is
            // registered again here.
            _task_dl_passwordGenError = true;
            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).RegisterServiceDataEvent(DataEvent);
        }
        #endregion


        #region Attributes/Properties
        /// <summary>
        /// Same guard as the Config setter.
        /// </summary>
        public void SetConfiguration(RealTimeConfig config)
        {
            if (IsRunning)
            {
                throw new InvalidOperationException("Worker is running, can't update the configuration while running.");
            }

            _config = config;
        }

        public void SetDevice(string device)
        {
            if (IsRunning)
            {
                throw new InvalidOperationException("Worker is running, can't update the device while running.");
            }

            _device = device;
        }

        /// <summary>
        /// A worker built with the parameterless constructor needs SetConfiguration before Start,
        /// or this throws.
        /// </summary>
        public override void Start(CancellationTokenSource cts = null)
        {
            if (_config == null)
            {
                throw new ArgumentNullException("_config", "Configuration is not set.");
            }
            base.Start(cts);
        }
        #endregion

        public RealTime(RealTimeConfig config, string device)
            : base("Real Time")
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            _config = config;
            _device = device;
        }

        /// <summary>
        /// Leaves config and device unset; Start throws until SetConfiguration has been called.
        /// </summary>
        public RealTime()
            : base("Real Time")
        {
            _config = null;
            _device = null;
        }
        /// <summary>
        /// Fix-wait task started by Task_main on a cold or warm restart and awaited by
        /// Task_SendToDevice.
        /// </summary>
        private Task<TWaitFixRet> TaskWaitForFix;
        private RealTimeConfig _config;

        #region Parameters for the download

        /// <summary>
        /// Set once the password command is sent; with the timestamp it drives the one-minute
        /// timeout in Task_Download.
        /// </summary>
        private bool _task_dl_passwordRequested;
        private bool _task_dl_passwordGenError;
        /// <summary>
        /// -1 until a password request is sent.
        /// </summary>
        private long _task_dl_passwordRequestTimestamp = -1;
        #endregion

        #region Parameters for the sending

        /// <summary>
        /// Commands from the NMEA file, each already checksummed and ending in CRLF, taken from the
        /// front by Task_SendToDevice.
        /// </summary>
        private Queue<string> _task_send_nmeaScript;
        private int _task_send_nmeaScriptLineTries;
        private bool _task_send_error;
        /// <summary>
        /// Set after the script is read; Task_main clears it on first entry into the send state.
        /// </summary>
        private bool _task_send_nmeaScriptRead;
        private long _task_send_lastSendTimestamp;
        private SenderStatus _task_send_senderStatus = SenderStatus.IDLE;
        /// <summary>
        /// Created on first entry into the send state and disposed when sending succeeds.
        /// </summary>
        private Mutex _task_send_locker;

        /// <summary>
        /// sent line under the form "cmd,line,totalLines*".
        /// </summary>
        private int _task_send_count;

        #endregion

        #endregion
    }
}
