/*
 * Reads three firmware configuration parameters (ids 103, 124 and 245) from one device, decodes
 * them into a GNSSConfiguration and hands that to the settings panel. It can also write the debug
 * mode and output routing back to the device. A read sends three read commands and then blocks a
 * worker thread on the inherited wait event. EventReceivedFWCfgParam, running as each reply
 * arrives, stores the raw values and releases that wait once all three have been counted. Writing
 * reuses the same read first, so the write changes only the masked bits of the values just
 * fetched. Event handlers are registered before each operation starts and removed after it ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlraLio.Controls;
using AlraLio.Data;

/**
 * \class NMEADebugSettings NMEADebugSettings.cs "GNSSConfig/NMEADebugSettings.cs"
 * \brief This file contains the definition of NMEADebugSettings class.
 * \details Specific implementation of GNSS_SettingsTask for "NMEA Debug Settings" page.
 * \sa OutputsMonitoringPanel.cs NMEADebugSettings.cs GNSS_SettingsTask.cs
 */
namespace AlraLio.GNSSConfig
{
    internal class NMEADebugSettings : GNSS_SettingsTask
    {
        #region Private variables
        /// <summary>
        /// Parameter 103. Bit 0 of its value is read as "debug messages off": 0x01 decodes to OFF
        /// and 0x00 decodes to ON.
        /// </summary>
        private  const UInt16  CBDID_GPS_DEBUG_MODE = 103;
        private  const byte    DBG_MSG_ONOFF_BIT_MASK = 0x01; 
        
        /// <summary>
        /// Parameter 124 packs two destinations into one byte: the low nibble routes debug output
        /// and the high nibble routes NMEA output.
        /// </summary>
        private  const UInt16  CBDID_NMEA_DBG_OUTPUT_REDIR = 124;

        /// <summary>
        /// The low-nibble mask has a fourth bit, 0x08, with no named flag. WriteNewConfiguration
        /// leaves that bit as it was read.
        /// </summary>
        private  const byte    DBG_OUTPUT_REDIR_MASK = (byte)(0x0F); 
        private  const byte    DBG_UART_OUTPUT_BIT_MASK = 0x01;
        private  const byte    DBG_USB_OUTPUT_BIT_MASK = 0x02;
        private  const byte    DBG_SD_OUTPUT_BIT_MASK = 0x04;

        /// <summary>
        /// The same holds for the high nibble: bit 0x80 is carried over unchanged on write.
        /// </summary>
        private  const byte    NMEA_OUTPUT_REDIR_MASK = 0xF0; 
        private  const byte    NMEA_UART_OUTPUT_BIT_MASK = 0x10;
        private  const byte    NMEA_USB_OUTPUT_BIT_MASK = 0x20;
        private  const byte    NMEA_SD_OUTPUT_BIT_MASK = 0x40;

        /// <summary>
        /// Parameter 245 holds a frequency code. Only the three codes below are decoded.
        /// </summary>
        private  const UInt16  CBDID_TCXO_FREQ = 245;
        private  const uint    TCXO_FREQ_26MHZ = 0x00;
        private  const uint    TCXO_FREQ_48MHZ = 0x0A;
        private  const uint    TCXO_FREQ_55MHZ = 0x0B;

        /// <summary>
        /// This count must equal the number of ids sent by ReadConfig, or the wait never completes
        /// early.
        /// </summary>
        private const byte  MAX_VAL_TO_READ = 3;

        private TDevice                 _device;
        private NMEADebugSettingsPanel  _Panel;
        private GNSSConfiguration       _GNSSCfg;

        /// <summary>
        /// Set for the whole of a read or write so that SetDevice cannot switch the target device
        /// mid-operation.
        /// </summary>
        bool   IsRunning;


        /// <summary>
        /// Both of these fields are reset by ReadConfig and updated from the reply events.
        /// </summary>
        private bool _ReceivedAllValues;
        private byte NbValueRead;

        /// <summary>
        /// These raw values are filled from the replies and kept after decoding.
        /// WriteNewConfiguration edits them in place, which preserves bits it has no mask for.
        /// </summary>
        private byte CBDID_GPS_DEBUG_MODE_VALUE;
        private byte CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE;
        private uint  CBDID_TCXO_FREQ_VALUE;

        #endregion


        #region Public methods
        public NMEADebugSettings(TDevice device, NMEADebugSettingsPanel panel) : base(device)
        {
            /** First constructor parameter is a reference on target device */
            _device = device;
            /** Reference on the graphical part of the panel is used to process GUI updates */
            _Panel = panel;
            // A single configuration object is reused across reads. ExtractConfiguration resets
            // its debug settings before each decode.
            _GNSSCfg = new GNSSConfiguration();
        }

