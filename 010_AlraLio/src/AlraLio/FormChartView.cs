using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Charts of the session data. The charts themselves are the live-views job's part.
    /// </summary>
    public class FormChartView : Form, ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        private TSession _Session;
        private List<string> _Devices = new List<string>();

        public string SelectedSerie { get; set; }
        public string SelectedChartType { get; set; }
        public bool IsAxisPanelHidden { get; set; }
        public bool IsChartLegendHidden { get; set; }

        public FormChartView(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
            SelectedSerie = "";
            SelectedChartType = "";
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
            return new TFormChartViewSer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            TFormChartViewSer ser = (TFormChartViewSer)input;
            SelectedSerie = ser.SelectedSerie;
            SelectedChartType = ser.SelectedChartType;
            IsAxisPanelHidden = ser.AxisPanelHidden;
            IsChartLegendHidden = ser.ChartLegendHidden;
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
            // FormChartView
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "FormChartView";
            this.Text = "Chart view";
            this.ResumeLayout(false);
        }
    }
}
