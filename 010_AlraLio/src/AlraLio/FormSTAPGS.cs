using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Assisted GNSS panel (predictive and real-time). Its panels are the assisted-GNSS job's part.
    /// </summary>
    public class FormSTAPGS : Form, ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> Answer of the receiver to an ephemeris upload </summary>
        public enum EnumACKNACK
        {
            E_CYRIVEL_ACK = 0,
            E_CYRIVEL_NACK
        }

        private TSession _Session;
        private List<string> _Devices = new List<string>();
        private AutoResetEvent _EventWaitHandle = new AutoResetEvent(false);

        public FormSTAPGS(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
        }

        /// <summary> Set by the data supervisor when the receiver answers </summary>
        public EventWaitHandle GetEventWaitHandle
        {
            get { return _EventWaitHandle; }
        }

        public int SetCYRIVELProcessingStatus { set; private get; }

        public EnumACKNACK SetUpldRealEphmResp { set; private get; }

        public int SetUpldRealEphmSatId { set { GetLastUpldRealEphmSatId = value; } }

        public int GetLastUpldRealEphmSatId { get; private set; }

        public void UpdateDeviceList(List<string> LDevice)
        {
            _Devices = new List<string>(LDevice);
        }

        public void ShowPanel()
        {
            this.Show();
        }

        public void HidePanel()
        {
            this.Hide();
        }

        public object Serialize()
        {
            return new FormCYRIVELSer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            WinFormComponentUtils.DeserializeLayout(this, (TLayoutFormSer)input);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormSTAPGS
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "FormSTAPGS";
            this.Text = "CYRIVEL";
            this.ResumeLayout(false);
        }
    }
}
