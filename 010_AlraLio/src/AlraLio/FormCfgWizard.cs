/*
 * Runs a sequence of configuration wizards in one window, each driven by a menu engine over a
 * single data model that holds the data models of every wizard in the list. The constructor picks
 * one of three start paths: read the live configuration from a connected device, read it from a
 * binary image on a worker thread, or go straight to the first wizard's menus. Navigation buttons
 * are forwarded to the engine, and the engine's status events advance to the next wizard or, after
 * the last one, show a review of changed parameters. The final panel can then save the
 * configuration to XML, patch a binary image, or send NMEA commands to the device. Background
 * callbacks can arrive off the UI thread, so every UI touch from them is marshalled through Invoke
 * or BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.IO;

using Manifest;
using FW_Config_Manager;
using MenuLib;
using AlraLio.Wizard;
using AlraLio.Forms;
using FWDataModel;
using AlraLio.Utils;
using AlraLio.Layout;
using ButtonDashBoard = AlraLio.Layout.ButtonDashBoard;
using VersionNumber = Tools.VersionNumber;

namespace AlraLio
{
    public partial class FormCfgWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static, so every instance of this form writes through the same logger.
        /// </summary>
        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.WIZARD, new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));

        /// <summary>
        /// Reads the device configuration blocks; created only on the device start path and read
        /// again in SO_OnFinish to decode the result.
        /// </summary>
        private SettingsOverview SO;
        /// <summary>
        /// Position in LWizards2Play of the wizard now running; only LauchNext moves it, always
        /// forward by one.
        /// </summary>
        private int IndexWizard = 0;
        private List<WizardInfoEventArgs> LWizards2Play;

        /// <summary>
        /// Non-null only while commands are being sent to the device; cleared in _worker_OnFinish.
        /// </summary>
        private NMEACmdScheduler _nmea_scheduler;

        private CancellationTokenSource cts;

        private string _SelectedDevice;
        private TSession _objSession;
        private string _SelectedDataModelPath;
        private FWCfgManager _FWCfgMngr;

        /// <summary>
        /// These three values are copied from the current LWizards2Play entry, first in the
        /// constructor and again in LauchNext for each later wizard.
        /// </summary>
        private string _CurrentWorkingWizardDirectory;
        private string _CurrentWorkingWizardName;
        private string _CurrentBinImageFile;

        private string _ManifestFile;
        /// <summary>
        /// Loaded once from the first wizard's manifest.xml; its compatible software versions are
        /// checked before patching a user-selected binary.
        /// </summary>
        private AManifest _SelectedManifest;

        /// <summary>
        /// A fresh timer is created at each wizard-to-wizard transition and stopped on its first
        /// tick.
        /// </summary>
        private System.Windows.Forms.Timer tim;
        private MenuLib.MenuTableLayoutBuilder MainWizardPanel;
        private WizardPanelLayout Wizardpanellayout;
        private WizardFinalLayout FinalWizardPanel;
        private MenuControlerEngine MCE;

        private DataModelInterfaceImpl DMC;
        private System.Windows.Forms.Panel PANEL_WIZARD;

        /// <summary>
        /// Translates the engine's allowed-action sets into the matching button states of the
        /// panel; only these five actions have an entry, and the indexer in ActionAllowed throws
        /// for any other.
        /// </summary>
        Dictionary<MenuControlerEngine.ACTION_SET, WizardPanelLayout.CONTROL_EVENT> DEvents = new Dictionary<MenuControlerEngine.ACTION_SET, WizardPanelLayout.CONTROL_EVENT>()
        {
            { MenuControlerEngine.ACTION_SET.ABORT,WizardPanelLayout.CONTROL_EVENT.ABORT},
            { MenuControlerEngine.ACTION_SET.ABORT_NEXT,WizardPanelLayout.CONTROL_EVENT.ABORT_NEXT},
            { MenuControlerEngine.ACTION_SET.ABORT_PREVIOUS_NEXT,WizardPanelLayout.CONTROL_EVENT.ABORT_PREVIOUS_NEXT},
            { MenuControlerEngine.ACTION_SET.NEXT,WizardPanelLayout.CONTROL_EVENT.NEXT},
            { MenuControlerEngine.ACTION_SET.PREVIOUS,WizardPanelLayout.CONTROL_EVENT.PREVIOUS}
        };

        /// <summary>
        /// Expects a non-empty wizard list, because the first entry is read before anything else;
        /// an empty list throws here.
        /// </summary>
        public FormCfgWizard(TSession objSessionIn, List<WizardInfoEventArgs> LWizards)
        {
            InitializeComponent();

            LWizards2Play = LWizards;

            _objSession = objSessionIn;

            // Only the first wizard's directory, device and binary image drive the start path
            // chosen below.
            _CurrentWorkingWizardDirectory = LWizards2Play[IndexWizard].WizardDirectory;
            _SelectedDevice = LWizards2Play[IndexWizard].Device;
            _CurrentBinImageFile = LWizards2Play[IndexWizard].BinImageFile;

            // Overrides the CenterScreen position set in InitializeComponent.
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

            // ProcessDataModelFiles sets _SelectedDataModelPath to an empty string, so the null
            // check below passes only when a manifest.xml was found in the first wizard directory.
            DiscoverDataModelBindedToManifest();

            _FWCfgMngr = new FW_Config_Manager.FWCfgManager();

            if (_SelectedDataModelPath == null)
            {
                MessageBox.Show("Data model not loaded", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DMC = new FWDataModel.DataModelInterfaceImpl();
            DMC.RegisterOnErrorEvt(DelErrorHandler);
            DMC.RegisterOnUpdateEvt(DataUpdateHandler);

            // Data models from every wizard in the list are loaded into this one instance, so
            // later wizards reuse it without reloading.
            DMC.LoadDataModel(CollectAllDataModels(LWizards));

            _FWCfgMngr.SetDataModelInstance(DMC);

            if (_SelectedDevice != null)
            {
                // The device start path needs the software configuration block already held for
                // this device; without it the wizard never starts.
                if ((GNSSStationCore.DeviceEventArgs)GNSSStationCore.GSM.GetMD_Product(_SelectedDevice).GetData(GNSSStationCore.MD_Product.REQUEST_TYPE.SWCONFIGBLOCK) != null)
                {
                    // The splash panel stays in PANEL_WIZARD until SO_OnFinish clears it after the
                    // configuration is decoded.
                    ShowSplashScreen();
                    UpdateConfigurationBlocks();
                }
                else
                {
                    MessageBox.Show("SW configuration block not received", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if(LWizards2Play[IndexWizard].BinImageFile != null)
            {
                ShowSplashScreen();
                // Fire-and-forget: the constructor returns at once, and the wizard starts when the
                // background read completes.
                ReadBinImageFwConfigAsync();
            }
            else
            {
                Start();
            }
        }
        /// <summary>
        /// True while a later entry exists; with 3 wizards, index 1 gives 2 &lt; 3, so true, and
        /// index 2 gives 3 &lt; 3, so false.
        /// </summary>
        private Boolean IsNextWizard()
        {
            if (IndexWizard + 1 < LWizards2Play.Count())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Timer tick handler set up on the FINAL status; stopping the timer first makes it run
        /// exactly once per transition.
        /// </summary>
        private void LauchNext(Object sender, EventArgs e)
        {
            tim.Stop();
            IndexWizard = IndexWizard + 1;
            // Guard so an extra tick past the end of the list does nothing.
            if (IndexWizard >= LWizards2Play.Count())
            {
                return;
            }
            _CurrentWorkingWizardDirectory = LWizards2Play[IndexWizard].WizardDirectory;
            _CurrentWorkingWizardName = LWizards2Play[IndexWizard].WizardName;
            _SelectedDevice = LWizards2Play[IndexWizard].Device;
            _CurrentBinImageFile = LWizards2Play[IndexWizard].BinImageFile;

            // Repeats the constructor's check of whether a manifest was found; the field is not
            // recomputed for the new wizard.
            if (_SelectedDataModelPath == null)
            {
                MessageBox.Show("Data model not loaded", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Later wizards go straight to Start, with no device or binary-image read, using the
            // data model loaded in the constructor.
            Start();
        }

        /// <summary>
        /// Placeholder shown while the configuration is being read; the caller removes it with
        /// PANEL_WIZARD.Controls.Clear() before Start adds the wizard layout.
        /// </summary>
        private void ShowSplashScreen()
        {
            var panel = new Panel();
            panel.BackgroundImage = Properties.Resources.teseo_suite_logo;
            panel.BackgroundImageLayout = ImageLayout.Tile;
            panel.Dock = DockStyle.Fill;

            var label = new Label();
            label.AutoSize = true;
            label.Text = "Updating data model with current FW configuration...";
            label.BackColor = System.Drawing.SystemColors.Window;
            label.Dock = DockStyle.Bottom;
            panel.Controls.Add(label);

            PANEL_WIZARD.Controls.Add(panel);
            // The wait cursor is reset by ChangeCursor on the device path and by
            // ReadBinImageFwConfigAsync on the binary-image path.
            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// async void, so the await resumes on the UI thread through the WinForms synchronization
        /// context, and the controls below can be touched directly.
        /// </summary>
        private async void ReadBinImageFwConfigAsync()
        {
            int config_result = await ReadBinImageFwConfig();
            this.Cursor = Cursors.Default;

            // A result of -1 from the configuration manager means the image could not be read, and
            // the form is torn down instead of starting.
            if (config_result != -1)
            {
                // Empties the modified-parameter list after loading the image values, so the check
                // at the FINAL status sees only changes made after this point.
                DMC.ClearModifiedParamList();
                PANEL_WIZARD.Controls.Clear();
                Start();
            }
            else
            {
                CloseForm();
            }
        }

        /// <summary>
        /// Unhooks the data model handlers and releases the manager and panel before closing; after
        /// this, DMC and _FWCfgMngr are null.
        /// </summary>
        void CloseForm()
        {
            DMC.UnregisterOnErrorEvt(DelErrorHandler);
            DMC.UnregisterOnUpdateEvt(DataUpdateHandler);
            DMC = null;

            _FWCfgMngr.UnsintallDataModel();
            _FWCfgMngr = null;

            PANEL_WIZARD.Dispose();
            PANEL_WIZARD = null;

            this.Close();
        }

        /// <summary>
        /// Runs the manager's image read on a thread-pool thread so the UI stays responsive; the
        /// task's result is the manager's return code.
        /// </summary>
        public Task<int> ReadBinImageFwConfig()
        {
            return Task.Run(() =>
            {
                return _FWCfgMngr.ReadBinImageFwConfig(_CurrentBinImageFile);
            });
        }

        /// <summary>
        /// Handlers are subscribed before Start so that no completion or error event is missed.
        /// </summary>
        void UpdateConfigurationBlocks()
        {
            SO = new SettingsOverview(_SelectedDevice, "", new CancellationTokenSource());
            SO.OnFinish += SO_OnFinish;
            SO.OnError += SO_OnError;
            SO.OnProgress += SO_OnProgress;
            SO.OnUpdate += SO_OnUpdate;
            SO.Start(null);
        }

        void SO_OnUpdate(Tools.Scheduler.AbstractBackGroundWorker task, string text)
        {
        }

        void SO_OnProgress(Tools.Scheduler.AbstractBackGroundWorker task, int step, int progress)
        {
        }

        /// <summary>
        /// Can be raised off the UI thread; ChangeCursor and CloseWizard marshal themselves, and
        /// the handlers are removed before the form closes.
        /// </summary>
        void SO_OnError(Tools.Scheduler.AbstractBackGroundWorker task, string errorstring, Exception ex)
        {
            ChangeCursor();
            Tools.MessageBoxes.ToolMessageBoxes.Error("Cannot read configuration of the target");
            SO_unregistered();
            CloseWizard();
        }

        void SO_unregistered()
        {
            SO.OnFinish -= SO_OnFinish;
            SO.OnError -= SO_OnError;
            SO.OnProgress -= SO_OnProgress;
            SO.OnUpdate -= SO_OnUpdate;
        }

        /// <summary>
        /// The whole result handling runs on the UI thread through the synchronous Invoke, because
        /// it clears and rebuilds panel controls.
        /// </summary>
        void SO_OnFinish(Tools.Scheduler.AbstractBackGroundWorker task, Tools.EResult.OKOC success)
        {
            System.Action job = new System.Action(() =>
            {
                ChangeCursor();
                switch (success)
                {
                    case Tools.EResult.OKOC.OK:
                        // The wizard starts only when the decoder reports both configuration
                        // parts; any other outcome closes the form.
                        switch (_FWCfgMngr.DecodeFwConfigBlock(SO.ConfigurationBlocks))
                        {
                            case FWCfgManager.ConfigBlocks.BOTH_PARTS_RECEIVED:
                                // Same reset as on the binary-image path: values just read from
                                // the device are not counted as user modifications.
                                DMC.ClearModifiedParamList();
                                PANEL_WIZARD.Controls.Clear();
                                Start();
                                break;
                            default:
                                Tools.MessageBoxes.ToolMessageBoxes.Error("Cannot compute configuration of the target");
                                CloseWizard();
                                break;
                        }
                        SO_unregistered();
                        break;
                    case Tools.EResult.OKOC.KO:
                        SO_unregistered();
                        Tools.MessageBoxes.ToolMessageBoxes.Error("Cannot read configuration of the target");
                        CloseWizard();
                        break;
                    // A cancelled read takes no action here.
                    case Tools.EResult.OKOC.CANCEL:
                        break;
                    default:
                        break;
                }
            });

            if (InvokeRequired)
            {
                Invoke(job);
            }
            else
            {
                job();
            }
        }

        /// <summary>
        /// Closes from any thread: off the UI thread the close is posted with BeginInvoke, and
        /// exceptions from a form already closing or disposed are swallowed.
        /// </summary>
        void CloseWizard()
        {
            MethodInvoker mi = delegate
            {
                try
                {
                    Close();
                }
                catch (Exception)
                {

                }
            };
            try
            {
                if (InvokeRequired)
                    this.BeginInvoke(mi);
                else
                    Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reads manifest.xml in the current wizard directory to get the wizard name; when the file
        /// is absent, the name, the manifest and _SelectedDataModelPath all stay null.
        /// </summary>
        private void DiscoverDataModelBindedToManifest()
        {
            _ManifestFile = Path.Combine(_CurrentWorkingWizardDirectory, "manifest.xml");
            if (File.Exists(_ManifestFile))
            {
                _SelectedManifest = new XMLManifest();
                _SelectedManifest.ReadManifest(_ManifestFile);
                _CurrentWorkingWizardName = _SelectedManifest.WizardName;
                ProcessDataModelFiles(_CurrentWorkingWizardDirectory);
            }
        }

        /// <summary>
        /// Gathers one data model file per wizard; for directories with no match
        /// ProcessDataModelFiles returns an empty string, File.Exists rejects it, and that wizard
        /// adds nothing, so 3 wizards with one missing file give a list of 2.
        /// </summary>
        private List<string> CollectAllDataModels(List<WizardInfoEventArgs> LManifest)
        {
            List<string> LDataModel = new List<string>();
            foreach (WizardInfoEventArgs WI in LManifest)
            {
                string DataModelFile = ProcessDataModelFiles(WI.WizardDirectory);
                if (File.Exists(DataModelFile))
                {
                    LDataModel.Add(DataModelFile);
                }
            }
            return LDataModel;
        }

        private void FormCfgWizard_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the first file GetFiles reports matching DataModel*.xml, falling back to
        /// DataModel*.db only when no XML matches, or an empty string when neither exists or the
        /// directory cannot be read.
        /// </summary>
        private string ProcessDataModelFiles(string targetDirectory)
        {
            try
            {
                // Reset on every call, so after any lookup the field holds an empty string rather
                // than a path.
                _SelectedDataModelPath = "";
                string[] fileEntriesXML = Directory.GetFiles(targetDirectory, "DataModel*.xml");

                if (fileEntriesXML.Count() == 0) //Search for a db file
                {
                    fileEntriesXML = Directory.GetFiles(targetDirectory, "DataModel*.db");
                }

                if (fileEntriesXML.Count() > 0)
                {
                    return fileEntriesXML[0];
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing directory are logged and turned into the same empty
                // result as "not found".
                log.SetError(ex);
                return "";
            }
            return "";
        }


        /// <summary>
        /// Builds a new menu engine and panel layout for the current wizard; each call replaces
        /// MCE, MainWizardPanel and Wizardpanellayout.
        /// </summary>
        private void Start()
        {
            log.SetInfo("FormCfgWizard:Start wizard");
            // Cleared before the engine is created so that ActionAllowed, if raised while the
            // engine loads or starts, skips the layout update instead of touching the previous
            // wizard's layout.
            Wizardpanellayout = null;
            MCE = new MenuControlerEngine(Tools.AppSettings.GetWizardFolder, _CurrentWorkingWizardDirectory, DMC, true);
            MCE._ActionAllowed += ActionAllowed;
            MCE._Status += MCE__Status;
            String error = "";
            MCE.LoadWizard(ref error, null);
            // The engine begins at the menu tagged MENU_WIZARD_ENTRY_TAG; GetRootMenu then returns
            // the panel to show, or null, in which case only the title and buttons appear.
            MCE.Start("MENU_WIZARD_ENTRY_TAG");
            MainWizardPanel = MCE.GetRootMenu();

            Wizardpanellayout = new WizardPanelLayout(PANEL_WIZARD.Width, PANEL_WIZARD.Height);
            Wizardpanellayout.LoadTitle(_CurrentWorkingWizardName);
            if (MainWizardPanel != null)
            {
                Wizardpanellayout.LoadWizardPanel(MainWizardPanel);
            }
            // Initial buttons allow Abort and Next; the engine adjusts them later through
            // ActionAllowed.
            Wizardpanellayout.UpdateControlAvailable(WizardPanelLayout.CONTROL_EVENT.ABORT_NEXT);
            Wizardpanellayout._ControlEvent += Wizardpanellayout__ControlEvent;
            PANEL_WIZARD.Controls.Add(Wizardpanellayout);
        }


        /// <summary>
        /// NEXT and PREVIOUS ask the engine for the adjacent panel; a null result keeps the current
        /// panel on screen. Other control events are ignored.
        /// </summary>
        void Wizardpanellayout__ControlEvent(WizardPanelLayout.CONTROL_EVENT Ctrl)
        {
            log.SetInfo("FormCfgWizard: EventUSER {0}", Ctrl.ToString());
            switch (Ctrl)
            {
                case WizardPanelLayout.CONTROL_EVENT.ABORT:
                    if (MessageBox.Show("Would you like to quit wizard ? ", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        // Closes this form only, unlike the engine's ABORT status, which exits the
                        // application.
                        Close();
                    }
                    break;
                case WizardPanelLayout.CONTROL_EVENT.NEXT:
                    log.SetInfo("FormCfgWizard:Next");
                    MainWizardPanel = MCE.Process(MainWizardPanel, MenuControlerEngine.NEXT_ACTION.NEXT);
                    if (MainWizardPanel != null)
                    {
                        Wizardpanellayout.LoadWizardPanel(MainWizardPanel);
                    }
                    break;
                case WizardPanelLayout.CONTROL_EVENT.PREVIOUS:
                    log.SetInfo("FormCfgWizard:Previous");
                    MainWizardPanel = MCE.Process(MainWizardPanel, MenuControlerEngine.NEXT_ACTION.PREVIOUS);
                    if (MainWizardPanel != null)
                    {
                        Wizardpanellayout.LoadWizardPanel(MainWizardPanel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Called by the engine to enable or disable navigation buttons, mapped through DEvents.
        /// </summary>
        private void ActionAllowed(MenuControlerEngine.ACTION_SET action)
        {
            if (Wizardpanellayout != null)
            {
                log.SetInfo("FormCfgWizard:Action allowed {0}", action.ToString());
                Wizardpanellayout.UpdateControlAvailable(DEvents[action]);
            }
        }


        /// <summary>
        /// Stores a fixed file name under the user's configuration directory in the application
        /// settings, saves them, and reports whether that file exists.
        /// </summary>
        private bool UpdateXMLPath()
        {
            Properties.Settings.Default.DataModelInput = Path.Combine(Tools.AppSettings.Settings.User.ConfigFWSettingDir, "FWsettings_LIV3VF_81045315.xml");
            Properties.Settings.Default.Save();
            _SelectedDataModelPath = Properties.Settings.Default.DataModelInput;
            if (File.Exists(_SelectedDataModelPath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /***************************************************************************************************/
        /// <summary>
        /// Catch an error posted by the data model
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">An EventArg containing error information will be provided.</param>
        private void DelErrorHandler(object sender, EventArgs e)
        {
            // Assumes the data model always raises this event with OnErrorEventArgs; any other
            // argument type throws on the cast.
            OnErrorEventArgs err = (OnErrorEventArgs)e;
            log.SetError(err.text);

            // Every error type falls through to the logging above; none changes the wizard flow.
            switch (err.EventType)
            {
                case EVENT_TYPE.FATAL:
                    break;
                case EVENT_TYPE.ERROR:
                    break;
                case EVENT_TYPE.WARNING:
                    break;
            }
            return;
        }


        /***************************************************************************************************/
        /// <summary>
        /// Catch an event stating a data in the data model has been updated
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">An EventArg containing update information will be provided.</param>
        private void DataUpdateHandler(object sender, EventArgs e)
        {
            OnUpdateEventArgs upd = (OnUpdateEventArgs)e;

            // Text and ID are joined with no separator, giving "UUID: " followed directly by the
            // ID and then the text; a missing part is simply omitted.
            StringBuilder sb = new StringBuilder("UUID: ");
            if (upd.uuid != null)
            {
                sb.Append(upd.uuid.ID);
            }

            if (upd.text != null)
            {
                sb.Append(upd.text);
            }

            log.SetInfo("FormCfgWizard:{0}", sb.ToString());
            return;
        }

        /// <summary>
        /// Reacts to the engine's lifecycle; FINAL is the only status that moves the wizard flow
        /// forward, and the message statuses just show a box.
        /// </summary>
        private void MCE__Status(MenuControlerEngine.MenuStatus MS, string Comment, object Data)
        {
            log.SetInfo("FormCfgWizard: Status {0}", MS.ToString());
            switch (MS)
            {
                case MenuControlerEngine.MenuStatus.NONE:
                    break;
                case MenuControlerEngine.MenuStatus.FINAL:
                    // With no further wizard, the review panel appears only if some parameter was
                    // modified; otherwise the form closes at once.
                    if (!IsNextWizard())
                    {
                        if (DMC.GetListofModifiedFWParams().Count > 0)
                        {
                            // The review offers Cancel and OK; its button event, handled in
                            // FWDMP_BTEvent, decides between the output panel and closing.
                            Layout.FWDataModelPreview FWDMP = new Layout.FWDataModelPreview(_FWCfgMngr, DMC, new List<ButtonDashBoard.ButtonDashboardPanel.MODEL> { ButtonDashBoard.ButtonDashboardPanel.MODEL.CANCEL, ButtonDashBoard.ButtonDashboardPanel.MODEL.OK }, true);
                            FWDMP.BTEvent += FWDMP_BTEvent;

                            Wizardpanellayout.LoadTitle("Review of settings");
                            Wizardpanellayout.LoadWizardPanel(FWDMP);
                        }
                        else
                        {
                            PANEL_WIZARD.Controls.Clear();
                            Close();
                        }
                        break;
                    }
                    else
                    {
                        // With another wizard pending, the switch is deferred through a 500 ms
                        // one-shot timer, so LauchNext and the new Start run after this engine
                        // callback returns.
                        PANEL_WIZARD.Controls.Clear();
                        tim = new System.Windows.Forms.Timer();
                        tim.Enabled = true;
                        tim.Interval = 500;
                        tim.Tick += LauchNext;
                        tim.Start();
                        break;
                    }
                case MenuControlerEngine.MenuStatus.ABORT:
                    MessageBox.Show("Wizard is aborted : " + Comment, "Aborted", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Ends the whole application, not just this form.
                    Application.Exit();
                    break;
                case MenuControlerEngine.MenuStatus.INFO:
                    MessageBox.Show(Comment, "Handler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                case MenuControlerEngine.MenuStatus.ERROR:
                    MessageBox.Show(Comment, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case MenuControlerEngine.MenuStatus.WARNING:
                    MessageBox.Show(Comment, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// OK replaces the review with the output panel; every other button closes the form.
        /// </summary>
        private void FWDMP_BTEvent(object sender, ButtonDashBoard.ButtonEvent evt)
        {
            switch (evt.type)
            {
                case ButtonDashBoard.ButtonDashboardPanel.MODEL.OK:

                    FinalWizardPanel = new MenuLib.WizardFinalLayout();
                    // The send-to-device button gets a handler only when a device is selected; for
                    // a binary-image session its handler is null.
                    if (_SelectedDevice != null)
                    {
                        FinalWizardPanel.RegisterButtonHandlers(new EventHandler(BTN_EventSaveConfigurationInFile),
                            new EventHandler(BTN_EventApplyPatchToBinaryImage), new EventHandler(BTN_EventSendPatchToDevice));
                    }
                    else
                    {
                        FinalWizardPanel.RegisterButtonHandlers(new EventHandler(BTN_EventSaveConfigurationInFile),
                            new EventHandler(BTN_EventApplyPatchToBinaryImage), null);
                    }
                    Wizardpanellayout.LoadWizardPanel(FinalWizardPanel);
                    break;

                default:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Converts the final configuration into NMEA commands, one per non-empty line of the
        /// generated text (CR and LF both split, blank entries dropped), and sends them to the
        /// device in the background; nothing happens if generation fails.
        /// </summary>
        private void BTN_EventSendPatchToDevice(object sender, EventArgs e)
        {
            String nmea_proprietary_msg="";
            if (_FWCfgMngr.GenerateNMEACommandFile(ref nmea_proprietary_msg, FWCfgManager.OUTPUT_FORMAT.FINAL))
            {
                _nmea_scheduler = new NMEACmdScheduler(_SelectedDevice, nmea_proprietary_msg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList(), 1500, 1);
                _nmea_scheduler.OnUpdate += _worker_OnUpdate;
                _nmea_scheduler.OnError += _worker_OnError;
                _nmea_scheduler.OnFinish += _worker_OnFinish;
                _nmea_scheduler.OnProgress += _worker_OnProgress;
                cts = new CancellationTokenSource();
                _nmea_scheduler.Start(cts);
            }
        }

        /// <summary>
        /// Status text from the send job is shown in the final panel's status bar.
        /// </summary>
        void _worker_OnUpdate(Tools.Scheduler.AbstractBackGroundWorker task, string text)
        {
            UpdateStatus(text);
        }

        void _worker_OnError(Tools.Scheduler.AbstractBackGroundWorker task, string errorstring, Exception ex)
        {
            UpdateStatus(errorstring);
        }

        void _worker_OnProgress(Tools.Scheduler.AbstractBackGroundWorker task, int step, int progress)
        {
        }

        /// <summary>
        /// Restores the cursor and unhooks every handler before dropping the scheduler; only an OK
        /// result shows a confirmation, posted to the UI thread.
        /// </summary>
        void _worker_OnFinish(Tools.Scheduler.AbstractBackGroundWorker task, Tools.EResult.OKOC success)
        {
            ChangeCursor();
            _nmea_scheduler.OnUpdate -= _worker_OnUpdate;
            _nmea_scheduler.OnError -= _worker_OnError;
            _nmea_scheduler.OnFinish -= _worker_OnFinish;
            _nmea_scheduler.OnProgress -= _worker_OnProgress;
            _nmea_scheduler = null;
            if (success == Tools.EResult.OKOC.OK)
            {
                this.BeginInvoke((MethodInvoker)delegate { Tools.MessageBoxes.ToolMessageBoxes.Information("Target updated !"); });
            }
        }

        /// <summary>
        /// Writes a patched copy named with a "cfg_" prefix next to the source image, so
        /// C:\img\fw.bin produces C:\img\cfg_fw.bin; the source file is not overwritten.
        /// </summary>
        private void BTN_EventApplyPatchToBinaryImage(object sender, EventArgs e)
        {
            String old_filename_binary;
            String new_filename_binary;
            String FilePath;

            int result_of_patch = 0;
            Boolean IsVersionCompliant = false;
            // With a known image file the patch is applied directly, without the dialog or the
            // version check below.
            if (_CurrentBinImageFile != null)
            {               
                string filename = _CurrentBinImageFile;
                new_filename_binary = "cfg_" + Path.GetFileName(_CurrentBinImageFile);
                new_filename_binary = Path.Combine(Path.GetDirectoryName(_CurrentBinImageFile), new_filename_binary);
                result_of_patch = _FWCfgMngr.ApplyPatchToBinaryImage(filename, new_filename_binary);
            }
            else
            {
                OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

                // Falls back to the user's documents folder when no previous folder is stored or
                // it no longer exists.
                if ((Tools.AppSettings.Settings.User.LastBinImagePath == "") || (!Directory.Exists(Tools.AppSettings.Settings.User.LastBinImagePath)))
                {
                    openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    openFileDialog1.InitialDirectory = Tools.AppSettings.Settings.User.LastBinImagePath;
                }
                openFileDialog1.Title = "Select a binary image";
                openFileDialog1.Filter = "Binary images (*.bin)|*.bin|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    FilePath = System.IO.Path.GetDirectoryName(openFileDialog1.FileName);
                    old_filename_binary = openFileDialog1.SafeFileName;

                    // A folder path containing a space is rejected before anything is written.
                    if (FilePath.Contains(" "))
                    {
                        UpdateStatus("Error: Binary image path must not contain spaces");
                        return;
                    }
                    else
                    {
                        // The chosen folder and file are remembered for the next dialog; the patch
                        // below reads LastBinImageFile, which now holds this selection.
                        if (Tools.AppSettings.Settings.User.LastBinImagePath != FilePath)
                        {
                            Tools.AppSettings.Settings.User.LastBinImagePath = FilePath;
                        }
                        if (Tools.AppSettings.Settings.User.LastBinImageFile != openFileDialog1.FileName)
                        {
                            Tools.AppSettings.Settings.User.LastBinImageFile = openFileDialog1.FileName;
                        }
                    }

                    List<string> strlist = new List<string>();
                    // The version check runs only when exactly one BINIMG_ match is found in the
                    // file; zero or several matches lead to the warning branch.
                    if (Tools.ByteArray.ToolByteArray.CatchPatternInFile("BINIMG_", openFileDialog1.FileName, ref strlist)
                        && strlist.Count == 1)
                    {
                        Tools.VersionNumber actual_sw_version_running = new Tools.VersionNumber(strlist[0]);
                        foreach (string sw_version in _SelectedManifest.GetCompatibleSWVersions)
                        {
                            // Compares the version number string extracted from the image against
                            // each version listed in the manifest; the first equal entry makes it
                            // compliant.
                            if (actual_sw_version_running.VersionNumbersAsString.Equals(sw_version))
                            {
                                //OK, the version is compliant
                                IsVersionCompliant = true;
                                break;
                            }
                        }
                        // A mismatch asks the user; answering No stops before any file is written.
                        if ((IsVersionCompliant == false)
                            && (Tools.MessageBoxes.ToolMessageBoxes.QuestionYesNo(string.Format("The version of your binary [{0}] \nis not compliant with this wizard.\nDo you want to continue ? ", strlist[0]))
                            == DialogResult.No))
                        {
                            //User does not want to continue
                            UpdateStatus("Abort patch for binary");
                            return;
                        }
                    }
                    else
                    {
                        // When the version cannot be read, the user is warned and the patch still
                        // goes ahead.
                        Tools.MessageBoxes.ToolMessageBoxes.Warning("We are not able to verify if your binary is compliant with this wizard");
                    }

                    // Generate new file with patched data
                    new_filename_binary = "cfg_" + old_filename_binary;
                    new_filename_binary = Path.Combine(FilePath, new_filename_binary);

                    result_of_patch = _FWCfgMngr.ApplyPatchToBinaryImage(Tools.AppSettings.Settings.User.LastBinImageFile, new_filename_binary);
                }
                else
                {
                    UpdateStatus("Operation cancelled");
                    return;
                }
            }
            // The manager returns 0 on success; any other value is reported as a failure.
            if (result_of_patch == 0)
            {
                UpdateStatus(string.Format("Successfully written {0}", new_filename_binary));
            }
            else
            {
                UpdateStatus("Error: Failed to patch the selected binary image");
            }
        }

        /// <summary>
        /// Exports the current configuration to an XML file the user picks, starting in the stored
        /// configuration folder; the manifest path is passed with the target file.
        /// </summary>
        private void BTN_EventSaveConfigurationInFile(object sender, EventArgs e)
        {
            SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
            save.InitialDirectory = Tools.AppSettings.Settings.User.FWConfigPath;
            save.Filter = "xml|*.xml";
            save.Title = "Choose an xml file to export the current configuration";
            if (DialogResult.OK == save.ShowDialog())
            {
                if (_FWCfgMngr.SaveConfigurationInFile(_ManifestFile, save.FileName)!= FWCfgManager.Result.OK)
                {
                    UpdateStatus("Error: Failed to save the configuration");
                }
                else
                {
                    UpdateStatus(string.Format("Done. Configuration saved in {0}", save.FileName));
                }
            }
        }

        /// <summary>
        /// Resets the cursor from any thread, posting to the UI thread when needed and swallowing
        /// errors from a disposed form.
        /// </summary>
        void ChangeCursor()
        {
            MethodInvoker info = delegate
            {
                try
                {
                    this.Cursor = Cursors.Default;
                }
                catch (Exception)
                {
                }
            };
            try
            {
                if (InvokeRequired)
                    this.BeginInvoke(info);
                else
                    info();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes to the final panel's status bar from any thread; before FinalWizardPanel exists,
        /// the text is silently dropped.
        /// </summary>
        void UpdateStatus(string text)
        {
            MethodInvoker upd_status = delegate
            {
                try
                {
                    if (FinalWizardPanel != null)
                    {
                        FinalWizardPanel.UpdateStatusBarText(text);
                    }
                }
                catch (Exception)
                {
                }
            };
            try
            {
                if (InvokeRequired)
                    this.BeginInvoke(upd_status);
                else
                    upd_status();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Logs an engine debug action together with its comment.
        /// </summary>
        private void MCE__NewDebugEvent(String Action, String Comment)
        {
            log.SetInfo("FormCfgWizard: {0} -> {1}", Action, Comment);
            return;
        }

        #region ********************** Public Property *********************
        private String DataModelInputFile { get; set; }
        #endregion
    }
}
