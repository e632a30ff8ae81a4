using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Signal levels (C/N0 bars) of the devices of the session, one TGraphSignalView each. The live feed is the live-views job's part.
    /// </summary>
    public class FormMultipleSignalLevel : FormTeseoSuiteDesign, ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        private TSession _Session;
        private Dictionary<string, TGraphSignalView> _DDeviceSelected = new Dictionary<string, TGraphSignalView>();
        private TableLayoutPanel TLP_MULTIPLE_SIGNAL;

        public FormMultipleSignalLevel(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
            CreateTable();
            foreach (string device in Session.getListDeviceWithControlPort())
                _DDeviceSelected.Add(device, new TGraphSignalView(device));
            LocateGraph();
        }

        public FormMultipleSignalLevel(TSession Session, string Device)
        {
            InitializeComponent();
            _Session = Session;
            CreateTable();
            _DDeviceSelected.Add(Device, new TGraphSignalView(Device));
            LocateGraph();
        }

        private void CreateTable()
        {
            TLP_MULTIPLE_SIGNAL = new TableLayoutPanel();
            TLP_MULTIPLE_SIGNAL.Dock = DockStyle.Fill;
            TLP_MULTIPLE_SIGNAL.ColumnCount = 1;
            this.Controls.Add(TLP_MULTIPLE_SIGNAL);
        }

        /// <summary>
        /// One row per device shown
        /// </summary>
        private void LocateGraph()
        {
            TLP_MULTIPLE_SIGNAL.SuspendLayout();
            TLP_MULTIPLE_SIGNAL.Controls.Clear();
            TLP_MULTIPLE_SIGNAL.RowStyles.Clear();
            TLP_MULTIPLE_SIGNAL.RowCount = Math.Max(1, _DDeviceSelected.Count);
            int row = 0;
            foreach (KeyValuePair<string, TGraphSignalView> pair in _DDeviceSelected)
            {
                TLP_MULTIPLE_SIGNAL.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / _DDeviceSelected.Count));
                pair.Value.Dock = DockStyle.Fill;
                TLP_MULTIPLE_SIGNAL.Controls.Add(pair.Value, 0, row++);
            }
            TLP_MULTIPLE_SIGNAL.ResumeLayout(true);
        }

        /// <summary>
        /// Shows the device if it is not shown, removes it otherwise
        /// </summary>
        public void AddRemoveDeviceInView(string Device)
        {
            if (_DDeviceSelected.ContainsKey(Device))
                _DDeviceSelected.Remove(Device);
            else
                _DDeviceSelected.Add(Device, new TGraphSignalView(Device));
            LocateGraph();
        }

        public void UpdateDeviceList(List<string> LDevice)
        {
            _DDeviceSelected.Clear();
            foreach (string device in LDevice)
                _DDeviceSelected.Add(device, new TGraphSignalView(device));
            // An empty device list hides the window instead of laying out an empty grid.
            if (LDevice.Count == 0)
                this.Visible = false;
            else
                LocateGraph();
        }

        public object Serialize()
        {
            return new TLayoutFormSer(this);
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
            // FormMultipleSignalLevel
            // 
            this.ClientSize = new System.Drawing.Size(600, 300);
            this.Name = "FormMultipleSignalLevel";
            this.Text = "Signal level";
            this.ResumeLayout(false);
        }
    }
}
