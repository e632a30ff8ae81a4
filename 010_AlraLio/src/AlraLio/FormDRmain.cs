using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Dead-reckoning main panel. Its charts are the DR job's part.
    /// </summary>
    public class FormDRmain : Form, ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        private List<string> _Devices = new List<string>();

        public string SelectedSerieChart1 { get; set; }
        public string SelectedSerieChart2 { get; set; }

        public FormDRmain()
        {
            InitializeComponent();
            SelectedSerieChart1 = "";
            SelectedSerieChart2 = "";
        }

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
            return new TFormDRmainSer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            TFormDRmainSer ser = (TFormDRmainSer)input;
            SelectedSerieChart1 = ser.SelectedSerieChart1;
            SelectedSerieChart2 = ser.SelectedSerieChart2;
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
            // FormDRmain
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "FormDRmain";
            this.Text = "DR main panel";
            this.ResumeLayout(false);
        }
    }
}
