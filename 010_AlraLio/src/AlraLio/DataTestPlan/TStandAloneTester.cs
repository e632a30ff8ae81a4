/*
 * Reads command-line options for an unattended test run and, when a host:port option is given,
 * takes remote-control commands over a TCP server. The constructor joins all arguments, splits
 * them on "--" and passes each token to OptionSelected. OptionSelected records paths and file-name
 * flags, can start a stop-file polling timer, and loads device setups through LoadDevices and
 * BuildDevice. Each failure stores a SYSTEM_ERROR code in SystemErrror and most also store a
 * message in _Error and clear _Runnable, which callers read through the Get properties. Remote
 * text commands are parsed in the TCP data handler and raised as EvtRCV_Command, while unparseable
 * ones are answered with their numeric error code.
 */
namespace AlraLio.DataTestPlan
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using GMap.NET;
    using GMap.NET.WindowsForms;
    using GMap.NET.WindowsForms.Markers;
    using log4net;
    using ProtocolBinary;
    using ProtocolBinary.Frame;
    using ProtocolBinary.Message;
    using AlraLio;
    using AlraLio.DataTestPlan;
    using AlraLio.Devices;
    using AlraLio.Flasher;
    using AlraLio.Protocols;
    using AlraLio.Serialization;
    using ToolBoxDotNet;
    using ToolBoxDotNet.Reflection;

    public class TStandAloneTester : IDisposable
    {
        /// <summary>
        /// Holds the device setups loaded from the files named in a 'd' option. Each LoadDevices
        /// call clears it first.
        /// </summary>
        private List<TTestPlanDevices> _LDevicesForTest;
        private string _OutputLogs;
        private string _DeviceSetupFile;
        private string _FullArgue;
        /// <summary>
        /// These tokens come from splitting the joined arguments on "--". Each token starts with
        /// its option letter.
        /// </summary>
        private string[] _Argues;
        private string _Error;
        private bool _WaitForClosing;
        /// <summary>
        /// Set when more than one option token is parsed or TCP control is configured. It also
        /// turns off log time stamps.
        /// </summary>
        private bool _Activated;
        /// <summary>
        /// Cleared by most option and parse errors. It is never set back to true after
        /// construction.
        /// </summary>
        private bool _Runnable;
        /// <summary>
        /// Created by the 'x' option and released in Dispose.
        /// </summary>
        private System.Timers.Timer StopFileNameTimer;
        private bool disposed = false;
        /// <summary>
        /// Gives the text for codes 0 to 24, indexed directly by the numeric SystemErrror in
        /// GetErrorLabel. Entries must stay in the same order as SYSTEM_ERROR.
        /// </summary>
        private static string[] ErrorLabel = new string[] {
            "NO_ERROR",                                 //00 0
            "PARAMETER_ERROR",                          //01 1
            "TEST_FILE_DOES_NOT_EXIST",                 //02
            "TEST_FILE_CONTENT_ERROR",                  //03
            "TEST_FILE_COMPILATION_ERROR",              //04
            "TEST_FILE_EXECUTION_ERROR",                //05
            "COM_FILE_DOES_NOT_EXIST",                  //06
            "COM_FILE_CONTENT_ERROR",                   //07
            "COM_PARAMETER_ERROR",                      //08
            "CONFIGURATION_FILE_DOES_NOT_EXIST",        //09
            "CONFIGURATION_FILE_CONTENT_ERROR",         //10
            "PREFIX_FILENAME_ERROR",                    //11
            "OUTPUT_DIRECTORY_DOES_NOT_EXIST",          //12
            "FILENAME_OPTION_UNKNOWN",                  //13
            "TEST_NAME_CANNOT_BE_COMPUTED",             //14
            "INTERNAL_ERROR",                           //15
            "COMMAND_UNKNOWN",                          //16
            "CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING",   //17
            "NO_TEST_EXECUTION_IN_PROGRESS",            //18
            "NO_COM_PORT",                              //19
            "TEST_EXECUTION_HAS_BEEN_INTERRUPTED",      //20
            "TEST_FAIL",                                //21
            "NO_TEST_LOADED",                           //22
            "CANNOT_OPEN_COM_PORT",                     //23
            "DEVICE_MOUNTING_ERROR",                    //24
        };
        /// <summary>
        /// Codes 0 to 24 line up with ErrorLabel. The DEVICE values are 128 plus one separate bit
        /// per device (1, 2, 4, 8), for example DEVICE3_TEST_FAIL = 128 + 4 = 132.
        /// </summary>
        public enum SYSTEM_ERROR
        {
            NO_ERROR,                                   //00
            PARAMETER_ERROR ,                           //01
            TEST_FILE_DOES_NOT_EXIST,                   //02
            TEST_FILE_CONTENT_ERROR,                    //03
            TEST_FILE_COMPILATION_ERROR,                //04
            TEST_FILE_EXECUTION_ERROR,                  //05
            COM_FILE_DOES_NOT_EXIST,                    //06
            COM_FILE_CONTENT_ERROR,                     //07
            COM_PARAMETER_ERROR ,                       //08
            CONFIGURATION_FILE_DOES_NOT_EXIST,          //09
            CONFIGURATION_FILE_CONTENT_ERROR,           //10
            PREFIX_FILENAME_ERROR ,                     //11
            OUTPUT_DIRECTORY_DOES_NOT_EXIST ,           //12
            FILENAME_OPTION_UNKNOWN ,                   //13
            TEST_NAME_CANNOT_BE_COMPUTED ,              //14
            INTERNAL_ERROR,                             //15
            COMMAND_UNKNOWN ,                           //16
            CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING,     //17
            NO_TEST_EXECUTION_IN_PROGRESS ,             //18
            NO_COM_PORT ,                               //19
            TEST_EXECUTION_HAS_BEEN_INTERRUPTED ,       //20
            TEST_FAIL,                                  //21
            NO_TEST_LOADED,                             //22
            CANNOT_OPEN_COM_PORT,                       //23
            DEVICE_MOUNTING_ERROR,                      //24
            DEVICE_TEST_FAIL = 128,                     //80
            DEVICE1_TEST_FAIL = 129,                    //81
            DEVICE2_TEST_FAIL = 130,                    //82
            DEVICE3_TEST_FAIL = 132,                    //84
            DEVICE4_TEST_FAIL = 136,                    //88
        }

        /// <summary>
        /// Defaults are assigned before the options are parsed, so each option only overrides them.
        /// The TCP server is created after all tokens are handled, so 'h' may appear in any
        /// position.
        /// </summary>
        public TStandAloneTester(string[] args)
        {
            string[] separator = new string[1];
            separator[0] = "--";
            _WaitForClosing = false;
            _Runnable = true;

            _Error = "";
            SystemErrror = (int)SYSTEM_ERROR.NO_ERROR;
            LDevicesForTest = new List<TTestPlanDevices>();
            CurrentFilePlay = "";
            FixFileNameDateTime = false;
            FixFileNameTestName = true;
            FixFileNameDeviceName = true;
            RCV_HostName = "";
            // A port of -1 keeps the server off unless an 'h' option supplies a positive port.
            RCV_Port = -1;
            RCV_Server = null;
            if (args.Length > 0)
            {
                foreach (string Arg in args)
                {
                    AppSettings.Trace(AppEnv.AppModule.TEST_PLAN, "option : " + Arg);
                    // Each argument is followed by one space, so "--s a.stpt --c b.xml" becomes
                    // "--s a.stpt --c b.xml " and splits into "s a.stpt " and "c b.xml ".
                    _FullArgue += Arg + " ";
                }
                try
                {
                    _Argues = _FullArgue.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                }
                catch (Exception ex)
                {
                    _Error = "No parameters found" + ex.ToString();
                    SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                    return;
                }
                // More than one option token marks the run as activated.
                if (_Argues.Count() > 1)
                {
                    _Activated = true;
                    AppSettings.TimeStampLogs = false;
                }
                foreach (string A in _Argues)
                {
                    if (A.Count() > 0)
                    {
                        // The first character is the option letter, and Substring(2) skips that
                        // letter plus its separating space. For example, "s a.stpt " gives 's' and
                        // "a.stpt ".
                        OptionSelected(A.ToCharArray()[0], A.Substring(2));

                    }
                    else
                    {
                        // A token with no characters stops parsing and puts the usage text in
                        // _Error.
                        SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        _Error =
                        "--s [script path]\n" +
                        "--c [COM configuration file]\n" +
                        "--t ( pop-up if error before leave application)\n" +
                        "--f [dtn] (File name option for fix file)";
                        _Runnable = false;
                        return;
                    };
                }

                // A host name and a positive port are both needed. They can only come from a
                // well-formed 'h' option.
                if ((RCV_HostName.Length != 0) && (RCV_Port > 0))
                {
                    _Activated = true;
                    AppSettings.TimeStampLogs = false;
                    RCV_Server = new SolbeRen.TCP_Server();
                    RCV_Server.EvtTCPServerCnx += new SolbeRen.TCP_Server.TCPSocketEventHandler(RCV_Server_EvtTCPServerCnx);
                    RCV_Server.EvtTCPServerData += new SolbeRen.TCP_Server.TCPServerData(RCV_Server_EvtTCPServerData);
                    RCV_Server.TCP_Server_Load(RCV_HostName, RCV_Port);
                }
            }
        }

        /// <summary>
        /// Set by BuildTestName from the script file name.
        /// </summary>
        public string _TestName { get; set; }

        /// <summary>
        /// Holds a SYSTEM_ERROR value as an int. Each incoming remote command resets it to
        /// NO_ERROR.
        /// </summary>
        public int SystemErrror { get; set; }

        public string GetError { get { return _Error; } }

        public string GetDeviceSetupFile { get { return _DeviceSetupFile; } }

        public string GetOutputLog { get { return _OutputLogs; } }

        /// <summary>
        /// Set by the 't' option, and it can also be changed by callers.
        /// </summary>
        public bool GetWaitForClosing { get { return _WaitForClosing; } set { _WaitForClosing = value; } }
        public string GetTestName { get { return _TestName; } }

        public bool GetActivated { get { return _Activated; } }

        public bool GetRunnable { get { return _Runnable; } }

        /// <summary>
        /// Set by the 'f' option. Date/time is off by default, while test name and device name are
        /// on.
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
        /// Path polled by StopFileNameTimer. When this file exists, AppSettings.AbortTest is set.
        /// </summary>
        public string StopFileName { get; set; }

        public int StopFileNameTimerValue { get; set; }

        public bool PSTMVERinString { get; set; }

        public bool WaitForTTFFonly { get; set; }

        private string RCV_HostName { get; set; }

        private short RCV_Port { get; set; }

        public SolbeRen.TCP_Server RCV_Server { get; set; }

        public SolbeRen.TCP_Server.CnxSte RCV_CnxSte { get; set; }

        /// <summary>
        /// Parameters is null for PLAY_TEST, INTERRUPT_TEST and EXIT.
        /// </summary>
        public class RCV_CommandEventArgs : EventArgs
        {
            public RCV_CMD RCV_Cmd;
            public List<string> Parameters;
        }

        public enum RCV_CMD
        {
            LOAD_SESSION,
            LOAD_TEST,
            PLAY_TEST,
            INTERRUPT_TEST,
            LOAD_TEST_EXIT,
            EXIT,
        }

        public delegate void RCV_Command(object sender, RCV_CommandEventArgs e);

        /// <summary>
        /// Raised from the TCP data handler once for each recognised command.
        /// </summary>
        public event RCV_Command EvtRCV_Command;

        public List<TTestPlanDevices> LDevicesForTest
        {
            get { return _LDevicesForTest; }
            set { _LDevicesForTest = value; }
        }
        /// <summary>
        /// Translates the current numeric code through ErrorLabel.
        /// </summary>
        public string GetErrorLabel
        {
            get
            {
                return ErrorLabel[SystemErrror];
            }
        }
        public string CurrentFilePlay { get; set; }

        private void RCV_Server_EvtTCPServerCnx(object sender, SolbeRen.TCPSocketEventArgs e)
        {
            // Keeps the latest connection state reported by the server.
            RCV_CnxSte = e.e;
        }

        /// <summary>
        /// Turns one line of remote text into an EvtRCV_Command event. Only problems found while
        /// parsing are answered through ComputeRCV_Error.
        /// </summary>
        private void RCV_Server_EvtTCPServerData(object sender, SolbeRen.TCPServerEventArgs e)
        {
            SystemErrror = (int)SYSTEM_ERROR.NO_ERROR;

            /*  RCV Protocol
                LOAD_SESSION ses1;ses2;ses3;ses4
                LOAD_TEST c:/path/Test.stpt
                PLAY_TEST
                INTERRUPT_TEST
                LOAD_TEST_EXIT c:/path/Test.stpt
                EXIT
            */
            try
            {
                List<string> Parameters = new List<string>();
                string[] sDiv;
                string strCmd = e.News.Trim();

                // The first word is upper-cased before comparing, so "play_test" matches
                // PLAY_TEST. The whole word must match, so LOAD_TEST and LOAD_TEST_EXIT cannot be
                // confused.
                sDiv = strCmd.Split(' ');
                if (sDiv[0].ToUpper().Trim().CompareTo("LOAD_SESSION") == 0)
                {
                    try
                    {
                        // Everything after the first space is split on ';' into the session list.
                        // With no space, IndexOf returns -1, Remove throws, and the reply is
                        // PARAMETER_ERROR ("1").
                        Parameters = strCmd.Trim().Remove(0, strCmd.Trim().IndexOf(' ')).Split(';').ToList();
                    }
                    catch (Exception)
                    {
                        ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                        return;
                    }
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.LOAD_SESSION;
                    ArgCmd.Parameters = Parameters;
                    EvtRCV_Command(this, ArgCmd);

                }
                else if (sDiv[0].ToUpper().Trim().CompareTo("LOAD_TEST") == 0)
                {
                    try
                    {
                        // The remainder after the first space is kept as one parameter and is not
                        // split on ';'.
                        Parameters.Add(strCmd.Trim().Remove(0, strCmd.Trim().IndexOf(' ')));
                    }
                    catch (Exception)
                    {
                        ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                        return;
                    }
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.LOAD_TEST;
                    ArgCmd.Parameters = Parameters;
                    EvtRCV_Command(this, ArgCmd);
                }
                else if (sDiv[0].ToUpper().Trim().CompareTo("LOAD_TEST_EXIT") == 0)
                {
                    try
                    {
                        Parameters.Add(strCmd.Trim().Remove(0, strCmd.Trim().IndexOf(' ')));
                    }
                    catch (Exception)
                    {
                        ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                        return;
                    }
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.LOAD_TEST_EXIT;
                    ArgCmd.Parameters = Parameters;
                    EvtRCV_Command(this, ArgCmd);

                }
                else if (sDiv[0].ToUpper().Trim().CompareTo("PLAY_TEST") == 0)
                {
                    // Commands without arguments pass null Parameters, so handlers must not read
                    // the list for them.
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.PLAY_TEST;
                    ArgCmd.Parameters = null;
                    EvtRCV_Command(this, ArgCmd);
                }
                else if (sDiv[0].ToUpper().Trim().CompareTo("INTERRUPT_TEST") == 0)
                {
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.INTERRUPT_TEST;
                    ArgCmd.Parameters = null;
                    EvtRCV_Command(this, ArgCmd);

                }
                else if (sDiv[0].ToUpper().Trim().CompareTo("EXIT") == 0)
                {
                    RCV_CommandEventArgs ArgCmd = new RCV_CommandEventArgs();
                    ArgCmd.RCV_Cmd = RCV_CMD.EXIT;
                    ArgCmd.Parameters = null;
                    EvtRCV_Command(this, ArgCmd);
                }
                else
                {
                    // An unrecognised first word is answered with "16".
                    ComputeRCV_Error(SYSTEM_ERROR.COMMAND_UNKNOWN);
                }



            }
            catch (Exception)
            {
                // Any other exception while parsing or raising the event is answered with "1".
                ComputeRCV_Error(SYSTEM_ERROR.PARAMETER_ERROR);
                return;
            }

        }

        /// <summary>
        /// Sends the code as decimal text, for example "17" for
        /// CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING. RCV_Server must be non-null, and it only exists
        /// when an 'h' option started it.
        /// </summary>
        public void ComputeRCV_Error(SYSTEM_ERROR SysError)
        {
            RCV_Server.Answer(((int)SysError).ToString());
        }

        /// <summary>
        /// Returns true, and sets AppSettings.LightEvent, only when _Error is still empty after the
        /// option is handled. Nothing here clears _Error, so after one failing option every later
        /// call returns false.
        /// </summary>
        private bool OptionSelected(char Option, string value)
        {
            string[] TcpCmd;
            List<string> LFnOption;
            switch (Option)
            {
                case 'h':
                    // The value must be exactly "host:port", for example "localhost:5000".
                    TcpCmd = value.Split(':');
                    // Here only the code is set and true is returned. The host stays empty, so the
                    // constructor starts no server.
                    if (TcpCmd.Length != 2)
                    {
                        SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        return true;
                    }
                    RCV_HostName = TcpCmd[0];
                    try
                    {
                        // short.Parse rejects ports above 32767 as well as non-numeric text.
                        RCV_Port = short.Parse(TcpCmd[1]);
                    }
                    catch (Exception)
                    {
                        SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        _Error = "Bad arguments";
                        _Runnable = false;
                        return true;
                    }
                    break;
                case 'z':
                    PSTMVERinString = true;
                    break;

                case 'y':
                    WaitForTTFFonly = true;
                    break;
                case 'x':
                    // The value must be "file;milliseconds".
                    LFnOption = value.Split(';').ToList();
                    if (LFnOption == null || LFnOption.Count != 2)
                    {
                        SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        _Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    try
                    {
                        StopFileName = LFnOption[0];
                        StopFileNameTimerValue = int.Parse(LFnOption[1]);
                        // For example, "stop.txt;2000 " gives StopFileName "stop.txt" and an
                        // interval raised to 5000 ms. int.Parse accepts the trailing space left by
                        // the argument join.
                        if (StopFileNameTimerValue < 5000)
                        {
                            StopFileNameTimerValue = 5000;
                        }


                    }
                    catch (Exception)
                    {
                        SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                        _Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    // The timer starts during construction, so polling runs before any test is
                    // played.
                    StopFileNameTimer = new System.Timers.Timer();
                    StopFileNameTimer.Elapsed += new ElapsedEventHandler(StopFileNameTimer_Elapsed);
                    StopFileNameTimer.Interval = StopFileNameTimerValue;
                    StopFileNameTimer.Start();
                    break;
                case 'm':
                    MinimizeApplication = true;
                    break;

                case 'p':
                    PrefixFileName = true;
                    PrefixName = value;
                    break;
                case 'o':
                    _OutputLogs = value;
                    // The path is stored even when it does not exist. Only the error state records
                    // the problem.
                    if (!Directory.Exists(_OutputLogs))
                    {
                        SystemErrror = (int)SYSTEM_ERROR.OUTPUT_DIRECTORY_DOES_NOT_EXIST;
                        _Error = "Output directory does not exist";
                        _Runnable = false;

                    }
                    break;
                case 's':
                    CurrentFilePlay = value;
                    if (!File.Exists(CurrentFilePlay))
                    {
                        SystemErrror = (int)SYSTEM_ERROR.TEST_FILE_DOES_NOT_EXIST;
                        _Error = "Test file does not exist";
                        _Runnable = false;

                    }
                    // The test name is derived even when the script file is missing.
                    BuildTestName();
                    break;
                case 'c':
                    _DeviceSetupFile = value;
                    if (!File.Exists(_DeviceSetupFile))
                    {
                        SystemErrror = (int)SYSTEM_ERROR.CONFIGURATION_FILE_DOES_NOT_EXIST;
                        _Error = "Com setup file does not exist";
                        _Runnable = false;

                    }
                    break;
                case 't':
                    _WaitForClosing = true;
                    break;
                case 'f':
                    // All three flags are cleared first, so only the listed letters end up on. For
                    // example, "--f dt" enables date/time and test name and disables device name.
                    // An unknown letter records FILENAME_OPTION_UNKNOWN but the loop still handles
                    // the remaining letters.
                    FixFileNameDateTime = false;
                    FixFileNameTestName = false;
                    FixFileNameDeviceName = false;
                    foreach (Char C in value.Replace(" ", "").ToCharArray())
                    {
                        switch (C)
                        {
                            case 'D':
                            case 'd':
                                FixFileNameDateTime = true;
                                break;
                            case 't':
                            case 'T':
                                FixFileNameTestName = true;
                                break;
                            case 'N':
                            case 'n':
                                FixFileNameDeviceName = true;
                                break;
                            default:
                                SystemErrror = (int)SYSTEM_ERROR.FILENAME_OPTION_UNKNOWN;
                                _Error = "Fix file name option error use (Dd) for Date & Time (Tt) for test name (nN) for Device Name";
                                _Runnable = false;

                                break;
                        }
                    }
                    break;
                case 'd':
                    try
                    {
                        // The value has the form "session;dev1.xml;dev2.xml". Any exception during
                        // loading is reported as COM_PARAMETER_ERROR.
                        LFnOption = value.Split(';').ToList();
                        LoadDevices(LFnOption);
                    }
                    catch
                    {
                        SystemErrror = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                        _Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    break;
                // Any letter not handled above is an unknown option.
                default:
                    SystemErrror = (int)SYSTEM_ERROR.PARAMETER_ERROR;
                    _Error = "Option Unknown";
                    _Runnable = false;

                    break;

            }
            if (_Error.Count() == 0)
            {
                AppSettings.LightEvent = true;
                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// The first element is taken as the session name and removed from the caller's list; the
        /// rest must be 1 to 4 device setup files. For example, "S1;a.xml;b.xml" gives
        /// SessionNameProvided "S1" and two devices, and sets DeviceProvided.
        /// </summary>
        public bool LoadDevices(List<string> SessionBuild)
        {
            try
            {
                // Devices added before a failing file stay in the list when loading stops.
                LDevicesForTest.Clear();
                SessionNameProvided = SessionBuild[0];
                SessionBuild.RemoveAt(0);
                // The count is checked after the session name has been removed, so five device
                // files are rejected.
                if (SessionBuild == null || SessionBuild.Count == 0 || SessionBuild.Count > 4)
                {
                    SystemErrror = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                    _Error = "Bad arguments";
                    _Runnable = false;
                    return false;
                }
                foreach (string FileName in SessionBuild)
                {
                    TTestPlanDevices d = BuildDevice(FileName);
                    // Loading stops on a null device or on any nonzero SystemErrror, including a
                    // code left by an earlier option. The code set by BuildDevice is kept.
                    if (d == null || SystemErrror != 0)
                    {
                        _Error = "Bad arguments";
                        _Runnable = false;
                        return false;
                    }
                    else
                    {
                        LDevicesForTest.Add(d);
                    }
                }
                DeviceProvided = true;
            }
            catch (Exception)
            {
                // An empty input list makes SessionBuild[0] throw and ends up here.
                if (SystemErrror != 0)
                {
                    SystemErrror = (int)SYSTEM_ERROR.COM_PARAMETER_ERROR;
                }
                _Error = "Bad arguments";
                _Runnable = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on every timer tick and sets AppSettings.AbortTest each time the stop file exists.
        /// The timer keeps running afterwards.
        /// </summary>
        private void StopFileNameTimer_Elapsed(object o, EventArgs e)
        {
            AppSettings.Trace(AppEnv.AppModule.TEST_PLAN, "check Abort test by file : " + AppSettings.Tester.StopFileName);
            if (File.Exists(StopFileName))
            {

                AppSettings.Trace(AppEnv.AppModule.TEST_PLAN, "Abort test by file : " + AppSettings.Tester.StopFileName);
                AppSettings.AbortTest = true;
            }
        }

        /// <summary>
        /// Removes the last extension from the file name, so "C:\t\Run.v2.stpt" gives "Run.v2". An
        /// ArgumentException records TEST_NAME_CANNOT_BE_COMPUTED.
        /// </summary>
        public void BuildTestName()
        {
            try
            {
                _TestName = Path.GetFileName(CurrentFilePlay);
                int i = _TestName.LastIndexOf('.');
                if (i >= 0)
                {
                    _TestName = _TestName.Remove(i);
                };
            }
            catch (ArgumentException ex)
            {
                SystemErrror = (int)SYSTEM_ERROR.TEST_NAME_CANNOT_BE_COMPUTED;
                _Error = "Cannot build test name : " + ex.ToString();
                _Runnable = false;

            }
            finally
            {
                // Runs after an error as well, replacing an empty name with "TestNoName".
                if (_TestName.Length == 0)
                {
                    _TestName = "TestNoName";
                }
            }
        }

        /// <summary>
        /// Deserializes one XML device setup. On failure it returns null, with
        /// COM_FILE_DOES_NOT_EXIST or COM_FILE_CONTENT_ERROR set.
        /// </summary>
        private TTestPlanDevices BuildDevice(string FileName)
        {
            if (!File.Exists(FileName))
            {
                SystemErrror = (int)SYSTEM_ERROR.COM_FILE_DOES_NOT_EXIST;
                return null;
            }
            try
            {
                TTestPlanDevices TPD;
                XmlSerializer deserializer = new XmlSerializer(typeof(TTestPlanDevices));
                TextReader streamReader = new StreamReader(FileName);
                TPD = (TTestPlanDevices)deserializer.Deserialize(streamReader);
                streamReader.Close();
                return TPD;
            }
            catch (Exception ex)
            {
                SystemErrror = (int)SYSTEM_ERROR.COM_FILE_CONTENT_ERROR;
                AppSettings.News(AppEnv.AppModule.SYSTEM, "TTestPlanDevices cannot be loaded " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Writes a fixed sample device setup to FileName and returns it. A write failure is only
        /// logged, and the object is still returned.
        /// </summary>
        private TTestPlanDevices BuildFakeDevice(string FileName)
        {
            TTestPlanDevices TPD = new TTestPlanDevices();

            TPD.ControlPortBaudRate = "115200";
            TPD.ControlPortCOM = "COM26";
            TPD.ControlPortDataBits = "8";
            TPD.ControlPortParity = "None";
            TPD.ControlPortProtocol = "BINARY";
            TPD.ControlPortReadTimeOut = "1000";
            TPD.ControlPortStopBits = "One";

            TPD.DeviceName = "BOARD1";

            TPD.DebugPortBaudRate = "115200";
            TPD.DebugPortCOM = "COM27";
            TPD.DebugPortDataBits = "8";
            TPD.DebugPortParity = "None";
            TPD.DebugPortReadTimeOut = "1000";
            TPD.DebugPortStopBits = "One";

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TTestPlanDevices));
                TextWriter streamWriter = new StreamWriter(FileName);
                serializer.Serialize(streamWriter, TPD);
                streamWriter.Close();
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, "TTestPlanDevices cannot be stored " + ex.ToString());
            }
            return TPD;
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Only a disposing call releases the
        /// timer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (StopFileNameTimer != null)
                    {
                        StopFileNameTimer.Dispose();
                        StopFileNameTimer = null;
                    }

                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer work remains once the managed timer is released.
            GC.SuppressFinalize(this);
        }
    }

}
