using System;
using System.Windows.Forms;
using Tools;
using GNSSStationCore;

using AlraLio.Controls;
using AlraLio.Serialization;

namespace AlraLio
{
    /// <summary>
    /// Text view of the debug port of one device. The debug data of the station is read on each
    /// DEBUG data event and queued into a FiltrableTextBox.
    /// </summary>
    public partial class FormDebugMonitor : FormTeseoSuiteFactor, AlraLio.Serialization.ISerializable
    {
        private string DeviceName = null;
        private ErrorIO log = new ErrorIO(11, 57, Vortex.Collect);

        /// <summary>
        /// The data event stays registered while the form exists (not only while it is shown), so
        /// the debug text of the station never piles up unread.
        /// </summary>
        public FormDebugMonitor(string devicename)
        {
            DeviceName = devicename;
            InitializeComponent();

            this.Text = String.Format("Debug monitoring {0}", DeviceName);

            RegisterStationEvent(devicename);
            RegisterDataEvent(devicename);
        }

        /// <summary>
        /// The title shows "Disconnected" only for the DISCONNECTED state.
        /// </summary>
        public override void StatusEventHandler(Object sender, GNSSStationStatusEvent evt)
        {
            Action dlg = delegate ()
            {
                if (evt.connection == GNSSStationStatusEvent.CONNECTED.OFF)
                    this.Text = String.Format("Debug monitoring {0} Disconnected", DeviceName);
                else
                    this.Text = String.Format("Debug monitoring {0}", DeviceName);
            };
            if (InvokeRequired)
                this.BeginInvoke(dlg);
            else
                dlg();
            base.StatusEventHandler(sender, evt);
        }

        public override void DataEventHandler(Object sender, GNSSStationDataEvent evt)
        {
            try
            {
                if ((evt.DeviceName == DeviceName) && (evt.EventList != null) && evt.EventList.Contains(GNSSStationDataEvent.DataEventType.DEBUG))
                {
                    IGNSSStationRover rover = GSM.IRover(DeviceName);
                    if (rover != null)
                        logViewBox.AppendText(rover.GetMetaData().GetDebug().ReadDebugStack());
                }
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
        }

        /// <summary>
        /// The text kept by the view.
        /// </summary>
        public string DebugText
        {
            get { return logViewBox.Text; }
        }

        #region Serialization
        /// <summary>
        /// The filter settings of the text view, saved with the window layout.
        /// </summary>
        public FiltrableTextBoxSer SerializelogViewBox()
        {
            return new FiltrableTextBoxSer(logViewBox);
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// The input must be a FormDebugMonitorSer.
        /// </summary>
        public void Deserialize(object input)
        {
            FormDebugMonitorSer objCast = (FormDebugMonitorSer)input;
            logViewBox.Deserialize(objCast.FilteringSer);
            AlraLio.Utils.WinFormComponentUtils.DeserializeLayout(this, objCast.Layout);
        }

        public object Serialize()
        {
            return new FormDebugMonitorSer(this);
        }
        #endregion

        private void FormDebugMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user only hides the window: it belongs to the device until the
            // device leaves the session.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                HidePanel();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnRegisterDataEvent(DeviceName);
                UnRegisterStationEvent(DeviceName);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private FiltrableTextBox logViewBox;

        private void InitializeComponent()
        {
            this.logViewBox = new AlraLio.Controls.FiltrableTextBox();
            this.SuspendLayout();
            // 
            // logViewBox
            // 
            this.logViewBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logViewBox.Name = "logViewBox";
            this.logViewBox.TabIndex = 0;
            // 
            // FormDebugMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 400);
            this.Controls.Add(this.logViewBox);
            this.Name = "FormDebugMonitor";
            this.Text = "FormDebugMonitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDebugMonitor_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
