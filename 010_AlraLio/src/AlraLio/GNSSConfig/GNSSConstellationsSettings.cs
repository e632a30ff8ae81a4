/*
 * Reads and writes the receiver's constellation enable flags, which are held as bits in two
 * configuration blocks with IDs 200 and 227. A read sends two read commands from a background
 * task, then waits up to 2000 ms while EventReceivedFWCfgParam fills both raw values and signals
 * the shared wait event. ExtractGNSSConstellations turns those bits into a GNSSConfiguration, and
 * the OnFinish handler loads it into the panel on the panel's thread. A write first reads both
 * blocks so that unrelated bits survive, changes only the constellation bits, writes both blocks
 * and then sends the save and reset commands. IsRunning blocks device changes while a job is
 * running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlraLio.Data;
using AlraLio.GNSSConfig;
using log4net;

namespace AlraLio.GNSSConfig
{
    public class GNSSConstellationsSettings : GNSS_SettingsTask
    {
        //Constants definition

        //Application ON/OFF sugnals

        private const UInt16 CBDID_APP_ON_OFF_1 = 200; //0x00C8; 
        private const UInt16 CBDID_APP_ON_OFF_2 = 227; //0x00E3;

        //Bit masks applied to read data

        private const uint SBAS_BIT_MASK = 0x00000004;
        /// <summary>
        /// Some masks cover two bits. GPS 0x00410000 is bits 16 and 22, and both bits must be set
        /// for a read to report GPS as enabled.
        /// </summary>
        private const uint GPS_BIT_MASK = 0x00410000;
        private const uint GLONASS_BIT_MASK = 0x00220000;
        private const uint QZSS_BIT_MASK = 0x00840000;
        private const uint GALILEO_BIT_MASK = 0x000000C0;
        private const uint BEIDOU_BIT_MASK = 0x00000300;

        private static readonly ILog log = LogManager.GetLogger("GNSSConstellationsSettings");

        //Variable definition

        private TDevice _device;

        /// <summary>
        /// Raw block contents. Zero means "not received yet", so both are cleared at the start of
        /// every read.
        /// </summary>
        private UInt32 CBDID_APP_ON_OFF_1_VALUE, CBDID_APP_ON_OFF_2_VALUE;

        /// <summary>
        /// Set only by the event handler, and only once both raw values are nonzero. Its value at
        /// the end of the wait is the result of the read.
        /// </summary>
        private Boolean _ReceivedAppONOFFValues = false;

        /// <summary>
        /// While this is true, SetDevice refuses to switch devices.
        /// </summary>
        private Boolean IsRunning = false;

        GNSSConfiguration _GNSSCfg;

        AlraLio.Controls.GNSSConstellationsPanel _Panel;

        public GNSSConstellationsSettings(TDevice device, AlraLio.Controls.GNSSConstellationsPanel panel) :
            base(device)
        {
            _device = device;
            _Panel = panel;
            _GNSSCfg = new GNSSConfiguration();
            // Beidou is not offered for STA8088 devices. SetDevice reapplies the same rule
            // whenever the device changes.
            if (_device.DeviceInfo.IsSTA8088)
            {
                _Panel.AllowBeidou = false;
            }
        }

        //Following methods override the ones defined in GNSS_SettingsTask. 
        //It allows executting operations in blocks and fire events when job finish
        protected override void RegisterOnEvents()
        {
            base.RegisterOnEvents();
            OnReady += new OnReady_del(GNSSConstellationsSettings_OnReady);
            OnError += new OnError_del(GNSSConstellationsSettings_OnError);
            OnFinish += new OnFinish_del(GNSSConstellationsSettings_OnFinish);
        }

        private void GNSSConstellationsSettings_OnReady(object sender, EventArgs e)
        {
        }

        private void GNSSConstellationsSettings_OnError(object sender, EventArgs e)
        {
            Console.WriteLine("GNSSConstellationsSettings_OnError");
        }

        private void GNSSConstellationsSettings_OnFinish(object sender, EventArgs e)
        {
            Action act = new Action(()
                   => _Panel.LoadGNSSconfig(_GNSSCfg));

            // The panel is a UI control, so the update is marshalled onto its thread when this
            // handler runs on a worker thread.
            if (_Panel.InvokeRequired)
            {
                _Panel.Invoke(act);
            }
            else
                act();
        }

        protected override void DeregisterFromEvents()
        {
            base.DeregisterFromEvents();
            OnReady -= new OnReady_del(GNSSConstellationsSettings_OnReady);
            OnError -= new OnError_del(GNSSConstellationsSettings_OnError);
            OnFinish -= new OnFinish_del(GNSSConstellationsSettings_OnFinish);
        }
        // Called from main form. It starts an async task to run the job.
        // Fires OnFinished or OnErrorEvents when job ends.

        public async void ReadAsyncCurrentGNSSConstellations(Boolean SendEvent)
        {
            Boolean b;

            // Handlers are attached before the task starts and detached after it ends, so they are
            // live only for this job.
            IsRunning = true;
            RegisterOnEvents();
            // The read runs on a thread-pool task because it blocks for up to 2000 ms. The method
            // is async void, so callers learn the outcome only through events, and only when
            // SendEvent is true.
            SendCmdTask = new Task<bool>(ReadCurrentGNSSConstSettings);
            SendCmdTask.Start();

            b = await SendCmdTask;

            if (b)
            {
                // Runs only after a successful read. If the read fails, _GNSSCfg keeps the flags
                // from the previous read.
                ExtractGNSSConstellations();
                if (SendEvent)
                    FireOnFinishEv(this);
            }
            else if (SendEvent)
                FireOnErrorEv(this);

            DeregisterFromEvents();
            IsRunning = false;

        }

        public async void WriteAsyncNewGNSSConstellations(GNSSConfiguration cfg, Boolean SendEvent)
        {
            Boolean b;

            IsRunning = true;
            RegisterOnEvents();
            // A write also starts with a read, so WriteNewGNSSConstSettings edits the device's
            // current values instead of zeros. This keeps non-constellation bits unchanged.
            SendCmdTask = new Task<bool>(ReadCurrentGNSSConstSettings);
            SendCmdTask.Start();

            b = await SendCmdTask;

            if (b)
            {
                WriteNewGNSSConstSettings(cfg);
                if (SendEvent)
                    FireOnFinishEv(this);
            }
            else if (SendEvent)
                FireOnErrorEv(this);

            DeregisterFromEvents();
            IsRunning = false;
        }

        private bool ReadCurrentGNSSConstSettings()
        {
            // Clearing these before sending the commands matters because the event handler treats
            // nonzero values as received.
            _ReceivedAppONOFFValues = false;
            CBDID_APP_ON_OFF_1_VALUE = 0;
            CBDID_APP_ON_OFF_2_VALUE = 0;

            _ReadCommand(_device, CBDID_APP_ON_OFF_1);
            _ReadCommand(_device, CBDID_APP_ON_OFF_2);

            // Returns false on timeout. The wait also ends early when an event arrives for another
            // device, and the result is then whatever the flag holds at that moment.
            _obj_WaitEvent.WaitOne(2000);

            return _ReceivedAppONOFFValues;

        }

        private void WriteNewGNSSConstSettings(GNSSConfiguration cfg)
        {
            // Each else branch ANDs with the complement of its mask, so it clears only that
            // constellation's bits. For example, with GPS off, 0x00410004 becomes 0x00410004 &
            // 0xFFBEFFFF = 0x00000004.
            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_SBAS_ENABLE))
                CBDID_APP_ON_OFF_1_VALUE |= SBAS_BIT_MASK;
            else
                CBDID_APP_ON_OFF_1_VALUE &= 0xFFFFFFFB;

            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_GPS_ENABLE))
                CBDID_APP_ON_OFF_1_VALUE |= GPS_BIT_MASK;
            else
                CBDID_APP_ON_OFF_1_VALUE &= 0xFFBEFFFF;

            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_GLONASS_ENABLE))
                CBDID_APP_ON_OFF_1_VALUE |= GLONASS_BIT_MASK;
            else
                CBDID_APP_ON_OFF_1_VALUE &= 0xFFDDFFFF;

            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_QZSS_ENABLE))
                CBDID_APP_ON_OFF_1_VALUE |= QZSS_BIT_MASK;
            else
                CBDID_APP_ON_OFF_1_VALUE &= 0xFF7BFFFF;

            // Block 1 is written in full before block 2 is edited and written.
            _WriteCommand(_device, CBDID_APP_ON_OFF_1, CBDID_APP_ON_OFF_1_VALUE);

            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_GALILEO_ENABLE))
                CBDID_APP_ON_OFF_2_VALUE |= GALILEO_BIT_MASK;
            else
                CBDID_APP_ON_OFF_2_VALUE &= 0xFFFFFF3F;

            if (cfg.IsConstSet(GNSSConfiguration.CONSTELLATION.E_BEIDOU_ENABLE))
                CBDID_APP_ON_OFF_2_VALUE |= BEIDOU_BIT_MASK;
            else
                CBDID_APP_ON_OFF_2_VALUE &= 0xFFFFFCFF;

            _WriteCommand(_device, CBDID_APP_ON_OFF_2, CBDID_APP_ON_OFF_2_VALUE);

            // Save and reset are sent only after both blocks have been written.
            _SaveCommand(_device);
            _ResetCommand(_device);
        }

        private void ExtractGNSSConstellations()
        {
            // Flags are cleared first so that constellations now disabled on the device do not
            // stay set from an earlier read.
            _GNSSCfg.ResetConstFlags();

            // A flag is set only when every bit of its mask is present. A value of 0x00010000 has
            // only one of the two GPS bits, so GPS stays off.
            if ((CBDID_APP_ON_OFF_1_VALUE & SBAS_BIT_MASK) == SBAS_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_SBAS_ENABLE;

            if ((CBDID_APP_ON_OFF_1_VALUE & GPS_BIT_MASK) == GPS_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_GPS_ENABLE;

            if ((CBDID_APP_ON_OFF_1_VALUE & GLONASS_BIT_MASK) == GLONASS_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_GLONASS_ENABLE;

            if ((CBDID_APP_ON_OFF_1_VALUE & QZSS_BIT_MASK) == QZSS_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_QZSS_ENABLE;

            if ((CBDID_APP_ON_OFF_2_VALUE & GALILEO_BIT_MASK) == GALILEO_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_GALILEO_ENABLE;

            if ((CBDID_APP_ON_OFF_2_VALUE & BEIDOU_BIT_MASK) == BEIDOU_BIT_MASK)
                _GNSSCfg.SetConstFlag = GNSSConfiguration.CONSTELLATION.E_BEIDOU_ENABLE;

        }
        public override Boolean SetDevice(TDevice device)
        {
            Boolean ret = false;
            // While a job runs, the device is not changed and false is returned.
            if (!IsRunning)
            {
                _device = device;

                if (_device.DeviceInfo.IsSTA8088)
                    _Panel.AllowBeidou = false;
                else
                    _Panel.AllowBeidou = true;

                ret = base.SetDevice(device);
            }
            return ret;
        }

        public override void EventReceivedFWCfgParam(object sender, DeviceEventArgs e)
        {
            if (e.dev_name == _device.DeviceName)
            {

                UInt16 CDBId;

                // The first character of the ID string is dropped and the rest is parsed as a
                // decimal number. UInt16.Parse throws if the rest is not numeric.
                CDBId = UInt16.Parse(e.CDBId.Substring(1));

                if (CDBId == CBDID_APP_ON_OFF_1)
                {
                    // In text mode, two leading characters are stripped before the hex parse. In
                    // other modes, the whole string is parsed as hex.
                    if (_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                        CBDID_APP_ON_OFF_1_VALUE = Convert.ToUInt32(e.data.Substring(2), 16);
                    else
                        CBDID_APP_ON_OFF_1_VALUE = Convert.ToUInt32(e.data, 16);
                }


                if (CDBId == CBDID_APP_ON_OFF_2)
                {
                    if (_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                        CBDID_APP_ON_OFF_2_VALUE = Convert.ToUInt32(e.data.Substring(2), 16);
                    else
                        CBDID_APP_ON_OFF_2_VALUE = Convert.ToUInt32(e.data, 16);
                }


                // The wait is released only when both blocks hold nonzero values. A block whose
                // content really is zero is never counted as received, so the read would time out.
                if ((CBDID_APP_ON_OFF_1_VALUE != 0) && (CBDID_APP_ON_OFF_2_VALUE != 0))
                {
                    _ReceivedAppONOFFValues = true;
                    _obj_WaitEvent.Set();
                }
            }
            else
                _obj_WaitEvent.Set();
        }
    }
}
