/*
 * Keeps a window for reading and writing a GNSS receiver's configuration on one device, chosen
 * from the session's devices that have a control port. The constructor collects those devices and
 * picks the first one whose NMEA serial port is open. Only when such a device is found does it
 * fill the drop-down and create the two settings helpers that tie the device to the constellations
 * panel and the NMEA/debug panel. Toolbar clicks and tab changes go through RefreshPanel or
 * tsApply_Click, which act only on the helper for the visible tab. UpdateDeviceList keeps the
 * drop-down in step with a new device list, and a user close only hides the window so its state is
 * kept for the next ShowPanel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AlraLio.GNSSConfig;
using AlraLio.Data;

namespace AlraLio.Forms
{
    public partial class FormGNSSConfig : Form
    {
        /// <summary>
        /// Devices offered in the drop-down; item texts are matched back to these entries by
        /// DeviceName, and the search stops at the first entry with that name.
        /// </summary>
        private List<TDevice>               _LDevice;
        /// <summary>
        /// Device whose configuration the panels show; null when nothing is selected, which decides
        /// the branch taken in tsDeviceSelection_Click and UpdateDeviceList.
        /// </summary>
        private TDevice                     _SelectedDevice;
        private TSession                    _objSession;
        /// <summary>
        /// Null until a device has been selected once; RefreshPanel and tsApply_Click do nothing
        /// for a tab whose helper is still null.
        /// </summary>
        private GNSSConstellationsSettings  _ConstellationsSettings;
        private NMEADebugSettings           _NMEADEbugSettings;
        /// <summary>
        /// Position saved by HidePanel or a user close; Point.Empty means neither has happened yet,
        /// and ShowPanel then falls back to stored settings.
        /// </summary>
        private Point LastFormPos;

        public FormGNSSConfig(TSession objSessionIn)
        {
            InitializeComponent();
            // Manual placement is needed for the Location read from the saved settings to be used
            // instead of a default position.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(Properties.Settings.Default.FormGNSSConfigPosX, Properties.Settings.Default.FormGNSSConfigPosY);

            _objSession = objSessionIn;
            _LDevice = new List<TDevice>();
            // Must run before the check below because it sets _SelectedDevice; if no open device
            // is found, the helpers stay null and the drop-down stays empty until UpdateDeviceList
            // adds items.
            InitDeviceList();
            if (_SelectedDevice != null)
            {
                InitToolStripDropdownButton();
                _ConstellationsSettings = new GNSSConstellationsSettings(_SelectedDevice, gnssConstellationsPanel1);
                _NMEADEbugSettings = new NMEADebugSettings(_SelectedDevice, nmeaDebugSettingsPanel1);
            }
        }

        public void ShowPanel()
        {
            // Restores the position from the last hide; before any hide it uses the LogToolBar
            // position settings, not the FormGNSSConfig ones the constructor reads.
            if (!LastFormPos.IsEmpty) { Location = LastFormPos; }
            else { Location = new Point(Properties.Settings.Default.LogToolBarPosX, Properties.Settings.Default.LogToolBarPosY); }
            Visible = true;

            // Every show re-reads the visible tab from the device so the panel matches its current
            // state.
            RefreshPanel();
        }

        /// <summary> casa il form e mantiene la posizione in Last* </summary>
        public void HidePanel()
        {
            // Stored so that ShowPanel can put the window back where it was.
            LastFormPos.X = Location.X;
            LastFormPos.Y = Location.Y;
            Visible = false;
        }

        /// <summary>
        /// Copies the session's control-port devices, then selects the first one whose NMEA port is
        /// open; devices with a null SerialPortNmea are skipped, and if none is open
        /// _SelectedDevice keeps its previous value.
        /// </summary>
        private void InitDeviceList()
        {
            foreach (TDevice Dev in _objSession.getListDeviceWithControlPort())
            {
                _LDevice.Add(Dev);
            }

            // Determino il device selezionato (o attualmente connesso)
            foreach (TDevice Dev in _LDevice)
            {
                if (Dev.SerialPortNmea != null)
                {
                    if (Dev.SerialPortNmea.IsOpen)
                    {
                        _SelectedDevice = Dev;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one drop-down item per device and wires each one to tsDeviceSelection_Click. It is
        /// only called with a device selected, which the port check below relies on; if that port
        /// has closed in the meantime, the selection is dropped and "No device" is shown.
        /// </summary>
        private void InitToolStripDropdownButton()
        {
            if (_LDevice.Count > 0)
            {
                foreach (TDevice Dev in _LDevice)
                {
                    tsDeviceSelection.DropDownItems.Add(Dev.DeviceName);
                }

                if (_SelectedDevice.SerialPortNmea.IsOpen)
                {
                    tsDeviceSelection.Text = _SelectedDevice.DeviceName;
                }
                else
                {
                    _SelectedDevice = null;
                    tsDeviceSelection.Text = "No device";
                }

                foreach (ToolStripMenuItem item in tsDeviceSelection.DropDownItems)
                {
                    item.Click += new EventHandler(tsDeviceSelection_Click);
                }
            }
            else
            {
                _SelectedDevice = null;
                tsDeviceSelection.Text = "No device";
            }

        }

        /// <summary>
        /// Handles clicks on the drop-down button itself (wired in the designer) and on each item;
        /// the sender's Text is the device name to switch to. Clicking an item with the current
        /// device's name changes nothing.
        /// </summary>
        private void tsDeviceSelection_Click(object sender, EventArgs e)
        {
            String StrSelectedDevice = ((ToolStripDropDownItem)sender).Text;

            if (_SelectedDevice != null) // c'era un device selezionato
            {
                if (StrSelectedDevice != _SelectedDevice.DeviceName)
                {
                    // Kept so the previous device can be restored if the chosen one turns out not
                    // to be connected.
                    TDevice objtempDevice = _SelectedDevice;

                    // Seleziono il device
                    foreach (TDevice Dev in _LDevice)
                    {
                        if (StrSelectedDevice == Dev.DeviceName)
                        {
                            _SelectedDevice = Dev;
                            break;
                        }
                    }

                    // Reverts when the chosen device's NMEA port is null or closed. If no name
                    // matches, the loop leaves _SelectedDevice on the old device, and the else
                    // branch rebinds the helpers to that same device. For example, with A
                    // selected, a click on B whose port is closed returns to A, refreshes A, and
                    // keeps A on the button.
                    if (_SelectedDevice != null && (_SelectedDevice.SerialPortNmea == null || !_SelectedDevice.SerialPortNmea.IsOpen)) // il device non e' connesso
                    {
                        _SelectedDevice = objtempDevice;
                    }
                    else
                    {
                        // Both helpers are rebound to the new device; the result of the NMEA/debug
                        // helper's SetDevice decides whether to revert.
                        bool bSetDevice;
                        bSetDevice = _ConstellationsSettings.SetDevice(_SelectedDevice);
                        bSetDevice = _NMEADEbugSettings.SetDevice(_SelectedDevice);
                        
                        if (!bSetDevice) //device non connesso
                        {
                            _SelectedDevice = objtempDevice;
                        }
                    }
                    // Re-reads the visible tab for whichever device ended up selected, and the
                    // button then shows that device's name.
                    RefreshPanel();
                    tsDeviceSelection.Text = _SelectedDevice.DeviceName;
                }
            }
            else // non ce un device selezionato
            {
                // With no previous selection the helpers may not exist yet, because the
                // constructor found no open device, so they are created below on first use.
                if (_LDevice.Count > 0)
                {
                    // Seleziono il device
                    foreach (TDevice Dev in _LDevice)
                    {
                        if (StrSelectedDevice == Dev.DeviceName)
                        {
                            _SelectedDevice = Dev;
                            break;
                        }
                    }

                    if (_SelectedDevice != null)
                    {
                        if (_ConstellationsSettings == null) { _ConstellationsSettings = new GNSSConstellationsSettings(_SelectedDevice, gnssConstellationsPanel1); }
                        if (_NMEADEbugSettings == null) { _NMEADEbugSettings = new NMEADebugSettings(_SelectedDevice, nmeaDebugSettingsPanel1); }
                        _ConstellationsSettings.SetDevice(_SelectedDevice);
                        _NMEADEbugSettings.SetDevice(_SelectedDevice);

                        // The device stays selected even when its NMEA port is closed; only the
                        // read from the device is skipped in that case.
                        if (_SelectedDevice.SerialPortNmea != null && _SelectedDevice.SerialPortNmea.IsOpen)
                        {
                            RefreshPanel();
                        }
                        tsDeviceSelection.Text = _SelectedDevice.DeviceName;
                    }
                    else
                    {
                        _SelectedDevice = null;
                        tsDeviceSelection.Text = "No device";
                    }
                }
                else
                {
                    tsDeviceSelection.Text = "No device";
                }
            }
        }

        /// <summary>
        /// Switching tabs reads the newly shown tab's settings from the device.
        /// </summary>
        private void tabCtrlGNSSConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshPanel();
        }

        private void tsApply_Click(object sender, EventArgs e)
        {
            // Index 0 is the Constellations tab and any other index is NMEA / Debug, following the
            // order in which the designer adds the tabs.
            if (tabCtrlGNSSConfig.SelectedIndex == 0) // NavDataSet
            {
                if (_ConstellationsSettings != null)
                {
                    _ConstellationsSettings.WriteAsyncNewGNSSConstellations(gnssConstellationsPanel1.GetGNSSconfig(),false);
                }
            }
            else // NMEA / Debug
            {
                if (_NMEADEbugSettings != null)
                {
                    _NMEADEbugSettings.WriteCfgAsync(nmeaDebugSettingsPanel1.GetGNSSconfig());
                }
            }
        }

        private void tsRefresh_Click(object sender, EventArgs e)
        {
            RefreshPanel();
        }

        /// <summary>
        /// Asks the helper for the visible tab to start reading the device's current values;
        /// nothing happens while that helper is null.
        /// </summary>
        private void RefreshPanel()
        {
            if (tabCtrlGNSSConfig.SelectedIndex == 0) // NavDataSet
            {
                if (_ConstellationsSettings != null)
                {
                    _ConstellationsSettings.ReadAsyncCurrentGNSSConstellations(true);
                }
            }
            else // NMEA / Debug
            {
                if (_NMEADEbugSettings != null)
                {
                    _NMEADEbugSettings.ReadCurrentCfgAsync();
                }
            }
        }

        /// <summary>
        /// Brings the drop-down in line with NewDeviceList. Items for devices no longer listed are
        /// removed, newly listed devices get an item wired to the click handler, and the new list
        /// then replaces _LDevice. Membership is tested with List.Contains, so it follows TDevice
        /// equality. An empty list instead clears the items, the panels and the selection.
        /// </summary>
        public void UpdateDeviceList(List<TDevice> NewDeviceList)
        {
            if (NewDeviceList.Count != 0) // connect su ulteriore porta tcp nell'elenco dei device
            {
                try
                {
                    // Devices da rimuovere dall'elenco
                    foreach (TDevice Dev in _LDevice)
                    {
                        if (!NewDeviceList.Contains(Dev)) // non c'e' dentro
                        {
                            // Removing the selected device drops the selection, but the panels
                            // keep what they last showed.
                            if (_SelectedDevice == Dev) { _SelectedDevice = null; }
                            // Matching items are collected first and removed after the loop,
                            // because removing from DropDownItems while enumerating it would break
                            // the enumeration.
                            List<ToolStripItem>_TSItemsToRemove = new List<ToolStripItem>();
                            foreach (ToolStripItem TSii in tsDeviceSelection.DropDownItems)
                            {
                                if (TSii.Text == Dev.DeviceName)
                                {
                                    _TSItemsToRemove.Add(TSii);
                                }
                            }
                            foreach (ToolStripItem TSii in  _TSItemsToRemove)
                            {
                                Console.WriteLine("UpdateDeviceList {0} removed", TSii.Text);
                                this.tsDeviceSelection.DropDownItems.Remove(TSii);
                            }
                            _TSItemsToRemove.Clear();
                        }
                    }

                    // Devices da aggiungere dall'elenco
                    if (_LDevice.Count > 0)
                    {
                        foreach (TDevice Dev in NewDeviceList)
                        {
                            if (!_LDevice.Contains(Dev)) // non c'e' dentro
                            {
                                tsDeviceSelection.DropDownItems.Add(Dev.DeviceName);
                                // The item just added is the last one in the collection, and its
                                // click is wired the same way as in InitToolStripDropdownButton.
                                ToolStripItem TSi = tsDeviceSelection.DropDownItems[tsDeviceSelection.DropDownItems.Count - 1];
                                TSi.Click += new EventHandler(tsDeviceSelection_Click);
                                Console.WriteLine("UpdateDeviceList {0} added", Dev.DeviceName);
                            }
                        }
                    }
                    else // elenco vuoto
                    {
                        // With no earlier devices, every new device is added and the first one's
                        // name goes on the button. _SelectedDevice is not set here, so the next
                        // item click takes the no-selection branch of tsDeviceSelection_Click.
                        foreach (TDevice Dev in NewDeviceList)
                        {
                            tsDeviceSelection.DropDownItems.Add(Dev.DeviceName);
                            ToolStripItem TSi = tsDeviceSelection.DropDownItems[tsDeviceSelection.DropDownItems.Count - 1];
                            TSi.Click += new EventHandler(tsDeviceSelection_Click);
                            Console.WriteLine("UpdateDeviceList {0} added", Dev.DeviceName);
                        }
                        // seleziono come devices il primo
                        tsDeviceSelection.Text = NewDeviceList[0].DeviceName;
                    }

                    // The form now holds the caller's list object itself.
                    _LDevice = NewDeviceList;
                }
                catch (Exception ex) // Errore imprevisto nel gestire la selezione dei device
                {
                    // Any exception during the update is reported through AppSettings.News, and
                    // _LDevice is left as it was, since the assignment above is the last step in
                    // the try.
                    AppSettings.News(AppEnv.AppModule.FW_CONFIG, ex.ToString());
                }
            }
            else // siamo disconnessi ma il form rimane aperto, attendo nuove porte tcp ...
            {
                // Items and panels are cleared only when a device was selected; _LDevice is
                // emptied either way.
                if (_SelectedDevice != null) // se avevamo un device selezionato deselezioniamolo
                {
                    tsDeviceSelection.DropDownItems.Clear();
                    tsDeviceSelection.Text = "No device";

                    // pulisco ogni panel
                    gnssConstellationsPanel1.ClearAll();
                    nmeaDebugSettingsPanel1.ClearAll();

                    _SelectedDevice = null;
                }
                _LDevice.Clear();
            }
        }

        /// <summary>
        /// A user close is cancelled and turned into a hide, which keeps the form and its helpers
        /// alive; other close reasons let the form close. In both cases the position is written to
        /// the settings values the constructor reads.
        /// </summary>
        private void FormGNSSConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;    // this cancels the close event.

                // Also recorded for ShowPanel, as HidePanel does.
                LastFormPos.X = Location.X;
                LastFormPos.Y = Location.Y;
                Properties.Settings.Default.FormGNSSConfigPosX = Location.X;
                Properties.Settings.Default.FormGNSSConfigPosY = Location.Y;
            }
            else
            {
                Properties.Settings.Default.FormGNSSConfigPosX = Location.X;
                Properties.Settings.Default.FormGNSSConfigPosY = Location.Y;
            }
            Visible = false;
        }
    }
}
