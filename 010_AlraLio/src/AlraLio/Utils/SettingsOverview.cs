/*
 * Reads a GNSS device's firmware configuration and reports on it. Start asks the device for
 * configuration blocks at levels 1 to 3, one level at a time. Each reply is decoded into a
 * data-model image and stored under its level in DSettingImage. A 6-second timer skips any level
 * that does not answer. When the last level is done, Success or Failure raises the finish event
 * and sets completed, which ends the Task_main wait loop. A second path reads parameters one by
 * one into a manual image at key 2, sending read requests in batches of ten.
 * PrintOutConfigurations then writes text, HTML and XML reports that compare the stored images.
 */
namespace AlraLio.Utils
{
    using FW_Config_Manager;
    using FWDataModel;
    using GNSSStationCore;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using Tools;
    using Tools.ExportInFile;
    using Tools.Mathematics;

    /// <summary>
    /// Background worker that reads the firmware settings of one device. It keeps one decoded image
    /// per setting level, and its events report progress and the final OK or KO result.
    /// </summary>
    public class SettingsOverview : Tools.Scheduler.AbstractBackGroundWorker
    {
        #region attribut

        /// <summary>
        /// Holds the cancellation token source
        /// </summary>
        private CancellationTokenSource _cts = null;

        /// <summary>
        /// Response timeout for each block request, created in Start. Because no synchronizing
        /// object is set, Elapsed is raised on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer timout;

            private string _device = null;

        /// <summary>
        /// Current request level, from SettingLevelMin to SettingLevelMax. It serves as the
        /// argument of SendRequestConfigurationBlocks, the key in both dictionaries and the index
        /// into LLabelSection.
        /// </summary>
        private int SettingLevel = 1;

        private const int SettingLevelMin = 1;
        private const int SettingLevelMax = 3;

        /// <summary>
        /// Data model text loaded into every new DataModelInterfaceImpl. When it is null or empty,
        /// ShortRequest is set instead.
        /// </summary>
        private string _DataModel = null;

        /// <summary>
        /// Progress ratio passed to FireProgressEv. It is rebuilt in StartDefaultReading to count
        /// the parameter ids still pending.
        /// </summary>
        private Ratio _progress;

        /// <summary>
        /// Managers keyed by setting level, 1 to 3. Key 2 is also where StartDefaultReading puts
        /// the manual manager, so a level-2 block and the manual read cannot both be added.
        /// </summary>
        private Dictionary<int, FWCfgManager> DSettingManager = new Dictionary<int, FWCfgManager>();
        /// <summary>
        /// Decoded images keyed by setting level. The reports make one column per key, and the
        /// timeout path uses the count to choose between Success and Failure.
        /// </summary>
        private Dictionary<int, DataModelInterfaceImpl> DSettingImage = new Dictionary<int, DataModelInterfaceImpl>();

        /// <summary>
        /// Raw text of the last configuration block received.
        /// </summary>
        public string ConfigurationBlocks { get; private set; }

        /// <summary>
        /// Set by Success and Failure. Task_main polls it to stop.
        /// </summary>
        private bool completed = false;

        /// <summary>
        /// Ids still expected in the current parameter read. An id is removed when its reply
        /// arrives.
        /// </summary>
        private List<ushort> LCDBID = new List<ushort>();

        /// <summary>
        /// Queue of ids not yet requested. Up to ten at a time are moved into LCDBID once the
        /// current batch is answered.
        /// </summary>
        private List<ushort> LCDBIDDR = new List<ushort>();

        /// <summary>
        /// When true, only the first block reply is stored in ConfigurationBlocks and the worker
        /// finishes at once, with no decoding.
        /// </summary>
        private bool ShortRequest = false;

        /// <summary>
        /// Guards LCDBID, LCDBIDDR, Hiddenkeys and localcountdown, which are shared between
        /// StartDefaultReading and the parameter-reply handler.
        /// </summary>
        private object LockSequence = new object();

        /// <summary>
        /// Number of replies still awaited in the current batch. When it reaches 0, the next batch
        /// is sent or the read ends.
        /// </summary>
        private int localcountdown = 0;

