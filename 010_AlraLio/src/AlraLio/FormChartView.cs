/*
 * Charts one chosen PVT value over time for a list of devices. UpdateDeviceList gives each device
 * a series and registers NewPVTEvent on its station. Each PVT event is handed to the UI thread,
 * where AddPoint reads the selected value through DSeries and appends it. Changing the value
 * empties every series, and changing the chart type restyles them. Closing only hides the window,
 * except on Application.Exit, which unregisters the events; Serialize and Deserialize carry the
 * selections and layout through TFormChartViewSer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    /// Chart of one PVT value against time for the devices of the session: one series per device,
    /// a selector of the value (serie) and of the chart type, the axis panel and the legend.
    /// </summary>
    public class FormChartView : Form, ISerializable
    {
        /// <summary>
        /// Errors caught in the device, event and point handlers are logged here under the chart
        /// view ID.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.CHART_VIEW, new Action<Tools.ApplicationSystem.Information>(Vortex.Collect));

        private const string CHART_AREA = "ChartArea";

        /// <summary>
        /// The values that can be charted, read from the PVT of each new sequence
        /// </summary>
        private static readonly Dictionary<string, Func<TPVT, double>> DSeries = new Dictionary<string, Func<TPVT, double>>()
        {
            { "Latitude (deg)", p => p.ValueDecLatitudeIs },
            { "Longitude (deg)", p => p.ValueDecLongitudeIs },
            { "Altitude (m)", p => p.ValueAltitudeIs },
            { "Sats used", p => p.ValueFixUsedNbSatsIs },
            { "Fix mode", p => p.ValueFixModeIs },
            { "Speed (kph)", p => p.ValueSpeedGroundIs },
            { "Heading (deg)", p => p.ValueHeadingIs },
            { "PDOP", p => p.ValuePDOPIs },
            { "HDOP", p => p.ValueHDOPIs },
            { "VDOP", p => p.ValueVDOPIs },
            { "2D accuracy (m)", p => p.Value2DAccIs },
            { "3D accuracy (m)", p => p.Value3DAccIs },
            { "EHPE (m)", p => p.ValueEHPEIs },
            { "TTFF (s)", p => p.ValueTTFFIs },
            { "CPU usage (%)", p => p.ValueCPUusageIs }
        };

        /// <summary>
        /// Colors go to devices in list order and cycle: the ninth device gets Blue again (8 % 8 =
        /// 0).
        /// </summary>
        private static readonly Color[] SerieColors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown, Color.Magenta, Color.Teal };

        private IContainer components = null;

        private TSession _Session;
        /// <summary>
        /// Devices whose series and event registration this form holds; UpdateDeviceList undoes
        /// them by this list.
        /// </summary>
        private List<string> _LDevice;
        private TChartView _ChartView;

        private TableLayoutPanel TLP_MAIN;
        private Panel PANEL_CHART;
        private Panel PANEL_SELECT;
        private TableLayoutPanel TLP_AXIS;
        private ComboBox cbSerie;
        private ComboBox cbChartType;
        private CheckBox chkAxisPanel;
        private CheckBox chkLegend;
        private Label lbSerie;
        private Label lbChartType;

        /// <summary>
        /// The charted value, one of the serie selector's items ("" for none)
        /// </summary>
        public string SelectedSerie
        {
            get { return cbSerie.SelectedIndex < 0 ? "" : (string)cbSerie.SelectedItem; }
            // An unknown name gives IndexOf -1, which clears the selection, so AddPoint stops
            // adding points.
            set { cbSerie.SelectedIndex = cbSerie.Items.IndexOf(value); }
        }

        /// <summary>
        /// "Point" or "Line" ("" for the default)
        /// </summary>
        public string SelectedChartType
        {
            get { return cbChartType.SelectedIndex < 0 ? "" : (string)cbChartType.SelectedItem; }
            // An empty name selects the chart view's default type, not none.
            set { cbChartType.SelectedIndex = cbChartType.Items.IndexOf(value == "" ? _ChartView.DefaultChartType : value); }
        }

        public bool IsAxisPanelHidden
        {
            // The check boxes hold the shown state, so the hidden flags are their negation.
            get { return !chkAxisPanel.Checked; }
            set { chkAxisPanel.Checked = !value; }
        }

        public bool IsChartLegendHidden
        {
            get { return !chkLegend.Checked; }
            set { chkLegend.Checked = !value; }
        }

        public FormChartView(TSession Session)
        {
            _Session = Session;
            // _LDevice must exist before the selectors are set below, because their change
            // handlers loop over it.
            _LDevice = new List<string>();
            _ChartView = new TChartView(CHART_AREA, true);
            // The designer controls are built first, since the chart and axis controls are added
            // into them.
            InitializeComponent();

            PANEL_CHART.Controls.Add(_ChartView.gChart);
            TLP_AXIS.Controls.Add(new TGraphicCtrlXaxis(_ChartView, CHART_AREA), 0, 0);
            TLP_AXIS.Controls.Add(new TGraphicCtrlYAxis(_ChartView, CHART_AREA), 1, 0);
            TLP_AXIS.Controls.Add(new GraphicCtrl(_ChartView, CHART_AREA), 2, 0);

            cbSerie.Items.AddRange(DSeries.Keys.ToArray());
            cbChartType.Items.AddRange(_ChartView.StrChartTypes.ToArray());
            // These assignments fire the selection and check handlers, which set the title, show
            // the axis panel and enable the legend; with no device yet they clear nothing.
            cbSerie.SelectedIndex = 0;
            cbChartType.SelectedIndex = cbChartType.Items.IndexOf(_ChartView.DefaultChartType);
            chkAxisPanel.Checked = true;
            chkLegend.Checked = true;

            UpdateDeviceList(Session.getListDeviceWithControlPort());
        }

        /// <summary>
        /// One series per device with a control port; the data events of the others are left
        /// </summary>
        public void UpdateDeviceList(List<string> LDevice)
        {
            // The old list is undone first: each old device loses its handler and its series, so a
            // device kept in the new list restarts with an empty series.
            foreach (string Device in _LDevice)
            {
                ((IGNSSStation)Manager.GetRoverInterface(Device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(NewPVTEvent));
                _ChartView.DeleteSerie(Device);
            }
            // The list is copied, so later changes to the caller's list do not reach this form.
            _LDevice = new List<string>(LDevice);
            int i = 0;
            foreach (string Device in _LDevice)
            {
                _ChartView.AddSerie(Device, SerieColors[i++ % SerieColors.Length]);
                _ChartView.SetChartAreaToSerie(Device, CHART_AREA);
                // The type follows the current selector, so new series match the existing ones.
                _ChartView.SetChartType(Device, SelectedChartType);
                _ChartView.SelectSerie(Device, true);
                // A device without a rover interface makes the register call throw on null; the
                // error is logged and its series stays empty.
                try
                {
                    ((IGNSSStation)Manager.GetRoverInterface(Device)).RegisterServiceDataEvent(new GNSSStation.DataEvent(NewPVTEvent));
                }
                catch (Exception ex)
                {
                    log.SetError("Chart view: " + ex.ToString());
                }
            }
        }

        private void NewPVTEvent(object sender, GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.PVT) && _LDevice.Contains(evt.DeviceName))
            {
                TPVT PVT = GSM.GetMD_GNSS(evt.DeviceName).GetPVT();
                if (PVT == null)
                    return;
                // The PVT is read and captured here, and the chart is touched only on the UI
                // thread, through BeginInvoke when the event arrives on another thread.
                if (this.InvokeRequired)
                    this.BeginInvoke(new MethodInvoker(() => AddPoint(evt.DeviceName, PVT)));
                else
                    AddPoint(evt.DeviceName, PVT);
            }
        }

        /// <summary>
        /// Adds the selected value of that PVT to the device's series
        /// </summary>
        private void AddPoint(string Device, TPVT PVT)
        {
            // The value is read when the point is added, so a point queued before a value change
            // is drawn with the new value.
            string serie = SelectedSerie;
            if (serie == "")
                return;
            try
            {
                // Example: with "HDOP" selected, the point is the PVT's ValueHDOPIs; the Y axis is
                // then refitted to all points.
                _ChartView.AddPointY(Device, DSeries[serie](PVT));
                _ChartView.YAxisSetFullRange(CHART_AREA);
            }
            catch (Exception ex)
            {
                log.SetError("Chart view: " + ex.ToString());
            }
        }

        /// <summary>
        /// Every series is emptied so that each series holds points of one value only, and the
        /// title names the new value.
        /// </summary>
        private void cbSerie_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new value starts on an empty chart.
            foreach (string Device in _LDevice)
                _ChartView.DeleteSeriePoints(Device);
            _ChartView.SetChartTitle(SelectedSerie);
        }

        private void cbChartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (string Device in _LDevice)
                _ChartView.SetChartType(Device, SelectedChartType);
        }

        private void chkAxisPanel_CheckedChanged(object sender, EventArgs e)
        {
            TLP_AXIS.Visible = chkAxisPanel.Checked;
        }

        private void chkLegend_CheckedChanged(object sender, EventArgs e)
        {
            _ChartView.IsLegendEnabled = chkLegend.Checked;
        }

        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only on Application.Exit are the handlers removed; a hidden form keeps receiving
            // points.
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                foreach (string Device in _LDevice)
                    ((IGNSSStation)Manager.GetRoverInterface(Device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(NewPVTEvent));
            }
            else
            {
                // Any close except Application.Exit only hides the form.
                e.Cancel = true;
                // The form and its series survive, so ShowPanel can show it again.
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
            return new TFormChartViewSer(this);
        }

        public void Deserialize(object input)
        {
            // Anything but a TFormChartViewSer is refused with an exception before any selection
            // changes.
            if (input == null)
                throw new ArgumentNullException("input");
            if (!(input is TFormChartViewSer))
                throw new ArgumentException(string.Format("Input is not of type AlraLio.Serialization.TFormChartViewSer but {0}", input.GetType().FullName), "input");
            TFormChartViewSer ser = (TFormChartViewSer)input;
            // The serie is set first; its change handler empties the series before the type and
            // panels are restored.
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
            // The chart view is disposed with the form and nulled, so a second Dispose skips it.
            if (disposing && _ChartView != null)
            {
                _ChartView.Dispose();
                _ChartView = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: a 32 px selector row, the chart filling the rest, and an axis row holding the X
        /// axis, Y axis and chart controls in columns 0, 1 and 2.
        /// </summary>
        private void InitializeComponent()
        {
            this.TLP_MAIN = new TableLayoutPanel();
            this.PANEL_SELECT = new Panel();
            this.PANEL_CHART = new Panel();
            this.TLP_AXIS = new TableLayoutPanel();
            this.lbSerie = new Label();
            this.cbSerie = new ComboBox();
            this.lbChartType = new Label();
            this.cbChartType = new ComboBox();
            this.chkAxisPanel = new CheckBox();
            this.chkLegend = new CheckBox();
            this.TLP_MAIN.SuspendLayout();
            this.PANEL_SELECT.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.ColumnCount = 1;
            this.TLP_MAIN.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.TLP_MAIN.Controls.Add(this.PANEL_SELECT, 0, 0);
            this.TLP_MAIN.Controls.Add(this.PANEL_CHART, 0, 1);
            this.TLP_MAIN.Controls.Add(this.TLP_AXIS, 0, 2);
            this.TLP_MAIN.Dock = DockStyle.Fill;
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.RowCount = 3;
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // 
            // PANEL_SELECT
            // 
            this.PANEL_SELECT.Controls.Add(this.lbSerie);
            this.PANEL_SELECT.Controls.Add(this.cbSerie);
            this.PANEL_SELECT.Controls.Add(this.lbChartType);
            this.PANEL_SELECT.Controls.Add(this.cbChartType);
            this.PANEL_SELECT.Controls.Add(this.chkAxisPanel);
            this.PANEL_SELECT.Controls.Add(this.chkLegend);
            this.PANEL_SELECT.Dock = DockStyle.Fill;
            this.PANEL_SELECT.Name = "PANEL_SELECT";
            // 
            // lbSerie
            // 
            this.lbSerie.Location = new Point(3, 7);
            this.lbSerie.Size = new Size(40, 16);
            this.lbSerie.Text = "Serie:";
            // 
            // cbSerie
            // 
            this.cbSerie.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSerie.Location = new Point(45, 4);
            this.cbSerie.Name = "cbSerie";
            this.cbSerie.Size = new Size(130, 21);
            this.cbSerie.SelectedIndexChanged += new EventHandler(this.cbSerie_SelectedIndexChanged);
            // 
            // lbChartType
            // 
            this.lbChartType.Location = new Point(185, 7);
            this.lbChartType.Size = new Size(40, 16);
            this.lbChartType.Text = "Type:";
            // 
            // cbChartType
            // 
            this.cbChartType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbChartType.Location = new Point(227, 4);
            this.cbChartType.Name = "cbChartType";
            this.cbChartType.Size = new Size(70, 21);
            this.cbChartType.SelectedIndexChanged += new EventHandler(this.cbChartType_SelectedIndexChanged);
            // 
            // chkAxisPanel
            // 
            this.chkAxisPanel.Location = new Point(310, 5);
            this.chkAxisPanel.Name = "chkAxisPanel";
            this.chkAxisPanel.Size = new Size(80, 20);
            this.chkAxisPanel.Text = "Axis panel";
            this.chkAxisPanel.CheckedChanged += new EventHandler(this.chkAxisPanel_CheckedChanged);
            // 
            // chkLegend
            // 
            this.chkLegend.Location = new Point(395, 5);
            this.chkLegend.Name = "chkLegend";
            this.chkLegend.Size = new Size(70, 20);
            this.chkLegend.Text = "Legend";
            this.chkLegend.CheckedChanged += new EventHandler(this.chkLegend_CheckedChanged);
            // 
            // PANEL_CHART
            // 
            this.PANEL_CHART.Dock = DockStyle.Fill;
            this.PANEL_CHART.Name = "PANEL_CHART";
            // 
            // TLP_AXIS
            // 
            this.TLP_AXIS.ColumnCount = 3;
            this.TLP_AXIS.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            this.TLP_AXIS.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34F));
            this.TLP_AXIS.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            this.TLP_AXIS.Dock = DockStyle.Fill;
            this.TLP_AXIS.Height = 80;
            this.TLP_AXIS.Name = "TLP_AXIS";
            this.TLP_AXIS.RowCount = 1;
            this.TLP_AXIS.RowStyles.Add(new RowStyle(SizeType.Absolute, 74F));
            // 
            // FormChartView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(640, 440);
            this.Controls.Add(this.TLP_MAIN);
            this.Name = "FormChartView";
            this.ShowIcon = false;
            this.Text = "Chart View";
            this.FormClosing += new FormClosingEventHandler(this.onFormClosing);
            this.PANEL_SELECT.ResumeLayout(false);
            this.TLP_MAIN.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
