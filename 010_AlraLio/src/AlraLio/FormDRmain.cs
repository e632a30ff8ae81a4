/*
 * Shows the dead-reckoning state of a list of devices in a table, plus two charts that each plot
 * one DR value picked by label. UpdateDeviceList gives each device a table column and a series in
 * both charts, and registers NewDREvent on its station. DR events are handed to the UI thread.
 * There, NewDRData fills the device's column through UpdateState and adds the samples that
 * ChartValues draws from the DR data. Changing a chart's label empties that chart. Closing only
 * hides the window, except on Application.Exit; TFormDRmainSer carries both labels and the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GNSSStationCore;
using static GNSSStationCore.GSM;
using AlraLio.Serialization;
using AlraLio.Utils;
using Tools;

namespace AlraLio
{
    /// <summary>
    /// Dead-reckoning main panel: the DR state of each device (fix, DR mode, calibrations) and two
    /// charts, each of one DR value chosen among TDRData's chart labels.
    /// </summary>
    public class FormDRmain : Form, ISerializable
    {
        /// <summary>
        /// Errors caught in the DR handlers are logged here under the DR ID.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.DR, new Action<Tools.ApplicationSystem.Information>(Vortex.Collect));

        /// <summary>
        /// Each chart has its own area name, used for its TChartView, its series and its Y axis
        /// refits.
        /// </summary>
        private const string CHART_AREA_1 = "ChartDR1";
        private const string CHART_AREA_2 = "ChartDR2";

        /// <summary>
        /// Row labels of the state table, in the order UpdateState fills them
        /// </summary>
        private static readonly string[] StateLabels = { "Fix", "DR mode", "Sats used", "No fix count", "Speed (kph)", "Heading (deg)", "DR calibrated", "Gyro gain calibrated", "Gyro offset calibrated", "Odo scale calibrated" };

        /// <summary>
        /// There are six colors, given by device order: the seventh device (i = 6) gets Blue again,
        /// in both charts.
        /// </summary>
        private static readonly Color[] SerieColors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown };

        private IContainer components = null;

        private List<string> _LDevice;
        private TChartView _Chart1;
        private TChartView _Chart2;
        /// <summary>
        /// One text column "DR" holds the StateLabels, then comes one column per device, named
        /// after it.
        /// </summary>
        private DataTable _DT;
        /// <summary>
        /// These are TDRData's chart labels in their given order; ChartValues maps each label by
        /// its index here, so this order and its switch must agree.
        /// </summary>
        private List<string> _Labels;

        private TableLayoutPanel TLP_MAIN;
        private DataGridView DGV_STATE;
        private Panel PANEL_CHART1;
        private Panel PANEL_CHART2;
        private ComboBox cbSerieChart1;
        private ComboBox cbSerieChart2;

        /// <summary>
        /// The value of the first chart, one of TDRData's chart labels ("" for none)
        /// </summary>
        public string SelectedSerieChart1
        {
            get { return cbSerieChart1.SelectedIndex < 0 ? "" : (string)cbSerieChart1.SelectedItem; }
            // A label not in the list clears the selection, and that chart stops getting points.
            set { cbSerieChart1.SelectedIndex = cbSerieChart1.Items.IndexOf(value); }
        }

        /// <summary>
        /// The value of the second chart ("" for none)
        /// </summary>
        public string SelectedSerieChart2
        {
            get { return cbSerieChart2.SelectedIndex < 0 ? "" : (string)cbSerieChart2.SelectedItem; }
            set { cbSerieChart2.SelectedIndex = cbSerieChart2.Items.IndexOf(value); }
        }

        public FormDRmain()
        {
            _LDevice = new List<string>();
            // Read from an empty TDRData before the selectors are filled, since both take their
            // items from it.
            _Labels = new GNSSStationCore.TDRData().ChartLabelsIs;
            _Chart1 = new TChartView(CHART_AREA_1, true);
            _Chart2 = new TChartView(CHART_AREA_2, true);
            InitializeComponent();

            PANEL_CHART1.Controls.Add(_Chart1.gChart);
            PANEL_CHART2.Controls.Add(_Chart2.gChart);
            _Chart1.IsLegendEnabled = true;
            _Chart2.IsLegendEnabled = true;
            cbSerieChart1.Items.AddRange(_Labels.ToArray());
            cbSerieChart2.Items.AddRange(_Labels.ToArray());

            _DT = new DataTable();
            _DT.Columns.Add("DR");
            // Rows are fixed here; later device changes only add or remove columns.
            foreach (string label in StateLabels)
                _DT.Rows.Add(label);
            DGV_STATE.DataSource = _DT;
        }

        /// <summary>
        /// Shows the DR data of these devices: a state column and a series in each chart per device
        /// </summary>
        public void UpdateDeviceList(List<string> LDevice)
        {
            // The old devices lose their handler, both series and their table column; a device
            // kept in the new list comes back empty.
            foreach (string Device in _LDevice)
            {
                ((IGNSSStation)Manager.GetRoverInterface(Device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(NewDREvent));
                _Chart1.DeleteSerie(Device);
                _Chart2.DeleteSerie(Device);
                _DT.Columns.Remove(Device);
            }
            // The list is copied. Names must be distinct, because a repeated name makes the second
            // Columns.Add throw.
            _LDevice = new List<string>(LDevice);
            int i = 0;
            foreach (string Device in _LDevice)
            {
                _DT.Columns.Add(Device);
                // The same steps and the same color index apply to both charts, so a device looks
                // alike in each; i moves on only after both.
                foreach (KeyValuePair<TChartView, string> chart in new Dictionary<TChartView, string> { { _Chart1, CHART_AREA_1 }, { _Chart2, CHART_AREA_2 } })
                {
                    chart.Key.AddSerie(Device, SerieColors[i % SerieColors.Length]);
                    chart.Key.SetChartAreaToSerie(Device, chart.Value);
                    chart.Key.SelectSerie(Device, true);
                }
                i++;
                // A device without a rover interface makes the register call throw on null; the
                // error is logged and its column and series stay empty.
                try
                {
                    ((IGNSSStation)Manager.GetRoverInterface(Device)).RegisterServiceDataEvent(new GNSSStation.DataEvent(NewDREvent));
                }
                catch (Exception ex)
                {
                    log.SetError("DR main panel: " + ex.ToString());
                }
            }
        }

        private void NewDREvent(object sender, GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.DR) && _LDevice.Contains(evt.DeviceName))
            {
                GNSSStationCore.TDRData DR = GSM.GetMD_DR(evt.DeviceName).GetDR();
                // Before the first DR sentence of a sequence the data holds no DR info and every
                // value getter would throw.
                if (DR == null || !DR.IsDRInfo)
                    return;
                // The DR data is read and captured here; the table and charts are touched only on
                // the UI thread, through BeginInvoke when the event arrives on another thread.
                if (this.InvokeRequired)
                    this.BeginInvoke(new MethodInvoker(() => NewDRData(evt.DeviceName, DR)));
                else
                    NewDRData(evt.DeviceName, DR);
            }
        }

        private void NewDRData(string Device, GNSSStationCore.TDRData DR)
        {
            // One try covers all steps, so a failing getter stops the rest of this update and is
            // only logged.
            try
            {
                UpdateState(Device, DR);
                // Each chart gets its own label's samples, none when no label is chosen, and its Y
                // axis is refitted afterwards.
                foreach (double value in ChartValues(DR, SelectedSerieChart1))
                    _Chart1.AddPointY(Device, value);
                foreach (double value in ChartValues(DR, SelectedSerieChart2))
                    _Chart2.AddPointY(Device, value);
                _Chart1.YAxisSetFullRange(CHART_AREA_1);
                _Chart2.YAxisSetFullRange(CHART_AREA_2);
            }
            catch (Exception ex)
            {
                log.SetError("DR main panel: " + ex.ToString());
            }
        }

        private void UpdateState(string Device, GNSSStationCore.TDRData DR)
        {
            // Ten values, one per StateLabels row in the same order; speed and heading use two
            // decimals, so 3.14159 shows as 3.14.
            string[] values = { DR.FixStatusIs, DR.DRModeIs, DR.ValueFixUsedNbSats.ToString(), DR.NoFixNb,
                DR.ValueSpeedIs.ToString("F2"), DR.ValueHeadingIs.ToString("F2"),
                DR.ValueDRIsCalib.ToString(), DR.ValueGyroGainIsCalib.ToString(), DR.ValueGyroOffIsCalib.ToString(), DR.ValueOdoScaleIsCalib.ToString() };
            // Only this device's column changes; the other devices keep their last values.
            for (int row = 0; row < values.Length; row++)
                _DT.Rows[row][Device] = values[row];
        }

        /// <summary>
        /// The samples of the value of that chart label in this DR data: one for the values of the
        /// second, one a sample for the sensor lists (none when the list was not received)
        /// </summary>
        private List<double> ChartValues(GNSSStationCore.TDRData DR, string Label)
        {
            List<double> values = new List<double>();
            // The label's index picks the getter; an empty or unknown label gives -1, matches no
            // case and yields no samples.
            switch (_Labels.IndexOf(Label))
            {
                // Cases 0 to 5, 23 and 24 give one value per DR data.
                case 0: values.Add(DR.ValueSpeedIs); break;
                case 1: values.Add(DR.ValuePosVectorErrIs); break;
                case 2: values.Add(DR.ValueGyro_offsetIs); break;
                case 3: values.Add(DR.ValueGyro_gainIs); break;
                case 4: values.Add(DR.ValueOdo_scaleIs); break;
                case 5: values.Add(DR.ValueGyro_ovstIs); break;
                // Cases 6 to 22 give lists; a list of 10 samples adds 10 points in one update.
                case 6: AddAll(values, DR.ValueGyroGRateIs); break;
                case 7: AddAll(values, DR.ValueDWPLeftRearIs); break;
                case 8: AddAll(values, DR.ValueDWPRightRearIs); break;
                case 9: AddAll(values, DR.ValueDWPLeftFrontIs); break;
                case 10: AddAll(values, DR.ValueDWPRightFrontIs); break;
                case 11: AddAll(values, DR.ValueLeftRearWheelSpeedIs); break;
                case 12: AddAll(values, DR.ValueRightRearWheelSpeedIs); break;
                case 13: AddAll(values, DR.ValueLeftFrontWheelSpeedIs); break;
                case 14: AddAll(values, DR.ValueRightFrontWheelSpeedIs); break;
                case 15: AddAll(values, DR.ValueXAccIs); break;
                case 16: AddAll(values, DR.ValueYAccIs); break;
                case 17: AddAll(values, DR.ValueZAccIs); break;
                case 18: AddAll(values, DR.ValueXAngRateIs); break;
                case 19: AddAll(values, DR.ValueYAngRateIs); break;
                case 20: AddAll(values, DR.ValueZAngRateIs); break;
                case 21: AddAll(values, DR.ValueOdometerCntIs); break;
                case 22: AddAll(values, DR.ValueVehiculeSpeedIs); break;
                case 23: values.Add(DR.TotalOdoStep); break;
                case 24: values.Add(DR.DeltaOdoCount); break;
            }
            return values;
        }

        private static void AddAll<T>(List<double> values, IEnumerable<T> samples)
        {
            if (samples != null)
                foreach (T sample in samples)
                    values.Add(Convert.ToDouble(sample));
        }

        /// <summary>
        /// Points of the old label are dropped from every device's series so the chart shows one
        /// value, and the title names the new one.
        /// </summary>
        private void cbSerieChart1_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (string Device in _LDevice)
                _Chart1.DeleteSeriePoints(Device);
            _Chart1.SetChartTitle(SelectedSerieChart1);
        }

        private void cbSerieChart2_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (string Device in _LDevice)
                _Chart2.DeleteSeriePoints(Device);
            _Chart2.SetChartTitle(SelectedSerieChart2);
        }

        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only on Application.Exit are the handlers removed; otherwise the form is kept hidden
            // and still fed.
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                foreach (string Device in _LDevice)
                    ((IGNSSStation)Manager.GetRoverInterface(Device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(NewDREvent));
            }
            else
            {
                // Any close except Application.Exit only hides the form.
                e.Cancel = true;
                this.Visible = false;
            }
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
            // Anything but a TFormDRmainSer is refused before any label changes.
            if (input == null)
                throw new ArgumentNullException("input");
            if (!(input is TFormDRmainSer))
                throw new ArgumentException(string.Format("Input is not of type AlraLio.Serialization.TFormDRmainSer but {0}", input.GetType().FullName), "input");
            TFormDRmainSer ser = (TFormDRmainSer)input;
            // Setting each label fires its handler, so both charts start empty under the restored
            // labels.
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
            if (disposing)
            {
                // Both charts are disposed with the form and nulled; the null checks let a second
                // Dispose pass.
                _Chart1?.Dispose();
                _Chart2?.Dispose();
                _Chart1 = null;
                _Chart2 = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The state grid spans the four rows of the 260 px left column, while the right column
        /// alternates a 28 px selector row and a half-height chart.
        /// </summary>
        private void InitializeComponent()
        {
            this.TLP_MAIN = new TableLayoutPanel();
            this.DGV_STATE = new DataGridView();
            this.cbSerieChart1 = new ComboBox();
            this.cbSerieChart2 = new ComboBox();
            this.PANEL_CHART1 = new Panel();
            this.PANEL_CHART2 = new Panel();
            ((ISupportInitialize)(this.DGV_STATE)).BeginInit();
            this.TLP_MAIN.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.ColumnCount = 2;
            this.TLP_MAIN.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260F));
            this.TLP_MAIN.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.TLP_MAIN.Controls.Add(this.DGV_STATE, 0, 0);
            this.TLP_MAIN.Controls.Add(this.cbSerieChart1, 1, 0);
            this.TLP_MAIN.Controls.Add(this.PANEL_CHART1, 1, 1);
            this.TLP_MAIN.Controls.Add(this.cbSerieChart2, 1, 2);
            this.TLP_MAIN.Controls.Add(this.PANEL_CHART2, 1, 3);
            this.TLP_MAIN.SetRowSpan(this.DGV_STATE, 4);
            this.TLP_MAIN.Dock = DockStyle.Fill;
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.RowCount = 4;
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            // 
            // DGV_STATE
            // 
            this.DGV_STATE.AllowUserToAddRows = false;
            this.DGV_STATE.AllowUserToDeleteRows = false;
            this.DGV_STATE.ReadOnly = true;
            this.DGV_STATE.RowHeadersVisible = false;
            this.DGV_STATE.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.DGV_STATE.Dock = DockStyle.Fill;
            this.DGV_STATE.Name = "DGV_STATE";
            // 
            // cbSerieChart1
            // 
            this.cbSerieChart1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSerieChart1.Name = "cbSerieChart1";
            this.cbSerieChart1.Width = 220;
            this.cbSerieChart1.SelectedIndexChanged += new EventHandler(this.cbSerieChart1_SelectedIndexChanged);
            // 
            // cbSerieChart2
            // 
            this.cbSerieChart2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSerieChart2.Name = "cbSerieChart2";
            this.cbSerieChart2.Width = 220;
            this.cbSerieChart2.SelectedIndexChanged += new EventHandler(this.cbSerieChart2_SelectedIndexChanged);
            // 
            // PANEL_CHART1
            // 
            this.PANEL_CHART1.Dock = DockStyle.Fill;
            this.PANEL_CHART1.Name = "PANEL_CHART1";
            // 
            // PANEL_CHART2
            // 
            this.PANEL_CHART2.Dock = DockStyle.Fill;
            this.PANEL_CHART2.Name = "PANEL_CHART2";
            // 
            // FormDRmain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 500);
            this.Controls.Add(this.TLP_MAIN);
            this.Name = "FormDRmain";
            this.ShowIcon = false;
            this.Text = "DR main panel";
            this.FormClosing += new FormClosingEventHandler(this.onFormClosing);
            ((ISupportInitialize)(this.DGV_STATE)).EndInit();
            this.TLP_MAIN.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
