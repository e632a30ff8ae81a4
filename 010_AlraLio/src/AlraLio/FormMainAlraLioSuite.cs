/*
 * Runs the main MDI window of the GNSS suite. The constructor shows a splash screen, loads
 * settings and builds the log, session setup and test plan windows. The Load handler then either
 * drives a remote test run or restores the last layout or auto-detects serial ports. Menu and
 * toolbar handlers act on the shared session from AppSession.GetApplicationSession() and on the
 * GNSSStationCore station manager: they open or toggle child windows, send start commands and
 * start or stop recordings. Right-clicking a toolbar button lists matching devices, and each entry
 * runs an action looked up by the button's position. Layouts are written and read with
 * BinaryFormatter as two objects, session first. Shutdown goes either through _CloseAndExit, which
 * ends the process, or through the FormClosing handler after a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using AlraLio.Utils;
using AlraLio.Serialization;
using AlraLio.Forms;
using Tools;
using Tools.MessageBoxes;
using Tools.GNSS;
using System.Reflection;
using GNSSStationCore;
using System.ComponentModel;
using System.Diagnostics;
using Decoder = GNSSStationCore.Decoder;

namespace AlraLio
{
    /// <summary>
    /// Hosts every tool window as an MDI child. The static splash property is shared by the
    /// constructor, the Load handler, port detection and the connect button, and each of them
    /// checks it for null before writing to it.
    /// </summary>
    public class FormMainAlraLioSuite : Form
    {
        /// <summary>
        /// Each member's value is an index into vecMessages, so the array entries must keep the
        /// same order as the members. Index 0 is the file dialog filter, the next two are dialog
        /// titles, and the rest are format strings taking one exception message.
        /// </summary>
        private enum EnumMessage
        {
            E_FILE_EXTENSION_SERIALIZATION = 0,
            E_SAVE_LAYOUT_TITLE,
            E_LOAD_LAYOUT_TITLE,
            E_EXC_LOAD_LAYOUT,
            E_EXC_SAVE_LAYOUT,
            E_EXC_DROP_DROWN_CLOSED_TSMAIN_DEVICE_SELECTED,
            E_EXC_HELP_USER_MANUAL_CLICK,
            E_EXC_HELP_FWCONFIG_MANUAL_CLICK,
        }

        #region private attributes

        // log 0 used to log memory leaks
        private static ErrorIO logmem = new ErrorIO((int)ApplicationSystem.GroupID.SYSTEM, (int)ApplicationSystem.ID.MEMORY, Vortex.Collect);

        // log 1 used to log uncatchable exception
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.MAIN, Vortex.Collect);

        private static ErrorIO lognmeageneration = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.NMEA_GENERATION, Vortex.Collect);

        // List of messages
        private static String[] vecMessages =
        {
            "ser|*.ser",
            "Select the file where to save layout",
            "Select the file from which to load the layout",
            "Exception in menuFile_LoadLayout_Click function: [{0}]",
            "Exception in menuFile_SaveLayout_Click function: [{0}]",
            "Exception in onDropDrownClosedtsMainDeviceSelected function: [{0}]",
            "Exception in menuHelp_UserManual_Click function:{0}",
            "Exception in menuHelp_FWConfig_Click function:{0}"
        };

        /// <summary>
        /// Created on the first menu click and reused afterwards; both exit paths close it when it
        /// exists.
        /// </summary>
        private FormFirmwareUpgrade UpdateTeseoForm;
        /// <summary>
        /// Loader windows, one per target. Each is created lazily on its first licensed menu click,
        /// and later clicks only restore and refresh it.
        /// </summary>
        private FormLoaderTeseoIII LoaderTeseoIII;
        private FormLoaderTeseoV LoaderTeseoV;
        private FormLoaderTeseoII LoaderTeseoII;
        /// <summary>
        /// Created once and shown modally each time. The drop handler on the KML button relies on
        /// it existing by the time its queued call runs.
        /// </summary>
        private FormKML formKML;
        /// <summary>
        /// Two-second timer armed only by the remote EXIT command; its Elapsed handler ends the
        /// process.
        /// </summary>
        private System.Timers.Timer LeaveTimer;
        private FormSessionSetup formSessionSetup;
        private FormTestPlan formTestPlan;
        private FormLogView formLogView;
        /// <summary>
        /// Passed by reference into every new session setup window and also published through
        /// AppSettingsGUI.
        /// </summary>
        private Data.TConfiguration objConfiguration;
        /// <summary>
        /// Created and shown in the constructor only when the GNSS debug panel setting is on; the
        /// Load handler minimizes it together with the main window.
        /// </summary>
        public FormDebug formDebug;
        /// <summary>
        /// Maps a toolbar button position to the action run for one device from the right-click
        /// menu. InitItemClickEventTable fills it once, with at most eight entries.
        /// </summary>
        private Dictionary<Int32, Action<string>> eventTable;
        /// <summary>
        /// Holds the scanner of the latest detection run; getDetectionResults reads its control and
        /// debug port lists after PortDetectionAttempt has filled them.
        /// </summary>
        private TSerialPortManagement PortMngt;
        /// <summary>
        /// The read and write configuration windows are recreated only when missing or disposed, so
        /// a second click while one is open does nothing.
        /// </summary>
        private FormReadSWConfig formSWconfig;
        private FormWriteSWconfig formWriteSWconfig;
        /// <summary>
        /// Path of the diagnosed log, used to find the HTML report when the diagnosis process
        /// completes; while it is null the plain success message is shown.
        /// </summary>
        private string SDiagnosisFilePath;
        /// <summary>
        /// Created on first use and then reused modally.
        /// </summary>
        private FormDIAGNOSIS formDiagnosis;
        /// <summary>
        /// A WinForms timer, so its ticks run on the UI thread; the Load handler starts it only
        /// when the GNSS debug panel is enabled.
        /// </summary>
        private System.Windows.Forms.Timer MemoryLeaks = new System.Windows.Forms.Timer();

        #endregion private attributes

        #region event

        /// <summary>
        /// Event used to close the application with an error code
        /// </summary>
        public event CloseAndExit    _CloseAndExit;

		/// <summary>
		/// Ends the application with the given exit code. The settings are saved, the session is
		/// released and the known child windows are closed. Pending finalizers are then collected
		/// and AppSettings.CloseVortex is called before Environment.Exit. Environment.Exit does not
		/// return, so nothing placed after a call to this method runs.
		/// </summary>
		public void FormMainAlraLioSuite__CloseAndExit(int Error)
		{
			// Raised first so that any code reading LeaveInProgress sees the leave already under
			// way while the windows below are closing.
			Tools.AppSettings.LeaveInProgress = true; //Before everything

			// Saved here because Environment.Exit at the end ends the process without the normal
			// form closing sequence.
			Properties.Settings.Default.Save();

			// objSession always asks the singleton, so this checks whether a session exists at
			// all.
			if (objSession != null)
			{
				objSession.releaseSession();
			}

			// The setup and test plan windows are closed and disposed; the log view and the loader
			// and upgrade windows are only closed.
			if (null != formSessionSetup)
			{
				formSessionSetup.Close();
				formSessionSetup.Dispose();
			}

			if (null != formTestPlan)
			{
				formTestPlan.Close();
				formTestPlan.Dispose();
			}


			if (null != formLogView)
			{
				formLogView.Close();
			}


			if (null != LoaderTeseoII)
			{
				LoaderTeseoII.Close();
			}

			if (null != LoaderTeseoIII)
			{
				LoaderTeseoIII.Close();
			}

			if (null != UpdateTeseoForm)
			{
				UpdateTeseoForm.Close();
			}

			// Written while logging is still open, two steps before CloseVortex is called.
			log.SetInfo("Application exits throught FormMainAlraLioSuite__CloseAndExit.");

			Program.CollectPendingFinalizers();

			Tools.AppSettings.CloseVortex();

			// Terminates the process with the code received: 1 for the constructor's settings
			// failure, or the tester's SystemError for remote runs.
			Environment.Exit(Error);
		}
        #endregion event

        /// <summary>
        /// Class constructor, initialize the teseo suite
        /// </summary>
        /// <param name="args"></param>
        public FormMainAlraLioSuite(string[] args)
        {
            // GotFocus keeps the splash above the main window while the splash is alive; the
            // handler does nothing once the splash is disposed.
            this.GotFocus += FormMainAlraLioSuite_GotFocus;

			//First to do, assembly informations
			Tools.AppInfo.AssemblyRef = Assembly.GetExecutingAssembly();

            // Stored in the static property so other methods, including the static
            // SetSplashLoadingText, can update its text during start-up.
            splash = new FormSplashscreen(false, "Loading Teseo-Suite...");

            // Set the Text to the entry assembly
			this.Text = AppInfo.Name;

			// Hidden during start-up and shown again only after settings load and every window is
			// built.
			this.Hide();

            // The seven step increments below take step from 0 to stepMax at the final Loading
            // stage. The GNSS setup and debug window stages change only the text.
            splash.stepMax = 7;
            splash.stepMin = 0;
            splash.step = 0;
			splash.ShowProgress();
	        splash.Show();

            splash.step++; splash.loadingText = "Register events...";

            // Both the constructor's failure path and the test plan's exit reach
            // FormMainAlraLioSuite__CloseAndExit through this event.
            _CloseAndExit += new CloseAndExit(FormMainAlraLioSuite__CloseAndExit);

            splash.step++; splash.loadingText = "Initialize main window...";

            InitializeComponent();

            // Builds the right-click dispatch table before any toolbar event can fire.
            InitItemClickEventTable();

            splash.step++; splash.loadingText = "Load settings...";

            // A false return means the settings could not be loaded, and the else branch exits
            // with code 1.
            if (Tools.AppSettings.Load())
            {
                // License features are checked before the defaults below, because both the default
                // baud rate and LightVersionCheck depend on them.
                LicenseFeatures.Check();

                log.SetInfo(AppSettings.GetLocalAppData(""));

                log.SetInfo(AppSettings.GetLocalUserData(""));

                // Runs only when the user settings status is false and the user accepts. Without
                // the Pro feature, the default baud rate is forced to 9600 before saving.
                if (!Tools.AppSettings.Settings.UserSettingsStatus &&
                    MessageBox.Show("Welcome in Teseo Suite !\n" +
                    "The user settings file will be created.\n" +
                    "Do you want to create a default one ?", "User Settings",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    if (!LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TESEO_SUITE_PRO))
                    {
                        Tools.AppSettings.Settings.User.DefaultBaudRate = "9600";
                    }
                    Tools.AppSettings.Settings.SaveUserSettings(Tools.AppSettings.Settings.User);
                }

                // Same pattern for the GNSS settings: they are saved with their in-memory defaults
                // only when their status is false and the user confirms.
                if (!Tools.AppSettings.Settings.GNSSSettingsStatus &&
                    MessageBox.Show("Welcome in Teseo Suite !\n" +
                    "A GNSS settings file will be created.\n\n" +
                    "Do you want to save default one ?", "GNSS Settings",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                {
                    Tools.AppSettings.Settings.SaveGNSSSettings(Tools.AppSettings.Settings.GNSS);
                }
                
                //---------------------------------------------------------------------
                splash.step++; splash.loadingText = "Create log window...";

                // Created before the session and the setup window because both receive it; it
                // stays hidden until View Log is chosen.
                formLogView = new FormLogView();
                AppSettingsGUI.AppLogView = formLogView;

                //---------------------------------------------------------------------
                splash.step++; splash.loadingText = "Create default session...";

                //Create a singleton
                AppSession.Factory();

                // The session gets the dock panel so device status windows can be added to it.
                AppSession.GetApplicationSession()._FLPMainDock = FLPMain;

                // Built with no source. The same instance is shared through AppSettingsGUI and
                // passed by reference to each setup window.
                this.objConfiguration = new Data.TConfiguration(null);

                AppSettingsGUI.AppTConfiguration = this.objConfiguration;


                // The setup window is tied to the main toolbar and the log view, and its GUI
                // events are forwarded to the session.
                formSessionSetup = new FormSessionSetup(ref toolStripMain, formLogView, ref this.objConfiguration);
                formSessionSetup.FormGUIEvent += AppSession.GetApplicationSession().FormSessionSetup_FormGUIEvent;

                //---------------------------------------------------------------------
                splash.step++; splash.loadingText = "Initialize test plan...";

                // Receives the command-line arguments. onLoadForm later reads its tester status to
                // choose between a remote-driven run and an interactive start.
                formTestPlan = new FormTestPlan(args);
                // Lets a test plan close the application with an error code through the same
                // shutdown path.
                formTestPlan._CloseAndExit +=
                    new CloseAndExit(FormMainAlraLioSuite__CloseAndExit);

                //---------------------------------------------------------------------
                splash.loadingText = "Load GNSS setup...";
                // Loads the GNSS setup file named in the user settings; the builder instance is
                // not kept.
                new GNSSCfgBuilder().LoadSetup(Tools.AppSettings.Settings.User.GNSSSetupIni);


                // Stays an empty layout holder until a layout is loaded, or until Save fills it
                // from the setup window.
                formSessionSetupLayout = new FormSessionSetupSer();

                // The debug window exists only with this setting, which is why later code checks
                // formDebug for null.
                if (AppSettings.GNSSDebugPanel)
                {
                    splash.loadingText = "Open debug window...";
                    formDebug = new FormDebug();
                    formDebug.Visible = true;
                }

                splash.step++; splash.loadingText = "Loading...";
                this.SendToBack();
                // Disables the Pro-only entries before the window becomes visible, unless the Pro
                // feature is licensed.
                LightVersionCheck();
                // The first Show raises Load, so onLoadForm runs here while the splash still
                // exists and can display layout or detection texts.
                this.Show();

                splash.Hide();
            }
            else
            {
                splash.Hide();
                // Does not return, because the handler ends the process with code 1.
                _CloseAndExit(1);
            }

            // From here on the static property is null, so splash writes are skipped until the
            // connect button creates a new splash.
            splash.Dispose();
            splash = null;
        }

        private void FormMainAlraLioSuite_GotFocus(object sender, EventArgs e)
        {
            // TopMost is set only while the splash is alive, so giving focus to the main window
            // cannot push the splash behind it.
            if ((splash != null)&&(!splash.IsDisposed))
            {
                splash.TopMost = true;
            }
        }

        /// <summary>
        /// Callable from any thread. The text change is queued onto the splash's own thread with
        /// BeginInvoke, and nothing happens when no splash exists or it is disposed.
        /// </summary>
        public static void SetSplashLoadingText(string text)
        {
            if((splash != null)&&(!splash.IsDisposed))
            {
                splash.BeginInvoke(new Action(() =>
                {
                    splash.loadingText = text;
                    splash.Update();
                }));
            }
        }
        #region Properties

        /// <summary>
        /// Holds the setup window's state, size, location, visibility and dock panel visibility. It
        /// is written as the second object of a layout file and read back after the session.
        /// </summary>
        public FormSessionSetupSer formSessionSetupLayout;

        /// <summary>
        /// Every read returns the current singleton, so after AppSession.Factory replaces it during
        /// layout loading this property already gives the new session. The setter ignores its
        /// value.
        /// </summary>
        public TSession objSession
        {
            get { return AppSession.GetApplicationSession(); }
            set { }
        }

        #endregion Properties

        #region MainMenu events
        /// <summary>
        /// Starts an empty session. The current session is released, the old setup window is
        /// detached from it and closed, and a fresh setup window is built with the same toolbar,
        /// log view and configuration. Layout loading, port detection and the remote LOAD_SESSION
        /// command all call this first, so each of them starts from a clean setup window.
        /// </summary>
        private void menuFileNewSession_Click(object sender, EventArgs e)
        {
            objSession.releaseSession();

            
            AppSession.GetApplicationSession().formSessionSetup = null;

            formSessionSetup.Close();
            

            formSessionSetup = new FormSessionSetup(ref toolStripMain, formLogView, ref objConfiguration);
            formSessionSetup.FormGUIEvent += AppSession.GetApplicationSession().FormSessionSetup_FormGUIEvent;

            formSessionSetup.MdiParent = this;
            formSessionSetup.Show();

            // Position 0 of the toolbar is the Edit Session configuration button, which starts
            // disabled; creating a session enables it.
            toolStripMain.Items[0].Enabled = true; //enable button edit session configuration
        }

        /// <summary>
        /// Acts only on OK. The binary trigger string is split after its second character: for a
        /// value such as 0A12, Remove(2) keeps 0A and Remove(0, 2) keeps 12, and the two parts go
        /// to TDataBase.Compound. A string shorter than two characters makes Remove throw, which
        /// ends in the same warning box as any Compound failure.
        /// </summary>
        private void menuFile_Prefrences_Click(object sender, EventArgs e)
        {
            FormPreferences dialog = new FormPreferences();
            DialogResult dr_provider = dialog.ShowDialog();
            if (dr_provider == DialogResult.OK)
            {
                try
                {
                    AppSettings.TbinTriggerCommandId = TDataBase.Compound(Tools.AppSettings.Settings.GNSS.BinTrigger.Remove(2),
                                                                          Tools.AppSettings.Settings.GNSS.BinTrigger.Remove(0, 2));
                }
                catch(Exception exc)
                {
                    MessageBox.Show("Class Id and/or Msg Id are not valid",
                        "Binary protocol",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Reuses the log window built in the constructor; each call attaches it to this MDI
        /// parent, shows it and brings it to the front.
        /// </summary>
        private void menuView_ViewLog_Click(object sender, System.EventArgs e)
        {
            formLogView.MdiParent = this;

            formLogView.Show();
            formLogView.Activate();
        }

        /// <summary>
        /// Behaves like the player toolbar button.
        /// </summary>
        private void logToolBarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tsLogToolBar_Click(null, null);
        }
        
        /// <summary>
        /// The DR panel opens only when the DR_PANEL feature is licensed; otherwise an information
        /// box asks for an activation key.
        /// </summary>
        private void menuDR_MainPanel_Click(object sender, System.EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.DR_PANEL))
                objSession.DRMainPanelLoad(true, this);
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        /// <summary>
        /// Opens the CYRIVEL panel through the session, like the matching toolbar button.
        /// </summary>
        private void menuTools_CYRIVEL_Click(object sender, System.EventArgs e)
        {
            objSession.CYRIVELPanelLoad(true, this);
        }

        /// <summary>
        /// Builds the firmware configuration XML through FactorySettingsLibrary when FW_CONFIG is
        /// licensed. Without the license nothing happens and no message is shown.
        /// </summary>
        private void menuTools_FW_Config_XML_generation_Click(object sender, EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG))
            {
                FactorySettingsLibrary.FWConfigUtilities utils = new FactorySettingsLibrary.FWConfigUtilities();
                utils.BuildConfigXML(this);
            }
        }

        /// <summary>
        /// Same FW_CONFIG gate, but here a missing license shows the activation key message.
        /// </summary>
        private void menuTools_FW_Config_Click(object sender, System.EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG))
                objSession.FormFWConfigLoad(true, this);
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        /// <summary>
        /// Creates the read window only when none is alive, then clears, shows and activates it; a
        /// window that is already open is left as it is.
        /// </summary>
        private void menuTools_FW_Config_read_Click(object sender, System.EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG))
            {
                if ((formSWconfig == null) || (formSWconfig.IsDisposed))
                {
                    formSWconfig = new FormReadSWConfig();
                    formSWconfig.MdiParent = this;

                    formSWconfig.Clear();

                    formSWconfig.Show();
                    formSWconfig.Activate();
                }
            }
        }

        /// <summary>
        /// Same rule as the read window: a new write window only when the previous one is missing
        /// or disposed.
        /// </summary>
        private void menuTools_FW_Config_write_Click(object sender, System.EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG))
            {
                if ((formWriteSWconfig == null) || (formWriteSWconfig.IsDisposed))
                {
                    formWriteSWconfig = new FormWriteSWconfig();
                    formWriteSWconfig.MdiParent = this;
                    formWriteSWconfig.Show();
                    formWriteSWconfig.Activate();
                }
            }
        }

        /// <summary>
        /// Creates the upgrade window once, after checking that the programmer library is in the
        /// application base directory. When the library is missing, an error is shown and nothing
        /// is created, so the check runs again on the next click. Later clicks restore a minimized
        /// window, refresh its ports and activate it.
        /// </summary>
        private void menuTools_T2_FW_Upgrade_Click(object sender, EventArgs e)
        {
            if (UpdateTeseoForm == null)
            {
                if (!Flasher.FlashBridge.CheckLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll")))
                {
                    MessageBox.Show("The system is not able to locate library " + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll"),
                        "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Show baud rates
                List<string> lstBaudRates = new List<string>();
                // General rate list of ten entries, from 4800 to 921600.
                lstBaudRates.Add("4800");
                lstBaudRates.Add("9600");
                lstBaudRates.Add("14400");
                lstBaudRates.Add("19200");
                lstBaudRates.Add("38400");
                lstBaudRates.Add("57600");
                lstBaudRates.Add("115200");
                lstBaudRates.Add("230400");
                lstBaudRates.Add("460800");
                lstBaudRates.Add("921600");

                // Show baud rates
                List<string> lstBaudRatesProg = new List<string>();
                // The programming rates are the top five entries of the general list, from 57600
                // to 921600.
                lstBaudRatesProg.Add("57600");
                lstBaudRatesProg.Add("115200");
                lstBaudRatesProg.Add("230400");
                lstBaudRatesProg.Add("460800");
                lstBaudRatesProg.Add("921600");

                // Port names are read only once here; the else branch calls RefreshPorts so later
                // clicks see ports added since.
                UpdateTeseoForm = new FormFirmwareUpgrade(System.IO.Ports.SerialPort.GetPortNames().ToList<string>(), lstBaudRates, lstBaudRatesProg, false, "");
                // A port state change in the upgrade window refreshes the session setup GUI.
                UpdateTeseoForm.NewPortState += UpdateTeseoForm_NewPortState;
                UpdateTeseoForm.MdiParent = this;
                UpdateTeseoForm.Show();
            }
            else
            {
                if (UpdateTeseoForm.WindowState == FormWindowState.Minimized)
                {
                    UpdateTeseoForm.WindowState = FormWindowState.Normal;
                }

                UpdateTeseoForm.RefreshPorts();
                UpdateTeseoForm.Show();
                UpdateTeseoForm.Activate();
            }
        }

        /// <summary>
        /// Shared by the upgrade window and all loader windows; the refresh runs only when a setup
        /// window exists.
        /// </summary>
        private void UpdateTeseoForm_NewPortState()
        {
            if (formSessionSetup != null)
            {
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        /// <summary>
        /// Follows the upgrade window's lazy pattern for the T3 target, gated by XLOADER, and
        /// offers only the five rates from 57600 to 921600.
        /// </summary>
        private void menuTools_T3_XLoader_Click(object sender, EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.XLOADER))
            {
                if (LoaderTeseoIII == null)
                {
                    if (!Flasher.FlashBridge.CheckLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll")))
                    {
                        MessageBox.Show("The system is not able to locate library " + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll"),
                            "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Show baud rates
                    List<string> lstBaudRates = new List<string>();
                    lstBaudRates.Add("57600");
                    lstBaudRates.Add("115200");
                    lstBaudRates.Add("230400");
                    lstBaudRates.Add("460800");
                    lstBaudRates.Add("921600");

                    LoaderTeseoIII = new FormLoaderTeseoIII(Flasher.FlashBridge.TARGET.TARGET_TESEO_III_TLF, System.IO.Ports.SerialPort.GetPortNames().ToList<string>(), lstBaudRates, false, "");
                    LoaderTeseoIII.NewPortState += UpdateTeseoForm_NewPortState;
                    LoaderTeseoIII.MdiParent = this;
                    LoaderTeseoIII.Show();
                }
                else
                {
                    if (LoaderTeseoIII.WindowState == FormWindowState.Minimized)
                    {
                        LoaderTeseoIII.WindowState = FormWindowState.Normal;
                    }

                    LoaderTeseoIII.RefreshPorts();
                    LoaderTeseoIII.Show();
                    LoaderTeseoIII.Activate();
                }
            }
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        /// <summary>
        /// T5 variant with the same license gate, library check and rate list, using the TESEO_V
        /// target.
        /// </summary>
        private void menuTools_T5_XLoader_Click(object sender, EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.XLOADER))
            {
                if (LoaderTeseoV == null)
                {
                    if (!Flasher.FlashBridge.CheckLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll")))
                    {
                        MessageBox.Show("The system is not able to locate library " + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll"),
                            "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Show baud rates
                    List<string> lstBaudRates = new List<string>();
                    lstBaudRates.Add("57600");
                    lstBaudRates.Add("115200");
                    lstBaudRates.Add("230400");
                    lstBaudRates.Add("460800");
                    lstBaudRates.Add("921600");

                    LoaderTeseoV = new FormLoaderTeseoV(Flasher.FlashBridge.TARGET.TARGET_TESEO_V, System.IO.Ports.SerialPort.GetPortNames().ToList<string>(), lstBaudRates, false, "");
                    LoaderTeseoV.NewPortState += UpdateTeseoForm_NewPortState;
                    LoaderTeseoV.MdiParent = this;
                    LoaderTeseoV.Show();
                }
                else
                {
                    if (LoaderTeseoV.WindowState == FormWindowState.Minimized)
                    {
                        LoaderTeseoV.WindowState = FormWindowState.Normal;
                    }

                    LoaderTeseoV.RefreshPorts();
                    LoaderTeseoV.Show();
                    LoaderTeseoV.Activate();
                }
            }
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        /// <summary>
        /// T2 variant with the TESEO_II target.
        /// </summary>
        private void menuTools_T2_XLoader_Click(object sender, EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.XLOADER))
            {
                if (LoaderTeseoII == null)
                {
                    if (!Flasher.FlashBridge.CheckLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll")))
                    {
                        MessageBox.Show("The system is not able to locate library " + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeseoProgrammer_tool_dll.dll"),
                            "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Show baud rates
                    List<string> lstBaudRates = new List<string>();
                    lstBaudRates.Add("57600");
                    lstBaudRates.Add("115200");
                    lstBaudRates.Add("230400");
                    lstBaudRates.Add("460800");
                    lstBaudRates.Add("921600");

                    LoaderTeseoII = new FormLoaderTeseoII(Flasher.FlashBridge.TARGET.TARGET_TESEO_II, System.IO.Ports.SerialPort.GetPortNames().ToList<string>(), lstBaudRates, false, "");
                    LoaderTeseoII.NewPortState += UpdateTeseoForm_NewPortState;
                    LoaderTeseoII.MdiParent = this;
                    LoaderTeseoII.Show();
                }
                else
                {
                    if (LoaderTeseoII.WindowState == FormWindowState.Minimized)
                    {
                        LoaderTeseoII.WindowState = FormWindowState.Normal;
                    }

                    LoaderTeseoII.RefreshPorts();
                    LoaderTeseoII.Show();
                    LoaderTeseoII.Activate();
                }
            }
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        /// <summary>
        /// The dialog is built once, so its state carries over between uses; ShowDialog blocks
        /// until the dialog is closed.
        /// </summary>
        private void menuTools_NMEA2KML_Click(object sender, EventArgs e)
        {
            if (formKML == null)
            {
                formKML = new FormKML();
            }
            formKML.ShowDialog();
        }

        /// <summary>
        /// Reports a finished external process. An interruption takes priority, then a non-zero
        /// exit code, then any standard output. A clean exit with empty output shows nothing.
        /// </summary>
        private void BackProcess__ProcessusCompleted(string ProcessusName, bool Interrupted, int ErrorReturned, string stdOutput)
        {
            if (Interrupted)
            {
                MessageBox.Show("Application has been interrupted !", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (ErrorReturned != 0)
                {
                    MessageBox.Show(String.Format("Application has encountered an error: {0}", ErrorReturned), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (stdOutput != String.Empty)
                {
                    MessageBox.Show(stdOutput, "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                }
            }
        }

        /// <summary>
        /// Diagnosis variant with the same order of checks. A clean exit with empty output instead
        /// looks for the HTML report and, if the file exists, offers to open it.
        /// </summary>
        private void BackProcess__ProcessusDiagnosisCompleted(string ProcessusName, bool Interrupted, int ErrorReturned, string stdOutput)
        {
            if (Interrupted)
            {
                MessageBox.Show("Application has been interrupted !", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (ErrorReturned != 0)
                {
                    MessageBox.Show(String.Format("Application has encountered an error: {0}", ErrorReturned), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (stdOutput != String.Empty)
                {
                    MessageBox.Show(stdOutput, "Done", MessageBoxButtons.OK, MessageBoxIcon.None);
                }
                else
                {
                    bool DisplayClassicalMsg = true;

                    //report
                    if (null != SDiagnosisFilePath)
                    {
                        if (File.Exists(SDiagnosisFilePath))
                        {
                            // The report path comes from the diagnosed file: logs/my run.nmea
                            // gives logs/report/myrun.html, with the spaces removed from the name.
                            string DestinationDirectory = Path.Combine(Path.GetDirectoryName(SDiagnosisFilePath), "report", Path.GetFileNameWithoutExtension(SDiagnosisFilePath).Replace(" ", "") + ".html");
                            if (File.Exists(DestinationDirectory))
                            {
                                if (MessageBox.Show("Would you like to open report " + Path.GetFileName(DestinationDirectory), "Success", MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                                {
                                    // Process.Start opens the report with its associated program,
                                    // and the generic success box is then skipped.
                                    Process.Start(DestinationDirectory);
                                    DisplayClassicalMsg = false;
                                }
                            }
                        }
                    }

                    // Shown when there is no report path, no report file, or the user declined to
                    // open the report.
                    if (DisplayClassicalMsg)
                    {
                        MessageBox.Show("Application has succesfully terminated", "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }

        /// <summary>
        /// The test plan window from the constructor is reused and attached as an MDI child only
        /// when TEST_PLAN is licensed.
        /// </summary>
        private void menuTools_TestPlan_Click(object sender, System.EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TEST_PLAN))
            {
                formTestPlan.MdiParent = this;
                formTestPlan.Show();
                formTestPlan.Activate();
            }
            else
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
        }

        private void menuWin_ArrangeIcons_Click(object sender, System.EventArgs e)
        {
            LayoutMdi(MdiLayout.ArrangeIcons);
        }

        private void menuWin_Cascade_Click(object sender, System.EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        /// <summary>
        /// Closes every current MDI child, including reused windows such as the log view or the
        /// test plan when they are attached.
        /// </summary>
        private void menuWin_CloseAll_Click(object sender, System.EventArgs e)
        {
            foreach (Form childForm in MdiChildren)
            {
                childForm.Close();
            }
        }

        private void menuWin_TileHorizontal_Click(object sender, System.EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void menuWin_TileVertical_Click(object sender, System.EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        /// <summary>
        /// Opens the manual from the resources folder. Any failure, such as a missing file, is
        /// logged with the E_EXC_HELP_USER_MANUAL_CLICK text and not shown.
        /// </summary>
        private void menuHelp_UserManual_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(AppSettings.GetRessourcesFolder("IXVIRO_UserManual_ST-TeseoSuite.pdf"));
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(vecMessages[(uint)EnumMessage.E_EXC_HELP_USER_MANUAL_CLICK], exc.Message);
                log.SetError(msg_err);
            }
        }

        /// <summary>
        /// Offered only with FW_CONFIG; without the license the click does nothing.
        /// </summary>
        private void menuHelp_FWConfig_Click(object sender, EventArgs e)
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG))
            {
                try
                {
                    System.Diagnostics.Process.Start(AppSettings.GetRessourcesFolder("ST_GNSS_Viewer_FW_config_user_manual.pdf"));
                }
                catch (Exception exc)
                {
                    string msg_err = string.Format(vecMessages[(uint)EnumMessage.E_EXC_HELP_FWCONFIG_MANUAL_CLICK], exc.Message);
                    log.SetError(msg_err);
                }
            }
        }

        /// <summary>
        /// A new About window is created on each click.
        /// </summary>
        private void menuHelp_About_Click(object sender, System.EventArgs e)
        {
            FormAbout aboutBox = new FormAbout();
            aboutBox.MdiParent = this;
            aboutBox.Show();
        }
        #endregion events

        #region Main ToolBar

        private void tsMainCYRIVEL_Click(object sender, EventArgs e)
        {
            objSession.CYRIVELPanelLoad(true, this);
        }

        /// <summary>
        /// Loads the map, toggles its view and refreshes the setup GUI.
        /// </summary>
        private void tsMainGMap_Click(object sender, EventArgs e)
        {
            LoadMap();
            objSession.formMap.ToggleView(this);
            formSessionSetup.RefreshMainGuiSession();
        }

        /// <summary>
        /// Sends the cold start command to each rover with a connected control port; with no such
        /// rover nothing is sent. Warm start, hot start and reset below follow the same pattern.
        /// </summary>
        private void tsMainColdStart_Click(object sender, EventArgs e)
        {
            //Send command on all Gnss with a control port connected
            List<string> LstRovers = new List<string>();
            objSession.getListDeviceWithControlPortConnected(ref LstRovers);
            foreach (string IdRover in LstRovers)
            {
                TCmdSystem.SendColdStart(IdRover);
            }
        }
        private void tsMainWarmStart_Click(object sender, EventArgs e)
        {
            //Send command on all Gnss with a control port connected
            List<string> LstRovers = new List<string>();
           objSession.getListDeviceWithControlPortConnected(ref LstRovers);
            foreach (string IdRover in LstRovers)
            {
                TCmdSystem.SendWarmStart(IdRover);
            }
        }
        private void tsMainHotStart_Click(object sender, EventArgs e)
        {
            //Send command on all Gnss with a control port connected
            List<string> LstRovers = new List<string>();
            objSession.getListDeviceWithControlPortConnected(ref LstRovers);
            foreach (string IdRover in LstRovers)
            {
                TCmdSystem.SendHotStart(IdRover);
            }
        }
        /// <summary>
        /// Reset uses the same rover list as the start commands.
        /// </summary>
        private void tsMainReset_Click(object sender, EventArgs e)
        {
            //Send command on all Gnss with a control port connected
            List<string> LstRovers = new List<string>();
            objSession.getListDeviceWithControlPortConnected(ref LstRovers);
            foreach (string IdRover in LstRovers)
            {
                TCmdSystem.SendReset(IdRover);
            }
        }
        /// <summary>
        /// Shares the confirmation and per-rover logic of the File menu entry.
        /// </summary>
        private void tsMainEmptyDB_Click(object sender, EventArgs e)
        {
            EmptyDatabase();
        }

        /// <summary>
        /// Toggles the status dock panel. When the panel is visible, every visible device docking
        /// window is hidden and then the panel itself. When it is hidden, docking windows are
        /// flipped only if the panel already holds controls, and then the panel is shown.
        /// </summary>
        private void tsMainViewStatusData_Click(object sender, EventArgs e)
        {
            List<string> LstRovers = new List<string>();

            // Lists devices with a control port, connected or not; each must have a TSL entry,
            // because the indexer is used directly.
            LstRovers = objSession.getListDeviceWithControlPort();
            if (FLPMain.Visible)
            {
                foreach (string Id in LstRovers)
                {
                     if (null != AppSession.GetApplicationSession().TSL[Id].formDataDocking)
                    {
                        if (AppSession.GetApplicationSession().TSL[Id].formDataDocking.Visible)
                        {
                            AppSession.GetApplicationSession().TSL[Id].formDataDocking.Hide();
                        }
                    }
                }
                FLPMain.Hide();
                
            }
            else
            {
                // Each docking window's visibility is inverted: hidden windows are shown, and any
                // window still visible is hidden.
                if (FLPMain.Controls.Count!=0)
                {
                    foreach (string Id in LstRovers)
                    {
                        if (null != AppSession.GetApplicationSession().TSL[Id].formDataDocking)
                        {
                            if (AppSession.GetApplicationSession().TSL[Id].formDataDocking.Visible == false)
                            {
                                AppSession.GetApplicationSession().TSL[Id].formDataDocking.Show();
                            }
                            else
                                AppSession.GetApplicationSession().TSL[Id].formDataDocking.Hide() ;
                        }
                    }
                }
                FLPMain.Show();
                
            }
        }

        /// <summary>
        /// Shows or hides the session setup window.
        /// </summary>
        private void tsMainEditSessionConfig_Click(object sender, EventArgs e)
        {
            formSessionSetup.ToggleView(this);
        }

        /// <summary>
        /// The work runs on the UI thread: it is queued with BeginInvoke when called from another
        /// thread and run directly otherwise. For each rover with a connected control port it
        /// toggles the NMEA and RTCM monitors, then refreshes the setup GUI. Errors inside are
        /// logged, not shown.
        /// </summary>
        private void tsMainViewMonitor_Click(object sender, EventArgs e)
        {
            MethodInvoker delegateDisplayNmeaChart = delegate
            {
                try
                {
                    List<string> lstIDRover = new List<string>();
                    if (objSession != null)
                    {
                        objSession.getListDeviceWithControlPortConnected(ref lstIDRover);
                    }

                    foreach (string IdRover in lstIDRover)
                    {
                        if (IdRover != null)
                        {
                            MainViewControlMonitor(IdRover);
                        }
                    }

                    formSessionSetup.RefreshMainGuiSession();
                }
                catch (Exception exc)
                {
                    log.SetError(exc);
                }
            };

            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(delegateDisplayNmeaChart);
                }
                else
                {
                    delegateDisplayNmeaChart();
                }
            }
            catch (Exception exc)
            {
                log.SetError(exc);
            }
        }

        /// <summary>
        /// Skips unknown devices. Each monitor is toggled only when its loader reports it
        /// available, so a device can toggle one, both or neither.
        /// </summary>
        private void MainViewControlMonitor(string DeviceIn)
        {
            if (AppSession.GetApplicationSession().TSL.ContainsKey(DeviceIn))
            {
                if (AppSession.GetApplicationSession().TSL[DeviceIn].LoadFormDecodingNmea())
                {
                    AppSession.GetApplicationSession().TSL[DeviceIn].formMonitoringNMEA.ToggleView(this);
                }
                if (AppSession.GetApplicationSession().TSL[DeviceIn].LoadFormDecodingRTCM(true))
                {
                    AppSession.GetApplicationSession().TSL[DeviceIn].formMonitoringRTCM.ToggleView(this);
                }
            }
        }
        /// <summary>
        /// Assistance variant: it handles only the RTCM monitor, loaded with false instead of true.
        /// </summary>
        private void MainViewAssistanceMonitor(string DeviceIn)
        {
            if (AppSession.GetApplicationSession().TSL.ContainsKey(DeviceIn))
            {
                if (AppSession.GetApplicationSession().TSL[DeviceIn].LoadFormDecodingRTCM(false))
                {
                    AppSession.GetApplicationSession().TSL[DeviceIn].formMonitoringRTCM.ToggleView(this);
                }
            }
        }
        private void TSB_DataBaseViewer_Click(object sender, EventArgs e)
        {
            
        }

        private void MainDataBaseViewer(string DeviceIn)
        {

        }

        /// <summary>
        /// Menu MainToolBar, display/hide debug window of control of the device selected in menu device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainViewDebugMonitor_Click(object sender, EventArgs e)
        {
            MainViewDebugMonitorShow();

            formSessionSetup.RefreshMainGuiSession();
        }

        /// <summary>
        /// Toggles the debug monitor of every rover with a connected debug port. It is also called
        /// after start-up and after port detection to open those monitors.
        /// </summary>
        private void MainViewDebugMonitorShow()
        {
            List<string> _LstRovers = new List<string>();
            objSession.getListDeviceWithDebugPortConnected(ref _LstRovers);
            foreach (string IdRover in _LstRovers)
            {
                if (IdRover != null)
                {
                    MainViewDebugMonitor(IdRover);
                }
            }
        }

        /// <summary>
        /// A visible monitor is hidden. A hidden one is attached to this window, placed manually at
        /// normal size, shown and activated. The device must have a TSL entry that holds a debug
        /// monitor.
        /// </summary>
        private void MainViewDebugMonitor(string DeviceIn)
        {
            if (AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.Visible)
            {
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.HidePanel();
            }
            else
            {
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.MdiParent = this;
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.StartPosition = FormStartPosition.Manual;
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.WindowState = FormWindowState.Normal;
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.ShowPanel();
                AppSession.GetApplicationSession().TSL[DeviceIn].formDebugMonitor.Activate();
            }
        }


        /// <summary>
        /// Names of files closed while control recording is being stopped. The collectors fill it,
        /// and both the control recorder and the assistance recorder reset and reuse it.
        /// </summary>
        List<string> CTRLRecords = new List<string>();

        /// <summary>
        /// Menu Main ToolBor, control recorder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainStartStopRecorderNmea_Click(object sender, EventArgs e)
        {
            // When no rover with a connected control port records its control stream, recording
            // starts on every rover; otherwise the same button stops it on every rover. For
            // example, one recording rover out of three makes this a stop for all three.
            if (GNSSStationCore.GSM.Manager.GetRoverInformations().Where(info => info.Connected_control && info.Record_control).Select(info => info.StationName).Count() == 0)
            {
                //start CTRL
                foreach (IGNSSStationRover r in GNSSStationCore.GSM.Manager.GetRoverInterfaces())
                {
                    r.Resume(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                }
            }
            else
            {
                //stop CTRL
                CTRLRecords = new List<string>();
                foreach (IGNSSStationRover r in GNSSStationCore.GSM.Manager.GetRoverInterfaces())
                {
                    // The collector is registered just before Suspend and removed right after, so
                    // only file-closed events reported during Suspend are gathered.
                    r.RegisterServiceEvent(CollectCTRLRecordedFiles);
                    r.Suspend(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                    r.RegisterServiceEvent(null);


                    if (CTRLRecords.Count() != 0)
                    {
                        // Offers the collected files from the directory of the first name in the
                        // list.
                        Forms.FormOpenFileGenerated FMM = new Forms.FormOpenFileGenerated(Path.GetDirectoryName(CTRLRecords[0]), CTRLRecords);
                        FMM.Show();
                    }
                }
            }

            // Refreshes the setup GUI after starting or stopping.
            formSessionSetup.RefreshMainGuiSession();
        }

        /// <summary>
        /// Walks every port event of every router event in the notification. It keeps the name of
        /// each INFO event from IOFILE media whose message is file closed and ignores all others.
        /// </summary>
        private void CollectCTRLRecordedFiles(object arg1, GNSSStationEvent arg2)
        {
            foreach (StreamRouterEvent sre in arg2.lSRE)
            {
                foreach (StreamPortEvent spe in sre.lportevents)
                {
                    if (spe.Category == GNSSStation.EventCategory.INFO &&
                        spe.Media == "IOFILE" &&
                        spe.Message == "file closed")
                    {
                        CTRLRecords.Add(spe.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same filter for assistance stations and writes into the same CTRLRecords list.
        /// </summary>
        private void CollectCTRLAssistedRecordedFiles(object arg1, GNSSStationEvent arg2)
        {
            foreach (StreamRouterEvent sre in arg2.lSRE)
            {
                foreach (StreamPortEvent spe in sre.lportevents)
                {
                    if (spe.Category == GNSSStation.EventCategory.INFO &&
                        spe.Media == "IOFILE" &&
                        spe.Message == "file closed")
                    {
                        CTRLRecords.Add(spe.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Context menu entry for one device. The device name is not used, and the toolbar toggle
        /// runs for every rover.
        /// </summary>
        private void MainStartStopControlRecorder(string DeviceIn)
        {
            tsMainStartStopRecorderNmea_Click(this, null);
        }

        //---------------------------------------------------------
        private List<string> DEBUGRecords = new List<string>();

        /// <summary>
        /// Menu Main ToolBor, debug recorder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainStartStopRecorderDebug_Click(object sender, EventArgs e)
        {
            // Debug recording tests the Debug and Record_debug flags instead of the control ones,
            // and uses DEBUG tags and its own file list.
            if (GNSSStationCore.GSM.Manager.GetRoverInformations().Where(info => info.Debug && info.Record_debug).Select(info => info.StationName).Count() == 0)
            {
                //start DEBUG
                foreach (IGNSSStationRover r in GNSSStationCore.GSM.Manager.GetRoverInterfaces())
                {
                    r.Resume(GNSSTag.Factory(null, /* logType */ "DEBUG", /* extension */ null));
                }
            }
            else
            {
                //stop DEBUG
                DEBUGRecords = new List<string>();
                foreach (IGNSSStationRover r in GNSSStationCore.GSM.Manager.GetRoverInterfaces())
                {
                    r.RegisterServiceEvent(CollectDebugRecordedFiles);
                    r.Suspend(GNSSTag.Factory(null, /* logType */ "DEBUG", /* extension */ null));
                    r.RegisterServiceEvent(null);

                    // Uses the same first-file directory rule as control recording.
                    if (DEBUGRecords.Count() != 0)
                    {
                        Forms.FormOpenFileGenerated FMM = new Forms.FormOpenFileGenerated(Path.GetDirectoryName(DEBUGRecords[0]), DEBUGRecords);
                        FMM.Show();
                    }
                }
            }

            formSessionSetup.RefreshMainGuiSession();
        }
        /// <summary>
        /// Same filter as the control collector, filling DEBUGRecords.
        /// </summary>
        private void CollectDebugRecordedFiles(object arg1, GNSSStationEvent arg2)
        {
            foreach (StreamRouterEvent sre in arg2.lSRE)
            {
                foreach (StreamPortEvent spe in sre.lportevents)
                {
                    if (spe.Category == GNSSStation.EventCategory.INFO &&
                        spe.Media == "IOFILE" &&
                        spe.Message == "file closed")
                    {
                        DEBUGRecords.Add(spe.Name);
                    }
                }
            }
        }

        /// <summary>
        /// As with the control recorder, the device argument is ignored.
        /// </summary>
        private void MainStartStopRecorderDebug(string DeviceIn)
        {
            tsMainStartStopRecorderDebug_Click(this, null);
        }
        //---------------------------------------------------------

        /// <summary>
        /// Menu mainToolBar, display/hide window Signal level of control device selected in device menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainViewSignalLevel_Click(object sender, EventArgs e)
        {
			// Created through the session on first use and toggled afterwards.
			if (objSession.formMultipleSignalLevel == null)
			{
				objSession.MultipleSignal(true, this);
			}
			else
			{
				objSession.formMultipleSignalLevel.ToggleView(this);
			}

            formSessionSetup.RefreshMainGuiSession();
        }

        /// <summary>
        /// Opens the signal level window for one device chosen from the context menu.
        /// </summary>
        private void MainSignalLevel(string DeviceIn)
        {
            objSession.MultipleSignalCustom(true, this, DeviceIn);
        }

        /// <summary>
        /// Menu mainToolBar, display/hide window Positioning chart of control device selected in device menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainViewPositionChart_Click(object sender, EventArgs e)
        {
            try
            {
                // Selects rovers whose control port is connected and whose control flag is set,
                // and runs MainViewPositionChart for each. Any exception is logged with the
                // E_MISSED_CONFIG text, and the refresh in finally still runs.
                List<string> LstRovers = GNSSStationCore.GSM.Manager.GetRoverInformations().Where(IRover => IRover.Connected_control && IRover.Control).Select(IRover => IRover.StationName).ToList<string>();
                
                foreach (string IdRover in LstRovers)
                {
                    MainViewPositionChart(IdRover);
                }
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(Tools.Data.DataArray.vecData[(int)Tools.Data.DataArray.Msg.E_MISSED_CONFIG], exc.Message);
                log.SetError(msg_err);
            }
            finally
            {
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        private void MainViewPositionChart(string DeviceIn)
        {
        }

        /// <summary>
        /// The PVT window is created through MultiplePVT on first use and toggled afterwards.
        /// Failures are logged with E_MISSED_PVT_CONFIG, and finally always refreshes the setup
        /// GUI.
        /// </summary>
        private void tsMainViewPositioning_Click(object sender, EventArgs e)
        {
            try
            {
                 // Check if form PVT is initialized
				if (objSession.formPVT == null)
				{
					objSession.MultiplePVT(true, this);
				}
				else
				{
					objSession.formPVT.ToggleView(this);
				}
            }
            catch(Exception exc)
            {
                string msg_err = string.Format(Tools.Data.DataArray.vecData[(int)Tools.Data.DataArray.Msg.E_MISSED_PVT_CONFIG], exc.Message);
                log.SetError(msg_err);
            }
            finally
            {
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        /// <summary>
        /// Positioning for one device chosen from the context menu.
        /// </summary>
        private void MainViewPositioning(string DeviceIn)
        {
            objSession.MultiplePVTCustom(true, this, DeviceIn);
        }

        /// <summary>
        /// Menu mainToolBar, display/hide window SkyView of control device selected in device menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainViewSkyView_Click(object sender, EventArgs e)
        {
            // Sky view follows the same create-once-then-toggle rule and logs failures with
            // E_MISSED_SKYVIEW_CONFIG.
            try
            {
                if (objSession.formMultipleSkyView == null)
                {
                    objSession.MultipleSky(true, this);
                }
                else
                {
                    objSession.formMultipleSkyView.ToggleView(this);
                }
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(Tools.Data.DataArray.vecData[(int)Tools.Data.DataArray.Msg.E_MISSED_SKYVIEW_CONFIG], exc.Message);
                log.SetError(msg_err);
            }
            finally
            {
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        private void MainViewSkyView(string DeviceIn)
        {
            objSession.MultipleSkyCustom(true, this, DeviceIn);
        }

        private void tsMainChartView_Click(object sender, EventArgs e)
        {
            try
            {
                // Load errors are logged with E_MISSED_CHART_INFORMATION, and the setup GUI is
                // refreshed either way.
                objSession.ChartViewLoad(true, this);
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(Tools.Data.DataArray.vecData[(int)Tools.Data.DataArray.Msg.E_MISSED_CHART_INFORMATION], exc.Message);
                log.SetError(msg_err);
            }
            finally
            {
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        /// <summary>
        /// Menu mainToolBar display/hide window SendCommand if control device exist in Device menu and not in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainViewBinaryCom_Click(object sender, EventArgs e)
        {
            // The first argument is true only outside the light version, where LightVersionCheck
            // also disables this button.
            objSession.SendCommand(!AlraLio.Utils.LightVersionUtils.IsLightVersion(), this);
        }
        #endregion Main ToolBar

        #region MainToolBarContMenuStrip
        /// <summary>
        /// MainToolBar delete context menu strip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMain_MouseUp(object sender, MouseEventArgs e)
        {
            // Any button other than the right one hides the strip's context menu, so a left click
            // dismisses a menu opened earlier.
            if (e.Button != MouseButtons.Right)
                toolStripMain.ContextMenuStrip.Hide();
        }

        /// <summary>
        /// Mouse event on button of this menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsMainToolStripBTN_MouseUp(object sender, MouseEventArgs e)
        {
            // Finds the clicked item's position among the first 41 strip items, which is every
            // item added in InitializeComponent.
            if (e.Button == MouseButtons.Right)
            {
                // right button is pressed
                // searching the corresponding button
                ToolStrip strip = toolStripMain;
                ToolStripItem item = sender as ToolStripItem;
                
                if (null != strip)
                {
                    for (int i = 0; i < 41/* NombreBoutonToolStrip*/; i++)
                    {
                        if (item == strip.Items[i])
                        {
                            // Positions 7 and 14 are the debug monitor and debug recorder buttons,
                            // so they list devices with a connected debug port. Every other
                            // position except TSMAIN_SEND_COMMAND lists devices with a connected
                            // control port.
                            if ((i == 7) || (i == 14))
                                PopulateMainToolBarContextMenuStrip(TPortDiscovery.EPortType.E_DEBUG_PORT, i);
                            else
                                if (i != (int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_SEND_COMMAND))
                                    PopulateMainToolBarContextMenuStrip(TPortDiscovery.EPortType.E_CONTROL_PORT, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the context menu for one button. It chooses devices by port type, picks the
        /// button's icon for known positions and adds one entry per device, with the position
        /// stored in Tag. The menu is shown only when at least one device qualifies; otherwise it
        /// stays empty and hidden.
        /// </summary>
        private void PopulateMainToolBarContextMenuStrip(TPortDiscovery.EPortType ePortTypeIn, int idx)
        {
            List<string> LstRovers;
            Image drawingImageIn = null;

            LstRovers = new List<string>();

            if (ePortTypeIn == TPortDiscovery.EPortType.E_CONTROL_PORT)
            {
                //with control port connected
                LstRovers = GNSSStationCore.GSM.Manager.GetRoverInformations().Where(IRovers => IRovers.Connected_control).Select(IRovers => IRovers.StationName).ToList<string>();
            }

            else
            {
                //with debug port connected
                LstRovers = GNSSStationCore.GSM.Manager.GetRoverInformations().Where(IRovers => IRovers.Connected_debug).Select(IRovers => IRovers.StationName).ToList<string>();
            }

            // idx is a strip position compared with TMenubar.ToolbarMain values, so those values
            // must match the button positions. A position with no match leaves the entries without
            // an image.
            switch (idx)
            {
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_MONITOR_NMEA):
                    drawingImageIn = Properties.Resources.ViewNmea;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_MONITOR_DEBUG):
                    drawingImageIn = Properties.Resources.ViewDebug;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_POSITIOING):
                    drawingImageIn = Properties.Resources.ViewPositioning;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SIGNAL_LEVEL):
                    drawingImageIn = Properties.Resources.SignalLevel;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SKY_VIEW):
                    drawingImageIn = Properties.Resources.SkyView;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_RECORD_NMEA):
                    drawingImageIn = Properties.Resources.StartRecNmea;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_RECORD_DEBUG):
                    drawingImageIn = Properties.Resources.StartRecDebug;
                    break;
                case ((int)AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SEARCH_DB):
                    drawingImageIn = Properties.Resources.database_24;
                    break;
            }

            // Cleared before filling so that entries from an earlier right-click never remain.
            toolStripMain.ContextMenuStrip.Items.Clear();

            // add all devices connected 
            if (LstRovers.Count > 0)
            {
                List<ToolStripMenuItem> tsmi = new List<ToolStripMenuItem>();

                //Populated MainToolBar ContextMenuStrip in correspondance to stripIn
                foreach (string str in LstRovers)
                {
                    tsmi.Add(new ToolStripMenuItem());

                    //Affectation image
                    if (null != drawingImageIn) { tsmi[tsmi.Count - 1].Image = drawingImageIn; }

                    tsmi[tsmi.Count - 1].Name = str;
                    tsmi[tsmi.Count - 1].Size = new System.Drawing.Size(152, 22);
                    tsmi[tsmi.Count - 1].Text = str;
                    tsmi[tsmi.Count - 1].Click += new EventHandler(tsm_Item_Click);
                    // Tag carries the button position, which tsm_Item_Click uses as the eventTable
                    // key.
                    tsmi[tsmi.Count - 1].Tag = (Int32)idx;
                    toolStripMain.ContextMenuStrip.Items.Add(tsmi[tsmi.Count - 1]);
                }

                //Displayed MainToolBar context menu strip
                toolStripMain.ContextMenuStrip.Show();
            }
        }

        /// <summary>
        /// Runs the action stored for the entry's button with the chosen device. The two fixed
        /// texts are skipped. The name is looked up in the session's rover list; a name not found
        /// leaves DeviceIn null, and the action still runs with null. A Tag with no table entry
        /// throws KeyNotFoundException, which is logged.
        /// </summary>
        private void tsm_Item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            string strChoice = tsmi.Text;
            string DeviceIn = null;

            if ((strChoice != "Select All") && (strChoice != "Change settings"))
            {
                foreach (string str in objSession.LstRovers)
                {
                    if (str == strChoice)
                    {
                        DeviceIn = str;
                        break;
                    }
                }

                try
                {
                    if (eventTable[(Int32)tsmi.Tag] != null)
                    {
                        eventTable[(Int32)tsmi.Tag](DeviceIn);
                    }
                }
                catch (KeyNotFoundException exc)
                {
                    log.SetError(exc);
                }

                // The refresh runs only for device entries, not for the two fixed texts.
                formSessionSetup.RefreshMainGuiSession();
            }
        }

        /// <summary>
        /// Registers one action for each known toolbar position from 0 to 40, eight in all.
        /// Positions without a case get no entry, and enum values outside 0 to 40 are never
        /// registered.
        /// </summary>
        private void InitItemClickEventTable()
        {
            eventTable = new Dictionary<Int32, Action<string>>();

            for (int i = 0; i < 41; i++)
            {
                switch (i)
                {
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_MONITOR_NMEA)):
                        eventTable.Add(i, MainViewControlMonitor);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_MONITOR_DEBUG)):
                        eventTable.Add(i, MainViewDebugMonitor);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_POSITIOING)):
                        eventTable.Add(i, MainViewPositioning);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SIGNAL_LEVEL)):
                        eventTable.Add(i, MainSignalLevel);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SKY_VIEW)):
                        eventTable.Add(i, MainViewSkyView);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_RECORD_NMEA)):
                        eventTable.Add(i, MainStartStopControlRecorder);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_RECORD_DEBUG)):
                        eventTable.Add(i, MainStartStopRecorderDebug);
                        break;
                    case ((int)(AlraLio.Data.TMenubar.ToolbarMain.TSMAIN_VIEW_SEARCH_DB)):
                        eventTable.Add(i, MainDataBaseViewer);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion MainToolBarContextMenuStrip

        #region MainToolBar ContextMenuStrip events
        /// <summary>
        /// Clearing on close makes every right-click rebuild the menu from scratch.
        /// </summary>
        private void cms_MainBar_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            toolStripMain.ContextMenuStrip.Items.Clear();
        }
        #endregion

        #region Form events
        /// <summary>
        /// Closes raised by Application.Exit pass straight through, which lets the Application.Exit
        /// call below finish without asking again. An activated remote tester that is not waiting
        /// for closing ends the process with its error code. Otherwise the user must confirm, and a
        /// running test blocks the close with a warning.
        /// </summary>
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                // Only an activated tester that is not waiting for closing skips the confirmation.
                if ((!AppStandAloneTester.GetInstance().GetWaitForClosing) && (AppStandAloneTester.GetInstance().GetActivated))
                    _CloseAndExit(AppStandAloneTester.GetInstance().SystemError);
                else
                {
                    if (DialogResult.Yes == showDialogExitApplication())
                    {
                        // Releases the same session and windows as the shutdown handler, but ends
                        // through Application.Exit instead of Environment.Exit.
                        if (!formTestPlan.IsRunningTest)
                        {
                            //releasing session
                            objSession.releaseSession();

                            formSessionSetup.Close();
                            formSessionSetup.Dispose();

                            formTestPlan.Close();
                            formTestPlan.Dispose();

                            formLogView.Close();

                            if (null != LoaderTeseoII)
                            {
                                LoaderTeseoII.Close();
                            }

                            if (null != LoaderTeseoIII)
                            {
                                LoaderTeseoIII.Close();
                            }

                            if (null != UpdateTeseoForm)
                            {
                                UpdateTeseoForm.Close();
                            }

                            Application.Exit();
                            // Application.Exit has closed every form, this one too: its own close goes no further
                            // (Mono would raise the Closed events of the MDI children already gone).
                            e.Cancel = true;
                        }
                        else
                        {
                            showDialogWarningUnableCloseApplication();
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // A declined confirmation keeps the window open.
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Message helpers: each shows the text at a fixed index of Tools.Data.DataArray.vecData,
        /// with the window title as caption, and returns the button pressed.
        /// </summary>
        private DialogResult showDialogWarningExistSession()
        {
            return MessageBox.Show(Tools.Data.DataArray.vecData[(uint)Tools.Data.DataArray.Msg.E_WARNING_ALREADY_EXIST],
                                   this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        private DialogResult showDialogWarningLoadConfigFile(String strNameConfigFileIn)
        {
            return MessageBox.Show(String.Format(Tools.Data.DataArray.vecData[(uint)Tools.Data.DataArray.Msg.E_FILE_DOES_NOT_EXIST], strNameConfigFileIn),
                                   this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private DialogResult showDialogExitApplication()
        {
            return MessageBox.Show(Tools.Data.DataArray.vecData[(uint)Tools.Data.DataArray.Msg.E_EXIT_APPLICATION],
                                   this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        private DialogResult showDialogWarningUnableCloseApplication()
        {
            return MessageBox.Show(Tools.Data.DataArray.vecData[(uint)Tools.Data.DataArray.Msg.E_CANNOT_CLOSE_APPLICATION],
                                   this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Runs once, when the window is first shown. In tester mode it may minimize, exits on a
        /// tester error, or else subscribes to remote commands, builds the session from the given
        /// devices or layout, connects everything and shows the test plan. In interactive mode it
        /// starts the memory timer when the debug panel is on, then reopens the last layout or else
        /// detects ports and opens the default views, and finally enables file drop on the KML and
        /// diagnosis buttons.
        /// </summary>
        private void onLoadForm(object sender, EventArgs e)
        {
            // Set the Text to the entry assembly
            this.Text = AppInfo.Name;

            if (AppStandAloneTester.GetInstance().MinimizeApplication)
            {
                this.WindowState = FormWindowState.Minimized;
                if (formDebug != null)
                {
                    formDebug.WindowState = FormWindowState.Minimized;
                }
            }

            // A true status means a remote-driven run. An error text from the tester ends the
            // process at once, after a message box only when the tester waits for closing.
            if (formTestPlan.GetTesterStatus)
            {
                if (formTestPlan.GetTesterError.Length != 0)
                {
                    log.SetError(formTestPlan.GetTesterError);
                    string message_error = AppStandAloneTester.GetInstance().GetErrorLabel;
                    if (AppStandAloneTester.GetInstance().GetWaitForClosing)
                        MessageBox.Show(message_error, "Application error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _CloseAndExit(AppStandAloneTester.GetInstance().SystemError);
                }
                else
                {
                    if (AppStandAloneTester.GetInstance().RCV_Server != null)
                    {
                        // Remote commands are accepted only when a receiving server exists.
                        AppStandAloneTester.GetInstance().EvtRCV_Command += new TStandAloneTester.RCV_Command(objTester_EvtRCV_Command);
                    }

					// if required by user create a new session and add device into session
					if (AppStandAloneTester.GetInstance().DeviceProvided)
					{
						// A new session gets the provided name and devices; a failed device load
						// returns here and leaves the test plan hidden.
						menuFileNewSession_Click(this, null);
						formSessionSetup.SetSessionName = AppStandAloneTester.GetInstance().SessionNameProvided;
						if (!AppSession.GetApplicationSession().LoadDevices(AppStandAloneTester.GetInstance().LDevicesForTest))
						{
							// ---------------------------------------------------
							// something wrong has happen on devices providedbyuser
							// ---------------------------------------------------
							return;
						}
					}

					// if required by user, load a prepared session
					if (formTestPlan.GetComSetup != null)
						if (!LoadLayout(formTestPlan.GetComSetup))
						{
							// ---------------------------------------------------
							// something wrong has happen on setup comPorts configuration
							// ---------------------------------------------------
							return;
						}

                    // connect
                    formSessionSetup.Visible = true;
                    // Connection is requested for every device and then checked: a missing
                    // connection sets NO_COM_PORT and makes the test plan leave on error.
                    formSessionSetup.SelectAllAndConnect();

					//check connection has been done for all GNSS currently in this session
					//for TCP/IP test (list of rovers) maybe the remote server is not in this loop because
					//I build the session interface with a DeviceProvided structure coming from test server 
					//(LDevicesForTest in this case it doesn't refer to this loop LstRovers)
					if (!objSession.CheckAllPortsAvailableAreConnected())
					{
						AppStandAloneTester.GetInstance().SystemError = (int)TStandAloneTester.SYSTEM_ERROR.NO_COM_PORT;
						formTestPlan.LeaveOnError();
					}

                    // Set augmentation informations
                    if (AppStandAloneTester.GetInstance().CurrentAssistance != null)
                    {
                        // Assistance is loaded only when one is configured. A failure sets
                        // PARAMETER_ERROR; a success forces a session update.
                        if (!AppStandAloneTester.GetInstance().LoadAssistance())
                        {
                            // ---------------------------------------------------
                            // something wrong when loading assistance
                            // ---------------------------------------------------
                            AppStandAloneTester.GetInstance().SystemError = (int)TStandAloneTester.SYSTEM_ERROR.PARAMETER_ERROR;
                            formTestPlan.LeaveOnError();
                        }
                        else
                        {
                            AppSession.GetApplicationSession().ForceUpdate();
                        }
                    }

					
					//Executed in the main thread
					formTestPlan.MdiParent = this;
					formTestPlan.Show();
					formTestPlan.Activate();

					// A test is added only when a file to play was given.
					if (AppStandAloneTester.GetInstance().CurrentFilePlay.Length != 0)
						formTestPlan.AddTest();
				}
			}
			else
			{
				if (AppSettings.GNSSDebugPanel)
				{
					// 60 * 1000 milliseconds, so memory is logged once a minute.
					MemoryLeaks.Interval = 60*1000;
					MemoryLeaks.Tick += MemoryLeaks_Tick;
					MemoryLeaks.Enabled = true;
				}

				// The last layout is reopened only when the setting is on and the file exists.
				// Otherwise detection runs if enabled, and the sky, signal and debug views open in
				// either case.
				if (Tools.AppSettings.Settings.User.LastSessionLoad &&
				    File.Exists(Tools.AppSettings.Settings.User.LastSessionLayoutPath))
				{
					// The splash can still exist here because the constructor's Show raised this
					// handler.
					if (splash != null)
					{
						splash.loadingText = "Load last layout...";
					}
					LoadLayoutFile(Tools.AppSettings.Settings.User.LastSessionLayoutPath);
				}
				else
				{
					if (Tools.AppSettings.Settings.User.AutoDeviceDetection)
					{
						if (splash != null)
						{
							splash.loadingText = "Auto-detect devices...";
						}
						PortDetectionAttempt();
					}

					objSession.MultipleSky(true, this);
					objSession.MultipleSignal(true, this);
					MainViewDebugMonitorShow();
				}



				// Drop support is wired only in interactive mode.
				TSB_KML.AllowDrop = true;
				TSB_KML.DragEnter += TSB_KML_DragEnter;
				TSB_KML.DragDrop += TSB_KML_DragDrop;

				TSB_DIAGNOSIS.AllowDrop = true;
				TSB_DIAGNOSIS.DragEnter += TSB_DIAGNOSIS_DragEnter;
				TSB_DIAGNOSIS.DragDrop += TSB_DIAGNOSIS_DragDrop;
			}
		}

        /// <summary>
        /// Accepts only file lists; other data leaves the effect at None, so the drop is refused.
        /// </summary>
        private void TSB_KML_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private void TSB_KML_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            // Inject in FormKML once its dialog is up: ShowDialog returns only when it is closed
            BeginInvoke((MethodInvoker)(() => formKML.InjectDragDrop(files.ToList<string>())));
            // The lambda reads formKML when it runs, which is after this call has created the
            // dialog, so even a first drop works.
            menuTools_NMEA2KML_Click(null, null);
        }

        private void TSB_DIAGNOSIS_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private void TSB_DIAGNOSIS_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            // Inject in FormDIAGNOSIS once its dialog is up: ShowDialog returns only when it is closed
            BeginInvoke((MethodInvoker)(() => formDiagnosis.InjectDragDrop(files.ToList<string>())));
            // Same order for diagnosis: the queued lambda reads formDiagnosis after this call has
            // created it.
            nMEALogsDiagnosisToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// The timer is stopped while logging so that a slow tick cannot overlap the next one, and
        /// restarted afterwards. GetTotalMemory(false) reads the heap size without forcing a
        /// collection.
        /// </summary>
        private void MemoryLeaks_Tick(object obj, EventArgs e)
        {
            try
            {
                MemoryLeaks.Stop();
                logmem.SetInfo(" MEM -> " + GC.GetTotalMemory(false).ToString());
                AppSettings.Memory(AppDomain.CurrentDomain);
                MemoryLeaks.Start();
            }
            catch (Exception exc)
            {
                logmem.SetError("MemoryLeaks_Tick: {0}", exc.ToString());
            }
        }

        /// <summary>
        /// Remote commands arrive on another thread; Invoke runs each one on the UI thread and
        /// waits for it. Every refusal is answered through ComputeRCV_Error, and each return leaves
        /// only the delegate. EXIT answers first and leaves two seconds later.
        /// </summary>
        private void objTester_EvtRCV_Command(object sender, TStandAloneTester.RCV_CommandEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate
            {
                switch (e.RCV_Cmd)
                {
                    case TStandAloneTester.RCV_CMD.LOAD_SESSION:
                        // Most commands are refused with CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING
                        // while a test runs; INTERRUPT_TEST requires the opposite.
                        if (formTestPlan.IsRunningTest)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING);
                            return;
                        }

                        // The tester turns the parameters into devices first, and on failure its
                        // SystemError becomes the answer.
                        if (!AppStandAloneTester.GetInstance().LoadDevices(e.Parameters))
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error((TStandAloneTester.SYSTEM_ERROR)AppStandAloneTester.GetInstance().SystemError);
                            return;
                        }

                        menuFileNewSession_Click(this, null);
                        try
                        {
                            formSessionSetup.SetSessionName = AppStandAloneTester.GetInstance().SessionNameProvided;
                            if (!AppSession.GetApplicationSession().LoadDevices(AppStandAloneTester.GetInstance().LDevicesForTest))
                            {
                                // ---------------------------------------------------
                                // something wrong has happen on devices providedbyuser
                                // ---------------------------------------------------
                                AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.DEVICE_MOUNTING_ERROR);
                                return;
                            }
                        }
                        catch (Exception exc)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.INTERNAL_ERROR);
                            return;
                        }

                        // connect
                        formSessionSetup.SelectAllAndConnect();

                        //check connection has been done for all GNSS currently in this session
                        //for TCP/IP test (list of rovers) maybe the remote server is not in this loop because
                        //I build the session interface with a DeviceProvided structure coming from test server 
                        //(LDevicesForTest in this case it doesn't refer to this loop LstRovers)
                        if (!objSession.CheckAllPortsAvailableAreConnected())
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_COM_PORT);
                            return;
                        }

                        // execute test in the current thread of form testPlan
                        formTestPlan.MdiParent = this;
                        formTestPlan.Show();
                        formTestPlan.Activate();
                        formTestPlan.RefreshComPort();

                        // Success is answered only after the test plan is shown and its port list
                        // is refreshed.
                        AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_ERROR);
                        break;

                    case TStandAloneTester.RCV_CMD.PLAY_TEST:
                        if (formTestPlan.IsRunningTest)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING);
                            return;
                        }

                        // Playing requires a test loaded earlier by LOAD_TEST.
                        if (!formTestPlan.bIsTestLoaded)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_TEST_LOADED);
                            return;
                        }

                        // execute test in the current thread of form testPlan
                        formTestPlan.PlayTest();
                        break;

                    case TStandAloneTester.RCV_CMD.LOAD_TEST:
                    case TStandAloneTester.RCV_CMD.LOAD_TEST_EXIT:
                        if (formTestPlan.IsRunningTest)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING);
                            return;
                        }

                        if (objSession.LstRovers.Count == 0)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_COM_PORT);
                            return;
                        }

                        // Earlier tests are removed before the parameter check, so even a bad
                        // request leaves the plan empty.
                        formTestPlan.RemoveAllTest();
                        // Exactly one parameter is expected: the test file path, trimmed before
                        // use.
                        if (e.Parameters.Count != 1)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.PARAMETER_ERROR);
                            return;
                        }
                        if (!File.Exists(e.Parameters[0].Trim()))
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.TEST_FILE_DOES_NOT_EXIST);
                            return;
                        }

                        AppStandAloneTester.GetInstance()._TestName = e.Parameters[0].Trim();
                        AppStandAloneTester.GetInstance().CurrentFilePlay = AppStandAloneTester.GetInstance()._TestName;
                        AppStandAloneTester.GetInstance().BuildTestName();

                        if (objSession.LstRovers.Count <= 0)
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_COM_PORT);

                        if (!formTestPlan.AddTest())
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.TEST_FILE_CONTENT_ERROR);
                            return;
                        }

                        // Only LOAD_TEST_EXIT answers NO_ERROR here and marks the answer as given
                        // at load; plain LOAD_TEST sends no success answer from this handler.
                        if (e.RCV_Cmd == TStandAloneTester.RCV_CMD.LOAD_TEST_EXIT)
                        {
                            formTestPlan.bAnsweredAtLoad = true;
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_ERROR);
                        }

                        break;

                    case TStandAloneTester.RCV_CMD.INTERRUPT_TEST:
                        if (!formTestPlan.IsRunningTest)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_TEST_EXECUTION_IN_PROGRESS);
                            return;
                        }

                        formTestPlan.StopTest();

                        AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_ERROR);
                        break;

                    case TStandAloneTester.RCV_CMD.EXIT:
                        if (formTestPlan.IsRunningTest)
                        {
                            AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING);
                            return;
                        }

                        AppStandAloneTester.GetInstance().ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_ERROR);
                        // The answer goes out before the timer is armed, so the client gets
                        // NO_ERROR before the process ends two seconds later.
                        LeaveTimer = new System.Timers.Timer(2000);
                        LeaveTimer.SynchronizingObject = this;      // the leave closes the windows: on their thread
                        LeaveTimer.Elapsed += new ElapsedEventHandler(LeaveTimer_Elapsed);
                        LeaveTimer.Enabled = true;
                        break;
                }
            });
        }

        /// <summary>
        /// Runs on the UI thread through the timer's SynchronizingObject. The timer is disabled
        /// first so it fires only once, then the process ends with the tester's error code.
        /// </summary>
        public void LeaveTimer_Elapsed(Object obj, EventArgs e)
        {
            LeaveTimer.Enabled = false;

            _CloseAndExit(AppStandAloneTester.GetInstance().SystemError);
        }

        #endregion form events

        #region Auto-detection port

        /// <summary>
        /// Scans serial ports, with autobaud as set by the user, and then applies the results. The
        /// task runs synchronously on the calling thread, so this method blocks until detection
        /// ends. Exceptions from the scan come out of Wait as an AggregateException and are logged
        /// one by one; the results are applied even then.
        /// </summary>
        private void PortDetectionAttempt()
        {
            PortMngt = new TSerialPortManagement(false);
            PortMngt.EnableAutoBaudDetection = Tools.AppSettings.Settings.User.AutoBaudRate;

            if (Tools.AppSettings.Settings.User.AutoBaudRate)
            {
                if (splash != null)
                {
                    splash.loadingText = "Autobaudrate detection activated";
                }
            }
            var detection = new Task(() => { PortMngt.StartPortDetection(); }, TaskCreationOptions.None);

            detection.RunSynchronously();

            try
            {
                detection.Wait();
            }
            catch (AggregateException ae)
            {
                foreach (var e in ae.InnerExceptions)
                {
                    log.SetError("Caught exception: ", e);
                }
            }
            finally
            {
                detection.Dispose();
            }
            getDetectionResults();
        }

        /// <summary>
        /// Invoke runs the body on the UI thread. A new session named Auto is always created first,
        /// so when no port is found it stays empty and only a warning is logged.
        /// </summary>
        private void getDetectionResults()
        {
            this.Invoke((MethodInvoker)delegate
            {
                menuFileNewSession_Click(null, null);

                objSession.SessionName = "Auto";
                formSessionSetup.textBoxSessionName.Text = objSession.SessionName;

                if (PortMngt.NbPortsFound == 0)
                {
                    log.SetWarning("Automatic port detection failed");
                    return;
                }

                if (splash != null)
                {
                    splash.loadingText = "Load devices configuration...";
                }

                // Devices are added automatically for one control port with one debug port, or for
                // any number of control ports with no debug port. For example, one control and one
                // debug port give one rover using both, while three control ports and no debug
                // port give three rovers without debug. Any other mix, such as two control ports
                // and one debug port, or debug ports only, asks the user.
                if ((PortMngt.GetCtrlPorts.Count == 1 && PortMngt.GetDbgPorts.Count == 1)
                    ||
                    (PortMngt.GetCtrlPorts.Count >= 1 && PortMngt.GetDbgPorts.Count == 0))
                {
                    if (PortMngt.GetCtrlPorts.Count == 1)
                    {
                        // A single control port takes the debug port when there is one.
                        AddDetectedRover(PortMngt.GetCtrlPorts[0].RawVersionInfo.ToArray(),
                                         PortMngt.GetCtrlPorts[0],
                                         (PortMngt.GetDbgPorts.Count == 0) ? null : PortMngt.GetDbgPorts[0]);
                    }
                    else
                    {
                        foreach (var port in PortMngt.GetCtrlPorts)
                        {
                            // Each failed insertion shows an error, but the loop goes on.
                            if (!AddDetectedRover(port.RawVersionInfo.ToArray(), port, null))
                            {
                                ToolMessageBoxes.Error("Cannot insert the device into session");
                            }
                        }
                    }

                    // The setup window is hidden and the session refreshed, then every device is
                    // asked to connect.
                    formSessionSetup.Hide();
                    AppSession.GetApplicationSession().ForceUpdate();

                    AppSession.GetApplicationSession().RequestConnectAllDevices();
                }
                else
                {
                    if (MessageBox.Show(string.Format("Detected {0} control port(s) and {1} debug port(s). \n Do you want to check the port's configuration?",
                        PortMngt.GetCtrlPorts.Count, PortMngt.GetDbgPorts.Count),
                        "Automatic port detection info",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        // Control ports take precedence: debug ports are offered one by one only
                        // when no control port was found. Each candidate opens a setup dialog, and
                        // a refused insertion stops the loop and skips the connect request.
                        if (PortMngt.GetCtrlPorts.Count != 0)
                        {
                            foreach (var port in PortMngt.GetCtrlPorts)
                            {
                                var dev = CreateRoverIdentity(port.RawVersionInfo.ToArray(),
                                                              port,
                                                              null);
                                if (dev != null)
                                {
                                    FormSetupDevice frm = new FormSetupDevice(dev);
                                    if (frm.ShowDialog() == DialogResult.OK)
                                    {
                                        if (!AppSession.GetApplicationSession().AddRover(frm.RoverIdentity))
                                        {
                                            ToolMessageBoxes.Error("Cannot insert the device into session");
                                            AppSession.GetApplicationSession().ForceUpdate();
                                            return;
                                        }

                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (var port in PortMngt.GetDbgPorts)
                            {
                                var dev = CreateRoverIdentity(port.RawVersionInfo.ToArray(),
                                                              null,
                                                              port);
                                if (dev != null)
                                {
                                    FormSetupDevice frm = new FormSetupDevice(dev);
                                    if (frm.ShowDialog() == DialogResult.OK)
                                    {
                                        if (!GNSSStationCore.GSM.Manager.AddRover(frm.RoverIdentity))
                                        {
                                            ToolMessageBoxes.Error("Cannot insert the device into session");
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        formSessionSetup.Hide();
                        AppSession.GetApplicationSession().ForceUpdate();

                        AppSession.GetApplicationSession().RequestConnectAllDevices();
                    }
                }
            });
        }

        /// <summary>
        /// Builds a rover identity from version frames without adding it anywhere. The name is
        /// product, version and a suffix with the current rover count, for example
        /// &lt;product&gt;_v&lt;version&gt;_D2 with two rovers present. It is Device_D2 when
        /// hardware or binary image info is missing.
        /// </summary>
        private GNSSStationCore.RoverStationIdentity CreateRoverIdentity(string[] VersionsFrames,
                                                   TPortDiscovery Ctrl,
                                                   TPort Debug)
        {
            var rover = new RoverStationIdentity();
            var info = new TeseoInfo(VersionsFrames);

            StringBuilder builder = new StringBuilder();
            if (info.Hardware != null &&
                info.BINIMG != null)
            {
                builder.Append(info.Hardware.Product).Append("_v").Append(info.BINIMG.VersionNumbersAsString).Append("_D").Append(AppSession.GetApplicationSession().LstRovers.Count().ToString());
            }
            else
            {
                builder.Append("Device_D").Append(AppSession.GetApplicationSession().LstRovers.Count().ToString());
            }
            rover.RoverName = builder.ToString();

            // Starts empty. A control port with neither protocol, or no control port at all,
            // leaves the list empty and MainSerial unset.
            rover.MainDecoders = new List<Decoder.DECODER_TYPE>();

            // RTCM detection takes precedence over NMEA, and an RTCM control port gets the
            // RTCM_3_5 decoder followed by NMEA_3_X.
            if (null != Ctrl && Ctrl.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
            {
                rover.MainSerial = Ctrl;

                rover.MainDecoders.Add(Decoder.DECODER_TYPE.RTCM_3_5);
                rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
            }
            else if (null != Ctrl && Ctrl.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_NMEA))
            {
                //---------------------------------
                rover.MainSerial = Ctrl;

                // A known NMEA version from detection overrides the product info: VER_3X selects
                // NMEA_3_X, and any other known version selects NMEA_4_10. An unknown version is
                // forced to VER_3X.
                if (Ctrl.NMEAversion != NMEAStandard.VERSION.UNKNOWN)
                {
                    // Force NMEA version
                    info.nmeastandard = Ctrl.NMEAversion;

                    if (info.nmeastandard == NMEAStandard.VERSION.VER_3X)
                    {
                        rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                    }
                    else
                    {
                        rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_4_10);
                    }
                }
                else
                {
                    // Force NMEA version
                    info.nmeastandard = NMEAStandard.VERSION.VER_3X;

                    rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                }
            }

            //---------------------------------
            if (null != Debug)
            {
                // A debug port adds a second port that has only the DEBUG decoder.
                rover.SecondserialSettings = Debug;

                rover.SecondDecoders = new List<Decoder.DECODER_TYPE>();
                rover.SecondDecoders.Add(Decoder.DECODER_TYPE.DEBUG);
            }

            rover.Product = info;
            
            return rover;
        }

        /// <summary>
        /// Applies the same naming and decoder rules as CreateRoverIdentity, but stores the ports'
        /// settings instead of the port objects and inserts the rover into the session. Returns
        /// false when the session refuses the rover or anything throws. A null Ctrl makes the
        /// protocol test throw, which the catch turns into false.
        /// </summary>
        private bool AddDetectedRover(string[] VersionsFrames,
                                      TPortDiscovery Ctrl,
                                      TPort Debug)
        {
            try
            {
                var rover = new RoverStationIdentity();
                var info = new TeseoInfo(VersionsFrames);

                StringBuilder builder = new StringBuilder();
                if (info.Hardware != null &&
                    info.BINIMG != null)
                {
                    builder.Append(info.Hardware.Product).Append("_v").Append(info.BINIMG.VersionNumbersAsString).Append("_D").Append(AppSession.GetApplicationSession().LstRovers.Count().ToString());
                }
                else
                {
                    builder.Append("Device_D").Append(AppSession.GetApplicationSession().LstRovers.Count().ToString());
                }
                rover.RoverName = builder.ToString();

                rover.MainDecoders = new List<Decoder.DECODER_TYPE>();

                rover.Product = info;
                
                    if (Ctrl.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_RTCM))
                    {
                        rover.MainSerial = Ctrl.GetSettings;

                        rover.MainDecoders.Add(Decoder.DECODER_TYPE.RTCM_3_5);
                        rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                    }
                    else if (Ctrl.ProtocolsUsed.Contains(TPortDiscovery.EProtocol.E_PROTOCOL_NMEA))
                    {
                        //---------------------------------
                        rover.MainSerial = Ctrl.GetSettings;

                        if (Ctrl.NMEAversion != NMEAStandard.VERSION.UNKNOWN)
                        {
                            // Force NMEA version
                            info.nmeastandard = Ctrl.NMEAversion;

                            if (info.nmeastandard == NMEAStandard.VERSION.VER_3X)
                            {
                                rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                            }
                            else
                            {
                                rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_4_10);
                            }
                        }
                        else
                        {
                            // Force NMEA version
                            info.nmeastandard = NMEAStandard.VERSION.VER_3X;

                            rover.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                        }
                    }
                
                //---------------------------------
                if (null != Debug)
                {
                    rover.SecondserialSettings = Debug.GetSettings;

                    rover.SecondDecoders = new List<Decoder.DECODER_TYPE>();
                    rover.SecondDecoders.Add(Decoder.DECODER_TYPE.DEBUG);
                }
                
                if (!AppSession.GetApplicationSession().AddRover(rover))
                    return false;
            }
            catch(Exception exc)
            {
                log.SetError(exc);
                return false;
            }
            return true;
        }

        #endregion

        #region Load/Save Layout

        /// <summary>
        /// Reads a layout for a remote run and rebuilds the stations; it returns false on any
        /// failure so that onLoadForm stops. The two Deserialize calls must follow the order
        /// menuFile_SaveLayout writes: session first, then setup layout.
        /// </summary>
        private bool LoadLayout(string ConfigurationFilePath)
        {
            try
            {
                FileStream fs = IOService.OpenReadOnly(ConfigurationFilePath, false);
                BinaryFormatter formatter = new BinaryFormatter();
                // Type resolution during deserialization goes through a binder built from
                // TSession.LayoutTypes.
                formatter.Binder = new KnownTypesBinder(TSession.LayoutTypes);
                bool bSession;

                bSession = true;

                // Starts from a clean session and setup window before the loaded session replaces
                // the singleton.
                menuFileNewSession_Click(null, null);

                // AppSession.Factory installs the deserialized session, and from then on
                // objSession returns it.
                AppSession.Factory((TSession)formatter.Deserialize(fs));
                formSessionSetupLayout = (FormSessionSetupSer)formatter.Deserialize(fs);

                formSessionSetup.textBoxSessionName.Text = AppSession.GetApplicationSession().SessionName;

                if (objSession.LstRovers.Count > 0)
                {
                    // The session name is locked once the session holds rovers.
                    formSessionSetup.textBoxSessionName.Enabled = false;
                }

                // the session keeps its assistances, rovers and station layouts apart from TSL, which is
                // not serialized: all are made again (assistances started), as LoadLayoutFile does
                objSession._FLPMainDock = FLPMain;
                foreach (GNSSStationCore.AssistanceStationIdentity ASI in objSession.lstSerializeAssistance)
                {
                    GNSSStationCore.GSM.Manager.AddAssistance(ASI);
                    GNSSStationCore.GSM.Manager.GetAssistanceInterface(ASI.AssistanceName)?.Start(GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
                }
                foreach (GNSSStationCore.RoverStationIdentity RSI in objSession.lstSerializedRovers)
                {
                    GNSSStationCore.GSM.Manager.AddRover(RSI);
                }
                objSession.TSL = new Dictionary<string, AlraLio.Data.TStationLayout>();
                // TSLDeviceNameSerialized and TSLSerialized are parallel lists: entry idx of the
                // first names the layout stored at idx of the second.
                for (int idx = 0; idx < objSession.TSLDeviceNameSerialized.Count; idx++)
                {
                    string strDeviceName = objSession.TSLDeviceNameSerialized[idx];
                    objSession.TSL.Add(strDeviceName, new AlraLio.Data.TStationLayout(strDeviceName));
                    objSession.TSL[strDeviceName].objDeviceSer = objSession.TSLSerialized[idx];
                    objSession.TSL[strDeviceName].initializeAfterDeserialize();
                    if (null != objSession.TSL[strDeviceName].formDataDocking)
                        objSession.AddDockingToPanel(objSession.TSL[strDeviceName].formDataDocking);
                }

                if (!bSession)
                {
                    objSession.LstRovers.Clear();
                }

                // Each rover's layout refresh event drives the setup GUI, so every name in
                // LstRovers must have a TSL entry.
                for (int i = 0; i < objSession.LstRovers.Count; i++)
                {
                    objSession.TSL[objSession.LstRovers[i]].eventRefreshGuiSession += new AlraLio.Data.DelRefreshGuiSession(formSessionSetup.RefreshMainGuiSession);
                }

                // Setup window geometry and visibility are restored last.
                formSessionSetup.onAfterDeserialize(formSessionSetupLayout);

                fs.Close();

                return true;
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(vecMessages[(uint)EnumMessage.E_EXC_LOAD_LAYOUT], exc.Message);
                log.SetError(msg_err);
                // ResumeDrawing is called on this window whenever loading fails.
                WinFormComponentUtils.ResumeDrawing(this);
                return false;
            }
        }

        /// <summary>
        /// Asks for a target file, prepares the session with BeforeSerialize and copies the setup
        /// window state. It then writes the session and the setup layout, in that order, and
        /// records the path as the latest layout. Errors, including file creation failures, are
        /// logged.
        /// </summary>
        private void menuFile_SaveLayout_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog SaveFileDialogIn = new SaveFileDialog();

                SaveFileDialogIn.Filter = vecMessages[(uint)EnumMessage.E_FILE_EXTENSION_SERIALIZATION];
                SaveFileDialogIn.Title = vecMessages[(uint)EnumMessage.E_SAVE_LAYOUT_TITLE];
                SaveFileDialogIn.AddExtension = true;
                SaveFileDialogIn.CheckPathExists = true;
                SaveFileDialogIn.InitialDirectory = Tools.AppSettings.Settings.User.SettingsPath;

                if (DialogResult.OK == SaveFileDialogIn.ShowDialog())
                {
                    // Called before writing; the loaders later read lstSerializedRovers,
                    // lstSerializeAssistance and the TSL lists back from the written session.
                    objSession.BeforeSerialize();
                    saveDataToBeSerializedForFormSessionSetup();

                    FileStream fs = IOService.OpenCreateOnly(SaveFileDialogIn.FileName, false, false, false);
                    BinaryFormatter formatter = new BinaryFormatter();

                    formatter.Serialize(fs, objSession);
                    formatter.Serialize(fs, formSessionSetupLayout);

                    fs.Flush();
                    fs.Close();

                    Tools.AppSettings.Settings.NewLayout(SaveFileDialogIn.FileName);
                }
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(vecMessages[(uint)EnumMessage.E_EXC_SAVE_LAYOUT], exc.Message);

                log.SetError(msg_err);
                log.SetError(msg_err);
            }
        }

        private void menuFile_EmptyDB_Click(object sender, EventArgs e)
        {
            EmptyDatabase();
        }

        /// <summary>
        /// Asks once, then empties the product database of every rover with a control port,
        /// skipping rovers in replay mode. With no such rover nothing happens.
        /// </summary>
        private void EmptyDatabase()
        {
            if (MessageBox.Show("Do you want to clear database content?", "Empty database",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                List<string> LstRovers = objSession.getListDeviceWithControlPort();

                if (LstRovers.Count != 0)
                {
                    foreach (string IdRover in LstRovers)
                    {
                        if (GNSSStationCore.GSM.Manager.GetRoverInformation(IdRover).Replay == false)
                            GNSSStationCore.GSM.Manager.GetRoverInterface(IdRover).GetMetaData().GetProduct().EmptyDataBase();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the setup window state and the dock panel visibility into the layout object that
        /// Save writes; LoadLayoutFile applies DockPanelState again on load.
        /// </summary>
        private void saveDataToBeSerializedForFormSessionSetup()
        {
            formSessionSetupLayout.windowState = formSessionSetup.WindowState;
            formSessionSetupLayout.size = formSessionSetup.Size;
            formSessionSetupLayout.location = formSessionSetup.Location;
            formSessionSetupLayout.visible = formSessionSetup.Visible;
            formSessionSetupLayout.DockPanelState = FLPMain.Visible;
        }

        /// <summary>
        /// A cancelled dialog changes nothing. Otherwise the file is loaded and then recorded as
        /// the latest layout, even when loading failed and was only logged.
        /// </summary>
        private void menuFile_LoadLayout_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenFileDialogIn = new OpenFileDialog();

            OpenFileDialogIn.Filter = vecMessages[(uint)EnumMessage.E_FILE_EXTENSION_SERIALIZATION];
            OpenFileDialogIn.Title = vecMessages[(uint)EnumMessage.E_LOAD_LAYOUT_TITLE];
            OpenFileDialogIn.InitialDirectory = Tools.AppSettings.Settings.User.SettingsPath;

            if (DialogResult.OK == OpenFileDialogIn.ShowDialog())
            {
                LoadLayoutFile(OpenFileDialogIn.FileName);
                Tools.AppSettings.Settings.NewLayout(OpenFileDialogIn.FileName);
            }
        }

        /// <summary>
        /// Interactive layout load, used at start-up and from the File menu. Unlike LoadLayout, it
        /// closes the stream right after reading and restores the setup window before rebuilding
        /// the station layouts. It also calls AfterDeserialize and ForceUpdate and restores the
        /// dock panel visibility. Failures are only logged.
        /// </summary>
        private void LoadLayoutFile(string FileName)
        {
            try
            {
                FileStream fs = IOService.OpenReadOnly(FileName, false);
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new KnownTypesBinder(TSession.LayoutTypes);
                bool bSession;
                bSession = true;
                menuFileNewSession_Click(null, null);

                AppSession.Factory((TSession)formatter.Deserialize(fs));
                formSessionSetupLayout = (FormSessionSetupSer)formatter.Deserialize(fs);
                fs.Close();
                
                objSession._FLPMainDock = FLPMain;
                formSessionSetup.textBoxSessionName.Text = AppSession.GetApplicationSession().SessionName;
                if (objSession.LstRovers.Count > 0)
                {
                    formSessionSetup.textBoxSessionName.Enabled = false;
                }

                if (!bSession)
                {
                    objSession.LstRovers.Clear();
                }

                // Each serialized assistance is added to the manager and started; the
                // null-conditional skips any assistance the manager does not return.
                for (int i = 0; i < objSession.lstSerializeAssistance.Count; i++)
                {
                    GNSSStationCore.GSM.Manager.AddAssistance(AppSession.GetApplicationSession().lstSerializeAssistance.ElementAt(i));
                    GNSSStationCore.GSM.Manager.GetAssistanceInterface(AppSession.GetApplicationSession().lstSerializeAssistance.ElementAt(i).AssistanceName)?.Start(GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
                }

                // lstSerializedRovers is read by position up to the count of LstRovers, so the two
                // lists are expected to line up.
                for (int i = 0; i < objSession.LstRovers.Count; i++)
                {
                    GNSSStationCore.GSM.Manager.AddRover(AppSession.GetApplicationSession().lstSerializedRovers.ElementAt(i));
                }

                formSessionSetup.onAfterDeserialize(formSessionSetupLayout);
                    
                //Create then restore TStationLayout 
                int idx = 0;
                AppSession.GetApplicationSession().TSL = new Dictionary<string, AlraLio.Data.TStationLayout>();

                // Rebuilds the station layouts from the same parallel lists as LoadLayout, with
                // idx advanced by hand.
                foreach (string strDeviceName in AppSession.GetApplicationSession().TSLDeviceNameSerialized)
                {
                    AppSession.GetApplicationSession().TSL.Add(strDeviceName, new AlraLio.Data.TStationLayout(strDeviceName));
                    AppSession.GetApplicationSession().TSL[strDeviceName].objDeviceSer = AppSession.GetApplicationSession().TSLSerialized[idx];
                    AppSession.GetApplicationSession().TSL[strDeviceName].initializeAfterDeserialize();
                    ++idx;

                    if (null != AppSession.GetApplicationSession().TSL[strDeviceName].formDataDocking)
                        AppSession.GetApplicationSession().AddDockingToPanel(AppSession.GetApplicationSession().TSL[strDeviceName].formDataDocking);
                }

                // The session gets its MDI parent only after the station layouts exist.
                objSession.AfterDeserialize(formSessionSetup.MdiParent);
                objSession.ForceUpdate();

                // The panel visibility saved with the layout wins over any state set during
                // loading.
                if (formSessionSetupLayout.DockPanelState)
                {
                    FLPMain.Show();
                }
                else
                {
                    FLPMain.Hide();
                }
            }
            catch (Exception exc)
            {
                string msg_err = string.Format(vecMessages[(uint)EnumMessage.E_EXC_LOAD_LAYOUT], exc.Message);
                log.SetError(msg_err);
                WinFormComponentUtils.ResumeDrawing(this);
            }
        }

        #endregion Load/Save Layout

        #region Splashscreen

        /// <summary>
        /// splashscreen
        /// </summary>
        public static FormSplashscreen splash
        {
            // Null whenever no splash is alive, and every user checks for that first.
            get;
            set;
        }

        #endregion

        #region File Menu events
        /// <summary>
        /// Close goes through onFormClosing, so the usual exit confirmation applies.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region Help Menu events

        /// <summary>
        /// Does nothing when there is no session.
        /// </summary>
        private void toolStripButton_openVersionInfo_Click(object sender, EventArgs e)
        {
            if (null == objSession)
                return;

            objSession.ShowVersionInfo(this);
        }

        /// <summary>
        /// Modal dialog, disposed right after it closes.
        /// </summary>
        private void proxySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var form = new Forms.ProxySettings();
            form.ShowDialog(this);
            form.Dispose();
        }

        /// <summary>
        /// Disable menu
        /// </summary>
        /// <param name="item"></param>
        private void DisableMenuItem(ToolStripItem item)
        {
            // AutoToolTip is turned off so that the Pro-only tooltip is shown instead of the item
            // text.
            item.ToolTipText = "Available only in Teseo-Suite Pro";
            item.AutoToolTip = false;
            item.Enabled = false;
        }
        /// <summary>
        /// Called once from the constructor. With the Pro feature it returns at once; otherwise ten
        /// menu and toolbar items are disabled and given the Pro-only tooltip.
        /// </summary>
        private void LightVersionCheck()
        {
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TESEO_SUITE_PRO))
                return;
            DisableMenuItem(menuTools_TestPlan);
            DisableMenuItem(menuTools_T3_XLoader);
            DisableMenuItem(menuTools_T2_XLoader);
            DisableMenuItem(fWConfigurationPanelToolStripMenuItem);
            DisableMenuItem(readBinImageConfigurationToolStripMenuItem);
            DisableMenuItem(writeBinImageConfigurationToolStripMenuItem);
            DisableMenuItem(menuHelp_FWConfig);
            DisableMenuItem(menuDR);
            DisableMenuItem(tsDRMainPanel);
            DisableMenuItem(tsMainViewBinaryCom);
        }
        #endregion

        #region nMEALogsDiagnoseToolStripMenu events

        /// <summary>
        /// Built once and shown modally.
        /// </summary>
        private void nMEALogsDiagnosisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (formDiagnosis == null)
            {
                formDiagnosis = new FormDIAGNOSIS();
            }
            formDiagnosis.ShowDialog();
        }

        #endregion

        #region MapView
        /// <summary>
        /// Loads the map through the session and keeps the Map Settings check mark in step with the
        /// visibility of the map's settings panel; it runs before every map command.
        /// </summary>
        private void LoadMap()
        {
            objSession.LoadMap(this);
            objSession.formMap.OnSettingsVisibilityChange += formMap_OnSettingsVisibilityChange;
        }

        private void formMap_OnSettingsVisibilityChange(bool visible)
        {
            tsm_MapPosition.Checked = visible;
        }
        #endregion

        #region MapViewToolStripMenu
        /// <summary>
        /// Shows the map with its settings hidden.
        /// </summary>
        private void tsm_GoogleMapView_Click(object sender, EventArgs e)
        {
            LoadMap();
            objSession.ShowMap();
            objSession.formMap.HideSettings();
            formSessionSetup.RefreshMainGuiSession();
        }

        /// <summary>
        /// Shows the map and toggles its settings panel.
        /// </summary>
        private void tsm_MapPosition_Click(object sender, EventArgs e)
        {
            LoadMap();
            objSession.ShowMap();
            objSession.formMap.ToggleSettings();
            formSessionSetup.RefreshMainGuiSession();
        }
        #endregion

        #region tsMainConnect
        /// <summary>
        /// Rescans ports from scratch. It stops any replay player and removes all devices, then
        /// runs detection behind a splash with the wait cursor, and finally opens the signal level
        /// and debug monitors. When no device with a control port results, the starting page opens
        /// unless it is set not to display.
        /// </summary>
        private void tsMainConnect_Click(object sender, EventArgs e)
        {
            // Destroy previous rover
            if (GNSSStationCore.GSM.Manager.GetRoverIDs().Count != 0)
            {
                //player stop
                if (objSession.formLogToolBar != null)
                {
                    objSession.formLogToolBar.player.Stop();
                }

                //if there are rovers added through the Device Setup Menu or from NMEA recording, restore settings.
                AppSession.GetApplicationSession().RemoveAllDevices();
            }

            // A splash is created here only when none is alive, so that detection can show its
            // text.
            if (splash == null)
            {
                splash = new FormSplashscreen(false, "Loading Teseo-Suite...");
            }

            Cursor.Current = Cursors.WaitCursor;
            splash.Show();
            splash.loadingText = "Auto-detect devices...";
            PortDetectionAttempt();

            Cursor.Current = Cursors.Default;
            splash.Hide();
            splash.Dispose();
            // Reset to null so that later code sees no splash.
            splash = null;

            objSession.MultipleSignal(true, this);
            MainViewDebugMonitorShow();

            //Open starting page
            if (objSession.getListDeviceWithControlPort().Count == 0)
            {
                About_XNUCLEOGNSS a = new About_XNUCLEOGNSS(false);

                if (a.do_not_display == true)
                {
                    a.Close();
                }
                else
                {
                    a.MdiParent = this;
                    a.Show();
                }
            }
        }
        #endregion

        /// <summary>
        /// The first click creates the player toolbar and registers its open and eject callbacks,
        /// if not registered yet; later clicks only toggle the toolbar.
        /// </summary>
        private void tsLogToolBar_Click(object sender, EventArgs e)
        {
            if (objSession.formLogToolBar == null)
            {
                objSession.LogToolBarLoad(true, this);
                
                if ((objSession.formLogToolBar.player != null) && (objSession.formLogToolBar.player.IsRegistered == false))
                {
                    //if the Onfile Player is not isregistered then register 
                    objSession.formLogToolBar.player.Register(player_PlayerOpenLogReqEvt, player_PlayerEjectFileReqEvt);
                }
            }
            else
            {
                objSession.formLogToolBar.ToggleView(this);
            }
        }

        /// <summary>
        /// Ejecting removes all devices and resets the toolbar.
        /// </summary>
        private void player_PlayerEjectFileReqEvt(object sender, EventArgs e)
        {
            AppSession.GetApplicationSession().RemoveAllDevices();//reset all parameters
            objSession.formLogToolBar.LogToolBarReset();//reset all parameters
        }
        /// <summary>
        /// Opening a log removes all devices before the file is chosen, so cancelling the replay
        /// setup leaves an empty session. An empty file name adds nothing. NMEA and RTCM replays
        /// add a rover named after the file without its extension, using the decoders picked in the
        /// dialog; other types are ignored.
        /// </summary>
        private void player_PlayerOpenLogReqEvt(object sender, EventArgs e)
        {
            AppSession.GetApplicationSession().RemoveAllDevices();//reset all parameters

            //Player Form
            String logFile;
            String logFolder;
            AlraLio.Utils.FileUtils.SelectLogFile(out logFile, out logFolder);

            AlraLio.Forms.FormReplaySetup frmreplaysetup = new AlraLio.Forms.FormReplaySetup();


            if (frmreplaysetup.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // The product info carries the chosen hardware type and a default version number.
            TeseoInfo product = new TeseoInfo(frmreplaysetup.HWType, new VersionNumber());

            if (logFile != "")
            {
                RoverStationIdentity  roverIdentity = new RoverStationIdentity();
                roverIdentity.FileReplay = logFile;
                roverIdentity.RoverName = Path.GetFileNameWithoutExtension(logFile);
                roverIdentity.Product = product;

                switch (AlraLio.Utils.FileUtils.GetFileReplayType(logFile))
                {
                    case AlraLio.Utils.FileUtils.EReplayType.E_NMEA_REPLAY:
                        {
                            roverIdentity.MainDecoders = frmreplaysetup.Decoders;
                            bool fileOperation = AppSession.GetApplicationSession().AddRover(roverIdentity);
                            AppSession.GetApplicationSession().ForceUpdate();
                            break;
                        }
                    case AlraLio.Utils.FileUtils.EReplayType.E_RTCM_REPLAY:
                        {
                            roverIdentity.MainDecoders = frmreplaysetup.Decoders;
                            bool fileOperation = AppSession.GetApplicationSession().AddRover(roverIdentity);
                            AppSession.GetApplicationSession().ForceUpdate();
                            break;
                        }
                    
                    default:
                        break;
                }
            }
          
            // The session's name fills an empty name box; when the box already holds a name, it is
            // locked instead.
            if (objSession.SessionName != "" && formSessionSetup.textBoxSessionName.Text == "")
            {
                formSessionSetup.textBoxSessionName.Text = objSession.SessionName;
            }
            else if (formSessionSetup.textBoxSessionName.Text != "")
            {
                formSessionSetup.textBoxSessionName.Enabled = false;
            }

            formSessionSetup.RefreshMainGuiSession();

            objSession.MultipleSignal(true, this);
        }
        #region FW Configuration Toolstrip Menu
        /// <summary>
        /// The Wizards menu entry and the toolbar button open the same list.
        /// </summary>
        private void wizardsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objSession.DisplayAvailableWizards(this);
        }

        private void TSB_CONFIGURATION_WIZARDS_Click(object sender, EventArgs e)
        {
            objSession.DisplayAvailableWizards(this);
        }
        #endregion

        #region LicenseFeatures
        private void activateTeseoSuiteProToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the request window without blocking.
        /// </summary>
        private void requireActivationKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormRequestFullVersion frm = new FormRequestFullVersion();
            frm.Show();
        }

        /// <summary>
        /// Accepts a key only when, decrypted with the SUPPORT2CUST key set, it equals the locally
        /// generated key. The key is then stored encrypted with the CUST2STORAGE set, and the
        /// features are checked again. An empty entry or a cancelled dialog does nothing.
        /// </summary>
        private void enterActivationKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string output = "";
            if (Tools.DialogBoxes.DialogTextEditor.DialogTextEditorShow("Activate full version", "Enter your activation key:", "Activate", "Cancel", ref output) == DialogResult.OK)
            {
                if (output.Count() > 0)
                {
                    string output_local_key = "";

                    LicenseFeatures.GenerateLocalKey(ref output_local_key);
                    string output_remote_key = Tools.CryptorEngine.Decrypt(output, false, Tools.CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST);

                    if (output_local_key == output_remote_key)
                    {
                        if (LicenseFeatures.Store(Tools.CryptorEngine.Encrypt(output, false, Tools.CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE)) == LicenseFeatures.LICENSE_KEY_STORAGE.NOT_POSSIBLE)
                        {
                            ToolMessageBoxes.Warning("Unable to store your activation key on system");
                        }
                        else
                        {
                            LicenseFeatures.Check();
                            ToolMessageBoxes.Information("Thank you !\nTeseo Suite Pro has been activated.");
                        }
                    }
                    else
                    {
                        ToolMessageBoxes.Warning("Please contact Contoso Support, your activation key is rejected !");
                    }
                }
            }
        }

        /// <summary>
        /// Deletion requires two answers: Yes to the first question and No to the second.
        /// </summary>
        private void deleteActivationKeysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ToolMessageBoxes.QuestionYesNo("Would you like to lost the benefits of all wonderfull features ?") == DialogResult.Yes)
            {
                if (ToolMessageBoxes.QuestionYesNo("Are you kidding ?") == DialogResult.No)
                {
                    LicenseFeatures.Delete();

                    ToolMessageBoxes.Information("Activation keys are deleted !");
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens the starting page without the do_not_display check that the connect button
        /// applies.
        /// </summary>
        private void ixviRo32DiscoveryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About_XNUCLEOGNSS a = new About_XNUCLEOGNSS(false);

            a.MdiParent = this;
            a.Show();
        }

        /// <summary>
        /// Opens the FAQ file from the resources folder with its associated program.
        /// </summary>
        private void frequencyAskedQuestionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(AppSettings.GetRessourcesFolder("FAQ_TESEOSUITE.html"));
        }

        private void joinTheSTGNSSCommunityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://gnss-community.example//community//gnss");
        }

        //Manage Assistance
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Assistance setup requires the RTCM_ASSISTANCE feature. The dialog is modal, and the
            // setup GUI is refreshed once it closes.
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.RTCM_ASSISTANCE) == true)
            {
                FormAssistanceEdition frm = new FormAssistanceEdition(0);

                frm.ShowDialog();
                formSessionSetup.RefreshMainGuiSession();
            }
            else
            {
                ToolMessageBoxes.Information("Please require an activation key to Contoso support to unlock this feature\nGo to HELP menu");
            }
        }

        /// <summary>
        /// Mirrors the control recorder for assistance stations. Recording starts on all of them
        /// when no connected one is recording; otherwise all are stopped, and the closed file names
        /// are collected into the shared CTRLRecords list.
        /// </summary>
        private void TSB_RECORD_ASSISTANCE_Click(object sender, EventArgs e)
        {
            if (GNSSStationCore.GSM.Manager.GetAssistanceInformations().Where(info => info.Connected && info.Record_Assistance).Select(info => info.StationName).Count() == 0)
            {
                //start CTRL
                foreach (IGNSSStationAssistance r in GNSSStationCore.GSM.Manager.GetAssistanceInterfaces())
                {
                    r.Resume(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                }
            }
            else
            {
                //stop CTRL
                CTRLRecords = new List<string>();
                foreach (IGNSSStationAssistance r in GNSSStationCore.GSM.Manager.GetAssistanceInterfaces())
                {
                    r.RegisterServiceEvent(CollectCTRLAssistedRecordedFiles);
                    r.Suspend(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                    r.RegisterServiceEvent(null);

                    if (CTRLRecords.Count() != 0)
                    {
                        Forms.FormOpenFileGenerated FMM = new Forms.FormOpenFileGenerated(Path.GetDirectoryName(CTRLRecords[0]), CTRLRecords);
                        FMM.Show();
                    }
                }
            }

            formSessionSetup.RefreshMainGuiSession();

        }

        /// <summary>
        /// Uses the same thread handling as the monitor button, toggling the RTCM monitor of each
        /// assistance with a connected control port.
        /// </summary>
        private void TSB_VIEW_ASSISTANCE_Click(object sender, EventArgs e)
        {
            MethodInvoker delegateDisplayNmeaChart = delegate
            {
                try
                {
                    List<string> lstIDRover = new List<string>();
                    if (objSession != null)
                    {
                        objSession.getListAssistanceWithControlPortConnected(ref lstIDRover);
                    }

                    foreach (string IdRover in lstIDRover)
                    {
                        if (IdRover != null)
                        {
                            MainViewAssistanceMonitor(IdRover);
                        }
                    }

                    formSessionSetup.RefreshMainGuiSession();
                }
                catch (Exception exc)
                {
                    log.SetError(exc);
                }
            };

            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(delegateDisplayNmeaChart);
                }
                else
                {
                    delegateDisplayNmeaChart();
                }
            }
            catch (Exception exc)
            {
                log.SetError(exc);
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the components container, which owns the context menu created with it, and then
        /// the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, the toolbar and the dock panel. The toolbar's AddRange order fixes
        /// item positions 0 to 40, on which the right-click code and the enabling of item 0 depend.
        /// Load and FormClosing are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMainAlraLioSuite));
            this.m_Menu = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFile_NewSession = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFile_LoadLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFile_SaveLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFile_EmptyDB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.proxySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFile_Prefrences = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView = new System.Windows.Forms.ToolStripMenuItem();
            this.logToolBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView_ViewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMap = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_GoogleMapView = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_MapPosition = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.nMEAToKMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nMEADiagnosisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fWConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wizardsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fWConfigurationPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.readBinImageConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeBinImageConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools_T2_XLoader = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools_T3_XLoader = new System.Windows.Forms.ToolStripMenuItem();
            this.t5XLoaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools_T2_FW_Upgrade = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools_CYRIVEL = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools_TestPlan = new System.Windows.Forms.ToolStripMenuItem();
            this.ixviRo32DiscoveryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDR = new System.Windows.Forms.ToolStripMenuItem();
            this.tsDRMainPanel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWin_ArrangeIcons = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWin_Cascade = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWin_CloseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWin_TileHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWin_TileVertical = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp_UserManual = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp_FWConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp_About = new System.Windows.Forms.ToolStripMenuItem();
            this.joinTheSTGNSSCommunityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencyAskedQuestionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activateTeseoSuiteProToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.requireActivationKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enterActivationKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.cms_MainBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMainEditSessionConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainConnect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_CONFIGURATION_WIZARDS = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainViewNmeaMonitor = new System.Windows.Forms.ToolStripButton();
            this.tsMainViewDebugMonitor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainViewPositioning = new System.Windows.Forms.ToolStripButton();
            this.tsMainViewSignalLevel = new System.Windows.Forms.ToolStripButton();
            this.tsMainViewSkyView = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainStartStopRecorderNmea = new System.Windows.Forms.ToolStripButton();
            this.tsMainStartStopRecorderDebug = new System.Windows.Forms.ToolStripButton();
            this.tsLogToolBar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainViewBinaryCom = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_DataBaseViewer = new System.Windows.Forms.ToolStripButton();
            this.tsMainEmptyDB = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainChartView = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainViewStatusData = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainColdStart = new System.Windows.Forms.ToolStripButton();
            this.tsMainWarmStart = new System.Windows.Forms.ToolStripButton();
            this.tsMainHotStart = new System.Windows.Forms.ToolStripButton();
            this.tsMainReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainGMap = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainCYRIVEL = new System.Windows.Forms.ToolStripButton();
            this.TSB_KML = new System.Windows.Forms.ToolStripButton();
            this.TSB_DIAGNOSIS = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_openVersionInfo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_ASSISTANCE_SETUP = new System.Windows.Forms.ToolStripButton();
            this.TSB_RECORD_ASSISTANCE = new System.Windows.Forms.ToolStripButton();
            this.TSB_VIEW_ASSISTANCE = new System.Windows.Forms.ToolStripButton();
            this.FLPMain = new System.Windows.Forms.FlowLayoutPanel();
            this.m_Menu.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Menu
            // 
            this.m_Menu.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.m_Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuView,
            this.menuMap,
            this.menuTools,
            this.menuDR,
            this.menuWindows,
            this.menuHelp,
            this.testToolStripMenuItem});
            this.m_Menu.Location = new System.Drawing.Point(0, 0);
            this.m_Menu.Name = "m_Menu";
            this.m_Menu.Padding = new System.Windows.Forms.Padding(5, 2, 0, 2);
            this.m_Menu.ShowItemToolTips = true;
            this.m_Menu.Size = new System.Drawing.Size(969, 24);
            this.m_Menu.TabIndex = 0;
            this.m_Menu.Text = "menuStrip1";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile_NewSession,
            this.menuFile_LoadLayout,
            this.menuFile_SaveLayout,
            this.toolStripSeparator8,
            this.menuFile_EmptyDB,
            this.toolStripSeparator6,
            this.proxySettingsToolStripMenuItem,
            this.menuFile_Prefrences,
            this.exitToolStripMenuItem});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(37, 20);
            this.menuFile.Text = "&File";
            // 
            // menuFile_NewSession
            // 
            this.menuFile_NewSession.Image = Properties.Resources.NewSession;
            this.menuFile_NewSession.Name = "menuFile_NewSession";
            this.menuFile_NewSession.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.menuFile_NewSession.Size = new System.Drawing.Size(198, 22);
            this.menuFile_NewSession.Text = "&New Session";
            this.menuFile_NewSession.ToolTipText = "Views/Creates new session";
            this.menuFile_NewSession.Click += new System.EventHandler(this.menuFileNewSession_Click);
            // 
            // menuFile_LoadLayout
            // 
            this.menuFile_LoadLayout.Image = Properties.Resources.LoadLayout;
            this.menuFile_LoadLayout.ImageTransparentColor = System.Drawing.Color.White;
            this.menuFile_LoadLayout.Name = "menuFile_LoadLayout";
            this.menuFile_LoadLayout.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L;
            this.menuFile_LoadLayout.Size = new System.Drawing.Size(198, 22);
            this.menuFile_LoadLayout.Text = "Load Layout";
            this.menuFile_LoadLayout.Click += new System.EventHandler(this.menuFile_LoadLayout_Click);
            // 
            // menuFile_SaveLayout
            // 
            this.menuFile_SaveLayout.Image = Properties.Resources.SaveLayout;
            this.menuFile_SaveLayout.Name = "menuFile_SaveLayout";
            this.menuFile_SaveLayout.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.menuFile_SaveLayout.Size = new System.Drawing.Size(198, 22);
            this.menuFile_SaveLayout.Text = "Save Layout";
            this.menuFile_SaveLayout.Click += new System.EventHandler(this.menuFile_SaveLayout_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(195, 6);
            // 
            // menuFile_EmptyDB
            // 
            this.menuFile_EmptyDB.Image = Properties.Resources.edit_delete_2;
            this.menuFile_EmptyDB.Name = "menuFile_EmptyDB";
            this.menuFile_EmptyDB.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E;
            this.menuFile_EmptyDB.Size = new System.Drawing.Size(198, 22);
            this.menuFile_EmptyDB.Text = "&Empty database";
            this.menuFile_EmptyDB.Click += new System.EventHandler(this.menuFile_EmptyDB_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(195, 6);
            // 
            // proxySettingsToolStripMenuItem
            // 
            this.proxySettingsToolStripMenuItem.Image = Properties.Resources._1459360032_Preferences;
            this.proxySettingsToolStripMenuItem.Name = "proxySettingsToolStripMenuItem";
            this.proxySettingsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.proxySettingsToolStripMenuItem.Text = "Proxy Settings";
            this.proxySettingsToolStripMenuItem.Click += new System.EventHandler(this.proxySettingsToolStripMenuItem_Click);
            // 
            // menuFile_Prefrences
            // 
            this.menuFile_Prefrences.Image = Properties.Resources.Preferences2;
            this.menuFile_Prefrences.Name = "menuFile_Prefrences";
            this.menuFile_Prefrences.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P;
            this.menuFile_Prefrences.Size = new System.Drawing.Size(198, 22);
            this.menuFile_Prefrences.Text = "Preferences";
            this.menuFile_Prefrences.ToolTipText = "Views Application Preferences";
            this.menuFile_Prefrences.Click += new System.EventHandler(this.menuFile_Prefrences_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = Properties.Resources.Actions_application_exit_icon;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4;
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // menuView
            // 
            this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logToolBarToolStripMenuItem,
            this.menuView_ViewLog});
            this.menuView.Name = "menuView";
            this.menuView.Size = new System.Drawing.Size(44, 20);
            this.menuView.Text = "&View";
            // 
            // logToolBarToolStripMenuItem
            // 
            this.logToolBarToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("logToolBarToolStripMenuItem.Image")));
            this.logToolBarToolStripMenuItem.Name = "logToolBarToolStripMenuItem";
            this.logToolBarToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.logToolBarToolStripMenuItem.Text = "Player Toolbar";
            this.logToolBarToolStripMenuItem.Click += new System.EventHandler(this.logToolBarToolStripMenuItem_Click);
            // 
            // menuView_ViewLog
            // 
            this.menuView_ViewLog.Image = Properties.Resources.ViewLog;
            this.menuView_ViewLog.Name = "menuView_ViewLog";
            this.menuView_ViewLog.ShortcutKeyDisplayString = "";
            this.menuView_ViewLog.Size = new System.Drawing.Size(149, 22);
            this.menuView_ViewLog.Text = "View Log";
            this.menuView_ViewLog.ToolTipText = "Views the log of application";
            this.menuView_ViewLog.Click += new System.EventHandler(this.menuView_ViewLog_Click);
            // 
            // menuMap
            // 
            this.menuMap.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_GoogleMapView,
            this.tsm_MapPosition});
            this.menuMap.Name = "menuMap";
            this.menuMap.Size = new System.Drawing.Size(43, 20);
            this.menuMap.Text = "&Map";
            // 
            // tsm_GoogleMapView
            // 
            this.tsm_GoogleMapView.Image = Properties.Resources.Maps_icon_32;
            this.tsm_GoogleMapView.Name = "tsm_GoogleMapView";
            this.tsm_GoogleMapView.Size = new System.Drawing.Size(143, 22);
            this.tsm_GoogleMapView.Text = "Map View";
            this.tsm_GoogleMapView.Click += new System.EventHandler(this.tsm_GoogleMapView_Click);
            // 
            // tsm_MapPosition
            // 
            this.tsm_MapPosition.Image = Properties.Resources._1459360061_package_system;
            this.tsm_MapPosition.Name = "tsm_MapPosition";
            this.tsm_MapPosition.Size = new System.Drawing.Size(143, 22);
            this.tsm_MapPosition.Text = "Map Settings";
            this.tsm_MapPosition.Click += new System.EventHandler(this.tsm_MapPosition_Click);
            // 
            // menuTools
            // 
            this.menuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.fWConfigurationToolStripMenuItem,
            this.menuTools_T2_XLoader,
            this.menuTools_T3_XLoader,
            this.t5XLoaderToolStripMenuItem,
            this.menuTools_T2_FW_Upgrade,
            this.menuTools_CYRIVEL,
            this.menuTools_TestPlan,
            this.ixviRo32DiscoveryToolStripMenuItem});
            this.menuTools.Name = "menuTools";
            this.menuTools.Size = new System.Drawing.Size(47, 20);
            this.menuTools.Text = "&Tools";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nMEAToKMLToolStripMenuItem,
            this.nMEADiagnosisToolStripMenuItem});
            this.toolStripMenuItem1.Image = Properties.Resources.system_analysis_icon;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShowShortcutKeys = false;
            this.toolStripMenuItem1.Size = new System.Drawing.Size(201, 22);
            this.toolStripMenuItem1.Text = "Analysis";
            // 
            // nMEAToKMLToolStripMenuItem
            // 
            this.nMEAToKMLToolStripMenuItem.Image = Properties.Resources.Earth_icon;
            this.nMEAToKMLToolStripMenuItem.Name = "nMEAToKMLToolStripMenuItem";
            this.nMEAToKMLToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.nMEAToKMLToolStripMenuItem.Text = "NMEA to KML";
            this.nMEAToKMLToolStripMenuItem.ToolTipText = "Convert NMEA log into KML";
            this.nMEAToKMLToolStripMenuItem.Click += new System.EventHandler(this.menuTools_NMEA2KML_Click);
            // 
            // nMEADiagnosisToolStripMenuItem
            // 
            this.nMEADiagnosisToolStripMenuItem.Image = Properties.Resources._1459348242_report;
            this.nMEADiagnosisToolStripMenuItem.Name = "nMEADiagnosisToolStripMenuItem";
            this.nMEADiagnosisToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.nMEADiagnosisToolStripMenuItem.Text = "NMEA diagnosis";
            this.nMEADiagnosisToolStripMenuItem.ToolTipText = "Analyze NMEA log and generate diagnosis";
            this.nMEADiagnosisToolStripMenuItem.Click += new System.EventHandler(this.nMEALogsDiagnosisToolStripMenuItem_Click);
            // 
            // fWConfigurationToolStripMenuItem
            // 
            this.fWConfigurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wizardsToolStripMenuItem,
            this.fWConfigurationPanelToolStripMenuItem,
            this.readBinImageConfigurationToolStripMenuItem,
            this.writeBinImageConfigurationToolStripMenuItem});
            this.fWConfigurationToolStripMenuItem.Image = Properties.Resources._1459349040_control_panel;
            this.fWConfigurationToolStripMenuItem.Name = "fWConfigurationToolStripMenuItem";
            this.fWConfigurationToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.fWConfigurationToolStripMenuItem.Text = "FW Configuration";
            // 
            // wizardsToolStripMenuItem
            // 
            this.wizardsToolStripMenuItem.Image = Properties.Resources._1459349040_control_panel;
            this.wizardsToolStripMenuItem.Name = "wizardsToolStripMenuItem";
            this.wizardsToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.wizardsToolStripMenuItem.Text = "Wizards";
            this.wizardsToolStripMenuItem.Click += new System.EventHandler(this.wizardsToolStripMenuItem_Click);
            // 
            // fWConfigurationPanelToolStripMenuItem
            // 
            this.fWConfigurationPanelToolStripMenuItem.Name = "fWConfigurationPanelToolStripMenuItem";
            this.fWConfigurationPanelToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.fWConfigurationPanelToolStripMenuItem.Text = "FW Configuration panel";
            this.fWConfigurationPanelToolStripMenuItem.Click += new System.EventHandler(this.menuTools_FW_Config_Click);
            // 
            // readBinImageConfigurationToolStripMenuItem
            // 
            this.readBinImageConfigurationToolStripMenuItem.Name = "readBinImageConfigurationToolStripMenuItem";
            this.readBinImageConfigurationToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.readBinImageConfigurationToolStripMenuItem.Text = "Read bin image configuration";
            this.readBinImageConfigurationToolStripMenuItem.ToolTipText = "Read SW configuration in a binary image";
            this.readBinImageConfigurationToolStripMenuItem.Click += new System.EventHandler(this.menuTools_FW_Config_read_Click);
            // 
            // writeBinImageConfigurationToolStripMenuItem
            // 
            this.writeBinImageConfigurationToolStripMenuItem.Name = "writeBinImageConfigurationToolStripMenuItem";
            this.writeBinImageConfigurationToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.writeBinImageConfigurationToolStripMenuItem.Text = "Write bin image configuration";
            this.writeBinImageConfigurationToolStripMenuItem.ToolTipText = "Write a new configuration";
            this.writeBinImageConfigurationToolStripMenuItem.Click += new System.EventHandler(this.menuTools_FW_Config_write_Click);
            // 
            // menuTools_T2_XLoader
            // 
            this.menuTools_T2_XLoader.Image = Properties.Resources.System_Install_1_icon;
            this.menuTools_T2_XLoader.Name = "menuTools_T2_XLoader";
            this.menuTools_T2_XLoader.Size = new System.Drawing.Size(201, 22);
            this.menuTools_T2_XLoader.Text = "T2 X-Loader";
            this.menuTools_T2_XLoader.Click += new System.EventHandler(this.menuTools_T2_XLoader_Click);
            // 
            // menuTools_T3_XLoader
            // 
            this.menuTools_T3_XLoader.Image = Properties.Resources.System_Install_3_icon;
            this.menuTools_T3_XLoader.Name = "menuTools_T3_XLoader";
            this.menuTools_T3_XLoader.Size = new System.Drawing.Size(201, 22);
            this.menuTools_T3_XLoader.Text = "T3 X-Loader";
            this.menuTools_T3_XLoader.Click += new System.EventHandler(this.menuTools_T3_XLoader_Click);
            // 
            // t5XLoaderToolStripMenuItem
            // 
            this.t5XLoaderToolStripMenuItem.Image = Properties.Resources.System_Install_3_icon;
            this.t5XLoaderToolStripMenuItem.Name = "t5XLoaderToolStripMenuItem";
            this.t5XLoaderToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.t5XLoaderToolStripMenuItem.Text = "T5 X-Loader";
            this.t5XLoaderToolStripMenuItem.Click += new System.EventHandler(this.menuTools_T5_XLoader_Click);
            // 
            // menuTools_T2_FW_Upgrade
            // 
            this.menuTools_T2_FW_Upgrade.Image = Properties.Resources.Apps_install_icon__1_;
            this.menuTools_T2_FW_Upgrade.Name = "menuTools_T2_FW_Upgrade";
            this.menuTools_T2_FW_Upgrade.Size = new System.Drawing.Size(201, 22);
            this.menuTools_T2_FW_Upgrade.Text = "STA808x/9x FW Upgrade";
            this.menuTools_T2_FW_Upgrade.Click += new System.EventHandler(this.menuTools_T2_FW_Upgrade_Click);
            // 
            // menuTools_CYRIVEL
            // 
            this.menuTools_CYRIVEL.Image = Properties.Resources.Signal_icon_32;
            this.menuTools_CYRIVEL.Name = "menuTools_CYRIVEL";
            this.menuTools_CYRIVEL.Size = new System.Drawing.Size(201, 22);
            this.menuTools_CYRIVEL.Text = "CYRIVEL";
            this.menuTools_CYRIVEL.Click += new System.EventHandler(this.menuTools_CYRIVEL_Click);
            // 
            // menuTools_TestPlan
            // 
            this.menuTools_TestPlan.Image = Properties.Resources.TestPlan;
            this.menuTools_TestPlan.Name = "menuTools_TestPlan";
            this.menuTools_TestPlan.Size = new System.Drawing.Size(201, 22);
            this.menuTools_TestPlan.Text = "Test Plan";
            this.menuTools_TestPlan.Click += new System.EventHandler(this.menuTools_TestPlan_Click);
            // 
            // ixviRo32DiscoveryToolStripMenuItem
            // 
            this.ixviRo32DiscoveryToolStripMenuItem.Image = Properties.Resources.xnucleognss1a1;
            this.ixviRo32DiscoveryToolStripMenuItem.Name = "ixviRo32DiscoveryToolStripMenuItem";
            this.ixviRo32DiscoveryToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.ixviRo32DiscoveryToolStripMenuItem.Text = "X-NUCLEO-GNSS1A1";
            this.ixviRo32DiscoveryToolStripMenuItem.Click += new System.EventHandler(this.ixviRo32DiscoveryToolStripMenuItem_Click);
            // 
            // menuDR
            // 
            this.menuDR.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDRMainPanel});
            this.menuDR.Name = "menuDR";
            this.menuDR.Size = new System.Drawing.Size(34, 20);
            this.menuDR.Text = "&DR";
            this.menuDR.ToolTipText = "Dead Reckoning";
            // 
            // tsDRMainPanel
            // 
            this.tsDRMainPanel.Image = Properties.Resources.move_icon;
            this.tsDRMainPanel.Name = "tsDRMainPanel";
            this.tsDRMainPanel.Size = new System.Drawing.Size(133, 22);
            this.tsDRMainPanel.Text = "Main panel";
            this.tsDRMainPanel.Click += new System.EventHandler(this.menuDR_MainPanel_Click);
            // 
            // menuWindows
            // 
            this.menuWindows.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWin_ArrangeIcons,
            this.menuWin_Cascade,
            this.menuWin_CloseAll,
            this.menuWin_TileHorizontal,
            this.menuWin_TileVertical});
            this.menuWindows.Name = "menuWindows";
            this.menuWindows.Size = new System.Drawing.Size(68, 20);
            this.menuWindows.Text = "&Windows";
            // 
            // menuWin_ArrangeIcons
            // 
            this.menuWin_ArrangeIcons.Name = "menuWin_ArrangeIcons";
            this.menuWin_ArrangeIcons.Size = new System.Drawing.Size(151, 22);
            this.menuWin_ArrangeIcons.Text = "Arrange Icons";
            this.menuWin_ArrangeIcons.Click += new System.EventHandler(this.menuWin_ArrangeIcons_Click);
            // 
            // menuWin_Cascade
            // 
            this.menuWin_Cascade.Name = "menuWin_Cascade";
            this.menuWin_Cascade.Size = new System.Drawing.Size(151, 22);
            this.menuWin_Cascade.Text = "Cascade";
            this.menuWin_Cascade.Click += new System.EventHandler(this.menuWin_Cascade_Click);
            // 
            // menuWin_CloseAll
            // 
            this.menuWin_CloseAll.Name = "menuWin_CloseAll";
            this.menuWin_CloseAll.Size = new System.Drawing.Size(151, 22);
            this.menuWin_CloseAll.Text = "Close All";
            this.menuWin_CloseAll.Click += new System.EventHandler(this.menuWin_CloseAll_Click);
            // 
            // menuWin_TileHorizontal
            // 
            this.menuWin_TileHorizontal.Name = "menuWin_TileHorizontal";
            this.menuWin_TileHorizontal.Size = new System.Drawing.Size(151, 22);
            this.menuWin_TileHorizontal.Text = "Tile Horizontal";
            this.menuWin_TileHorizontal.Click += new System.EventHandler(this.menuWin_TileHorizontal_Click);
            // 
            // menuWin_TileVertical
            // 
            this.menuWin_TileVertical.Name = "menuWin_TileVertical";
            this.menuWin_TileVertical.Size = new System.Drawing.Size(151, 22);
            this.menuWin_TileVertical.Text = "Tile Vertical";
            this.menuWin_TileVertical.Click += new System.EventHandler(this.menuWin_TileVertical_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelp_UserManual,
            this.menuHelp_FWConfig,
            this.menuHelp_About,
            this.joinTheSTGNSSCommunityToolStripMenuItem,
            this.frequencyAskedQuestionToolStripMenuItem,
            this.activateTeseoSuiteProToolStripMenuItem});
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Size = new System.Drawing.Size(44, 20);
            this.menuHelp.Text = "Help";
            // 
            // menuHelp_UserManual
            // 
            this.menuHelp_UserManual.Image = Properties.Resources.UserManual;
            this.menuHelp_UserManual.Name = "menuHelp_UserManual";
            this.menuHelp_UserManual.Size = new System.Drawing.Size(230, 22);
            this.menuHelp_UserManual.Text = "User Manual";
            this.menuHelp_UserManual.Click += new System.EventHandler(this.menuHelp_UserManual_Click);
            // 
            // menuHelp_FWConfig
            // 
            this.menuHelp_FWConfig.Image = Properties.Resources.UserManual;
            this.menuHelp_FWConfig.Name = "menuHelp_FWConfig";
            this.menuHelp_FWConfig.Size = new System.Drawing.Size(230, 22);
            this.menuHelp_FWConfig.Text = "FW Config User Manual";
            this.menuHelp_FWConfig.Click += new System.EventHandler(this.menuHelp_FWConfig_Click);
            // 
            // menuHelp_About
            // 
            this.menuHelp_About.Image = Properties.Resources.About;
            this.menuHelp_About.Name = "menuHelp_About";
            this.menuHelp_About.Size = new System.Drawing.Size(230, 22);
            this.menuHelp_About.Text = "About Teseo-Suite";
            this.menuHelp_About.Click += new System.EventHandler(this.menuHelp_About_Click);
            // 
            // joinTheSTGNSSCommunityToolStripMenuItem
            // 
            this.joinTheSTGNSSCommunityToolStripMenuItem.Image = Properties.Resources.RS149_community_brown;
            this.joinTheSTGNSSCommunityToolStripMenuItem.Name = "joinTheSTGNSSCommunityToolStripMenuItem";
            this.joinTheSTGNSSCommunityToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.joinTheSTGNSSCommunityToolStripMenuItem.Text = "Join the Contoso GNSS Community";
            this.joinTheSTGNSSCommunityToolStripMenuItem.Click += new System.EventHandler(this.joinTheSTGNSSCommunityToolStripMenuItem_Click);
            // 
            // frequencyAskedQuestionToolStripMenuItem
            // 
            this.frequencyAskedQuestionToolStripMenuItem.Image = Properties.Resources.RS1442_shaking_hands_light_blue;
            this.frequencyAskedQuestionToolStripMenuItem.Name = "frequencyAskedQuestionToolStripMenuItem";
            this.frequencyAskedQuestionToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.frequencyAskedQuestionToolStripMenuItem.Text = "Frequently Asked Questions";
            this.frequencyAskedQuestionToolStripMenuItem.Click += new System.EventHandler(this.frequencyAskedQuestionToolStripMenuItem_Click);
            // 
            // activateTeseoSuiteProToolStripMenuItem
            // 
            this.activateTeseoSuiteProToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.requireActivationKeyToolStripMenuItem,
            this.enterActivationKeyToolStripMenuItem});
            this.activateTeseoSuiteProToolStripMenuItem.Name = "activateTeseoSuiteProToolStripMenuItem";
            this.activateTeseoSuiteProToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.activateTeseoSuiteProToolStripMenuItem.Text = "Activate Teseo-Suite Pro";
            this.activateTeseoSuiteProToolStripMenuItem.Click += new System.EventHandler(this.activateTeseoSuiteProToolStripMenuItem_Click);
            // 
            // requireActivationKeyToolStripMenuItem
            // 
            this.requireActivationKeyToolStripMenuItem.Name = "requireActivationKeyToolStripMenuItem";
            this.requireActivationKeyToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.requireActivationKeyToolStripMenuItem.Text = "Request full version";
            this.requireActivationKeyToolStripMenuItem.Click += new System.EventHandler(this.requireActivationKeyToolStripMenuItem_Click);
            // 
            // enterActivationKeyToolStripMenuItem
            // 
            this.enterActivationKeyToolStripMenuItem.Name = "enterActivationKeyToolStripMenuItem";
            this.enterActivationKeyToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.enterActivationKeyToolStripMenuItem.Text = "Activate full version";
            this.enterActivationKeyToolStripMenuItem.Click += new System.EventHandler(this.enterActivationKeyToolStripMenuItem_Click);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // toolStripMain
            // 
            this.toolStripMain.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.toolStripMain.ContextMenuStrip = this.cms_MainBar;
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMainEditSessionConfig,
            this.toolStripSeparator1,
            this.tsMainConnect,
            this.toolStripSeparator7,
            this.TSB_CONFIGURATION_WIZARDS,
            this.toolStripSeparator14,
            this.tsMainViewNmeaMonitor,
            this.tsMainViewDebugMonitor,
            this.toolStripSeparator13,
            this.tsMainViewPositioning,
            this.tsMainViewSignalLevel,
            this.tsMainViewSkyView,
            this.toolStripSeparator2,
            this.tsMainStartStopRecorderNmea,
            this.tsMainStartStopRecorderDebug,
            this.tsLogToolBar,
            this.toolStripSeparator3,
            this.tsMainViewBinaryCom,
            this.toolStripSeparator4,
            this.TSB_DataBaseViewer,
            this.tsMainEmptyDB,
            this.toolStripSeparator5,
            this.tsMainChartView,
            this.toolStripSeparator9,
            this.tsMainViewStatusData,
            this.toolStripSeparator10,
            this.tsMainColdStart,
            this.tsMainWarmStart,
            this.tsMainHotStart,
            this.tsMainReset,
            this.toolStripSeparator11,
            this.tsMainGMap,
            this.toolStripSeparator12,
            this.tsMainCYRIVEL,
            this.TSB_KML,
            this.TSB_DIAGNOSIS,
            this.toolStripButton_openVersionInfo,
            this.toolStripSeparator15,
            this.TSB_ASSISTANCE_SETUP,
            this.TSB_RECORD_ASSISTANCE,
            this.TSB_VIEW_ASSISTANCE});
            this.toolStripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripMain.Location = new System.Drawing.Point(0, 24);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripMain.Size = new System.Drawing.Size(969, 31);
            this.toolStripMain.TabIndex = 2;
            this.toolStripMain.Text = "toolStrip1";
            this.toolStripMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.toolStripMain_MouseUp);
            // 
            // cms_MainBar
            // 
            this.cms_MainBar.Name = "cMenuStripMonitor";
            this.cms_MainBar.Size = new System.Drawing.Size(61, 4);
            this.cms_MainBar.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.cms_MainBar_Closed);
            // 
            // tsMainEditSessionConfig
            // 
            this.tsMainEditSessionConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainEditSessionConfig.Enabled = false;
            this.tsMainEditSessionConfig.Image = Properties.Resources.Edit_session;
            this.tsMainEditSessionConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainEditSessionConfig.Name = "tsMainEditSessionConfig";
            this.tsMainEditSessionConfig.Size = new System.Drawing.Size(28, 28);
            this.tsMainEditSessionConfig.Text = "tsMainEditSessionConfig";
            this.tsMainEditSessionConfig.ToolTipText = "Edit Session configuration";
            this.tsMainEditSessionConfig.Click += new System.EventHandler(this.tsMainEditSessionConfig_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainConnect
            // 
            this.tsMainConnect.BackColor = System.Drawing.Color.Transparent;
            this.tsMainConnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tsMainConnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainConnect.Image = Properties.Resources.search_lense_icon_32;
            this.tsMainConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainConnect.Name = "tsMainConnect";
            this.tsMainConnect.Size = new System.Drawing.Size(28, 28);
            this.tsMainConnect.ToolTipText = "Automatic Port detection";
            this.tsMainConnect.Click += new System.EventHandler(this.tsMainConnect_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
            // 
            // TSB_CONFIGURATION_WIZARDS
            // 
            this.TSB_CONFIGURATION_WIZARDS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_CONFIGURATION_WIZARDS.Image = Properties.Resources._1459349040_control_panel;
            this.TSB_CONFIGURATION_WIZARDS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_CONFIGURATION_WIZARDS.Name = "TSB_CONFIGURATION_WIZARDS";
            this.TSB_CONFIGURATION_WIZARDS.Size = new System.Drawing.Size(28, 28);
            this.TSB_CONFIGURATION_WIZARDS.Text = "Configuration wizards";
            this.TSB_CONFIGURATION_WIZARDS.Click += new System.EventHandler(this.TSB_CONFIGURATION_WIZARDS_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainViewNmeaMonitor
            // 
            this.tsMainViewNmeaMonitor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewNmeaMonitor.Image = Properties.Resources.ViewNmea;
            this.tsMainViewNmeaMonitor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewNmeaMonitor.Name = "tsMainViewNmeaMonitor";
            this.tsMainViewNmeaMonitor.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewNmeaMonitor.Text = "toolStripButton3";
            this.tsMainViewNmeaMonitor.ToolTipText = "View Monitor";
            this.tsMainViewNmeaMonitor.Click += new System.EventHandler(this.tsMainViewMonitor_Click);
            this.tsMainViewNmeaMonitor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsMainViewDebugMonitor
            // 
            this.tsMainViewDebugMonitor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewDebugMonitor.Image = Properties.Resources.ViewDebug;
            this.tsMainViewDebugMonitor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewDebugMonitor.Name = "tsMainViewDebugMonitor";
            this.tsMainViewDebugMonitor.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewDebugMonitor.Text = "toolStripButton6";
            this.tsMainViewDebugMonitor.ToolTipText = "View Debug Monitor";
            this.tsMainViewDebugMonitor.Click += new System.EventHandler(this.tsMainViewDebugMonitor_Click);
            this.tsMainViewDebugMonitor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainViewPositioning
            // 
            this.tsMainViewPositioning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewPositioning.Image = Properties.Resources.ViewPositioning;
            this.tsMainViewPositioning.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewPositioning.Name = "tsMainViewPositioning";
            this.tsMainViewPositioning.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewPositioning.Text = "toolStripButton1";
            this.tsMainViewPositioning.ToolTipText = "View Positioning";
            this.tsMainViewPositioning.Click += new System.EventHandler(this.tsMainViewPositioning_Click);
            this.tsMainViewPositioning.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsMainViewSignalLevel
            // 
            this.tsMainViewSignalLevel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewSignalLevel.Image = Properties.Resources.SignalLevel;
            this.tsMainViewSignalLevel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewSignalLevel.Name = "tsMainViewSignalLevel";
            this.tsMainViewSignalLevel.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewSignalLevel.Text = "toolStripButton1";
            this.tsMainViewSignalLevel.ToolTipText = "View Signal Level";
            this.tsMainViewSignalLevel.Click += new System.EventHandler(this.tsMainViewSignalLevel_Click);
            this.tsMainViewSignalLevel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsMainViewSkyView
            // 
            this.tsMainViewSkyView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewSkyView.Image = Properties.Resources.SkyView;
            this.tsMainViewSkyView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewSkyView.Name = "tsMainViewSkyView";
            this.tsMainViewSkyView.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewSkyView.Text = "toolStripButton1";
            this.tsMainViewSkyView.ToolTipText = "View Sky View";
            this.tsMainViewSkyView.Click += new System.EventHandler(this.tsMainViewSkyView_Click);
            this.tsMainViewSkyView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainStartStopRecorderNmea
            // 
            this.tsMainStartStopRecorderNmea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainStartStopRecorderNmea.Image = Properties.Resources.StartRecNmea;
            this.tsMainStartStopRecorderNmea.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainStartStopRecorderNmea.Name = "tsMainStartStopRecorderNmea";
            this.tsMainStartStopRecorderNmea.Size = new System.Drawing.Size(28, 28);
            this.tsMainStartStopRecorderNmea.Text = "toolStripButton8";
            this.tsMainStartStopRecorderNmea.ToolTipText = "Start/Stop Recorder Control Port";
            this.tsMainStartStopRecorderNmea.Click += new System.EventHandler(this.tsMainStartStopRecorderNmea_Click);
            this.tsMainStartStopRecorderNmea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsMainStartStopRecorderDebug
            // 
            this.tsMainStartStopRecorderDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainStartStopRecorderDebug.Image = Properties.Resources.StartRecDebug;
            this.tsMainStartStopRecorderDebug.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainStartStopRecorderDebug.Name = "tsMainStartStopRecorderDebug";
            this.tsMainStartStopRecorderDebug.Size = new System.Drawing.Size(28, 28);
            this.tsMainStartStopRecorderDebug.Text = "toolStripButton10";
            this.tsMainStartStopRecorderDebug.ToolTipText = "Start/Stop Recorder Debug Port";
            this.tsMainStartStopRecorderDebug.Click += new System.EventHandler(this.tsMainStartStopRecorderDebug_Click);
            this.tsMainStartStopRecorderDebug.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsLogToolBar
            // 
            this.tsLogToolBar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsLogToolBar.Image = ((System.Drawing.Image)(resources.GetObject("tsLogToolBar.Image")));
            this.tsLogToolBar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsLogToolBar.Name = "tsLogToolBar";
            this.tsLogToolBar.Size = new System.Drawing.Size(28, 28);
            this.tsLogToolBar.ToolTipText = "Player";
            this.tsLogToolBar.Click += new System.EventHandler(this.tsLogToolBar_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainViewBinaryCom
            // 
            this.tsMainViewBinaryCom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewBinaryCom.Image = Properties.Resources.openterm;
            this.tsMainViewBinaryCom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewBinaryCom.Name = "tsMainViewBinaryCom";
            this.tsMainViewBinaryCom.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewBinaryCom.ToolTipText = "Send commands";
            this.tsMainViewBinaryCom.Click += new System.EventHandler(this.tsMainViewBinaryCom_Click);
            this.tsMainViewBinaryCom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // TSB_DataBaseViewer
            // 
            this.TSB_DataBaseViewer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_DataBaseViewer.Image = Properties.Resources.db;
            this.TSB_DataBaseViewer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_DataBaseViewer.Name = "TSB_DataBaseViewer";
            this.TSB_DataBaseViewer.Size = new System.Drawing.Size(28, 28);
            this.TSB_DataBaseViewer.Text = "Open Data Base Editor";
            this.TSB_DataBaseViewer.Click += new System.EventHandler(this.TSB_DataBaseViewer_Click);
            this.TSB_DataBaseViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsMainToolStripBTN_MouseUp);
            // 
            // tsMainEmptyDB
            // 
            this.tsMainEmptyDB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainEmptyDB.Image = Properties.Resources.edit_delete_2;
            this.tsMainEmptyDB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainEmptyDB.Name = "tsMainEmptyDB";
            this.tsMainEmptyDB.Size = new System.Drawing.Size(28, 28);
            this.tsMainEmptyDB.Text = "toolStripButton1";
            this.tsMainEmptyDB.ToolTipText = "Empty database";
            this.tsMainEmptyDB.Click += new System.EventHandler(this.tsMainEmptyDB_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainChartView
            // 
            this.tsMainChartView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainChartView.Image = Properties.Resources.PositionChart;
            this.tsMainChartView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainChartView.Name = "tsMainChartView";
            this.tsMainChartView.Size = new System.Drawing.Size(28, 28);
            this.tsMainChartView.Text = "tsMainChartView";
            this.tsMainChartView.ToolTipText = "Chart view";
            this.tsMainChartView.Click += new System.EventHandler(this.tsMainChartView_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainViewStatusData
            // 
            this.tsMainViewStatusData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainViewStatusData.Image = ((System.Drawing.Image)(resources.GetObject("tsMainViewStatusData.Image")));
            this.tsMainViewStatusData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainViewStatusData.Name = "tsMainViewStatusData";
            this.tsMainViewStatusData.Size = new System.Drawing.Size(28, 28);
            this.tsMainViewStatusData.ToolTipText = "View GNSS status windows";
            this.tsMainViewStatusData.Click += new System.EventHandler(this.tsMainViewStatusData_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainColdStart
            // 
            this.tsMainColdStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainColdStart.Image = Properties.Resources.temperature_1_icon_2424;
            this.tsMainColdStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainColdStart.Name = "tsMainColdStart";
            this.tsMainColdStart.Size = new System.Drawing.Size(28, 28);
            this.tsMainColdStart.ToolTipText = "Cold start";
            this.tsMainColdStart.Click += new System.EventHandler(this.tsMainColdStart_Click);
            // 
            // tsMainWarmStart
            // 
            this.tsMainWarmStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainWarmStart.Image = Properties.Resources.temperature_3_icon_2424;
            this.tsMainWarmStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainWarmStart.Name = "tsMainWarmStart";
            this.tsMainWarmStart.Size = new System.Drawing.Size(28, 28);
            this.tsMainWarmStart.ToolTipText = "Warm start";
            this.tsMainWarmStart.Click += new System.EventHandler(this.tsMainWarmStart_Click);
            // 
            // tsMainHotStart
            // 
            this.tsMainHotStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainHotStart.Image = Properties.Resources.temperature_5_icon2424;
            this.tsMainHotStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainHotStart.Name = "tsMainHotStart";
            this.tsMainHotStart.Size = new System.Drawing.Size(28, 28);
            this.tsMainHotStart.ToolTipText = "Hot start";
            this.tsMainHotStart.Click += new System.EventHandler(this.tsMainHotStart_Click);
            // 
            // tsMainReset
            // 
            this.tsMainReset.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsMainReset.Image = Properties.Resources.Refresh;
            this.tsMainReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainReset.Name = "tsMainReset";
            this.tsMainReset.Size = new System.Drawing.Size(64, 28);
            this.tsMainReset.Text = "Reset";
            this.tsMainReset.ToolTipText = "Reboot GNSS FW (send $PSTMSRR)";
            this.tsMainReset.Click += new System.EventHandler(this.tsMainReset_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainGMap
            // 
            this.tsMainGMap.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tsMainGMap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainGMap.Image = Properties.Resources.Maps_icon_32;
            this.tsMainGMap.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainGMap.Name = "tsMainGMap";
            this.tsMainGMap.Size = new System.Drawing.Size(28, 28);
            this.tsMainGMap.Text = "toolStripButton1";
            this.tsMainGMap.ToolTipText = "Open Map";
            this.tsMainGMap.Click += new System.EventHandler(this.tsMainGMap_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMainCYRIVEL
            // 
            this.tsMainCYRIVEL.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tsMainCYRIVEL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tsMainCYRIVEL.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsMainCYRIVEL.DoubleClickEnabled = true;
            this.tsMainCYRIVEL.Image = Properties.Resources.Signal_icon_32;
            this.tsMainCYRIVEL.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsMainCYRIVEL.Name = "tsMainCYRIVEL";
            this.tsMainCYRIVEL.Size = new System.Drawing.Size(28, 28);
            this.tsMainCYRIVEL.ToolTipText = "CYRIVEL";
            this.tsMainCYRIVEL.Click += new System.EventHandler(this.tsMainCYRIVEL_Click);
            // 
            // TSB_KML
            // 
            this.TSB_KML.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_KML.Image = Properties.Resources.Earth_icon;
            this.TSB_KML.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_KML.Name = "TSB_KML";
            this.TSB_KML.Size = new System.Drawing.Size(28, 28);
            this.TSB_KML.Text = "Convert NMEA log into KML";
            this.TSB_KML.Click += new System.EventHandler(this.menuTools_NMEA2KML_Click);
            // 
            // TSB_DIAGNOSIS
            // 
            this.TSB_DIAGNOSIS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_DIAGNOSIS.Image = Properties.Resources._1459348242_report;
            this.TSB_DIAGNOSIS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_DIAGNOSIS.Name = "TSB_DIAGNOSIS";
            this.TSB_DIAGNOSIS.Size = new System.Drawing.Size(28, 28);
            this.TSB_DIAGNOSIS.Text = "toolStripButton1";
            this.TSB_DIAGNOSIS.ToolTipText = "Analyze NMEA log and generate diagnosis";
            this.TSB_DIAGNOSIS.Click += new System.EventHandler(this.nMEALogsDiagnosisToolStripMenuItem_Click);
            // 
            // toolStripButton_openVersionInfo
            // 
            this.toolStripButton_openVersionInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_openVersionInfo.Image = Properties.Resources.About;
            this.toolStripButton_openVersionInfo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_openVersionInfo.Name = "toolStripButton_openVersionInfo";
            this.toolStripButton_openVersionInfo.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton_openVersionInfo.Text = "Open Version Info";
            this.toolStripButton_openVersionInfo.ToolTipText = "Open Version Info";
            this.toolStripButton_openVersionInfo.Click += new System.EventHandler(this.toolStripButton_openVersionInfo_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 31);
            // 
            // TSB_ASSISTANCE_SETUP
            // 
            this.TSB_ASSISTANCE_SETUP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_ASSISTANCE_SETUP.Image = Properties.Resources.AssistedConnected;
            this.TSB_ASSISTANCE_SETUP.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_ASSISTANCE_SETUP.Name = "TSB_ASSISTANCE_SETUP";
            this.TSB_ASSISTANCE_SETUP.Size = new System.Drawing.Size(28, 28);
            this.TSB_ASSISTANCE_SETUP.Text = "Assistance setup";
            this.TSB_ASSISTANCE_SETUP.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // TSB_RECORD_ASSISTANCE
            // 
            this.TSB_RECORD_ASSISTANCE.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_RECORD_ASSISTANCE.Image = Properties.Resources.StartRecAssisted;
            this.TSB_RECORD_ASSISTANCE.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_RECORD_ASSISTANCE.Name = "TSB_RECORD_ASSISTANCE";
            this.TSB_RECORD_ASSISTANCE.Size = new System.Drawing.Size(28, 28);
            this.TSB_RECORD_ASSISTANCE.Text = "Record assistance";
            this.TSB_RECORD_ASSISTANCE.ToolTipText = "Start/Stop Recorder Assistance Port";
            this.TSB_RECORD_ASSISTANCE.Click += new System.EventHandler(this.TSB_RECORD_ASSISTANCE_Click);
            // 
            // TSB_VIEW_ASSISTANCE
            // 
            this.TSB_VIEW_ASSISTANCE.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_VIEW_ASSISTANCE.Image = Properties.Resources.ViewAssistance;
            this.TSB_VIEW_ASSISTANCE.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_VIEW_ASSISTANCE.Name = "TSB_VIEW_ASSISTANCE";
            this.TSB_VIEW_ASSISTANCE.Size = new System.Drawing.Size(28, 28);
            this.TSB_VIEW_ASSISTANCE.Text = "View assistance";
            this.TSB_VIEW_ASSISTANCE.Click += new System.EventHandler(this.TSB_VIEW_ASSISTANCE_Click);
            // 
            // FLPMain
            // 
            this.FLPMain.AutoSize = true;
            this.FLPMain.BackColor = System.Drawing.SystemColors.ControlDark;
            this.FLPMain.Dock = System.Windows.Forms.DockStyle.Right;
            this.FLPMain.Location = new System.Drawing.Point(969, 55);
            this.FLPMain.Name = "FLPMain";
            this.FLPMain.Size = new System.Drawing.Size(0, 596);
            this.FLPMain.TabIndex = 4;
            // 
            // FormMainAlraLioSuite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(969, 651);
            this.Controls.Add(this.FLPMain);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.m_Menu);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.m_Menu;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "FormMainAlraLioSuite";
            this.Text = "Teseo-Suite";
            this.TransparencyKey = System.Drawing.Color.White;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.Load += new System.EventHandler(this.onLoadForm);
            this.m_Menu.ResumeLayout(false);
            this.m_Menu.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuFile_NewSession;
        private System.Windows.Forms.ToolStripMenuItem menuView;
        private System.Windows.Forms.ToolStripMenuItem menuView_ViewLog;
        private System.Windows.Forms.ToolStripMenuItem menuWindows;
        private System.Windows.Forms.ToolStripMenuItem menuWin_ArrangeIcons;
        private System.Windows.Forms.ToolStripMenuItem menuWin_Cascade;
        private System.Windows.Forms.ToolStripMenuItem menuWin_TileHorizontal;
        private System.Windows.Forms.ToolStripMenuItem menuWin_TileVertical;
        private System.Windows.Forms.ToolStripMenuItem menuWin_CloseAll;
        private System.Windows.Forms.ToolStripMenuItem menuFile_Prefrences;
        private System.Windows.Forms.ToolStripMenuItem menuTools;
        private System.Windows.Forms.ToolStripMenuItem menuTools_TestPlan;
        /// <summary>
        /// Its items are addressed by position elsewhere, so inserting or removing a button shifts
        /// the right-click mapping.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton tsMainViewNmeaMonitor;
        private System.Windows.Forms.ToolStripButton tsMainViewDebugMonitor;
        private System.Windows.Forms.ToolStripButton tsMainStartStopRecorderNmea;
        private System.Windows.Forms.ToolStripButton tsMainStartStopRecorderDebug;
        private System.Windows.Forms.ToolStripButton tsMainViewSignalLevel;
        private System.Windows.Forms.ToolStripButton tsMainViewPositioning;
        private System.Windows.Forms.ToolStripButton tsMainViewSkyView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsMainViewBinaryCom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuFile_LoadLayout;
        private System.Windows.Forms.ToolStripMenuItem menuFile_SaveLayout;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuHelp_UserManual;
        private System.Windows.Forms.ToolStripMenuItem menuHelp_About;
        private System.Windows.Forms.ToolStripButton TSB_DataBaseViewer;
        private System.Windows.Forms.ToolStripButton tsMainEditSessionConfig;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Attached as the toolbar's context menu and emptied every time it closes.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cms_MainBar;
        private System.Windows.Forms.ToolStripMenuItem menuMap;
        private System.Windows.Forms.ToolStripMenuItem tsm_GoogleMapView;
        private System.Windows.Forms.ToolStripMenuItem tsm_MapPosition;
        private System.Windows.Forms.ToolStripMenuItem menuDR;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tsMainViewStatusData;
        /// <summary>
        /// Right-docked panel that hosts the device status windows; its visibility is saved with
        /// layouts.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel FLPMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem menuFile_EmptyDB;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton tsMainEmptyDB;
        private System.Windows.Forms.ToolStripButton tsMainChartView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem tsDRMainPanel;
        private System.Windows.Forms.ToolStripMenuItem menuTools_T2_XLoader;
        private System.Windows.Forms.ToolStripMenuItem menuTools_T2_FW_Upgrade;
        private System.Windows.Forms.ToolStripMenuItem menuTools_T3_XLoader;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton tsMainColdStart;
        private System.Windows.Forms.ToolStripButton tsMainWarmStart;
        private System.Windows.Forms.ToolStripButton tsMainHotStart;
        private System.Windows.Forms.ToolStripMenuItem menuHelp_FWConfig;
        private System.Windows.Forms.ToolStripMenuItem menuTools_CYRIVEL;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton tsMainGMap;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton tsMainCYRIVEL;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.MenuStrip m_Menu;
        private System.Windows.Forms.ToolStripButton toolStripButton_openVersionInfo;
        private System.Windows.Forms.ToolStripMenuItem proxySettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem nMEAToKMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nMEADiagnosisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem developmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xMLNMEAGenerationToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fWConfigCSVToXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fWConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fWConfigurationPanelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem readBinImageConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeBinImageConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsLogToolBar;
        private System.Windows.Forms.ToolStripMenuItem logToolBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsMainConnect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton TSB_KML;
        private System.Windows.Forms.ToolStripButton TSB_DIAGNOSIS;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton TSB_CONFIGURATION_WIZARDS;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem wizardsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activateTeseoSuiteProToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem requireActivationKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enterActivationKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsMainReset;
        private System.Windows.Forms.ToolStripMenuItem ixviRo32DiscoveryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem joinTheSTGNSSCommunityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem frequencyAskedQuestionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem t5XLoaderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripButton TSB_ASSISTANCE_SETUP;
        private System.Windows.Forms.ToolStripButton TSB_RECORD_ASSISTANCE;
        private System.Windows.Forms.ToolStripButton TSB_VIEW_ASSISTANCE;

        #endregion
    }
}
