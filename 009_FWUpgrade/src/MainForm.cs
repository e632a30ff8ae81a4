/*
 * Sends a firmware image to a target device over a serial link, either a plain UART or a USB
 * serial port found through WMI, and can afterwards read its flash back into a file. The user
 * loads a word-aligned image, and its size and CRC go into a 20-byte ImageOptions block. Start
 * opens the port, wraps its BaseStream in the shared writer and reader, freezes the form and runs
 * the UART or USB background worker. That worker steps through the upgrade command where needed,
 * synchronisation, the options block, the erases and 16 KiB block programming, waiting for a 0xCC
 * byte after most steps. Its completed handler closes the streams, restores the controls and
 * reports the outcome. WMI watchers and a FileSystemWatcher feed port-list and image changes back
 * onto the UI thread.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FWUpgrade.Properties;
using Microsoft.Win32.SafeHandles;

#endregion

namespace FWUpgrade
{
    /// <summary>
    /// Every protocol method shares the serialPort, writer, reader and imageStream fields. Workers
    /// run on pool threads and handlers on the UI thread, and nothing locks these fields, so
    /// FreezeAllControls disables the inputs that would change them while a run is active.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Signature used with BeginInvoke to add a port entry on the UI thread. AddCOMPort,
        /// AddedCDCPort and AddedUSBReceiver all match it.
        /// </summary>
        public delegate void AddCOMPortDelegate(string comNumber, string comDescription);

        /// <summary>
        /// Signature used with BeginInvoke to run RemoveCOMPort on the UI thread from a WMI
        /// deletion event.
        /// </summary>
        public delegate void RemoveCOMPortDelegate(string comName);

        public delegate void UpdateUSBComboBoxDelegate(string comName, string deviceID);

        #region

        /// <summary>
        /// ProgramFlashMemory sets this once every block has been written. The completed handlers
        /// start a flash dump only when it is true, and upgrade_button_Click clears it before each
        /// run.
        /// </summary>
        private bool dumpAllowed;

        /// <summary>
        /// The dump completed handler closes the form when this is true. MainFormInit sets it to
        /// false.
        /// </summary>
        private bool isCommandLine;

        /// <summary>
        /// Set by the Stop button. While it is true, the completed handlers show neither a result
        /// dialog nor an error dialog. Each Start clears it.
        /// </summary>
        private bool cancelled;

        /// <summary>
        /// Index of the selected USB port, captured at Start. AddedCDCPort and AddedUSBReceiver
        /// replace the entry at this index in both comPortList and the combo box.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// CRC of the loaded image as computed by UpdateSizeAndCRC. The same value is copied into
        /// imageOptions.firmwareCRC.
        /// </summary>
        private uint crc32;

        /// <summary>
        /// Byte length of the loaded image. It also fixes how many bytes the dump worker reads back
        /// from the device.
        /// </summary>
        private int fileSize;

        /// <summary>
        /// Download rate in bits per second. WriteImageOptions switches the port to it after the
        /// options block is sent, and imageOptions.baudRate holds the matching code.
        /// </summary>
        private int baudRate;

        private Utilities mainForm_util = new Utilities();

        private string currentComDescription = "";

        /// <summary>
        /// Rates tried by DetectNMEABaudRate, in this order. A receiver at 9600 is found on the
        /// ninth try, after eight earlier attempts that each cost up to one second.
        /// </summary>
        private int[] nmeaBaud = { 115200, 921600, 460800, 230400, 57600, 38400, 19200, 14400, 9600, 4800 };

        /// <summary>
        /// Path of the image as last accepted. ProgramFlashMemory reopens this file by name, so
        /// programming sends the file's contents as they are at run time. It is empty when no valid
        /// image is loaded.
        /// </summary>
        private string fileName = "";

        /// <summary>
        /// Writer and reader over serialPort.BaseStream, created again whenever the port is opened
        /// or reopened. Closing either one also closes the underlying stream.
        /// </summary>
        private BinaryWriter writer;

        private BinaryReader reader;

        /// <summary>
        /// Reopened by each image loader and by ProgramFlashMemory, and reused as the output file
        /// during a dump. The completed handlers and Stop close it.
        /// </summary>
        private Stream imageStream;

        /// <summary>
        /// Set when the image file changes or is renamed while any worker is busy.
        /// WakeUpAllControls then reloads the image once.
        /// </summary>
        private bool imageChangedWhileBusy;

        /// <summary>
        /// Watch for serial ports appearing and disappearing. They are started only for USB mode
        /// and are paused during a USB run, so the port list stays fixed while the device's port
        /// changes.
        /// </summary>
        private ManagementEventWatcher watcherCreation;

        private ManagementEventWatcher watcherDeletion;

        /// <summary>
        /// Selected NMEA rate as combo text, either "Auto" or a number that the UART worker parses.
        /// </summary>
        private string nmeaBaudRate = "";

        /// <summary>
        /// Controls disabled by FreezeAllControls. WakeUpAllControls re-enables exactly these and
        /// leaves controls that were already disabled untouched.
        /// </summary>
        private ArrayList ctrlArray = new ArrayList();

        private ToolTip general_toolTip = new ToolTip();

        /// <summary>
        /// Options block sent to the device in WriteImageOptions. Its fields are kept current by
        /// the checkbox, combo and text handlers and by UpdateSizeAndCRC.
        /// </summary>
        private ImageOptions imageOptions;

        /// <summary>
        /// Ports known in USB mode, keyed by DeviceID and sorted by key. The combo box holds one
        /// entry per key in the same order, so a given index means the same port in both.
        /// </summary>
        private SortedList comPortList = new SortedList();

        /// <summary>
        /// WQL queries for Win32_SerialPort creation and deletion, which WMI polls within one
        /// second.
        /// </summary>
        private WqlEventQuery queryCreation = new WqlEventQuery();

        private WqlEventQuery queryDeletion = new WqlEventQuery();

        /// <summary>
        /// Both of these watchers use the creation query. Only the USB worker starts
        /// watcherCDCPort, and only while it waits for the CDC port.
        /// </summary>
        private ManagementEventWatcher watcherCDCPort;

        private ManagementEventWatcher watcherUSBReceiver;

        /// <summary>
        /// Set by AddedCDCPort once the CDC port is in place, and by Stop. The USB worker blocks on
        /// it.
        /// </summary>
        private AutoResetEvent cdcEvent = new AutoResetEvent(false);

        /// <summary>
        /// Set by AddedUSBReceiver and by Stop.
        /// </summary>
        private AutoResetEvent usbReceiverEvent = new AutoResetEvent(false);

        #endregion

        #region form controls

        private IContainer components;

        private ToolTip toolTip;

        private PictureBox logo_pictureBox;

        private Label about_label;

        private CheckBox dump_checkBox;

        private CheckBox eraseNvm_checkBox;

        private CheckBox programOnly_checkBox;

        private ContextMenuStrip contextMenuStrip1;

        private ToolStripMenuItem AddCodeSectionToolStripMenuItem;

        private ToolStripMenuItem RemoveCodeSectionToolStripMenuItem;

        private ToolStripMenuItem RemoveAllCodeSectionToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripMenuItem MoveUpCodeSectionToolStripMenuItem;

        private ToolStripMenuItem MoveDownCodeSectionToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripMenuItem changeDestinationAddressToolStripMenuItem;

        /// <summary>
        /// One port object is reused for every run. PortName and BaudRate are changed on it between
        /// protocol steps.
        /// </summary>
        private SerialPort serialPort;

        private OpenFileDialog openFlashFileDialog;

        private OpenFileDialog openFileDialog;

        private SaveFileDialog saveFileDialog;

        private System.Windows.Forms.Timer timer;

        private BackgroundWorker usb_backgroundWorker;

        private ToolStrip toolStrip;

        private ToolStripLabel toolStripLabel;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripProgressBar toolStripProgressBar;

        private RadioButton USBMode_radioButton;

        private RadioButton UARTMode_radioButton;

        private ComboBox outputPort_comboBox;

        private Label outputPort_label;

        private GroupBox firmwareOptions_groupBox;

        private GroupBox port_groupBox;

        private HelpProvider helpProvider1;

        private ToolStripLabel toolStripLabel1;

        private ToolStripSeparator toolStripSeparator4;

        private Button load_button;

        private TextBox firmwareName_textBox;

        private TextBox firmwareCRC_textBox;

        private TextBox firmwareSize_textBox;

        private Label firmwareCRC_label;

        private Label firmwareSize_label;

        private ComboBox baudRate_comboBox;

        private Label baudRate_label;

        private BackgroundWorker recover_backgroundWorker;

        /// <summary>
        /// load_button_Click sets Path and Filter to the loaded image file, so this watcher watches
        /// only that file.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;

        private SaveFileDialog Dump_saveFileDialog;

        private BackgroundWorker dump_backgroundWorker;

        private CheckBox recovery_checkBox;

        private BackgroundWorker uart_backgroundWorker;

        private Button start_button;

        private Button stop_button;

        private Panel upgrade_panel;

        private Label nvmSize_label;

        private TextBox eraseNVM_textBox;

        private CheckBox rts_checkBox;

        private CheckBox dtr_checkBox;

        private ComboBox nmeaBaudRate_comboBox;

        private Label nmeaBaudRate_label;

        #endregion

        #region main form methods

        public MainForm()
        {
            // MainFormInit must follow InitializeComponent, because it sets combo indexes whose
            // change handlers write into imageOptions.
            this.InitializeComponent();
            this.MainFormInit();
            // The designer checks UART mode, so construction builds the UART port list.
            // RestoreStatus may switch the mode afterwards.
            if (this.UARTMode_radioButton.Checked)
            {
                this.CheckForUARTPorts();
            }
            else if (this.USBMode_radioButton.Checked)
            {
                this.CheckForUSBPorts();
            }
            this.general_toolTip.AutoPopDelay = 5000;
            this.general_toolTip.InitialDelay = 1000;
            this.general_toolTip.ReshowDelay = 500;
            this.general_toolTip.ShowAlways = true;
            // Fixed NVM offset written into the options block.
            this.imageOptions.nvmAddressOffset = 1048576;
            // Converts kilobytes to bytes: the designer text "1024" gives 1024 * 1024 = 1048576.
            // RestoreStatus later replaces the text, and the TextChanged handler recomputes the
            // value.
            this.imageOptions.nvmSize = 1024 * Convert.ToInt32(this.eraseNVM_textBox.Text, 10);
            this.helpProvider1.SetShowHelp(this.outputPort_comboBox, true);
            this.helpProvider1.SetHelpString(this.outputPort_comboBox, "Enter the street address in this text box.");
            // WITHIN 1 makes WMI check for new Win32_SerialPort instances every second. The
            // deletion query mirrors this setup.
            this.queryCreation.EventClassName = "__InstanceCreationEvent";
            this.queryCreation.Condition = "TargetInstance ISA 'Win32_SerialPort'";
            this.queryCreation.WithinInterval = new TimeSpan(0, 0, 1);
            this.queryDeletion.EventClassName = "__InstanceDeletionEvent";
            this.queryDeletion.Condition = "TargetInstance ISA 'Win32_SerialPort'";
            this.queryDeletion.WithinInterval = new TimeSpan(0, 0, 1);
            this.watcherCreation = new ManagementEventWatcher(this.queryCreation);
            this.watcherCreation.Options.Timeout = new TimeSpan(0, 0, 1);
            this.watcherCreation.EventArrived += new EventArrivedEventHandler(this.InstanceCreation_EventHandler);
            this.watcherDeletion = new ManagementEventWatcher(this.queryDeletion);
            this.watcherDeletion.Options.Timeout = new TimeSpan(0, 0, 1);
            this.watcherDeletion.EventArrived += new EventArrivedEventHandler(this.InstanceDeletion_EventHandler);
            // The CDC and receiver watchers reuse the creation query but route events to different
            // handlers. Which watcher is running therefore decides how a new port is treated.
            this.watcherCDCPort = new ManagementEventWatcher(this.queryCreation);
            this.watcherCDCPort.Options.Timeout = new TimeSpan(0, 0, 1);
            this.watcherCDCPort.EventArrived += new EventArrivedEventHandler(this.InstanceCDCPort_EventHandler);
            this.watcherUSBReceiver = new ManagementEventWatcher(this.queryCreation);
            this.watcherUSBReceiver.Options.Timeout = new TimeSpan(0, 0, 1);
            this.watcherUSBReceiver.EventArrived += new EventArrivedEventHandler(this.InstanceUSBReceiver_EventHandler);
            // Only USB mode keeps the port list in step with hot-plug events. The mode click
            // handlers start and stop these two watchers.
            if (this.USBMode_radioButton.Checked)
            {
                this.watcherCreation.Start();
                this.watcherDeletion.Start();
            }
            // Runs last because it picks a saved port from the list that the steps above have
            // filled.
            this.RestoreStatus();
        }

        /// <summary>
        /// Initialization operations for main form
        /// </summary>
        private void MainFormInit()
        {
            this.isCommandLine = false;
            this.Text = "STA808x/9x Firmware Upgrade 3.3 ";
            // Default read timeout. Protocol steps override it, and DetectNMEABaudRate restores
            // this value when it finishes.
            this.serialPort.ReadTimeout = 2000;
            // Index 9 in the designer's list is "921600". Its change event sets baudRate to 921600
            // and imageOptions.baudRate to code 4.
            this.baudRate_comboBox.SelectedIndex = 9;
            // Index 0 is "Auto", so the UART worker detects the NMEA rate unless the user picks
            // one.
            this.nmeaBaudRate_comboBox.SelectedIndex = 0;

            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.UseFading = true;

            this.toolTip.SetToolTip(this.nmeaBaudRate_label, "UART baud rate used to send FW Upgrade command.\r\nSelect 'Auto' to automatically detect NMEA baud rate");
            this.toolTip.SetToolTip(this.nmeaBaudRate_comboBox, "UART baud rate used to send FW Upgrade command.\r\nSelect 'Auto' to automatically detect NMEA baud rate");

            this.mainForm_util.putText(this.toolStripLabel, "Idle");
        }

        /// <summary>
        /// Check for UART serial ports and update outputPort_comboBox control
        /// </summary>
        private void CheckForUARTPorts()
        {
            try
            {
                this.outputPort_comboBox.Items.Clear();
            }
            catch (Exception)
            {
            }
            try
            {
                // In UART mode the combo holds bare port names, and upgrade_button_Click uses them
                // directly as PortName. comPortList is not filled here.
                ArrayList portNames = new ArrayList(SerialPort.GetPortNames());
                int[] portNumbers = new int[portNames.Count];

                //delete non valid serial port names
                for (int i = 0; i < portNames.Count; )
                {
                    try
                    {
                        // Names that do not end in an integer (COM3, /dev/ttyUSB0) fail to parse
                        // and are removed. i does not advance, so the next name moves into slot i.
                        portNumbers[i] = Convert.ToInt32(portNames[i].ToString().Substring(portNames[i].ToString().TrimEnd("0123456789".ToCharArray()).Length));
                        i++;
                    }
                    catch (Exception)
                    {
                        portNames.RemoveAt(i);
                    }
                }
                // Uses the default string comparison, so names sort as text and COM10 comes before
                // COM2.
                portNames.Sort(0, portNames.Count, null);
                for (int i = 0; i < portNames.Count; i++)
                {
                    this.outputPort_comboBox.Items.Add(portNames[i]);
                }
                // Start is enabled only when both a port and an image exist. load_button_Click
                // applies the same rule from the image side.
                if (this.outputPort_comboBox.Items.Count > 0)
                {
                    this.outputPort_comboBox.SelectedIndex = 0;
                    this.outputPort_comboBox.Enabled = true;
                    if (this.firmwareName_textBox.Text != "")
                    {
                        this.start_button.Enabled = true;
                    }
                    this.mainForm_util.putText(this.toolStripLabel, "Idle");
                }
                else
                {
                    this.outputPort_comboBox.Enabled = false;
                    this.start_button.Enabled = false;
                    this.mainForm_util.putText(this.toolStripLabel, "Error: No COM ports found");
                }
            }
            catch (Exception)
            {
                // Any failure while listing ports leaves the form in the same no-port state as an
                // empty list.
                this.outputPort_comboBox.Enabled = false;
                this.start_button.Enabled = false;
                this.mainForm_util.putText(this.toolStripLabel, "Error: No COM ports found");
            }
        }

        /// <summary>
        /// Check for USB serial ports and update outputPort_comboBox control
        /// </summary>
        private void CheckForUSBPorts()
        {
            // Start stays disabled until a matching port is found and an image is loaded.
            this.start_button.Enabled = false;
            try
            {
                this.outputPort_comboBox.Items.Clear();
            }
            catch (Exception)
            {
            }
            // The list is rebuilt from WMI each time, so any entry swapped in during a USB run is
            // replaced by what the system reports now.
            this.comPortList.Clear();
            ManagementClass serialMgmtClass = new ManagementClass("Win32_SerialPort");
            foreach (ManagementObject serialMgmt in serialMgmtClass.GetInstances())
            {
                string deviceID, description;
                deviceID = serialMgmt["DeviceID"].ToString();
                description = serialMgmt["Description"].ToString();
                // Only ports whose WMI Description equals one of these fixed strings are offered.
                if ((description == "ST GNSS USB Receiver") || (description == "STA8088 CDC Port") || (description == "ST GNSS USB Receiver") || (description == "STA8089/90 CDC Port"))
                {
                    this.comPortList.Add(deviceID, description);
                    int index = this.comPortList.IndexOfKey(deviceID);
                    // Inserting at the key's sorted index keeps the combo in the same order as
                    // comPortList. For example, COM7 found first goes to index 0; COM12 then sorts
                    // before it as text, takes index 0 and pushes COM7 to index 1.
                    this.outputPort_comboBox.Items.Insert(index, description + " (" + deviceID + ")");
                }
            }
            if (this.outputPort_comboBox.Items.Count > 0)
            {
                this.outputPort_comboBox.SelectedIndex = 0;
                this.outputPort_comboBox.Enabled = true;
                if (this.firmwareName_textBox.Text != "")
                {
                    this.start_button.Enabled = true;
                }
                this.mainForm_util.putText(this.toolStripLabel, "Idle");
            }
            else
            {
                this.outputPort_comboBox.Enabled = false;
                this.start_button.Enabled = false;
                this.mainForm_util.putText(this.toolStripLabel, "Error: ST GNSS USB Receiver not found");
            }
        }

        /// <summary>
        /// Add outputPort element (COM port)
        /// </summary>
        /// <param name="comNumber"></param>
        /// <param name="comDescription"></param>
        private void AddCOMPort(string comNumber, string comDescription)
        {
            string element = "";
            int index = 0;
            // Unlike CheckForUSBPorts, no description filter applies here, so every serial port
            // that WMI reports as created is listed. SortedList.Add throws ArgumentException if
            // the DeviceID is already a key.
            this.comPortList.Add(comNumber, comDescription);
            element = comDescription + " (" + comNumber + ")";
            index = this.comPortList.IndexOfKey(comNumber);
            this.outputPort_comboBox.Items.Insert(index, element);
            // Only the first entry re-enables the combo and Start. Later arrivals leave the
            // current selection alone.
            if (this.outputPort_comboBox.Items.Count == 1)
            {
                this.outputPort_comboBox.SelectedIndex = 0;
                this.outputPort_comboBox.Enabled = true;
                if (this.firmwareName_textBox.Text != "")
                {
                    this.start_button.Enabled = true;
                }
                this.mainForm_util.putText(this.toolStripLabel, "Idle");
            }
        }

        /// <summary>
        /// Delete outputPort element (COM port)
        /// </summary>
        /// <param name="comNumber"></param>
        private void RemoveCOMPort(string comNumber)
        {
            int index = 0;
            index = this.comPortList.IndexOfKey(comNumber);
            // Ports that are not in the list, such as ones the USB scan filtered out, are ignored.
            if (index < 0)
            {
                return;
            }
            // The same index is removed from both collections, which depends on their orders
            // matching.
            this.comPortList.RemoveAt(index);
            this.outputPort_comboBox.Items.RemoveAt(index);
            if (this.outputPort_comboBox.Items.Count == 0)
            {
                this.outputPort_comboBox.Enabled = false;
                this.start_button.Enabled = false;
                if (this.UARTMode_radioButton.Checked)
                {
                    this.mainForm_util.putText(this.toolStripLabel, "Error: No COM ports found");
                }
                else if (this.USBMode_radioButton.Checked)
                {
                    this.mainForm_util.putText(this.toolStripLabel, "Error: ST GNSS USB Receiver not found");
                }
            }
        }

        /// <summary>
        /// Update outputPort_comboBox control after CDC port is added (for USB mode only)
        /// </summary>
        /// <param name="comNumber"></param>
        /// <param name="comDescription"></param>
        private void AddedCDCPort(string comNumber, string comDescription)
        {
            // Any other new port is ignored, so cdcEvent stays unset and the worker keeps waiting.
            if ((comDescription == "STA8088 CDC Port") || (comDescription == "STA8089/90 CDC Port"))
            {
                try
                {
                    // The old port is closed first because SerialPort does not allow PortName to
                    // change while the port is open.
                    this.serialPort.Close();
                }
                catch (Exception)
                {
                }
                // The entry at currentIndex is replaced in place, so the combo keeps showing the
                // port being programmed.
                this.comPortList.RemoveAt(this.currentIndex);
                this.outputPort_comboBox.Items.RemoveAt(this.currentIndex);
                this.comPortList.Add(comNumber, comDescription);
                string element = comDescription + " (" + comNumber + ")";
                this.outputPort_comboBox.Items.Insert(this.currentIndex, element);
                this.outputPort_comboBox.SelectedIndex = this.currentIndex;
                //update serialPort.PortName
                this.serialPort.PortName = comNumber;
                try
                {
                    // The port is opened here on the UI thread, before cdcEvent is set, so the
                    // worker finds it open when it wakes if Open succeeded.
                    this.serialPort.Open();
                }
                catch (Exception)
                {
                }
                // cdcEvent is set whether or not Open succeeded, so the worker always wakes and a
                // port that could not be opened surfaces as the worker's error.
                this.cdcEvent.Set();
            }
        }

        /// <summary>
        /// Update outputPort_comboBox control after USB serial port is added (for USB mode only)
        /// </summary>
        /// <param name="comNumber"></param>
        /// <param name="comDescription"></param>
        private void AddedUSBReceiver(string comNumber, string comDescription)
        {
            // Performs the same entry swap as AddedCDCPort, but does not reopen the port. It sets
            // usbReceiverEvent for any port this watcher reports, whatever its description.
            try
            {
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
            this.comPortList.RemoveAt(this.currentIndex);
            this.outputPort_comboBox.Items.RemoveAt(this.currentIndex);
            this.comPortList.Add(comNumber, comDescription);
            string element = comDescription + " (" + comNumber + ")";
            this.outputPort_comboBox.Items.Insert(this.currentIndex, element);
            this.outputPort_comboBox.SelectedIndex = this.currentIndex;
            this.usbReceiverEvent.Set();
        }

        /// <summary>
        /// Get COM number from string in outputPort_comboBox
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetCOMPortNumber(string name)
        {
            // Maps combo text back to a DeviceID. FindString does a case-insensitive prefix match,
            // and the index found is read as a key index in comPortList. Returns null when the
            // combo is empty or nothing matches.
            string comNumber = null;
            int index = -1;
            if (this.outputPort_comboBox.Items.Count > 0)
            {
                try
                {
                    index = this.outputPort_comboBox.FindString(name);
                }
                catch (Exception)
                {
                }
                if (index != -1)
                {
                    comNumber = (string)this.comPortList.GetKey(index);
                }
            }
            return comNumber;
        }

        /// <summary>
        /// Update firmware size and CRC records
        /// </summary>
        private void UpdateSizeAndCRC()
        {
            // Requires imageStream to be open and readable. The stream is read to its end here, so
            // callers close it afterwards.
            this.fileSize = (int)this.imageStream.Length;
            this.imageStream.Seek(0, SeekOrigin.Begin);
            // The CRC is built in two calls. The first takes a zero seed and the file length, and
            // its result seeds the second, which runs over the stream's bytes from the start.
            this.crc32 = CRC32.calculate_ether_crc32(0, (uint)this.fileSize);
            this.crc32 = CRC32.calculate_ether_crc32(this.crc32, this.imageStream);
            // The uint is cast to int only so Convert.ToString can print it in base 16. Negative
            // values print as two's complement, so 0x80000001 still appears as 80000001.
            this.firmwareCRC_textBox.Text = this.mainForm_util.formatHex(Convert.ToString((int)this.crc32, 16).ToUpper());
            // Size and CRC reach imageOptions only here, so the options block describes the last
            // image that passed the checks.
            this.imageOptions.firmwareSize = this.fileSize;
            this.firmwareSize_textBox.Text = this.mainForm_util.DottedString(Convert.ToString(this.fileSize));
            this.imageOptions.firmwareCRC = this.crc32;
        }

        /// <summary>
        /// Calculate CRC of a stream
        /// </summary>
        private uint CalculateCRC(Stream fileStream)
        {
            // Computes the same two-step CRC as UpdateSizeAndCRC for any seekable stream, without
            // touching the form or imageOptions.
            uint crc = 0;
            fileStream.Seek(0, SeekOrigin.Begin);
            crc = CRC32.calculate_ether_crc32(0, (uint)fileStream.Length);
            crc = CRC32.calculate_ether_crc32(crc, fileStream);
            return crc;
        }

        /// <summary>
        /// Disable all form controls
        /// </summary>
        private void FreezeAllControls()
        {
            // Visits only top-level controls. Disabling a group box also disables all of its
            // children.
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.Enabled)
                {
                    // The status strip and Stop remain usable, so progress stays visible and the
                    // run can be cancelled.
                    if ((ctrl.Name != this.toolStrip.Name) && (ctrl.Name != this.stop_button.Name))
                    {
                        this.ctrlArray.Add(ctrl);
                        ctrl.Enabled = false;
                    }
                }
            }
            this.stop_button.Enabled = true;
            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Enable all form controls
        /// </summary>
        private void WakeUpAllControls()
        {
            this.stop_button.Enabled = false;
            this.Cursor = Cursors.Default;
            // Restores only the controls that FreezeAllControls disabled.
            foreach (Control ctrl in this.ctrlArray)
            {
                ctrl.Enabled = true;
            }
            this.ctrlArray.Clear();
            this.Focus();
            // A file change deferred during the run is applied now, after the worker has released
            // imageStream.
            if (this.imageChangedWhileBusy)
            {
                this.imageChangedWhileBusy = false;
                this.fileSystemWatcher_Changed(this, null);
            }
        }
        #endregion

        #region form events

        /// <summary>
        /// Set proper USB/UART modes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UARTMode_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Recovery exists only in UART mode. Leaving UART unchecks it, and the Recovery
            // handler then clears DTR and RTS as well.
            if (this.UARTMode_radioButton.Checked == true)
            {
                this.recovery_checkBox.Enabled = true;
            }
            else
            {
                this.recovery_checkBox.Checked = false;
                this.recovery_checkBox.Enabled = false;
            }
        }

        /// <summary>
        /// Set proper USB/UART modes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UARTMode_radioButton_Click(object sender, EventArgs e)
        {
            // The rate selections apply only in UART mode. The hot-plug watchers stop because the
            // UART list comes from a single scan.
            this.baudRate_comboBox.Enabled = true;
            this.baudRate_label.Enabled = true;
            this.nmeaBaudRate_comboBox.Enabled = true;
            this.nmeaBaudRate_label.Enabled = true;
            this.CheckForUARTPorts();
            this.watcherCreation.Stop();
            this.watcherDeletion.Stop();
        }

        /// <summary>
        /// Set proper USB/UART modes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void USBMode_radioButton_Click(object sender, EventArgs e)
        {
            // The USB path does not read the NMEA or download rate selections. The WMI watchers
            // keep the port list current while this mode is active.
            this.baudRate_comboBox.Enabled = false;
            this.baudRate_label.Enabled = false;
            this.nmeaBaudRate_comboBox.Enabled = false;
            this.nmeaBaudRate_label.Enabled = false;
            this.CheckForUSBPorts();
            this.watcherCreation.Start();
            this.watcherDeletion.Start();
        }

        /// <summary>
        /// Open about program form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void about_label_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        /// <summary>
        /// Open information form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void logo_pictureBox_Click(object sender, EventArgs e)
        {
            InfoForm infoForm = new InfoForm();
            infoForm.ShowDialog();
        }

        private void information_label_MouseMove(object sender, MouseEventArgs e)
        {
            this.about_label.ForeColor = SystemColors.ActiveCaption;
        }

        private void information_label_MouseLeave(object sender, EventArgs e)
        {
            this.about_label.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Convert selected baud rate to image options baud rate code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void baudRate_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns the chosen rate into the one-byte code carried by the options block, for
            // example 460800 gives 3 and 4800 gives 5. A rate not listed here leaves the previous
            // code.
            this.baudRate = Convert.ToInt32(this.baudRate_comboBox.SelectedItem);
            switch (this.baudRate)
            {
                case 57600:
                    this.imageOptions.baudRate = 0;
                    break;
                case 115200:
                    this.imageOptions.baudRate = 1;
                    break;
                case 230400:
                    this.imageOptions.baudRate = 2;
                    break;
                case 460800:
                    this.imageOptions.baudRate = 3;
                    break;
                case 921600:
                    this.imageOptions.baudRate = 4;
                    break;
                case 4800:
                    this.imageOptions.baudRate = 5;
                    break;
                case 9600:
                    this.imageOptions.baudRate = 6;
                    break;
                case 14400:
                    this.imageOptions.baudRate = 7;
                    break;
                case 19200:
                    this.imageOptions.baudRate = 8;
                    break;
                case 38400:
                    this.imageOptions.baudRate = 9;
                    break;
                default:
                    break;
            }
        }

        private void nmeaBaudRate_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.nmeaBaudRate = this.nmeaBaudRate_comboBox.SelectedItem.ToString();
        }

        /// <summary>
        /// Load binary image file selected (user)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool loadBinaryImageFile(string path)
        {
            try
            {
                // GetAbsolutePath resolves the path before the file is opened read-only. Any
                // failure to open it is shown and returned as false.
                this.imageStream = new FileStream(this.mainForm_util.GetAbsolutePath(path), FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (this.imageStream.Length == 0)
            {
                MessageBox.Show(this, "Error: File size cannot be zero", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Images must be a multiple of 4 bytes; for example, 1026 bytes leaves a remainder of
            // 2 and is refused. Both size checks run before the CRC, so refused files are never
            // hashed.
            if (this.imageStream.Length % 4 > 0)
            {
                MessageBox.Show(this, "Error: Code must be word aligned (4 bytes)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            this.UpdateSizeAndCRC();
            // Closed once measured. Programming later reopens the file by name.
            this.imageStream.Close();
            return true;
        }

        /// <summary>
        /// Wait for target response from device (OK or NOK)
        /// </summary>
        /// <param name="timeout"></param>
        /// <param name="error"></param>
        private void WaitForResponse(int timeout, string error)
        {
            // The timeout is set on the port and applies to the reader's read from BaseStream. Any
            // byte other than 0xCC throws ApplicationException with the given text. If no byte
            // arrives in time, the read throws TimeoutException instead.
            byte response = 0x0;
            this.serialPort.ReadTimeout = timeout;
            response = this.reader.ReadByte();
            if (response != 0xCC)
            {
                throw new ApplicationException(error);
            }
        }

        /// <summary>
        /// Wait for target response from device (OK)
        /// </summary>
        /// <param name="timeout"></param>
        /// <param name="error"></param>
        /// <param name="message"></param>
        /// <param name="messageLen"></param>
        private void WaitForResponse(int timeout, string message, int messageLen, string error)
        {
            // Reads exactly messageLen characters using the reader's encoding and requires an
            // exact match with message. A timeout surfaces as TimeoutException.
            this.serialPort.ReadTimeout = timeout;
            char[] received = this.reader.ReadChars(messageLen);
            string response = new string(received);
            if (string.Compare(message, response) != 0)
            {
                throw new ApplicationException(error);
            }
        }

        /// <summary>
        /// Detect NMEA baud rate. Perform a check for all possible baud rates
        /// </summary>
        private void DetectNMEABaudRate()
        {
            int b = 0;
            string received = "";
            // Each candidate rate gets one second to answer.
            this.serialPort.ReadTimeout = 1000;
            do
            {
                this.serialPort.BaudRate = this.nmeaBaud[b];
                try
                {
                    this.serialPort.DiscardInBuffer();
                    // BinaryWriter.Write(string) sends a length prefix before the text; for these
                    // 15 characters it is one byte, so the device receives that byte followed by
                    // the command.
                    this.writer.Write("$PSTMGETSWVER\r\n");
                    // Success means the version reply arrived at this rate. The loop breaks with b
                    // pointing at that rate, and the port is left set to it.
                    this.serialPort.ReadTo("$PSTMVER");
                }
                catch (TimeoutException)
                {
                    // On a timeout the rate is still accepted if any NMEA sentence text arrived in
                    // the buffer.
                    received = this.serialPort.ReadExisting();
                    if (received.Contains("$GPGGA") || received.Contains("$GPRMC") || received.Contains("$PSTM"))
                    {
                        break;
                    }
                    b++;
                    continue;
                }
                break;
            }
            while (b < this.nmeaBaud.Length);
            this.serialPort.ReadTimeout = 2000;
            // b equals the array length only when every rate timed out without recognisable text.
            // In the worst case that takes about ten one-second timeouts.
            if (b == this.nmeaBaud.Length)
            {
                throw new ApplicationException("Error: NMEA baud rate not detected");
            }
        }

        /// <summary>
        /// Send command to prepare the target device to be programmed
        /// </summary>
        private void SendFWUpgradeCommand()
        {
            string received = "";
            Stopwatch sw = new Stopwatch();
            this.serialPort.ReadTimeout = 1000;
            // Also length-prefixed by BinaryWriter, as in DetectNMEABaudRate.
            this.writer.Write("$PSTMFWUPGRADE\r\n");
            sw.Start();
            // Reads lines for up to five seconds, each read waiting at most one second, so
            // unrelated NMEA lines are skipped until one of the two reply lines appears.
            while (sw.ElapsedMilliseconds < 5000)
            {
                try
                {
                    received = this.serialPort.ReadLine().TrimEnd(new[] { '\r', '\n' });
                }
                catch (IOException)
                {
                    // IOException and InvalidOperationException arise when the port is closed
                    // under the read, as Stop does. "Process aborted" is the one message for which
                    // the completed handlers show no dialog.
                    throw new ApplicationException("Process aborted");
                }
                catch (InvalidOperationException)
                {
                    throw new ApplicationException("Process aborted");
                }
                catch (TimeoutException)
                {
                }
                // After a timeout, received still holds the last line read, so these checks repeat
                // until the deadline passes.
                if (received.Equals("$PSTMFWUPGRADEOK"))
                {
                    return;
                }
                if (received.Equals("$PSTMFWUPGRADEERROR"))
                {
                    throw new ApplicationException("Error: Firmware upgrade command is not valid");
                }
            }
            // Reached after five seconds without either reply line.
            throw new ApplicationException("Error: Firmware upgrade command failed. Check the NMEA port is valid");
        }

        /// <summary>
        /// Synchronize SW application (user) with FW backdoor communication (device)
        /// </summary>
        private void SyncWithDevice()
        {
            try
            {
                if (this.UARTMode_radioButton.Checked)
                {
                    Stopwatch sw = new Stopwatch();
                    Stopwatch sw2 = new Stopwatch();
                    // BitConverter gives the bytes in host order. That matches the little-endian
                    // order BinaryWriter sends and BinaryReader.ReadUInt32 assumes in the USB
                    // branch when the host is little-endian.
                    byte[] sync_seq = BitConverter.GetBytes(0x83984073U);
                    int j = 0;
                    // Synchronisation always runs at 115200. WriteImageOptions moves the port to
                    // the download rate later.
                    this.serialPort.BaudRate = 115200;
                    // sw limits the wait to three seconds only outside recovery mode. In recovery
                    // it never starts, so the loop runs until the sequence arrives or the worker
                    // is cancelled. sw2 times how long DTR or RTS stays raised.
                    if (this.recovery_checkBox.Checked)
                    {
                        if (this.dtr_checkBox.Checked || this.rts_checkBox.Checked)
                        {
                            sw2.Start();
                        }
                    }
                    else
                    {
                        sw.Start();
                    }
                    while ((sw.ElapsedMilliseconds < 3000) && (!this.uart_backgroundWorker.CancellationPending))
                    {
                        // The four-byte sync word is sent on every pass until the device answers.
                        this.writer.Write(0xBCD501F4);
                        if (this.recovery_checkBox.Checked)
                        {
                            // After 500 ms, the line raised in upgrade_button_Click is dropped.
                            // sw2 is reset to zero and stopped, so this happens only once.
                            if (this.dtr_checkBox.Checked && (sw2.ElapsedMilliseconds > 500))
                            {
                                sw2.Stop();
                                sw2.Reset();
                                this.serialPort.DtrEnable = false;
                            }
                            else if (this.rts_checkBox.Checked && (sw2.ElapsedMilliseconds > 500))
                            {
                                sw2.Stop();
                                sw2.Reset();
                                this.serialPort.RtsEnable = false;
                            }
                        }                        
                        // Matches incoming bytes against sync_seq one at a time: a match advances
                        // j and a mismatch sends it back to 0. j carries across passes, so the
                        // sequence may arrive split over several reads; if two bytes match and the
                        // third does not, j restarts at 0.
                        for (int i = 0; (i < this.serialPort.BytesToRead) && (j < sync_seq.Length); i++)
                        {
                            if (sync_seq[j] != this.reader.ReadByte())
                            {
                                j = 0;
                            }
                            else
                            {
                                j++;
                            }
                        }
                        if (j == sync_seq.Length)
                        {
                            break;
                        }
                    }
                    // A cancellation returns here without throwing.
                    if (this.uart_backgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    if (sw.ElapsedMilliseconds >= 3000)
                    {
                        throw new ApplicationException("Error: Synchronization with target device has timed out");
                    }
                    // One further byte confirms the sync. The device must acknowledge it with 0xCC
                    // within one second.
                    this.writer.Write((byte)0xA3);
                    this.WaitForResponse(1000, "Error: Upgrade start has timed out");
                }
                else if (this.USBMode_radioButton.Checked)
                {
                    // USB needs no retries and no rate change: one sync word goes out and one
                    // 32-bit reply comes back under the port's current timeout.
                    this.writer.Write(0xBCD501F4);
                    uint syncSeq = this.reader.ReadUInt32();
                    if (syncSeq != 0x83984073U)
                    {
                        throw new ApplicationException("Error: Synchronization with target device has timed out");
                    }
                }
            }
            catch (IOException)
            {
                // Port errors from any step above, including reads inside WaitForResponse, become
                // "Process aborted". TimeoutException and ApplicationException pass through
                // unchanged.
                throw new ApplicationException("Process aborted");
            }
            catch (InvalidOperationException)
            {
                throw new ApplicationException("Process aborted");
            }
        }

        /// <summary>
        /// Write image structure to flash device
        /// </summary>
        private void WriteImageOptions()
        {
            // Marshal.SizeOf returns the struct's declared 20 bytes, and the block is sent raw in
            // field order.
            int imageOptionsStructureLength = Marshal.SizeOf(this.imageOptions);
            byte[] options = new byte[imageOptionsStructureLength];
            options = this.mainForm_util.ObjectToByteArray(this.imageOptions, imageOptionsStructureLength);
            this.writer.Write(options);

            // In UART mode the options are followed by a rate change. The host pauses, switches
            // the port to baudRate, discards leftovers, then sends 'J' every 50 ms, up to 50 times
            // (about 2.5 s), until a 0xCC arrives.
            if (this.UARTMode_radioButton.Checked)
            {
                int numberOfRetries = 50;
                Thread.Sleep(100);
                this.serialPort.BaudRate = this.baudRate;
                Thread.Sleep(100);
                this.serialPort.DiscardInBuffer();
                this.serialPort.DiscardOutBuffer();
                while (numberOfRetries > 0)
                {
                    this.writer.Write((byte)'J');
                    Thread.Sleep(50);
                    // The 0xCC read here ends the probe. WaitForResponse below then needs one more
                    // 0xCC for device initialisation.
                    if ((this.serialPort.BytesToRead > 0) && (this.reader.ReadByte() == 0xCC))
                        break;
                    numberOfRetries--;
                }
                // Reached only when all 50 probes go unanswered.
                if (numberOfRetries == 0)
                {
                    throw new ApplicationException("Error: Change UART baud rate failed. Try with smaller value.");
                }
            }
            this.WaitForResponse(1000, "Error: Device initialization failed");
        }

        /// <summary>
        /// Erase flash program area (device)
        /// </summary>
        private void EraseFlashProgramArea()
        {
            // The host sends nothing in this step and only waits up to 60 s for one
            // acknowledgement.
            this.WaitForResponse(60000, "Error: Flash erase error");
        }

        /// <summary>
        /// Erase flash NVM area (device)
        /// </summary>
        private void EraseFlashNVMArea()
        {
            // Called only when the Erase NVM box, and so imageOptions.eraseNVM, is set. It waits
            // for one more acknowledgement.
            this.WaitForResponse(60000, "Error: Flash erase error");
        }

        /// <summary>
        /// Program flash memory (device)
        /// </summary>
        private void ProgramFlashMemory(BackgroundWorker bw, int barValue)
        {
            int n = 0;
            
            // Uses 16 KiB blocks, the same block size the dump worker reads back.
            const int writeBuffer = 16 * 1024;
            byte[] buffer = new byte[writeBuffer];
            // Reopened by name and left open for the completed handler to close.
            this.imageStream = new FileStream(this.fileName, FileMode.Open, FileAccess.Read);
            // Example: a 40960-byte image gives ceil(2.5) = 3 blocks of 16384, 16384 and 8192
            // bytes.
            int numOfBlocksToProgram = (int)Math.Ceiling((double)this.imageStream.Length / writeBuffer);
            for (int i = 1; i <= numOfBlocksToProgram; i++)
            {
                n = this.imageStream.Read(buffer, 0, writeBuffer);
                // Only the n bytes actually read are sent, so the last block is short rather than
                // padded.
                this.writer.Write(buffer, 0, n);
                // Each block must be acknowledged within two seconds before the next one is sent.
                this.WaitForResponse(2000, "Error: Flash programming error");
                // Spreads the rest of the bar from barValue to 100. With barValue 20 and three
                // blocks, integer arithmetic gives 46, 73 and 100.
                bw.ReportProgress(barValue + ((100 - barValue) * i / numOfBlocksToProgram));
            }
            // Set before the final CRC acknowledgement, so a run that fails only at the CRC check
            // still lets the completed handler offer a dump.
            this.dumpAllowed = true;
            this.WaitForResponse(5000, "Error: CRC check failed");
        }

        /// <summary>
        /// Dump flash memory (device)
        /// </summary>
        private void DumpFlashMemory()
        {
            // Runs on the UI thread from a completed handler, after the port has been closed. The
            // dump worker reopens the port.
            if (this.Dump_saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Save last directory for next time
                this.Dump_saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.Dump_saveFileDialog.FileName);
                try
                {
                    // imageStream becomes the output file, which the dump worker writes and its
                    // completed handler closes.
                    this.imageStream = new FileStream(this.Dump_saveFileDialog.FileName, FileMode.Create,
                        FileAccess.Write);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this,
                        ex.Message, "STA808x/9x Firmware Upgrade",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                this.mainForm_util.putText(this.toolStripLabel, "Dumping flash device...");
                this.toolStripProgressBar.Control.Show();

                // The form is frozen again because the completed handler that called this method
                // has just re-enabled it.
                this.FreezeAllControls();
                this.Cursor = Cursors.WaitCursor;
                this.dump_backgroundWorker.RunWorkerAsync();
            }
        }
        #endregion

        #region background worker events

        /// <summary>
        /// Main method. Sync FW and SW applications and perform operation (upgrade or dump)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uart_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Recovery skips the NMEA steps and synchronises at once. The normal path first
            // settles the NMEA rate, sends the upgrade command and clears both buffers before
            // synchronising.
            if (this.recovery_checkBox.Checked)
            {
                this.uart_backgroundWorker.ReportProgress(5, "Synchronizing with target device...");
                this.SyncWithDevice();
            }
            else
            {
                if (this.nmeaBaudRate == "Auto")
                {
                    this.uart_backgroundWorker.ReportProgress(1, "Detecting NMEA baud rate...");
                    this.DetectNMEABaudRate();
                }
                else
                {
                    // A fixed rate is parsed from the combo text, for example "9600", and applied
                    // before the upgrade command is sent.
                    this.serialPort.BaudRate = Convert.ToInt32(this.nmeaBaudRate);
                    Thread.Sleep(200);
                }
                this.uart_backgroundWorker.ReportProgress(3, "Sending firmware upgrade command...");
                this.SendFWUpgradeCommand();
                this.serialPort.DiscardInBuffer();
                this.serialPort.DiscardOutBuffer();
                this.uart_backgroundWorker.ReportProgress(5, "Synchronizing with target device...");
                this.SyncWithDevice();
            }
            // Any exception from this point ends DoWork and reaches the completed handler as
            // e.Error.
            this.WriteImageOptions();
            // Program only skips both erase steps, matching imageOptions.programOnly in the block
            // just sent.
            if (this.programOnly_checkBox.Checked)
            {
                this.uart_backgroundWorker.ReportProgress(15, "Programming target device...");
                this.ProgramFlashMemory(this.uart_backgroundWorker, 15);
            }
            else
            {
                this.uart_backgroundWorker.ReportProgress(10, "Erasing Program area...");
                this.EraseFlashProgramArea();
                if (this.eraseNvm_checkBox.Checked)
                {
                    this.uart_backgroundWorker.ReportProgress(15, "Erasing NVM area...");
                    this.EraseFlashNVMArea();
                }
                this.uart_backgroundWorker.ReportProgress(20, "Programming target device...");
                this.ProgramFlashMemory(this.uart_backgroundWorker, 20);
            }
            // The completed handler reads this only when there was no error.
            e.Result = "Device successfully programmed!";
        }

        /// <summary>
        /// Asynchronous backgroundWorker_progressChanged (UART)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uart_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. UserState, when given, becomes the status text.
            this.toolStripProgressBar.Control.Show();
            this.toolStripProgressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
            {
                this.mainForm_util.putText(this.toolStripLabel, Convert.ToString(e.UserState));
            }
        }

        /// <summary>
        /// Asynchronous backgroundWorker_RunWorkerCompleted (UART)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uart_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork has ended, whether by success, exception or
            // cancellation.
            this.mainForm_util.putText(this.toolStripLabel, "Idle");
            this.toolStripProgressBar.Control.Hide();
            this.toolStripProgressBar.Value = 0;
            // Closing the writer also closes the port's stream. All three closes share one try, so
            // a failure skips the rest; the port itself is closed separately below.
            try
            {
                this.writer.Close();
                this.reader.Close();
                this.imageStream.Close();
            }
            catch (Exception)
            {
            }
            try
            {
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
            // Controls are restored, and any deferred image reload runs, before any dialog
            // appears.
            this.WakeUpAllControls();

            // No dialog appears after Stop. Result is read only when there was neither an error
            // nor a cancellation, because RunWorkerCompletedEventArgs.Result throws in those
            // cases. "Process aborted" errors stay silent.
            if ((!e.Cancelled) && (!this.cancelled))
            {
                if ((e.Error != null) && (e.Error.Message != "Process aborted"))
                {
                    MessageBox.Show(this, e.Error.Message, "STA808x/9x Firmware Upgrade",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e.Error == null)
                {
                    MessageBox.Show(this, e.Result.ToString(), "STA808x/9x Firmware Upgrade",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            // A dump follows only if the Dump box is enabled and checked and every block was
            // written.
            if ((this.dump_checkBox.Enabled) && (this.dump_checkBox.Checked) && (this.dumpAllowed))
            {
                this.DumpFlashMemory();
            }
        }

        /// <summary>
        /// Main method. Sync FW and SW applications and perform operation (upgrade or dump)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void usb_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Signals left over from an earlier run are cleared before this run waits on them.
            this.cdcEvent.Reset();
            this.usbReceiverEvent.Reset();
            // The hot-plug watchers pause so AddCOMPort and RemoveCOMPort cannot reshuffle
            // comPortList while the device's port changes.
            this.watcherCreation.Stop();
            this.watcherDeletion.Stop();

            // When Start was pressed on a CDC port, the upgrade command and the wait for the CDC
            // port are skipped.
            if ((this.currentComDescription != "STA8088 CDC Port") && (this.currentComDescription != "STA8089/90 CDC Port"))
            {
                // The CDC watcher starts before the command is sent, so it is already listening
                // when the new port appears.
                this.watcherCDCPort.Start();
                this.usb_backgroundWorker.ReportProgress(3, "Sending firmware upgrade command...");
                this.SendFWUpgradeCommand();
                this.usb_backgroundWorker.ReportProgress(5, "Waiting for USB CDC port opening");
                // Blocks with no timeout until AddedCDCPort on the UI thread, or Stop, sets the
                // event.
                this.cdcEvent.WaitOne();
                this.watcherCDCPort.Stop();
                // Stop sets the event to release this wait, so cancellation is checked before the
                // port is touched.
                if (this.usb_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                this.serialPort.DiscardInBuffer();
                this.serialPort.DiscardOutBuffer();
                // AddedCDCPort reopened serialPort under the new name, so a fresh writer and
                // reader wrap its new BaseStream.
                this.writer = new BinaryWriter(this.serialPort.BaseStream);
                this.reader = new BinaryReader(this.serialPort.BaseStream);
            }
            this.usb_backgroundWorker.ReportProgress(7, "Synchronizing with target device...");
            this.SyncWithDevice();
            this.WriteImageOptions();
            if (this.programOnly_checkBox.Checked)
            {
                this.usb_backgroundWorker.ReportProgress(15, "Programming target device...");
                this.ProgramFlashMemory(this.usb_backgroundWorker, 15);
            }
            else
            {
                this.usb_backgroundWorker.ReportProgress(10, "Erasing Program area...");
                this.EraseFlashProgramArea();
                if (this.eraseNvm_checkBox.Checked)
                {
                    this.usb_backgroundWorker.ReportProgress(15, "Erasing NVM area...");
                    this.EraseFlashNVMArea();
                }
                this.usb_backgroundWorker.ReportProgress(20, "Programming target device...");
                this.ProgramFlashMemory(this.usb_backgroundWorker, 20);
            }
            // Progress reaches 100, and cancellation is checked once more before success is
            // reported.
            this.usb_backgroundWorker.ReportProgress(100, "Waiting for USB Receiver");
            if (this.usb_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            e.Result = "Device successfully programmed!";
        }

        /// <summary>
        /// Asynchronous backgroundWorker_progressChanged (USB)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void usb_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.toolStripProgressBar.Control.Show();
            this.toolStripProgressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
            {
                this.mainForm_util.putText(this.toolStripLabel, Convert.ToString(e.UserState));
            }
        }

        /// <summary>
        /// Asynchronous backgroundWorker_RunWorkerCompleted (USB)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void usb_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.mainForm_util.putText(this.toolStripLabel, "Idle");
            this.toolStripProgressBar.Control.Hide();
            this.toolStripProgressBar.Value = 0;
            // The hot-plug watchers that the worker paused start again.
            this.watcherCreation.Start();
            this.watcherDeletion.Start();
            try
            {
                this.writer.Close();
                this.reader.Close();
                this.imageStream.Close();
            }
            catch (Exception)
            {
            }
            try
            {
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
            this.WakeUpAllControls();
            // The port list is rescanned because the run replaced the selected entry with the CDC
            // port.
            this.CheckForUSBPorts();

            if ((!e.Cancelled) && (!this.cancelled))
            {
                if ((e.Error != null) && (e.Error.Message != "Process aborted"))
                {
                    MessageBox.Show(this, e.Error.Message, "STA808x/9x Firmware Upgrade", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else if (e.Error == null)
                {
                    MessageBox.Show(this, e.Result.ToString(), "STA808x/9x Firmware Upgrade", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            }
            if ((this.dump_checkBox.Enabled) && (this.dump_checkBox.Checked) && (this.dumpAllowed))
            {
                this.DumpFlashMemory();
            }
        }

        #endregion

        #region backup background worker events

        /// <summary>
        /// Main method. Dump flash memory
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dump_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            byte readbyte = 0;
            // Reads back exactly fileSize bytes in 16 KiB blocks, with p counting what remains.
            // For example, 40960 bytes gives three blocks of 16384, 16384 and 8192.
            int numOfBlocks = (int)Math.Ceiling((double)this.fileSize / (16 * 1024));
            int p = this.fileSize;
            try
            {
                // The port was closed after programming, so it is reopened here at 115200. A
                // failed open is swallowed; the BaseStream access below then throws
                // InvalidOperationException, and the dump ends with an error dialog.
                this.serialPort.BaudRate = 115200;
                this.serialPort.Open();
            }
            catch (Exception)
            {
            }
            this.writer = new BinaryWriter(this.serialPort.BaseStream);
            this.reader = new BinaryReader(this.serialPort.BaseStream);
            // A single 'J' starts the transfer. After each block the host sends 0xCC before the
            // next block is read.
            this.writer.Write((byte)'J');
            for (int i = 1; i <= numOfBlocks; i++)
            {
                for (int j = 0; j < Math.Min(p, (16 * 1024)); j++)
                {
                    // Each ReadByte waits under the port's current ReadTimeout. A timeout ends the
                    // dump as an error.
                    readbyte = this.reader.ReadByte();
                    this.imageStream.WriteByte(readbyte);
                }
                this.writer.Write((byte)0xcc);
                p -= 16 * 1024;
                // Progress climbs to 100 in block steps, for example 33, 66 and 100 for three
                // blocks.
                this.dump_backgroundWorker.ReportProgress(100 * i / numOfBlocks);
            }
            e.Result = "Device successfully dumped!";
        }

        /// <summary>
        /// Asynchronous dump_backgroundWorker_progressChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dump_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.toolStripProgressBar.Control.Show();
            this.toolStripProgressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
            {
                this.mainForm_util.putText(this.toolStripLabel, Convert.ToString(e.UserState));
            }
        }

        /// <summary>
        /// Asynchronous dump_backgroundWorker_RunWorkerCompleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dump_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the dump worker ends by any path.
            this.toolStripProgressBar.Value = 0;
            this.toolStripProgressBar.Control.Hide();
            try
            {
                this.writer.Close();
                this.reader.Close();
                this.imageStream.Close();
            }
            catch (Exception)
            {
            }
            this.mainForm_util.putText(this.toolStripLabel, "Idle");
            try
            {
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
            // When isCommandLine is set, the form is closed here.
            if (this.isCommandLine)
            {
                this.Close();
            }
            this.WakeUpAllControls();
            if ((!e.Cancelled) && (!this.cancelled))
            {
                if ((e.Error != null) && (e.Error.Message != "Process aborted"))
                {
                    MessageBox.Show(this, e.Error.Message, "STA808x/9x Firmware Upgrade",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e.Error == null)
                {
                    MessageBox.Show(this, e.Result.ToString(), "STA808x/9x Firmware Upgrade",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        #endregion

        #region backup tab events

        /// <summary>
        /// Browse firmware for upgrading the device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void load_button_Click(object sender, EventArgs e)
        {
            this.openFileDialog.Title = "Firmware file selection...";
            this.openFileDialog.Filter = "Image file (*.bin)|*.bin|All files  (*.*)|*.*";
            this.openFileDialog.FileName = "";
            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Save last directory for next time
                string file = this.openFileDialog.FileName;
                // The dialog reopens in this directory next time, and SaveStatus stores the
                // directory.
                this.openFileDialog.InitialDirectory = Path.GetDirectoryName(file);
                if (this.loadBinaryImageFile(file))
                {
                    // The watcher is narrowed to this one file, so only that file's change, delete
                    // and rename events reach the handlers below.
                    this.fileSystemWatcher.Path = Path.GetDirectoryName(file);
                    this.fileSystemWatcher.Filter = Path.GetFileName(file);
                    this.firmwareName_textBox.Text = file;
                    this.fileName = file;
                    // Start also needs at least one port in the list.
                    if (this.outputPort_comboBox.Items.Count > 0)
                    {
                        this.start_button.Enabled = true;
                    }
                }
                else
                {
                    // A refused file clears the previous image as well, which leaves Start
                    // disabled.
                    this.firmwareSize_textBox.Clear();
                    this.firmwareCRC_textBox.Clear();
                    this.firmwareName_textBox.Clear();
                    this.fileName = "";
                    this.start_button.Enabled = false;
                }
            }
        }

        private void firmwareName_textBox_MouseEnter(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.firmwareName_textBox, this.firmwareName_textBox.Text);
        }

        /// <summary>
        /// Event handler method for "Start" button. This method starts the USB or UART thread and perform the upgrade process
        /// </summary>
        public void upgrade_button_Click(object sender, EventArgs e)
        {
            // UART uses the combo text as the port name. USB takes the DeviceID and description
            // from comPortList at the selected index and keeps the index for the CDC swap.
            if (this.UARTMode_radioButton.Checked)
            {
                this.serialPort.PortName = Convert.ToString(this.outputPort_comboBox.SelectedItem);
            }
            else if (this.USBMode_radioButton.Checked)
            {
                this.currentIndex = this.outputPort_comboBox.SelectedIndex;
                this.currentComDescription = (string)this.comPortList.GetByIndex(this.currentIndex);
                this.serialPort.PortName = (string)this.comPortList.GetKey(this.currentIndex);
            }
            try
            {
                // Opening the port here, on the UI thread, makes an unavailable port fail with a
                // dialog before any worker starts.
                this.serialPort.Open();
                // In recovery mode one line is raised now and dropped after 500 ms by
                // SyncWithDevice. DtrEnable starts true from the designer but keeps whatever value
                // the last recovery run left, so raising it here matters after a DTR drop.
                if (this.UARTMode_radioButton.Checked && this.recovery_checkBox.Checked)
                {
                    if (this.dtr_checkBox.Checked)
                    {
                        this.serialPort.DtrEnable = true;
                    }
                    else if (this.rts_checkBox.Checked)
                    {
                        this.serialPort.RtsEnable = true;
                    }
                }                
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message,
                                "STA808x/9x Firmware Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Stale bytes are discarded. The writer and reader are created once here and shared by
            // every protocol step of the run.
            this.serialPort.DiscardInBuffer();
            this.serialPort.DiscardOutBuffer();
            this.writer = new BinaryWriter(this.serialPort.BaseStream);
            this.reader = new BinaryReader(this.serialPort.BaseStream);
            // Per-run flags are reset before the worker starts.
            this.dumpAllowed = false;
            this.cancelled = false;
            this.FreezeAllControls();
            this.Cursor = Cursors.WaitCursor;
            if (this.UARTMode_radioButton.Checked)
            {
                this.uart_backgroundWorker.RunWorkerAsync(this.outputPort_comboBox.SelectedItem);
            }
            else if (this.USBMode_radioButton.Checked)
            {
                this.usb_backgroundWorker.RunWorkerAsync(this.outputPort_comboBox.SelectedItem);
            }
        }

        /// <summary>
        /// Event handler method for "Stop" button. This method stops the USB or UART thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stop_button_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.UARTMode_radioButton.Checked)
                {
                    // CancelAsync only sets CancellationPending, and the worker sees it only at
                    // its own checks.
                    this.uart_backgroundWorker.CancelAsync();
                }
                else if (this.USBMode_radioButton.Checked)
                {
                    this.usb_backgroundWorker.CancelAsync();
                    // Both events are set so a USB worker blocked in WaitOne wakes up and sees the
                    // cancellation.
                    this.cdcEvent.Set();
                    this.usbReceiverEvent.Set();
                }
                this.stop_button.Enabled = false;
                // Set before the streams close, so the errors the worker then hits produce no
                // dialog.
                this.cancelled = true;
                try
                {
                    // Closing the streams and the port makes a blocked read or write fail at once,
                    // which is what ends a worker stuck in I/O.
                    this.writer.Close();
                    this.reader.Close();
                    this.imageStream.Close();
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            try
            {
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
        }

        private void stop_button_MouseEnter(object sender, EventArgs e)
        {
            // While a run is active the form shows the wait cursor, but the cursor over Stop is
            // the normal one.
            if (this.stop_button.Enabled == true)
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void stop_button_MouseLeave(object sender, EventArgs e)
        {
            if (this.stop_button.Enabled == true)
            {
                this.Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Update imageOptions.programOnly value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void programOnly_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Program only rules out erasing NVM, so that box is unchecked and disabled; its own
            // handler then clears imageOptions.eraseNVM.
            if (this.programOnly_checkBox.Checked == true)
            {
                this.eraseNvm_checkBox.Enabled = false;
                this.eraseNvm_checkBox.Checked = false;
                this.imageOptions.programOnly = Convert.ToByte(true);
            }
            else
            {
                this.eraseNvm_checkBox.Enabled = true;
                this.imageOptions.programOnly = Convert.ToByte(false);
            }
        }

        /// <summary>
        /// Update imageOptions.eraseNVM value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void eraseNvm_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The size box and its label are enabled only while NVM erase is selected.
            if (this.eraseNvm_checkBox.Checked == true)
            {
                this.imageOptions.eraseNVM = Convert.ToByte(true);
                this.eraseNVM_textBox.Enabled = true;
                this.nvmSize_label.Enabled = true;
            }
            else
            {
                this.imageOptions.eraseNVM = Convert.ToByte(false);
                this.eraseNVM_textBox.Enabled = false;
                this.nvmSize_label.Enabled = false;
            }
        }

        /// <summary>
        /// Update imageOptions.dump
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dump_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The flag goes into the options block. Whether a dump actually runs afterwards
            // depends on the checkbox and dumpAllowed in the completed handlers.
            if (this.dump_checkBox.Checked == true)
            {
                this.imageOptions.dump = Convert.ToByte(true);
            }
            else
            {
                this.imageOptions.dump = Convert.ToByte(false);
            }
        }
        #endregion
        #region more methods
        /// <summary>
        /// Update recovery control status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void recovery_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Recovery bypasses the NMEA command, so the NMEA rate controls are disabled. DTR and
            // RTS are offered only in recovery and are cleared when it is turned off.
            if (this.recovery_checkBox.Checked == true)
            {
                this.dtr_checkBox.Enabled = true;
                this.rts_checkBox.Enabled = true;

                this.nmeaBaudRate_label.Enabled = false;
                this.nmeaBaudRate_comboBox.Enabled = false;
            }
            else
            {
                this.dtr_checkBox.Enabled = false;
                this.rts_checkBox.Enabled = false;

                this.dtr_checkBox.Checked = false;
                this.rts_checkBox.Checked = false;

                this.nmeaBaudRate_label.Enabled = true;
                this.nmeaBaudRate_comboBox.Enabled = true;
            }
        }

        private void dtr_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // DTR and RTS exclude each other: checking one unchecks the other.
            if (this.dtr_checkBox.Checked == true)
            {
                this.rts_checkBox.Checked = false;
            }
        }

        private void rts_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rts_checkBox.Checked == true)
            {
                this.dtr_checkBox.Checked = false;
            }
        }
        #endregion

        /// <summary>
        /// Unload events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The hot-plug watchers are stopped and disposed, and the form is hidden before the
            // settings are saved.
            this.watcherCreation.Stop();
            this.watcherCreation.Dispose();
            this.watcherDeletion.Stop();
            this.watcherDeletion.Dispose();
            this.Hide();
            this.SaveStatus();
        }

        #region Threads for interacting with the UI

        private void InstanceCreation_EventHandler(object sender, EventArrivedEventArgs e)
        {
            // Runs on a WMI thread. DeviceID and Description are read from the event's
            // TargetInstance, and the update is queued onto the UI thread with BeginInvoke, where
            // comPortList and the combo change.
            object[] myStuff = new object[] { ((ManagementBaseObject)e.NewEvent["TargetInstance"])["DeviceID"].ToString(), ((ManagementBaseObject)e.NewEvent["TargetInstance"])["Description"].ToString() };
            this.outputPort_comboBox.BeginInvoke(new AddCOMPortDelegate(this.AddCOMPort), myStuff);
        }

        private void InstanceDeletion_EventHandler(object sender, EventArrivedEventArgs e)
        {
            // Only the DeviceID is needed to remove the entry.
            object[] myStuff = new object[] { ((ManagementBaseObject)e.NewEvent["TargetInstance"])["DeviceID"].ToString() };
            this.outputPort_comboBox.BeginInvoke(new RemoveCOMPortDelegate(this.RemoveCOMPort), myStuff);
        }

        private void InstanceCDCPort_EventHandler(object sender, EventArrivedEventArgs e)
        {
            // Same extraction as above; AddedCDCPort decides on the UI thread whether the new port
            // is the CDC port.
            object[] myStuff = new object[] { ((ManagementBaseObject)e.NewEvent["TargetInstance"])["DeviceID"].ToString(), ((ManagementBaseObject)e.NewEvent["TargetInstance"])["Description"].ToString() };
            this.outputPort_comboBox.BeginInvoke(new AddCOMPortDelegate(this.AddedCDCPort), myStuff);
        }

        private void InstanceUSBReceiver_EventHandler(object sender, EventArrivedEventArgs e)
        {
            // Same extraction, routed to AddedUSBReceiver.
            object[] myStuff = new object[] { ((ManagementBaseObject)e.NewEvent["TargetInstance"])["DeviceID"].ToString(), ((ManagementBaseObject)e.NewEvent["TargetInstance"])["Description"].ToString() };
            this.outputPort_comboBox.BeginInvoke(new AddCOMPortDelegate(this.AddedUSBReceiver), myStuff);
        }

        #endregion
        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // This runs on the UI thread because SynchronizingObject is the form. It applies the
            // same checks as loading. If the file cannot be opened, for example while another
            // program still writes it, the loaded image is cleared and Start is disabled.
            // imageStream is in use by a running worker, so it is left alone until the run ends;
            // WakeUpAllControls then loads the image again.
            if (this.uart_backgroundWorker.IsBusy || this.usb_backgroundWorker.IsBusy || this.dump_backgroundWorker.IsBusy)
            {
                this.imageChangedWhileBusy = true;
                return;
            }
            // The path is rebuilt from the watcher's Path and Filter, which name the file chosen
            // in load_button_Click.
            string file = this.mainForm_util.GetAbsolutePath(this.fileSystemWatcher.Path + "\\" + this.fileSystemWatcher.Filter);
            try
            {
                this.imageStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                this.firmwareSize_textBox.Clear();
                this.firmwareCRC_textBox.Clear();
                this.firmwareName_textBox.Clear();
                this.fileName = "";
                this.start_button.Enabled = false;
                return;
            }
            // Unlike loading, a file of the wrong size clears the image silently, without a
            // dialog.
            if ((this.imageStream.Length == 0) || (this.imageStream.Length % 4 > 0))
            {
                this.firmwareSize_textBox.Clear();
                this.firmwareCRC_textBox.Clear();
                this.firmwareName_textBox.Clear();
                this.fileName = "";
                this.start_button.Enabled = false;
                return;
            }
            this.UpdateSizeAndCRC();
            this.firmwareName_textBox.Text = file;
            this.fileName = file;
            this.start_button.Enabled = true;
            // The stream is closed last, after UpdateSizeAndCRC has read it to the end.
            this.imageStream.Close();
        }

        /// <summary>
        /// Unlike Changed and Renamed, a deletion is not deferred while a worker is busy.
        /// </summary>
        private void fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            this.firmwareSize_textBox.Clear();
            this.firmwareCRC_textBox.Clear();
            this.firmwareName_textBox.Clear();
            this.fileName = "";
            this.start_button.Enabled = false;
        }

        private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Filter still holds the old name. A rename away makes the open fail and clears the
            // image, and renaming back reloads it. During a run it waits as a change does.
            if (this.uart_backgroundWorker.IsBusy || this.usb_backgroundWorker.IsBusy || this.dump_backgroundWorker.IsBusy)
            {
                this.imageChangedWhileBusy = true;
                return;
            }
            string file = this.mainForm_util.GetAbsolutePath(this.fileSystemWatcher.Path + "\\" + this.fileSystemWatcher.Filter);
            try
            {
                this.imageStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                this.firmwareSize_textBox.Clear();
                this.firmwareCRC_textBox.Clear();
                this.firmwareName_textBox.Clear();
                this.fileName = "";
                this.start_button.Enabled = false;
                return;
            }
            if ((this.imageStream.Length == 0) || (this.imageStream.Length % 4 > 0))
            {
                this.firmwareSize_textBox.Clear();
                this.firmwareCRC_textBox.Clear();
                this.firmwareName_textBox.Clear();
                this.fileName = "";
                this.start_button.Enabled = false;
                return;
            }
            this.UpdateSizeAndCRC();
            this.firmwareName_textBox.Text = file;
            this.fileName = file;
            this.start_button.Enabled = true;
            this.imageStream.Close();
        }

        private void eraseNVM_textBox_TextChanged(object sender, EventArgs e)
        {
            // Empty text leaves nvmSize unchanged. Clearing the box after bad input re-enters this
            // handler with empty text, which does nothing.
            if (this.eraseNVM_textBox.Text != "")
            {
                try
                {
                    // Converts kilobytes to bytes, for example 512 gives 524288. The
                    // multiplication is unchecked, so 2097152 or more wraps past int.MaxValue.
                    this.imageOptions.nvmSize = 1024 * Convert.ToInt32(this.eraseNVM_textBox.Text, 10);
                }
                catch (Exception)
                {
                    string value = this.eraseNVM_textBox.Text;
                    this.eraseNVM_textBox.Text = "";
                    MessageBox.Show("\"" + value + "\" is not a valid decimal value", "NVM size format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void SaveStatus()
        {
            // Values go to the application's user settings, and Save() writes them at the end.
            Settings.Default.Path = this.openFileDialog.InitialDirectory;
            Settings.Default.BaudRate = this.baudRate_comboBox.SelectedItem.ToString();
            Settings.Default.NMEABaudRate = this.nmeaBaudRate_comboBox.SelectedItem.ToString();
            Settings.Default.ProgramOnly = this.programOnly_checkBox.Checked;
            Settings.Default.EraseNVM = this.eraseNvm_checkBox.Checked;
            Settings.Default.NVMSize = this.eraseNVM_textBox.Text;
            Settings.Default.Recovery = this.recovery_checkBox.Checked;
            Settings.Default.DTR = this.dtr_checkBox.Checked;
            Settings.Default.RTS = this.rts_checkBox.Checked;
            // In UART mode the exact combo text is stored so RestoreStatus can find it with
            // FindStringExact. An empty list stores an empty string.
            if (this.UARTMode_radioButton.Checked == true)
            {
                Settings.Default.Mode = "UART";
                if (this.outputPort_comboBox.Items.Count != 0)
                    Settings.Default.COM = this.outputPort_comboBox.SelectedItem.ToString();
                else {
                    Settings.Default.COM = "";
                }
            } else if (this.USBMode_radioButton.Checked == true) {
                // USB ports are not stored; their list is always rebuilt from WMI.
                Settings.Default.Mode = "USB";
            }
            Settings.Default.Save();
        }

        private void RestoreStatus()
        {
            string mode = Settings.Default.Mode;
            string com = Settings.Default.COM;
            // Setting each control fires its change handler, which updates imageOptions and the
            // dependent controls as a user change would.
            this.programOnly_checkBox.Checked = Settings.Default.ProgramOnly;
            this.eraseNvm_checkBox.Checked = Settings.Default.EraseNVM;
            // Recovery is restored before DTR and RTS because unchecking Recovery clears them, so
            // this order keeps the saved DTR and RTS values.
            this.recovery_checkBox.Checked = Settings.Default.Recovery;
            this.dtr_checkBox.Checked = Settings.Default.DTR;
            this.rts_checkBox.Checked = Settings.Default.RTS;
            this.openFileDialog.InitialDirectory = Settings.Default.Path;
            this.baudRate_comboBox.SelectedItem = Settings.Default.BaudRate;
            this.nmeaBaudRate_comboBox.SelectedItem = Settings.Default.NMEABaudRate;
            // Restoring the text recomputes imageOptions.nvmSize through the TextChanged handler.
            this.eraseNVM_textBox.Text = Settings.Default.NVMSize;
            if (mode == "UART")
            {
                UARTMode_radioButton.Select();
                // The saved name is matched exactly against the UART list built in the
                // constructor. If it is gone, the first port is chosen.
                int index = this.outputPort_comboBox.FindStringExact(com);
                if (index != -1)
                {
                    this.outputPort_comboBox.SelectedIndex = index;
                }
                else
                {
                    if (this.outputPort_comboBox.Items.Count != 0)
                        this.outputPort_comboBox.SelectedIndex = 0;
                }
            } else if (mode == "USB") {
                USBMode_radioButton.Select();
            }
        }

        #region designer

        /// <summary>
        /// Disposing components also disposes everything created with that container, including the
        /// serial port, the tooltip and the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout that other code depends on: UART mode checked, Dump, Start and Stop
        /// disabled, NVM size text "1024", 16384-byte serial buffers, and the rate items in the
        /// order MainFormInit indexes. It also enables progress and cancellation on the three wired
        /// workers and synchronises the file watcher to this form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.toolTip = new ToolTip(this.components);
            this.start_button = new Button();
            this.programOnly_checkBox = new CheckBox();
            this.eraseNvm_checkBox = new CheckBox();
            this.dump_checkBox = new CheckBox();
            this.UARTMode_radioButton = new RadioButton();
            this.USBMode_radioButton = new RadioButton();
            this.stop_button = new Button();
            this.recovery_checkBox = new CheckBox();
            this.eraseNVM_textBox = new TextBox();
            this.nmeaBaudRate_comboBox = new ComboBox();
            this.baudRate_comboBox = new ComboBox();
            this.baudRate_label = new Label();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.AddCodeSectionToolStripMenuItem = new ToolStripMenuItem();
            this.RemoveCodeSectionToolStripMenuItem = new ToolStripMenuItem();
            this.RemoveAllCodeSectionToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.MoveUpCodeSectionToolStripMenuItem = new ToolStripMenuItem();
            this.MoveDownCodeSectionToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.changeDestinationAddressToolStripMenuItem = new ToolStripMenuItem();
            this.logo_pictureBox = new PictureBox();
            this.about_label = new Label();
            this.outputPort_comboBox = new ComboBox();
            this.outputPort_label = new Label();
            this.serialPort = new SerialPort(this.components);
            this.openFlashFileDialog = new OpenFileDialog();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.usb_backgroundWorker = new BackgroundWorker();
            this.toolStrip = new ToolStrip();
            this.toolStripLabel = new ToolStripLabel();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripProgressBar = new ToolStripProgressBar();
            this.firmwareOptions_groupBox = new GroupBox();
            this.rts_checkBox = new CheckBox();
            this.dtr_checkBox = new CheckBox();
            this.nvmSize_label = new Label();
            this.firmwareCRC_textBox = new TextBox();
            this.firmwareSize_textBox = new TextBox();
            this.firmwareCRC_label = new Label();
            this.firmwareSize_label = new Label();
            this.firmwareName_textBox = new TextBox();
            this.load_button = new Button();
            this.port_groupBox = new GroupBox();
            this.nmeaBaudRate_label = new Label();
            this.helpProvider1 = new HelpProvider();
            this.toolStripLabel1 = new ToolStripLabel();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.recover_backgroundWorker = new BackgroundWorker();
            this.fileSystemWatcher = new FileSystemWatcher();
            this.Dump_saveFileDialog = new SaveFileDialog();
            this.dump_backgroundWorker = new BackgroundWorker();
            this.uart_backgroundWorker = new BackgroundWorker();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.logo_pictureBox)).BeginInit();
            this.toolStrip.SuspendLayout();
            this.firmwareOptions_groupBox.SuspendLayout();
            this.port_groupBox.SuspendLayout();
            ((ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
            this.SuspendLayout();

            this.toolTip.AutoPopDelay = 4000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 500;

            this.start_button.Enabled = false;
            this.start_button.Image = Resources.Download_icon;
            this.start_button.ImageAlign = ContentAlignment.MiddleLeft;
            this.start_button.Location = new Point(149, 229);
            this.start_button.Name = "start_button";
            this.start_button.Size = new Size(75, 26);
            this.start_button.TabIndex = 4;
            this.start_button.Text = "&Start";
            this.toolTip.SetToolTip(this.start_button, "Perform the operation");
            this.start_button.UseVisualStyleBackColor = true;
            this.start_button.Click += new EventHandler(this.upgrade_button_Click);

            this.programOnly_checkBox.AutoSize = true;
            this.programOnly_checkBox.Location = new Point(6, 21);
            this.programOnly_checkBox.Name = "programOnly_checkBox";
            this.programOnly_checkBox.Size = new Size(87, 17);
            this.programOnly_checkBox.TabIndex = 6;
            this.programOnly_checkBox.Text = "Program only";
            this.toolTip.SetToolTip(this.programOnly_checkBox, "Select to only program the flash memory");
            this.programOnly_checkBox.UseVisualStyleBackColor = true;
            this.programOnly_checkBox.CheckedChanged += new EventHandler(this.programOnly_checkBox_CheckedChanged);

            this.eraseNvm_checkBox.AutoSize = true;
            this.eraseNvm_checkBox.Location = new Point(101, 21);
            this.eraseNvm_checkBox.Name = "eraseNvm_checkBox";
            this.eraseNvm_checkBox.Size = new Size(80, 17);
            this.eraseNvm_checkBox.TabIndex = 7;
            this.eraseNvm_checkBox.Text = "Erase NVM";
            this.toolTip.SetToolTip(this.eraseNvm_checkBox, "Select to erase NVM area");
            this.eraseNvm_checkBox.UseVisualStyleBackColor = true;
            this.eraseNvm_checkBox.CheckedChanged += new EventHandler(this.eraseNvm_checkBox_CheckedChanged);

            this.dump_checkBox.AutoSize = true;
            this.dump_checkBox.Enabled = false;
            this.dump_checkBox.Location = new Point(6, 47);
            this.dump_checkBox.Name = "dump_checkBox";
            this.dump_checkBox.Size = new Size(54, 17);
            this.dump_checkBox.TabIndex = 8;
            this.dump_checkBox.Text = "Dump";
            this.toolTip.SetToolTip(this.dump_checkBox, "Dump flash content to the disk");
            this.dump_checkBox.UseVisualStyleBackColor = true;
            this.dump_checkBox.CheckedChanged += new EventHandler(this.dump_checkBox_CheckedChanged);

            this.UARTMode_radioButton.AutoSize = true;
            this.UARTMode_radioButton.Checked = true;
            this.UARTMode_radioButton.Location = new Point(6, 20);
            this.UARTMode_radioButton.Name = "UARTMode_radioButton";
            this.UARTMode_radioButton.Size = new Size(84, 17);
            this.UARTMode_radioButton.TabIndex = 20;
            this.UARTMode_radioButton.TabStop = true;
            this.UARTMode_radioButton.Text = "UART mode";
            this.toolTip.SetToolTip(this.UARTMode_radioButton, "Connect and download software using UART");
            this.UARTMode_radioButton.UseVisualStyleBackColor = true;
            this.UARTMode_radioButton.CheckedChanged += new EventHandler(this.UARTMode_radioButton_CheckedChanged);
            this.UARTMode_radioButton.Click += new EventHandler(this.UARTMode_radioButton_Click);

            this.USBMode_radioButton.AutoSize = true;
            this.USBMode_radioButton.Location = new Point(121, 20);
            this.USBMode_radioButton.Name = "USBMode_radioButton";
            this.USBMode_radioButton.Size = new Size(76, 17);
            this.USBMode_radioButton.TabIndex = 11;
            this.USBMode_radioButton.Text = "USB mode";
            this.toolTip.SetToolTip(this.USBMode_radioButton, "Connect and download software using USB");
            this.USBMode_radioButton.UseVisualStyleBackColor = true;
            this.USBMode_radioButton.Click += new EventHandler(this.USBMode_radioButton_Click);

            this.stop_button.Enabled = false;
            this.stop_button.Image = Resources.Cancel_icon;
            this.stop_button.ImageAlign = ContentAlignment.MiddleLeft;
            this.stop_button.Location = new Point(273, 229);
            this.stop_button.Name = "stop_button";
            this.stop_button.Size = new Size(75, 26);
            this.stop_button.TabIndex = 5;
            this.stop_button.Text = "&Stop";
            this.toolTip.SetToolTip(this.stop_button, "Perform the operation");
            this.stop_button.UseVisualStyleBackColor = true;
            this.stop_button.Click += new EventHandler(this.stop_button_Click);
            this.stop_button.MouseEnter += new EventHandler(this.stop_button_MouseEnter);
            this.stop_button.MouseLeave += new EventHandler(this.stop_button_MouseLeave);

            this.recovery_checkBox.AutoSize = true;
            this.recovery_checkBox.Location = new Point(101, 47);
            this.recovery_checkBox.Name = "recovery_checkBox";
            this.recovery_checkBox.Size = new Size(72, 17);
            this.recovery_checkBox.TabIndex = 15;
            this.recovery_checkBox.Text = "Recovery";
            this.toolTip.SetToolTip(this.recovery_checkBox, "Enable recovery mode");
            this.recovery_checkBox.UseVisualStyleBackColor = true;
            this.recovery_checkBox.CheckedChanged += new EventHandler(this.recovery_checkBox_CheckedChanged);

            this.eraseNVM_textBox.Enabled = false;
            this.eraseNVM_textBox.Location = new Point(187, 19);
            this.eraseNVM_textBox.Name = "eraseNVM_textBox";
            this.eraseNVM_textBox.Size = new Size(60, 20);
            this.eraseNVM_textBox.TabIndex = 16;
            this.eraseNVM_textBox.Text = "1024";
            this.eraseNVM_textBox.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.eraseNVM_textBox, "NVM size in kilobytes");
            this.eraseNVM_textBox.TextChanged += new EventHandler(this.eraseNVM_textBox_TextChanged);

            this.nmeaBaudRate_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nmeaBaudRate_comboBox.DropDownWidth = 7;
            this.nmeaBaudRate_comboBox.FormattingEnabled = true;
            this.nmeaBaudRate_comboBox.Items.AddRange(new object[] {
                "Auto",
                "4800",
                "9600",
                "14400",
                "19200",
                "38400",
                "57600",
                "115200",
                "230400",
                "460800",
                "921600"});
            this.nmeaBaudRate_comboBox.Location = new Point(395, 19);
            this.nmeaBaudRate_comboBox.MaxDropDownItems = 11;
            this.nmeaBaudRate_comboBox.Name = "nmeaBaudRate_comboBox";
            this.nmeaBaudRate_comboBox.Size = new Size(77, 21);
            this.nmeaBaudRate_comboBox.TabIndex = 22;
            this.nmeaBaudRate_comboBox.SelectedIndexChanged += new EventHandler(this.nmeaBaudRate_comboBox_SelectedIndexChanged);

            this.baudRate_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.baudRate_comboBox.DropDownWidth = 7;
            this.baudRate_comboBox.FormattingEnabled = true;
            this.baudRate_comboBox.Items.AddRange(new object[] {
                "4800",
                "9600",
                "14400",
                "19200",
                "38400",
                "57600",
                "115200",
                "230400",
                "460800",
                "921600"});
            this.baudRate_comboBox.Location = new Point(395, 51);
            this.baudRate_comboBox.MaxDropDownItems = 10;
            this.baudRate_comboBox.Name = "baudRate_comboBox";
            this.baudRate_comboBox.Size = new Size(77, 21);
            this.baudRate_comboBox.TabIndex = 16;
            this.toolTip.SetToolTip(this.baudRate_comboBox, "UART baud rate used to download the firmware");
            this.baudRate_comboBox.SelectedIndexChanged += new EventHandler(this.baudRate_comboBox_SelectedIndexChanged);

            this.baudRate_label.AutoSize = true;
            this.baudRate_label.Location = new Point(336, 54);
            this.baudRate_label.Name = "baudRate_label";
            this.baudRate_label.Size = new Size(53, 13);
            this.baudRate_label.TabIndex = 15;
            this.baudRate_label.Text = "Baud rate";
            this.toolTip.SetToolTip(this.baudRate_label, "UART baud rate used to download the firmware");

            this.contextMenuStrip1.AllowMerge = false;
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.AddCodeSectionToolStripMenuItem,
                this.RemoveCodeSectionToolStripMenuItem,
                this.RemoveAllCodeSectionToolStripMenuItem,
                this.toolStripSeparator1,
                this.MoveUpCodeSectionToolStripMenuItem,
                this.MoveDownCodeSectionToolStripMenuItem,
                this.toolStripSeparator2,
                this.changeDestinationAddressToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(68, 148);

            this.AddCodeSectionToolStripMenuItem.Name = "AddCodeSectionToolStripMenuItem";
            this.AddCodeSectionToolStripMenuItem.Size = new Size(67, 22);
            this.RemoveCodeSectionToolStripMenuItem.Name = "RemoveCodeSectionToolStripMenuItem";
            this.RemoveCodeSectionToolStripMenuItem.Size = new Size(67, 22);
            this.RemoveAllCodeSectionToolStripMenuItem.Name = "RemoveAllCodeSectionToolStripMenuItem";
            this.RemoveAllCodeSectionToolStripMenuItem.Size = new Size(67, 22);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(64, 6);
            this.MoveUpCodeSectionToolStripMenuItem.Name = "MoveUpCodeSectionToolStripMenuItem";
            this.MoveUpCodeSectionToolStripMenuItem.Size = new Size(67, 22);
            this.MoveDownCodeSectionToolStripMenuItem.Name = "MoveDownCodeSectionToolStripMenuItem";
            this.MoveDownCodeSectionToolStripMenuItem.Size = new Size(67, 22);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(64, 6);
            this.changeDestinationAddressToolStripMenuItem.Name = "changeDestinationAddressToolStripMenuItem";
            this.changeDestinationAddressToolStripMenuItem.Size = new Size(67, 22);

            this.logo_pictureBox.Cursor = Cursors.Hand;
            this.logo_pictureBox.Image = Resources.ST;
            this.logo_pictureBox.Location = new Point(445, 226);
            this.logo_pictureBox.Name = "logo_pictureBox";
            this.logo_pictureBox.Size = new Size(45, 33);
            this.logo_pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.logo_pictureBox.TabIndex = 4;
            this.logo_pictureBox.TabStop = false;
            this.logo_pictureBox.Click += new EventHandler(this.logo_pictureBox_Click);

            this.about_label.AutoEllipsis = true;
            this.about_label.Cursor = Cursors.Hand;
            this.about_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.about_label.Location = new Point(384, 232);
            this.about_label.Name = "about_label";
            this.about_label.Size = new Size(55, 20);
            this.about_label.TabIndex = 6;
            this.about_label.Text = "About";
            this.about_label.TextAlign = ContentAlignment.MiddleCenter;
            this.about_label.Click += new EventHandler(this.about_label_Click);
            this.about_label.MouseLeave += new EventHandler(this.information_label_MouseLeave);
            this.about_label.MouseMove += new MouseEventHandler(this.information_label_MouseMove);

            this.outputPort_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.outputPort_comboBox.DropDownWidth = 5;
            this.outputPort_comboBox.FormattingEnabled = true;
            this.outputPort_comboBox.Location = new Point(72, 51);
            this.outputPort_comboBox.Name = "outputPort_comboBox";
            this.outputPort_comboBox.Size = new Size(244, 21);
            this.outputPort_comboBox.TabIndex = 14;

            this.outputPort_label.AutoSize = true;
            this.outputPort_label.Location = new Point(6, 54);
            this.outputPort_label.Name = "outputPort_label";
            this.outputPort_label.Size = new Size(60, 13);
            this.outputPort_label.TabIndex = 13;
            this.outputPort_label.Text = "Output port";

            this.serialPort.BaudRate = 115200;
            this.serialPort.DtrEnable = true;
            this.serialPort.ReadBufferSize = 16384;
            // ReceivedBytesThreshold stays at its default: it only paces the DataReceived event,
            // which nothing here handles, and Mono's SerialPort throws on setting it.
            this.serialPort.WriteBufferSize = 16384;

            this.openFlashFileDialog.RestoreDirectory = true;

            this.openFileDialog.AddExtension = false;
            this.openFileDialog.InitialDirectory = "C:";
            this.openFileDialog.SupportMultiDottedExtensions = true;

            this.saveFileDialog.FileName = "output_file.bin";
            this.saveFileDialog.Filter = "Image file (*.bin)|*.bin|All files  (*.*)|*.*";
            this.saveFileDialog.Title = "Output file selection";

            this.timer.Interval = 200;

            this.usb_backgroundWorker.WorkerReportsProgress = true;
            this.usb_backgroundWorker.WorkerSupportsCancellation = true;
            this.usb_backgroundWorker.DoWork += new DoWorkEventHandler(this.usb_backgroundWorker_DoWork);
            this.usb_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.usb_backgroundWorker_ProgressChanged);
            this.usb_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.usb_backgroundWorker_RunWorkerCompleted);

            this.toolStrip.AutoSize = false;
            this.toolStrip.CanOverflow = false;
            this.toolStrip.Dock = DockStyle.Bottom;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.toolStripLabel,
                this.toolStripSeparator3,
                this.toolStripProgressBar});
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new Point(0, 270);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(502, 22);
            this.toolStrip.TabIndex = 13;
            this.toolStrip.Text = "toolStrip1";

            this.toolStripLabel.AutoSize = false;
            this.toolStripLabel.Name = "toolStripLabel";
            this.toolStripLabel.Size = new Size(292, 17);
            this.toolStripLabel.Text = "Idle";
            this.toolStripLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 22);

            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new Size(202, 19);
            this.toolStripProgressBar.Visible = false;

            this.firmwareOptions_groupBox.Controls.Add(this.rts_checkBox);
            this.firmwareOptions_groupBox.Controls.Add(this.dtr_checkBox);
            this.firmwareOptions_groupBox.Controls.Add(this.nvmSize_label);
            this.firmwareOptions_groupBox.Controls.Add(this.eraseNVM_textBox);
            this.firmwareOptions_groupBox.Controls.Add(this.recovery_checkBox);
            this.firmwareOptions_groupBox.Controls.Add(this.firmwareCRC_textBox);
            this.firmwareOptions_groupBox.Controls.Add(this.firmwareSize_textBox);
            this.firmwareOptions_groupBox.Controls.Add(this.firmwareCRC_label);
            this.firmwareOptions_groupBox.Controls.Add(this.firmwareSize_label);
            this.firmwareOptions_groupBox.Controls.Add(this.firmwareName_textBox);
            this.firmwareOptions_groupBox.Controls.Add(this.load_button);
            this.firmwareOptions_groupBox.Controls.Add(this.dump_checkBox);
            this.firmwareOptions_groupBox.Controls.Add(this.programOnly_checkBox);
            this.firmwareOptions_groupBox.Controls.Add(this.eraseNvm_checkBox);
            this.firmwareOptions_groupBox.Location = new Point(12, 104);
            this.firmwareOptions_groupBox.Name = "firmwareOptions_groupBox";
            this.firmwareOptions_groupBox.Size = new Size(478, 111);
            this.firmwareOptions_groupBox.TabIndex = 1;
            this.firmwareOptions_groupBox.TabStop = false;
            this.firmwareOptions_groupBox.Text = "Firmware options";

            this.rts_checkBox.AutoSize = true;
            this.rts_checkBox.Enabled = false;
            this.rts_checkBox.Location = new Point(242, 47);
            this.rts_checkBox.Name = "rts_checkBox";
            this.rts_checkBox.Size = new Size(48, 17);
            this.rts_checkBox.TabIndex = 19;
            this.rts_checkBox.Text = "RTS";
            this.toolTip.SetToolTip(this.rts_checkBox, "Enable RTS signal");
            this.rts_checkBox.UseVisualStyleBackColor = true;
            this.rts_checkBox.CheckedChanged += new EventHandler(this.rts_checkBox_CheckedChanged);

            this.dtr_checkBox.AutoSize = true;
            this.dtr_checkBox.Enabled = false;
            this.dtr_checkBox.Location = new Point(187, 47);
            this.dtr_checkBox.Name = "dtr_checkBox";
            this.dtr_checkBox.Size = new Size(49, 17);
            this.dtr_checkBox.TabIndex = 18;
            this.dtr_checkBox.Text = "DTR";
            this.toolTip.SetToolTip(this.dtr_checkBox, "Enable DTR signal");
            this.dtr_checkBox.UseVisualStyleBackColor = true;
            this.dtr_checkBox.CheckedChanged += new EventHandler(this.dtr_checkBox_CheckedChanged);

            this.nvmSize_label.AutoSize = true;
            this.nvmSize_label.Enabled = false;
            this.nvmSize_label.Location = new Point(249, 22);
            this.nvmSize_label.Name = "nvmSize_label";
            this.nvmSize_label.Size = new Size(21, 13);
            this.nvmSize_label.TabIndex = 17;
            this.nvmSize_label.Text = "KB";
            this.nvmSize_label.TextAlign = ContentAlignment.MiddleLeft;

            this.firmwareCRC_textBox.CharacterCasing = CharacterCasing.Upper;
            this.firmwareCRC_textBox.Location = new Point(383, 45);
            this.firmwareCRC_textBox.Name = "firmwareCRC_textBox";
            this.firmwareCRC_textBox.ReadOnly = true;
            this.firmwareCRC_textBox.Size = new Size(89, 20);
            this.firmwareCRC_textBox.TabIndex = 14;

            this.firmwareSize_textBox.Location = new Point(383, 19);
            this.firmwareSize_textBox.Name = "firmwareSize_textBox";
            this.firmwareSize_textBox.ReadOnly = true;
            this.firmwareSize_textBox.Size = new Size(89, 20);
            this.firmwareSize_textBox.TabIndex = 13;

            this.firmwareCRC_label.AutoSize = true;
            this.firmwareCRC_label.Location = new Point(345, 48);
            this.firmwareCRC_label.Name = "firmwareCRC_label";
            this.firmwareCRC_label.Size = new Size(32, 13);
            this.firmwareCRC_label.TabIndex = 12;
            this.firmwareCRC_label.Text = "CRC:";

            this.firmwareSize_label.AutoSize = true;
            this.firmwareSize_label.Location = new Point(347, 22);
            this.firmwareSize_label.Name = "firmwareSize_label";
            this.firmwareSize_label.Size = new Size(30, 13);
            this.firmwareSize_label.TabIndex = 11;
            this.firmwareSize_label.Text = "Size:";

            this.firmwareName_textBox.Location = new Point(87, 83);
            this.firmwareName_textBox.Name = "firmwareName_textBox";
            this.firmwareName_textBox.ReadOnly = true;
            this.firmwareName_textBox.Size = new Size(385, 20);
            this.firmwareName_textBox.TabIndex = 10;
            this.firmwareName_textBox.MouseEnter += new EventHandler(this.firmwareName_textBox_MouseEnter);

            this.load_button.Image = Resources.Open_icon;
            this.load_button.ImageAlign = ContentAlignment.MiddleLeft;
            this.load_button.Location = new Point(6, 79);
            this.load_button.Name = "load_button";
            this.load_button.Size = new Size(75, 26);
            this.load_button.TabIndex = 3;
            this.load_button.Text = "&Load";
            this.load_button.UseVisualStyleBackColor = true;
            this.load_button.Click += new EventHandler(this.load_button_Click);

            this.port_groupBox.Controls.Add(this.nmeaBaudRate_comboBox);
            this.port_groupBox.Controls.Add(this.nmeaBaudRate_label);
            this.port_groupBox.Controls.Add(this.baudRate_comboBox);
            this.port_groupBox.Controls.Add(this.baudRate_label);
            this.port_groupBox.Controls.Add(this.UARTMode_radioButton);
            this.port_groupBox.Controls.Add(this.USBMode_radioButton);
            this.port_groupBox.Controls.Add(this.outputPort_label);
            this.port_groupBox.Controls.Add(this.outputPort_comboBox);
            this.port_groupBox.Location = new Point(12, 12);
            this.port_groupBox.Name = "port_groupBox";
            this.port_groupBox.Size = new Size(478, 86);
            this.port_groupBox.TabIndex = 2;
            this.port_groupBox.TabStop = false;
            this.port_groupBox.Text = "Port settings";

            this.nmeaBaudRate_label.AutoSize = true;
            this.nmeaBaudRate_label.Location = new Point(303, 22);
            this.nmeaBaudRate_label.Name = "nmeaBaudRate_label";
            this.nmeaBaudRate_label.Size = new Size(86, 13);
            this.nmeaBaudRate_label.TabIndex = 21;
            this.nmeaBaudRate_label.Text = "NMEA baud rate";

            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new Size(23, 23);

            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 6);

            this.recover_backgroundWorker.WorkerReportsProgress = true;
            this.recover_backgroundWorker.WorkerSupportsCancellation = true;

            this.fileSystemWatcher.EnableRaisingEvents = true;
            this.fileSystemWatcher.SynchronizingObject = this;
            this.fileSystemWatcher.Changed += new FileSystemEventHandler(this.fileSystemWatcher_Changed);
            this.fileSystemWatcher.Deleted += new FileSystemEventHandler(this.fileSystemWatcher_Deleted);
            this.fileSystemWatcher.Renamed += new RenamedEventHandler(this.fileSystemWatcher_Renamed);

            this.Dump_saveFileDialog.FileName = "Dump.bin";
            this.Dump_saveFileDialog.Filter = "Image file (*.bin)|*.bin|All files  (*.*)|*.*";
            this.Dump_saveFileDialog.Title = "Dump file selection";

            this.dump_backgroundWorker.WorkerReportsProgress = true;
            this.dump_backgroundWorker.WorkerSupportsCancellation = true;
            this.dump_backgroundWorker.DoWork += new DoWorkEventHandler(this.dump_backgroundWorker_DoWork);
            this.dump_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.dump_backgroundWorker_ProgressChanged);
            this.dump_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.dump_backgroundWorker_RunWorkerCompleted);

            this.uart_backgroundWorker.WorkerReportsProgress = true;
            this.uart_backgroundWorker.WorkerSupportsCancellation = true;
            this.uart_backgroundWorker.DoWork += new DoWorkEventHandler(this.uart_backgroundWorker_DoWork);
            this.uart_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.uart_backgroundWorker_ProgressChanged);
            this.uart_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.uart_backgroundWorker_RunWorkerCompleted);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(502, 292);
            this.Controls.Add(this.about_label);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.firmwareOptions_groupBox);
            this.Controls.Add(this.logo_pictureBox);
            this.Controls.Add(this.port_groupBox);
            this.Controls.Add(this.stop_button);
            this.Controls.Add(this.start_button);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.helpProvider1.SetShowHelp(this, true);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)(this.logo_pictureBox)).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.firmwareOptions_groupBox.ResumeLayout(false);
            this.firmwareOptions_groupBox.PerformLayout();
            this.port_groupBox.ResumeLayout(false);
            this.port_groupBox.PerformLayout();
            ((ISupportInitialize)(this.fileSystemWatcher)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region imports

        /// <summary>
        /// kernel32 file and comm entry points declared through P/Invoke. SetLastError lets a
        /// caller read the Win32 error through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode, IntPtr SecurityAttributes, ECreationDisposition dwCreationDisposition, EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool CloseHandle(SafeFileHandle handle);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeleteFile(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool EscapeCommFunction(SafeFileHandle handle, uint dwFunc);

        /// <summary>
        /// setupapi entry point whose command line is marshalled as a wide string.
        /// </summary>
        [DllImport("Setupapi.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void InstallHinfSection([In] IntPtr hwnd, [In] IntPtr ModuleHandle, [In, MarshalAs(UnmanagedType.LPWStr)] string CmdLineBuffer, int nCmdShow);

        #endregion
        #region process structure for downloading

        /// <summary>
        /// Options block sent byte for byte to the device. Pack 1 removes padding and Size fixes it
        /// at 20 bytes: four one-byte fields followed by four 32-bit fields. Reordering or retyping
        /// a field changes what the device receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 20)]
        private struct ImageOptions
        {
            /// <summary>
            /// Each of the first three flags is 0 or 1 from Convert.ToByte(bool). baudRate holds
            /// the code set by baudRate_comboBox_SelectedIndexChanged.
            /// </summary>
            internal byte eraseNVM;
            internal byte programOnly;
            internal byte dump;
            internal byte baudRate;
            /// <summary>
            /// Image size and CRC from UpdateSizeAndCRC, then the fixed NVM offset and the NVM size
            /// in bytes.
            /// </summary>
            internal int firmwareSize;
            internal uint firmwareCRC;
            internal int nvmAddressOffset;
            internal int nvmSize;
        }
        #endregion
    }
}
