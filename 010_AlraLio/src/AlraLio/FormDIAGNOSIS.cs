/*
 * Lets the user pick an NMEA log file or a folder (by dialog or drag and drop), check it for NMEA
 * content and run a diagnosis that produces HTML reports, with an optional map provider and user
 * key. The chosen path and the map setup are kept in the application settings, so the constructor
 * can restore them and a run reads them back from there. The caption of the diagnosis button
 * doubles as the run state: the idle caption means a click starts a run, the processing caption
 * means a click cancels it through the shared token source. Progress events from the diagnosis are
 * marshalled to the UI thread, which reports aborts and errors and resets the button when a run
 * ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using drarovel;
using drarovel.Diagnosis;

namespace AlraLio
{
    public partial class FormDIAGNOSIS : Form
    {
        #region Declaration

        // Processus
        Processus BackProcess = null;
        CancellationTokenSource tokenSource;

        /// <summary>
        /// Holds the latest run; it is read again when the completion event arrives, to list the
        /// reports it produced.
        /// </summary>
        diagnosis Diag = null;

        String Version = "";

        /// <summary>
        /// Both captions are compared against BT_CONVERT.Text to tell whether a run is in progress,
        /// so changing either string changes that test as well.
        /// </summary>
        const String BT_LABEL_IDLE = "START DIAGNOSIS";
        const String BT_LABEL_PROCESS = "PRESS TO CANCEL";

        #endregion

        #region Constructor
        public FormDIAGNOSIS()
        {
            InitializeComponent();

            // Replaces the designer caption so the button starts in the idle state that
            // BT_CONVERT_Click and DIAG_launch test for.
            BT_CONVERT.Text = BT_LABEL_IDLE;

            // Load last NMEA filename before dsiplaying interface
            if (File.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath) || Directory.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath))
            {
                TB_FILENAME.Text = AlraLio.Properties.Settings.Default.LastDIAGNOSISPath;
            }

            // The stored code is upper-cased, so the mixed-case values written by
            // BT_MAP_SAVE_Click ("MapQuest", "GMap") match here; any unknown code falls through to
            // "None".
            switch (AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER.ToUpper())
            {
                case "OSM": // Open Street Map
                    TB_MAP_USER_KEY.Enabled = false;
                    TB_MAP_USER_KEY.Text = "";
                    // Setting SelectedItem also raises CB_MAP_PROVIDERS_SelectedIndexChanged,
                    // which applies the same key box state again; the item strings must match the
                    // designer list exactly.
                    CB_MAP_PROVIDERS.SelectedItem = "Open Street Map";
                    break;
                case "MAPQUEST": // Map Quest
                    TB_MAP_USER_KEY.Enabled = true;
                    TB_MAP_USER_KEY.Text = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST;
                    CB_MAP_PROVIDERS.SelectedItem = "Map Quest ( require user key )";
                    break;
                case "GMAP": // Google Map
                    TB_MAP_USER_KEY.Enabled = true;
                    TB_MAP_USER_KEY.Text = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_GMAP;
                    CB_MAP_PROVIDERS.SelectedItem = "Google Map ( require user key )";
                    break;
                case "NONE":
                default:
                    TB_MAP_USER_KEY.Enabled = false;
                    TB_MAP_USER_KEY.Text = "";
                    CB_MAP_PROVIDERS.SelectedItem = "None";
                    break;
            }

        }
        #endregion

        private void CB_MAP_PROVIDERS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching provider reloads the key last saved for it, so a key typed but not saved
            // with BT_MAP_SAVE is dropped when the selection changes.
            string selected = (string)((ComboBox)sender).SelectedItem;
            switch (selected)
            {
                case "None":
                    TB_MAP_USER_KEY.Enabled = false;
                    TB_MAP_USER_KEY.Text = "";
                    break;
                case "Open Street Map":
                    TB_MAP_USER_KEY.Enabled = false;
                    TB_MAP_USER_KEY.Text = "";
                    break;
                case "Map Quest ( require user key )":
                    TB_MAP_USER_KEY.Enabled = true;
                    TB_MAP_USER_KEY.Text = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST;
                    break;
                case "Google Map ( require user key )":
                    TB_MAP_USER_KEY.Enabled = true;
                    TB_MAP_USER_KEY.Text = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_GMAP;
                    break;
            }
        }

        private void FormDIAGNOSIS_Load(object sender, EventArgs e)
        {
            // Fixing the border stops the user from resizing a form whose controls are placed at
            // absolute positions.
            FormBorderStyle = FormBorderStyle.FixedSingle;

            // Log level is minimum as user could see a progress bar, and not an indefinite waiting cursor
            drarovel.Logging.Logger.Instance.ReportLevel = drarovel.Logging.ReportLevels.STANDARD;

            // Overwrites the designer caption of the NMEA group with one that includes the library
            // assembly version.
            GetVersion();

            // Initialize Tooltip for map provider group
            ToolTip GB_MAPPROVIDER_ToolTip = new ToolTip();
            GB_MAPPROVIDER_ToolTip.SetToolTip(GB_MAPPROVIDER, "Configure your access to a map provider.\nUser key could be required.");

            // Initialize Tooltip for map provider selection
            ToolTip CB_MAP_PROVIDERS_ToolTip = new ToolTip();
            CB_MAP_PROVIDERS_ToolTip.SetToolTip(CB_MAP_PROVIDERS, "Select map provider.\nUser key could be required.");

            // Initialize Tooltip for user key
            ToolTip TB_MAP_USER_KEY_ToolTip = new ToolTip();
            TB_MAP_USER_KEY_ToolTip.SetToolTip(TB_MAP_USER_KEY, "According to map provider, enter your user key");

            // Initialize Tooltip for NMEA diagnosis group
            ToolTip GB_NMEA2KML_ToolTip = new ToolTip();
            GB_NMEA2KML_ToolTip.SetToolTip(GB_NMEA2KML, "Select one NMEA file or a directory containing NMEA files with the right buttons,\nPress DIAGNOSIS button to generate HTML reports");

            // Initialize Tooltip for diagnosis button
            ToolTip BT_CONVERT_ToolTip = new ToolTip();
            BT_CONVERT_ToolTip.SetToolTip(BT_CONVERT, "Press to generate HTML report");

            // Tool tip for Select button
            ToolTip BT_SELECT_KML_ToolTip = new ToolTip();
            BT_SELECT_KML_ToolTip.SetToolTip(BT_SELECT_KML, "Select an NMEA file");

            // Tool tip for the Select folder button
            ToolTip BT_SELECT_FOLDER_ToolTip = new ToolTip();
            BT_SELECT_FOLDER_ToolTip.SetToolTip(BT_SELECT_FOLDER, "Select a directory containing NMEA files");

            // Drag and drop initialization
            GB_NMEA2KML.AllowDrop = true;
            // Drag and drop is accepted only over the NMEA group box, not the whole form.
            GB_NMEA2KML.DragEnter += new DragEventHandler(DragEnter);
            GB_NMEA2KML.DragDrop += new DragEventHandler(DragDrop);

        }

        private void DragEnter(object sender, DragEventArgs e)
        {
            // Only a file drop gets the Copy effect; any other data keeps the default effect, so
            // the drop is refused and DragDrop is not raised.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void DragDrop(object sender, DragEventArgs e)
        {
            string[] res = (string[])e.Data.GetData(DataFormats.FileDrop);
            List<string> files;
            // One dropped item is remembered as it is, file or folder; with several items the
            // parent folder of the first one is shown, e.g. dropping C:\logs\a.txt and
            // C:\logs\b.txt shows C:\logs.
            if (res.Count() == 1)
            {
                AlraLio.Properties.Settings.Default.LastDIAGNOSISPath = res[0];
                TB_FILENAME.Text = res[0];
            }
            else
            {
                AlraLio.Properties.Settings.Default.LastDIAGNOSISPath = Path.GetDirectoryName(res[0]);
                TB_FILENAME.Text = Path.GetDirectoryName(res[0]);
            }
            AlraLio.Properties.Settings.Default.Save();
            // Every dropped path, not just the one shown, goes on to the diagnosis; DIAG_launch
            // filters out the ones that are not NMEA.
            files = res.ToList();
            InjectDragDrop(files);
        }

        private void GetVersion()
        {
            GB_NMEA2KML.Text = "NMEA log diagnosis (" + drarovel.Info.AssemblyVersion + ")";
        }

        private void BT_SELECT_KML_Click(object sender, EventArgs e)
        {
            OpenFileDialog OFD = new OpenFileDialog();
            OFD.CheckFileExists = true;
            OFD.CheckPathExists = true;
            // The suggested log folder is only a fallback; the folder of the last used path below
            // takes precedence when that path still exists.
            OFD.InitialDirectory = Tools.AppSettings.GiveBestLogPath();
            OFD.Filter = "NMEA Logs (*.txt)|*.txt|All files (*.*)|*.*";
            OFD.FilterIndex = 1;
            OFD.RestoreDirectory = true;

            if (File.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath) || Directory.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath))
            {
                // GetDirectoryName returns the parent, so if the last path was a folder such as
                // C:\logs\day1, the dialog opens in C:\logs.
                OFD.InitialDirectory = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath);
            }
            if (OFD.ShowDialog() == DialogResult.OK)
            {
                TB_FILENAME.Text = OFD.FileName;

                // The setting is saved only for a file that exists, while the text box always
                // shows what was chosen.
                if (File.Exists(OFD.FileName))
                {
                    AlraLio.Properties.Settings.Default.LastDIAGNOSISPath = OFD.FileName;
                    AlraLio.Properties.Settings.Default.Save();
                }
            }
        }

        // Select a directory
        private void BT_SELECT_FOLDER_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.RootFolder = System.Environment.SpecialFolder.MyComputer;

            if (File.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath) || Directory.Exists(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath))
            {
                // As with the file dialog, a stored folder path yields its parent, so the browser
                // starts one level above it.
                FBD.SelectedPath = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastDIAGNOSISPath);
            }
            if (FBD.ShowDialog() == DialogResult.OK)
            {
                TB_FILENAME.Text = FBD.SelectedPath;

                // Only a folder that exists is stored, so the constructor can restore it on the
                // next start.
                if (Directory.Exists(FBD.SelectedPath))
                {
                    AlraLio.Properties.Settings.Default.LastDIAGNOSISPath = FBD.SelectedPath;
                    AlraLio.Properties.Settings.Default.Save();
                }

            }
        }

        private void BT_CONVERT_Click(object sender, EventArgs e)
        {
            // If process running do cancel
            if (BT_CONVERT.Text == BT_LABEL_PROCESS)
            {
                tokenSource.Cancel();

                // The button stays disabled after cancelling until the run's end event
                // re-enables it in BackProcess__ProcessusCompleted, so repeated clicks cannot
                // cancel twice.
                BT_CONVERT.Enabled = false;
            }
            else
            {
                // The path in the text box may be a single file or a folder; the check is used
                // here only to warn early when nothing usable is found.
                drarovel.Utils.NMEAContentCheck check = new drarovel.Utils.NMEAContentCheck();
                check.Add(TB_FILENAME.Text);

                if (check.NMEAFiles.Count > 0)
                {
                    DIAG_launch(check.NMEAFiles);
                }
                else
                {
                    MessageBox.Show("No file found, or files are not NMEA type", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void DIAG_launch(List<string> files)
        {
            // The list is checked again because InjectDragDrop calls this method directly with
            // paths that have not been filtered.
            drarovel.Utils.NMEAContentCheck check = new drarovel.Utils.NMEAContentCheck();
            foreach (string file in files)
            {
                check.Add(file);
            }
            // The caption test keeps a drop or an injected list from starting a second run while
            // one is in progress.
            if (check.NMEAFiles.Count > 0 && BT_CONVERT.Text != BT_LABEL_PROCESS)
            {
                try
                {
                    bool mapservice = false;
                    MapLibrary.MapTools.MapProvider mapprovider = MapLibrary.MapTools.MapProvider.unknown;
                    string userkey = "";
                    // The provider comes from the saved settings, not from the combo box, so a
                    // provider change applies to a run only after BT_MAP_SAVE has been clicked.
                    switch (AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER.ToUpper())
                    {
                        case "OSM": // Open Street Map
                            mapservice = true;
                            mapprovider = MapLibrary.MapTools.MapProvider.OpenStreetMap;
                            break;
                        case "MAPQUEST": // Map Quest
                            mapservice = true;
                            mapprovider = MapLibrary.MapTools.MapProvider.MapQuest;
                            userkey = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST;
                            // A key shorter than 10 characters turns map services off for this
                            // run; the provider and the short key are still passed on to the
                            // diagnosis.
                            if (userkey.Length<10)
                            {
                                MessageBox.Show("Map services will not be processed due to key access lack. Please, generate a key on map provider site", "Key required for this provider", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                mapservice = false;
                            }
                            break;
                        case "GMAP": // Google Map
                            mapservice = true;
                            mapprovider = MapLibrary.MapTools.MapProvider.GoogleMap;
                            userkey = AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_GMAP;
                            if (userkey.Length < 10)
                            {
                                MessageBox.Show("Map services will not be processed due to key access lack. Please, generate a key on map provider site", "Key required for this provider", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                mapservice = false;
                            }
                            break;
                        // "NONE" and any unknown code keep the defaults: no map service, provider
                        // unknown and an empty key.
                        case "NONE": // None Map
                            break;
                    }

                    Diag = new diagnosis(check.NMEAFiles, mapservice,mapprovider, userkey);
                    // The handler is attached before Start so no event of the run is missed.
                    Diag.progress += DIAG_progress;
                    tokenSource = new System.Threading.CancellationTokenSource();
                    // The processing caption is set before Start, so if the constructor or Start
                    // throws, the catch can put the idle caption back and the next click starts a
                    // run again.
                    BT_CONVERT.Text = BT_LABEL_PROCESS;
                    Diag.Start(tokenSource.Token);
                }
                catch (Exception)
                {
                    BT_CONVERT.Text = BT_LABEL_IDLE;
                }
            }
        }

        void DIAG_progress(DiagnosisGenerator.DiagEvent diagevent)
        {
            // Invoke runs the block on the UI thread and waits for it, so the diagnosis that
            // raised the event stays blocked while a message box is open.
            this.Invoke(new MethodInvoker(
                               delegate
                               {
                                   switch (diagevent.type)
                                   {
                                       case DiagnosisGenerator.DiagnosisDashBoard.ABORTED:

                                           MessageBox.Show("Application has been interrupted !", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Information);

                                           break;
                                       case DiagnosisGenerator.DiagnosisDashBoard.ERROR:

                                           MessageBox.Show(String.Format("Application has encountered an error"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                           break;
                                       default:
                                           break;
                                   }


                                   // Every event is forwarded, including those that are not aborts
                                   // or errors; the handler acts only on COMPLETED, ABORTED and
                                   // ERROR and ignores the rest.
                                   BackProcess__ProcessusCompleted(diagevent);

                               })
                              );

        }


        void BackProcess__ProcessusCompleted(DiagnosisGenerator.DiagEvent diagevent)
        {
            switch (diagevent.type)
            {
                case DiagnosisGenerator.DiagnosisDashBoard.COMPLETED:
                    BT_CONVERT.Enabled = true;
                    BT_CONVERT.Text = BT_LABEL_IDLE;
                    // With exactly one report it offers to open that file; otherwise it offers to
                    // open the folder of the first report.
                    if (Diag.LProducedFiles.Count == 1)
                    {
                        DialogResult dr = MessageBox.Show("Would you like to open report " + Path.GetFileName(Diag.LProducedFiles[0]), "Success",MessageBoxButtons.YesNo , MessageBoxIcon.None);
                        if (dr == DialogResult.Yes)
                        {
                            System.Diagnostics.Process.Start(Diag.LProducedFiles[0]);
                            // Returning after opening a report or folder skips the "Generation
                            // done" message, which appears only when the user answers No.
                            return;
                        }
                    }
                    else
                    {
                        DialogResult dr = MessageBox.Show("Would you like to open directory report " + Path.GetDirectoryName(Diag.LProducedFiles[0]), "Success", MessageBoxButtons.YesNo, MessageBoxIcon.None);
                        if (dr == DialogResult.Yes)
                        {
                            System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(Diag.LProducedFiles[0]));
                            return;
                        }

                    }

                    MessageBox.Show("Generation done");

                    break;
                case DiagnosisGenerator.DiagnosisDashBoard.ABORTED:
                case DiagnosisGenerator.DiagnosisDashBoard.ERROR:

                    // Re-enabling here undoes the disable done when cancelling, and the idle
                    // caption lets the next click start a new run.
                    BT_CONVERT.Enabled = true;
                    BT_CONVERT.Text = BT_LABEL_IDLE;

                    break;
                default: break;
            }


        }

        private void BT_MAP_SAVE_Click(object sender, EventArgs e)
        {
            // The stored codes are the ones the upper-casing switches in the constructor and
            // DIAG_launch expect. A key is saved only for a provider that needs one, and keys
            // saved earlier for the other providers are kept.
            switch ((string)CB_MAP_PROVIDERS.SelectedItem)
            {
                case "None":
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER = "None";
                    break;
                case "Open Street Map":
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER = "OSM";
                    break;
                case "Map Quest ( require user key )":
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER = "MapQuest";
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST = TB_MAP_USER_KEY.Text;
                    break;
                case "Google Map ( require user key )":
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_MAP_PROVIDER = "GMap";
                    AlraLio.Properties.Settings.Default.SETUP_DIAG_KEY_MAP_PROVIDER_GMAP = TB_MAP_USER_KEY.Text;
                    break;
            }
            // Save runs even when nothing is selected and no case matches, which leaves the stored
            // values as they were.
            AlraLio.Properties.Settings.Default.Save();
        }

        #region Public Function
        /// <summary>
        /// Lets other code start a diagnosis with a list of paths; it goes through the same NMEA
        /// check and running-state guard as a drop.
        /// </summary>
        public void InjectDragDrop(List<string> files)
        {
            DIAG_launch(files);
        }
        #endregion
    }
}