        /// <summary>
        /// Count of parameter values applied, used only in log lines.
        /// </summary>
        private int cpt = 0;
        /// <summary>
        /// logger
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.FWCONFIG, Vortex.Collect);

        /// <summary>
        /// Labels indexed by setting level. Index 0 is never reached through SettingLevel, which
        /// starts at 1.
        /// </summary>
        private List<string> LLabelSection = new List<string> { "no conf", "Current", "Default", "NVM" };

        /// <summary>
        /// Ids that were answered without being in LCDBID. They are recorded once, so a repeated
        /// reply does not decrement the countdown twice.
        /// </summary>
        private List<ushort> Hiddenkeys = new List<ushort>();

        /// <summary>
        /// Manual manager
        /// </summary>
        private FWCfgManager ManualFWCfgManager;
        #endregion attribut

        #region constructor
        /// <summary>
        /// A null or empty DataModel switches to the short request. A caller-supplied cts is not
        /// stored here; Start replaces _cts in every case.
        /// </summary>
        public SettingsOverview(string device, string DataModel, CancellationTokenSource cts)
            : base(device)
        {
            _device = device;
            if (DataModel != null && DataModel.Count() != 0)
            {
                _DataModel = DataModel;
            }
            else
            {
                ShortRequest = true;
            }
            if (cts == null)
            {
                _cts = new CancellationTokenSource();
            }

            // Ratio from 1 to SettingLevelMax, matching the three block levels.
            _progress = new Ratio(1, SettingLevelMax, false);
        }
        #endregion constructor

        #region method

        /// <summary>
        /// start function
        /// </summary>
        /// <param name="cts">the cancellation token</param>
        public override void Start(CancellationTokenSource cts = null)
        {
            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }

            // Task_main and the reply handlers read _cts, so it must be set before base.Start runs
            // the task.
            _cts = cts;

            base.Start(cts);

            // Resets the level so that every run starts with block 1, the "Current" label.
            SettingLevel = 1;

