/*
 * A preferences dialog that edits the user and GNSS settings held in Tools.AppSettings.Settings.
 * onLoadForm copies the stored values into the controls. The checkbox and radio handlers write
 * their values into the in-memory settings as soon as they change. The path and synchro text boxes
 * are copied back only by Save, which then persists both settings objects and closes the form.
 * Cancel only closes, so toggles already written stay in memory unsaved. Default settings swaps in
 * fresh settings objects and reruns onLoadForm to refresh the controls.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO.Ports;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;

using Tools;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Description résumée de FormPreferences.
	/// </summary>
    public class FormPreferences : System.Windows.Forms.Form
    {
        #region Fields

        private TSession objSession
        {
            get
            {
                return AppSession.GetApplicationSession();
            }
        }

        System.ComponentModel.IContainer components;
        private System.Windows.Forms.FolderBrowserDialog dlgFolderBrowser;
        private System.Windows.Forms.GroupBox GB_PREFERENCES;
        private System.Windows.Forms.GroupBox GB_GNSS_Settings;
        private System.Windows.Forms.GroupBox GB_Settings_NMEA;
        private System.Windows.Forms.GroupBox gbAction;
        private System.Windows.Forms.Button BT_SAVE;
        private System.Windows.Forms.Button BT_CANCEL;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox TB_BIN_SYNCHRO;
        private System.Windows.Forms.TextBox TB_BIN_START_UP;
        private System.Windows.Forms.TextBox TB_LOGS_PATH;
        private System.Windows.Forms.TextBox TB_APP_PATH;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button BT_LOG_PATH;
        private System.Windows.Forms.Button BT_APP_PATH;
        private System.Windows.Forms.Button BT_DEFAULT_SETTINGS;
        private System.Windows.Forms.CheckBox cbAutoBaudRate;
        private System.Windows.Forms.RadioButton rbLastLayout;
        private System.Windows.Forms.RadioButton rbAutoDetectDevices;
        private System.Windows.Forms.CheckBox cbPlayerSkip;
        private System.Windows.Forms.CheckBox cbLowPwrTimeOut;
        private System.Windows.Forms.GroupBox gbBaudRateInit;
        private System.Windows.Forms.RadioButton rbBaud9600;
        private System.Windows.Forms.RadioButton rbBaud115200;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox TB_NMEA_TRIGGER;
        private System.Windows.Forms.TextBox TB_NMEA_START_UP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BT_GNSS_TOPOLOGY;
        #endregion Fields 

        #region Constructors
        public FormPreferences()
        {

            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();
        }
        #endregion Constructors 

        #region Methods

        // Private Methods
        private void onLoadForm(object sender, EventArgs e)
        {
            // Runs on Load and again from BT_DEFAULT_SETTINGS_Click. The CheckedChanged handlers
            // are wired before Load, so each Checked assignment below that changes a control's
            // state raises its handler, which writes the value back into the settings.
            TB_APP_PATH.Text = Tools.AppSettings.Settings.User.ApplicationLogFile;
            TB_LOGS_PATH.Text = Tools.AppSettings.Settings.User.LogPath;
            rbLastLayout.Checked = Tools.AppSettings.Settings.User.LastSessionLoad;
            // rbLastLayout and rbAutoDetectDevices are radio buttons in the same GB_PREFERENCES
            // container, so checking one unchecks the other. Unchecking rbAutoDetectDevices also
            // clears cbAutoBaudRate through its handler.
            rbAutoDetectDevices.Checked = Tools.AppSettings.Settings.User.AutoDeviceDetection;
            // The stored baud rate is compared as a string. Any value other than "115200", for
            // example "57600", shows 9600 bps.
            if (Tools.AppSettings.Settings.User.DefaultBaudRate.Equals("115200"))
            {
                rbBaud115200.Checked = true;
                rbBaud9600.Checked = false;
            }
            else
            {
                rbBaud115200.Checked = false;
                rbBaud9600.Checked = true;
            }
            // This is set after rbAutoDetectDevices, so a stored AutoBaudRate of true re-checks
            // auto detection through cbAutoBaudRate_CheckedChanged. That handler also sets
            // AutoDeviceDetection to true.
            cbAutoBaudRate.Checked = Tools.AppSettings.Settings.User.AutoBaudRate;
            cbPlayerSkip.Checked = Tools.AppSettings.Settings.User.PlayerSkip;
            cbLowPwrTimeOut.Checked = Tools.AppSettings.Settings.User.LowPwrModeTimeOutEnable;
            TB_NMEA_START_UP.Text = Tools.AppSettings.Settings.GNSS.NMEAStartUpString;
            TB_NMEA_TRIGGER.Text = Tools.AppSettings.Settings.GNSS.NMEATrigger;
            TB_BIN_START_UP.Text = Tools.AppSettings.Settings.GNSS.BinStartUpString;
            TB_BIN_SYNCHRO.Text = Tools.AppSettings.Settings.GNSS.BinTrigger;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// TB_APP_PATH is read-only, so this browser is the only way to change it. The chosen
        /// folder reaches the settings only when Save is pressed.
        /// </summary>
        private void BT_APP_PATH_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbDlg = new FolderBrowserDialog();
            fbDlg.SelectedPath = Tools.AppSettings.Settings.User.LogPath;
            DialogResult res = fbDlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                TB_APP_PATH.Text = fbDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Same flow as BT_APP_PATH_Click, but it fills TB_LOGS_PATH. Choosing Cancel in the folder
        /// dialog leaves the text unchanged.
        /// </summary>
        private void BT_LOG_PATH_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbDlg = new FolderBrowserDialog();
            fbDlg.SelectedPath = Tools.AppSettings.Settings.User.LogPath;
            DialogResult res = fbDlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                TB_LOGS_PATH.Text = fbDlg.SelectedPath;
            }
        
        }

        private void BT_CANCEL_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Text-box values are written to the settings only here, because they have no change
        /// handlers. The checkbox and radio values were already written by their handlers. GNSS
        /// settings are saved before user settings.
        /// </summary>
        private void BT_SAVE_Click(object sender, EventArgs e)
        {
            // start-up/trigger cmd
            Tools.AppSettings.Settings.GNSS.NMEAStartUpString = TB_NMEA_START_UP.Text;
            Tools.AppSettings.Settings.GNSS.NMEATrigger = TB_NMEA_TRIGGER.Text;
            Tools.AppSettings.Settings.GNSS.BinStartUpString = TB_BIN_START_UP.Text;
            Tools.AppSettings.Settings.GNSS.BinTrigger = TB_BIN_SYNCHRO.Text;
            Tools.AppSettings.Settings.User.ApplicationLogFile = TB_APP_PATH.Text;
            Tools.AppSettings.Settings.User.LogPath = TB_LOGS_PATH.Text;
            Tools.AppSettings.Settings.SaveGNSSSettings(Tools.AppSettings.Settings.GNSS);
            Tools.AppSettings.Settings.SaveUserSettings(Tools.AppSettings.Settings.User);

            this.Close();
        }

        private void BT_DEFAULT_SETTINGS_Click(object sender, EventArgs e)
        {
            // reload pref
            Tools.AppSettings.Settings.User = Tools.AppSettings.Settings.DefaultUserSettings();
            Tools.AppSettings.Settings.GNSS = Tools.AppSettings.Settings.DefaultGNSSSettings();
            // onLoadForm ignores its arguments, so passing null is fine. Refreshing the controls
            // raises the CheckedChanged handlers, which write into the newly assigned User object.
            // Nothing is persisted until Save.
            onLoadForm(null, null);
        }

        private void cbAutoBaudRate_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // This handler and rbAutoDetectDevices_CheckedChanged trigger each other by setting
            // Checked. The chain ends because assigning a control's current Checked value raises
            // no event.
            if (cb.Checked)
            {
                Tools.AppSettings.Settings.User.AutoBaudRate = true;
                rbAutoDetectDevices.Checked = true; // AutoDetect enabled when AutoBaudRate is checked
            }
            else
                Tools.AppSettings.Settings.User.AutoBaudRate = false;
        }

        private void rbAutoDetectDevices_CheckedChanged(object sender, EventArgs e)
        {
            Tools.AppSettings.Settings.User.AutoDeviceDetection = ((RadioButton)sender).Checked;
            // Example: a click on rbLastLayout unchecks rbAutoDetectDevices. That stores false
            // here, which clears cbAutoBaudRate, whose handler stores AutoBaudRate as false.
            if (Tools.AppSettings.Settings.User.AutoDeviceDetection == false)  // AutoBaudRate disabled when AutoDetect is not checked
                cbAutoBaudRate.Checked = false;
        }

        private void rbLastLayout_CheckedChanged(object sender, EventArgs e)
        {
            Tools.AppSettings.Settings.User.LastSessionLoad = ((RadioButton)sender).Checked;
        }

        private void cbPlayerSkip_CheckedChanged(object sender, EventArgs e)
        {
            Tools.AppSettings.Settings.User.PlayerSkip = ((CheckBox)sender).Checked;

        }

        private void cbLowPwrTimeOut_CheckedChanged(object sender, EventArgs e)
        {
            Tools.AppSettings.Settings.User.LowPwrModeTimeOutEnable = ((CheckBox)sender).Checked;

        }

        private void rbBaud115200_CheckedChanged(object sender, EventArgs e)
        {
            // rbBaud9600 has no handler. Selecting it unchecks this button, so that change reaches
            // the settings as "9600" through this branch.
            RadioButton rbBtn = (RadioButton)sender;
            if (rbBtn.Checked)
                Tools.AppSettings.Settings.User.DefaultBaudRate = "115200";
            else
                Tools.AppSettings.Settings.User.DefaultBaudRate = "9600";
        }

        private void BT_GNSS_TOPOLOGY_Click(object sender, EventArgs e)
        {
            // When the licence feature is unavailable, the click does nothing. Otherwise
            // Process.Start hands the GNSSSetupIni path to the shell, which opens it with its
            // associated program.
            if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.GNSS_TOPOLOGY))
            {
                Process.Start(Tools.AppSettings.Settings.User.GNSSSetupIni);
            }
        }
        #endregion Methods

        /// <summary>
        /// Disposes the components container only on explicit disposal and only when it exists. The
        /// base form always finishes the disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Builds the control tree and wires every event handler. rbBaud115200 and
        /// rbAutoDetectDevices start checked here, before onLoadForm overwrites them from the
        /// settings. Layout is suspended while controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.dlgFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.GB_PREFERENCES = new System.Windows.Forms.GroupBox();
            this.gbBaudRateInit = new System.Windows.Forms.GroupBox();
            this.rbBaud9600 = new System.Windows.Forms.RadioButton();
            this.rbBaud115200 = new System.Windows.Forms.RadioButton();
            this.cbLowPwrTimeOut = new System.Windows.Forms.CheckBox();
            this.cbPlayerSkip = new System.Windows.Forms.CheckBox();
            this.rbLastLayout = new System.Windows.Forms.RadioButton();
            this.rbAutoDetectDevices = new System.Windows.Forms.RadioButton();
            this.cbAutoBaudRate = new System.Windows.Forms.CheckBox();
            this.BT_LOG_PATH = new System.Windows.Forms.Button();
            this.BT_APP_PATH = new System.Windows.Forms.Button();
            this.TB_LOGS_PATH = new System.Windows.Forms.TextBox();
            this.TB_APP_PATH = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.GB_GNSS_Settings = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TB_BIN_SYNCHRO = new System.Windows.Forms.TextBox();
            this.TB_BIN_START_UP = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.GB_Settings_NMEA = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.TB_NMEA_TRIGGER = new System.Windows.Forms.TextBox();
            this.TB_NMEA_START_UP = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gbAction = new System.Windows.Forms.GroupBox();
            this.BT_DEFAULT_SETTINGS = new System.Windows.Forms.Button();
            this.BT_SAVE = new System.Windows.Forms.Button();
            this.BT_CANCEL = new System.Windows.Forms.Button();
            this.BT_GNSS_TOPOLOGY = new System.Windows.Forms.Button();
            this.GB_PREFERENCES.SuspendLayout();
            this.gbBaudRateInit.SuspendLayout();
            this.GB_GNSS_Settings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.GB_Settings_NMEA.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // dlgFolderBrowser
            // 
            this.dlgFolderBrowser.Description = "Select the foldet to save the log files";
            // 
            // GB_PREFERENCES
            // 
            this.GB_PREFERENCES.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.GB_PREFERENCES.Controls.Add(this.gbBaudRateInit);
            this.GB_PREFERENCES.Controls.Add(this.cbLowPwrTimeOut);
            this.GB_PREFERENCES.Controls.Add(this.cbPlayerSkip);
            this.GB_PREFERENCES.Controls.Add(this.rbLastLayout);
            this.GB_PREFERENCES.Controls.Add(this.rbAutoDetectDevices);
            this.GB_PREFERENCES.Controls.Add(this.cbAutoBaudRate);
            this.GB_PREFERENCES.Controls.Add(this.BT_LOG_PATH);
            this.GB_PREFERENCES.Controls.Add(this.BT_APP_PATH);
            this.GB_PREFERENCES.Controls.Add(this.TB_LOGS_PATH);
            this.GB_PREFERENCES.Controls.Add(this.TB_APP_PATH);
            this.GB_PREFERENCES.Controls.Add(this.label6);
            this.GB_PREFERENCES.Controls.Add(this.label5);
            this.GB_PREFERENCES.Location = new System.Drawing.Point(5, 4);
            this.GB_PREFERENCES.Name = "GB_PREFERENCES";
            this.GB_PREFERENCES.Size = new System.Drawing.Size(515, 228);
            this.GB_PREFERENCES.TabIndex = 3;
            this.GB_PREFERENCES.TabStop = false;
            this.GB_PREFERENCES.Text = "  User Settings  ";
            // 
            // gbBaudRateInit
            // 
            this.gbBaudRateInit.Controls.Add(this.rbBaud9600);
            this.gbBaudRateInit.Controls.Add(this.rbBaud115200);
            this.gbBaudRateInit.Location = new System.Drawing.Point(57, 105);
            this.gbBaudRateInit.Name = "gbBaudRateInit";
            this.gbBaudRateInit.Size = new System.Drawing.Size(105, 64);
            this.gbBaudRateInit.TabIndex = 16;
            this.gbBaudRateInit.TabStop = false;
            this.gbBaudRateInit.Text = "Initial baud rate";
            // 
            // rbBaud9600
            // 
            this.rbBaud9600.AutoSize = true;
            this.rbBaud9600.Location = new System.Drawing.Point(20, 42);
            this.rbBaud9600.Name = "rbBaud9600";
            this.rbBaud9600.Size = new System.Drawing.Size(69, 17);
            this.rbBaud9600.TabIndex = 1;
            this.rbBaud9600.Text = "9600 bps";
            this.rbBaud9600.UseVisualStyleBackColor = true;
            // 
            // rbBaud115200
            // 
            this.rbBaud115200.AutoSize = true;
            this.rbBaud115200.Checked = true;
            this.rbBaud115200.Location = new System.Drawing.Point(20, 19);
            this.rbBaud115200.Name = "rbBaud115200";
            this.rbBaud115200.Size = new System.Drawing.Size(81, 17);
            this.rbBaud115200.TabIndex = 0;
            this.rbBaud115200.TabStop = true;
            this.rbBaud115200.Text = "115200 bps";
            this.rbBaud115200.UseVisualStyleBackColor = true;
            this.rbBaud115200.CheckedChanged += new System.EventHandler(this.rbBaud115200_CheckedChanged);
            // 
            // cbLowPwrTimeOut
            // 
            this.cbLowPwrTimeOut.AutoSize = true;
            this.cbLowPwrTimeOut.Location = new System.Drawing.Point(248, 128);
            this.cbLowPwrTimeOut.Name = "cbLowPwrTimeOut";
            this.cbLowPwrTimeOut.Size = new System.Drawing.Size(182, 17);
            this.cbLowPwrTimeOut.TabIndex = 15;
            this.cbLowPwrTimeOut.Text = "Low power mode: enable timeout";
            this.cbLowPwrTimeOut.UseVisualStyleBackColor = true;
            this.cbLowPwrTimeOut.CheckedChanged += new System.EventHandler(this.cbLowPwrTimeOut_CheckedChanged);
            // 
            // cbPlayerSkip
            // 
            this.cbPlayerSkip.AutoSize = true;
            this.cbPlayerSkip.Location = new System.Drawing.Point(248, 105);
            this.cbPlayerSkip.Name = "cbPlayerSkip";
            this.cbPlayerSkip.Size = new System.Drawing.Size(252, 17);
            this.cbPlayerSkip.TabIndex = 14;
            this.cbPlayerSkip.Text = "Player: go straight to selected scroll bar position ";
            this.cbPlayerSkip.UseVisualStyleBackColor = true;
            this.cbPlayerSkip.CheckedChanged += new System.EventHandler(this.cbPlayerSkip_CheckedChanged);
            // 
            // rbLastLayout
            // 
            this.rbLastLayout.AutoSize = true;
            this.rbLastLayout.Location = new System.Drawing.Point(30, 182);
            this.rbLastLayout.Name = "rbLastLayout";
            this.rbLastLayout.Size = new System.Drawing.Size(149, 17);
            this.rbLastLayout.TabIndex = 13;
            this.rbLastLayout.Text = "Load last layout at start-up";
            this.rbLastLayout.UseVisualStyleBackColor = true;
            this.rbLastLayout.CheckedChanged += new System.EventHandler(this.rbLastLayout_CheckedChanged);
            // 
            // rbAutoDetectDevices
            // 
            this.rbAutoDetectDevices.AutoSize = true;
            this.rbAutoDetectDevices.Checked = true;
            this.rbAutoDetectDevices.Location = new System.Drawing.Point(30, 82);
            this.rbAutoDetectDevices.Name = "rbAutoDetectDevices";
            this.rbAutoDetectDevices.Size = new System.Drawing.Size(147, 17);
            this.rbAutoDetectDevices.TabIndex = 12;
            this.rbAutoDetectDevices.TabStop = true;
            this.rbAutoDetectDevices.Text = "Detect devices at start-up";
            this.rbAutoDetectDevices.UseVisualStyleBackColor = true;
            this.rbAutoDetectDevices.CheckedChanged += new System.EventHandler(this.rbAutoDetectDevices_CheckedChanged);
            // 
            // cbAutoBaudRate
            // 
            this.cbAutoBaudRate.AutoSize = true;
            this.cbAutoBaudRate.Location = new System.Drawing.Point(248, 82);
            this.cbAutoBaudRate.Name = "cbAutoBaudRate";
            this.cbAutoBaudRate.Size = new System.Drawing.Size(149, 17);
            this.cbAutoBaudRate.TabIndex = 11;
            this.cbAutoBaudRate.Text = "Auto baud rate  at start-up";
            this.cbAutoBaudRate.UseVisualStyleBackColor = true;
            this.cbAutoBaudRate.CheckedChanged += new System.EventHandler(this.cbAutoBaudRate_CheckedChanged);
            // 
            // BT_LOG_PATH
            // 
            this.BT_LOG_PATH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_LOG_PATH.Location = new System.Drawing.Point(482, 51);
            this.BT_LOG_PATH.Name = "BT_LOG_PATH";
            this.BT_LOG_PATH.Size = new System.Drawing.Size(22, 25);
            this.BT_LOG_PATH.TabIndex = 9;
            this.BT_LOG_PATH.Text = "...";
            this.BT_LOG_PATH.UseVisualStyleBackColor = true;
            this.BT_LOG_PATH.Click += new System.EventHandler(this.BT_LOG_PATH_Click);
            // 
            // BT_APP_PATH
            // 
            this.BT_APP_PATH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_APP_PATH.Location = new System.Drawing.Point(482, 25);
            this.BT_APP_PATH.Name = "BT_APP_PATH";
            this.BT_APP_PATH.Size = new System.Drawing.Size(22, 25);
            this.BT_APP_PATH.TabIndex = 8;
            this.BT_APP_PATH.Text = "...";
            this.BT_APP_PATH.UseVisualStyleBackColor = true;
            this.BT_APP_PATH.Click += new System.EventHandler(this.BT_APP_PATH_Click);
            // 
            // TB_LOGS_PATH
            // 
            this.TB_LOGS_PATH.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_LOGS_PATH.Location = new System.Drawing.Point(200, 54);
            this.TB_LOGS_PATH.Name = "TB_LOGS_PATH";
            this.TB_LOGS_PATH.ReadOnly = true;
            this.TB_LOGS_PATH.Size = new System.Drawing.Size(276, 20);
            this.TB_LOGS_PATH.TabIndex = 6;
            // 
            // TB_APP_PATH
            // 
            this.TB_APP_PATH.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_APP_PATH.Location = new System.Drawing.Point(200, 28);
            this.TB_APP_PATH.Name = "TB_APP_PATH";
            this.TB_APP_PATH.ReadOnly = true;
            this.TB_APP_PATH.Size = new System.Drawing.Size(276, 20);
            this.TB_APP_PATH.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(27, 57);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(167, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "NMEA/BINARY/DEBUG log path";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(27, 31);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Application log path";
            // 
            // GB_GNSS_Settings
            // 
            this.GB_GNSS_Settings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GB_GNSS_Settings.Controls.Add(this.groupBox1);
            this.GB_GNSS_Settings.Controls.Add(this.GB_Settings_NMEA);
            this.GB_GNSS_Settings.Location = new System.Drawing.Point(5, 238);
            this.GB_GNSS_Settings.Name = "GB_GNSS_Settings";
            this.GB_GNSS_Settings.Size = new System.Drawing.Size(515, 229);
            this.GB_GNSS_Settings.TabIndex = 4;
            this.GB_GNSS_Settings.TabStop = false;
            this.GB_GNSS_Settings.Text = "  GNSS Settings  ";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.TB_BIN_SYNCHRO);
            this.groupBox1.Controls.Add(this.TB_BIN_START_UP);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(12, 139);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(492, 84);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "  BINARY    ";
            // 
            // TB_BIN_SYNCHRO
            // 
            this.TB_BIN_SYNCHRO.Location = new System.Drawing.Point(189, 51);
            this.TB_BIN_SYNCHRO.Name = "TB_BIN_SYNCHRO";
            this.TB_BIN_SYNCHRO.Size = new System.Drawing.Size(195, 20);
            this.TB_BIN_SYNCHRO.TabIndex = 5;
            // 
            // TB_BIN_START_UP
            // 
            this.TB_BIN_START_UP.Location = new System.Drawing.Point(189, 23);
            this.TB_BIN_START_UP.Name = "TB_BIN_START_UP";
            this.TB_BIN_START_UP.Size = new System.Drawing.Size(195, 20);
            this.TB_BIN_START_UP.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Trigger Synchro command";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(135, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Start-up Synchro command";
            // 
            // GB_Settings_NMEA
            // 
            this.GB_Settings_NMEA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GB_Settings_NMEA.Controls.Add(this.groupBox2);
            this.GB_Settings_NMEA.Location = new System.Drawing.Point(12, 19);
            this.GB_Settings_NMEA.Name = "GB_Settings_NMEA";
            this.GB_Settings_NMEA.Size = new System.Drawing.Size(492, 114);
            this.GB_Settings_NMEA.TabIndex = 0;
            this.GB_Settings_NMEA.TabStop = false;
            this.GB_Settings_NMEA.Text = "  NMEA  ";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.TB_NMEA_TRIGGER);
            this.groupBox2.Controls.Add(this.TB_NMEA_START_UP);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(6, 19);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(458, 89);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Synchro";
            // 
            // TB_NMEA_TRIGGER
            // 
            this.TB_NMEA_TRIGGER.Location = new System.Drawing.Point(182, 45);
            this.TB_NMEA_TRIGGER.Name = "TB_NMEA_TRIGGER";
            this.TB_NMEA_TRIGGER.Size = new System.Drawing.Size(196, 20);
            this.TB_NMEA_TRIGGER.TabIndex = 7;
            // 
            // TB_NMEA_START_UP
            // 
            this.TB_NMEA_START_UP.Location = new System.Drawing.Point(183, 22);
            this.TB_NMEA_START_UP.Name = "TB_NMEA_START_UP";
            this.TB_NMEA_START_UP.Size = new System.Drawing.Size(195, 20);
            this.TB_NMEA_START_UP.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(127, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Trigger Synchro message";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Start-up Synchro message";
            // 
            // gbAction
            // 
            this.gbAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbAction.Controls.Add(this.BT_GNSS_TOPOLOGY);
            this.gbAction.Controls.Add(this.BT_DEFAULT_SETTINGS);
            this.gbAction.Controls.Add(this.BT_SAVE);
            this.gbAction.Controls.Add(this.BT_CANCEL);
            this.gbAction.Location = new System.Drawing.Point(5, 473);
            this.gbAction.Name = "gbAction";
            this.gbAction.Size = new System.Drawing.Size(515, 56);
            this.gbAction.TabIndex = 6;
            this.gbAction.TabStop = false;
            this.gbAction.Text = "Action";
            // 
            // BT_DEFAULT_SETTINGS
            // 
            this.BT_DEFAULT_SETTINGS.Location = new System.Drawing.Point(30, 19);
            this.BT_DEFAULT_SETTINGS.Name = "BT_DEFAULT_SETTINGS";
            this.BT_DEFAULT_SETTINGS.Size = new System.Drawing.Size(136, 23);
            this.BT_DEFAULT_SETTINGS.TabIndex = 2;
            this.BT_DEFAULT_SETTINGS.Text = "Default settings";
            this.BT_DEFAULT_SETTINGS.UseVisualStyleBackColor = true;
            this.BT_DEFAULT_SETTINGS.Click += new System.EventHandler(this.BT_DEFAULT_SETTINGS_Click);
            // 
            // BT_SAVE
            // 
            this.BT_SAVE.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BT_SAVE.Location = new System.Drawing.Point(344, 19);
            this.BT_SAVE.Name = "BT_SAVE";
            this.BT_SAVE.Size = new System.Drawing.Size(75, 23);
            this.BT_SAVE.TabIndex = 0;
            this.BT_SAVE.Text = "Save";
            this.BT_SAVE.UseVisualStyleBackColor = true;
            this.BT_SAVE.Click += new System.EventHandler(this.BT_SAVE_Click);
            // 
            // BT_CANCEL
            // 
            this.BT_CANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BT_CANCEL.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BT_CANCEL.Location = new System.Drawing.Point(425, 19);
            this.BT_CANCEL.Name = "BT_CANCEL";
            this.BT_CANCEL.Size = new System.Drawing.Size(75, 23);
            this.BT_CANCEL.TabIndex = 1;
            this.BT_CANCEL.Text = "Cancel";
            this.BT_CANCEL.UseVisualStyleBackColor = true;
            this.BT_CANCEL.Click += new System.EventHandler(this.BT_CANCEL_Click);
            // 
            // BT_GNSS_TOPOLOGY
            // 
            this.BT_GNSS_TOPOLOGY.Location = new System.Drawing.Point(172, 19);
            this.BT_GNSS_TOPOLOGY.Name = "BT_GNSS_TOPOLOGY";
            this.BT_GNSS_TOPOLOGY.Size = new System.Drawing.Size(132, 23);
            this.BT_GNSS_TOPOLOGY.TabIndex = 3;
            this.BT_GNSS_TOPOLOGY.Text = "Edit GNSS topology";
            this.BT_GNSS_TOPOLOGY.UseVisualStyleBackColor = true;
            this.BT_GNSS_TOPOLOGY.Click += new System.EventHandler(this.BT_GNSS_TOPOLOGY_Click);
            // 
            // FormPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 541);
            this.Controls.Add(this.gbAction);
            this.Controls.Add(this.GB_GNSS_Settings);
            this.Controls.Add(this.GB_PREFERENCES);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPreferences";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.onLoadForm);
            this.GB_PREFERENCES.ResumeLayout(false);
            this.GB_PREFERENCES.PerformLayout();
            this.gbBaudRateInit.ResumeLayout(false);
            this.gbBaudRateInit.PerformLayout();
            this.GB_GNSS_Settings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.GB_Settings_NMEA.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbAction.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
