/*
 * Keeps process-wide static state: the loaded Preferences, folder paths under the user profile,
 * counters and id generators, the registry of equipment ports, and three log files. Load has to
 * run first, because it creates Settings, which the log writers, TbinTriggerCommandId and the
 * path-choosing helpers read. Each log file is opened lazily on its first write inside
 * Settings.User.ApplicationLogFile. Its name carries the start time and the number from
 * BuildComName, so all logs of one process share that number. Every log has its own lock and
 * writer, and any exception while writing is caught and dropped inside the method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace Tools
{
    public static class AppSettings // must be a singleton
    {
        private static Boolean _TimeStampLogs;
        private static Boolean _GNSSDebugPanel;

        public static Int32 TestPlanResult { get; set; }

        /// <summary>
        /// Public and unlocked, unlike UID. FreeCounter pre-increments it, so the first read
        /// returns 1 and every read changes it.
        /// </summary>
        public static Int32 _FreeCounter = 0;

        public static Int32 FreeCounter
        {
            get { return ++_FreeCounter; }
        }
        /// <summary>
        /// Backing value for UID. It is only touched under _LockUID, so concurrent readers each get
        /// a distinct number, starting at 1.
        /// </summary>
        private static UInt64 _UID;

        private static Object _LockUID = new Object();

        public static Object GUI = new Object();

        /// <summary>
        /// Keyed registry of equipment ports. EquipmentPortClose walks its values but leaves the
        /// entries in place.
        /// </summary>
        public static Dictionary<String, TEquipmentPort> EquipmentPort = new Dictionary<string, TEquipmentPort>();

        public static Boolean TimeStampLogs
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
        public static Boolean GNSSDebugPanel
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
        /// Stored in Settings as hexadecimal text: "1F" reads as 31, and assigning 31 writes "1F".
        /// Parse throws on text that is not hex or that exceeds FFFF, and both accessors throw
        /// while Settings is null.
        /// </summary>
        public static UInt16 TbinTriggerCommandId
        {
            get { return UInt16.Parse(AppSettings.Settings.GNSS.BinTrigger, System.Globalization.NumberStyles.HexNumber); }
            set
            {
                AppSettings.Settings.GNSS.BinTrigger = value.ToString("X");
            }
        }

        public static Preferences Settings { get; set; }

        public static UInt64 UID
        {
            get
            {
                lock (_LockUID)
                {
                    _UID++;
                    return _UID;
                }
            }
        }

        public const String REF_LONG_ANT = "01416.55162";
        public const String REF_LONG_DIR_ANT = "E";
        public const String REF_LAT_ANT = "4055.04798";
        public const String REF_LAT_DIR_ANT = "N";
        public const String REF_HEI_ANT = "88.4330700090124";


        public static String NoKey { get; set; }

        public static Boolean LeaveInProgress { get; set; }

        public static Double UTCTimeReference { get; set; }


        public static Int32 OffsetDBIndexMultiplicity { get; set; }


        /// <summary>
        /// LocalApplicationData is the machine-local profile folder. Two fixed folder names are
        /// appended before SubFolder, and an empty SubFolder yields the product folder itself.
        /// </summary>
        public static string GetLocalAppData(string SubFolder = "")
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "DalbeRio", "Teseo_Suite", SubFolder);
        }
        /// <summary>
        /// Same layout, but under the roaming ApplicationData folder instead of the local one.
        /// </summary>
        public static string GetLocalUserData(string SubFolder = "")
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DalbeRio", "Teseo_Suite", SubFolder);
        }
        /// <summary>
        /// Documents folder plus SubFolder only; no product folders are inserted.
        /// </summary>
        public static string GetMyDocuments(string SubFolder = "")
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), SubFolder);
        }

        public static string GetIXVIRO32Binaries { get { return GetLocalAppData("IXVIRO32"); } }
        public static string GetRessourcesFolder(string SubFolder) { return Path.Combine(GetLocalAppData("Resources"), SubFolder); }
        public static string GetWizardFolder { get { return GetLocalAppData("Wizards"); } }
        /// <summary>
        /// Resolves to the same FW_Settings\WizardDataModel folder that Load stores in
        /// ConfigFWSettingDir and creates when it is missing.
        /// </summary>
        public static string GetDataModels { get { return Path.Combine(GetLocalAppData("FW_Settings"), "WizardDataModel"); } }

       

        public static Boolean AbortTest { get; set; }

        public static Boolean HelpEnable { get; set; }

        public static System.Windows.Forms.Form ChildFrame { get; set; }

        /// <summary>
        /// Walks the tree depth-first, recursing into every child before testing it, and adds only
        /// Forms to the shared ControlList, which it also returns. It never clears the list, so a
        /// caller must clear it first or earlier results pile up.
        /// </summary>
        private static List<System.Windows.Forms.Control> GetAllControls(System.Windows.Forms.Control container)
        {
            foreach (System.Windows.Forms.Control c in container.Controls)
            {
                GetAllControls(c);
                if (c as System.Windows.Forms.Form != null)
                {
                    ControlList.Add(c);
                }

            }

            return ControlList;
        }

        /// <summary>
        /// Shared accumulator for GetAllControls. Its contents are only meaningful right after a
        /// call that started from a cleared list.
        /// </summary>
        private static List<System.Windows.Forms.Control> ControlList = new List<System.Windows.Forms.Control>();

        /// <summary>
        /// Returns true when ChildFrame has a parent, is not minimized, and overlaps a visible Form
        /// found anywhere under that parent; otherwise it returns false. ChildFrame must be set, or
        /// reading its Parent throws.
        /// </summary>
        public static Boolean MotherFrameIntersection()
        {
            ControlList.Clear();
            Boolean _IsIntersected = false;

            if (ChildFrame.Parent != null)
            {
                if (ChildFrame.WindowState == FormWindowState.Minimized)
                {
                    return false;
                }

                List<System.Windows.Forms.Control> controlList = GetAllControls(ChildFrame.Parent);

                System.Drawing.Rectangle ChildFormRect = new System.Drawing.Rectangle(ChildFrame.Left, ChildFrame.Top, ChildFrame.Width, ChildFrame.Height);

                foreach (System.Windows.Forms.Control c in controlList)
                {
                    Form f = c as Form;
                    // ChildFrame itself is in the collected list and would always overlap its own
                    // rectangle, so it is skipped.
                    if (f != ChildFrame)
                    {
                        System.Drawing.Rectangle MotherFormRect = new System.Drawing.Rectangle(f.Left, f.Top, f.Width, f.Height);

                        // Returns on the first visible overlap. Hidden forms are ignored even when
                        // they cover the same area.
                        if ((f.Visible) && (ChildFormRect.IntersectsWith(MotherFormRect)))
                        {
                            return true;
                        }

                    }
                }



            }


            // Never set to true; this is reached only when there is no parent or nothing overlaps.
            return _IsIntersected;

        }

        /// <summary>
        /// Prefers the last NMEA log folder when it is non-empty and still exists; otherwise it
        /// falls back to the configured LogPath.
        /// </summary>
        public static String GiveBestLogPath()
        {
            if (AppSettings.Settings.User.LastNMEALogPath == "" || !Directory.Exists(AppSettings.Settings.User.LastNMEALogPath))
                return AppSettings.Settings.User.LogPath;
            return AppSettings.Settings.User.LastNMEALogPath;
        }

        /// <summary>
        /// Writes the setting only when the value differs, so repeated calls with the same path
        /// change nothing.
        /// </summary>
        public static void StoreLastLogFile(String LastLogFile)
        {
            if (AppSettings.Settings.User.LastNMEALogPath != LastLogFile)
            {
                AppSettings.Settings.User.LastNMEALogPath = LastLogFile;
            }
        }

        public static Dictionary<String, String> AppApplicationAlias { get; set; }

       
        /// <summary>
        /// Ends logging and then leaves each registered port in turn, passing the same info string
        /// by reference to every Leave call. The ports stay in EquipmentPort afterwards.
        /// </summary>
        public static void EquipmentPortClose(ref String info)
        {
            foreach (TEquipmentPort port in EquipmentPort.Values)
            {
                port.EndLog();
                port.Leave(ref info);
            }
        }




        /// <summary>
        /// Builds a new list on each read, so a caller may change its copy without affecting other
        /// callers.
        /// </summary>
        public static List<String> SatTypeLabel
        {
            get { return new List<String>() { "GPS", "GLONASS", "BAS", "COMPASS", "GALILEO" }; }
        }



        private static String ApplicationLogFileGenerated = "";



        /// <summary>
        /// Builds the application log file name once and caches it. It makes sure the folder exists
        /// but does not create the file. On any exception, for example while Settings is null, it
        /// returns null and leaves the cache empty, so the next call tries again.
        /// </summary>
        public static string UserApplicationLogFiles()
        {
            try
            {
                if (ApplicationLogFileGenerated.Count() == 0)
                {
                    if (!Directory.Exists(AppSettings.Settings.User.ApplicationLogFile))
                        Directory.CreateDirectory(AppSettings.Settings.User.ApplicationLogFile);
                    // Name pattern: day_month_hour_minute_second, then "_Proc" plus the
                    // BuildComName number. The "hh" is the 12-hour clock.
                    ApplicationLogFileGenerated = Path.Combine(AppSettings.Settings.User.ApplicationLogFile, System.DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_TeseoSuiteLog.txt");
                }
                return ApplicationLogFileGenerated;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// One lock per log file, so writers of the news, trace and memory logs never wait on each
        /// other.
        /// </summary>
        private static object _LockAppLogNews = new object();
        private static object _LockAppLogTrace = new object();
        private static object _LockAppLogMemory = new object();

        public static StreamWriter AppLogNews;
        /// <summary>
        /// Number of writes since the last size check of the news file; Newxs resets it after each
        /// check.
        /// </summary>
        public static Int32 NewsLimits;
        public static String NewsFileName;

        public static String TraceFileName;
        public static Int32 TraceLimits;
        public static StreamWriter AppLogTrace;


        public static String MemoryFileName;
        public static StreamWriter AppLogMemory;

        public static AppDomain AD;

        public static Boolean LightEvent = false;

        


        /// <summary>
        /// Appends one line to the news log in the form "UTCTimeReference:LABEL : text". Null text
        /// and modules above NOT_AFFECTED are rejected before the lock is taken.
        /// </summary>
        public static void Newxs(AppEnv.AppModule Module, String Trace)
        {
            if ((Trace == null) || (Module > AppEnv.AppModule.NOT_AFFECTED))
                return;

            lock (_LockAppLogNews)
            {
                try
                {
                    // The first write of the process opens the file. Settings must be loaded;
                    // otherwise the NullReferenceException is caught and the line is lost.
                    if (AppLogNews == null)
                    {
                        if (!Directory.Exists(AppSettings.Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(AppSettings.Settings.User.ApplicationLogFile);
                        NewsFileName = Path.Combine(AppSettings.Settings.User.ApplicationLogFile, System.DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_AppNewsLogs.txt");
                        // Passing false truncates any existing file of that name instead of
                        // appending to it.
                        AppLogNews = new StreamWriter(NewsFileName, false);

                    }

                    // Example: UTCTimeReference 1234.5, module GPS_DATA and text "fix" give
                    // "1234.5:GPS DATA : fix". The label is taken from AppEnv.AppModuleName by the
                    // enum value.
                    AppLogNews.WriteLine(UTCTimeReference.ToString() + ":" + AppEnv.AppModuleName[(Int32)Module] + " : " + Trace);
                    // Flushing after each line keeps the file current even if the process ends
                    // without closing the writer.
                    AppLogNews.Flush();
                    // The counter is incremented before the test, so the size check runs on the
                    // 1001st write, and then once every 1001 writes after each reset to 0.
                    if (((NewsLimits) += 1) > 1000)
                    {
                        NewsLimits = 0;
                        FileInfo fi = new FileInfo(NewsFileName);
                        // Above 5,000,000 bytes, the file is deleted and reopened empty under the
                        // same name, so earlier lines are discarded rather than rotated.
                        if (fi.Length > 5000000)
                        {
                            AppLogNews.Close();
                            fi.Delete();
                            AppLogNews = new StreamWriter(NewsFileName, false);
                        }
                        //perform log reset
                    }
                }
                catch (System.Exception ex)
                {
                    return;
                }
            }

        }

        /// <summary>
        /// Tag is ignored; every caller receives the same shared FakeDynLog instance.
        /// </summary>
        public static DynLog GetLiveLogs(String Tag)
        {
            return FakeDynLog;
        }
        public static DynLog FakeDynLog = new DynLog();
        

        public static Tools.WindowsForm.FormListString DLiveDebugWindows = null;
        /// <summary>
        /// Creates the window once, bound to FakeDynLog and hidden, then hands that same instance
        /// to every caller whatever the Tag.
        /// </summary>
        public static Tools.WindowsForm.FormListString GetLiveDebugWindows(String Tag)
        {
            if (DLiveDebugWindows == null)
            {
                DLiveDebugWindows = new WindowsForm.FormListString("", FakeDynLog, null);
                DLiveDebugWindows.Hide();
            }
            return DLiveDebugWindows;
        }

        
        
        
        /// <summary>
        /// Same scheme as Newxs, with its own file, counter and lock. Each line starts with the
        /// local clock, e.g. "[14_03_09.120]  1234.5 GPS DATA : fix", with two spaces because the
        /// format already ends with one.
        /// </summary>
        public static void Trace(AppEnv.AppModule Module, String Trace)
        {
            if ((Trace == null) || (Module > AppEnv.AppModule.NOT_AFFECTED))
                return;

            
            lock (_LockAppLogTrace)
            {
                try
                {
                    if (AppLogTrace == null)
                    {
                        if (!Directory.Exists(AppSettings.Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(AppSettings.Settings.User.ApplicationLogFile);
                        TraceFileName = Path.Combine(AppSettings.Settings.User.ApplicationLogFile, System.DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_AppTraceLogs.txt");
                        AppLogTrace = new StreamWriter(TraceFileName, false);

                    }

                    AppLogTrace.WriteLine((System.DateTime.Now).ToString("[HH_mm_ss.fff] ") + " " + UTCTimeReference.ToString() + " " + AppEnv.AppModuleName[(Int32)Module] + " : " + Trace);
                    AppLogTrace.Flush();
                    // Same 1001-write cadence and 5,000,000-byte reset as the news log.
                    if (((TraceLimits) += 1) > 1000)
                    {
                        TraceLimits = 0;
                        FileInfo fi = new FileInfo(TraceFileName);
                        if (fi.Length > 5000000)
                        {
                            AppLogTrace.Close();
                            fi.Delete();
                            AppLogTrace = new StreamWriter(TraceFileName, false);
                        }
                        //perform log reset
                    }
                }
                catch (System.Exception ex)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Appends one semicolon-separated row of memory figures for the given AppDomain; a null
        /// AppDomain writes nothing. Unlike the other logs, this file has no size limit, and the
        /// header row is written only when the file is first opened.
        /// </summary>
        public static void Memory(AppDomain AD)
        {
            if (AD == null)
                return;

            lock (_LockAppLogMemory)
            {
                try
                {
                    if (AppLogMemory == null)
                    {
                        if (!Directory.Exists(AppSettings.Settings.User.ApplicationLogFile))
                            Directory.CreateDirectory(AppSettings.Settings.User.ApplicationLogFile);
                        MemoryFileName = Path.Combine(AppSettings.Settings.User.ApplicationLogFile, System.DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_Proc" + BuildComName() + "_Memory.txt");
                        AppLogMemory = new StreamWriter(MemoryFileName, false);
                        AppLogMemory.WriteLine("Time;SurvivedMemorySize;TotalAllocatedMemorySize;GC;TotalProcessorTime");
                    }
                    // GC.GetTotalMemory(true) forces a collection before measuring, so each call
                    // can pause the process. The Monitoring properties throw
                    // InvalidOperationException unless AppDomain.MonitoringIsEnabled was set to
                    // true; that exception is swallowed and no row is written.
                    AppLogMemory.WriteLine((System.DateTime.Now).ToString("[HH_mm_ss.fff] ") + ";" + AD.MonitoringSurvivedMemorySize.ToString() + ";" + AD.MonitoringTotalAllocatedMemorySize.ToString() + ";" + GC.GetTotalMemory(true).ToString() + ";" + AD.MonitoringTotalProcessorTime);
                    AppLogMemory.Flush();

                }
                catch (System.Exception ex)
                {
                    return;
                }
            }
        }


        /// <summary>
        /// 0 means no number has been drawn yet. Next(1, 10000) returns 1 to 9999 and never 0, so
        /// the number is drawn once and every log file of the process carries it.
        /// </summary>
        private static Int32 randomNumber = 0;

        public static String BuildComName()
        {
            if (randomNumber == 0)
                randomNumber = (new Random()).Next(1, 10000);
            return randomNumber.ToString();
        }

        public static DateTime DT_PreviousNMEA = DateTime.Now;
        public static DateTime DT_PreviousDEBUG = DateTime.Now;


        /// <summary>
        /// Delegate that receives Information messages, defaulting to Tools.Vortex.Collect. Because
        /// this field has the same name as the type, the methods below qualify the type with Tools.
        /// to reach it.
        /// </summary>
        public static Action<ApplicationSystem.Information> Vortex = Tools.Vortex.Collect;

        public static void AddVortexFilter(Vortex.Filter flt)
        {
            Tools.Vortex.GetVortex().AddFilter(flt);
        }

        public static void CloseVortex()
        {
            Tools.Vortex.GetVortex().Close();

        }


        public static CancelatorManager CanMag = new CancelatorManager();


        /// <summary>
        /// Static fields initialize in textual order, so Vortex above is already set when this
        /// ErrorIO is built; moving this line above it would pass null. It reports under group
        /// SYSTEM and id MEMORY.
        /// </summary>
        private static ErrorIO logmem = new ErrorIO((int)ApplicationSystem.GroupID.SYSTEM, (int)ApplicationSystem.ID.MEMORY, Vortex);

        public static Int64 TMsgAlloc { get; set; }
        public static Int64 TMsgFree { get; set; }
        public static Int32 loop { get; set; }
        private static object LO;
        /// <summary>
        /// Counts an allocation when ope is true and a release when it is false. Every 1000th call
        /// first reports the totals so far through logmem. Example: with loop at 999, the next call
        /// raises it to 1000, resets it to 0, reports, and only then counts itself.
        /// </summary>
        public static void TMessage(Boolean ope)
        {
            if (LO == null)
                LO = new object();
            lock (LO)
            {
                loop++;
                if (loop == 1000)
                {
                    loop = 0;
                    logmem.SetInfo("alloc : " + TMsgAlloc.ToString() + " free : " + TMsgFree.ToString());
                }
                if (ope)
                    TMsgAlloc++;
                else
                    TMsgFree++;
            }
        }

        /// <summary>
        /// Resets the static state and builds Settings. It copies the stored proxy values into
        /// ProxyConfig and overrides the payload and firmware folders with fixed paths under local
        /// app data. It then checks that those folders exist. It returns false only when a payload
        /// folder is missing and the user answers OK; Cancel returns true and startup goes on.
        /// </summary>
        public static bool Load()
        {
            Boolean status = true;
            Boolean ConditionOk = true;
            StringBuilder MissingDirectoryList = new StringBuilder();
            OffsetDBIndexMultiplicity = 0;
            _TimeStampLogs = true;
            _GNSSDebugPanel = false;
            NoKey = "Nom";
            AppApplicationAlias = new Dictionary<string, string>();
            // Only the exact, case-sensitive value "true" enables the debug panel. An unset
            // variable compares as null and leaves the panel off.
            if (string.Compare(System.Environment.GetEnvironmentVariable("ST_GNSS_VIEWER_DEBUG"), "true") == 0)
            {
                _GNSSDebugPanel = true;        
            }

            
            Settings = new Preferences();
            // The saved proxy is in force from the start: the downloads read ProxyConfig.
            ProxyConfig.Type = Settings.User.ProxyType;
            ProxyConfig.Address = Settings.User.ProxyAddress;
            ProxyConfig.BypassOnLocal = Settings.User.ProxyBypassOnLocal;
            ProxyConfig.UseCredentials = Settings.User.ProxyUseCredentials;
            ProxyConfig.Username = Settings.User.ProxyUserId;
            ProxyConfig.Password = Settings.User.ProxyUserPwd;
            ProxyConfig.SaveCredentials = Settings.User.ProxySaveCredentials;


            // The custom payload choice is cleared on every start, whatever Preferences loaded.
            Settings.User.UseCustomNMEAPayload = false;
            Settings.User.CustomNMEAPayloadDir = "";

            // These paths replace any saved values. The escaped "\\" here and the verbatim @
            // strings below both produce single backslashes.
            Settings.User.STA8088_NMEA_PayloadDirR7 = GetLocalAppData("NMEA_Payload\\STA8088_7");
            Settings.User.STA8088_NMEA_PayloadDirR8 = GetLocalAppData("NMEA_Payload\\STA8088_8");
            Settings.User.STA8090_NMEA_PayloadDirR8 = GetLocalAppData("NMEA_Payload\\STA8089_8090");
            Settings.User.STA8100_NMEA_PayloadDirR9 = GetLocalAppData("NMEA_Payload\\STA8100");

            Settings.User.ConfigFWSettingDir = GetLocalAppData(@"FW_Settings\WizardDataModel");
            Settings.User.TestPlanSampleDir = GetLocalAppData(@"Tests\Samples");

            Settings.User.GNSSSetupIni = GetLocalAppData(@"GNSS\GNSSSetup.ini");



            // Each missing payload folder is appended as "path; " and marks failure. All four
            // folders are checked, so the message lists every missing one.
            if (!Directory.Exists(Settings.User.STA8088_NMEA_PayloadDirR7))
            {
                MissingDirectoryList.Append(Settings.User.STA8088_NMEA_PayloadDirR7 + "; ");
                ConditionOk = false;
            }

            if (!Directory.Exists(Settings.User.STA8088_NMEA_PayloadDirR8))
            {
                MissingDirectoryList.Append(Settings.User.STA8088_NMEA_PayloadDirR8 + "; ");
                ConditionOk = false;
            }
            
            if (!Directory.Exists(Settings.User.STA8090_NMEA_PayloadDirR8))
            {
                MissingDirectoryList.Append(Settings.User.STA8090_NMEA_PayloadDirR8 + "; ");
                ConditionOk = false;
            }
            
            if (!Directory.Exists(Settings.User.STA8100_NMEA_PayloadDirR9))
            {
                MissingDirectoryList.Append(Settings.User.STA8100_NMEA_PayloadDirR9 + "; ");
                ConditionOk = false;
            }


            // The firmware settings folder is created instead of being reported as missing.
            if (!Directory.Exists(Settings.User.ConfigFWSettingDir  ))
                Directory.CreateDirectory(Settings.User.ConfigFWSettingDir);


            // The dialog appears only when a folder is missing, because && stops before
            // MessageBox.Show when ConditionOk is true.
            if (!ConditionOk && (MessageBox.Show(String.Format("The following directory is not accessible: {0} The application will stop", MissingDirectoryList.ToString()),
                "Missing directory",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Hand) == DialogResult.OK))
            {
                status = false;
            }
            return status;
        }
	}
}
