/*
 * Holds application-wide state as static members: the loaded preferences, equipment ports, a debug
 * instance, test flags and a thread-safe ID counter. Load must run first. It rebuilds Settings,
 * points the payload folders at absolute paths under the application base directory and checks
 * that they exist. Most other members read Settings.User or Settings.GNSS. News, Trace and Memory
 * each open their own log file in Settings.User.ApplicationLogFile when they first write, and each
 * guards it with its own lock. Every file name carries a timestamp and the process tag from
 * BuildComName. News and Trace also empty their file once it grows past 5,000,000 bytes. The
 * remaining members check window overlap, remember log folders and forward calls to
 * Tools.AppSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using AlraLio.CYRIVEL;
using System.Drawing;
using AlraLio.DataTestPlan;
using System.Xml.XPath;
using AlraLio.Utils;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.Threading;
using VersionNumber = Tools.VersionNumber;
using Tools;

namespace AlraLio
{
    /// <summary>
    /// Settings specific for the project
    /// </summary>
    public static partial class AppSettings
    {
        /// <summary>
        /// Created by Load only while still null, so it survives repeated Load calls; DebugInstance
        /// exposes it read-only.
        /// </summary>
        private static AppDebug _AppDebug = null;
        public static object GUI = new object();
        public static TVariableCollection VarCol = new TVariableCollection();
        /// <summary>
        /// Ports keyed by name; EquipmentPortClose walks every value to end its log and leave it.
        /// </summary>
        public static Dictionary<string, TEquipmentPort> EquipmentPort = new Dictionary<string, TEquipmentPort>();
        public static int TestPlanResult { get; set; }
        private static bool _TimeStampLogs;
        private static bool _GNSSDebugPanel;
        private static Data.TConfiguration _TConfiguration;
        private static UInt64 _UID;
        public static TStandAloneTester Tester;
        public static FormLogView AppLogView;
        public static DateTime DT_PreviousNMEA = DateTime.Now;
        public static DateTime DT_PreviousDEBUG = DateTime.Now;
        /// <summary>
        /// Does all logs must be stamped with their time
        /// </summary>
        public static bool TimeStampLogs
        {
            get
            {
                return _TimeStampLogs;
            }
            set
            {
                _TimeStampLogs = value;
            }
        }

        /// <summary>
        /// Does NMEA Debug Panel must be enabled
        /// </summary>
        public static bool GNSSDebugPanel
        {
            get
            {
                return _GNSSDebugPanel;
            }
            set
            {
                _GNSSDebugPanel = value;
                
            }
        }
        /// <summary>
        /// Retrieves the current debug object
        /// </summary>
        public static AppDebug DebugInstance
        {
            get
            {
                return _AppDebug;
            }
        }

        public static Data.TConfiguration AppTConfiguration
        {
            get
            {
                return _TConfiguration;
            }
            set
            {
                _TConfiguration = value;
            }
        }

        /// <summary>
        /// Converts between the hex text in Settings.GNSS.BinTrigger and a 16-bit number: "1F"
        /// reads as 31, and setting 31 stores "1F" (uppercase, no prefix). Text that is not valid
        /// hex or exceeds FFFF makes the getter throw, and Settings must be loaded before either
        /// accessor is used.
        /// </summary>
        public static UInt16 TbinTriggerCommandId
        {
            get
            {
                    return UInt16.Parse(Settings.GNSS.BinTrigger, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                Settings.GNSS.BinTrigger = value.ToString("X");
            }
        }

        /// <summary>
        /// Replaced with a new Preferences object on every Load; members that read Settings.User or
        /// Settings.GNSS depend on Load having run.
        /// </summary>
        public static Preferences Settings { get; set; }

        /// <summary>
        /// An ID unique in the application to add an ID to logs for example
        /// </summary>
        public static UInt64 UID
        {
            // Each read increments the counter before returning it, so the first caller gets 1 and
            // the next gets 2, and two threads never receive the same value; reading the property
            // twice consumes two IDs.
            get
            {
                lock (_LockUID)
                {
                    _UID++;
                    return _UID;
                }
            }
        }
        /// <summary>
        /// Set to "Nom" by Load.
        /// </summary>
        public static string NoKey { get; set; }

        /// <summary>
        /// Calcul an offset for sent binary message depending on the type of device. BC1 with one constellation will get 0x1020 for first message then 0x1040 the orther
        /// </summary>
        public static int OffsetDBIndexMultiplicity { get; set; }

        /// <summary>
        /// Check if user clicked on leave in between 
        /// </summary>
        public static bool LeaveInProgress { get; set; }

        /// <summary>
        /// Cancelator manager, allow to cancel test in progress
        /// </summary>
        public static CancelatorManager CanMag = new CancelatorManager();

        /// <summary>
        /// Abrot current running testplan
        /// </summary>
        public static bool AbortTest { get; set; }

        /// <summary>
        /// an object for lock 
        /// </summary>
        private static object _LockUID = new object();
        public static bool LightEvent = false;
        private static bool HELP_ENABLE;
        /// <summary>
        /// Is the instant helper is enable.
        /// </summary>
        public static bool HelpEnable
        {
            get { return HELP_ENABLE; }
            // Writes only when the value actually changes; an equal value leaves the field
            // untouched.
            set
            {
                if (HELP_ENABLE != value)
                {
                    HELP_ENABLE = value;
                }
            }
        }
        /// <summary>
        /// Mother form object
        /// </summary>
        public static Form ChildFrame { get; set; }  

        /// <summary>
        /// Shared result buffer for GetAllControls, which appends to it on every call;
        /// MotherFrameIntersection clears it before each walk so forms from an earlier check do not
        /// linger.
        /// </summary>
        static List<Control> ControlList = new List<Control>();

        /// <summary>
        /// Collects recursively all the forms held by a container.
        /// </summary>
        static List<Control> GetAllControls(Control container)
        {
            // Recurses into each child before testing it, so forms nested at any depth under the
            // container are collected, while other controls are only traversed.
            foreach (Control c in container.Controls)
            {
                GetAllControls(c);
                if (c is Form)
                    ControlList.Add(c);
            }
            // Returns the shared list itself rather than a copy.
            return ControlList;
        }
        /// <summary>
        /// Check the inersection betwwem mother frame and the child one if a mother exists (no parents in fact)
        /// </summary>
        public static bool MotherFrameIntersection()
        {

            // Reset first because GetAllControls only ever appends.
            ControlList.Clear();
            Boolean FrameOverlap = false;
            // A child without a parent container is treated as never overlapping; ChildFrame
            // itself must already be set or this line throws.
            if (ChildFrame.Parent != null)
            {

                // A minimized child reports no overlap without examining its siblings.
                if (ChildFrame.WindowState == FormWindowState.Minimized)
                    return false;
                List<Control> allControl = GetAllControls(ChildFrame.Parent);
                // Bounds are taken in the parent's client coordinates, the same space as the
                // sibling forms compared below.
                System.Drawing.Rectangle ChildRec = new System.Drawing.Rectangle(ChildFrame.Left, ChildFrame.Top, ChildFrame.Width, ChildFrame.Height);
                // The cast to Form holds because GetAllControls keeps only forms.
                foreach (Form ctrl in allControl)
                {
                    // Skips the child itself and hidden forms, so only visible siblings count.
                    if (ctrl != ChildFrame && ctrl.Visible == true)
                    {
                        System.Drawing.Rectangle rec = new System.Drawing.Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);
                        // Rectangle.IntersectsWith needs a shared area, not just a shared edge: a
                        // child at Left 0 with Width 100 overlaps a sibling at Left 50, but not
                        // one at Left 100.
                        if (ChildRec.IntersectsWith(rec))
                        {
                            FrameOverlap = true;
                            // The first overlap is enough to answer true.
                            break;
                        }
                    }
                }
            }
            return FrameOverlap;
        }

        /// <summary>
        /// Determines where to save logs
        /// </summary>
        /// <returns>a path where to save logs</returns>
        public static string GiveBestLogPath()
        {
            string BestLogPath = null;
            // Falls back to the default LogPath when no NMEA log path has been remembered yet or
            // the remembered folder no longer exists.
            if (Settings.User.LastNMEALogPath == "" || !Directory.Exists(Settings.User.LastNMEALogPath))
            {
                BestLogPath = Settings.User.LogPath;
            }
            else
            {
                BestLogPath = Settings.User.LastNMEALogPath;
            }
            return BestLogPath;
        }

        /// <summary>
        /// Store NMEA Log path a date
        /// </summary>
        /// <param name="LastLogFile"></param>
        public static void StoreLastLogFile(string LastLogFile)
        {
            // The value stored here is later tested as a directory by GiveBestLogPath.
            if (Settings.User.LastNMEALogPath != LastLogFile)
            {
                Settings.User.LastNMEALogPath = LastLogFile;
            }
        }

        /// <summary>
        /// Application mapping to defien a new application for product into TS 
        /// </summary>
        public static Dictionary<string, string> AppApplicationAlias
        {
            get;
            set;
        }
  

        public static void EquipmentPortClose(ref String info)
        {
            // Each port first ends its log and then leaves; the same info string reference is
            // passed to every port in turn.
            foreach (TEquipmentPort Port in EquipmentPort.Values)
            {
                Port.EndLog();
                Port.Leave(ref info);
            }
        }

        /// <summary>
        /// All Constellatin name
        /// </summary>
        public static List<string> SatTypeLabel
        {
            get
            {
                // A new list is built on each read, so callers may change it freely; the order is
                // GPS, GLONASS, BAS, COMPASS, GALILEO.
                List<string> constList = new List<string>();
                constList.Add("GPS");
                constList.Add("GLONASS");
                constList.Add("BAS");
                constList.Add("COMPASS");
                constList.Add("GALILEO");
                return constList;
            }
        }

        public static Int64 TMsgAlloc { get; set; }
        public static Int64 TMsgFree { get; set; }
        public static int loop { get; set; }
        /// <summary>
        /// Counts message allocations (ope true) and releases (ope false) under a shared lock, and
        /// on every 1000th call traces both totals before counting that call.
        /// </summary>
        public static void TMessage( bool ope )
        {
            // The lock object is created on first use.
            if (LO == null)
                LO = new object();
            lock (LO)
            {
                loop++;
                // loop wraps from 1000 back to 0, so a trace line is emitted once per thousand
                // calls.
                if( loop == 1000 )
                {
                    loop = 0;
                    AlraLio.AppSettings.Trace(AppEnv.AppModule.NOT_AFFECTED,"alloc : "+ TMsgAlloc.ToString() +" free : "+ TMsgFree.ToString());             
                }
                if (ope == true)
                    TMsgAlloc++;
                else
                    TMsgFree++;
            }
        }

        private static object LO;

        /// <summary>
        /// Load all application settings
        /// </summary>
        public static Boolean Load()
        {
            // ret tracks only whether the six payload folders exist; it affects the result only
            // through the dialog below.
            Boolean ret = true;
            Boolean AppDebugWasNull;
            StringBuilder PathException = new StringBuilder();
            // Resets runtime flags and the alias map to their defaults on every call.
            OffsetDBIndexMultiplicity = 0;
            _TimeStampLogs = true;
            _GNSSDebugPanel = false;
            NoKey = "Nom";
            AppApplicationAlias = new Dictionary<string, string>();

            // Set Debug mode
            string DebugActivated = Environment.GetEnvironmentVariable("ST_GNSS_VIEWER_DEBUG");
            // The panel is enabled only when the variable equals the exact lowercase text true; an
            // unset variable compares as unequal and leaves the panel off.
            if ((string.Compare(DebugActivated, "true") == 0))
            {
                _GNSSDebugPanel = true;
            }
            
            // Create Debug Instance
            if (_AppDebug == null)
            {
                // AppDebugWasNull records whether this call created the debug instance; it becomes
                // the return value.
                _AppDebug = new AppDebug();
                AppDebugWasNull = true;
            }
            else
            {
                AppDebugWasNull = false;                
            }
            
            //Create settings
            Settings = new Preferences();
            // A fresh Preferences discards any earlier values, and the remembered paths are then
            // cleared explicitly.
            Settings.User.LastNMEALogPath = "";
            Settings.User.LastBinLogPath = "";
            Settings.User.LastDBLogPath = "";
            Settings.User.LastBinImagePath = "";
            Settings.User.LastScriptSWConfigPath = "";
            Settings.User.LastBinImageFile = "";
            Settings.User.LastScriptSWConfigFile = "";

            Settings.User.UseCustomNMEAPayload = false;
            Settings.User.CustomNMEAPayloadDir = "";
           
            // Payload, firmware settings and sample folders are made absolute under the
            // application's base directory; for example a base of C:\App\ gives
            // C:\App\NMEA_Payload\STA8088_7.
            Settings.User.STA8088_NMEA_PayloadDirR7 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload", "STA8088_7");
            Settings.User.STA8088_NMEA_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload", "STA8088_8");
            Settings.User.STA8090_NMEA_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload", "STA8089_8090");
            Settings.User.STA8088_STBIN_PayloadDirR7 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "STBIN_Payload", "STA8088_7");
            Settings.User.STA8088_STBIN_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "STBIN_Payload", "STA8088_8");
            Settings.User.STA8090_STBIN_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "STBIN_Payload", "STA8089_8090");
            
            Settings.User.ConfigFWSettingDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FW_Settings");
            Settings.User.TestPlanSampleDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests", "Samples");

            // Each missing payload folder is appended to PathException as the path followed by ";
            // " and clears ret; all six are checked, so the message lists every missing one.
            if (!Directory.Exists(Settings.User.STA8088_NMEA_PayloadDirR7))
            {
                PathException.Append(Settings.User.STA8088_NMEA_PayloadDirR7 + "; ");
                ret = false;
            }
            if (!Directory.Exists(Settings.User.STA8088_NMEA_PayloadDirR8))
            {
                PathException.Append(Settings.User.STA8088_NMEA_PayloadDirR8 + "; ");
                ret = false;
            }
            if (!Directory.Exists(Settings.User.STA8090_NMEA_PayloadDirR8))
            {
                PathException.Append(Settings.User.STA8090_NMEA_PayloadDirR8 + "; ");
                ret = false;
            }
            if (!Directory.Exists(Settings.User.STA8088_STBIN_PayloadDirR7))
            {
                PathException.Append(Settings.User.STA8088_STBIN_PayloadDirR7 + "; ");
                ret = false;
            }
            if (!Directory.Exists(Settings.User.STA8088_STBIN_PayloadDirR8))
            {
                PathException.Append(Settings.User.STA8088_STBIN_PayloadDirR8 + "; ");
                ret = false;
            }
            if (!Directory.Exists(Settings.User.STA8090_STBIN_PayloadDirR8))
            {
                PathException.Append(Settings.User.STA8090_STBIN_PayloadDirR8 + "; ");
                ret = false;
            }
            // Unlike the payload folders, a missing firmware settings folder is simply created and
            // does not affect ret.
            if (!Directory.Exists(Settings.User.ConfigFWSettingDir))
            {
                Directory.CreateDirectory(Settings.User.ConfigFWSettingDir);
            }
            // The dialog appears only when a payload folder is missing. Pressing OK forces a false
            // result; Cancel leaves the result as it was.
            if ((!ret) && (MessageBox.Show(string.Format("The following directory is not accessible: {0} The application will stop",PathException.ToString()), "Missing directory", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK))
            {
                AppDebugWasNull = false;
            }
            
            // Returns true only when this call created the debug instance and either all payload
            // folders exist or the user chose Cancel; a second Load call always returns false.
            return AppDebugWasNull;
        }

        /// <summary>
        /// Log news to file
        /// </summary>
        static private Object _LockAppLogNews = new Object();
        /// <summary>
        /// Opened by News on its first write and replaced when the file is emptied for size; all
        /// access goes through _LockAppLogNews.
        /// </summary>
        public static StreamWriter AppLogNews = null;
        /// <summary>
        /// Lines written since the last size check; News resets it to 0 once it passes 1000.
        /// </summary>
        public static int NewsLimits = 0;
        public static string NewsFileName;

        /// <summary>
        /// Log trace (FRAME) to file
        /// </summary>
        public static string TraceFileName;
        public static int TraceLimits = 0;
        static private Object _LockAppLogTrace = new Object();
        public static StreamWriter AppLogTrace = null;

        /// <summary>
        /// Log Memory trace to file
        /// </summary> 
        public static string MemoryFileName;
        static private Object _LockAppLogMemory = new Object();
        public static StreamWriter AppLogMemory = null;

        /// <summary>
        /// Written at the start of every News and Trace line.
        /// </summary>
        public static double UTCTimeReference = 0;

        /// <summary>
        /// Log news to file
        /// </summary>
        /// <param name="Module"> Module id </param>
        /// <param name="Trace"> String to trace </param>
        public static void News(AppEnv.AppModule Module, string Trace)
        {
            // Null text and modules ordered after NOT_AFFECTED are ignored silently.
            if (Trace == null)
                return;

            if (Module > AppEnv.AppModule.NOT_AFFECTED)
                return;

            bool lockTaken = false;
            try
            {
                // Monitor.Enter with lockTaken lets the finally block release the lock only if it
                // was actually acquired.
                Monitor.Enter(_LockAppLogNews, ref lockTaken);
                // Any failure while opening, writing or emptying the file is swallowed, so logging
                // never throws to the caller and the line is simply lost.
                try
                {
                    // The file is created when the first line is written. Its name joins the day,
                    // month and 12-hour clock time (format "hh"), "_Proc", the process tag from
                    // BuildComName and a fixed suffix, in the form
                    // dd_MM_hh_mm_ss_Proc4821_AppNewsLogs.txt.
                    if (AppLogNews == null)
                    {
                        if (!Directory.Exists(Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(Settings.User.ApplicationLogFile);
                        NewsFileName = System.IO.Path.Combine(Settings.User.ApplicationLogFile, DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_AppNewsLogs.txt");
                        AppLogNews = new StreamWriter(NewsFileName, false);
                    }

                    // The line holds the UTC reference, a colon, then the module name found by
                    // indexing AppEnv.AppModuleName with the module's integer value, " : " and the
                    // text.
                    AppLogNews.WriteLine(UTCTimeReference.ToString() + ":" + AppEnv.AppModuleName[(int)Module] + " : " + Trace);
                    // Flushed after every line so the file stays current even if the process stops
                    // abruptly.
                    AppLogNews.Flush();

                    // The counter is incremented before the comparison, so the size is checked on
                    // the 1001st line after each reset.
                    if ((NewsLimits += 1) > 1000) // check file size each 1000 lines
                    {
                        NewsLimits = 0;

                        FileInfo fi = new System.IO.FileInfo(NewsFileName);
                        // Past 5,000,000 bytes the file is closed, deleted and reopened empty
                        // under the same name, so earlier lines are discarded rather than
                        // archived.
                        if (fi.Length > 5000000)
                        {
                            AppLogNews.Close();
                            fi.Delete();

                            AppLogNews = new StreamWriter(NewsFileName, false);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_LockAppLogNews);
            }
        }

        /// <summary>
        /// Log trace (FRAME) to file. Overloaded function to get Device PORT and DRIVER names 
        /// </summary>
        /// <param name="Module"> Module id </param>
        /// <param name="Device"> Device name in term of PORT and DRIVER Device.PORT + "." + Device.DRIVER + "." + Device.RWTEXPORT + "." + Device.IXVIRO32PORT + "-" + Device.ERRORPORT</param>
        /// <param name="Info"> String to trace </param>
        public static void Trace(AppEnv.AppModule Module, string Device, string Info)
        {
            if ((Device == null) || (Info == null))
                return;

            // Wraps the device in a "[dev:...]" tag and hands off to the two-argument overload,
            // which applies the module filter and locking.
            Trace(Module, " [dev:" + Device + "] - " + Info);
        }

        /// <summary>
        /// Log trace (FRAME) to file
        /// </summary>
        /// <param name="Module"> Module id </param>
        /// <param name="Trace"> String to trace </param>
        public static void Trace(AppEnv.AppModule Module, string Trace)
        {
            // Uses the same filtering, locking, file naming and size check as News, but with its
            // own lock, counter and _AppTraceLogs file.
            if (Trace == null)
                return;

            if (Module > AppEnv.AppModule.NOT_AFFECTED)
                return;

            bool lockTaken = false;
            try
            {
                Monitor.Enter(_LockAppLogTrace, ref lockTaken);
                try
                {
                    if (AppLogTrace == null)
                    {
                        if (!Directory.Exists(Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(Settings.User.ApplicationLogFile);
                        TraceFileName = System.IO.Path.Combine(Settings.User.ApplicationLogFile, DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_AppTraceLogs.txt");
                        AppLogTrace = new StreamWriter(TraceFileName, false);
                    }

                    // Each line starts with the local wall-clock time to the millisecond, followed
                    // by the UTC reference and the module name.
                    AppLogTrace.WriteLine(DateTime.Now.ToString("[HH_mm_ss.fff] ") + " " + UTCTimeReference.ToString() + " " + AppEnv.AppModuleName[(int)Module] + " : " + Trace);
                    AppLogTrace.Flush();

                     if ((TraceLimits += 1) > 1000) // check file size each 1000 lines
                    {
                        TraceLimits = 0;

                        FileInfo fi = new System.IO.FileInfo(TraceFileName);
                        if (fi.Length > 5000000)
                        {
                            AppLogTrace.Close();
                            fi.Delete();

                            AppLogTrace = new StreamWriter(TraceFileName, false);
                        }
                    }

                 }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_LockAppLogTrace);
            }
        }

        /// <summary>
        /// Log Memory trace (of AppDomain) to file
        /// </summary>
        /// <param name="AD"> AppDomain </param>
        public static void Memory(AppDomain AD)
        {
            // No module filter applies here; only a null domain is ignored.
            if (AD == null)
                return;

            bool lockTaken = false;
            try
            {
                Monitor.Enter(_LockAppLogMemory, ref lockTaken);
                try
                {
                    // The header row is written once, when the file is created, giving a
                    // semicolon-separated table whose columns match the row below.
                    if (AppLogMemory == null)
                    {
                        if (!Directory.Exists(Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(Settings.User.ApplicationLogFile);
                        MemoryFileName = System.IO.Path.Combine(Settings.User.ApplicationLogFile, DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_Memory.txt");
                        AppLogMemory = new StreamWriter(MemoryFileName, false);

                        AppLogMemory.WriteLine("Time;" +
                            "SurvivedMemorySize;" +
                            "TotalAllocatedMemorySize;" +
                            "GC;" +
                            "TotalProcessorTime");
                    }

                    // The AppDomain monitoring properties throw unless
                    // AppDomain.MonitoringIsEnabled has been set, and GC.GetTotalMemory(true)
                    // forces a collection before measuring; any exception drops the row through
                    // the catch below. This file is never emptied for size.
                    AppLogMemory.WriteLine(DateTime.Now.ToString("[HH_mm_ss.fff] ") + ";" +
                        AD.MonitoringSurvivedMemorySize.ToString() + ";" + // in byte
                        AD.MonitoringTotalAllocatedMemorySize.ToString() + ";" + // in byte
                        System.GC.GetTotalMemory(true).ToString() + ";" +  // in byte                       
                        AD.MonitoringTotalProcessorTime);

                    AppLogMemory.Flush();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_LockAppLogMemory);
            }
        }

        /// <summary>
        /// 0 means no number has been drawn yet; Next(1, 10000) never returns 0, so the draw
        /// happens only once.
        /// </summary>
        static int randomNumber = 0;

        /// <summary>
        /// building unique id COM number for monolithic case
        /// </summary> 
        public static string BuildComName()
        {
            // The number is drawn once and reused, so every log file of the process shares the
            // same tag, between 1 and 9999.
            if (randomNumber == 0)
            {
                System.Random random = new Random();
                randomNumber = random.Next(1, 10000);
            }

            return randomNumber.ToString();
        }

        /// <summary>
        /// Folder of the suite under the per-user local application data folder (Tools.AppSettings)
        /// </summary>
        public static string GetLocalAppData(string SubFolder = "")
        {
            // Forwards to Tools.AppSettings with the same subfolder.
            return Tools.AppSettings.GetLocalAppData(SubFolder);
        }

        /// <summary>
        /// Folder of the suite under the roaming application data folder (Tools.AppSettings)
        /// </summary>
        public static string GetLocalUserData(string SubFolder = "")
        {
            return Tools.AppSettings.GetLocalUserData(SubFolder);
        }

        /// <summary>
        /// File of the resources folder (manuals, FAQ) (Tools.AppSettings)
        /// </summary>
        public static string GetRessourcesFolder(string SubFolder)
        {
            return Tools.AppSettings.GetRessourcesFolder(SubFolder);
        }

        private static string ApplicationLogFileGenerated = "";

        /// <summary>
        /// The application log file, built once per process in the folder of the user settings;
        /// null when the folder cannot be created.
        /// </summary>
        public static string UserApplicationLogFiles()
        {
            try
            {
                // Count() on a string counts its characters, so the name is built only while the
                // cached value is empty; later calls return the same path.
                if (ApplicationLogFileGenerated.Count() == 0)
                {
                    if (!Directory.Exists(Settings.User.ApplicationLogFile))
                        Directory.CreateDirectory(Settings.User.ApplicationLogFile);
                    ApplicationLogFileGenerated = Path.Combine(Settings.User.ApplicationLogFile, System.DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_TeseoSuiteLog.txt");
                }
                return ApplicationLogFileGenerated;
            }
            catch (System.Exception)
            {
                // Any failure, such as a folder that cannot be created, returns null and leaves
                // the cache empty, so the next call tries again.
                return null;
            }
        }

        /// <summary>
        /// Forwards to Tools.AppSettings.
        /// </summary>
        public static void AddVortexFilter(Tools.Vortex.Filter flt)
        {
            Tools.AppSettings.AddVortexFilter(flt);
        }

        public static void CloseVortex()
        {
            Tools.AppSettings.CloseVortex();
        }


        //maj 1.0.0.38
        public static AppDomain AD;

        /// <summary>
        /// Default reference antenna position strings, copied into each new UserSettings instance.
        /// </summary>
        public const string REF_LONG_ANT =    "01416.55162";
        public const string REF_LONG_DIR_ANT =    "E";
        public const string REF_LAT_ANT =     "4055.04798";
        public const string REF_LAT_DIR_ANT =    "N";
        public const string REF_HEI_ANT =     "88.4330700090124";
    }
}
