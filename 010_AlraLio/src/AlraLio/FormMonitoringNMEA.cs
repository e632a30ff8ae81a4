using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// NMEA monitor of a device. The live view of the messages is the live-views job's part.
    /// </summary>
    public class FormMonitoringNMEA : FormTeseoSuiteFactor, AlraLio.Serialization.ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        private string DeviceName;

        /// <summary> NMEA message type shown (all when empty) </summary>
        public string StrCbTypeNmeaMes { get; set; }

        /// <summary> Filter of the lines shown </summary>
        public string PatternString { get; set; }

        public FormMonitoringNMEA(string devicename)
        {
            InitializeComponent();
            DeviceName = devicename;
            StrCbTypeNmeaMes = "";
            PatternString = "";
            this.Text = String.Format("NMEA monitoring {0}", DeviceName);
        }


        public object Serialize()
        {
            return new TFormMonitoringNMEASer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            TFormMonitoringNMEASer ser = (TFormMonitoringNMEASer)input;
            StrCbTypeNmeaMes = ser.strcbTypeNmeaMes;
            PatternString = ser.filteringText;
            WinFormComponentUtils.DeserializeLayout(this, ser);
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
            // FormMonitoringNMEA
            // 
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Name = "FormMonitoringNMEA";
            this.Text = "NMEA monitoring";
            this.ResumeLayout(false);
        }
    }
}
