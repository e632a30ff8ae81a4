using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Firmware configuration panel of the devices. Its content is the firmware-configuration job's part.
    /// </summary>
    public class FormFWConfig : Form
    {
        private System.ComponentModel.IContainer components = null;

        private TSession _Session;
        private List<string> _Devices = new List<string>();

        /// <summary> True when the user cancelled the opening of the panel </summary>
        public bool CancelAction { get; set; }

        public FormFWConfig(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
            CancelAction = false;
        }

        public void UpdateDeviceList(List<string> LDevice)
        {
            _Devices = new List<string>(LDevice);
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
            // FormFWConfig
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "FormFWConfig";
            this.Text = "FW Configuration";
            this.ResumeLayout(false);
        }
    }
}
