/*
 * Probes the machine's serial ports to find connected receivers and sort them into control ports
 * and debug ports. Ports that open without an access error become "free" candidates.
 * StartPortDetection then starts one ReadDataHandler task per free candidate at the current baud
 * rate. Each handler opens its port and collects incoming bytes. It classifies the stream as RTCM,
 * NMEA or debug traffic and, for control ports, sends a version query and parses the reply.
 * Results move ports from the free list into CtrlList or DbgList. With auto-baud enabled, the
 * remaining free ports are probed again at the next rate until SelectBaudRate runs out of rates.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Text.RegularExpressions;
using System.Threading;
using Tools;
using System.Windows.Forms;
using System.Globalization;
using GNSSStationCore;

namespace AlraLio
{
    internal class TSerialPortManagement : IDisposable
    {
        #region Attributes
        /// <summary>
        /// Shared by every instance and by the nested handler, so all detection errors and info
        /// messages go to the same log channel.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.SERIAL_PORT, Vortex.Collect);
        private static string[] arrayPreferredBaudRate = new string[] { "115200", "9600", "460800" };
        /// <summary>
        /// Starting rate only; SelectBaudRate overwrites it on its first call with the user default
        /// again, then with the fallback rates.
        /// </summary>
        private string current_baudrate = Tools.AppSettings.Settings.User.DefaultBaudRate;
        /// <summary>
        /// Position in the rate sequence used by SelectBaudRate. It is never reset in this class,
        /// so a second StartPortDetection call on the same instance continues from where the first
        /// stopped.
        /// </summary>
        private int current_baudrate_idx = 0;
        /// <summary>
        /// Candidate ports still waiting to be identified. Ports are removed when they are
        /// classified or when they sent no data, so later baud-rate passes only probe what is left.
        /// </summary>
        private List<TPortDiscovery> _FreePorts;
        /// <summary>
        /// CtrlList and DbgList are null until StartPortDetection runs, which recreates both on
        /// every call.
        /// </summary>
        private List<TPortDiscovery> CtrlList;
        private List<TPortDiscovery> DbgList;
        private List<TPortDiscovery> _AllPorts;
        private List<TPortDiscovery> _UnknowTypeList;
        private bool _AutoBaudDetection;
        private List<String> ListBaudRate = new List<String>(arrayPreferredBaudRate);
        private ReadDataHandler ReadObj;

        private string[] _portNameCollection;
        #endregion

        #region constructor
        /// <summary>
        /// With the default argument, the free-port scan runs on the calling thread before the
        /// constructor returns. Passing true skips the open test and treats every listed port name
        /// as free.
        /// </summary>
        public TSerialPortManagement(bool doNotSearchFreePortsNow = false)
        {
            _FreePorts = new List<TPortDiscovery>();
            // Snapshot of the port names at construction time; ports plugged in later are not seen
            // unless PortNameCollection is reassigned.
            PortNameCollection = SerialPort.GetPortNames();
            // Both events start with a do-nothing handler, so SearchFreePorts can raise them
            // without a null check even when no subscriber is attached.
            SearchFreePortsTick = (currentPort) => { return; }; //init delegate
            SearchFreePortsEnd = () => { return; }; //init delegate

            if (!doNotSearchFreePortsNow)
            {
                // RunSynchronously executes the lambda on the current thread. The following Wait
                // rethrows any exception from SearchFreePorts wrapped in an AggregateException,
                // which is logged per inner exception instead of escaping the constructor.
                var taskFreePort = new Task(() =>
                {
                    this.SearchFreePorts();
                });
                taskFreePort.RunSynchronously();
                try
                {
                    taskFreePort.Wait();
                }
                catch (AggregateException ae)
                {
                    foreach (var ex in ae.InnerExceptions)
                    {
                        log.SetError("Caught exception: ", ex);
                    }
                }
                finally
                {
                    taskFreePort.Dispose();
                }
            }
            else
            {
                // No probing here: every name becomes a TPortDiscovery, including ports another
                // process currently holds.
                foreach (string portName in PortNameCollection)
                {
                    _FreePorts.Add(new TPortDiscovery(portName));
                } 
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Raised once at the end of StartPortDetection, on the thread that called it, whether or
        /// not any port was identified.
        /// </summary>
        public event portDetectionCompleted portDetectionCompletedEvt;
        
        public bool EnableAutoBaudDetection
        {
            get
            {
                return _AutoBaudDetection;
            }
            set
            {
                _AutoBaudDetection = value;
            }
        }

        /// <summary>
        /// Null until StartPortDetection has run at least once.
        /// </summary>
        public List<TPortDiscovery> GetCtrlPorts
        {
            get
            {
                return CtrlList;
            }
        }

        public List<TPortDiscovery> GetDbgPorts
        {
            get
            {
                return DbgList;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see ports disappear as detection
        /// classifies them.
        /// </summary>
        public List<TPortDiscovery> GetFreePorts
        {
            get
            {
                return _FreePorts;
            }
        }
        /// <summary>
        /// Unlike the other getters this builds a new list from the name array, so changing it does
        /// not affect the stored names.
        /// </summary>
        public List<string> GetAllPorts
        {
            get
            {
                return _portNameCollection.ToList();
            }
        }
        /// <summary>
        /// Sum of both result lists. Reading it before StartPortDetection throws, because the lists
        /// are still null.
        /// </summary>
        public int NbPortsFound
        {
            get
            {
                return CtrlList.Count + DbgList.Count;
            }
        }
        public string[] PortNameCollection
        {
            get
            {
                return _portNameCollection;
            }
            set
            {
                _portNameCollection = value;
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Runs the detection passes synchronously and blocks the caller until every handler task
        /// of every pass has produced a result.
        /// </summary>
        public void StartPortDetection()
        {
            CtrlList = new List<TPortDiscovery>();
            DbgList = new List<TPortDiscovery>();

            // Set only when SelectBaudRate returns an empty rate, which ends the do-while loop
            // even with auto-baud enabled.
            bool FoundAllBaudRateDone = false;
            _UnknowTypeList = new List<TPortDiscovery>();

            // With no free ports, no pass runs and only the completion event fires.
            if (_FreePorts.Count != 0)
            {
                // Each iteration is one pass at one baud rate. Without EnableAutoBaudDetection the
                // loop body runs exactly once, using the user's default rate.
                do
                {
                    if (SelectBaudRate() != "" && _FreePorts.Count > 0)
                    {
                        // One task slot per port still free at the start of this pass; the array
                        // length is fixed here even though _FreePorts shrinks while results are
                        // processed below.
                        Task<ReadDataHandler.ResultDeviceInfo>[] FreePorts_tasks = new Task<ReadDataHandler.ResultDeviceInfo>[_FreePorts.Count];

                        // Create and start a task for each port found
                        // Fill array of tasktype with the tasks to wait
                        for (int i = 0; i < _FreePorts.Count; i++)
                        {
                            // A new handler per port, because each handler holds its own state
                            // machine and buffer. ReadObj keeps only the handler created last,
                            // which is the one this class's Dispose releases.
                            ReadObj = new ReadDataHandler();

                            ReadObj.PortToListen = _FreePorts[i];
                            ReadObj.PortToListen.StrBaudRate = current_baudrate;
                            // Longer listening windows for slower rates; see AdjustSleepTime for
                            // the table.
                            ReadObj.sleep_time = AdjustSleepTime(current_baudrate);

                            // Starts ReadDataPortSequencer on the thread pool; its returned
                            // ResultDeviceInfo becomes the task result.
                            FreePorts_tasks[i] = Task<ReadDataHandler.ResultDeviceInfo>.Factory.StartNew(ReadObj.ReadDataPortSequencer);
                        }

                        try
                        {
                            // Waits up to 6000 ms for all handlers. Reading Result in the loop
                            // below still blocks on any task that has not finished by then.
                            Task.WaitAll(FreePorts_tasks, 6000);

                            foreach (var tasktype in FreePorts_tasks)
                            {
                                // A port with a recognised protocol has its live SerialPort
                                // settings copied into the descriptor. Later users of the
                                // descriptor then reopen it with the parameters that worked.
                                if (tasktype.Result.bProtocol_found == true)
                                {
                                    tasktype.Result.PortListened.Handshake = tasktype.Result.PortListened.SerialPortInstance.Handshake;
                                    tasktype.Result.PortListened.StopBits = tasktype.Result.PortListened.SerialPortInstance.StopBits;
                                    tasktype.Result.PortListened.DataBits = tasktype.Result.PortListened.SerialPortInstance.DataBits;
                                    tasktype.Result.PortListened.Parity = tasktype.Result.PortListened.SerialPortInstance.Parity;
                                    tasktype.Result.PortListened.StrNameCom = tasktype.Result.PortListened.SerialPortInstance.PortName;
                                    tasktype.Result.PortListened.StrBaudRate = tasktype.Result.PortListened.SerialPortInstance.BaudRate.ToString();
                                    tasktype.Result.PortListened.bDTR = tasktype.Result.PortListened.SerialPortInstance.DtrEnable;

                                    //if port SR200_UART port
                                    if (tasktype.Result.bVersion_found == true)
                                    {
                                        // A full version reply marks the port as a control port.
                                        CtrlList.Add(tasktype.Result.PortListened);
                                    }
                                    else
                                    {
                                        //if port find protocol but not find version
                                        if (tasktype.Result.PortListened.ProtocolsUsed.Count() > 0)
                                        {
                                            // RTCM or NMEA was seen even without a version reply,
                                            // so the port is still treated as control. Debug ports
                                            // never get a protocol added, so they fall to DbgList.
                                            CtrlList.Add(tasktype.Result.PortListened);
                                        }
                                        else //if debug port
                                            DbgList.Add(tasktype.Result.PortListened);
                                    }
                                    // Identified ports leave the free list so the next baud-rate
                                    // pass does not probe them again.
                                    _FreePorts.Remove(tasktype.Result.PortListened);
                                }
                                else
                                    if (tasktype.Result.bNoDataReceived == true)
                                    {
                                        // A silent port is dropped from further passes. A port
                                        // that sent data but matched no pattern stays free and is
                                        // retried at the next rate.
                                        Log.log.LogInfo("Remove port {0} from the list", tasktype.Result.PortListened.StrNameCom);
                                        _FreePorts.Remove(tasktype.Result.PortListened);                                        
                                    }
                            }
                        }
                        catch (AggregateException ae)
                        {
                            // Exceptions from the tasks are logged, and the pass loop continues
                            // with the next rate if auto-baud is on.
                            foreach (var ex in ae.InnerExceptions)
                            {
                                log.SetError("Caught exception: ", ex);
                            }
                        }
                    }
                    else
                        FoundAllBaudRateDone = true;

                } while (_AutoBaudDetection && !FoundAllBaudRateDone);
            }

            if (portDetectionCompletedEvt != null)
            {
                portDetectionCompletedEvt();
            }
        }

        /// <summary>
        /// Runs the same scan as the constructor, but on a thread-pool task. It appends to the
        /// existing free list without clearing it, so callers should await the returned task before
        /// reading GetFreePorts.
        /// </summary>
        public Task StartAsynchronousSearchFreePort()
        {
            Task taskFreePort = Task.Factory.StartNew(() => {
                this.SearchFreePorts();
            });
            return taskFreePort;
        }
        #endregion
        #region priv methods
        /// <summary>
        /// Advances through a fixed rate sequence and returns the rate to try next, or an empty
        /// string once the sequence is exhausted.
        /// </summary>
        private string SelectBaudRate()
        {
            switch (current_baudrate_idx)
            {
                // First pass: the user's configured default rate.
                case 0: current_baudrate = Tools.AppSettings.Settings.User.DefaultBaudRate;
                    current_baudrate_idx++;
                    break;
                // Second pass picks whichever of 115200 and 9600 the default was not. With a
                // default of "115200" this yields "9600"; with any other default, including
                // "9600", it yields "115200".
                case 1:
                    if (current_baudrate.Equals("115200"))
                        current_baudrate = "9600";
                    else
                        current_baudrate = "115200";
                    current_baudrate_idx++;
                    break;
                // Third pass is always 460800, even if that was already the default.
                case 2: current_baudrate = "460800";
                    current_baudrate_idx++;
                    break;
                // Index stays past 2, so every further call also returns an empty string.
                default: current_baudrate = "";
                    break;
            }
            Log.log.LogInfo("##### Current baud rate: {0} #####", current_baudrate.ToString());
            return current_baudrate;
        }

        /// <summary>
        /// Tick fires once per examined port name, with that name, on the thread running
        /// SearchFreePorts. End fires once after the last name.
        /// </summary>
        public event SearchFreePortsTickDelegate SearchFreePortsTick;
        public event SearchFreePortsEndDelegate SearchFreePortsEnd;
        public delegate void SearchFreePortsTickDelegate(string currentPort);
        public delegate void SearchFreePortsEndDelegate();
        public delegate void portDetectionCompleted();

        /// <summary>
        /// Tries to open each port name. A port counts as busy only when opening throws
        /// UnauthorizedAccessException; an IOException still leaves the port classed as free.
        /// </summary>
        private void SearchFreePorts()
        {
            bool inUse = false;

            foreach (string portName in PortNameCollection)
            {
                inUse = false;

                // The using block disposes the test SerialPort before the port name is recorded,
                // so the handler can open it again later.
                using (var port = new SerialPort(portName))
                {
                    try
                    {
                        port.Open();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Access denied is the only failure treated as "held by another process".
                        inUse = true;
                    }
                    catch (System.IO.IOException)
                    {
                    }

                    // Close is attempted only for ports not flagged busy. Close failures are
                    // ignored because the port is disposed right after anyway.
                    if (!inUse)
                    {
                        try
                        {
                            if (port.IsOpen)
                                port.Close();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        catch (System.IO.IOException)
                        {
                        }
                    }
                }

                // Free ports are stored as new descriptors; busy ones are skipped entirely.
                if (!inUse)
                    _FreePorts.Add(new TPortDiscovery(portName));

                // Raised for busy and free ports alike, so subscribers can show progress over the
                // full name list.
                SearchFreePortsTick(portName);

            } //loop through all serial ports  
            SearchFreePortsEnd();
        }

        /// <summary>
        /// Maps a baud rate to the milliseconds ReadDataHandler sleeps per listening try in
        /// E_START. For example, "460800" gives 200*2 = 400 ms and "9600" gives 700*2 = 1400 ms.
        /// "115200" keeps the 1000 ms default, and an unlisted rate gets 19200*2 = 38400 ms.
        /// </summary>
        private int AdjustSleepTime(string strBaudRate)
        {
            int sleeptime = 1000;
            // Throws FormatException on a non-numeric string. It is never reached with an empty
            // rate, because StartPortDetection stops before building handlers in that case.
            switch (int.Parse(strBaudRate))
            {
                case 230400: sleeptime = 400 * 2;
                    break;
                case 460800:sleeptime = 200 * 2;
                    break;
                case 921600:sleeptime = 100 * 2;
                    break;
                case 57600: sleeptime = 1400 * 2;
                    break;
                case 38400: sleeptime = 2100 * 2;
                    break;
                case 19200: sleeptime = 4200 * 2;
                    break;
                case 9600: sleeptime = 700 * 2;
                    break;
                case 4800: sleeptime = 16800 * 2;
                    break;
                case 115200:
                    break;
                default: sleeptime = 19200 * 2;
                    break;
            }
            return sleeptime;
        }
        #endregion

        #region TReadDataHandle thread
        /// <summary>
        /// Per-port detection worker. It opens a port, buffers received bytes, and runs a state
        /// machine through listening, protocol check and version query. The data callback and the
        /// System.Timers timer run on other threads and steer the state machine by setting
        /// ReadPortSeqState and releasing objEvent.
        /// </summary>
        private class ReadDataHandler : IDisposable
        {
            /// <summary>
            /// Holds received data as text. Until NMEA or RTCM is recognised, each byte is stored
            /// as two uppercase hex digits. Afterwards, raw bytes are decoded as UTF-8 text. Access
            /// is guarded by locker.
            /// </summary>
            private StringBuilder strBBuffer; // string builder
            /// <summary>
            /// One-shot 2000 ms timeout for a version request; recreated on every request.
            /// </summary>
            private System.Timers.Timer objTimer;
            /// <summary>
            /// Blocks the sequencer thread inside RequestVersiontoDevice until either the data
            /// callback or the timer sets it.
            /// </summary>
            private ManualResetEventSlim objEvent;
            private bool _Running;
            
            /// <summary>
            /// Number of timer-driven resends done. With a maximum of 1, the query is sent at most
            /// twice before the timer forces E_ERROR.
            /// </summary>
            private int NbTrials;
            private const int NB_MAX_TRIALS = 1;

            /// <summary>
            /// Counts sleeps in E_START. With a maximum of 2 and sleep_time 1000 ms, a silent port
            /// is given up to about 2000 ms per listening phase.
            /// </summary>
            private int NbListenTrials;
            private const int NB_MAX_LISTEN_TRIALS = 2;

            /// <summary>
            /// With a maximum of 1, the protocol check may fail once and go back to listening; the
            /// second failure ends in E_ERROR.
            /// </summary>
            private int NbNotDectectedTrials;
            private const int NB_MAX_NOT_DETECTED_TRIALS = 1;

            /// <summary>
            /// Incremented by each version reply that still leaves a version field unfilled.
            /// E_WAIT_ANSWER gives up once it exceeds 5, that is on the sixth incomplete reply.
            /// </summary>
            private int NbMissingInfoTrials;
            private const int NB_MAX_MISSING_INFO_TRIALS = 5;

            private ResultDeviceInfo stDevVersion;
            /// <summary>
            /// Bit set built from FOUND_LIB_INFO (1), FOUND_BIN_INFO (2) and FOUND_HW_INFO (4). The
            /// binary-reply path reports success only when it reaches 7.
            /// </summary>
            private byte BinInfoStatus;
            private bool NACKReceived;
            private const byte FOUND_LIB_INFO = (1 << 0);
            private const byte FOUND_BIN_INFO = (1 << 1);
            private const byte FOUND_HW_INFO = (1 << 2);

            /// <summary>
            /// Set by StartPortDetection before the task starts. The same descriptor object is
            /// returned in the result, which lets the caller remove it from _FreePorts by
            /// reference.
            /// </summary>
            public TPortDiscovery PortToListen { get; set; }
            public int sleep_time { get; set; }

            /// <summary>
            /// Fed with raw bytes while no protocol is known, then queried by CheckPortType to
            /// decide whether the stream is RTCM.
            /// </summary>
            private RTCMParser rtcmparser { get; set; }
            private string NMEA_pattern1 = "0D0A24";
            private string NMEA_pattern2 = "2C2A";
            /// <summary>
            /// Matched against the hex text of the buffer, not the raw characters, because the
            /// buffer is still hex-encoded when CheckPortType runs.
            /// </summary>
            private string NMEA_pattern3 = @"2C.*2A[0-9]{4}0D0A24";
            private string STBIN_pattern = "AAAA0";
            private string DBG_pattern = "5D5B";
            /// <summary>
            /// Looked for in hex text by the binary version-reply path of decodeData.
            /// </summary>
            private string STBIN_INFO_pattern = "AAAA2A20";

            private enum E_SEND_BIN_CMD_STATE
            {
                E_GET_LIB_INFO,
                E_GET_BIN_INFO,
                E_GET_HW_INFO
            }

            private enum E_PORT_READER_STATE
            {
                E_INIT,
                E_START,
                E_CHECK_PROTOCOL,
                E_GET_VERSION,
                E_WAIT_ANSWER,
                E_ERROR,
                E_SUCCESS
            };

            /// <summary>
            /// Written both by the sequencer loop and by the timer callback, which redirects the
            /// loop after a timeout.
            /// </summary>
            private E_PORT_READER_STATE ReadPortSeqState;
            private E_SEND_BIN_CMD_STATE SendBinCmdState;

            /// <summary>
            /// Returned by value from ReadDataPortSequencer, so the caller receives a snapshot of
            /// the flags taken at exit.
            /// </summary>
            public struct ResultDeviceInfo
            {
                public bool bVersion_found;
                public bool bProtocol_found;
                public bool bNoDataReceived;
                public TPortDiscovery PortListened;
            }

            /// <summary>
            /// Every handler starts in E_INIT with all counters zero and all result flags cleared.
            /// A handler is meant for a single run, because nothing resets these after the
            /// sequencer stops.
            /// </summary>
            public ReadDataHandler()
            {
                ReadPortSeqState = E_PORT_READER_STATE.E_INIT;
                SendBinCmdState = E_SEND_BIN_CMD_STATE.E_GET_LIB_INFO;
                BinInfoStatus = 0x00;

                _Running = true;
                NbTrials = 0;
                NbListenTrials = 0;
                NbNotDectectedTrials = 0;
                stDevVersion.bProtocol_found = false;
                stDevVersion.bVersion_found = false;
                stDevVersion.bNoDataReceived = false;
                NACKReceived = false;
            }

            /// <summary>
            /// Wait for bytes to arrive.
            /// </summary>
            public ResultDeviceInfo ReadDataPortSequencer()
            {
                // Any exception inside the state machine ends the loop. It is logged, and the
                // flags collected so far are still returned.
                try
                {
                    while (_Running)
                    {
                        switch (ReadPortSeqState)
                        {
                            // Opens the port and allocates the buffer and RTCM parser; failure to
                            // start goes straight to E_ERROR.
                            case E_PORT_READER_STATE.E_INIT:
                                {
                                    FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - Initialize detection", PortToListen.StrNameCom));
                                    stDevVersion.PortListened = PortToListen;
                                    // The result's PortListened is set before opening, so even a
                                    // failed run reports which port it was.
                                    if (StartReadPort() == true)
                                        ReadPortSeqState = E_PORT_READER_STATE.E_START;
                                    else
                                        ReadPortSeqState = E_PORT_READER_STATE.E_ERROR;
                                }
                                break;
                            case E_PORT_READER_STATE.E_START:
                                {
                                    FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - Waiting for some data", PortToListen.StrNameCom));
                                    // Sleeps in sleep_time steps until something is buffered or
                                    // the try limit is hit. Bytes arrive concurrently through
                                    // objSerialPortCtrl_DataReceived.
                                    while (strBBuffer.Length == 0 && NbListenTrials < NB_MAX_LISTEN_TRIALS)
                                    {
                                        Thread.Sleep(sleep_time);
                                        NbListenTrials++;
                                    }

                                    // Still empty after all tries: flagged as no data, which makes
                                    // StartPortDetection drop the port from later passes.
                                    if (strBBuffer.Length == 0)
                                    {
                                        log.SetInfo("Port {0} - not data received", PortToListen.StrNameCom);
                                        stDevVersion.bNoDataReceived = true; 
                                        ReadPortSeqState = E_PORT_READER_STATE.E_ERROR;
                                    }
                                    else
                                    {
                                        // Reset so a later return to E_START after a failed
                                        // protocol check gets a full listening window again.
                                        NbListenTrials = 0;
                                        ReadPortSeqState = E_PORT_READER_STATE.E_CHECK_PROTOCOL;
                                    }
                                }
                                break;
                            case E_PORT_READER_STATE.E_CHECK_PROTOCOL:
                                {
                                    FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - Detect port type and protocol", PortToListen.StrNameCom));
                                    // CheckPortType consumes the whole buffer, so a retry in
                                    // E_START waits for fresh data.
                                    CheckPortType();

                                    if (stDevVersion.bProtocol_found)
                                    {
                                        // Debug ports skip the version query and finish
                                        // immediately.
                                        if (PortToListen.PortType == TPortDiscovery.EPortType.E_DEBUG_PORT)
                                        {
                                            ReadPortSeqState = E_PORT_READER_STATE.E_SUCCESS;
                                        }
                                        else
                                        {
                                            if (NbListenTrials > 0)
                                            {
                                                if(PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                                                {
                                                    var text_GPSProtocol = String.Format("Port {0} - Protocol RTCM", PortToListen.StrNameCom);
                                                    FormMainAlraLioSuite.SetSplashLoadingText(text_GPSProtocol);
                                                    log.SetInfo(text_GPSProtocol);
                                                }
                                                else 
                                                {
                                                    var text_GPSProtocol = String.Format("Port {0} - Protocol NMEA", PortToListen.StrNameCom);
                                                    FormMainAlraLioSuite.SetSplashLoadingText(text_GPSProtocol);
                                                    log.SetInfo(text_GPSProtocol);
                                                }
                                            }
                                            // Set before NbMissingInfoTrials is cleared so the
                                            // version query starts with a fresh incomplete-reply
                                            // count.
                                            ReadPortSeqState = E_PORT_READER_STATE.E_GET_VERSION;
                                            NbMissingInfoTrials = 0;
                                        }
                                    }
                                    else if ((NbNotDectectedTrials) == NB_MAX_NOT_DETECTED_TRIALS)
                                    {
                                        // Second failed protocol check: the run ends without
                                        // bProtocol_found, so the port stays free for the next
                                        // baud rate.
                                        FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - No data detected", PortToListen.StrNameCom));
                                        ReadPortSeqState = E_PORT_READER_STATE.E_ERROR;
                                    }
                                    else
                                    {
                                        FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - Retry data detection", PortToListen.StrNameCom));
                                        ReadPortSeqState = E_PORT_READER_STATE.E_START;
                                        NbNotDectectedTrials += 1;
                                    }
                                }
                                break;
                            case E_PORT_READER_STATE.E_GET_VERSION:
                                {
                                    FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - Get device version numbers", PortToListen.StrNameCom));
                                    // The state is switched before sending, so the timer callback
                                    // can overwrite it to E_GET_VERSION or E_ERROR. Replies are
                                    // also only parsed by decodeData while the state is
                                    // E_WAIT_ANSWER.
                                    ReadPortSeqState = E_PORT_READER_STATE.E_WAIT_ANSWER;
                                    // Blocks until a reply is handled or the 2 s timer fires.
                                    RequestVersiontoDevice();                                    
                                }
                                break;
                            case E_PORT_READER_STATE.E_WAIT_ANSWER:
                                {
                                    // Set by decodeData once the library, image and hardware
                                    // version fields have all been filled.
                                    if (stDevVersion.bVersion_found)
                                    {
                                        String version = String.Format("Port {0} - IMG: {1} LIB: {2} HW: {3}", PortToListen.StrNameCom, PortToListen.sBINIMG, PortToListen.sGNSSLIB, PortToListen.sHWVERSION);
                                        FormMainAlraLioSuite.SetSplashLoadingText(version);
                                        log.SetInfo(version);
                                        ReadPortSeqState = E_PORT_READER_STATE.E_SUCCESS;
                                    }
                                    else if (NbMissingInfoTrials > NB_MAX_MISSING_INFO_TRIALS)
                                    {
                                        // More than NB_MAX_MISSING_INFO_TRIALS incomplete replies:
                                        // give up, with the protocol still recorded as found.
                                        ReadPortSeqState = E_PORT_READER_STATE.E_ERROR;
                                    }
                                    else { 
                                        // Keeps polling the flags set by decodeData on the next
                                        // loop iteration.
                                        ReadPortSeqState = E_PORT_READER_STATE.E_WAIT_ANSWER;
                                    }
                                }
                                break;
                            case E_PORT_READER_STATE.E_SUCCESS:
                                {
                                    // Closes the port and the RTCM parser before leaving the loop.
                                    StopReadPort();
                                    _Running = false;
                                }
                                break;
                            default:
                                {
                                    // Covers E_ERROR: same cleanup as success, but the result
                                    // flags stay as they were.
                                    StopReadPort();
                                    _Running = false;
                                }
                                break;
                        }
                    }
                }
                catch(Exception e)
                {
                    log.SetError(String.Format("Port {0} - exception {1}", PortToListen.StrNameCom, e.ToString()));
                }
                FormMainAlraLioSuite.SetSplashLoadingText(String.Format("Port {0} - End of detection", PortToListen.StrNameCom));
                // Returned on every exit path, including after an exception.
                return stDevVersion;
            }

            #region MS Serial Port management
            /// <summary>
            /// Open port and wait for data.
            /// </summary>
            private bool StartReadPort()
            {
                Log.log.LogInfo("Listening port {0}", PortToListen.StrNameCom);
                try
                {
                    // A fresh buffer and parser per start, so nothing from an earlier session
                    // leaks into this one.
                    strBBuffer = new StringBuilder();
                    rtcmparser = new RTCMParser(PortToListen.StrNameCom);
                    // Registers objSerialPortCtrl_DataReceived as the byte callback for the opened
                    // port.
                    return PortToListen.StartReadPort(objSerialPortCtrl_DataReceived); // true for no exception, false in other cases.
                }
                catch (Exception ex)
                {
                    Log.log.LogError("StartReadPort " + PortToListen.StrNameCom + " " + ex.ToString());
                    return false;
                }
            }

            /// <summary>
            /// Stop Reading port.
            /// </summary>
            private void StopReadPort()
            {
                // Closes the port first, then the parser, so no further callback feeds a closed
                // parser.
                PortToListen.StopReadPort();
                rtcmparser.Close();
                Log.log.LogInfo("Stop listening port {0}", PortToListen.StrNameCom);
            }
            #endregion

            #region Analyze Port
            /// <summary>
            /// Serialises buffer access between the serial callback thread and the sequencer
            /// thread.
            /// </summary>
            private object locker = new object();
            /// <summary>
            /// Takes the whole buffer as one frame and empties it. It then sets the port type and
            /// protocol: RTCM if the parser recognised it, NMEA if the hex text matches
            /// NMEA_pattern3, debug if it contains DBG_pattern. If nothing matches, bProtocol_found
            /// stays unchanged.
            /// </summary>
            private void CheckPortType()
            {
                String strFrame;
                // Copying and clearing happen under the lock so bytes arriving meanwhile are
                // neither lost nor counted twice.
                lock (locker)
                {
                    if (strBBuffer.Length > 0)
                    {
                        int nBuffLength = strBBuffer.Length;
                        strFrame = strBBuffer.ToString();
                        try
                        {
                            // Removes exactly the length that was copied; anything appended after
                            // the copy stays for later.
                            strBBuffer.Remove(0, nBuffLength);
                        }
                        catch (Exception ex)
                        {
                            log.SetError(String.Format("strBBuffer[{0}].Remove(0, {1}); -> throw Exception: {2}",
                                                            strBBuffer.Length.ToString(), nBuffLength.ToString(), ex.ToString()));
                        }
                    }
                    else
                    {
                        // Empty buffer: returns without touching the port type or the result
                        // flags.
                        log.SetInfo("CheckPortType port {0} Not succeeded to read data", PortToListen.StrNameCom);
                        return;
                    }
                }
                log.SetInfo("CheckPortType port {0}", PortToListen.StrNameCom);
                // The parser was already fed raw bytes in decodeData; this only reads its verdict.
                if (rtcmparser.IsRTCM())
                {
                    PortToListen.PortType = TPortDiscovery.EPortType.E_CONTROL_PORT;
                    PortToListen.ProtocolsUsed.Add(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM);
                    stDevVersion.bProtocol_found = true;
                } 

                // RTCM takes precedence, so NMEA and debug patterns are only checked when RTCM was
                // not recognised.
                if (!PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                {
                    String newBBuffer = strFrame.ToString();
                    if (Regex.IsMatch(newBBuffer, NMEA_pattern3))
                    {
                        PortToListen.PortType = TPortDiscovery.EPortType.E_CONTROL_PORT;
                        PortToListen.ProtocolsUsed.Add(TPortDiscovery.EProtocol.E_PROTOCOL_NMEA);
                        stDevVersion.bProtocol_found = true;
                        // The frame is hex text here, so it is converted back to characters before
                        // the NMEA standard is determined.
                        PortToListen.NMEAversion = Tools.GNSS.NMEAStandard.NMEAStandardDetection(ToolString.ConvertHEXAString2String(newBBuffer));
                    }
                    else
                        if (strFrame.ToString().Contains(DBG_pattern))
                        {
                            // Debug ports get a type but no entry in ProtocolsUsed.
                            // StartPortDetection relies on this to place them in DbgList.
                            PortToListen.PortType = TPortDiscovery.EPortType.E_DEBUG_PORT;
                            stDevVersion.bProtocol_found = true;
                        }
                        else if (!PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                        {
                            log.SetInfo("CheckPortType port {0} Protocol not detected", PortToListen.StrNameCom);
                        }
                }
            }
            #endregion

            #region Request Versionlink
            /// <summary>
            /// Request version number
            /// </summary>
            private void RequestVersiontoDevice()
            {
                // The event is created before any write so a fast reply that triggers decodeData
                // can already release it.
                objEvent = new ManualResetEventSlim(false);

                // AutoReset false makes the timer fire once per request; a retry builds a new
                // timer.
                objTimer = new System.Timers.Timer(2000);
                objTimer.AutoReset = false;
                objTimer.Elapsed += new System.Timers.ElapsedEventHandler(elapsedTimerSleep);

                // Envoie de la commande pour le numéro de version
                var byteCommand = System.Text.Encoding.ASCII.GetBytes(("$PSTMGETSWVER,255\n"));
                try
                {
                    // Sends the query with argument 255 first and then without it. Write failures
                    // are swallowed, and the timer then handles the missing reply.
                    PortToListen.SerialPortInstance.Write(byteCommand, 0, byteCommand.Length);

                    // Commande déprécié, gardée pour raison de compatibilité
                    byteCommand = System.Text.Encoding.ASCII.GetBytes(("$PSTMGETSWVER\n"));
                    PortToListen.SerialPortInstance.Write(byteCommand, 0, byteCommand.Length);
                }
                catch
                {
                }
                // The timer starts after both writes, so the 2000 ms window counts from the end of
                // sending.
                objTimer.Start();
                // Blocks the sequencer thread until decodeData or elapsedTimerSleep calls Set.
                objEvent.Wait();
            }

            /// <summary>
            /// Runs on a thread-pool thread when no reply stopped the timer in time.
            /// </summary>
            private void elapsedTimerSleep(Object sender, ElapsedEventArgs e)
            {
                // First timeout (NbTrials 0) switches the state to E_GET_VERSION and sets NbTrials
                // to 1. The second timeout finds NbTrials equal to 1 and switches to E_ERROR.
                if (NbTrials == NB_MAX_TRIALS)
                {
                    ReadPortSeqState = E_PORT_READER_STATE.E_ERROR;
                    log.SetInfo("Timer ellapsed for port {0}, stop", PortToListen.StrNameCom);
                }
                else
                {
                    ReadPortSeqState = E_PORT_READER_STATE.E_GET_VERSION;
                    NbTrials += 1;
                    log.SetInfo("Timer ellapsed for port {0}, retry once", PortToListen.StrNameCom);
                }
                // Releases RequestVersiontoDevice so the sequencer loop acts on the state chosen
                // above.
                objEvent.Set();
            }
            #endregion

            #region Serial Port Data received handler
            /// <summary>
            /// Data Received handler (ms version)
            /// </summary>
            private void objSerialPortCtrl_DataReceived(byte[] buffer, UInt64 size)
            {
                // Once NMEA or RTCM is known, bytes are stored as text so the version reply can be
                // searched for readable keywords.
                if (PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_NMEA) ||
                    PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                {
                    lock (locker)
                    {
                        // Whole received array is decoded; size is not used on this path.
                        strBBuffer.Append(Encoding.UTF8.GetString(buffer));
                    }
                    decodeData();
                }
                else
                {
                    // An empty read is ignored before any hex conversion.
                    if (size == 0) return;
                    lock (locker)
                    {
                        // Each byte becomes two uppercase hex digits; for example, bytes 0x0D 0x0A
                        // become "0D0A". This is the form CheckPortType and the binary reply
                        // parser search.
                        for (int i = 0; i < buffer.Length; i++)
                            strBBuffer.Append(buffer[i].ToString("X2"));
                    }

                    // Raw bytes are passed on so the RTCM parser can be fed while no protocol is
                    // known.
                    decodeData(buffer);
                }
            }

            /// <summary>
            /// Called from the serial callback after each chunk. It feeds the RTCM parser while no
            /// protocol is known. During E_WAIT_ANSWER it parses version replies: a text path for
            /// NMEA or RTCM ports and a hex binary-frame path otherwise. All exceptions are
            /// swallowed, so a bad frame never breaks the callback.
            /// </summary>
            private void decodeData(byte[] data = null)
            {
                int Index_Start = 0, Index_End = 0;

                try
                {
                    // Only raw-byte calls (hex path) feed the parser, and only until a protocol
                    // has been recorded.
                    if ((data != null) && (PortToListen.ProtocolsUsed.Count() == 0))
                    {
                        rtcmparser.Feed(data, (UInt64)data.Length, GNSSStationCore.Decoder.MODE.NORMAL);
                        rtcmparser.IsRTCM();
                    }

                    // Replies are ignored in every other state, so bytes from before the query do
                    // not count as answers.
                    if (ReadPortSeqState == E_PORT_READER_STATE.E_WAIT_ANSWER)
                    {
                        String strFrame = strBBuffer.ToString();

                        if (PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_NMEA) ||
                            PortToListen.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                        {

                            // Parses only once the buffer holds the reply keyword. The timer is
                            // stopped so a complete reply is not followed by a timeout retry.
                            if (strFrame.IndexOf("PSTMVER,") != -1)
                            {
                                objTimer.Stop();

                                try
                                {
                                    // Index_Start is the first occurrence of vecData[0] and
                                    // Index_End the last of vecData[2]. Parsing needs both, in
                                    // that order.
                                    Index_Start = strFrame.IndexOf(DataDectArray.vecData[0]);
                                    Index_End = strFrame.LastIndexOf(DataDectArray.vecData[2]);

                                    if ((Index_Start != -1) && (Index_End != -1) && (Index_Start < Index_End))
                                    {
                                        // The region between the markers is split on '$'; each
                                        // piece containing PSTMVER is stored raw and as a
                                        // VersionNumber.
                                        foreach (String strProtocol in strFrame.Substring(Index_Start, Index_End - Index_Start).Split(new char[] { '$' },
                                                                                                                                      StringSplitOptions.RemoveEmptyEntries))
                                        {
                                            if (strProtocol.Contains("PSTMVER"))
                                            {
                                                //Create list of Raw Version Information
                                                PortToListen.RawVersionInfo.Add(strProtocol);
                                                //Create list of Version Information with class VersionNumber
                                                PortToListen.VersionInfo.Add(new VersionNumber(strProtocol));
                                                //Fill directly version number
                                                if (strProtocol.Contains("GNSSLIB"))
                                                    PortToListen.sGNSSLIB = strProtocol.Substring(strProtocol.IndexOf(',') + 1, strProtocol.IndexOf(DataDectArray.vecData[1]) - (strProtocol.IndexOf(',') + 1));
                                                // Each version field is the text between the piece's
                                                // first comma and its first vecData[1]. Library,
                                                // image and hardware fields are chosen by keyword.
                                                if (strProtocol.Contains("BINIMG"))
                                                    PortToListen.sBINIMG = strProtocol.Substring(strProtocol.IndexOf(',') + 1, strProtocol.IndexOf(DataDectArray.vecData[1]) - (strProtocol.IndexOf(',') + 1));
                                                if ((strProtocol.Contains("STA80")) || (strProtocol.Contains("STA81")))
                                                    PortToListen.sHWVERSION = strProtocol.Substring(strProtocol.IndexOf(',') + 1, strProtocol.IndexOf(DataDectArray.vecData[1]) - (strProtocol.IndexOf(',') + 1));
                                            }
                                        }

                                        // Drops everything up to and including Index_End so the
                                        // parsed reply is not processed again on the next chunk.
                                        if (strBBuffer.Length > 0)
                                        {
                                            try
                                            {
                                                strBBuffer.Remove(0, Index_End + 1);
                                            }
                                            catch (Exception ex)
                                            {
                                                log.SetError(String.Format("strBBuffer[{0}].Remove(0, {1}); -> throw Exception: {2}",
                                                                                strBBuffer.Length.ToString(), (Index_End + 1).ToString(), ex.ToString()));
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.SetError(ex.ToString());
                                }
                            }

                            // Each text-path reply either completes the version or counts one more
                            // incomplete reply. In both cases the sequencer is released.
                            if ((PortToListen.sHWVERSION != "") &&
                                (PortToListen.sBINIMG != "") &&
                                (PortToListen.sGNSSLIB != ""))
                                stDevVersion.bVersion_found = true;
                            else
                                NbMissingInfoTrials += 1;
                            objEvent.Set();
                        }
                        else
                        {
                            // Binary path: the hex buffer is cleared on every pass, so a frame
                            // split over several chunks is seen only through the current chunk.
                            strBBuffer.Clear();

                            if (strFrame.Contains(STBIN_INFO_pattern))
                            {
                                Index_Start = strFrame.IndexOf(STBIN_INFO_pattern);
                                // Requires at least 30 bytes (60 hex digits) from the frame start.
                                // A shorter frame releases the waiter without setting any flag.
                                if (strFrame.Length - Index_Start < (30 * 2))
                                {
                                    objEvent.Set();
                                    log.SetError("ERROR ============================================ Incomplete frame !!!");
                                    return;
                                }
                                // The timer is stopped only once a long-enough binary frame was
                                // found.
                                objTimer.Stop();

                                int nLen;
                                // Reads the byte 5 bytes after the frame start (hex offset 10). If
                                // its 0x20 bit is clear, the frame is treated as NACK and parsing
                                // stops.
                                String strTemp = strFrame.Substring(Index_Start + 10, 2);
                                int.TryParse(strTemp, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out Index_End);
                                if ((Index_End & 0x0020) == 0)
                                {
                                    NACKReceived = true;
                                    objEvent.Set();
                                    log.SetError("ERROR ============================================ Received NACK frame !!!");
                                    return;
                                }
                                // Builds the length from the byte at hex offset 10 as the high
                                // byte and the byte at offset 8 as the low byte. For example "1C"
                                // at 8 and "20" at 10 give 0x201C; the 0x03ff mask leaves 28.
                                int.TryParse(strTemp + strFrame.Substring(Index_Start + 8, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nLen);
                                nLen &= 0x03ff;

                                String strRetData;
                                // With nLen 28 (more than 24), the payload is (28-4)*2 = 48 hex
                                // digits from offset 14. With nLen 12, it is 24 hex digits from
                                // offset 12.
                                if (nLen > 24)
                                    strRetData = HEX2ASCII(strFrame.Substring(Index_Start + 14, (nLen - 4) * 2));
                                else
                                    strRetData = HEX2ASCII(strFrame.Substring(Index_Start + 12, nLen * 2));

                                // Which version field this frame may fill depends on
                                // SendBinCmdState; a payload without the expected keyword only
                                // logs an error.
                                if (SendBinCmdState == E_SEND_BIN_CMD_STATE.E_GET_LIB_INFO)
                                {
                                    if (strRetData.Contains("GNSSLIB"))
                                    {
                                        PortToListen.sGNSSLIB = strRetData;
                                        BinInfoStatus |= FOUND_LIB_INFO;
                                    }
                                    else
                                        log.SetError("============ LIB version missing");
                                }
                                else if (SendBinCmdState == E_SEND_BIN_CMD_STATE.E_GET_BIN_INFO)
                                {
                                    if (strRetData.Contains("BINIMG"))
                                    {
                                        PortToListen.sBINIMG = strRetData;
                                        BinInfoStatus |= FOUND_BIN_INFO;
                                    }
                                    else
                                        log.SetError("============ BIN version missing");
                                }
                                else if (SendBinCmdState == E_SEND_BIN_CMD_STATE.E_GET_HW_INFO)
                                {
                                    if (strRetData.Contains("STA80"))
                                    {
                                        PortToListen.sHWVERSION = strRetData;
                                        BinInfoStatus |= FOUND_HW_INFO;
                                    }
                                    else
                                        log.SetError("============ HW version missing");
                                }

                                // Only when all three bits are set (value 7) is the version
                                // complete. The waiter is released after every parsed frame either
                                // way.
                                if (BinInfoStatus == (FOUND_LIB_INFO | FOUND_BIN_INFO | FOUND_HW_INFO))
                                {
                                    stDevVersion.bVersion_found = true;
                                }
                                objEvent.Set();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Converts hex text to characters two digits at a time and skips "00" pairs, so
            /// "410042" becomes "AB". The input must have an even length, or the last Substring
            /// throws.
            /// </summary>
            public string HEX2ASCII(string hex)
            {
                String res = string.Empty;
                for (int i = 0; i < hex.Length; i = i + 2)
                {
                    String strHexaChar = hex.Substring(i, 2);
                    if (strHexaChar != "00")
                    {
                        char Char = Convert.ToChar(Convert.ToInt32((strHexaChar), 16));
                        res += Char.ToString();
                    }
                }
                return res;
            }
            #endregion

            #region IDisposable Support
            /// <summary>
            /// Releases the timer and event left by the last version request; both are null if no
            /// request was made.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (objTimer != null)
                    {
                        objTimer.Dispose();
                        objTimer = null;
                    }
                    if (objEvent != null)
                    {
                        objEvent.Dispose();
                        objEvent = null;
                    }
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Disposes only the handler held in ReadObj, which is the last one created by
        /// StartPortDetection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ReadObj != null)
                {
                    ReadObj.Dispose();
                    ReadObj = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