        protected override void RegisterOnEvents()
        {
            base.RegisterOnEvents();
            OnReady  += new AlraLio.GNSSConfig.GNSS_SettingsTask.OnReady_del(NMEADebugSettings_OnReady);
            OnError  += new AlraLio.GNSSConfig.GNSS_SettingsTask.OnError_del(NMEADebugSettings_OnError);
            OnFinish += new AlraLio.GNSSConfig.GNSS_SettingsTask.OnFinish_del(NMEADebugSettings_OnFinish);
        }

        protected override void DeregisterFromEvents()
        {
            base.DeregisterFromEvents();
            // A new delegate instance can remove the earlier one because delegates compare equal
            // by target and method.
            OnReady  -= new AlraLio.GNSSConfig.GNSS_SettingsTask.OnReady_del(NMEADebugSettings_OnReady);
            OnError  -= new AlraLio.GNSSConfig.GNSS_SettingsTask.OnError_del(NMEADebugSettings_OnError);
            OnFinish -= new AlraLio.GNSSConfig.GNSS_SettingsTask.OnFinish_del(NMEADebugSettings_OnFinish);
        }

        void NMEADebugSettings_OnError(object sender, EventArgs e)
        {
            Console.WriteLine("NMEADebugSettings_OnError");
        }

        /// <summary>
        /// Empty handler; it is subscribed only alongside the other two.
        /// </summary>
        void NMEADebugSettings_OnReady(object sender, EventArgs e)
        {
        }

        void NMEADebugSettings_OnFinish(object sender, EventArgs e)
        {
            // LoadGNSSconfig touches controls, so it must run on the panel's UI thread. Invoke
            // marshals it there and waits for it to finish.
            Action myAction = () =>
            {
                _Panel.LoadGNSSconfig(_GNSSCfg);
            };

            if (_Panel.InvokeRequired)
            {
                _Panel.Invoke(myAction);
                return;
            }
            else
            {
                myAction();
            }
        }

        /// <summary>
        /// Because this is async void, a caller cannot await it. The outcome arrives only through
        /// OnFinish or OnError. ReadConfig runs on the thread pool, so its blocking wait does not
        /// freeze the UI.
        /// </summary>
        public async void ReadCurrentCfgAsync()
        {
            IsRunning = true;

            this.RegisterOnEvents();

            SendCmdTask = new Task<bool>(ReadConfig);
            SendCmdTask.Start();

            bool result = await SendCmdTask;

            // The configuration is decoded before OnFinish fires, so the finish handler hands the
            // panel freshly decoded values.
            if(result == true)
            {
                this.ExtractConfiguration();
                FireOnFinishEv(this);
            }
            else
            {
                FireOnErrorEv(this);
            }
            // Handlers are removed only after the events have fired, so the handlers registered
            // here still run for this read.
            this.DeregisterFromEvents();

            IsRunning = false;
        }

        /// <summary>
        /// Blocks the calling thread for up to 2000 ms. It returns true only if all three replies
        /// arrived in time, and false on timeout with the fields partly filled.
        /// </summary>
        private bool ReadConfig()
        {
            // Initialize all variables
            _ReceivedAllValues = false;

            // The counter and values are cleared before any command is sent, so replies to this
            // batch are counted from zero.
            NbValueRead = 0;

            CBDID_GPS_DEBUG_MODE_VALUE = 0;
            CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE = 0;
            CBDID_TCXO_FREQ_VALUE = 0;


            // Every id in this list must produce one reply that EventReceivedFWCfgParam counts
            // toward MAX_VAL_TO_READ.
            List<UInt16> liCmdSend = new List<UInt16>();

            liCmdSend.Add(CBDID_GPS_DEBUG_MODE);
            liCmdSend.Add(CBDID_NMEA_DBG_OUTPUT_REDIR);
            liCmdSend.Add(CBDID_TCXO_FREQ);

            foreach (UInt16 CDBID_Cmd in liCmdSend)
            {
                _ReadCommand(_device, CDBID_Cmd);
            }

            // Wait for all reply
            _obj_WaitEvent.WaitOne(2000);
            
            return _ReceivedAllValues;
        }

