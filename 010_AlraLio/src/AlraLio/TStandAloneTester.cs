/*
 * Turns command-line options for an unattended test run into state that the rest of the program
 * reads: the script file, device setup files, output directory, output file naming flags,
 * assistance file and an abort-by-file timer. It can also start a TCP server that takes text
 * commands. The constructor joins and splits the arguments and hands each option to
 * OptionSelected, which validates the value and fills properties. On failure it stores a
 * SYSTEM_ERROR code in SystemError, a message in Error, and clears Runnable. Device options go
 * through LoadDevices and BuildDevice, which deserialize XML device descriptions into
 * RoverStationIdentity objects, while LoadAssistance is public and is not run by the constructor.
 * Remote commands are parsed into RCV_CommandEventArgs and raised through EvtRCV_Command, and
 * remote errors are answered as numeric codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools;
using System.IO;
using System.Xml.Serialization;
using GNSSStationCore;
using System.Threading;
using System.Windows.Forms;
using System.Timers;
using Decoder = GNSSStationCore.Decoder;

using TStandAloneTester_RCV_CommandEventArgs = AlraLio.TStandAloneTester.RCV_CommandEventArgs;
using SolbeRen;

namespace AlraLio
{
    /// <summary>
    /// Holds the parsed run configuration plus the error state. SystemError, Error and GetRunnable
    /// are what a caller inspects after construction to decide whether to run.
    /// </summary>
    public class TStandAloneTester : IDisposable
    {
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.TESTPLAN, Vortex.Collect);
        private string _OutputLogs;
        private string _DeviceSetupFile;
        private string _FullArgue = "";
        private string[] _Argues;
        private string _Error;
        /// <summary>
        /// Set by the --t option; it starts false and only that option or the public setter turns
        /// it on.
        /// </summary>
        private bool _WaitForClosing = false;
        /// <summary>
        /// Becomes true when more than one option piece is parsed, or when the remote command
        /// server is started. In both cases log time stamps are switched off.
        /// </summary>
        private bool _Activated = false;
        /// <summary>
        /// Starts true, and any option, device or assistance failure clears it. Nothing in this
        /// class sets it back to true, except the --a option, which assigns it from a file check.
        /// </summary>
        private bool _Runnable = true;
        /// <summary>
        /// Created and started only by the --x option; it stays null otherwise, which Dispose
        /// tolerates.
        /// </summary>
        System.Timers.Timer StopFileNameTimer;
        private bool disposed = false;

        public string CurrentFilePlay { get; set; }

        public string CurrentAssistance { get; set; }

        public string _TestName { get; set; }

        public string Error
        {
            get { return this._Error; }
            private set { _Error = value; }
        }

        public int SystemError { set; get; }

        public string GetDeviceSetupFile
        {
            get { return _DeviceSetupFile; }
        }

        public string GetOutputLog
        {
            get { return _OutputLogs; }
        }

        public bool GetWaitForClosing
        {
            get { return _WaitForClosing; }
            set { _WaitForClosing = value; }
        }

        public string GetTestName
        {
            get { return _TestName; }
        }

        public bool GetActivated
        {
            get { return _Activated; }
        }

        public bool GetRunnable
        {
            get { return _Runnable; }
        }
        /// <summary>
        /// The three FixFileName flags default to false, true and true in the constructor, and the
        /// --f option overwrites all three together.
        /// </summary>
        public bool FixFileNameDateTime { get; set; }

        public bool FixFileNameTestName { get; set; }

        public bool FixFileNameDeviceName { get; set; }

        public bool PrefixFileName { get; set; }

        public string PrefixName { get; set; }

        public string SessionNameProvided { get; set; }

        public bool DeviceProvided { get; set; }

        public bool MinimizeApplication { get; set; }

        /// <summary>
        /// StopFileName and StopFileNameTimerValue come from the --x option. The value is a polling
        /// interval in milliseconds, raised to at least 5000.
        /// </summary>
        public string StopFileName { get; set; }

        public int StopFileNameTimerValue { get; set; }

        public bool PSTMVERinString { get; set; }

        public bool WaitForTTFFonly { get; set; }
#region RCV implementation
        /// <summary>
        /// Commands a remote client can send. The text command word is matched to these names
        /// without regard to case.
        /// </summary>
        public enum RCV_CMD
        {
            LOAD_SESSION,
            LOAD_TEST,
            PLAY_TEST,
            INTERRUPT_TEST,
            LOAD_TEST_EXIT,
            EXIT
        };

        /// <summary>
        /// Parameters holds the text after the command word for the load commands and is null for
        /// PLAY_TEST, INTERRUPT_TEST and EXIT.
        /// </summary>
        public class RCV_CommandEventArgs : EventArgs
        {
            public RCV_CMD RCV_Cmd;
            public List<string> Parameters;
        }

        public delegate void RCV_Command(object sender, RCV_CommandEventArgs e);
        /// <summary>
        /// Raised from the TCP data handler for every recognised command. Anything thrown by a
        /// subscriber is caught there and answered as PARAMETER_ERROR.
        /// </summary>
        public event RCV_Command EvtRCV_Command = null;

        public List<RoverStationIdentity> LDevicesForTest { get; set; }

        /// <summary>
        /// Numeric codes stored in SystemError and sent to remote clients as decimal text. Values 0
        /// to 25 line up one to one with the ErrorLabel entries.
        /// </summary>
        public enum SYSTEM_ERROR
        {
            NO_ERROR = 0,
            PARAMETER_ERROR = 1,
            TEST_FILE_DOES_NOT_EXIST = 2,
            TEST_FILE_CONTENT_ERROR = 3,
            TEST_FILE_COMPILATION_ERROR = 4,
            TEST_FILE_EXECUTION_ERROR = 5,
            COM_FILE_DOES_NOT_EXIST = 6,
            COM_FILE_CONTENT_ERROR = 7,
            COM_PARAMETER_ERROR = 8,
            CONFIGURATION_FILE_DOES_NOT_EXIST = 9,
            CONFIGURATION_FILE_CONTENT_ERROR = 10,
            PREFIX_FILENAME_ERROR = 11,
            OUTPUT_DIRECTORY_DOES_NOT_EXIST = 12,
            FILENAME_OPTION_UNKNOWN = 13,
            TEST_NAME_CANNOT_BE_COMPUTED = 14,
            INTERNAL_ERROR = 15,
            COMMAND_UNKNOWN = 16,
            CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING = 17,
            NO_TEST_EXECUTION_IN_PROGRESS = 18,
            NO_COM_PORT = 19,
            TEST_EXECUTION_HAS_BEEN_INTERRUPTED = 20,
            TEST_FAIL = 21,
            NO_TEST_LOADED = 22,
            CANNOT_OPEN_COM_PORT = 23,
            DEVICE_MOUNTING_ERROR = 24,    /* Generic device mounting error */
            ASSISTANCE_ERROR = 25,
            /// <summary>
            /// The device failure values use 0x80 plus one further bit per device position: 0x01,
            /// 0x02, 0x04, 0x08.
            /// </summary>
            DEVICE_TEST_FAIL = 0x80,    /* the first device flag fail */
            DEVICE1_TEST_FAIL = 0x81,    /* the second devise fail, AssTeseoLIV2 is the first(index 0) */
            DEVICE2_TEST_FAIL = 0x82,    /* the third device fail, AssTeseoLIV3 is the first  (index 0) */
            DEVICE3_TEST_FAIL = 0x84,    /* well... */
            DEVICE4_TEST_FAIL = 0x88,   /* forth devise fail */
        };


