using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Controls;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Debug-port monitor of a device (filterable log). The live feed is the live-views job's part.
    /// </summary>
    public class FormDebugMonitor : FormTeseoSuiteFactor, AlraLio.Serialization.ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        private string DeviceName;
        private FiltrableTextBox logViewBox;

        public FormDebugMonitor(string devicename)
        {
            InitializeComponent();
            DeviceName = devicename;
            logViewBox = new FiltrableTextBox();
            logViewBox.Dock = DockStyle.Fill;
            this.Controls.Add(logViewBox);
            this.Text = String.Format("Debug monitoring {0}", DeviceName);
        }


        public FiltrableTextBoxSer SerializelogViewBox()
        {
            return logViewBox.Serialize();
        }

        public object Serialize()
        {
            return new FormDebugMonitorSer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            FormDebugMonitorSer ser = (FormDebugMonitorSer)input;
            if (ser.FilteringSer != null)
                logViewBox.Deserialize(ser.FilteringSer);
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
            // FormDebugMonitor
            // 
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Name = "FormDebugMonitor";
            this.Text = "Debug monitoring";
            this.ResumeLayout(false);
        }
    }
}