        private void ExtractConfiguration()
        {
            // Resetting first means flags from an earlier read do not survive into this one.
            _GNSSCfg.ResetNMEADbgSettings();
            
            // DBG_MSG_ONOFF
            if ((CBDID_GPS_DEBUG_MODE_VALUE & DBG_MSG_ONOFF_BIT_MASK) == DBG_MSG_ONOFF_BIT_MASK)
            {
                _GNSSCfg.Debug_mode = GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_OFF;
            }
            else
            {
                _GNSSCfg.Debug_mode = GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_ON;
            }

            // NMEA_DBG_OUTPUT_REDIR
            byte MaskRes;

            // NMEA configuration
            MaskRes = (byte)(CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE & NMEA_OUTPUT_REDIR_MASK);
            // Exactly one NMEA bit must be set. For example, 0x21 & 0xF0 = 0x20 selects USB. A
            // value such as 0x30 or 0x00 falls to the default, which only logs, and the reset
            // settings remain.
            switch (MaskRes)
            {
                case NMEA_UART_OUTPUT_BIT_MASK:
                    _GNSSCfg.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART;
                    break;
                case NMEA_USB_OUTPUT_BIT_MASK:
                    // The UART flag is cleared before the USB flag is set, so UART is not reported
                    // alongside USB.
                    _GNSSCfg.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART;
                    _GNSSCfg.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_USB;
                    break;
                case NMEA_SD_OUTPUT_BIT_MASK:
                    _GNSSCfg.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART;
                    _GNSSCfg.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_SDCARD;
                    break;
                default:
                    Console.WriteLine("ExtractConfiguration error 1");
                    break;
            }
            
            // Debug configuration
            MaskRes = (byte)(CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE & DBG_OUTPUT_REDIR_MASK);
            // Decodes the low nibble the same way. For example, 0x21 & 0x0F = 0x01 selects debug
            // to UART.
            switch(MaskRes)  
            {
                case DBG_UART_OUTPUT_BIT_MASK:
                     _GNSSCfg.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART;
                    break;
                case DBG_USB_OUTPUT_BIT_MASK:
                    _GNSSCfg.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART;
                        _GNSSCfg.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_USB;
                    break;
                case DBG_SD_OUTPUT_BIT_MASK:
                    _GNSSCfg.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART;
                    _GNSSCfg.SetOutputRedirectionFlag   = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_SDCARD;
                    break;
                default:
                    Console.WriteLine("ExtractConfiguration error 2");
                    break;
            }
            
            // TCXO_FREQ
            switch(CBDID_TCXO_FREQ_VALUE)
            {
                // Code 0x00 means 26 MHz, 0x0A means 48 MHz and 0x0B means 55 MHz. Any other code
                // is only logged, and the frequency is left at its reset state.
                case TCXO_FREQ_26MHZ:
                    _GNSSCfg.SetTCXOFreq = GNSSConfiguration.TCXO_FREQUENCY.E_TCXO_FREQ_26MHz;
                    break;
                case TCXO_FREQ_48MHZ:
                    _GNSSCfg.SetTCXOFreq = GNSSConfiguration.TCXO_FREQUENCY.E_TCXO_FREQ_48MHz;
                    break;
                case TCXO_FREQ_55MHZ:
                    _GNSSCfg.SetTCXOFreq = GNSSConfiguration.TCXO_FREQUENCY.E_TCXO_FREQ_55MHz;
                    break;
                default:
                    Console.WriteLine("ExtractConfiguration error 3");
                    break;
            }
        }

        /// <summary>
        /// Reads the current values first with the same ReadConfig, so the write starts from the
        /// device's actual bytes. If that read fails, nothing is written and OnError fires.
        /// </summary>
        public async void WriteCfgAsync(GNSSConfiguration cfg)
        {
            IsRunning = true;

            this.RegisterOnEvents();

            SendCmdTask = new Task<bool>(ReadConfig);
            SendCmdTask.Start();

            bool result = await SendCmdTask;

            if (result == true)
            {
                this.WriteNewConfiguration(cfg);
            }
            else
            {
                FireOnErrorEv(this);
            }
            this.DeregisterFromEvents();

            IsRunning = false;
        }

