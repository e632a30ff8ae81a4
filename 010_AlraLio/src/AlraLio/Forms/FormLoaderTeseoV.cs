using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Flasher;

namespace AlraLio.Forms
{
    /// <summary>
    /// X-Loader window of the Teseo V receivers: loads a firmware with the native flasher library.
    /// The loading itself is the flashing job's part; the window holds the choices it is opened with.
    /// </summary>
    public class FormLoaderTeseoV : Form
    {
        public delegate void RefreshSession();

        /// <summary>
        /// Raised when the loader takes or gives back a serial port
        /// </summary>
        public event RefreshSession NewPortState = delegate { };

        private System.ComponentModel.IContainer components = null;
        private FlashBridge.TARGET _target;
        private List<string> _baudRates;
        private bool _eraseOnly;
        private string _binary;
        private Label LBL_PORT;
        private ComboBox CB_PORT;
        private Label LBL_BAUDRATE;
        private ComboBox CB_BAUDRATE;

        public FormLoaderTeseoV(FlashBridge.TARGET target, List<string> ports, List<string> baudRates, bool eraseOnly, string binary)
        {
            InitializeComponent();
            _target = target;
            _baudRates = baudRates;
            _eraseOnly = eraseOnly;
            _binary = binary;

            CB_PORT.Items.AddRange(ports.ToArray());
            CB_BAUDRATE.Items.AddRange(baudRates.ToArray());
            if (CB_PORT.Items.Count > 0)
                CB_PORT.SelectedIndex = 0;
            if (CB_BAUDRATE.Items.Count > 0)
                CB_BAUDRATE.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists the serial ports of the system again
        /// </summary>
        public void RefreshPorts()
        {
            CB_PORT.Items.Clear();
            CB_PORT.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            if (CB_PORT.Items.Count > 0)
                CB_PORT.SelectedIndex = 0;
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
            this.LBL_PORT = new System.Windows.Forms.Label();
            this.CB_PORT = new System.Windows.Forms.ComboBox();
            this.LBL_BAUDRATE = new System.Windows.Forms.Label();
            this.CB_BAUDRATE = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // LBL_PORT
            // 
            this.LBL_PORT.Location = new System.Drawing.Point(12, 15);
            this.LBL_PORT.Name = "LBL_PORT";
            this.LBL_PORT.Size = new System.Drawing.Size(80, 20);
            this.LBL_PORT.Text = "Port:";
            // 
            // CB_PORT
            // 
            this.CB_PORT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_PORT.Location = new System.Drawing.Point(100, 12);
            this.CB_PORT.Name = "CB_PORT";
            this.CB_PORT.Size = new System.Drawing.Size(150, 21);
            this.CB_PORT.TabIndex = 0;
            // 
            // LBL_BAUDRATE
            // 
            this.LBL_BAUDRATE.Location = new System.Drawing.Point(12, 45);
            this.LBL_BAUDRATE.Name = "LBL_BAUDRATE";
            this.LBL_BAUDRATE.Size = new System.Drawing.Size(80, 20);
            this.LBL_BAUDRATE.Text = "Baud rate:";
            // 
            // CB_BAUDRATE
            // 
            this.CB_BAUDRATE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_BAUDRATE.Location = new System.Drawing.Point(100, 42);
            this.CB_BAUDRATE.Name = "CB_BAUDRATE";
            this.CB_BAUDRATE.Size = new System.Drawing.Size(150, 21);
            this.CB_BAUDRATE.TabIndex = 1;
            // 
            // FormLoaderTeseoV
            // 
            this.ClientSize = new System.Drawing.Size(270, 80);
            this.Controls.Add(this.LBL_PORT);
            this.Controls.Add(this.CB_PORT);
            this.Controls.Add(this.LBL_BAUDRATE);
            this.Controls.Add(this.CB_BAUDRATE);
            this.Name = "FormLoaderTeseoV";
            this.Text = "Teseo V X-Loader";
            this.ResumeLayout(false);
        }
    }
}
