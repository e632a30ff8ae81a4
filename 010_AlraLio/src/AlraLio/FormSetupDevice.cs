/*
 * Dialog that creates or edits a rover GNSS device description: its name, chip type, a three-part
 * binary image version, up to three serial ports (control, debug, assistance) and the decoders for
 * the control port. The constructor picks the mode: a null identity starts a fresh
 * RoverStationIdentity with default widgets, while a given identity is shown in the widgets for
 * editing. The version digits and the hardware-type combo are kept in step by their change
 * handlers, and each change regenerates the device name from the type, the version and the rover
 * count. On OK, new mode first runs checkValuesForm; UpdateDeviceWithValueForm then writes the
 * widget values into RoverIdentity, which the caller reads once the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Text;

using Tools.Data;
using Tools;
using System.IO.Ports;
using drarovel;

using AlraLio.Controls;

using GNSSStationCore;
using static GNSSStationCore.GNSSStationAssistance;
using static GNSSStationCore.GSM;
using Decoder = GNSSStationCore.Decoder;



namespace AlraLio
{
    public partial class FormSetupDevice : Form
    {
        /// <summary>
        /// Error logger for this form; btnOk_Click and UpdateDeviceWithValueForm report caught
        /// exceptions through it.
        /// </summary>
        readonly static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.DEVICE, Vortex.Collect);

        /// <summary>
        /// Each value is an index into vecMessage, so the two must be kept in the same order.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_BTN_OK_CLICK = 0,
        }
        /// <summary>
        /// Format strings for logged errors; {0} receives the exception message.
        /// </summary>
        static String[] vecMessage = new String[] {
                                                    "Exception in function btnOk_Click: [{0}]",
                                                  };
        /// <summary>
        /// Port editors for the three tab pages; they are built in both modes, and their LoadChoice
        /// result (null when nothing usable is chosen) feeds validation and saving.
        /// </summary>
        private UARTSetup UARTSetupCTRL = null;
        private UARTSetup UARTSetupDEBUG = null;
        private UARTSetup UARTSetupASSISTANCE = null;

        private TSerialPortManagement objSerialPortTemp;
        /// <summary>
        /// True when editing an existing rover; btnOk_Click then skips checkValuesForm.
        /// </summary>
        private bool Update_ongoing;

        /// <summary>
        /// Cached "d1.d2.d3" text of the version digits, built by BuildBinaryImageVersion or
        /// UpdateBinaryImageVersion and used in the device name.
        /// </summary>
        private string _BinImVersion;
        private string _HWType;
        private string _NMEAVersion;

		static string[] arrayProtocol    = new String [] { "Binary", "NMEA" };

        static string[] arrayBaudRate    = new String [] { "110", "300", "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200", "230400", "460800", "921600" };

        /// <summary>
        /// Maps each baud-rate string to its position in arrayBaudRate, e.g. "9600" to 5; the two
        /// must stay aligned.
        /// </summary>
        static Dictionary<string, int> DBaudRate = new Dictionary<string, int>()
                                                            { { "110" , 0} ,
                                                              { "300" , 1} ,
                                                              { "1200" , 2} ,
                                                              { "2400" , 3} ,
                                                              { "4800" , 4} ,
                                                              { "9600" , 5} ,
                                                              { "19200" , 6} ,
                                                              { "38400" , 7} ,
                                                              { "57600" , 8} ,
                                                              { "115200" , 9} ,
                                                              { "230400" , 10} ,
                                                              { "460800" , 11} ,
                                                              { "921600" , 12} 
                                                          };

        static string[] arrayDataBits = new String[] { "5", "6", "7", "8" };
        /// <summary>
        /// Maps each data-bits string to its position in arrayDataBits, e.g. "8" to 3.
        /// </summary>
        static Dictionary<string, int> DDataBits = new Dictionary<string, int>()
                                                            { { "5" , 0} ,
                                                              { "6" , 1} ,
                                                              { "7" , 2} ,
                                                              { "8" , 3}
                                                          };

        static string[] arrayParity      = new String [] { "None", "Odd", "Even", "Mark", "Space" };
        /// <summary>
        /// Maps each parity name to its position in arrayParity, e.g. "Even" to 2.
        /// </summary>
        static Dictionary<string, int> DParity = new Dictionary<string, int>()
                                                            { { "None" , 0} ,
                                                              { "Odd" , 1} ,
                                                              { "Even" , 2} ,
                                                              { "Mark" , 3} ,
                                                              { "Space" , 4} 
                                                          };

        static string[] arrayStopBits    = new String [] { "None", "One", "Two", "OnePointFive" };
        /// <summary>
        /// Maps each stop-bits name to its position in arrayStopBits, e.g. "Two" to 2.
        /// </summary>
        static Dictionary<string, int> DStopBits = new Dictionary<string, int>()
                                                            { { "None" , 0} ,
                                                              { "One" , 1} ,
                                                              { "Two" , 2} ,
                                                              { "OnePointFive" , 3} 
                                                          };

        public FormSetupDevice(RoverStationIdentity RoverID = null)
        {
            InitializeComponent();

            // On crée un objet pour le port serie, il servira à chercher les ports existants
            objSerialPortTemp = new TSerialPortManagement(true);

            // New mode: the defaults come from a freshly constructed identity, including the ports
            // handed to the UARTSetup editors.
            if (RoverID == null)
            {
                Update_ongoing = false;
                RoverIdentity = new RoverStationIdentity();
                MyInitializeComponent();
            }
            else
            {
                // Edit mode works on the caller's own object, so a successful OK changes it in
                // place.
                Update_ongoing = true;
                RoverIdentity = RoverID;
                UARTSetupCTRL = new UARTSetup(RoverIdentity.MainSerial);
                UARTSetupDEBUG = new UARTSetup(RoverIdentity.SecondserialSettings);
                UARTSetupASSISTANCE = new UARTSetup(RoverIdentity.AssistancePort);
                // The port editor goes into row 1 of the table layout, under the protocol panel in
                // row 0; the debug editor is added directly to its tab page.
                TLP_CTRL.Controls.Add(UARTSetupCTRL, 0, 1);
                DEBUG.Controls.Add(UARTSetupDEBUG);
                TLP_ASSISTANCE.Controls.Add(UARTSetupASSISTANCE, 0, 1);
                PopulateWidgetValues();
            }
        }

        private void BinImDigit1_ValueChanged(object sender, EventArgs e)
        {
            // The Focused check limits the update to edits made by the user, so programmatic
            // assignments, such as those in cbHWType_SelectedIndexChanged, do not rebuild the
            // version and the name here.
            if (BinImDigit1.Focused)
            {
                BuildBinaryImageVersion();
                // The new rover will be number Count + 1, e.g. D3 when two rovers exist.
                BuildDeviceName(AppSession.GetApplicationSession().LstRovers.Count + 1);
            }
        }

        private void BinImDigit2_ValueChanged(object sender, EventArgs e)
        {
            if (BinImDigit2.Focused)
            {
                BuildBinaryImageVersion();
                BuildDeviceName(AppSession.GetApplicationSession().LstRovers.Count + 1);
            }
        }

        private void BinImDigit3_ValueChanged(object sender, EventArgs e)
        {
            // This handler has no focus check, so any assignment to the third digit, including
            // those in PopulateWidgetValues, rebuilds the version and the name.
            BuildBinaryImageVersion();
            BuildDeviceName(AppSession.GetApplicationSession().LstRovers.Count + 1);
        }

        private void cbHWType_SelectedIndexChanged(object sender, EventArgs e)
        {
                // Maps the chosen chip family to its major image number; the digit handler does
                // not react because the combo, not the digit, has focus.
                switch ((sender as ComboBox).Text)
                {
                    case "TESEO2_STA8088":
                        BinImDigit1.Value = 3;  // "Major" TESEO2 image version
                        break;
                    case "TESEO3_STA8089":
                    case "TESEO3_STA8090":
                    case "TESEO3_LIV":
                        BinImDigit1.Value = 4;  // "Major" TESEO3 image version
                        break;
                    case "TESEO5":
                        BinImDigit1.Value = 5;  // "Major" TESEO5 image version
                        break;
                    default:
                        break;
                }

            // Only reformats _BinImVersion; unlike BuildBinaryImageVersion it leaves the combo
            // text alone, so it does not overwrite the type just chosen.
            UpdateBinaryImageVersion();

            // Version digits mean nothing for an unknown chip, so they are locked; any other type
            // unlocks them.
            if (_HWType == "Unknown")
            {
                BinImDigit1.Enabled = false;
                BinImDigit2.Enabled = false;
                BinImDigit3.Enabled = false;
            }
            else
            {
                BinImDigit1.Enabled = true;
                BinImDigit2.Enabled = true;
                BinImDigit3.Enabled = true;
            }

            BuildDeviceName(AppSession.GetApplicationSession().LstRovers.Count + 1);
        }

        private void cbNMEAVersion_TextUpdate(object sender, EventArgs e)
        {
            _NMEAVersion = (sender as ComboBox).Text;
        }

        /// <summary>
        /// Formats the three digits with dots (4, 5, 1 gives "4.5.1") and selects the chip type
        /// matching the first digit; 4 selects TESEO3_STA8090 unless TESEO3_LIV is already chosen,
        /// and never selects TESEO3_STA8089.
        /// </summary>
        private void BuildBinaryImageVersion()
        {
            // Example: digits 5, 0, 2 give "5.0.2" and set the combo to TESEO5; a first digit
            // other than 3, 4 or 5 only formats the string.
            StringBuilder strBinImgVersion = new StringBuilder();

            int iBinImVerDigit1 = (int)BinImDigit1.Value;
            int iBinImVerDigit2 = (int)BinImDigit2.Value;
            int iBinImVerDigit3 = (int)BinImDigit3.Value;
            strBinImgVersion.AppendFormat("{0}.{1}.{2}", iBinImVerDigit1, iBinImVerDigit2, iBinImVerDigit3);

            switch (iBinImVerDigit1)
            {
                case 3:
                    cbHWType.Text = "TESEO2_STA8088";
                    break;
                case 4:
                    if (cbHWType.Text != "TESEO3_LIV")
                        cbHWType.Text = "TESEO3_STA8090";
                    break;
                case 5:
                    cbHWType.Text = "TESEO5";
                    break;
                default:
                    break;
            }

            _BinImVersion = strBinImgVersion.ToString();
        }

        private void UpdateBinaryImageVersion()
        {
            StringBuilder strBinImgVersion = new StringBuilder();

            int iBinImVerDigit1 = (int)BinImDigit1.Value;
            int iBinImVerDigit2 = (int)BinImDigit2.Value;
            int iBinImVerDigit3 = (int)BinImDigit3.Value;
            strBinImgVersion.AppendFormat("{0}.{1}.{2}", iBinImVerDigit1, iBinImVerDigit2, iBinImVerDigit3);

            _BinImVersion = strBinImgVersion.ToString();
        }

        /// <summary>
        /// Writes a generated name into tbNameDevice, e.g. type TESEO3_STA8090, version 4.5.1 and
        /// nb_device 3 give "TESEO3_STA8090_v4.5.1_D3".
        /// </summary>
        private void BuildDeviceName(int nb_device)
        {
            // Build initial device name

            StringBuilder strNewDevice = new StringBuilder();

            // The type is captured before BuildBinaryImageVersion may change the combo text, so
            // the name uses the type as it was on entry.
            _HWType = cbHWType.Text;

            if (_HWType == "Unknown")
            {
                // An unknown chip gets the fixed version "3.0.0" and a plain name such as
                // "Device3".
                _BinImVersion = UNKNOW_DEVICE_BIN_IM_VERSION;
                strNewDevice.AppendFormat("Device{0}", nb_device);
            }
            else
            {
                // The version is rebuilt, which may also reset the combo to the family of the
                // first digit, when it was never built or its major digit does not match the type.
                if(_BinImVersion == null || !CheckHWTypeVsBinImg())
                    BuildBinaryImageVersion();
                strNewDevice.AppendFormat("{0}_v{1}_D{2}", _HWType, _BinImVersion, nb_device);
            }

            tbNameDevice.Text = strNewDevice.ToString();
        }

        /// <summary>
        /// Returns true only when the major digit fits _HWType: 3 for TESEO2_STA8088, 4 for the two
        /// STA8089/STA8090 types, 5 for TESEO5, or a GENERIC type still on "3.0.0". Any other type,
        /// e.g. TESEO3_LIV, gives false, so BuildDeviceName rebuilds the version every time for it.
        /// </summary>
        private bool CheckHWTypeVsBinImg()
        {
            bool HWTypeVsBinaryImage = false;

            switch (_HWType)
            {
                case "TESEO2_STA8088":
                    if ((int)BinImDigit1.Value == 3) // 8088 HW -> TESEO2 SW
                        HWTypeVsBinaryImage = true;
                    break;
                case "TESEO3_STA8089":
                case "TESEO3_STA8090":
                    if ((int)BinImDigit1.Value == 4) // 8090 HW -> TESEO3 SW
                        HWTypeVsBinaryImage = true;
                    break;
                case "TESEO5":
                    if ((int)BinImDigit1.Value == 5) // TESEO5 HW -> TESEO5 SW
                        HWTypeVsBinaryImage = true;
                    break;
                case "GENERIC":
                    if (_BinImVersion == UNKNOW_DEVICE_BIN_IM_VERSION) //unknown image version for unknown types
                    {
                        HWTypeVsBinaryImage = true;
                    }
                    break; 
                default:
                    break;                    
            }

            return HWTypeVsBinaryImage;
        }

        /// <summary>
        /// Shared by the three "Add" boxes: each box's Tag holds the Name of its tab page
        /// ("CONTROLE", "DEBUG", "ASSISTANCE"), and ContainsKey looks the page up by that Name.
        /// </summary>
        private void cbAddNmeaPort_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (sender as CheckBox);
            if (CONTROL.TabPages.ContainsKey((string) cb.Tag))
            {
                // Checking a box enables and brings forward its page; unchecking disables the page
                // but leaves the current selection as it is.
                CONTROL.TabPages[(string)cb.Tag].Enabled = cb.Checked;
                if (cb.Checked)
                {
                    CONTROL.SelectedTab = CONTROL.TabPages[(string)cb.Tag];
                }
            }
        }

        #region private method: GUI
        /// <summary>
        /// Default values come before the default selection, because the selection step disables
        /// the tab pages and resets checkboxes that the value step sets up.
        /// </summary>
        private void MyInitializeComponent()
        {
            initializeWidgetDefaultValues();
            initializeWidgetDefaultSelection();
        }

        /// <summary>
        /// Copies an existing identity into the widgets in edit mode; the checkbox and digit
        /// assignments fire their change handlers.
        /// </summary>
        private void PopulateWidgetValues()
        {
            if (RoverIdentity.MainDecoders != null)
            {
                // If both NMEA versions are stored, the 4.10 assignment comes second and its
                // handler unchecks 3.x, so only 4.10 ends up checked.
                if (RoverIdentity.MainDecoders.Contains<Decoder.DECODER_TYPE>(Decoder.DECODER_TYPE.RTCM_3_5))
                    cb_rtcm35.Checked = true;
                if (RoverIdentity.MainDecoders.Contains<Decoder.DECODER_TYPE>(Decoder.DECODER_TYPE.NMEA_3_X))
                    cb_nmea3x.Checked = true;
                if (RoverIdentity.MainDecoders.Contains<Decoder.DECODER_TYPE>(Decoder.DECODER_TYPE.NMEA_4_10))
                    cb_nmea410.Checked = true;
                if (RoverIdentity.MainDecoders.Contains<Decoder.DECODER_TYPE>(Decoder.DECODER_TYPE.DEBUG))
                    cb_debug.Checked = true;
            }
            
            // Each "Add" box reflects whether the matching port settings exist; checking one
            // enables and selects its tab through cbAddNmeaPort_CheckedChanged.
            cbAddNmeaPort.Checked = RoverIdentity.MainSerial != null ? true : false;
            cbAddDebugPort.Checked = RoverIdentity.SecondserialSettings != null ? true : false;
            cbAddAssistance.Checked = RoverIdentity.Assistance;

            if(RoverIdentity.Product.GetBinaryImageVersion != null)
            {
                if (RoverIdentity.Product.GetBinaryImageVersion.VersionNumbers.Count() >= 3)
                {
                    // NumericUpDown rejects values outside its range with
                    // ArgumentOutOfRangeException: the first digit must be at least 3, and each
                    // digit at most the default maximum of 100.
                    BinImDigit1.Value = RoverIdentity.Product.GetBinaryImageVersion.VersionNumbers[0];
                    BinImDigit2.Value = RoverIdentity.Product.GetBinaryImageVersion.VersionNumbers[1];
                    BinImDigit3.Value = RoverIdentity.Product.GetBinaryImageVersion.VersionNumbers[2];
                }
                else
                {
                    // With fewer than three stored numbers the digits keep their designer values
                    // and are locked, so they cannot be edited.
                    BinImDigit1.Enabled = false;
                    BinImDigit2.Enabled = false;
                    BinImDigit3.Enabled = false;
                }

                cbHWType.Text = RoverIdentity.Product.GetProductID.ToString();

                // The stored name is assigned after the digit and type assignments, whose handlers
                // regenerate the name, so the saved name wins; it is then locked against editing.
                tbNameDevice.Text = RoverIdentity.RoverName;
                tbNameDevice.Enabled = false;
            }
        }

        /// <summary>
        /// Version given to unknown chips; CheckHWTypeVsBinImg also accepts it for GENERIC.
        /// </summary>
        private const string UNKNOW_DEVICE_BIN_IM_VERSION = "3.0.0";

        private void initializeWidgetDefaultValues()
        {
            // Runs before the combo list is filled, so the name is built from the designer text of
            // cbHWType.
            BuildDeviceName(AppSession.GetApplicationSession().LstRovers.Count + 1);

            #region display Product list into cbHWType and set default product

            // Each name of the ST_Product.product enum becomes a choice; UpdateDeviceWithValueForm
            // later maps the chosen text back through ST_Product.DString2Product.
            var result = Enum.GetNames(typeof(ST_Product.product)).ToList();
            foreach (var item in result)
            {
                cbHWType.Items.Add(item);
            }

            #endregion

            cbAddNmeaPort.Checked = false;
            cbAddDebugPort.Checked = false;
            cbAddAssistance.Checked = false;

            UARTSetupCTRL = new UARTSetup(RoverIdentity.MainSerial);
            UARTSetupDEBUG = new UARTSetup(RoverIdentity.SecondserialSettings);
            UARTSetupASSISTANCE = new UARTSetup(RoverIdentity.AssistancePort);
            TLP_CTRL.Controls.Add(UARTSetupCTRL, 0, 1);
            DEBUG.Controls.Add(UARTSetupDEBUG);
            TLP_ASSISTANCE.Controls.Add(UARTSetupASSISTANCE, 0, 1);
        }

        /// <summary>
        /// Leaves a new device with no ports and the NMEA 3.x decoder preselected.
        /// </summary>
        private void initializeWidgetDefaultSelection()
        {
            cbAddNmeaPort.Checked = false;
            cbAddDebugPort.Checked = false;
            cbAddAssistance.Checked = false;

			// Checking 3.x also unchecks 4.10 through cb_nmea3x_CheckedChanged.
			cb_nmea3x.Checked = true;
            
            // Pages are disabled explicitly because setting an already unchecked box to false
            // raises no CheckedChanged, so the shared handler would not disable them.
            foreach (var item in CONTROL.TabPages)
			{
                (item as TabPage).Enabled = false;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            String strWarning = "";
            try
            {
                // In edit mode checkValuesForm is not run, and the dialog returns OK only when
                // UpdateDeviceWithValueForm succeeds, Ignore otherwise.
                if (Update_ongoing)
                {
                    // Setting DialogResult on a modal form closes it, so a result is set only when
                    // saving has run; a failed validation leaves the dialog open.
                    this.DialogResult = UpdateDeviceWithValueForm() ? DialogResult.OK : DialogResult.Ignore;
                }
                else if (checkValuesForm(ref strWarning))
                {
                    if (UpdateDeviceWithValueForm()) // is there any incoherent ?
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.Ignore;
                    }
                }
                else
                {
                    // In new mode a failed check shows the warning and keeps the dialog open with
                    // nothing written to RoverIdentity.
                    showWarningMessageBox(strWarning);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the vecMessage format and the dialog stays open.
                String message = String.Format(vecMessage[(int)EVecMessage.E_EXC_BTN_OK_CLICK], ex.Message);
                log.SetError(message);
            }


        }

        /// <summary>
        /// Writes the widget values into RoverIdentity and returns false if any step throws; values
        /// assigned before the failing step remain in the object.
        /// </summary>
        private bool UpdateDeviceWithValueForm()
        {
            try
            {

                RoverIdentity.RoverName = tbNameDevice.Text;
                // The combo text must be a key of DString2Product; an unknown text throws and the
                // method returns false.
                RoverIdentity.Product = new TeseoInfo(ST_Product.DString2Product[cbHWType.Text],
                    new VersionNumber() { VersionNumbers = new List<int>() { (int)BinImDigit1.Value, (int)BinImDigit2.Value, (int)BinImDigit3.Value } });

                // Turning the control port off clears MainSerial but keeps the previous
                // MainDecoders; with the port on, the decoder list is rebuilt from the four
                // checkboxes.
                if (!cbAddNmeaPort.Checked)
                    RoverIdentity.MainSerial = null;
                else
                {
                    RoverIdentity.MainSerial = UARTSetupCTRL.LoadChoice();
                    RoverIdentity.MainDecoders = new List<Decoder.DECODER_TYPE>();
                    if (cb_rtcm35.Checked)
                        RoverIdentity.MainDecoders.Add(Decoder.DECODER_TYPE.RTCM_3_5);
                    if (cb_nmea3x.Checked)
                        RoverIdentity.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_3_X);
                    if (cb_nmea410.Checked)
                        RoverIdentity.MainDecoders.Add(Decoder.DECODER_TYPE.NMEA_4_10);
                    if (cb_debug.Checked)
                        RoverIdentity.MainDecoders.Add(Decoder.DECODER_TYPE.DEBUG);
                }

                if (!cbAddDebugPort.Checked)
                    RoverIdentity.SecondserialSettings = null;
                else
                {
                    RoverIdentity.SecondserialSettings = UARTSetupDEBUG.LoadChoice();
                    // The debug port always gets the single DEBUG decoder.
                    RoverIdentity.SecondDecoders = new List<Decoder.DECODER_TYPE>() { (Decoder.DECODER_TYPE.DEBUG) };
                }
                // Assistance is saved only with a chosen name; otherwise only the flag is cleared
                // and AssistanceName and AssistancePort keep their old values.
                if (!cbAddAssistance.Checked || cb_assistancename.Text == "")
                {
                    RoverIdentity.Assistance = false;
                }
                else
                {
                    RoverIdentity.AssistanceName = cb_assistancename.Text;
                    RoverIdentity.AssistancePort = UARTSetupASSISTANCE.LoadChoice();
                    RoverIdentity.Assistance = true;
                }

            }
            catch (Exception ex)
            {
                log.SetError(ex);
                return false;
            }
            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, so the caller still sees Cancel after this
            // Close.
            this.Close();
        }

        /// <summary>
        /// Returns true only if the name is non-empty, no existing rover has it (case-insensitive:
        /// "rover1" matches "Rover1"), at least one port box is checked and each checked port's
        /// LoadChoice is non-null. tbNotEmpty serves as the overall result flag.
        /// </summary>
        private bool checkValuesForm(ref string strWarning)
        {
            bool tbNotEmpty = false;
            bool deviceExists = false;

            // An empty name returns false and leaves strWarning as it was, so btnOk_Click shows
            // that text in the warning box.
            if (tbNameDevice.Text != "")
            {
                tbNotEmpty = true;
                // Stops at the first match; the Update_ongoing condition skips the scan in edit
                // mode.
                for (int i = 0; i < AppSession.GetApplicationSession().LstRovers.Count && (!deviceExists) && !Update_ongoing; i++)
                // If Device Name is not the same as before OR if Update is not ongoing
                {
                    if (String.Compare(tbNameDevice.Text, AppSession.GetApplicationSession().LstRovers[i], true) == 0) // If device with same name already exists
                    {
                        deviceExists = true;
                        tbNotEmpty = false;
                        strWarning = DataArray.vecData[(int)DataArray.EVecData.E1_SAME_STATION_NAME];
                    }
                }

                if (tbNotEmpty)
                {
                    // We check if both ComboBox are ok (port and baudrate must be valid)
                    if (cbAddNmeaPort.Checked || cbAddDebugPort.Checked || cbAddAssistance.Checked)
                    {
                        if (cbAddNmeaPort.Checked && UARTSetupCTRL.LoadChoice() == null)
                        {
                            tbNotEmpty = false;
                        }
                        if (tbNotEmpty && cbAddDebugPort.Checked && UARTSetupDEBUG.LoadChoice() == null)
                        {
                            tbNotEmpty = false;
                        }
                        if (!tbNotEmpty)
                            strWarning = DataArray.vecData[(int)DataArray.EVecData.E1_NICK_COM_DATA];
                        // The assistance check runs only when the control and debug checks passed,
                        // and every port failure yields the same E1_NICK_COM_DATA warning.
                        if (tbNotEmpty && cbAddAssistance.Checked && UARTSetupASSISTANCE.LoadChoice() == null)
                        {
                            tbNotEmpty = false;
                        }
                        if (!tbNotEmpty)
                            strWarning = DataArray.vecData[(int)DataArray.EVecData.E1_NICK_COM_DATA];
                    }
                    else
                    {
                        // No COM port is selected, check if we can add a device with no serial ports
                        tbNotEmpty = false;
                        strWarning = DataArray.vecData[(int)DataArray.EVecData.E1_NICK_COM_DATA];
                    }
                }
            }

            return tbNotEmpty;
        }

        private void showWarningMessageBox(string strMessage)
        {
            MessageBox.Show(strMessage, DataArray.vecData[(int)DataArray.EVecData.E1_NICK_ERROR_MESSAGE_BOX],
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        #endregion

        #region public property

        private RoverStationIdentity RoverStationIdentity { get; set; }
		/// <summary>
		/// The identity being created or edited; the caller reads it after the dialog returns OK.
		/// </summary>
		public RoverStationIdentity RoverIdentity {get;private set;}
        #endregion

        /// <summary>
        /// Checking 3.x unchecks 4.10 and vice versa, so at most one NMEA version is selected; both
        /// may be left unchecked. Unchecking the other box does nothing in its handler, so the two
        /// do not loop.
        /// </summary>
        private void cb_nmea3x_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_nmea3x.Checked)
                cb_nmea410.Checked = false;
        }

        private void cb_nmea410_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_nmea410.Checked)
                cb_nmea3x.Checked = false;
        }

        /// <summary>
        /// Fills the assistance name list the first time the tab control receives focus; the
        /// Items.Count guard prevents duplicates, and an empty result from the manager means it is
        /// tried again on the next entry.
        /// </summary>
        private void tabControlPort_Enter(object sender, EventArgs e)
        {
            if (cb_assistancename.Items.Count == 0)
            {
                var assistanceInformationsList = Manager.GetAssistanceInformations();
                foreach (var assistanceInformations in assistanceInformationsList)
                {
                    cb_assistancename.Items.Add(assistanceInformations.StationName);
                }
            }
        }

        private void cb_rtcm35_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