#endregion

        /// <summary>
        /// Looks up the label by using SystemError directly as the index into ErrorLabel. For
        /// example, SystemError 12 gives "OUTPUT_DIRECTORY_DOES_NOT_EXIST".
        /// </summary>
        public string GetErrorLabel
        {
            get
            {
                return ErrorLabel[SystemError];
            }
        }
        /// <summary>
        /// The order must match SYSTEM_ERROR, because GetErrorLabel indexes this array with the
        /// numeric code.
        /// </summary>
        private static string[] ErrorLabel = new string[]
	    {   
            "NO_ERROR",
            "PARAMETER_ERROR",
		    "TEST_FILE_DOES_NOT_EXIST",
		    "TEST_FILE_CONTENT_ERROR",
            "TEST_FILE_COMPILATION_ERROR",
            "TEST_FILE_EXECUTION_ERROR",
            "COM_FILE_DOES_NOT_EXIST",
            "COM_FILE_CONTENT_ERROR",
            "COM_PARAMETER_ERROR",
            "CONFIGURATION_FILE_DOES_NOT_EXIST",
            "CONFIGURATION_FILE_CONTENT_ERROR",
            "PREFIX_FILENAME_ERROR",
            "OUTPUT_DIRECTORY_DOES_NOT_EXIST",
            "FILENAME_OPTION_UNKNOWN",
            "TEST_NAME_CANNOT_BE_COMPUTED",
            "INTERNAL_ERROR",
            "COMMAND_UNKNOWN",
            "CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING",
            "NO_TEST_EXECUTION_IN_PROGRESS",
            "NO_COM_PORT",
            "TEST_EXECUTION_HAS_BEEN_INTERRUPTED",
            "TEST_FAIL",
            "NO_TEST_LOADED",
            "CANNOT_OPEN_COM_PORT",
            "DEVICE_MOUNTING_ERROR",
            "ASSISTANCE ERROR"
        };

        /// <summary>
        /// Resets every setting to its default before parsing, so options met later override these
        /// values. When args is empty nothing is parsed, and the tester stays runnable and not
        /// activated.
        /// </summary>
        public TStandAloneTester( string[] args)
        {
            // Options are recognised by the "--" prefix on the joined argument string, not by the
            // individual array entries.
            string[] split = new string[] { "--" };

            _WaitForClosing = false;
            _Runnable = true;
            this._Error = "";
            this.SystemError = (int)SYSTEM_ERROR.NO_ERROR;

            this.LDevicesForTest = new List<RoverStationIdentity>();

            this.CurrentFilePlay = "";

            this.CurrentAssistance = null;                      // set by --a only: the start loads an assistance when it is not null

            this.FixFileNameDateTime = false;

            this.FixFileNameTestName = true;

            this.FixFileNameDeviceName = true;

            this.RCV_HostName = "";

            this.RCV_Port = -1;

            RCV_Server = null;

            // Each argument is logged and appended with a trailing space. Each piece produced by
            // the split therefore ends with the space that the TrimEnd below removes.
            if (args.Length != 0)
            {
                foreach (string s in args)
                {
                    log.SetInfo("option : {0}", s);
                    _FullArgue += s + " ";
                }

                try
                {
                    // The arguments were joined with spaces, so splitting on "--" gives one piece
                    // per option. For example, args {"--s","a.scr","--f","dt"} give "s a.scr " and
                    // "f dt ". The first character is the option letter and the value starts at
                    // index 2, after the separating space. The trailing space is cut off the value (a file
                    // name ending with a space exists only on Windows).
                    _Argues = _FullArgue.Split(split, StringSplitOptions.RemoveEmptyEntries);   
                }
                catch (Exception e)
                {
                    this.Error = "No parameters found" + e.ToString();
                    this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                    return;
                }
                
                // A single option piece does not set _Activated here. Only two or more do, or a
                // valid --h host and port further down.
                if (_Argues.Count() > 1)
                {
                    _Activated = true;
                    AppSettings.TimeStampLogs = false;
                }
                // Options are applied in command-line order. When the same letter appears twice,
                // the later value wins. An --f seen later resets the naming flags again.
                foreach (string s in _Argues)
                {
                    if (s.Count() > 0)
                    {
                        // The option letter is case sensitive: 'd' loads devices while 'D' falls
                        // to the unknown-option branch.
                        OptionSelected(s.ToCharArray()[0], s.Substring(2).TrimEnd());
                    }
                    else
                    {
                        // The usage text is stored in Error, and parsing stops without looking at
                        // any later options.
                        this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        this.Error = "--s [script path]\n--c [COM configuration file]\n--t ( pop-up if error before leave application)\n--f [dtn] (File name option for fix file)"; 
                        
                        _Runnable = false;
                        return;
                    }
                }

                // The server is created only after all options are parsed, so --h can appear
                // anywhere. It is skipped when --h was missing, failed or gave a port of 0 or
                // below.
                if (RCV_HostName.Length != 0 && RCV_Port > 0)
                {
                    _Activated = true;
                    AppSettings.TimeStampLogs = false;
                    RCV_Server = new TCP_Server();
                    RCV_Server.EvtTCPServerCnx += new TCP_Server.TCPSocketEventHandler(RCV_Server_EvtTCPServerCnx);
                    RCV_Server.EvtTCPServerData += new TCP_Server.TCPServerData(RCV_Server_EvtTCPServerData);
                    RCV_Server.News += new TCP_Server.TCPServerNews(RCV_Server_News);
                    // Handlers are attached before TCP_Server_Load, so events raised while the
                    // server starts are already routed to this instance.
                    RCV_Server.TCP_Server_Load(RCV_HostName, RCV_Port);
                }
            }
        }

        private string RCV_HostName { get; set; }

        /// <summary>
        /// -1 means no port was given. A short holds at most 32767, as the --h parsing enforces.
        /// </summary>
        private short RCV_Port { get; set; }

        public TCP_Server RCV_Server { get; set; }

        /// <summary>
        /// Holds the last connection state reported by the server's connection event. It is
        /// overwritten on every event.
        /// </summary>
        public TCP_Server.CnxSte RCV_CnxSte { get; set; }

        private void RCV_Server_EvtTCPServerCnx(object sender, TCPSocketEventArgs e)
        {
            RCV_CnxSte = e.e;
        }

        private void RCV_Server_News(object sender, TCPServerEventArgs e)
        {
            log.SetInfo(e.News);
        }
        
        /// <summary>
        /// Handles one text message from a remote client. It compares the first space-separated
        /// word with each command name in turn, builds the event arguments and raises
        /// EvtRCV_Command. Only errors are answered from here, through ComputeRCV_Error.
        /// </summary>
        void RCV_Server_EvtTCPServerData(object sender, TCPServerEventArgs e)
        {
            // The code is reset for every message, so a code left from an earlier command or from
            // option parsing does not carry over.
            this.SystemError = (int)SYSTEM_ERROR.NO_ERROR;
                
            try
            {
                string Msg = e.News;
                Msg = Msg.Trim();
                // Only the first word is used to choose the command. Parameters are cut from the
                // whole trimmed message, not from these split words.
                string[] args = Msg.Split(' ');

                // The names are compared exactly after upper-casing, so "load_test_exit" does not
                // match LOAD_TEST and the test order of the branches does not matter.
                if (args[0].ToUpper().Trim().CompareTo("LOAD_SESSION") == 0)
                {
                    List<string> lParam = new List<string>();
                    try
                    {
                        // Removes the text up to the first space and splits the rest on ';'. For
                        // example, "LOAD_SESSION a.xml;b.xml" gives " a.xml" and "b.xml", and the
                        // first item keeps its leading space. With no space at all, IndexOf gives
                        // -1, Remove throws and PARAMETER_ERROR is answered.
                        lParam = Msg.Trim().Remove(0, (Msg.Trim().IndexOf(' '))).Split(new char [] {';'}).ToList();
                    }
                    catch (Exception ex)
                    {
                        ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                        return;
                    }
                    RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                    SendPara.RCV_Cmd = RCV_CMD.LOAD_SESSION;
                    SendPara.Parameters = lParam;

                    EvtRCV_Command(this, SendPara);
                    return;
                }
                else
                    if (args[0].ToUpper().Trim().CompareTo("LOAD_TEST") == 0)
                    {
                        List<string> lParam = new List<string>();
                        try
                        {
                            // The whole remainder after the command word becomes a single
                            // parameter, leading space included, with no ';' splitting.
                            lParam.Add(Msg.Trim().Remove(0, (Msg.Trim().IndexOf(' '))));
                        }
                        catch (Exception ex)
                        {
                            ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                            return;
                        }
                        RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                        SendPara.RCV_Cmd = RCV_CMD.LOAD_TEST;
                        SendPara.Parameters = lParam;
                        EvtRCV_Command(this, SendPara);
                        return;
                    }
                    else
                        if (args[0].ToUpper().Trim().CompareTo("LOAD_TEST_EXIT") == 0)
                        {
                            List<string> lParam = new List<string>();
                            try
                            {
                                lParam.Add(Msg.Trim().Remove(0, (Msg.Trim().IndexOf(' '))));
                            }
                            catch (Exception ex)
                            {
                                ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                                return;
                            }
                            RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                            SendPara.RCV_Cmd = RCV_CMD.LOAD_TEST_EXIT;
                            SendPara.Parameters = lParam;
                            EvtRCV_Command(this, SendPara);
                            return;
                        }
                        else
                            if (args[0].ToUpper().Trim().CompareTo("PLAY_TEST") == 0)
                            {
                                RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                                SendPara.RCV_Cmd = RCV_CMD.PLAY_TEST;
                                SendPara.Parameters = null;
                                EvtRCV_Command(this, SendPara);
                                return;
                            }
                            else
                                if (args[0].ToUpper().Trim().CompareTo("INTERRUPT_TEST") == 0)
                                {
                                    RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                                    SendPara.RCV_Cmd = RCV_CMD.INTERRUPT_TEST;
                                    SendPara.Parameters = null;
                                    EvtRCV_Command(this, SendPara);
                                    return;
                                }
                                else
                                    if (args[0].ToUpper().Trim().CompareTo("EXIT") == 0)
                                    {
                                        RCV_CommandEventArgs SendPara = new RCV_CommandEventArgs();
                                        SendPara.RCV_Cmd = RCV_CMD.EXIT;
                                        SendPara.Parameters = null;
                                        EvtRCV_Command(this, SendPara);
                                        return;
                                    }
                                    else
                                    {
                                        // Any other first word, including an empty message, is
                                        // answered with code 16.
                                        ComputeRCV_Error(SYSTEM_ERROR.COMMAND_UNKNOWN);
                                    }
            }
            catch (Exception ex)
            {
                // Also catches exceptions thrown by EvtRCV_Command subscribers, so a failing
                // handler is reported to the client as code 1.
                ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
            }
        }

        /// <summary>
        /// Sends the numeric code as decimal text. For example, COMMAND_UNKNOWN is sent as "16". It
        /// uses RCV_Server, which exists only when the constructor started it.
        /// </summary>
        public void ComputeRCV_Error(SYSTEM_ERROR SysError)
        {
            RCV_Server.Answer(((int)SysError).ToString());
        }

        /// <summary>
        /// Applies one option letter and its trimmed value. It returns true only when Error is
        /// still empty afterwards. Because Error is never cleared here, one failed option makes
        /// every later call return false.
        /// </summary>
        private bool OptionSelected(char Option, string value)
        {
            switch (Option)
            {
                // Expects "host:port". Any value without exactly one colon sets PARAMETER_ERROR
                // and returns at once, leaving the host empty so the server is not started.
                case 'h':
                    var TotSze = value.Split(new char[] { ':' });
                    if (TotSze.Length != 2)
                    {
                        this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        return true;
                    }

                    this.RCV_HostName = TotSze[0];
                    try
                    {
                        // The port is a short, so values above 32767 fail to parse; "host:40000"
                        // gives PARAMETER_ERROR.
                        this.RCV_Port = short.Parse(TotSze[1]);
                    }
                    catch (Exception e)
                    {
                        this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        this._Error = "Bad arguments";
                        _Runnable = false;
                        return true;
                    }
                    break;

                // --z and --y are plain switches, and their values are not read.
                case 'z':
                    this.PSTMVERinString = true;
                    break;

                case 'y':
                    this.WaitForTTFFonly = true;
                    break;

                // Expects "path;milliseconds". For example, "C:\stop.txt;2000" sets StopFileName
                // and a 2000 interval, which the next step raises to 5000.
                case 'x':
                    List<string> clParam = value.Split(new char[] { ';' }).ToList();
                    if (clParam == null || clParam.Count != 2)
                    {
                        this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        this._Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    try
                    {
                        this.StopFileName = clParam[0];
                        this.StopFileNameTimerValue = int.Parse(clParam[1]);
                        if (this.StopFileNameTimerValue < 5000)
                            this.StopFileNameTimerValue = 5000;
                    }
                    catch
                    {
                        this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        this._Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    // A System.Timers.Timer repeats by default, so the stop file is checked again
                    // on every interval from the moment this option is parsed, on a thread-pool
                    // thread.
                    StopFileNameTimer = new System.Timers.Timer();
                    StopFileNameTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.StopFileNameTimer_Elapsed);
                    StopFileNameTimer.Interval = this.StopFileNameTimerValue;
                    StopFileNameTimer.Start();

                    break;

                case 'm':
                    this.MinimizeApplication = true;
                    break;

                case 'p':
                    this.PrefixFileName = true;
                    this.PrefixName = value;
                    break;

                // The directory is stored even when it does not exist, so GetOutputLog still
                // returns the rejected path.
                case 'o':
                    this._OutputLogs = value;
                    if (!Directory.Exists(this._OutputLogs))
                    {
                        this.SystemError = (int)SYSTEM_ERROR.OUTPUT_DIRECTORY_DOES_NOT_EXIST;
                        this._Error = "Output directory does not exist";
                        _Runnable = false;
                    }
                    break;

                // The script path is stored and the test name is built from it even when the file
                // is missing. Only Runnable and the error code show the failure.
                case 's':
                    this.CurrentFilePlay = value;
                    if (!File.Exists(this.CurrentFilePlay))
                    {
                        this.SystemError = (int)SYSTEM_ERROR.TEST_FILE_DOES_NOT_EXIST;
                        this._Error = "Test file does not exist";
                        _Runnable = false;
                    }
                    BuildTestName();
                    break;

                case 'c':
                    this._DeviceSetupFile = value;
                    if (!File.Exists(this._DeviceSetupFile))
                    {
                        this.SystemError = (int)SYSTEM_ERROR.CONFIGURATION_FILE_DOES_NOT_EXIST;
                        this._Error = "Com setup file does not exist";
                        _Runnable = false;
                    }
                    break;

                case 't':
                    this._WaitForClosing = true;
                    break;

                // All three naming flags are cleared first, so only the letters given turn on. For
                // example, "--f dT" enables the date-time and test-name parts and disables the
                // device name. An empty value disables all three.
                case 'f':

                    this.FixFileNameDateTime = false;
                    this.FixFileNameTestName = false;
                    this.FixFileNameDeviceName = false;

                    foreach (char C in (value.Replace(" ", "").ToCharArray()))
                    {
                        switch (C)
                        {
                            case 'D':
                            case 'd':
                                this.FixFileNameDateTime = true;
                                break;

                            case 'T':
                            case 't':
                                this.FixFileNameTestName = true;
                                break;

                            case 'N':
                            case 'n':
                                this.FixFileNameDeviceName = true;
                                break;

                            // An unknown letter records the error, but the loop goes on, so valid
                            // letters after it are still applied.
                            default:
                                this.SystemError = (int)SYSTEM_ERROR.FILENAME_OPTION_UNKNOWN;
                                this._Error = "Fix file name option error use (Dd) for Date & Time (Tt) for test name (nN) for Device Name";
                                _Runnable = false;
                                break;
                        }
                    }
                    break;

                // The value lists device setup files separated by ';', with empty entries dropped.
                // This catch only covers the split, because LoadDevices reports its own failures.
                case 'd':
                    try
                    {
                        List<string> deviceParam = value.Trim().Split(new char[] { ';' },
                            StringSplitOptions.RemoveEmptyEntries).ToList();
                        LoadDevices(deviceParam);
                    }
                    catch
                    {
                        this.SystemError = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                        this._Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    break;

                // Only the first ';'-separated entry is kept as the assistance file. An empty
                // value makes the [0] index throw, which lands in the catch below.
                case 'a':
                    try
                    {
                        this.CurrentAssistance = value.Trim().Split(new char[] { ';' },
                            StringSplitOptions.RemoveEmptyEntries).ToList()[0];
                        
                        // Runnable is assigned, not only cleared, here: an existing file sets it
                        // back to true, and a missing one sets it false without recording a
                        // SystemError code.
                        _Runnable = File.Exists(this.CurrentAssistance);    
                    }
                    catch(Exception e)
                    {
                        this._Error = "Bad arguments in assistance loading -a";
                        _Runnable = false;
                        log.SetError(e);
                        return false;
                    }
                    break;

                default:
                    this.SystemError = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                    this._Error = "Option Unknown";
                    _Runnable = false;
                    break;
            }

            // LightEvent is set on every call whose Error is still empty after the option, not
            // once per run.
            if (this._Error.Count() == 0)
            {
                Tools.AppSettings.LightEvent = true;
                return true;
            }
                
            return false;
        }
        /// <summary>
        /// Deserializes an AssistanceStationIdentity from the XML file in CurrentAssistance,
        /// registers it with the application session, then starts its interface as an ASSISTANCE
        /// stream. Errors go to Error and the log; SystemError is not changed.
        /// </summary>
        public bool LoadAssistance()
        {
            string AssistanceToLoad = this.CurrentAssistance;
            try
            {
                if(File.Exists(AssistanceToLoad))
                {
                    var serializer = new XmlSerializer(typeof(AssistanceStationIdentity));
                    var reader = new StreamReader(AssistanceToLoad);
                    var AssInst = (AssistanceStationIdentity)serializer.Deserialize(reader);
                    reader.Close();

                    // When there is no application session, the null-conditional chain yields
                    // false and the "Cannot load" branch is taken.
                    if (AppSession.GetApplicationSession()?.AddAssitance(AssInst) ?? false)
                    {
                        // The interface is looked up by the name read from the XML file, so that
                        // name must match what AddAssitance registered.
                        if (!GSM.Manager.GetAssistanceInterface(AssInst.AssistanceName).Start(StreamRouter.TYPE.ASSISTANCE))
                        {
                            this._Error = string.Format("Cannot start {0}\nPlease verify port availability", AssInst.AssistanceName);
                            _Runnable = false;
                            log.SetError(_Error);
                        }

                    }
                    else
                    {
                        this._Error = string.Format("Cannot load {0}\nPlease verify port availability", AssInst.AssistanceName);
                        _Runnable = false;
                        log.SetError(_Error);
                    }                   
                    // Returns the shared _Runnable flag, so a failure recorded earlier by an
                    // option also makes a successful load return false.
                    return _Runnable;
                }
                else
                {
                    this._Error = string.Format("Load assistance has failed, file {0} does not exists", AssistanceToLoad);
                    _Runnable = false;
                    log.SetError(_Error);
                    return false;
                }
            }
            catch(Exception e)
            {
                this._Error = string.Format("Load assistance has failed");
                _Runnable = false;
                log.SetError(e);
                return false;
            }
        }
        /// <summary>
        /// Replaces LDevicesForTest with one device per setup file, allowing 1 to 4 files. It stops
        /// at the first file that cannot be built. Devices added before that point stay in the
        /// list, and DeviceProvided stays unset.
        /// </summary>
        public bool LoadDevices(List<string> SessionBuild)
        {
            try
            {
                this.LDevicesForTest.Clear();
                this.SessionNameProvided = "Automation";

                // A null, empty or five-entry list fails before any file is read, leaving the
                // device list empty.
                if ((SessionBuild == null) || (SessionBuild.Count == 0) || (SessionBuild.Count > 4))
                {
                    this.SystemError = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                    this._Error = string.Format("load device, session parameters are not consistant");
                    _Runnable = false;
                    return false;
                }

                foreach (string device in SessionBuild)
                {
                    RoverStationIdentity x = BuildDevice(device.Trim());

                    // A device is kept only while SystemError is still NO_ERROR, so an error code
                    // set before this call, even by another option, also rejects a valid file.
                    if ((x != null) && (this.SystemError == (int)SYSTEM_ERROR.NO_ERROR))
                    {
                        this.LDevicesForTest.Add(x);
                    }
                    else
                    {
                        this._Error = string.Format("Cannot load device file {0}", device);
                        _Runnable = false;
                        return false;
                    }
                }
                // Set only after every file built successfully. The session name was already set
                // to "Automation" on entry, whatever the outcome.
                this.DeviceProvided = true;
            }
            catch (Exception e)
            {
                // A non-zero code is replaced by COM_PARAMETER_ERROR, while NO_ERROR is left
                // unchanged, so an exception alone does not set a code.
                if (SystemError != (int)SYSTEM_ERROR.NO_ERROR)
                {
                    this.SystemError = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                }
                this._Error = string.Format("Cannot load device file {0} ", e.ToString());
                _Runnable = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on every timer tick. If the stop file exists, it raises the global
        /// AppSettings.AbortTest flag and leaves the timer running.
        /// </summary>
        void StopFileNameTimer_Elapsed(object o, EventArgs e)
        {
            log.SetInfo("check Abort test by file : {0}", AppStandAloneTester.GetInstance().StopFileName);

            if (File.Exists(StopFileName))
            {
                log.SetError("Abort test by file :  {0}", AppStandAloneTester.GetInstance().StopFileName);
                AppSettings.AbortTest = true;
            }
        }

        /// <summary>
        /// Derives the test name from the script file name minus its last extension. For example,
        /// "C:\tests\gps.fix.scr" gives "gps.fix", and a name with no dot is kept whole.
        /// </summary>
        public void BuildTestName()
        {
            try
            {
                this._TestName = Path.GetFileName(this.CurrentFilePlay);

                // LastIndexOf finds the final dot, so only the last extension is removed. A name
                // such as ".scr" becomes empty here and then gets the default below.
                int datPos = this._TestName.LastIndexOf('.');

                if(datPos >= 0)
                    this._TestName = this._TestName.Remove(datPos);

            }
            catch (ArgumentException e)
            {
                this.SystemError = (int)SYSTEM_ERROR.TEST_NAME_CANNOT_BE_COMPUTED;
                this._Error = "Cannot build test name : " + e.ToString();
                _Runnable = false;
            }
            finally
            {
                // Runs even after a caught failure, so GetTestName returns "TestNoName" rather
                // than an empty value.
                if (string.IsNullOrEmpty(this._TestName))
                    this._TestName = "TestNoName";
            }
        }
        /// <summary>
        /// Builds one device from an XML setup file. It returns null and sets SystemError on
        /// failure: COM_FILE_DOES_NOT_EXIST for a missing file, or COM_FILE_CONTENT_ERROR for any
        /// read, deserialize or factory exception.
        /// </summary>
        private RoverStationIdentity BuildDevice(string FileName)
        {
            if (!File.Exists(FileName))
            {
                this.SystemError = (int)SYSTEM_ERROR.COM_FILE_DOES_NOT_EXIST;
                return null;
            }

            try
            {

                var serializer = new XmlSerializer(typeof(TTestPlanDevices));
                TTestPlanDevices TestPlanDevices;
                var reader = new StreamReader(FileName);
                TestPlanDevices = (TTestPlanDevices)serializer.Deserialize(reader);
                reader.Close();

                // The product id comes from the file, while the version is a fresh VersionNumber
                // and not one read from the device.
                TeseoInfo Info = new TeseoInfo(TestPlanDevices.product_id, new VersionNumber());
                // A debug decoder list is passed only when the file names a DEBUG_PORT. Otherwise
                // null is passed for both the port and the decoders.
                return RoverStationIdentity.Factory(TestPlanDevices.DeviceName, Info, TestPlanDevices.CTRL_PORT, TestPlanDevices.ControlPortProtocol, TestPlanDevices.DEBUG_PORT, TestPlanDevices.DEBUG_PORT != null ? new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.DEBUG } : null, false, "", null);
          
            }
            catch (Exception e)
            {
                this.SystemError = (int)SYSTEM_ERROR.COM_FILE_CONTENT_ERROR;
                log.SetError("TTestPlanDevices cannot be loaded " + e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Only the stop-file timer is released. The flag makes later calls do nothing, and the
        /// timer field is nulled so it is not disposed twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing )
                    {
                        if (StopFileNameTimer != null)
                        {
                            StopFileNameTimer.Dispose();
                            StopFileNameTimer = null;
                        }
                    }
                this.disposed = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern: it releases managed resources, then tells the garbage
        /// collector that no finalizer call is needed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