            // attach to rcv nmea event
            ((IGNSSStation)GSM.IRover(_device)).RegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));

            timout = new System.Timers.Timer();
            timout.Interval = 6000;
            timout.Elapsed += Timout_Tick;

            // Sends the first request and arms the timer. Both the handler and the timer must
            // already be attached, or an early reply or timeout would be lost.
            RequestConfigurationBlock();
        }

        /// <summary>
        /// Reads parameters into a fresh image under key 2 rather than decoding a block.
        /// Dictionary.Add throws if key 2 is already present.
        /// </summary>
        private void StartDefaultReading()
        {
            DataModelInterfaceImpl DMI = new DataModelInterfaceImpl();
            DMI.LoadDataModel(_DataModel);
            ManualFWCfgManager = new FWCfgManager();
            ManualFWCfgManager.SetDataModelInstance(DMI);

            DSettingManager.Add(2, ManualFWCfgManager);
            DSettingImage.Add(2, DMI);

            ((IGNSSStation)GSM.IRover(_device)).RegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceParRsp));
            // The total is the number of ids requested plus the number queued. The handler then
            // sets Current to the ids still pending.
            _progress = new Ratio(0, LCDBID.Count() + LCDBIDDR.Count(), true);
            lock (LockSequence)
            {
                // Cleared under the lock so that replies to this read are matched against a fresh
                // set.
                Hiddenkeys = new List<ushort>();
                localcountdown = LCDBID.Count();
                log.SetInfo("localcountdown {0}", localcountdown.ToString());
                // Requests every NVM section except the queued DR ids. The countdown above expects
                // one reply for each id in LCDBID.
                GSM.GetProduct(_device).GetNMEAReadAllSectionExcludedDR(ST_Product.STORAGE_TYPE.NVM);
            }
        }
        /// <summary>
        /// Called when data are received on NMEA500 port.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="evt">the data event</param>
        private void EventReceivedDeviceParRsp(object sender, GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
            {
                // A reply carries an id with a one-character prefix, which Substring(1) drops
                // before parsing. For example, a prefix followed by "120" parses to 120.
                DeviceEventArgs dev = (DeviceEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.CDBID);
                if (dev != null)
                {
                    if (dev.ack)
                    {
                        // The whole update runs under the lock so that the countdown and both
                        // lists change together.
                        lock (LockSequence)
                        {
                            try
                            {
                                log.SetInfo("Rcv {0}", dev.CDBId);
                                // An expected id is simply removed from the pending list, and
                                // processing goes on to store its value.
                                if (LCDBID.Contains(ushort.Parse(dev.CDBId.Substring(1))))
                                {
                                    LCDBID.Remove(ushort.Parse(dev.CDBId.Substring(1)));
                                }
                                else
                                {
                                    // An unexpected id is counted once as a reply and then
                                    // ignored. Its value is not stored, and the return skips the
                                    // end-of-batch check.
                                    if (!Hiddenkeys.Contains(ushort.Parse(dev.CDBId.Substring(1))))
                                    {
                                        Hiddenkeys.Add(ushort.Parse(dev.CDBId.Substring(1)));
                                        localcountdown--;
                                        LCDBID.Remove(ushort.Parse(dev.CDBId.Substring(1)));
                                    }

                                    return;
                                }
                            }
                            catch (Exception e)
                            {
                                log.SetError(e);
                                return;
                            }

                            // The log shows the running count, the id and how many ids are still
                            // pending.
                            log.SetInfo("{0} -> id =  {1},list size = {2}", cpt.ToString(), dev.CDBId.Substring(1), LCDBID.Count().ToString());
                            cpt++;
                            try
                            {
                                // The value string is written into the manual manager, which
                                // updates the key-2 image. A failure is logged, and the countdown
                                // still advances.
                                ManualFWCfgManager.SetFWParamValueAsString(ushort.Parse(dev.CDBId.Substring(1)), dev.data);
                            }
                            catch (Exception e)
                            {
                                log.SetError(e);
                            }
                            _progress.Current = LCDBID.Count();
                            FireProgressEv(0, _progress.GetRatio);
                            // The countdown drops once for each stored reply, whether or not the
                            // value could be set.
                            localcountdown--;
                            // The read ends only when the batch counter has come down to 0 and
                            // both the requested list and the DR queue are empty; otherwise the
                            // counter drives the batching below.
                            if (localcountdown == 0 && LCDBID.Count() == 0 && LCDBIDDR.Count() == 0)
                            {
                                // detach to rcv nmea event
                                ((IGNSSStation)GSM.IRover(_device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceParRsp));

                                Success();
                            }
                            else
                            {
                                // The batch is complete but ids are still queued. Up to ten are
                                // requested, and each is moved from the queue into the pending
                                // list.
                                if (localcountdown == 0)
                                {
                                    int vmaxRequest = 0;
                                    // For example, with 25 ids queued the batches are 10, 10 and
                                    // 5. With 0 queued, no request is sent and the countdown stays
                                    // at 0.
                                    int minRequest = LCDBIDDR.Count() > 10 ? 10 : LCDBIDDR.Count();
                                    for (vmaxRequest = 0; vmaxRequest < minRequest; vmaxRequest++)
                                    {
                                        GSM.GetProduct(_device).GetNMEAReadCommand(LCDBIDDR[0], ST_Product.STORAGE_TYPE.NVM);
                                        LCDBID.Add(LCDBIDDR[0]);
                                        LCDBIDDR.Remove(LCDBIDDR[0]);
                                    }
                                    // The next batch ends after this many replies.
                                    localcountdown = minRequest;
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Task function
        /// </summary>
        protected async override void Task_main()
        {
            // The empty loop polls the two flags without pausing until Success or Failure sets
            // completed, or the token is cancelled.
            do
            {

            }

            while (!_cts.IsCancellationRequested && !completed);

            // Only a cancellation reports KO here. After a normal completion, the finish event has
            // already been raised.
            if (_cts.IsCancellationRequested)
            {
                Failure();
            }
        }

        /// <summary>
        /// Ends the run with OK. It stops and disposes the timer, detaches the block handler,
        /// raises the finish event and then releases Task_main.
        /// </summary>
        public void Success()
        {
            timout.Stop();
            timout.Enabled = false;
            timout.Dispose();
            // detach to rcv nmea event
            ((IGNSSStation)GSM.IRover(_device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));
            FireFinishEv(EResult.OKOC.OK);
            // This is set after FireFinishEv, so Task_main does not return before listeners are
            // told the result.
            completed = true;
        }

        /// <summary>
        /// Same teardown as Success, but the finish result is KO.
        /// </summary>
        public void Failure()
        {
            timout.Stop();
            timout.Enabled = false;
            timout.Dispose();
            ((IGNSSStation)GSM.IRover(_device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));
            FireFinishEv(EResult.OKOC.KO);
            completed = true;
        }
        /// <summary>
        /// Called when data are received on NMEA500 port.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="evt">the data event</param>
        private void EventReceivedDeviceFWCfg(object sender, GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
            {
                // Only configuration-block replies are handled here. Parameter replies use
                // EventReceivedDeviceParRsp.
                DeviceEventArgs dev = (DeviceEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK);
                if (dev != null)
                {
                    timout.Stop();
                    timout.Enabled = false;
                    // The timer is stopped first so that a late tick cannot advance the level
                    // while this reply is being processed.
                    FireUpdateEv("Get configuration [{0}]", LLabelSection[SettingLevel]);
                    ConfigurationBlocks = dev.data;

                    // In the short request, the first block received is the result, and no data
                    // model is needed.
                    if (ShortRequest)
                    {
                        // detach to rcv nmea event
                        ((IGNSSStation)GSM.IRover(evt.DeviceName))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));

                        Success();
                        return;
                    }

                    // Each level gets its own data model instance, so the images stay independent
                    // for the comparison.
                    DataModelInterfaceImpl DMI = new DataModelInterfaceImpl();
                    DMI.LoadDataModel(_DataModel);
                    FWCfgManager fWCfgManager = new FWCfgManager();
                    fWCfgManager.SetDataModelInstance(DMI);
                    fWCfgManager.DecodeFwConfigBlock(ConfigurationBlocks);
                    // BOTH stores the image and moves to the next level. ERROR and UNKNOWN end
                    // with KO. Any other state re-arms the timer and keeps waiting on the same
                    // level.
                    switch (fWCfgManager.GetConfigBlock())
                    {
                        case FWCfgManager.ConfigBlocks.BOTH:
                            DSettingManager.Add(SettingLevel, fWCfgManager);
                            DSettingImage.Add(SettingLevel, DMI);
                            // Progress uses the level just finished. For example, level 2 gives 2
                            // of 3 before the level becomes 3.
                            _progress.Current = SettingLevel;
                            SettingLevel++;
                            FireProgressEv(0, _progress.GetRatio);
                            // After level 3 is stored the level becomes 4, which ends the
                            // sequence.
                            if (SettingLevel > SettingLevelMax)
                            {
                                // detach to rcv nmea event
                                ((IGNSSStation)GSM.IRover(_device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));

                                Success();
                            }
                            else
                            {
                                RequestConfigurationBlock();
                            }
                            break;
                        case FWCfgManager.ConfigBlocks.ERROR:
                            Failure();
                            break;
                        case FWCfgManager.ConfigBlocks.UNKNOWN:
                            Failure();
                            break;
                        // No new request is sent. Either another reply for this level arrives, or
                        // the timeout skips to the next level.
                        default:
                            timout.Start();
                            timout.Enabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Arms the timeout before sending, so a level that never answers still advances through
        /// Timout_Tick.
        /// </summary>
        private void RequestConfigurationBlock()
        {
            timout.Start();
            timout.Enabled = true;
            FireUpdateEv("Request for configuration [{0}]", LLabelSection[SettingLevel]);
            GSM.GetProduct(_device).SendRequestConfigurationBlocks(SettingLevel);
        }

        /// <summary>
        /// Gives up on the current level and requests the next one. Levels without a reply leave no
        /// entry in DSettingImage.
        /// </summary>
        private void Timout_Tick(object sender, EventArgs e)
        {
            FireUpdateEv("Cannot get configuration [{0}]: time out", LLabelSection[SettingLevel]);
            timout.Stop();
            timout.Enabled = false;
            // Progress counts the timed-out level as done, the same as a stored one.
            _progress.Current = SettingLevel;
            SettingLevel++;

            FireProgressEv(0, _progress.GetRatio);
            // After the last level, the result depends on whether any image was stored. For
            // example, if only level 1 answered, the result is OK with one image.
            if (SettingLevel > SettingLevelMax)
            {
                ((IGNSSStation)GSM.IRover(_device))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(EventReceivedDeviceFWCfg));
                timout.Dispose();
                if (DSettingImage.Count() == 0)
                {
                    Failure();
                }
                else
                {
                    Success();
                }
                return;
            }
            else
            {
                FireUpdateEv("Request for configuration [{0}]", LLabelSection[SettingLevel]);
            }

            // The timer is re-armed for the new level before the request is sent.
            timout.Start();
            timout.Enabled = true;
            GSM.GetProduct(_device).SendRequestConfigurationBlocks(SettingLevel);
        }

        /// <summary>
        /// Writes one text report per stored image, then the comparison reports, and opens the
        /// report folder. It returns true even when a generator has logged an error.
        /// </summary>
        public bool PrintOutConfigurations()
        {
            List<string> LFileName = new List<string>();
            foreach (var item in DSettingImage)
            {
                // The name is the level label and the binary image id, or an empty suffix when no
                // id is available. For example, key 1 gives "Current_<id>.txt".
                string filename = Path.Combine(AppSettings.Settings.User.FWSReportConfigPath, string.Format("{0}_{1}", LLabelSection[item.Key], GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : ""));

                string PatchFilename = Path.Combine(AppSettings.Settings.User.FWSReportConfigPath, string.Format("{0}_{1}_Patch", LLabelSection[item.Key], GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : ""));

                FireUpdateEv("Generate report for [{0}]", LLabelSection[item.Key]);
                // The text report and its id list are both taken from the given image.
                GeneratePatchFileReport(item.Value, filename + ".txt", PatchFilename + ".txt");
                LFileName.Add(filename + ".txt");
                LFileName.Add(filename + ".html");
            }
            // The global and modified reports share the same binary image suffix.
            string GlobalReportFilename = Path.Combine(AppSettings.Settings.User.FWSReportConfigPath, string.Format("GlobalReport_{0}.html", GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : ""));

            string ModifiedReportFilename = Path.Combine(AppSettings.Settings.User.FWSReportConfigPath, string.Format("ModifiedReport_{0}.html", GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : ""));
            GenerateComparingReport(GlobalReportFilename, ModifiedReportFilename);
            LFileName.Add(GlobalReportFilename);
            LFileName.Add(ModifiedReportFilename);

            // Passing a folder path opens it in the system shell.
            System.Diagnostics.Process.Start(AppSettings.Settings.User.FWSReportConfigPath);
            return true;
        }

        /// <summary>
        /// Writes one "id -&gt; value" line for each CDB id in the image. Exceptions are logged and
        /// turn into false.
        /// </summary>
        private bool GeneratePatchFileReport(DataModelInterfaceImpl DMI, string filename, string PatchFilename)
        {
            try
            {
                List<ushort> LCdbIds = DMI.GetAllCDBIDs();
                TextWriter tWriter = ToolExportInFile.GiveFileHandleTextWriter(filename);
                foreach (var cbid in LCdbIds)
                {
                    string ValAstring = "";



                    DMI.GetCompleteCBIDValue(cbid, ref ValAstring);
                    // Should change from , to . (use in some country for comma)
                    if (cbid > 500 || cbid < 400)
                    {
                        // Ids 400 to 500 inclusive keep their commas. For example, id 450 with
                        // "1,5" is written unchanged, while id 120 with "1,5" becomes "1.5".
                        ValAstring = ValAstring.Replace(",", ".");
                    }

                    tWriter.WriteLine(string.Format("{0} -> {1}", cbid.ToString(), ValAstring));
                }
                tWriter.Close();
            }
            catch (Exception e)
            {
                log.SetError(e);
                return false;
            }
            return true;


        }

        /// <summary>
        /// Writes an HTML table with one coloured row per CDB id and one row per element under it.
        /// DSettingImage[1] throws when level 1 is absent, which ends in the catch and returns
        /// false.
        /// </summary>
        private bool GenerateUUIDReport(DataModelInterfaceImpl DMI, string filename)
        {
            try
            {
                List<ushort> LCdbIds = DMI.GetAllCDBIDs();
                TextWriter tWriter = ToolExportInFile.GiveFileHandleTextWriter(filename);
                tWriter.WriteLine("<html>");
                tWriter.WriteLine("<html><table border=\"1\"><tr><th>CDBID</th><th>UUID</th><th>Value</th></tr>");
                foreach (var cbid in LCdbIds)
                {
                    string ValAstring = "";

                    DSettingImage[1].GetCompleteCBIDValue(cbid, ref ValAstring);
                    tWriter.WriteLine(string.Format("<tr bgcolor=\"#48D1CC\"><td>{0}</td> <td></td> <td></td> </tr>", cbid.ToString()));
                    // Elements are looked up in the image passed in, not in the level-1 image.
                    List<UUID> LUUIDList = DMI.GetAllElemFromFWParam(cbid);
                    foreach (var uuid in LUUIDList)
                    {
                        Element elem = DMI.GetElementObj(uuid);
                        if (elem != null)
                        {
                            tWriter.WriteLine(string.Format("<tr><td></td><td>{0}</td><td>{1}</td></tr>", elem.ElemID.ID, elem.Properties.FormatValueToString()));
                        }
                    }
                }
                tWriter.Close();
            }
            catch (Exception e)
            {
                log.SetError(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a table across all images and collects the ids and UUIDs whose values differ
        /// between images. When there are differences, it also writes a text patch, an HTML report
        /// of those ids only and an XML patch of those UUIDs.
        /// </summary>
        private bool GenerateComparingReport(string ReportFileName, string PatchFilename)
        {
            try
            {
                List<ushort> LCdbIds;
                // The first key's image supplies the UUID list and visibility for every row.
                List<int> LKeys = DSettingImage.Keys.ToList();
                // The id rows come from the level-1 image. Without key 1, the indexer throws and
                // the method returns false.
                LCdbIds = DSettingImage[1].GetAllCDBIDs();
                List<ushort> LCDBIDIssue = new List<ushort>();
                List<UUID> LUUIDIssue = new List<UUID>();
                TextWriter tWriter = ToolExportInFile.GiveFileHandleTextWriter(ReportFileName);
                tWriter.WriteLine("<html>");
                tWriter.WriteLine("<h1>Settings report</h1></br>");
                tWriter.WriteLine("<table border=\"1\"><tr><th bgcolor=\"#0000CD\"><font color=\"white\">BINARY IMAGE</th><td>" +
                    string.Format("{0}", GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : "not available") + "</td>");
                tWriter.WriteLine("<tr><th bgcolor=\"#0000CD\"><font color=\"white\">SOFTWARE CONFIG</th><td>" +
                    string.Format("{0}", GSM.GetProduct(_device).GetInfo().IsSWCFG ? GSM.GetProduct(_device).GetInfo().SWCFG.ToString() : "not available") + "</td></table></br>");

                tWriter.WriteLine("<html><table border=\"1\"><tr><th>CDBID</th><th>UUID</th>");
                // Header cells and data cells use the same key enumeration, so the columns line
                // up.
                foreach (var item in DSettingImage.Keys)
                {
                    tWriter.Write("<th>{0}</th>", LLabelSection[item]);
                }
                tWriter.Write("</tr>");

                foreach (var cbid in LCdbIds)
                {
                    tWriter.WriteLine("<tr bgcolor=\"#0000CD\"><td><font color=\"white\">{0}</td><td></td>", cbid.ToString());

                    foreach (var item in DSettingImage.Keys)
                    {

                        string ValAstring = "";

                        DSettingImage[item].GetCompleteCBIDValue(cbid, ref ValAstring);
                        tWriter.Write(string.Format("<td><font color=\"white\">{0}</td>", ValAstring));

                    }

                    // Elements present only in other images are not listed, because the UUIDs come
                    // from the first key alone.
                    List<UUID> LUUIDList = DSettingImage[LKeys.ElementAt(0)].GetAllElemFromFWParam(cbid);

                    foreach (var uuid in LUUIDList)
                    {
                        Element elem = DSettingImage[LKeys.ElementAt(0)].GetElementObj(uuid);
                        // Null or hidden elements are labelled "Not documented", but their values
                        // are still compared.
                        if (elem == null || !elem.Visible)
                        {
                            tWriter.WriteLine(string.Format("<tr><td></td><td>Not documented</td>"));
                        }
                        else
                        {
                            tWriter.WriteLine(string.Format("<tr><td></td><td>{0}</td>", uuid.ID));
                        }

                        // Each cell is compared only with the last image that had this element.
                        // For example, with values A, B, B, only the second cell turns red.
                        string LastCellValue = "";
                        foreach (var item in DSettingImage.Keys)
                        {
                            Element elemt = DSettingImage[item].GetElementObj(uuid);
                            if (elemt != null)
                            {
                                string CellValue = elemt.Properties.FormatValueToString();
                                // Enumerations show the formatted text plus the raw value in
                                // brackets, such as "On [1]". Both parts take part in the
                                // comparison.
                                if (elemt.Properties.IsEnumeration)
                                {
                                    CellValue = string.Format("{0} [{1}]", CellValue, elemt.Properties.Value.ToString());
                                }
                                // The first image holding the element is the reference and is
                                // never marked.
                                if (LastCellValue == "")
                                {
                                    tWriter.WriteLine(string.Format("<td>{0}</td>", CellValue));
                                }
                                else
                                {
                                    if (LastCellValue != "" && LastCellValue != CellValue)
                                    {
                                        tWriter.WriteLine(string.Format("<td bgcolor=\"red\"><font color=\"white\">{0}</td>", elemt.Properties.FormatValueToString()));
                                        if (!LCDBIDIssue.Contains(cbid))
                                        {
                                            LCDBIDIssue.Add(cbid);
                                        }

                                        if (!LUUIDIssue.Contains(uuid))
                                        {
                                            LUUIDIssue.Add(uuid);
                                        }
                                    }
                                    else
                                    {
                                        tWriter.WriteLine(string.Format("<td>{0}</td>", CellValue));
                                    }
                                }
                                // Images without the element leave the previous value as the
                                // reference.
                                LastCellValue = CellValue;
                            }
                        }
                        tWriter.Write(string.Format("</tr>"));
                    }
                }
                tWriter.WriteLine("</table></html>");
                tWriter.Close();
                // The extra files are written only when at least one id differed.
                if (LCDBIDIssue.Count() != 0)
                {
                    int valueinUse = 1;
                    // The text patch takes values from level 1 when it exists, otherwise from
                    // level 3. Its lines use the same comma rule as GeneratePatchFileReport.
                    if (DSettingImage.ContainsKey(1) || DSettingImage.ContainsKey(3))
                    {
                        tWriter = ToolExportInFile.GiveFileHandleTextWriter(Path.ChangeExtension(PatchFilename, ".txt"));
                        string ValueAString = "";
                        valueinUse = DSettingImage.ContainsKey(1) ? 1 : 3;
                        foreach (var cbid in LCDBIDIssue)
                        {
                            DSettingImage[valueinUse].GetCompleteCBIDValue(cbid, ref ValueAString);
                            // Should change from , to . (use in some country for comma)
                            if (cbid > 500 || cbid < 400)
                            {
                                ValueAString = ValueAString.Replace(",", ".");
                            }


                            tWriter.WriteLine(string.Format("{0} -> {1}", cbid.ToString(), ValueAString));
                        }
                        tWriter.Close();
                    }


                    // PatchFilename receives the HTML report. The .txt and .xml patches share its
                    // base name, for example ModifiedReport_<id>.txt and .xml.
                    tWriter = ToolExportInFile.GiveFileHandleTextWriter(PatchFilename);

                    tWriter.WriteLine("<html></br>");
                    tWriter.WriteLine("<h1>Modified settings report</h1>");
                    tWriter.WriteLine("<table border=\"1\"><tr><th bgcolor=\"#0000CD\"><font color=\"white\">BINARY IMAGE</th><td>" +
                    string.Format("{0}", GSM.GetProduct(_device).GetInfo().IsBINIMG ? GSM.GetProduct(_device).GetInfo().BINIMG.ToString() : "not available") + "</td>");
                    tWriter.WriteLine("<tr><th bgcolor=\"#0000CD\"><font color=\"white\">SOFTWARE CONFIG</th><td>" +
                        string.Format("{0}", GSM.GetProduct(_device).GetInfo().IsSWCFG ? GSM.GetProduct(_device).GetInfo().SWCFG.ToString() : "not available") + "</td></table></br>");

                    tWriter.WriteLine("<html><table border=\"1\"><tr><th>CDBID</th><th>UUID</th>");
                    foreach (var item in DSettingImage.Keys)
                    {
                        tWriter.Write("<th>{0}</th>", LLabelSection[item]);
                    }
                    tWriter.Write("</tr>");

                    // Same layout as the full table, limited to the ids that differed.
                    foreach (var cbid in LCDBIDIssue)
                    {
                        tWriter.WriteLine("<tr bgcolor=\"#0000CD\"><td><font color=\"white\">{0}</td><td></td>", cbid.ToString());

                        foreach (var item in DSettingImage.Keys)
                        {

                            string ValAstring = "";
                            DSettingImage[item].GetCompleteCBIDValue(cbid, ref ValAstring);
                            tWriter.Write(string.Format("<td><font color=\"white\">{0}</td>", ValAstring));

                        }

                        // The UUID source is again the first key's image, as in the full table.
                        List<UUID> LUUIDList = DSettingImage[LKeys.ElementAt(0)].GetAllElemFromFWParam(cbid);

                        foreach (var uuid in LUUIDList)
                        {
                            Element elem = DSettingImage[LKeys.ElementAt(0)].GetElementObj(uuid);
                            if (elem == null || !elem.Visible)
                            {
                                tWriter.WriteLine(string.Format("<tr><td></td><td>Not documented</td>"));
                            }
                            else
                            {
                                tWriter.WriteLine(string.Format("<tr><td></td><td>{0}</td>", uuid.ID));
                            }

                            string LastCellValue = "";
                            foreach (var item in DSettingImage.Keys)
                            {
                                Element elemt = DSettingImage[item].GetElementObj(uuid);
                                if (elemt != null)
                                {
                                    string CellValue = elemt.Properties.FormatValueToString();
                                    if (elemt.Properties.IsEnumeration)
                                    {
                                        CellValue = string.Format("{0} [{1}]", CellValue, elemt.Properties.Value.ToString());
                                    }
                                    if (LastCellValue == "")
                                    {
                                        tWriter.WriteLine(string.Format("<td>{0}</td>", CellValue));
                                    }
                                    else
                                    {
                                        if (LastCellValue != "" && LastCellValue != CellValue)
                                        {
                                            tWriter.WriteLine(string.Format("<td bgcolor=\"red\"><font color=\"white\">{0}</td>", CellValue));
                                        }
                                        else
                                        {
                                            tWriter.WriteLine(string.Format("<td>{0}</td>", CellValue));
                                        }
                                    }
                                    LastCellValue = CellValue;
                                }
                            }
                            tWriter.Write(string.Format("</tr>"));
                        }
                    }
                    tWriter.WriteLine("</table></html>");
                    tWriter.Close();

                    // The XML patch holds only the differing UUIDs, with values from the image
                    // chosen for the text patch.
                    if (LUUIDIssue.Count() != 0)
                    {
                        FWCfgManager myFWCfgManager = new FWCfgManager();
                        myFWCfgManager.SetDataModelInstance((IDataModelInterface)DSettingImage[valueinUse]);
                        myFWCfgManager.SaveConfigurationInFile(Path.ChangeExtension(PatchFilename, ".xml"
                    ), LUUIDIssue);

                        if (File.Exists(Path.ChangeExtension(PatchFilename, ".xml")))
                        {
                            // The XML is copied into the firmware configuration folder,
                            // overwriting any file of the same name.
                            File.Copy(Path.ChangeExtension(PatchFilename, ".xml"), Path.Combine(AppSettings.Settings.User.FWConfigPath, Path.GetFileName(Path.ChangeExtension(PatchFilename, ".xml"))), true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.SetError(e);
                return false;
            }
            return true;
        }


        #endregion method
    }
}
