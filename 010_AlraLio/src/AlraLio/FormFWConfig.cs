/*
 * Lets the user pick a firmware data model file and a device, then runs a SettingsOverview worker
 * that reads the configuration and, on success, writes the reports. The constructor asks for the
 * data model before the form is shown. btRead_Click creates the worker with a fresh
 * CancellationTokenSource and subscribes four handlers; SO_OnFinish unsubscribes them and clears
 * _SO. A non-null _SO marks a reading in progress and keeps Read disabled. Each handler routes its
 * control updates through BeginInvoke whenever InvokeRequired is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlraLio.Utils;
using Tools.MessageBoxes;

namespace AlraLio
{
    /// <summary>
    /// FW configuration panel: reads the configuration of a connected receiver (current, default
    /// and NVM settings) against a firmware data model chosen when the panel opens, and writes
    /// the settings reports (SettingsOverview.PrintOutConfigurations).
    /// CancelAction is true when the user gave no data model; the caller then drops the panel.
    /// </summary>
    public class FormFWConfig : Form
    {
        private TSession _objSession;
        private string _DataModelFile;
        /// <summary>
        /// Non-null only between btRead_Click and SO_OnFinish; UpdateDeviceList reads it to decide
        /// whether Read may be enabled.
        /// </summary>
        private SettingsOverview _SO;
        /// <summary>
        /// Replaced on each Read and shared with the worker; btCancel_Click signals it.
        /// </summary>
        private CancellationTokenSource _cts;

        public bool CancelAction { get; private set; }

        public FormFWConfig(TSession objSessionIn)
        {
            InitializeComponent();
            _objSession = objSessionIn;

            // The dialog opens modally from the constructor, and the wizard folder is used as its
            // start only when that folder exists.
            OpenFileDialog ofd = new OpenFileDialog();
            if (Directory.Exists(Tools.AppSettings.GetWizardFolder))
            {
                ofd.InitialDirectory = Tools.AppSettings.GetWizardFolder;
            }
            ofd.Title = "Select the firmware data model";
            ofd.Filter = "Data models (DataModel*.xml)|DataModel*.xml|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                // The device list stays empty, so Read stays disabled as set in the designer.
                CancelAction = true;
                return;
            }
            _DataModelFile = ofd.FileName;
            tbDataModel.Text = _DataModelFile;
            UpdateDeviceList(_objSession.getListDeviceWithControlPortNotVirtual());
        }

        /// <summary>
        /// Devices offered for reading; the selection is kept when the device is still there.
        /// </summary>
        public void UpdateDeviceList(List<string> LDevice)
        {
            MethodInvoker upd = delegate
            {
                // Example: with DevB selected, a new list [DevA, DevB] keeps DevB, while [DevA,
                // DevC] falls back to index 0; an empty list leaves nothing selected.
                object selected = cbDevice.SelectedItem;
                cbDevice.Items.Clear();
                foreach (string device in LDevice)
                {
                    cbDevice.Items.Add(device);
                }
                if (selected != null && cbDevice.Items.Contains(selected))
                {
                    cbDevice.SelectedItem = selected;
                }
                else if (cbDevice.Items.Count > 0)
                {
                    cbDevice.SelectedIndex = 0;
                }
                // Read stays disabled while a reading is running, even when devices are present.
                btRead.Enabled = (cbDevice.Items.Count > 0) && (_SO == null);
            };
            if (InvokeRequired)
                BeginInvoke(upd);
            else
                upd();
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            if (cbDevice.SelectedItem == null)
            {
                return;
            }
            _cts = new CancellationTokenSource();
            // The same token source is passed both to the constructor and to Start.
            _SO = new SettingsOverview(cbDevice.SelectedItem.ToString(), _DataModelFile, _cts);
            _SO.OnUpdate += SO_OnUpdate;
            _SO.OnProgress += SO_OnProgress;
            _SO.OnError += SO_OnError;
            _SO.OnFinish += SO_OnFinish;
            btRead.Enabled = false;
            btCancel.Enabled = true;
            pbProgress.Value = 0;
            _SO.Start(_cts);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            if (_cts != null)
            {
                // This only signals the token; the buttons and _SO are reset by SO_OnFinish, not
                // here.
                _cts.Cancel();
            }
        }

        private void SO_OnUpdate(Tools.Scheduler.AbstractBackGroundWorker task, string text)
        {
            UpdateStatus(text);
        }

        private void SO_OnProgress(Tools.Scheduler.AbstractBackGroundWorker task, int step, int progress)
        {
            MethodInvoker upd = delegate
            {
                // The value is clamped because setting Value outside Minimum..Maximum throws; with
                // the default range 0..100, 120 shows as 100 and -5 as 0.
                pbProgress.Value = Math.Max(pbProgress.Minimum, Math.Min(pbProgress.Maximum, progress));
            };
            if (InvokeRequired)
                BeginInvoke(upd);
            else
                upd();
        }

        private void SO_OnError(Tools.Scheduler.AbstractBackGroundWorker task, string errorstring, Exception ex)
        {
            UpdateStatus(errorstring);
        }

        /// <summary>
        /// Writes the reports when the reading succeeded, then makes the panel ready for a new reading.
        /// </summary>
        private void SO_OnFinish(Tools.Scheduler.AbstractBackGroundWorker task, Tools.EResult.OKOC success)
        {
            MethodInvoker fin = delegate
            {
                // The local copy keeps the finished worker for the report call after the field has
                // been cleared.
                SettingsOverview so = _SO;
                so.OnUpdate -= SO_OnUpdate;
                so.OnProgress -= SO_OnProgress;
                so.OnError -= SO_OnError;
                so.OnFinish -= SO_OnFinish;
                // With _SO null, later UpdateDeviceList calls may enable Read again.
                _SO = null;
                btCancel.Enabled = false;
                btRead.Enabled = cbDevice.Items.Count > 0;
                if (success == Tools.EResult.OKOC.OK)
                {
                    UpdateStatus("Configuration read, writing the reports");
                    // The reports are written on the UI thread inside this delegate, so the form
                    // does not respond until they are done.
                    so.PrintOutConfigurations();
                    UpdateStatus("Done");
                }
                else
                {
                    UpdateStatus("Cannot read the configuration of the target");
                    // Any result other than OK shows this message both in the label and in an
                    // error box.
                    ToolMessageBoxes.Error("Cannot read the configuration of the target");
                }
            };
            if (InvokeRequired)
                BeginInvoke(fin);
            else
                fin();
        }

        private void UpdateStatus(string text)
        {
            MethodInvoker upd = delegate
            {
                lblStatus.Text = text;
            };
            // Any exception raised while passing the update to the UI thread, such as BeginInvoke
            // on a form whose handle is gone, is ignored, so a late status message is simply
            // dropped.
            try
            {
                if (InvokeRequired)
                    BeginInvoke(upd);
                else
                    upd();
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbDataModel = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbDevice = new System.Windows.Forms.ComboBox();
            this.btRead = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbDataModel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 48);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data model";
            // 
            // tbDataModel
            // 
            this.tbDataModel.Location = new System.Drawing.Point(8, 19);
            this.tbDataModel.Name = "tbDataModel";
            this.tbDataModel.ReadOnly = true;
            this.tbDataModel.Size = new System.Drawing.Size(444, 20);
            this.tbDataModel.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbDevice);
            this.groupBox2.Location = new System.Drawing.Point(12, 66);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 48);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Device";
            // 
            // cbDevice
            // 
            this.cbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDevice.Location = new System.Drawing.Point(8, 19);
            this.cbDevice.Name = "cbDevice";
            this.cbDevice.Size = new System.Drawing.Size(444, 21);
            this.cbDevice.TabIndex = 0;
            // 
            // btRead
            // 
            this.btRead.Enabled = false;
            this.btRead.Location = new System.Drawing.Point(291, 122);
            this.btRead.Name = "btRead";
            this.btRead.Size = new System.Drawing.Size(87, 28);
            this.btRead.TabIndex = 2;
            this.btRead.Text = "Read settings";
            this.btRead.Click += new System.EventHandler(this.btRead_Click);
            // 
            // btCancel
            // 
            this.btCancel.Enabled = false;
            this.btCancel.Location = new System.Drawing.Point(385, 122);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(87, 28);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 156);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(460, 18);
            this.pbProgress.TabIndex = 4;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 180);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(460, 20);
            this.lblStatus.TabIndex = 5;
            // 
            // FormFWConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 209);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btRead);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblStatus);
            this.Name = "FormFWConfig";
            this.ShowIcon = false;
            this.Text = "FW configuration";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbDataModel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbDevice;
        private System.Windows.Forms.Button btRead;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblStatus;
    }
}
