/*
 * Shows the NMEA sentences of one device as text. A StreamFilter built for the device raises a
 * message event for each sentence it passes, and the handler appends that sentence to the view
 * box, which applies the pattern on its side. The type box starts with ALL and the types the
 * filter already knows, and it grows as the filter reports new ones. Each selection change calls
 * UpdateFilter with either all known types or only the chosen one. ShowPanel and HidePanel start
 * and stop the filter in step with visibility, and FilterRunning records the state so that Run and
 * Stop are not repeated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools;
using GNSSStationCore;

using AlraLio.Controls;
using AlraLio.Serialization;

namespace AlraLio
{
    /// <summary>
    /// Text view of the NMEA sentences of one device, fed by a StreamFilter. The type box keeps one
    /// NMEA message type (or all of them) and the pattern keeps the sentences holding that text.
    /// </summary>
    public partial class FormMonitoringNMEA : FormTeseoSuiteFactor, AlraLio.Serialization.ISerializable
    {
        /// <summary>
        /// First entry of the type box: every message type.
        /// </summary>
        public const string ALL_TYPES = "ALL";

        private string DeviceName = null;
        private ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.FAVORY, Vortex.Collect);
        /// <summary>
        /// Built once in the constructor; the keys of its NMEAFilter are the list of known types
        /// that ALL stands for.
        /// </summary>
        private StreamFilter Filter = null;
        /// <summary>
        /// True between a Filter.Run and the matching Filter.Stop; ShowPanel, HidePanel and Dispose
        /// all check it.
        /// </summary>
        private bool FilterRunning = false;

        public FormMonitoringNMEA(string devicename)
        {
            DeviceName = devicename;
            InitializeComponent();

            this.Text = String.Format("NMEA monitoring {0}", DeviceName);

            // Built but not started here, so nothing arrives until ShowPanel runs it.
            Filter = new StreamFilter(devicename, AppSettingsGUI.AppTConfiguration);
            Filter.NMEA_Msg += Filter_NMEA_Msg;
            Filter.NewNMEACommands += Filter_NewNMEACommands;

            // ALL goes first so that index 0 means every type; setting SelectedIndex raises
            // SelectedIndexChanged, which applies the type filter at once.
            cbTypeNmeaMes.Items.Add(ALL_TYPES);
            cbTypeNmeaMes.Items.AddRange(Filter.NMEAFilter.Keys.ToArray());
            cbTypeNmeaMes.SelectedIndex = 0;

            // Subscribes to the device's status events; Dispose undoes this with
            // UnRegisterStationEvent.
            RegisterStationEvent(devicename);
        }

        #region Properties
        /// <summary>
        /// Text a sentence must hold to be shown; empty shows every sentence.
        /// </summary>
        public string PatternString
        {
            get { return nmeaViewBox.FilteringText; }
            set
            {
                nmeaViewBox.FilteringText = value;
                // An empty pattern turns filtering off. Deserialize passes "" for a missing
                // pattern so that it ends up off.
                nmeaViewBox.FilteringEnabled = (value != "");
            }
        }

        /// <summary>
        /// Message type shown (ALL for every type).
        /// </summary>
        public string StrCbTypeNmeaMes
        {
            get { return cbTypeNmeaMes.Text; }
            set
            {
                // A DropDownList box only selects values present in Items, so an unknown type,
                // such as one restored from settings before the filter has met it, is added first.
                if (!cbTypeNmeaMes.Items.Contains(value))
                    cbTypeNmeaMes.Items.Add(value);
                cbTypeNmeaMes.SelectedItem = value;
            }
        }

        /// <summary>
        /// The text kept by the view.
        /// </summary>
        public string NmeaText
        {
            get { return nmeaViewBox.Text; }
        }
        #endregion

        #region Event handlers
        public override void StatusEventHandler(Object sender, GNSSStationStatusEvent evt)
        {
            Action dlg = delegate ()
            {
                // Only OFF changes the title; any other connection state restores the plain title.
                if (evt.connection == GNSSStationStatusEvent.CONNECTED.OFF)
                    this.Text = String.Format("NMEA monitoring {0} Disconnected", DeviceName);
                else
                    this.Text = String.Format("NMEA monitoring {0}", DeviceName);
            };
            // Off the UI thread, BeginInvoke queues the title change without blocking the caller.
            if (InvokeRequired)
                this.BeginInvoke(dlg);
            else
                dlg();
            // The base handler runs at once on the calling thread, possibly before the queued
            // title change.
            base.StatusEventHandler(sender, evt);
        }

        private void Filter_NMEA_Msg(object sender, NMEAMsgEventArgs e)
        {
            // Events without a message object add nothing.
            if (e.objMessageIn != null)
                nmeaViewBox.AppendText(e.objMessageIn.Message + Environment.NewLine);
        }

        /// <summary>
        /// A type met for the first time joins the type box; the filter shows it only when every
        /// type is chosen.
        /// </summary>
        private void Filter_NewNMEACommands(string NewMessage)
        {
            Action dlg = delegate ()
            {
                // A type reported twice is added only once, but the filter is reapplied each time,
                // so with ALL chosen the list passed to UpdateFilter is rebuilt from the current
                // keys.
                if (!cbTypeNmeaMes.Items.Contains(NewMessage))
                    cbTypeNmeaMes.Items.Add(NewMessage);
                ApplyTypeFilter();
            };
            try
            {
                // Without a window handle BeginInvoke cannot be used, so the work runs on the
                // calling thread; any exception is logged and not passed back to the filter.
                if (IsHandleCreated && InvokeRequired)
                    this.BeginInvoke(dlg);
                else
                    dlg();
            }
            catch (Exception exc)
            {
                log.SetError(exc);
            }
        }

        private void cbTypeNmeaMes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyTypeFilter();
        }

        private void ApplyTypeFilter()
        {
            // Empty text counts as ALL. For example, choosing GGA passes the one-item list
            // {"GGA"}, while ALL passes every key the filter knows at that moment.
            if (cbTypeNmeaMes.Text == ALL_TYPES || cbTypeNmeaMes.Text == "")
                Filter.UpdateFilter(Filter.NMEAFilter.Keys.ToList());
            else
                Filter.UpdateFilter(new List<string>() { cbTypeNmeaMes.Text });
        }

        private void FormMonitoringNMEA_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The window belongs to the device: closing it by hand only hides it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                // HidePanel also stops the filter, which a plain Hide would not do.
                HidePanel();
            }
        }
        #endregion

        /// <summary>
        /// Starts the stream filter before showing.
        /// </summary>
        public override void ShowPanel()
        {
            // Run is called only when the filter is not running, so showing the window again does
            // not start it twice.
            if (!FilterRunning)
            {
                Filter.Run();
                FilterRunning = true;
            }
            base.Show();
        }

        /// <summary>
        /// Stops the stream filter, so nothing is kept while the window is hidden.
        /// </summary>
        public override void HidePanel()
        {
            if (FilterRunning)
            {
                Filter.Stop();
                FilterRunning = false;
            }
            this.Hide();
        }

        #region ISerializable Members
        /// <summary>
        /// The input must be a TFormMonitoringNMEASer.
        /// </summary>
        public void Deserialize(object input)
        {
            // An input of another type throws InvalidCastException, and a null input also ends in
            // an exception.
            TFormMonitoringNMEASer objCast = (TFormMonitoringNMEASer)input;
            // An empty saved type keeps the current selection, which is ALL right after
            // construction.
            if (!string.IsNullOrEmpty(objCast.strcbTypeNmeaMes))
                StrCbTypeNmeaMes = objCast.strcbTypeNmeaMes;
            PatternString = objCast.filteringText ?? "";
            AlraLio.Utils.WinFormComponentUtils.DeserializeLayout(this, objCast.Layout);
            // Visibility comes last, after layout, and goes through ShowPanel so that the filter
            // starts too.
            if (objCast.visible)
                ShowPanel();
        }

        public object Serialize()
        {
            return new TFormMonitoringNMEASer(this);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The filter is stopped only if it runs, and the station subscription is removed
                // before the base form is disposed.
                if (FilterRunning)
                    Filter.Stop();
                FilterRunning = false;
                UnRegisterStationEvent(DeviceName);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private ComboBox cbTypeNmeaMes;
        private Label lbTypeNmeaMes;
        private Panel panelTop;
        private FiltrableTextBox nmeaViewBox;

        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.lbTypeNmeaMes = new System.Windows.Forms.Label();
            this.cbTypeNmeaMes = new System.Windows.Forms.ComboBox();
            this.nmeaViewBox = new AlraLio.Controls.FiltrableTextBox();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.cbTypeNmeaMes);
            this.panelTop.Controls.Add(this.lbTypeNmeaMes);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(700, 28);
            // 
            // lbTypeNmeaMes
            // 
            this.lbTypeNmeaMes.Location = new System.Drawing.Point(4, 7);
            this.lbTypeNmeaMes.Name = "lbTypeNmeaMes";
            this.lbTypeNmeaMes.Size = new System.Drawing.Size(90, 16);
            this.lbTypeNmeaMes.Text = "Message type:";
            // 
            // cbTypeNmeaMes
            // 
            this.cbTypeNmeaMes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTypeNmeaMes.Location = new System.Drawing.Point(98, 4);
            this.cbTypeNmeaMes.Name = "cbTypeNmeaMes";
            this.cbTypeNmeaMes.Size = new System.Drawing.Size(160, 21);
            this.cbTypeNmeaMes.Sorted = false;
            this.cbTypeNmeaMes.SelectedIndexChanged += new System.EventHandler(this.cbTypeNmeaMes_SelectedIndexChanged);
            // 
            // nmeaViewBox
            // 
            this.nmeaViewBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nmeaViewBox.Name = "nmeaViewBox";
            this.nmeaViewBox.TabIndex = 1;
            // 
            // FormMonitoringNMEA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 400);
            this.Controls.Add(this.nmeaViewBox);
            this.Controls.Add(this.panelTop);
            this.Name = "FormMonitoringNMEA";
            this.Text = "FormMonitoringNMEA";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMonitoringNMEA_FormClosing);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
