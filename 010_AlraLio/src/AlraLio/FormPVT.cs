/*
 * Shows live PVT results for a set of GNSS rover devices in a table, and lets the user set and
 * save a reference antenna position. Each listed device gets its own table column. LocateGraph
 * subscribes NewPVTEvent to each rover, builds the table and puts it in PANEL_PVT. NewPVTEvent
 * then writes each device's values into that device's column, row by row, in the same section
 * order the labels were added. Changing the device list or the coordinate format unsubscribes or
 * removes the old grid and calls LocateGraph again, because column positions follow the order of
 * _LDevice. The reference panel turns the NMEA-style text into signed decimal degrees and raises
 * NewAntPosEvent, which passes the position to each listed device; the save button writes the raw
 * texts to the user settings.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

using GNSSStationCore;

using Tools;

#endregion

namespace AlraLio
{
    public class FormPVT : FormTeseoSuiteDesign
    {
        #region Declaration

        /// <summary>
        /// Static error logger shared by every instance of the form; each caught exception and each
        /// unknown-rover case below is reported through SetError.
        /// </summary>
        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.PVT,
            new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));
        // dataGridView
        private List<string> _LDevice;
        /// <summary>
        /// Grid bound to _DT; each LocateGraph call creates a new one and adds it to PANEL_PVT.
        /// </summary>
        private DataGridView _DGV;
        /// <summary>
        /// Column 0 holds the row labels, and column i+1 holds the values for _LDevice[i], so any
        /// change to the list order needs a rebuild.
        /// </summary>
        private DataTable _DT;
        //
        private TSession _Session;

        // Menu a tendina che appare su selezione con il mouse destro
        private TGraphDeviceContextMenu cms;
        // Direction Enum
        enum EDirection { DIR_N = 0, DIR_S, DIR_E, DIR_W };
        // Lat Ref Antenna Position
        private double dLonAntDegrees, dLatAntDegrees, dHeightAntMeters;

        //
        private static string[] arrayDirection = { "N", "S", "E", "W" };

        //
        private string strPrevValueHeightAnt;
        #endregion Declaration

        #region FormPVT constructor

        public FormPVT()
        {
            // The device list is filled from the session's devices that have a control port; if
            // there are none, the form starts with no device columns.
            _Session = AppSession.GetApplicationSession();
            _LDevice = new List<string>();
            cms = new TGraphDeviceContextMenu();
            // The context menu calls AddRemoveDeviceInView, which adds the chosen device if it is
            // absent and removes it if present.
            cms.SetAddRemoveFromView = AddRemoveDeviceInView;
            foreach (String Device in _Session.getListDeviceWithControlPort())
            {
                _LDevice.Add(Device);
                AppSession.GetApplicationSession().formPVT = this;
            }
            InitializeComponent();
            this.ContextMenuStrip = cms.GetContextMenu;

        }

        /// <summary>
        /// Builds the view for one given device instead of all devices with a control port.
        /// </summary>
        public FormPVT(String Device)
        {
            _Session = AppSession.GetApplicationSession();
            _LDevice = new List<string>();
            cms = new TGraphDeviceContextMenu();
            cms.SetAddRemoveFromView = AddRemoveDeviceInView;
            _LDevice.Add(Device);
            InitializeComponent();
            this.ContextMenuStrip = cms.GetContextMenu;
            AppSession.GetApplicationSession().formPVT = this;
        }
        #endregion FormPVT constructor

        #region FormPVT_Load
        private void FormPVT_Load(object sender, EventArgs e)
        {
            // Runs first so the subscriptions and the grid exist before the reference controls are
            // filled in.
            LocateGraph();
            // The reference set here is the one the accuracy of the devices shown is measured against
            NewAntPosEvent += (lat, lon, hei) => _LDevice.ForEach(Device => GSM.GetMD_GNSS(Device).PositionAccuracy.SetNewAntRefPosition(lat, lon, hei));

            //
            try
            {
                // Agganciati alla tendina Latitude (su PVT_REF) per la scelta della direzione di miisurazione dell'asse verticale
                cbLatAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_N]);
                // Latitude items are added in enum order, so index 0 is N and index 1 is S,
                // matching DIR_N and DIR_S as SelectedIndex values.
                cbLatAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_S]);

                // Agganciati alla tendina Longitude (su PVT_REF) per la scelta della direzione di miisurazione dell'asse orizzontale
                cbLonAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_E]);
                // Longitude items sit at index 0 (E) and 1 (W), not at their enum values 2 and 3,
                // so the selection below uses literal indexes.
                cbLonAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_W]);

                // Only the saved longitude is tested for null; when it is present, the saved
                // latitude, height and both directions are also taken from the settings.
                if (Tools.AppSettings.Settings.User.strLongitudeAnt != null)   // lat di default
                {
                    //
                    mtbLonAnt.Text = Tools.AppSettings.Settings.User.strLongitudeAnt;
                    mtbLatAnt.Text = Tools.AppSettings.Settings.User.strLatitudeAnt;
                    //
                    tbHeightAnt.Text = Tools.AppSettings.Settings.User.strHeightAnt;
                    // Seeds the last valid height, which the height TextChanged handler restores
                    // when a new entry fails to parse.
                    strPrevValueHeightAnt = Tools.AppSettings.Settings.User.strHeightAnt;
                    //
                    if (Tools.AppSettings.Settings.User.strLatDirAnt == arrayDirection[(int)EDirection.DIR_S])
                    {
                        // Any saved latitude direction other than "S" falls back to N.
                        cbLatAntDirection.SelectedIndex = (int)(EDirection.DIR_S);
                    }
                    else
                    {
                        cbLatAntDirection.SelectedIndex = (int)(EDirection.DIR_N);
                    }
                    // Select direction
                    if (Tools.AppSettings.Settings.User.strLonDirAnt == arrayDirection[(int)EDirection.DIR_W])
                    {
                        // "W" selects index 1; any other saved value selects E at index 0.
                        cbLonAntDirection.SelectedIndex = 1;
                    }
                    else
                    {
                        cbLonAntDirection.SelectedIndex = 0;
                    }
                }
                else   // no lat di default take from configuration
                {
                    // configuration
                    mtbLonAnt.Text = "0000.00000";
                    // All-zero texts keep the parse in btnRefPos_Click valid until the user enters
                    // real values.
                    mtbLatAnt.Text = "0000.00000";
                    tbHeightAnt.Text = "0000.00000";
                    strPrevValueHeightAnt = "0000.00000";
                    // Select direction
                    cbLatAntDirection.SelectedIndex = (int)(EDirection.DIR_N);
                    // Select direction
                    cbLonAntDirection.SelectedIndex = 0;

                    // The defaults are still shown, and the load continues after this error is
                    // logged.
                    FormPVT.log.SetError("formPVT - No default ref ant position: please reload user settings");

                }

                // tool tip
                toolTip_PVTREF.SetToolTip(mtbLatAnt, "Format Nmea: DDMM.mmmmmmm\n"
                                                + "D: degree\n"
                                                + "M: minutes\n"
                                                + "m: parts of minutes"
                                                );
                toolTip_PVTREF.SetToolTip(mtbLonAnt, "Format Nmea: DDDMM.mmmmmmm\n"
                                                + "D: degree\n"
                                                + "M: minutes\n"
                                                + "m: parts of minutes"
                                                );
                toolTip_PVTREF.SetToolTip(tbHeightAnt, "Height in meters\n"
                                                + "Format: double with point as decimal separator"
                                                );

                // tool tip 2 for the rbMinDec
                toolTip_PVTREF.SetToolTip(rbMinDec, "Degrees, Minutes, Decimal Minutes");
            }
            catch (Exception ex)
            {
                // A failure here skips the remaining setup but still runs the button disable
                // below.
                FormPVT.log.SetError("Exception in FormPVT_Load: " + ex.Message);
            }
            //
            btnSaveRefPos.Enabled = false;
        }
        #endregion FormPVT_Load

        #region onFormClosing
        //
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            CloseReason ReasonToClose = e.CloseReason;
            // Only an application exit call removes the PVT subscriptions here.
            if (ReasonToClose == CloseReason.ApplicationExitCall)
            {
                foreach (String Device in _LDevice)
                {
                    // A device without a rover interface is skipped.
                    GNSSStationCore.IGNSSStation m = GSM.Manager.GetRoverInterface(Device);
                    if (m != null)
                    {
                        m.UnRegisterServiceDataEvent(
                            new GNSSStationCore.GNSSStation.DataEvent(NewPVTEvent)
                        );
                    }
                }
            }
            else if (ReasonToClose == CloseReason.UserClosing || ReasonToClose == CloseReason.None)
            {
                // Closing by the user only hides the window. The form instance and its event
                // subscriptions stay alive, so the window can be shown again. A shutdown or a
                // closing owner or MDI parent is let through and keeps the subscriptions, as that
                // close can still be cancelled; the application exit removes them.
                e.Cancel = true;
                this.Visible = false;
            }
        }
        #endregion onFormClosing

        #region LocateGraph
        /// <summary>
        /// Registers NewPVTEvent with each listed rover, then builds a new DataTable with one label
        /// column plus one column per device. It adds label rows in a fixed order: position
        /// (minutes or decimal format, chosen by rbMinDec), height, fix status, speed, time and
        /// accuracy. NewPVTEvent depends on this order. The caller must remove the old grid first,
        /// because a new DataGridView is added to PANEL_PVT on each call.
        /// </summary>
        private void LocateGraph()
        {
            // (re)Subscribe to the PVT event for the selected rovers
            foreach (String Device in _LDevice)
            {
                GNSSStationCore.IGNSSStation m = GSM.Manager.GetRoverInterface(Device);
                m.RegisterServiceDataEvent(
                    new GNSSStationCore.GNSSStation.DataEvent(NewPVTEvent)
                );
            }
            //
            _DT = new DataTable();

            #region Columns and rows title for the PVT report (tabella con la serie di risultati PVT )
            _DT.Columns.Add("Label", typeof(string));           // prima colonna con le scritte dei valori PVT
            // Keeps the user from editing the label column in the grid.
            _DT.Columns[0].ReadOnly = true;
            //
            foreach (String Device in _LDevice)
            {
                // Device names are used as column names, so a device listed twice would make
                // Columns.Add throw.
                _DT.Columns.Add(Device, typeof(string));        // colonne per ciascun rover
            }
            //
            if (rbMinDec.Checked)
            {
                // The position labels here must match the value list NewPVTEvent picks for the
                // same rbMinDec state, or the later rows would be shifted.
                foreach (String s in new TPVT().LabelPositionIs)  // Position
                {
                    _DT.Rows.Add(new string[] { s });
                }
            }
            else
            {
                foreach (String s in new TPVT().LabelDecPositionIs)  // Position
                {
                    _DT.Rows.Add(new string[] { s });
                }
            }
            // The following sections add a fresh TPVT's label arrays; their lengths set how many
            // rows each section takes.
            foreach (String s in new TPVT().LabelHeightIs)  // Height
            {
                _DT.Rows.Add(new string[] { s });
            }
            foreach (String s in new TPVT().LabelFixStatusIs)  // Fix status
            {
                _DT.Rows.Add(new string[] { s });
            }
            foreach (String s in new TPVT().LabelSpeedIs)  // Speed
            {
                _DT.Rows.Add(new string[] { s });
            }
            foreach (String s in new TPVT().LabelTimeIs)  // Time
            {
                _DT.Rows.Add(new string[] { s });
            }
            foreach (String s in new TPVT().LabelAccuracyIs)  // Accuracy
            {
                _DT.Rows.Add(new string[] { s });
            }
            #endregion

            //
            _DGV = new DataGridView();
            _DGV.RowHeadersVisible = false;
            _DGV.ScrollBars = ScrollBars.Both;
            _DGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // The size and anchor are overridden by Dock = Fill set below, which fills the panel.
            _DGV.Size = new System.Drawing.Size(PANEL_PVT.Width - 10, PANEL_PVT.Height - 10);
            _DGV.Location = new System.Drawing.Point(0, 0);
            _DGV.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) |
            (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            _DGV.DataSource = _DT;
            _DGV.Dock = DockStyle.Fill;
            //
            _DGV.AllowUserToAddRows = false;
            //
            PANEL_PVT.Controls.Add(_DGV);
        }
        #endregion LocateGraph

        #region NewPVTEvent
        //
        private void NewPVTEvent(object sender, GNSSStationCore.GNSSStationDataEvent evt)
        {
            // Handles data events from any subscribed rover and ignores events that carry no PVT
            // entry. The device's position in _LDevice gives its column (index + 1, since column 0
            // holds labels); for example, with devices [A, B], an event from B writes to column 2.
            // The values are copied in the same section order LocateGraph used for the labels,
            // with iii counting rows from 0. An unknown device is logged rather than written.
            int indexselected = 1;
            //
            if (evt.EventList.Contains(GNSSStationCore.GNSSStationDataEvent.DataEventType.PVT))
            {
                indexselected = _LDevice.IndexOf(evt.DeviceName);
                if (indexselected != -1)
                {
                    try
                    {
                        // Events can arrive off the UI thread, and the DataTable is bound to a
                        // grid, so the update is posted to the form's thread.
                        if (this.InvokeRequired)
                        {
                            this.BeginInvoke(new MethodInvoker(
                                () =>
                                {
                                    int iii = 0;
                                    // The index is looked up again on the UI thread because the
                                    // device list may have changed between posting and running.
                                    indexselected = _LDevice.IndexOf(evt.DeviceName);
                                    if (indexselected == -1)
                                    {
                                        return;
                                    }
                                    // The latest PVT is read from the device at run time, not
                                    // taken from the event arguments.
                                    var PVT = GSM.GetMD_GNSS(evt.DeviceName).GetPVT();
                                    if (rbMinDec.Checked)
                                    {
                                        foreach (String s in PVT.ValuePositionIs)  // Position
                                        {
                                            // Row iii of the section, column of this device; the
                                            // value list lengths must match the label rows or the
                                            // index runs past the table.
                                            _DT.Rows[iii][indexselected + 1] = s;
                                            iii += 1;
                                        }
                                    }
                                    else
                                    {
                                        foreach (String s in PVT.ValueDecPositionIs)  // Position
                                        {
                                            _DT.Rows[iii][indexselected + 1] = s;
                                            iii += 1;
                                        }
                                    }
                                    foreach (String s in PVT.ValueHeightIs)  // Height
                                    {
                                        _DT.Rows[iii][indexselected + 1] = s;
                                        iii += 1;
                                    }
                                    foreach (String s in PVT.ValueFixIs)  // Fix status
                                    {
                                        _DT.Rows[iii][indexselected + 1] = s;
                                        iii += 1;
                                    }
                                    foreach (String s in PVT.ValueSpeedIs)  // Speed
                                    {
                                        _DT.Rows[iii][indexselected + 1] = s;
                                        iii += 1;
                                    }
                                    foreach (String s in PVT.ValueTimeIs)  // Time
                                    {
                                        _DT.Rows[iii][indexselected + 1] = s;
                                        iii += 1;
                                    }
                                    foreach (String s in PVT.ValueAccuracyIs)  // Accuracy
                                    {
                                        _DT.Rows[iii][indexselected + 1] = s;
                                        iii += 1;
                                    }
                                }
                            )
                            );
                        }
                        else
                        {
                            // Already on the UI thread: same row-by-row fill as the posted
                            // version, using the index found above.
                            int iii = 0;
                            var PVT = GSM.GetMD_GNSS(evt.DeviceName).GetPVT();
                            if (rbMinDec.Checked)
                            {
                                foreach (String s in PVT.ValuePositionIs)  // Position
                                {
                                    _DT.Rows[iii][indexselected + 1] = s;
                                    iii += 1;
                                }
                            }
                            else
                            {
                                foreach (String s in PVT.ValueDecPositionIs)  // Position
                                {
                                    _DT.Rows[iii][indexselected + 1] = s;
                                    iii += 1;
                                }
                            }
                            foreach (String s in PVT.ValueHeightIs)  // Height
                            {
                                _DT.Rows[iii][indexselected + 1] = s;
                                iii += 1;
                            }
                            foreach (String s in PVT.ValueFixIs)  // Fix status
                            {
                                _DT.Rows[iii][indexselected + 1] = s;
                                iii += 1;
                            }
                            foreach (String s in PVT.ValueSpeedIs)  // Speed
                            {
                                _DT.Rows[iii][indexselected + 1] = s;
                                iii += 1;
                            }
                            foreach (String s in PVT.ValueTimeIs)  // Time
                            {
                                _DT.Rows[iii][indexselected + 1] = s;
                                iii += 1;
                            }
                            foreach (String s in PVT.ValueAccuracyIs)  // Accuracy
                            {
                                _DT.Rows[iii][indexselected + 1] = s;
                                iii += 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while filling, such as a row index past the table, is logged
                        // and leaves the rest of the column as it was.
                        FormPVT.log.SetError(ex.ToString());
                    }
                }
                else
                {
                    // A PVT event from a device not in the list means a subscription outlived the
                    // list; it is only logged.
                    FormPVT.log.SetError("New PVT information cannot be processed, Rover {0} is missing",
                        evt.DeviceName);
                }
            }
        }
        #endregion NewPVTEvent

        #region NewDeviceList & UpdateDeviceList

        //
        private void NewDeviceList(List<string> LDevice)
        {
            // Also removes the old grid from the panel; a new one appears only when LocateGraph
            // runs again.
            _LDevice.Clear();
            PANEL_PVT.Controls.Clear();
            if (LDevice.Count > 0)
            {
                // From here on, the form keeps the caller's list instance, so later add or remove
                // toggles change that same list.
                _LDevice = LDevice;
            }
            else
            {
                // An empty list hides the form, and _LDevice stays as the cleared old list.
                this.Visible = false;
            }
        }
        //
        public void UpdateDeviceList(List<string> LDevice)
        {
            // Unregister the current rovers from data event
            foreach (String Device in _LDevice)
            {
                // Unsubscribes from the old device set before the list is replaced, so the old
                // rovers stop sending events to this form.
                GNSSStationCore.IGNSSStation m = GSM.Manager.GetRoverInterface(Device);
                if (m != null)
                {
                    m.UnRegisterServiceDataEvent(
                        new GNSSStationCore.GNSSStation.DataEvent(NewPVTEvent)
                    );
                }
            }
            NewDeviceList(LDevice);
            // With no devices, nothing is rebuilt or subscribed; otherwise LocateGraph subscribes
            // and builds columns for the new list.
            if (LDevice.Count == 0)
            {
                this.Visible = false;
            }
            else
            {
                LocateGraph();
            }
        }
        #endregion NewDeviceList & UpdateDeviceList

        #region AddRemoveDeviceInView
        //
        public void AddRemoveDeviceInView(String Device)
        {
            //
            foreach (string s in _LDevice)
            {
                // Every current device is unsubscribed first because LocateGraph subscribes the
                // whole list again.
                GNSSStationCore.IGNSSStation m = GSM.Manager.GetRoverInterface(s);
                if (m != null)
                {
                    m.UnRegisterServiceDataEvent(
                            new GNSSStationCore.GNSSStation.DataEvent(NewPVTEvent)
                        );
                }
            }
            // The toggle: a device already shown is removed, any other is appended as the last
            // column.
            if (_LDevice.Contains(Device))
            {
                _LDevice.Remove(Device);
            }
            else
            {
                _LDevice.Add(Device);
            }
            // The old grid goes before LocateGraph adds the rebuilt one.
            PANEL_PVT.Controls.Clear();
            LocateGraph();
        }
        #endregion AddRemoveDeviceInView

        #region Checkbox di selezione delle lat e long in gradi, oppure in minuti e decimali di minuti
        /// <summary>
        /// CheckedChanged fires both when rbMinDec is checked and when it is cleared by choosing
        /// rbDecDeg, so the table is rebuilt with the position labels of the new format in either
        /// case; values come back with the next PVT event.
        /// </summary>
        private void rbMinDec_CheckedChanged(object sender, EventArgs e)
        {
            PANEL_PVT.SuspendLayout();
            // Only the grid is removed, because LocateGraph adds a new one to the panel.
            PANEL_PVT.Controls.Remove(_DGV);
            PANEL_PVT.ResumeLayout();
            LocateGraph();
        }
        #endregion Checkbox di selezione delle lat e long in gradi, oppure in minuti e decimali di minuti

        //! @cond

        #region Handling routines for Ref Ant Pos controls

        #region Set values of Ref Ant Pos
        /// \if ENGLISH
        /// @brief Set position of reference Antenna
        /// when Button btnRefPos is pressed
        /// \else
        /// @brief Viene chiamata questa routine su pressione del tasto btnRefPos
        /// per impostare le coordinate dell'antenna.
        /// \endif
        public void btnRefPos_Click(object sender, System.EventArgs e)
        {

            //
            string strMaskedTextBoxValue = "";
            // initial
            double dAux1, dAux2;
            // Parses the reference texts into signed decimal degrees and meters, stores them in
            // the fields and raises NewAntPosEvent. If any of the three texts is empty, nothing is
            // parsed and the event carries the values already stored, which start at 0.
            dAux1 = dAux2 = 0.0;

            // A parse failure returns before the event, so the devices keep their earlier
            // reference position.
            try
            {
                //check that all mtbLonAnt, mtbLatAnt and tbHeightAnt are correctly edited
                if ((mtbLonAnt.Text != "") && (mtbLatAnt.Text != "") && (tbHeightAnt.Text != ""))
                {
                    // remove any space
                    strMaskedTextBoxValue = mtbLonAnt.Text;
                    strMaskedTextBoxValue = strMaskedTextBoxValue.Replace(" ", "");
                    mtbLonAnt.Text = strMaskedTextBoxValue;

                    // Longitude is DDDMM.mmmmmmm: three degree digits, then minutes divided by 60.
                    // For example, 01230.5000000 gives 12 + 30.5/60 = 12.508333; spaces are
                    // removed first so the fixed offsets hold.
                    dAux1 = (System.Convert.ToDouble(strMaskedTextBoxValue.Substring(0, 3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")))
                                + (System.Convert.ToDouble(strMaskedTextBoxValue.Substring(3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0);
                    //
                    if (cbLonAntDirection.Text == arrayDirection[(int)EDirection.DIR_W])
                    {
                        // West longitudes are negative.
                        dAux1 *= -1.0;
                    }
                    dLonAntDegrees = dAux1;

                    // remove any space
                    strMaskedTextBoxValue = mtbLatAnt.Text;
                    strMaskedTextBoxValue = strMaskedTextBoxValue.Replace(" ", "");
                    mtbLatAnt.Text = strMaskedTextBoxValue;

                    // Latitude takes two degree digits; for example, 4530.0000000 gives 45 + 30/60
                    // = 45.5, and S makes it -45.5.
                    dAux2 = (System.Convert.ToDouble(strMaskedTextBoxValue.Substring(0, 2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")))
                            + (System.Convert.ToDouble(strMaskedTextBoxValue.Substring(2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0);
                    //
                    if (cbLatAntDirection.Text == arrayDirection[(int)EDirection.DIR_S])
                    {
                        // South latitudes are negative.
                        dAux2 *= -1.0;
                    }
                    dLatAntDegrees = dAux2;

                    //
                    dHeightAntMeters = System.Convert.ToDouble(tbHeightAnt.Text, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
            }
            catch (Exception ex)
            {
                // The error log uses en-US parsing as the rule, so the decimal separator must be a
                // point.
                FormPVT.log.SetError("Exception in GetRefAntPosition function: " + ex.Message);
                return;
            }
            //
            NewAntPosEvent.Invoke(dLatAntDegrees, dLonAntDegrees, dHeightAntMeters);
        }
        /// <summary>
        /// Signature of the reference-position event: latitude and longitude in signed decimal
        /// degrees, height in meters.
        /// </summary>
        public delegate void NewAntPos(double lat, double lon, double hei);
        /// <summary>
        /// FormPVT_Load subscribes a handler that sends the position to each device currently in
        /// _LDevice.
        /// </summary>
        public event NewAntPos NewAntPosEvent;
        //
        private void onTextChangedtbHeightAnt(object sender, EventArgs e)
        {
            //
            if (tbHeightAnt.Text != "")
            {
                // regular maths notation
                tbHeightAnt.Text = tbHeightAnt.Text.Replace(",", ".");
                //
                try
                {
                    // The parse only checks the text; the value itself is discarded. A comma is
                    // turned into a point first, so "12,5" becomes "12.5", parses, and is kept as
                    // the last valid height.
                    double dtmp = System.Convert.ToDouble(tbHeightAnt.Text, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                    // Only text that parses becomes the fallback restored on the next bad entry.
                    strPrevValueHeightAnt = tbHeightAnt.Text;
                }
                catch (Exception)
                {
                    //drop imputs
                    tbHeightAnt.Text = strPrevValueHeightAnt;
                }
                // Enable save Ref Pos
                this.btnSaveRefPos.Enabled = true;
            }
        }
        //
        private void mtbLatAnt_TextChanged(object sender, System.EventArgs e)
        {
            //
            if (mtbLatAnt.Text != "")
            {
                // Enable save Ref Pos
                this.btnSaveRefPos.Enabled = true;
            }
        }
        //
        private void mtbLonAnt_TextChanged(object sender, System.EventArgs e)
        {
            //
            if (mtbLonAnt.Text != "")
            {
                // Enable save Ref Pos
                this.btnSaveRefPos.Enabled = true;
            }
        }
        #endregion Set values of Ref Ant Pos

        #region Save button
        //
        private void btnSaveRefPos_Click(object sender, EventArgs e)
        {
            //
            string strMaskedTextBoxValue = "";
            // remove any space
            strMaskedTextBoxValue = mtbLatAnt.Text;
            strMaskedTextBoxValue = strMaskedTextBoxValue.Replace(" ", "");
            mtbLatAnt.Text = strMaskedTextBoxValue;
            // update in the app settings
            Tools.AppSettings.Settings.User.strLatitudeAnt = strMaskedTextBoxValue;
            // The direction is stored as the combo box text, "N" or "S", which FormPVT_Load
            // compares when it reloads.
            Tools.AppSettings.Settings.User.strLatDirAnt = cbLatAntDirection.Text;

            // remove any space
            strMaskedTextBoxValue = mtbLonAnt.Text;
            // Longitude gets the same space removal as latitude before it is stored.
            strMaskedTextBoxValue = strMaskedTextBoxValue.Replace(" ", "");
            mtbLonAnt.Text = strMaskedTextBoxValue;
            // update in the app settings
            Tools.AppSettings.Settings.User.strLongitudeAnt = strMaskedTextBoxValue;
            // Stored as "E" or "W"; FormPVT_Load checks only for "W".
            Tools.AppSettings.Settings.User.strLonDirAnt = cbLonAntDirection.Text;

            // Height is stored as entered; the height handler has already replaced commas with
            // points.
            Tools.AppSettings.Settings.User.strHeightAnt = tbHeightAnt.Text;

            // update in the app settings
            Tools.AppSettings.Settings.SaveUserSettings(Tools.AppSettings.Settings.User);

            // disable the save
            this.btnSaveRefPos.Enabled = false;
        }
        #endregion Save button

        #endregion Handling routines for Ref Ant Pos controls

        //! @endcond

        //! @cond

        #region InitializeComponent
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container, including the tooltip, before the base
            // form disposes its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two panels and the reference controls. The latitude mask 0000.0000000 and
        /// longitude mask 00000.0000000 give the fixed digit layout that btnRefPos_Click splits at
        /// two and three characters. rbMinDec starts checked, so the first table uses the minutes
        /// labels. This is also where the text, click, closing and load handlers are wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PANEL_PVT = new System.Windows.Forms.Panel();
            this.PANEL_PVT_REF = new System.Windows.Forms.Panel();
            this.CoordFormat = new System.Windows.Forms.GroupBox();
            this.rbDecDeg = new System.Windows.Forms.RadioButton();
            this.rbMinDec = new System.Windows.Forms.RadioButton();
            this.gbRefPos = new System.Windows.Forms.GroupBox();
            this.btnSaveRefPos = new System.Windows.Forms.Button();
            this.tbHeightAnt = new System.Windows.Forms.TextBox();
            this.labelAntHeight = new System.Windows.Forms.Label();
            this.cbLonAntDirection = new System.Windows.Forms.ComboBox();
            this.btnRefPos = new System.Windows.Forms.Button();
            this.cbLatAntDirection = new System.Windows.Forms.ComboBox();
            this.mtbLatAnt = new System.Windows.Forms.MaskedTextBox();
            this.labelAntLat = new System.Windows.Forms.Label();
            this.mtbLonAnt = new System.Windows.Forms.MaskedTextBox();
            this.labelAntLon = new System.Windows.Forms.Label();
            this.toolTip_PVTREF = new System.Windows.Forms.ToolTip(this.components);
            this.PANEL_PVT_REF.SuspendLayout();
            this.CoordFormat.SuspendLayout();
            this.gbRefPos.SuspendLayout();
            this.SuspendLayout();
            // 
            // PANEL_PVT
            // 
            this.PANEL_PVT.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PANEL_PVT.Location = new System.Drawing.Point(0, 0);
            this.PANEL_PVT.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.PANEL_PVT.Name = "PANEL_PVT";
            this.PANEL_PVT.Size = new System.Drawing.Size(536, 575);
            this.PANEL_PVT.TabIndex = 0;
            // 
            // PANEL_PVT_REF
            // 
            this.PANEL_PVT_REF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PANEL_PVT_REF.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.PANEL_PVT_REF.Controls.Add(this.CoordFormat);
            this.PANEL_PVT_REF.Controls.Add(this.gbRefPos);
            this.PANEL_PVT_REF.Location = new System.Drawing.Point(536, 0);
            this.PANEL_PVT_REF.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.PANEL_PVT_REF.Name = "PANEL_PVT_REF";
            this.PANEL_PVT_REF.Size = new System.Drawing.Size(161, 575);
            this.PANEL_PVT_REF.TabIndex = 1;
            // 
            // CoordFormat
            // 
            this.CoordFormat.Controls.Add(this.rbDecDeg);
            this.CoordFormat.Controls.Add(this.rbMinDec);
            this.CoordFormat.Location = new System.Drawing.Point(3, 260);
            this.CoordFormat.Name = "CoordFormat";
            this.CoordFormat.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.CoordFormat.Size = new System.Drawing.Size(155, 69);
            this.CoordFormat.TabIndex = 4;
            this.CoordFormat.TabStop = false;
            this.CoordFormat.Text = "Coordinates Format";
            // 
            // rbDecDeg
            // 
            this.rbDecDeg.AutoSize = true;
            this.rbDecDeg.Location = new System.Drawing.Point(9, 43);
            this.rbDecDeg.Name = "rbDecDeg";
            this.rbDecDeg.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.rbDecDeg.Size = new System.Drawing.Size(104, 17);
            this.rbDecDeg.TabIndex = 1;
            this.rbDecDeg.Text = "Decimal degrees";
            this.rbDecDeg.UseVisualStyleBackColor = true;
            // 
            // rbMinDec
            // 
            this.rbMinDec.AutoSize = true;
            this.rbMinDec.Checked = true;
            this.rbMinDec.Location = new System.Drawing.Point(9, 20);
            this.rbMinDec.Name = "rbMinDec";
            this.rbMinDec.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.rbMinDec.Size = new System.Drawing.Size(62, 17);
            this.rbMinDec.TabIndex = 0;
            this.rbMinDec.TabStop = true;
            this.rbMinDec.Text = "MinDec";
            this.rbMinDec.UseVisualStyleBackColor = true;
            this.rbMinDec.CheckedChanged += new System.EventHandler(this.rbMinDec_CheckedChanged);
            // 
            // gbRefPos
            // 
            this.gbRefPos.Controls.Add(this.btnSaveRefPos);
            this.gbRefPos.Controls.Add(this.tbHeightAnt);
            this.gbRefPos.Controls.Add(this.labelAntHeight);
            this.gbRefPos.Controls.Add(this.cbLonAntDirection);
            this.gbRefPos.Controls.Add(this.btnRefPos);
            this.gbRefPos.Controls.Add(this.cbLatAntDirection);
            this.gbRefPos.Controls.Add(this.mtbLatAnt);
            this.gbRefPos.Controls.Add(this.labelAntLat);
            this.gbRefPos.Controls.Add(this.mtbLonAnt);
            this.gbRefPos.Controls.Add(this.labelAntLon);
            this.gbRefPos.Location = new System.Drawing.Point(2, 12);
            this.gbRefPos.Name = "gbRefPos";
            this.gbRefPos.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.gbRefPos.Size = new System.Drawing.Size(156, 229);
            this.gbRefPos.TabIndex = 3;
            this.gbRefPos.TabStop = false;
            this.gbRefPos.Text = "Reference Position";
            // 
            // btnSaveRefPos
            // 
            this.btnSaveRefPos.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSaveRefPos.Location = new System.Drawing.Point(10, 198);
            this.btnSaveRefPos.Name = "btnSaveRefPos";
            this.btnSaveRefPos.Size = new System.Drawing.Size(136, 23);
            this.btnSaveRefPos.TabIndex = 11;
            this.btnSaveRefPos.Text = "Save Reference Position";
            this.btnSaveRefPos.UseVisualStyleBackColor = true;
            this.btnSaveRefPos.Click += new System.EventHandler(this.btnSaveRefPos_Click);
            // 
            // tbHeightAnt
            // 
            this.tbHeightAnt.Location = new System.Drawing.Point(9, 133);
            this.tbHeightAnt.Name = "tbHeightAnt";
            this.tbHeightAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbHeightAnt.Size = new System.Drawing.Size(136, 20);
            this.tbHeightAnt.TabIndex = 4;
            this.tbHeightAnt.WordWrap = false;
            this.tbHeightAnt.TextChanged += new System.EventHandler(this.onTextChangedtbHeightAnt);
            // 
            // labelAntHeight
            // 
            this.labelAntHeight.AutoSize = true;
            this.labelAntHeight.Location = new System.Drawing.Point(6, 117);
            this.labelAntHeight.Name = "labelAntHeight";
            this.labelAntHeight.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelAntHeight.Size = new System.Drawing.Size(57, 13);
            this.labelAntHeight.TabIndex = 10;
            this.labelAntHeight.Text = "Height Ant";
            // 
            // cbLonAntDirection
            // 
            this.cbLonAntDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLonAntDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbLonAntDirection.FormattingEnabled = true;
            this.cbLonAntDirection.Location = new System.Drawing.Point(107, 83);
            this.cbLonAntDirection.Name = "cbLonAntDirection";
            this.cbLonAntDirection.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbLonAntDirection.Size = new System.Drawing.Size(38, 21);
            this.cbLonAntDirection.TabIndex = 3;
            // 
            // btnRefPos
            // 
            this.btnRefPos.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRefPos.Location = new System.Drawing.Point(9, 170);
            this.btnRefPos.Name = "btnRefPos";
            this.btnRefPos.Size = new System.Drawing.Size(136, 23);
            this.btnRefPos.TabIndex = 5;
            this.btnRefPos.Text = "Set Reference Position";
            this.btnRefPos.UseVisualStyleBackColor = true;
            this.btnRefPos.Click += new System.EventHandler(this.btnRefPos_Click);
            // 
            // cbLatAntDirection
            // 
            this.cbLatAntDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLatAntDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbLatAntDirection.FormattingEnabled = true;
            this.cbLatAntDirection.Location = new System.Drawing.Point(107, 31);
            this.cbLatAntDirection.Name = "cbLatAntDirection";
            this.cbLatAntDirection.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbLatAntDirection.Size = new System.Drawing.Size(38, 21);
            this.cbLatAntDirection.TabIndex = 1;
            // 
            // mtbLatAnt
            // 
            this.mtbLatAnt.BeepOnError = true;
            this.mtbLatAnt.Culture = new System.Globalization.CultureInfo("en-US");
            this.mtbLatAnt.Location = new System.Drawing.Point(6, 32);
            this.mtbLatAnt.Mask = "0000.0000000";
            this.mtbLatAnt.Name = "mtbLatAnt";
            this.mtbLatAnt.RejectInputOnFirstFailure = true;
            this.mtbLatAnt.ResetOnSpace = false;
            this.mtbLatAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.mtbLatAnt.Size = new System.Drawing.Size(95, 20);
            this.mtbLatAnt.TabIndex = 0;
            this.mtbLatAnt.TextChanged += new System.EventHandler(this.mtbLatAnt_TextChanged);
            // 
            // labelAntLat
            // 
            this.labelAntLat.AutoSize = true;
            this.labelAntLat.Location = new System.Drawing.Point(3, 16);
            this.labelAntLat.Name = "labelAntLat";
            this.labelAntLat.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelAntLat.Size = new System.Drawing.Size(64, 13);
            this.labelAntLat.TabIndex = 5;
            this.labelAntLat.Text = "Ant Latitude";
            // 
            // mtbLonAnt
            // 
            this.mtbLonAnt.BeepOnError = true;
            this.mtbLonAnt.Culture = new System.Globalization.CultureInfo("en-US");
            this.mtbLonAnt.Location = new System.Drawing.Point(9, 84);
            this.mtbLonAnt.Mask = "00000.0000000";
            this.mtbLonAnt.Name = "mtbLonAnt";
            this.mtbLonAnt.ResetOnSpace = false;
            this.mtbLonAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.mtbLonAnt.Size = new System.Drawing.Size(92, 20);
            this.mtbLonAnt.TabIndex = 2;
            this.mtbLonAnt.TextChanged += new System.EventHandler(this.mtbLonAnt_TextChanged);
            // 
            // labelAntLon
            // 
            this.labelAntLon.AutoSize = true;
            this.labelAntLon.Location = new System.Drawing.Point(6, 68);
            this.labelAntLon.Name = "labelAntLon";
            this.labelAntLon.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelAntLon.Size = new System.Drawing.Size(73, 13);
            this.labelAntLon.TabIndex = 4;
            this.labelAntLon.Text = "Ant Longitude";
            // 
            // FormPVT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(696, 575);
            this.Controls.Add(this.PANEL_PVT_REF);
            this.Controls.Add(this.PANEL_PVT);
            this.Name = "FormPVT";
            this.ShowIcon = false;
            this.Text = "PVT";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.Load += new System.EventHandler(this.FormPVT_Load);
            this.PANEL_PVT_REF.ResumeLayout(false);
            this.CoordFormat.ResumeLayout(false);
            this.CoordFormat.PerformLayout();
            this.gbRefPos.ResumeLayout(false);
            this.gbRefPos.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion InitializeComponent

        #region Local fields
        /// <summary>
        /// Designer controls; PANEL_PVT holds the grid that LocateGraph rebuilds, and PANEL_PVT_REF
        /// holds the reference position and coordinate format groups.
        /// </summary>
        private System.Windows.Forms.Panel PANEL_PVT;
        private System.Windows.Forms.Panel PANEL_PVT_REF;
        private System.Windows.Forms.GroupBox gbRefPos;
        private System.Windows.Forms.TextBox tbHeightAnt;
        private System.Windows.Forms.Label labelAntHeight;
        private System.Windows.Forms.ComboBox cbLonAntDirection;
        private System.Windows.Forms.Button btnRefPos;
        private System.Windows.Forms.ComboBox cbLatAntDirection;
        private System.Windows.Forms.MaskedTextBox mtbLatAnt;
        private System.Windows.Forms.Label labelAntLat;
        private System.Windows.Forms.MaskedTextBox mtbLonAnt;
        private System.Windows.Forms.Label labelAntLon;
        private System.Windows.Forms.ToolTip toolTip_PVTREF;
        private System.Windows.Forms.Button btnSaveRefPos;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox CoordFormat;
        private System.Windows.Forms.RadioButton rbDecDeg;
        private System.Windows.Forms.RadioButton rbMinDec;
        #endregion Local fields

        //! @endcond

    }
}
