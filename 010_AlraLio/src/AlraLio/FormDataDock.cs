using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Status panel of a device, docked in the main window (FLPMain).
    /// </summary>
    public class FormDataDock : Form
    {
        private System.ComponentModel.IContainer components = null;

        private string _Device;

        public FormDataDock(string Device)
        {
            InitializeComponent();
            _Device = Device;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Text = Device;
        }


        public string DeviceName
        {
            get { return _Device; }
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
            // FormDataDock
            // 
            this.ClientSize = new System.Drawing.Size(300, 60);
            this.Name = "FormDataDock";
            this.Text = "Data";
            this.ResumeLayout(false);
        }
    }
}
