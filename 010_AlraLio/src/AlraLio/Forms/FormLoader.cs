/*
 * Runs a firmware load, flash erase or memory dump on one of three chip targets through a
 * Flasher.FlashBridge. The constructor adapts the dialog to the target and fills in defaults, and
 * the option properties and radio/checkbox handlers keep the memory-dependent options consistent
 * with each other. BT_START_Click and BT_DUMP_Click check the inputs, take the serial port away
 * from the application session, can patch a counter into a temporary copy of the binary, and pass
 * the job to FlashBridge. FlashBridge reports back through LoadProgress to FFB_LoadProgress, which
 * updates the status and, when a run ends, restores the buttons and reopens the port using
 * CurrentPortCom and PortWasConnected.
 */
namespace AlraLio.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Tools.MessageBoxes;

    public partial class FormLoader : Form
    {
        /// <summary>
        /// Signature of NewPortState: no arguments. It is raised after this form closes or reopens
        /// a port owned by the application session, so listeners can refresh their own view of the
        /// ports.
        /// </summary>
        public delegate void RefreshSession();

        /// <summary>
        /// Chip family fixed at construction. It selects the window title, the hidden options, the
        /// default NVM size, the address lookup, which FlashBridge entry point runs, and which
        /// saved binary and port settings are read and written.
        /// </summary>
        private Flasher.FlashBridge.TARGET Target;
        /// <summary>
        /// Passed unchanged as the default-entry-point argument to Teseo2, Teseo3 and Teseo5; the
        /// offset the user types travels in a separate argument.
        /// </summary>
        private const int DEFAULT_ENTRY_POINT = 0;
        /// <summary>
        /// One FlashBridge per form, created in the constructor and kept for the form's lifetime
        /// because a user close only hides the form. Its LoadProgress event is the only path that
        /// ends a run and re-enables the START button.
        /// </summary>
        private Flasher.FlashBridge FFB;
        /// <summary>
        /// Port used by the running operation. The start and dump handlers set it, the completion
        /// callback reads it to probe and reopen the port, and it is reset to "" when an operation
        /// ends or fails to start.
        /// </summary>
        private string CurrentPortCom;
        /// <summary>
        /// True only when a start or dump handler had to close the session's connection on
        /// CurrentPortCom. The callback and ReopenClosedPort reopen the port only when this flag is
        /// set.
        /// </summary>
        private bool PortWasConnected;

        /// <summary>
        /// Raised with no arguments and no null check, which works because the constructor always
        /// adds an empty subscriber first.
        /// </summary>
        public event RefreshSession NewPortState;

        /// <summary>
        /// Builds the controls, then tailors them to the target. Ports are listed from the system
        /// by RefreshPorts. A non-empty Binary argument takes precedence over the per-target path
        /// saved in settings.
        /// </summary>
        public FormLoader(Flasher.FlashBridge.TARGET target, List<string> PortCom, List<string> BaudRate, bool NoEraseConfiguration, string Binary = "")
        {
            // An empty subscriber keeps the event non-null, so NewPortState() can be called even
            // when no one has subscribed.
            NewPortState = delegate { };
            CurrentPortCom = "";

            // Must run before any line below, because the help registration, the target switch and
            // the defaults all touch controls created here.
            this.InitializeComponent();

            AlraLio.Utils.HelpOnLine.Help(this.CB_BAUDRATE, "Define the baud rate of programmer after synchronizing phase");
            AlraLio.Utils.HelpOnLine.Help(this.CB_PROG_ONLY, "Limit operation to binary load.Memory must be previously erased.");
            AlraLio.Utils.HelpOnLine.Help(this.CB_PORT, "Define the control port used for loading");
            AlraLio.Utils.HelpOnLine.Help(this.GB_MEMORY, "Select memory type where binary will take place");
            AlraLio.Utils.HelpOnLine.Help(this.CHKB_NVM_ERASE, "Erase settings area of teseo product");
            AlraLio.Utils.HelpOnLine.Help(this.CB_ERASE_ONLY, "Erase memory of teseo");
            AlraLio.Utils.HelpOnLine.Help(this.TB_BINARY, "Binary file location");
            AlraLio.Utils.HelpOnLine.Help(this.TB_NVM_SIZE, "If default settings area size has been modify in new binary, modify this range");
            AlraLio.Utils.HelpOnLine.Help(this.TB_DESTINATION, "Physical address of program, select memory type to ge default one");
            AlraLio.Utils.HelpOnLine.Help(this.TB_ENTRY_POINT_OFFSET, "Memory offset where pointer counter is set after loading");

            this.Target = target;
            // The handler is attached before any run can start, so every status report reaches
            // FFB_LoadProgress, including the final one that restores the GUI.
            FFB = new Flasher.FlashBridge();
            FFB.LoadProgress += FFB_LoadProgress;

            // Per-target setup: title, hidden options and the default NVM size shown in the Expert
            // tab.
            switch (target)
            {
                // STA8088 hides the whole SQI options row and removes the RSA tab.
                case Flasher.FlashBridge.TARGET.STA8088:
                    this.Text = "STA808x-TeseoII loader";

                    // Remove un-used option
                    LB_SQI_OPTION.Visible = false;
                    CB_USE_4K_SECTOR.Visible = false;
                    CB_STA8090FG_ONLY.Visible = false;
                    TC_FLASHER.TabPages.Remove(TB_RSA);

                    // GetOption fills nvmSize by ref and returns true when FlashBridge knows the
                    // target's NVM size. Otherwise the box falls back to 1024.
                    uint nvmSize = 1024;
                    if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8088, Flasher.FlashBridge.OPTION.NVM_SIZE, ref nvmSize))
                    {
                        this.TB_NVM_SIZE.Text = nvmSize.ToString();
                    }
                    else
                    {
                        this.TB_NVM_SIZE.Text = "1024";
                    }
                    break;
                // STA8090 keeps every tab and option, including RSA authentication.
                case Flasher.FlashBridge.TARGET.STA8090:
                    this.Text = "STA809x-TeseoIII loader";
                    uint nvmSize3 = 1024;
                    if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8090, Flasher.FlashBridge.OPTION.NVM_SIZE, ref nvmSize3))
                    {
                        this.TB_NVM_SIZE.Text = nvmSize3.ToString();
                    }
                    else
                    {
                        this.TB_NVM_SIZE.Text = "1024";
                    }
                    break;
                // STA8100 removes the RSA tab but keeps the SQI options row.
                case Flasher.FlashBridge.TARGET.STA8100:
                    this.Text = "STA8100 loader";
                    TC_FLASHER.TabPages.Remove(TB_RSA);

                    uint nvmSize5 = 1024;
                    if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8100, Flasher.FlashBridge.OPTION.NVM_SIZE, ref nvmSize5))
                    {
                        this.TB_NVM_SIZE.Text = nvmSize5.ToString();
                    }
                    else
                    {
                        // Fallback used only when GetOption fails: 384 * 1024 = 393216.
                        this.TB_NVM_SIZE.Text = (384 * 1024)/*384 K Bytes*/.ToString();
                    }
                    break;
                // Any other target only gets a generic title; no options are hidden.
                default:
                    this.Text = "Teseo loader";
                    break;
            }

            // These resets run before RB_SQI is checked. RB_SQI starts unchecked, so setting it to
            // true raises RB_SQI_CheckedChanged. That handler calls UpdateStartAdress to fill the
            // destination, dump and set addresses, and enables the SQI-related options.
            this.CB_PROG_ONLY.Checked = false;
            this.CHKB_NVM_ERASE.Checked = false;
            this.CB_ERASE_ONLY.Checked = false;
            this.RB_SQI.Checked = true;


            // Baud rates are listed in the order the caller gave them.
            foreach (string b in BaudRate)
            {
                this.CB_BAUDRATE.Items.Add(b);
            }
            this.RefreshPorts();
            // COMBestPort prefers the last port saved for this target, then the first session port
            // recognised as this target. If the lookup throws, the port box is left as it is.
            try { this.CB_PORT.Text = COMBestPort(this.Target); } catch (Exception) { }
            // Binary.Count() counts characters, so any non-empty string is used as given.
            // Otherwise the saved per-target path is used, but only if that file still exists. If
            // no branch writes the box, it keeps the LastTeseoBinaryT3 value set in
            // InitializeComponent.
            if (Binary.Count() > 0)
            {
                this.TB_BINARY.Text = Binary;
            }
            else
            {
                switch (this.Target)
                {
                    case Flasher.FlashBridge.TARGET.STA8088:
                        if ((AlraLio.Properties.Settings.Default.LastTeseoBinaryT2 != null) && File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT2))
                        {
                            this.TB_BINARY.Text = AlraLio.Properties.Settings.Default.LastTeseoBinaryT2;
                        }
                        break;
                    case Flasher.FlashBridge.TARGET.STA8090:
                        if ((AlraLio.Properties.Settings.Default.LastTeseoBinaryT3 != null) && File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT3))
                        {
                            this.TB_BINARY.Text = AlraLio.Properties.Settings.Default.LastTeseoBinaryT3;
                        }
                        break;
                    case Flasher.FlashBridge.TARGET.STA8100:
                        if ((AlraLio.Properties.Settings.Default.LastTeseoBinaryT5 != null) && File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT5))
                        {
                            this.TB_BINARY.Text = AlraLio.Properties.Settings.Default.LastTeseoBinaryT5;
                        }
                        break;
                    default:
                        break;
                }
            }

            // The SQI handler above enabled the NVM size box through EraseNVMEnable. This line
            // disables it again because NVM erase starts unchecked. A later EraseNVMEnable(true)
            // call enables it again.
            this.TB_NVM_SIZE.Enabled = this.CHKB_NVM_ERASE.Checked;
            // Selects 115200 when the caller's list contains exactly that string.
            this.CB_BAUDRATE.SelectedItem = "115200";

            // STOP stays disabled until RunGUI marks an operation as running.
            this.BT_STOP.Enabled = false;
        }



        /// <summary>
        /// Reads and writes the "restore default product configuration" checkbox that
        /// BT_START_Click checks before it patches the binary.
        /// </summary>
        private bool RestoreSettings
        {
            get
            {
                return CB_RESTORE_FACTORY_SETTINGS.Checked;
            }
            set
            {
                CB_RESTORE_FACTORY_SETTINGS.Checked = value;
            }
        }
        /// <summary>
        /// Shared pattern of the *Enable setters: enable or disable the control, and clear its
        /// check when disabling. For example, false gives Enabled=false and Checked=false, while
        /// true gives Enabled=true and keeps the current check. A disabled option can therefore
        /// never stay ticked.
        /// </summary>
        private bool RestoreSettingsEnable
        {
            set
            {
                CB_RESTORE_FACTORY_SETTINGS.Enabled = value;
                CB_RESTORE_FACTORY_SETTINGS.Checked = value && CB_RESTORE_FACTORY_SETTINGS.Checked;
            }
        }
        /// <summary>
        /// Reads and writes the NVM erase checkbox.
        /// </summary>
        private bool EraseNVM
        {
            get
            {
                return CHKB_NVM_ERASE.Checked;
            }
            set
            {
                CHKB_NVM_ERASE.Checked = value;
            }
        }
        /// <summary>
        /// Also switches the NVM size box, so the size can only be edited while NVM erase is
        /// available.
        /// </summary>
        private bool EraseNVMEnable
        {
            set
            {
                CHKB_NVM_ERASE.Enabled = value;
                TB_NVM_SIZE.Enabled = value;
                CHKB_NVM_ERASE.Checked = value && CHKB_NVM_ERASE.Checked;
            }
        }
        /// <summary>
        /// Same enable-and-clear pattern for the 4K sector option.
        /// </summary>
        private bool Use4KSectorEnable
        {
            set
            {
                CB_USE_4K_SECTOR.Enabled = value;
                CB_USE_4K_SECTOR.Checked = value && CB_USE_4K_SECTOR.Checked;
            }
        }
        /// <summary>
        /// Same enable-and-clear pattern for program-only.
        /// </summary>
        private bool ProgramOnlyEnable
        {
            set
            {
                CB_PROG_ONLY.Enabled = value;
                CB_PROG_ONLY.Checked = value && CB_PROG_ONLY.Checked;
            }
        }
        /// <summary>
        /// Same enable-and-clear pattern for the STA8090FG-only checkbox.
        /// </summary>
        private bool STA80xxFGEnable
        {
            set
            {
                CB_STA8090FG_ONLY.Enabled = value;
                CB_STA8090FG_ONLY.Checked = value && CB_STA8090FG_ONLY.Checked;
            }
        }
        /// <summary>
        /// Same enable-and-clear pattern for erase-only.
        /// </summary>
        private bool EraseOnlyEnable
        {
            set
            {
                CB_ERASE_ONLY.Enabled = value;
                CB_ERASE_ONLY.Checked = value && CB_ERASE_ONLY.Checked;
            }
        }

        /// <summary>
        /// The getter reflects the checkbox. The setter does not write the checkbox; it only
        /// adjusts the options that conflict with programming without an erase.
        /// </summary>
        private bool ProgramOnly
        {
            get
            {
                return CB_PROG_ONLY.Checked;
            }
            set
            {
                // When true, erase-only, NVM erase and 4K sectors are disabled and unchecked,
                // because each of them implies erasing. When false, they are all enabled again,
                // keeping whatever checks they still had. The FG-only and restore options stay
                // enabled in both branches.
                if (value)
                {
                    STA80xxFGEnable = true;
                    Use4KSectorEnable = false;
                    EraseOnlyEnable = false;
                    EraseNVMEnable = false;
                    RestoreSettingsEnable = true;
                }
                else
                {
                    STA80xxFGEnable = true;
                    Use4KSectorEnable = true;
                    EraseOnlyEnable = true;
                    EraseNVMEnable = true;
                    RestoreSettingsEnable = true;
                }
            }
        }
        /// <summary>
        /// Round-trip wrapper for the 4K sector checkbox. Writing the value the box already holds
        /// raises no new CheckedChanged, so CB_USE_4K_SECTOR_CheckedChanged cannot loop.
        /// </summary>
        private bool Use4KSector
        {
            get
            {
                return CB_USE_4K_SECTOR.Checked;
            }
            set
            {
                CB_USE_4K_SECTOR.Checked = value;
            }
        }
        /// <summary>
        /// The setter writes the checkbox first, then makes program-only unavailable while
        /// erase-only is on. When called from CB_ERASE_ONLY_CheckedChanged, the value already
        /// matches, so no second event fires.
        /// </summary>
        private bool EraseOnly
        {
            get
            {
                return CB_ERASE_ONLY.Checked;
            }
            set
            {
                CB_ERASE_ONLY.Checked = value;
                // Erase-only enables the FG-only and 4K sector options and disables and clears
                // program-only. Turning it off only enables program-only again.
                if (value)
                {
                    STA80xxFGEnable = true;
                    Use4KSectorEnable = true;
                    ProgramOnlyEnable = false;
                }
                else
                {
                    ProgramOnlyEnable = true;
                }
            }
        }
        /// <summary>
        /// Round-trip wrapper for CB_STA8090FG_ONLY; same no-loop reasoning as Use4KSector.
        /// </summary>
        private bool UseSTA8089FG
        {
            get
            {
                return CB_STA8090FG_ONLY.Checked;
            }
            set
            {
                CB_STA8090FG_ONLY.Checked = value;
            }
        }

        /// <summary>
        /// Fills the destination, dump address and set address boxes with the default start address
        /// of the selected memory for this target, and resets the entry-point offset. Each call
        /// overwrites whatever the user typed in those boxes.
        /// </summary>
        private void UpdateStartAdress()
        {
            Flasher.FlashBridge.OPTION opt;
            // NOR and SQI are checked explicitly. RAM is the fallback, so RAM's address is also
            // used when no radio button is checked.
            if (RB_NOR.Checked)
                opt = Flasher.FlashBridge.OPTION.NOR_ADDR;
            else if (RB_SQI.Checked)
                opt = Flasher.FlashBridge.OPTION.SQI_ADDR;
            else
                opt = Flasher.FlashBridge.OPTION.RAM_ADDR;

            // The three target branches differ only in the TARGET passed to GetOption.
            switch (Target)
            {
                case Flasher.FlashBridge.TARGET.STA8088:
                    {
                        uint value = 1024;
                        // value starts at 1024 but is shown only when GetOption returns true. The
                        // text is upper-case hex with a 0x prefix, so 268435456 becomes
                        // "0x10000000". BT_START_Click later parses it through its hex path.
                        if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8088, opt, ref value))
                        {
                            this.TB_DESTINATION.Text = "0x" + value.ToString("X"); ;
                            // The debug tab's dump and set addresses follow the load destination,
                            // so a dump reads back the same region by default.
                            this.TB_DUMP_ADDRESS.Text = this.TB_DESTINATION.Text;
                            this.TB_SET_ADDRESS.Text = this.TB_DESTINATION.Text;
                        }
                        else
                        {
                            // When the lookup fails, all three address boxes show 0x0 rather than
                            // the previous memory's address.
                            this.TB_DESTINATION.Text = "0x0";
                            this.TB_DUMP_ADDRESS.Text = "0x0";
                            this.TB_SET_ADDRESS.Text = "0x0";
                        }
                        this.TB_ENTRY_POINT_OFFSET.Text = "0x0";
                    }
                    break;
                case Flasher.FlashBridge.TARGET.STA8090:
                    {
                        uint value = 1024;
                        if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8090, opt, ref value))
                        {
                            this.TB_DESTINATION.Text = "0x" + value.ToString("X"); ;
                            this.TB_DUMP_ADDRESS.Text = this.TB_DESTINATION.Text;
                            this.TB_SET_ADDRESS.Text = this.TB_DESTINATION.Text;
                        }
                        else
                        {
                            this.TB_DESTINATION.Text = "0x0";
                            this.TB_DUMP_ADDRESS.Text = "0x0";
                            this.TB_SET_ADDRESS.Text = "0x0";
                        }
                        this.TB_ENTRY_POINT_OFFSET.Text = "0x0";
                    }
                    break;
                case Flasher.FlashBridge.TARGET.STA8100:
                    {
                        uint value = 1024;
                        if (FFB.GetOption(Flasher.FlashBridge.TARGET.STA8100, opt, ref value))
                        {
                            this.TB_DESTINATION.Text = "0x" + value.ToString("X"); ;
                            this.TB_DUMP_ADDRESS.Text = this.TB_DESTINATION.Text;
                            this.TB_SET_ADDRESS.Text = this.TB_DESTINATION.Text;
                        }
                        else
                        {
                            this.TB_DESTINATION.Text = "0x0";
                            this.TB_DUMP_ADDRESS.Text = "0x0";
                            this.TB_SET_ADDRESS.Text = "0x0";
                        }
                        this.TB_ENTRY_POINT_OFFSET.Text = "0x0";
                    }
                    break;
                // For an unknown target only the NVM size box is written; the address boxes are
                // left untouched.
                default:
                    this.TB_NVM_SIZE.Text = "0x0";
                    break;
            }
        }
        /// <summary>
        /// Clears the list first so repeated calls do not add duplicates. It then adds the system's
        /// port names sorted with the default string comparer, so "COM10" sorts before "COM2".
        /// </summary>
        public void RefreshPorts()
        {
            this.CB_PORT.Items.Clear();

            List<string> COMPorts = new List<string>(SerialPort.GetPortNames());
            COMPorts.Sort();
            foreach (string i in COMPorts)
            {
                this.CB_PORT.Items.Add(i);
            }
        }
        /// <summary>
        /// Opens a .bin file picker that starts in the folder of the last binary saved for this
        /// target. A confirmed choice is written to the box and saved to the per-target setting.
        /// </summary>
        private void BT_LOAD_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Filter = "Binary (*.bin)|*.bin|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            // Path.GetDirectoryName can throw on a malformed saved path. The empty catch then
            // leaves the dialog on its default folder instead of failing the click.
            try
            {
                switch (this.Target)
                {
                    case Flasher.FlashBridge.TARGET.STA8088:
                        if (File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT2) && Directory.Exists(Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT2)))
                        {
                            openFileDialog.InitialDirectory = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT2);
                        }
                        break;
                    case Flasher.FlashBridge.TARGET.STA8090:
                        if (File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT3) && Directory.Exists(Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT3)))
                        {
                            openFileDialog.InitialDirectory = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT3);
                        }
                        break;
                    case Flasher.FlashBridge.TARGET.STA8100:
                        if (File.Exists(AlraLio.Properties.Settings.Default.LastTeseoBinaryT5) && Directory.Exists(Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT5)))
                        {
                            openFileDialog.InitialDirectory = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastTeseoBinaryT5);
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
            // Only a confirmed selection changes anything; cancelling leaves the box and the
            // settings as they were.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.TB_BINARY.Text = openFileDialog.FileName;
                switch (this.Target)
                {
                    case Flasher.FlashBridge.TARGET.STA8088:
                        AlraLio.Properties.Settings.Default.LastTeseoBinaryT2 = openFileDialog.FileName;
                        break;
                    case Flasher.FlashBridge.TARGET.STA8090:
                        AlraLio.Properties.Settings.Default.LastTeseoBinaryT3 = openFileDialog.FileName;
                        break;
                    case Flasher.FlashBridge.TARGET.STA8100:
                        AlraLio.Properties.Settings.Default.LastTeseoBinaryT5 = openFileDialog.FileName;
                        break;
                }
                // Settings.Save writes the new per-target path to storage, so the next constructor
                // call can pre-fill it.
                AlraLio.Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Accepts the drag, with the Copy effect, only when it carries files. Otherwise Effect
        /// stays None and the drop is refused.
        /// </summary>
        private void DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }
        /// <summary>
        /// Only a drop of exactly one file is taken. It is stored under LastBinaryNameUpgrade, not
        /// under the per-target keys that the constructor and BT_LOAD_Click read.
        /// </summary>
        private void DragDrop(object sender, DragEventArgs e)
        {
            string[] filePaths = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
            if (filePaths.Count() == 1)
            {
                AlraLio.Properties.Settings.Default.LastBinaryNameUpgrade = filePaths[0];
                AlraLio.Properties.Settings.Default.Save();
                this.TB_BINARY.Text = filePaths[0];
            }
        }
        /// <summary>
        /// Drag-and-drop is attached to the Firmware group box here rather than in the designer
        /// code. AllowDrop must be true for DragEnter and DragDrop to be raised.
        /// </summary>
        private void FormLoader_Load(object sender, EventArgs e)
        {
            this.GB_FIRMWARE.AllowDrop = true;
            this.GB_FIRMWARE.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnter);
            this.GB_FIRMWARE.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDrop);
        }
        private void FormLoader_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user only hides the form, so the same instance, its FlashBridge and
            // its settings are reused next time it is shown.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            // Any other close reason, such as application exit or a system shutdown, leaves Cancel
            // false, so the form really closes.
            if (e.Cancel)
            {
                this.Hide();
            }
        }
        /// <summary>
        /// Gives the NVM size box a red background while its text cannot be parsed by ParseNVMSize,
        /// and white otherwise.
        /// </summary>
        private void TB_NVM_SIZE_TextChanged(object sender, EventArgs e)
        {
            int nvmSize = 0;
            if (ParseNVMSize(ref nvmSize) == false)
            {
                TB_NVM_SIZE.BackColor = Color.Red;
            }
            else
            {
                TB_NVM_SIZE.BackColor = Color.White;
            }
        }
        /// <summary>
        /// Tries decimal first, then hex only when the text starts with 0x or 0X. For example,
        /// "1024" gives 1024, "0x400" fails as decimal and gives 1024 as hex, and "abc" returns
        /// false. Text without a prefix, such as "400", is always read as decimal 400.
        /// </summary>
        private bool ParseNVMSize(ref int Value)
        {
            try
            {
                Value = int.Parse(TB_NVM_SIZE.Text);
                return true;
            }
            catch (Exception)
            {
                try
                {
                    if (TB_NVM_SIZE.Text.ToUpper().Trim().StartsWith("0X"))
                    {
                        Value = int.Parse(TB_NVM_SIZE.Text.Replace("0x", "").Replace("0X", "").Trim(), System.Globalization.NumberStyles.AllowHexSpecifier);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }



        /// <summary>
        /// Keeps the NVM size box editable only while NVM erase is ticked.
        /// </summary>
        private void CHKB_NVM_ERASE_CheckedChanged(object sender, System.EventArgs e)
        {
            TB_NVM_SIZE.Enabled = CHKB_NVM_ERASE.Checked;
        }
        /// <summary>
        /// Disables STOP at once so repeated clicks do not send more aborts. AbortProcess only
        /// requests the stop; the buttons come back when LoadProgress reports ABORTED or another
        /// final state.
        /// </summary>
        private void BT_STOP_Click(object sender, EventArgs e)
        {
            this.BT_STOP.Enabled = false;
            this.TB_STATUS.Text = "Please wait cancelation is completed ...";
            FFB.AbortProcess();
        }

        /// <summary>
        /// Returns the buttons to the idle layout: START, DUMP and SET visible and enabled, STOP
        /// hidden, progress bar at zero. It then removes the side files that may sit next to the
        /// binary.
        /// </summary>
        private void RestartGUI()
        {
            this.BT_STOP.Enabled = false;
            this.BT_STOP.Hide();
            this.BT_START.Enabled = true;
            this.BT_START.Show();

            this.BT_DUMP.Enabled = true;
            this.BT_DUMP.Show();

            this.BT_SET.Enabled = true;
            this.BT_SET.Show();

            TSPB_UPGRADE.Value = 0;

            // For C:\fw\app.bin it deletes C:\fw\app.tmp (the patched copy made by the
            // restore-defaults path), C:\fw\app.cfg and C:\fw\app.bin.stdout. Each delete has its
            // own catch, so one locked file does not stop the others.
            try
            {
                // delete temp file
                if (File.Exists(TB_BINARY.Text))
                {
                    string BinaryFilename = TB_BINARY.Text;
                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileNameWithoutExtension(BinaryFilename) + ".tmp")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileNameWithoutExtension(BinaryFilename) + ".tmp"));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileNameWithoutExtension(BinaryFilename) + ".cfg")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileNameWithoutExtension(BinaryFilename) + ".cfg"));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileName(BinaryFilename) + ".stdout")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(BinaryFilename), Path.GetFileName(BinaryFilename) + ".stdout"));
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Switches to the running layout: START, DUMP and SET hidden and disabled, STOP shown. The
        /// start handlers later check BT_START.Enabled or BT_DUMP.Enabled to tell whether a run
        /// actually began.
        /// </summary>
        private void RunGUI()
        {
            this.BT_START.Enabled = false;
            this.BT_START.Hide();
            this.BT_STOP.Enabled = true;
            this.BT_STOP.Show();

            this.BT_DUMP.Enabled = false;
            this.BT_DUMP.Hide();

            this.BT_SET.Enabled = false;
            this.BT_SET.Hide();

            TSPB_UPGRADE.Value = 0;
        }
        /// <summary>
        /// Receives FlashBridge status reports. The status text and progress bar follow each
        /// report, and the COMPLETE, DUMP and SET results, errors and aborts end the run and
        /// restore the GUI.
        /// </summary>
        void FFB_LoadProgress(Flasher.FlashBridge.STATUS_ITEM item, Flasher.FlashBridge.STATUS_STATE state, int progress)
        {
            // Invoke runs the body on the thread that owns the form and waits for it to finish, so
            // controls can be updated whatever thread raises LoadProgress.
            this.Invoke((MethodInvoker)delegate ()
            {
                // Ignores reports once FFB has been cleared.
                if (FFB == null) return;
                {
                    switch (state)
                    {
                        case Flasher.FlashBridge.STATUS_STATE.OK:
                            {
                                // DLabelItem maps the status item to its display label, for
                                // example a label followed by " ok".
                                TB_STATUS.Text = Flasher.FlashBridge.DLabelItem[item] + " ok";
                                TSPB_UPGRADE.Value = 0;
                                // Only these three items end a run; an OK for any intermediate
                                // step just updates the text.
                                if ((item == Flasher.FlashBridge.STATUS_ITEM.COMPLETE) || (item == Flasher.FlashBridge.STATUS_ITEM.DUMP) || (item == Flasher.FlashBridge.STATUS_ITEM.SET))
                                {
                                    RestartGUI();
                                    TB_STATUS.Text = "Done";
                                    // Probes the port by opening and closing it, up to four times
                                    // with 300 ms pauses after each failure, so about 1.2 s at
                                    // most. Wait() keeps the UI thread here until the probe ends,
                                    // so the reopen below comes after the port is free or the
                                    // tries run out.
                                    Task.Factory.StartNew(() =>
                                    {
                                        for (int timeout = 4; 0 < timeout; timeout--)
                                        {
                                            try
                                            {
                                                SerialPort sp = new SerialPort(CurrentPortCom);
                                                sp.Open();
                                                sp.Close();
                                                break;
                                            }
                                            catch (Exception)
                                            {
                                                System.Threading.Thread.Sleep(300);
                                            }
                                        }
                                    }).Wait();
                                    // If port does not became available, is considered as not accessible and so closed by program
                                    if (!AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom) && (CurrentPortCom != "") && PortWasConnected)
                                    {
                                        AppSession.GetApplicationSession().OpenDevice(CurrentPortCom);
                                        NewPortState();
                                    }
                                    else
                                    {
                                        // Clears the flag whenever the port is not reopened here,
                                        // so a later run starts from false.
                                        PortWasConnected = false;
                                    }
                                // Marks the operation as finished, so a later report cannot reopen
                                // the port again.
                                CurrentPortCom = "";
                                }

                            }
                            break;
                        case Flasher.FlashBridge.STATUS_STATE.ERROR:
                            {
                                // DError maps the failing item to its error text.
                                TB_STATUS.Text = Flasher.FlashBridge.DError[item];
                                CurrentPortCom = "";

                                // A timeout also shows a modal hint about the baud rate or
                                // recovery mode; other errors only change the status text.
                                if (item == Flasher.FlashBridge.STATUS_ITEM.TIMEOUT)
                                {
                                    System.Windows.Forms.MessageBox.Show(Flasher.FlashBridge.DError[item] + "\n Please check software baud rate \n or select recovery mode", "Error", System.Windows.Forms.MessageBoxButtons.OK);
                                }
                                else
                                {
                                    TB_STATUS.Text = Flasher.FlashBridge.DError[item];
                                }
                                // An error ends the run. CurrentPortCom was already cleared above,
                                // so the session port is not reopened on this path.
                                RestartGUI();
                            }
                            break;
                        case Flasher.FlashBridge.STATUS_STATE.IDLE:
                            {
                                TB_STATUS.Text = "...";
                                TSPB_UPGRADE.Value = 0;
                            }
                            break;
                        case Flasher.FlashBridge.STATUS_STATE.IN_PROGRESS:
                            {
                                // The progress bar keeps its default maximum of 100, so larger
                                // values are capped to avoid an out-of-range assignment.
                                if (progress > 100)
                                {
                                    progress = 100;
                                }
                                // Writes the value only when it changes, which avoids redrawing
                                // for repeated reports.
                                if (TSPB_UPGRADE.Value != progress)
                                {
                                    TSPB_UPGRADE.Value = progress;
                                }
                                TB_STATUS.Text = Flasher.FlashBridge.DLabelItem[item] + " in progress";
                            }
                            break;
                        case Flasher.FlashBridge.STATUS_STATE.ABORTED:
                            {
                                // An abort, normally requested through BT_STOP_Click, restores the
                                // idle layout without reopening the port.
                                TB_STATUS.Text = "Operation has been aborted !";
                                CurrentPortCom = "";
                                RestartGUI();
                            }
                            break;
                    }
                }
            }
            );
        }
        /// <summary>
        /// Parameterless variant of the STOP action that routes the abort through Stop(); it sets
        /// the same status text and disables STOP.
        /// </summary>
        private void BT_STOP_Click()
        {
            TB_STATUS.Text = "Please wait cancelation is completed ...";
            BT_STOP.Enabled = false;
            Stop();
        }

        /// <summary>
        /// Asks FlashBridge to abort the current process; completion is reported later through
        /// LoadProgress.
        /// </summary>
        private void Stop()
        {
            FFB.AbortProcess();
            return;
        }

        /// <summary>
        /// Reopens the session port closed by this form when the operation does not start.
        /// </summary>
        private void ReopenClosedPort()
        {
            // Reopens only when this form closed the port (PortWasConnected), a port is recorded,
            // and the session has not already reconnected it. NewPortState then tells listeners
            // the port is back.
            if (PortWasConnected && (CurrentPortCom != "") && !AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
            {
                AppSession.GetApplicationSession().OpenDevice(CurrentPortCom);
                NewPortState();
            }
            // Always clears both fields, so the completion callback will not try to reopen the
            // port again.
            PortWasConnected = false;
            CurrentPortCom = "";
        }

        /// <summary>
        /// Validates every input, frees the port, optionally patches the binary, then starts the
        /// selected command through the target's FlashBridge entry point. Each early return after
        /// the port was taken calls ReopenClosedPort, and success is detected afterwards through
        /// BT_START.Enabled.
        /// </summary>
        private void BT_START_Click(object sender, EventArgs e)
        {
            int _nvm_size_value = 1024;
            int _destination_value = 0;
            int _entry_point_offset_value = 0;
            string DebugLog = "";
            try
            {
                // When TS_LOG_FLASHER is set, its file name gets a timestamp prefix in the form
                // ddMMyyyy_hhmmss_ (12-hour hours). The result is passed as the log path; an empty
                // string means no log.
                if (Environment.GetEnvironmentVariables().Contains("TS_LOG_FLASHER"))
                {
                    DebugLog = Environment.GetEnvironmentVariable("TS_LOG_FLASHER");
                    DebugLog = DebugLog.Replace(Path.GetFileNameWithoutExtension(DebugLog), DateTime.Now.ToString("ddMMyyyy_hhmmss_") + Path.GetFileNameWithoutExtension(DebugLog));
                }
            }
            catch (Exception ex)
            {
                ToolMessageBoxes.Error(ex.ToString());
                DebugLog = "";
            }
            // Reset for this run; set to true only if the session's connection has to be closed
            // below.
            PortWasConnected = false;
            // Check binary
            if (!File.Exists(this.TB_BINARY.Text) && !CB_ERASE_ONLY.Checked)
            {
                // Erase-only needs no file, so a missing binary is tolerated in that mode.
                System.Windows.Forms.MessageBox.Show("Cannot find binary file", "Binary error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            // Check options
            try
            {
                // Decimal parse first, then hex with 0x removed. "1024" gives 1024 and "0x400"
                // also gives 1024.
                _nvm_size_value = int.Parse(this.TB_NVM_SIZE.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    _nvm_size_value = int.Parse(this.TB_NVM_SIZE.Text.Trim().Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("NVM size is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }
            try
            {
                // The destination normally holds "0x..." text from UpdateStartAdress, so the
                // decimal parse fails and the hex branch is used. A hex value with the top bit
                // set, such as 0x80000000, is read into int as a negative number.
                _destination_value = int.Parse(this.TB_DESTINATION.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    _destination_value = int.Parse(this.TB_DESTINATION.Text.Trim().Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Destination is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }
            try
            {
                // Entry point offset follows the same decimal-then-hex rule; UpdateStartAdress
                // sets it to "0x0".
                _entry_point_offset_value = int.Parse(this.TB_ENTRY_POINT_OFFSET.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    _entry_point_offset_value = int.Parse(this.TB_ENTRY_POINT_OFFSET.Text.Trim().Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Entry point offset is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }
            // Same radio-to-type mapping as UpdateStartAdress, with RAM as the fallback.
            Flasher.FlashBridge.MEMORY_TYPE mem_type;
            if (RB_NOR.Checked)
                mem_type = Flasher.FlashBridge.MEMORY_TYPE.NOR_SPI;
            else if (RB_SQI.Checked)
                mem_type = Flasher.FlashBridge.MEMORY_TYPE.SQI_FLASH;
            else
                mem_type = Flasher.FlashBridge.MEMORY_TYPE.RAM_FLASH;

            // With RAM selected, NVM erase, program-only and erase-only are all forced off,
            // whatever their checkboxes show.
            bool _eraseNVM = ((RB_RAM.Checked == false) && CHKB_NVM_ERASE.Checked);
            bool _program_only = ((RB_RAM.Checked == false) && CB_PROG_ONLY.Checked);
            bool _erase_only = ((RB_RAM.Checked == false) && CB_ERASE_ONLY.Checked);

            // The reset-secure-area argument is always true for loads started here.
            bool _reset_sec_area = true;

            Flasher.FlashBridge.CMD cmd = Flasher.FlashBridge.CMD.LOAD;
            string strFileName = TB_BINARY.Text;
            // Erase-only switches the command to ERASE and clears the file name, so no binary is
            // sent.
            if (_erase_only)
            {
                cmd = Flasher.FlashBridge.CMD.ERASE;
                strFileName = "";
            }
            int BaudRate;
            // The combo text must be a plain integer. "115200" gives 115200, while empty or
            // non-numeric text stops here before the port is touched.
            if (!int.TryParse(CB_BAUDRATE.Text, out BaudRate))
            {
                System.Windows.Forms.MessageBox.Show("Baud rate is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            // The port is recorded before the checks below, so ReopenClosedPort and the completion
            // callback know which port to restore.
            CurrentPortCom = this.CB_PORT.Text;

            // Close port
            if (AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
            {
                // The session's connection on this port is closed so the flasher can open it.
                // Listeners are told, then the loop polls up to four times at 300 ms for the close
                // to take effect.
                AppSession.GetApplicationSession().CloseDevice(CurrentPortCom);
                PortWasConnected = true;
                NewPortState();
                // waiting port close status
                Task.Factory.StartNew(() =>
                {
                    for (int timeout = 4; 0 < timeout; timeout--)
                    {
                        if (!AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(300);
                    }
                }).Wait();
                // If the session still holds the port after polling, the run is refused with a
                // busy message.
                if (AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
                {
                    System.Windows.Forms.MessageBox.Show(CurrentPortCom + " port is busy", "COM error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }

			// Restore factory settings

			string BinarySrc;
			// Restore defaults: reads the firmware settings from the binary, increments the value
			// stored under key "134", and writes the result into a .tmp copy that is flashed
			// instead of the original.
			if (CB_RESTORE_FACTORY_SETTINGS.Checked)
			{
				bool success = false;
				int FactoryRestoreCounter;

                BinarySrc = strFileName;
                // The .tmp sits beside the source with the same base name, which is the file
                // RestartGUI deletes later. For example, C:\fw\app.bin gives C:\fw\app.tmp.
                string BinaryTmp = Path.Combine(Path.GetDirectoryName(BinarySrc), Path.GetFileNameWithoutExtension(BinarySrc) + ".tmp");

                Dictionary<string, string> DicOutput = new Dictionary<string, string>();

                FWConfig.FWConfigEngine FWEngine = new FWConfig.FWConfigEngine();
                // A non-zero loading status means the settings engine is unavailable. Its message
                // is shown and the run is abandoned, reopening the port.
                if (FWEngine.getFwEngLoadingStatus != 0)
                {
                    Tools.MessageBoxes.ToolMessageBoxes.Error(FWEngine.getFWEngStatusMsg);
                    ReopenClosedPort();
                    return;
                }
                if (FWEngine.ReadFirwareSettings(BinarySrc, ref DicOutput) == FWConfig.FWConfigEngine.OPERATION_RESULT.OK)
                {
                    // extract the counter
                    if (DicOutput.Keys.Contains("134"))
                    {
                        try
                        {
                            // The stored text is read as hex, incremented and wrapped to one byte.
                            // "0A" gives 11, and "FF" gives 256 % 256 = 0. A parse or write
                            // failure falls through with success still false.
                            FactoryRestoreCounter = int.Parse(DicOutput["134"], System.Globalization.NumberStyles.AllowHexSpecifier);
                            FactoryRestoreCounter++;
                            FactoryRestoreCounter %= 256;

                            // Writes the new counter for key "134" into BinaryTmp. The source
                            // binary is never changed.
                            if (FWEngine.WriteFirwareSettings(BinarySrc, BinaryTmp, "134", FactoryRestoreCounter, 2) == FWConfig.FWConfigEngine.OPERATION_RESULT.OK)
                            {
                                success = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // success stays false when the read fails, when the key is missing, when parsing
                // throws, or when the write fails.
                if (!success)
                {
                    // discard upgrade
                    System.Windows.Forms.MessageBox.Show("Cannot reset factory settings into " + BinarySrc, "Binary error", System.Windows.Forms.MessageBoxButtons.OK);
                    ReopenClosedPort();
                    return;
                }

                // send upgrade with factory settings 
                strFileName = BinaryTmp;
            }
            // Parameters settings
            if ((CB_RTS.Checked) || (CB_DTR.Checked))
            {
                // With RTS and/or DTR ticked, the reset pulse timing in ms must parse as an Int32
                // before FlashBridge is configured to drive those lines.
                int timing = 0;
                if (!Int32.TryParse(TB_RESET_TIMING.Text.Trim(), out timing))
                {
                    ToolMessageBoxes.Error("Reset timing in Export page has a wrong format or exceed limit");
                    ReopenClosedPort();
                    return;
                }
                else
                {
                    FFB.SetupResetGPIO(CB_RTS.Checked, CB_DTR.Checked, timing);
                }
            }
            else
            {
                // With neither line ticked, GPIO reset is switched off, so a setting left by an
                // earlier run does not carry over.
                FFB.SetupResetGPIO(false, false, 0);
            }

            string CustomKeyPrivate = ""; string CustomKeyPublic = "";

            // RSA parameters
            if (CB_RSA_Enable.Checked)
            {
                // With RSA enabled, both key files must exist. Their paths are passed only on the
                // STA8090 path below; the other entry points get no key files.
                try
                {
                    if (!File.Exists(TB_RSA_PUBLIC_KEY_FILE.Text) || !File.Exists(TB_RSA_PRIVATE_KEY_FILE.Text))
                    {
                        ToolMessageBoxes.Error("RSA public or private key file does not exist");
                        ReopenClosedPort();
                        return;
                    }
                    CustomKeyPublic = TB_RSA_PUBLIC_KEY_FILE.Text;
                    CustomKeyPrivate = TB_RSA_PRIVATE_KEY_FILE.Text;
                }
                catch (Exception)
                {
                    ToolMessageBoxes.Error("RSA public or private key file does not exist");
                    ReopenClosedPort();
                    return;
                }
            }

            // Each entry point returns 0 when the job was accepted, and RunGUI then switches to
            // the running layout. Any other value means another session is busy.
            switch (this.Target)
            {
                case Flasher.FlashBridge.TARGET.STA8090:
                    {
                        if (FFB.Teseo3(strFileName, DebugLog, CustomKeyPublic, CustomKeyPrivate, CB_PORT.Text,
                            BaudRate,
                            (int)cmd,
                            _destination_value,
                            _entry_point_offset_value,
                            (int)mem_type,
                            DEFAULT_ENTRY_POINT,
                            _nvm_size_value,
                            1024 * 1024,
                            _eraseNVM,
                            _program_only,
                            _erase_only,
                            false,
                            _reset_sec_area) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                case Flasher.FlashBridge.TARGET.STA8088:
                    {
                        // Teseo2 has no key-file parameters; the rest of the argument list matches
                        // Teseo3.
                        if (FFB.Teseo2(strFileName, DebugLog, CB_PORT.Text,
                                       BaudRate,
                                       (int)cmd,
                                       _destination_value,
                                       _entry_point_offset_value,
                                       (int)mem_type,
                                       DEFAULT_ENTRY_POINT,
                                       _nvm_size_value,
                                       1024 * 1024,
                                       _eraseNVM,
                                       _program_only,
                                       _erase_only,
                                       false,
                                       _reset_sec_area) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                case Flasher.FlashBridge.TARGET.STA8100:
                    {
                        // Teseo5 receives empty key-file paths, so the RSA settings have no effect
                        // on STA8100.
                        if (FFB.Teseo5(strFileName, DebugLog, "", "", CB_PORT.Text,
                                       BaudRate,
                                       (int)cmd,
                                       _destination_value,
                                       _entry_point_offset_value,
                                       (int)mem_type,
                                       DEFAULT_ENTRY_POINT,
                                       _nvm_size_value,
                                       1024 * 1024,
                                       _eraseNVM,
                                       _program_only,
                                       _erase_only,
                                       false,
                                       _reset_sec_area) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                default:
                    break;
            }
            // START stays enabled only when the operation did not start.
            if (this.BT_START.Enabled)
            {
                // RunGUI disables START, so START is still enabled here only when nothing started.
                // That covers a busy FlashBridge or an unknown target.
                ReopenClosedPort();
            }
            // The chosen port is saved for this target even when the run did not start, so
            // COMHistory offers it next time.
            COMUpdate(Target, CB_PORT.Text);
        }
        /// <summary>
        /// Program-only clears and locks erase-only and NVM erase; unticking it unlocks them
        /// without restoring their checks.
        /// </summary>
        private void CHKB_PROG_ONLY_CheckedChanged(object sender, EventArgs e)
        {
            if (this.CB_PROG_ONLY.Checked)
            {
                this.CB_ERASE_ONLY.Checked = false;
                this.CHKB_NVM_ERASE.Checked = false;
                this.CB_ERASE_ONLY.Enabled = false;
                this.CHKB_NVM_ERASE.Enabled = false;
            }
            else
            {
                this.CB_ERASE_ONLY.Enabled = true;
                this.CHKB_NVM_ERASE.Enabled = true;
            }
        }
        /// <summary>
        /// Erase-only clears and locks program-only and the restore-defaults option, which would
        /// need a binary to patch; unticking unlocks both.
        /// </summary>
        private void CHKB_ERASE_ONLY_CheckedChanged(object sender, EventArgs e)
        {
            if (this.CB_ERASE_ONLY.Checked)
            {
                this.CB_PROG_ONLY.Enabled = false;
                this.CB_PROG_ONLY.Checked = false;
                this.CB_RESTORE_FACTORY_SETTINGS.Enabled = false;
                this.CB_RESTORE_FACTORY_SETTINGS.Checked = false;
            }
            else
            {
                this.CB_PROG_ONLY.Enabled = true;
                this.CB_RESTORE_FACTORY_SETTINGS.Enabled = true;
            }
        }
        /// <summary>
        /// RadioButton raises CheckedChanged both for the button being checked and for the one
        /// being unchecked, so the guard acts only on selection. RAM refreshes the addresses and
        /// disables and clears every flash-only option.
        /// </summary>
        private void RB_RAM_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_RAM.Checked)
            {
                UpdateStartAdress();
                EraseNVMEnable = false;
                ProgramOnlyEnable = false;
                EraseNVMEnable = false;
                EraseOnlyEnable = false;
                STA80xxFGEnable = false;
                Use4KSectorEnable = false;
            }
        }

        /// <summary>
        /// SQI refreshes the addresses and enables every flash option, keeping their current
        /// checks.
        /// </summary>
        private void RB_SQI_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_SQI.Checked)
            {
                UpdateStartAdress();
                EraseOnlyEnable = true;
                ProgramOnlyEnable = true;
                EraseNVMEnable = true;
                STA80xxFGEnable = true;
                Use4KSectorEnable = true;
            }
        }

        /// <summary>
        /// NOR refreshes the addresses and enables the erase and program options, but disables and
        /// clears the SQI-only FG and 4K sector options.
        /// </summary>
        private void RB_NOR_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_NOR.Checked)
            {
                UpdateStartAdress();
                EraseOnlyEnable = true;
                ProgramOnlyEnable = true;
                EraseNVMEnable = true;
                STA80xxFGEnable = false;
                Use4KSectorEnable = false;
            }
        }




        private void GB_SETTINGS_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows what the session knows about the chosen port: the device name, or a warning when
        /// the connected device is not the family this form targets. Ports the session does not
        /// recognise leave the status empty.
        /// </summary>
        private void CB_PORT_SelectedIndexChanged(object sender, EventArgs e)
        {
            var text = this.CB_PORT.GetItemText(this.CB_PORT.Text);
            this.TB_STATUS.Text = "";
            if (AppSession.GetApplicationSession().IsPortComNMEA(text))
            {
                this.TB_STATUS.Text = AppSession.GetApplicationSession().GetDeviceName(text);
                if (this.Target == Flasher.FlashBridge.TARGET.STA8090)
                {
                    if (!AppSession.GetApplicationSession().IsDeviceT3(text))
                    {
                        this.TB_STATUS.Text = "Port selected is not a STA8089/90 model !";
                    }
                }
                else if (this.Target == Flasher.FlashBridge.TARGET.STA8088)
                {
                    if (!AppSession.GetApplicationSession().IsDeviceT2(text))
                    {
                        this.TB_STATUS.Text = "Port selected is not a STA8088 model !";
                    }
                }
                else if (this.Target == Flasher.FlashBridge.TARGET.STA8100)
                {
                    if (!AppSession.GetApplicationSession().IsDeviceT5(text))
                    {
                        this.TB_STATUS.Text = "Port selected is not a STA8100 model !";
                    }
                }
            }
        }

        /// <summary>
        /// Returns the port last saved for the target, but only if the system still lists it;
        /// otherwise "". An unknown target returns "" at once.
        /// </summary>
        private string COMHistory(Flasher.FlashBridge.TARGET target)
        {
            string COM = "";
            switch (target)
            {
                case Flasher.FlashBridge.TARGET.STA8088:
                    COM = AlraLio.Properties.Settings.Default.LastCOMLoaderT2;
                    break;
                case Flasher.FlashBridge.TARGET.STA8090:
                    COM = AlraLio.Properties.Settings.Default.LastCOMLoaderT3;
                    break;
                case Flasher.FlashBridge.TARGET.STA8100:
                    COM = AlraLio.Properties.Settings.Default.LastCOMLoaderT5;
                    break;
                default:
                    return COM;
            }
            if (SerialPort.GetPortNames().ToList<string>().Contains(COM))
            {
                return COM;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Collects the system ports the session recognises as connected devices of the form's
        /// Target family, in GetPortNames order.
        /// </summary>
        private List<string> COMTarget(Flasher.FlashBridge.TARGET target)
        {
            List<string> COMs = SerialPort.GetPortNames().ToList<string>();
            List<string> CandidateCOM = new List<string>();
            foreach (string com in COMs)
            {
                if (AppSession.GetApplicationSession().IsPortComNMEA(com))
                {
                    if (((this.Target == Flasher.FlashBridge.TARGET.STA8090) && (AppSession.GetApplicationSession().IsDeviceT3(com)))
                        ||
                        ((this.Target == Flasher.FlashBridge.TARGET.STA8088) && (AppSession.GetApplicationSession().IsDeviceT2(com)))
                        ||
                        ((this.Target == Flasher.FlashBridge.TARGET.STA8100) && (AppSession.GetApplicationSession().IsDeviceT5(com))))
                    {
                        CandidateCOM.Add(com);
                    }
                }
            }
            return CandidateCOM;
        }

        /// <summary>
        /// Picks the port to preselect: the saved port first, then the first matching device, else
        /// "".
        /// </summary>
        private string COMBestPort(Flasher.FlashBridge.TARGET target)
        {
            string history = COMHistory(target);
            if (history != "")
            {
                return history;
            }
            else
            {
                List<string> candidate = COMTarget(target);
                if (candidate.Count > 0)
                {
                    return candidate.ElementAt(0);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Saves the port under the target's own key and writes the settings to storage at once;
        /// unknown targets save nothing.
        /// </summary>
        private void COMUpdate(Flasher.FlashBridge.TARGET target, string COM)
        {
            switch (target)
            {
                case Flasher.FlashBridge.TARGET.STA8088:
                    AlraLio.Properties.Settings.Default.LastCOMLoaderT2 = COM;
                    AlraLio.Properties.Settings.Default.Save();
                    break;
                case Flasher.FlashBridge.TARGET.STA8090:
                    AlraLio.Properties.Settings.Default.LastCOMLoaderT3 = COM;
                    AlraLio.Properties.Settings.Default.Save();
                    break;
                case Flasher.FlashBridge.TARGET.STA8100:
                    AlraLio.Properties.Settings.Default.LastCOMLoaderT5 = COM;
                    AlraLio.Properties.Settings.Default.Save();
                    break;
            }
        }

        /// <summary>
        /// Dumps target memory to a user-chosen file. It validates the size and address, frees the
        /// port, asks for the output path, configures GPIO reset, then starts the target's
        /// DebugTeseo entry point with the DUMP command.
        /// </summary>
        private void BT_DUMP_Click(object sender, EventArgs e)
        {
            int _source_value = 0;
            int _size_value = 0;
            string DebugLog = "";
            try
            {
                // Same TS_LOG_FLASHER timestamped-log handling as BT_START_Click.
                if (Environment.GetEnvironmentVariables().Contains("TS_LOG_FLASHER"))
                {
                    DebugLog = Environment.GetEnvironmentVariable("TS_LOG_FLASHER");
                    DebugLog = DebugLog.Replace(Path.GetFileNameWithoutExtension(DebugLog), DateTime.Now.ToString("ddMMyyyy_hhmmss_") + Path.GetFileNameWithoutExtension(DebugLog));
                }
            }
            catch (Exception ex)
            {
                ToolMessageBoxes.Error(ex.ToString());
                DebugLog = "";
            }

            PortWasConnected = false;
            // Check options
            try
            {
                // Dump size uses the decimal-then-hex rule; "256" and "0x100" both give 256.
                _size_value = int.Parse(this.TB_DUMP_SIZE.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    _size_value = int.Parse(this.TB_DUMP_SIZE.Text.Trim().Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Dump size is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }
            try
            {
                // The dump address is normally "0x..." copied by UpdateStartAdress, so the hex
                // branch parses it.
                _source_value = int.Parse(this.TB_DUMP_ADDRESS.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    _source_value = int.Parse(this.TB_DUMP_ADDRESS.Text.Trim().Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Destination is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }

            Flasher.FlashBridge.CMD cmd = Flasher.FlashBridge.CMD.DUMP;
            string strFileName = TB_BINARY.Text;
            int BaudRate;
            if (!int.TryParse(CB_BAUDRATE.Text, out BaudRate))
            {
                System.Windows.Forms.MessageBox.Show("Baud rate is invalid", "Input error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            CurrentPortCom = this.CB_PORT.Text;

            // Close port
            if (AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
            {
                // Same close-and-poll sequence as in BT_START_Click: up to four checks 300 ms
                // apart.
                AppSession.GetApplicationSession().CloseDevice(CurrentPortCom);
                PortWasConnected = true;
                NewPortState();
                // waiting port close status
                Task.Factory.StartNew(() =>
                {
                    for (int timeout = 4; 0 < timeout; timeout--)
                    {
                        if (!AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(300);
                    }
                }).Wait();
                if (AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
                {
                    System.Windows.Forms.MessageBox.Show(CurrentPortCom + " port is busy", "COM error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }

            string DumpPath = "";
            // The output file is asked for after the port was freed, so cancelling must reopen the
            // port.
            if (ToolMessageBoxes.GiveMeAFile(ref DumpPath, null) != DialogResult.OK)
            {
                ReopenClosedPort();
                return;
            }
            // Parameters settings
            if ((CB_RTS.Checked) || (CB_DTR.Checked))
            {
                int timing = 0;
                if (!Int32.TryParse(TB_RESET_TIMING.Text.Trim(), out timing))
                {
                    ToolMessageBoxes.Error("Reset timing in Export page has a wrong format or exceed limit");
                    ReopenClosedPort();
                    return;
                }
                else
                {
                    FFB.SetupResetGPIO(CB_RTS.Checked, CB_DTR.Checked, timing);
                }
            }
            else
            {
                FFB.SetupResetGPIO(false, false, 0);
            }
            // Each DebugTeseo call returns 0 when the dump was accepted; RunGUI then hides DUMP
            // and shows STOP.
            switch (this.Target)
            {
                case Flasher.FlashBridge.TARGET.STA8090:
                    {
                        if (FFB.DebugTeseo3(DumpPath, DebugLog, CB_PORT.Text,
                            BaudRate,
                            cmd,
                            _source_value,
                            _size_value,
                            0,
                            false) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                case Flasher.FlashBridge.TARGET.STA8088:
                    {
                        if (FFB.DebugTeseo2(DumpPath, DebugLog, CB_PORT.Text,
                            BaudRate,
                            cmd,
                            _source_value,
                            _size_value,
                            0,
                            false) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                case Flasher.FlashBridge.TARGET.STA8100:
                    {
                        if (FFB.DebugTeseo5(DumpPath, DebugLog, CB_PORT.Text,
                            BaudRate,
                            cmd,
                            _source_value,
                            _size_value,
                            0,
                            false) == 0)
                        {
                            RunGUI();
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
              break;
                default:
                    break;
            }
            // DUMP stays enabled only when the dump did not start.
            if (this.BT_DUMP.Enabled)
            {
                // RunGUI disables DUMP, so DUMP is still enabled here only when the dump did not
                // start, and the port must be given back.
                ReopenClosedPort();
            }
            // The port is saved for this target whether or not the dump started.
            COMUpdate(Target, CB_PORT.Text);
        }

        /// <summary>
        /// Lets the user pick the private key file, starting from the last one chosen. The path
        /// goes into Settings.Default in memory; this handler does not call Save.
        /// </summary>
        private void BT_RSA_PRIVATE_Click(object sender, EventArgs e)
        {
            string filePath = "";
            if (ToolMessageBoxes.GiveMeAFile(ref filePath, AlraLio.Properties.Settings.Default.LastRSAPrivate) == DialogResult.OK)
            {
                AlraLio.Properties.Settings.Default.LastRSAPrivate = filePath;
                TB_RSA_PRIVATE_KEY_FILE.Text = filePath;
            }
        }

        /// <summary>
        /// Same as the private-key picker, for the public key file and its own setting.
        /// </summary>
        private void BT_RSA_PUBLIC_Click(object sender, EventArgs e)
        {
            string filePath = "";
            if (ToolMessageBoxes.GiveMeAFile(ref filePath, AlraLio.Properties.Settings.Default.LastRSAPublic) == DialogResult.OK)
            {
                AlraLio.Properties.Settings.Default.LastRSAPublic = filePath;
                TB_RSA_PUBLIC_KEY_FILE.Text = filePath;
            }
        }

        /// <summary>
        /// Routes the checkbox change through EraseOnly, which locks or unlocks program-only.
        /// </summary>
        private void CB_ERASE_ONLY_CheckedChanged(object sender, EventArgs e)
        {
            this.EraseOnly = CB_ERASE_ONLY.Checked;
        }

        /// <summary>
        /// Routes the checkbox change through ProgramOnly, which locks or unlocks the options that
        /// imply erasing.
        /// </summary>
        private void CB_PROG_ONLY_CheckedChanged(object sender, EventArgs e)
        {
            this.ProgramOnly = CB_PROG_ONLY.Checked;
        }

        /// <summary>
        /// Writes the value back through UseSTA8089FG. The value is unchanged, so no further
        /// CheckedChanged is raised.
        /// </summary>
        private void CB_STA8090FG_ONLY_CheckedChanged(object sender, EventArgs e)
        {
            this.UseSTA8089FG = CB_STA8090FG_ONLY.Checked;
        }

        /// <summary>
        /// Writes the value back through Use4KSector; as above, the unchanged value raises no new
        /// event.
        /// </summary>
        private void CB_USE_4K_SECTOR_CheckedChanged(object sender, EventArgs e)
        {
            this.Use4KSector = CB_USE_4K_SECTOR.Checked;
        }
    }
}