        /// <summary>
        /// Writes parameter 103, then parameter 124, then sends the save command, and finally sends
        /// an optional reset. Each destination bit is set or cleared on its own, so several outputs
        /// can be enabled together.
        /// </summary>
        private void WriteNewConfiguration(GNSSConfiguration cfg)
        {
            // DEBUG_MODE
            if (cfg.Debug_mode == GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_OFF)
            {
                CBDID_GPS_DEBUG_MODE_VALUE |= DBG_MSG_ONOFF_BIT_MASK;
            }
            else
            {
                // ~0x01 is the int -2. The unchecked cast turns it into the byte 0xFE, so the AND
                // clears only bit 0. For example, 0x05 becomes 0x04.
                CBDID_GPS_DEBUG_MODE_VALUE &= unchecked((byte)(~DBG_MSG_ONOFF_BIT_MASK));
            }
            _WriteCommand(_device, CBDID_GPS_DEBUG_MODE, CBDID_GPS_DEBUG_MODE_VALUE);
            
            // Debug selection
            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= DBG_UART_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~DBG_UART_OUTPUT_BIT_MASK));
            }
            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_USB))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= DBG_USB_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~DBG_USB_OUTPUT_BIT_MASK));
            }
            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_SDCARD))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= DBG_SD_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~DBG_SD_OUTPUT_BIT_MASK));
            }

            // NMEA selection
            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= NMEA_UART_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~NMEA_UART_OUTPUT_BIT_MASK));
            }
            
            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_USB))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= NMEA_USB_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~NMEA_USB_OUTPUT_BIT_MASK));
            }

            if (cfg.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_SDCARD))
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE |= NMEA_SD_OUTPUT_BIT_MASK;
            }
            else
            {
                CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE &= unchecked((byte)(~NMEA_SD_OUTPUT_BIT_MASK));
            }

            // Parameter 124 is written once, after all six destination bits have been adjusted.
            _WriteCommand(_device, CBDID_NMEA_DBG_OUTPUT_REDIR, CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE);

            // The save command is sent after both writes. A reset follows only when the panel's
            // ResetSystem option is set.
            _SaveCommand(_device);
            
            if (_Panel.ResetSystem)
            {
                _ResetCommand(_device);
            }
        }

        /// <summary>
        /// Returns false and keeps the current device while an operation is running.
        /// </summary>
        public override bool SetDevice(TDevice device)
        {
            bool ret = false;
            if(IsRunning == false)
            {
                _device = device;
                ret = base.SetDevice(device);
            }
            return ret;
        }

        /// <summary>
        /// Runs once per parameter reply, likely on a thread other than ReadConfig's. Replies from
        /// other devices are ignored by name.
        /// </summary>
        public override void EventReceivedFWCfgParam(object sender, DeviceEventArgs e)
        {
            // Ignore events sent by the other device
            if(e.dev_name == _device.DeviceName)
            {
                // The first character of CDBId is dropped, and the rest is parsed as a decimal id.
                // A non-numeric remainder makes UInt16.Parse throw.
                UInt16 cdbid = UInt16.Parse(e.CDBId.Substring(1));

                #region CBDID_GPS_DEBUG_MODE
                if(cdbid == CBDID_GPS_DEBUG_MODE)
                {
                    // In text mode the first two characters of data are skipped before the rest is
                    // parsed as hex. In other modes the whole string is parsed as hex.
                    if(_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                    {
                        CBDID_GPS_DEBUG_MODE_VALUE = Convert.ToByte(e.data.Substring(2), 16);
                    }
                    else
                    {
                        CBDID_GPS_DEBUG_MODE_VALUE = Convert.ToByte(e.data, 16);
                    }
                    // The counter goes up once per matching reply, so a repeated reply for the
                    // same id also counts toward the total.
                    NbValueRead++;
                }
                #endregion

                #region CBDID_NMEA_DBG_OUTPUT_REDIR
                if(cdbid == CBDID_NMEA_DBG_OUTPUT_REDIR)
                {
                    if(_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                    {
                        CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE = Convert.ToByte(e.data.Substring(2), 16);
                    }
                    else
                    {
                        CBDID_NMEA_DBG_OUTPUT_REDIR_VALUE = Convert.ToByte(e.data, 16);
                    }
                    NbValueRead++;
                }
                #endregion
                
                #region CBDID_TCXO_FREQ
                if(cdbid == CBDID_TCXO_FREQ)
                {
                    if(_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                    {
                        CBDID_TCXO_FREQ_VALUE = Convert.ToUInt32(e.data.Substring(2), 16);
                    }
                    else
                    {
                        CBDID_TCXO_FREQ_VALUE = Convert.ToUInt32(e.data, 16);
                    }
                    NbValueRead++;
                }
                #endregion

                // The check uses equality, so the wait event is set once, when exactly the third
                // counted reply arrives. A fourth reply does not set it again.
                if(NbValueRead == MAX_VAL_TO_READ)
                {
                    _ReceivedAllValues = true;

                    _obj_WaitEvent.Set();
                }
            }
        }
        #endregion
    }
}
