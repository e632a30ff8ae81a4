/*
 * Drives replay of a recorded log through the rover returned by GSM.IRover, with buttons for play,
 * pause, step, jump and eject and a track bar for position. The first Play click raises an event
 * so the host can open a log. InitPlayer then sizes the track bar from the stream and starts a
 * one-shot System.Timers.Timer that plays one step per tick and re-arms itself. Jumps and
 * track-bar seeks instead hand Task_ReadDB to a background worker, whose progress reports move the
 * bar through its OnUpdate event. Pause, seek and eject stop timed replay by disabling the timer
 * and detaching its Elapsed handler.
 */
using System;
using System.Windows.Forms;
using GNSSStationCore;
using Tools;
using System.Threading;
using AlraLio.Utils;
using Tools.MessageBoxes;
using System.Timers;
using static Tools.AppSettings;
using System.Threading.Tasks;

namespace AlraLio.Controls
{
    public partial class Player : UserControl
    {
        /// <summary>
        /// Rover name passed to GSM.IRover; set by InitPlayer and cleared after an eject.
        /// </summary>
        private string _device;
        /// <summary>
        /// True while the replay timer is not driving playback; starts true so a new control is
        /// idle.
        /// </summary>
        private volatile bool _isStopped = true;
        /// <summary>
        /// Set once the host has been asked for a log; while it is set, Play resumes playback
        /// instead of asking again.
        /// </summary>
        private bool _LogRequestSent;

        public delegate void PlayerOpenLogReq(object sender, EventArgs e);

        public delegate void PlayerEjectFileReq(object sender, EventArgs e);

        /// <summary>
        /// Both events get no-op handlers in the constructor and again in UnRegister, so raising
        /// them needs no null check.
        /// </summary>
        public event PlayerOpenLogReq _PlayerOpenLogReqEvt;
        public event PlayerEjectFileReq _PlayerEjectFileReqEvt;

        /// <summary>
        /// Set by Register and cleared by UnRegister; read through IsRegistered.
        /// </summary>
        private bool _Registered;

        public bool IsRegistered
        {
            get
            {
                return _Registered;
            }
        }

        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.REPLAY,Tools.Vortex.Collect);

        public Player()
        {
            this.InitializeComponent();
            this._LogRequestSent = false;

            _PlayerOpenLogReqEvt = (a, e) => { };
            _PlayerEjectFileReqEvt = (a, e) => { };

            // Only Play starts enabled, since it is the entry point that asks for a log.
            this.btnEject.Enabled = false;
            this.btnPause.Enabled = false;
            this.btnPlay.Enabled = true;
            this.btnGoFirst.Enabled = false;
            this.btnGoLast.Enabled = false;
            this.btnGoNext.Enabled = false;

            this.trackBar.Minimum = 0;
            this.trackBar.Enabled = false;

            this._TmReplay = new System.Timers.Timer();
            // 1000 ms matches the 1x speed item, which the designer checks by default; AutoReset
            // is off so each Elapsed call decides whether to re-arm the timer.
            _TmReplay.Interval = 1000;
            _TmReplay.AutoReset = false;

            _AsyncWorkerBckgrdTask = new AsyncWorkerUtils("Player");
        }

        /// <summary>
        /// Handlers are added on top of the existing ones, so calling it twice leaves both sets
        /// registered.
        /// </summary>
        public void Register(PlayerOpenLogReq openHandler, PlayerEjectFileReq ejectHandler)
        {
            this._Registered = true;
            this._PlayerOpenLogReqEvt += openHandler;
            this._PlayerEjectFileReqEvt += ejectHandler;
        }

        /// <summary>
        /// Replaces both events with fresh no-ops, dropping every registered handler at once.
        /// </summary>
        public void UnRegister()
        {
            this._Registered = false;
            this._PlayerOpenLogReqEvt = (a, e) => { };
            this._PlayerEjectFileReqEvt = (a, e) => { };
        }

        /// <summary>
        /// Called from the first Play click. Opens the control stream only long enough to size the
        /// track bar, then Start reopens it when the stream is closed.
        /// </summary>
        public void InitPlayer(string device)
        {
            this._device = device;

            GSM.IRover(this._device).Start(StreamRouter.TYPE.CONTROL);
            StreamPort.Info inf = GSM.IRover(this._device).GetStreamInfo();

            if (inf != null && inf.IsOpen)
            {
                try
                {
                    // Tag is the number of stream positions per track-bar step, sized so Maximum
                    // stays below ushort.MaxValue. Example: Size 1,000,000 gives 1,000,000 / 65535
                    // = 15, plus 2 = 17, and Maximum = 1,000,000 / 17 = 58823.
                    this.trackBar.Tag = (int)(inf.Size / (ushort.MaxValue) + 1 + 1);
                    int NewMax = (int)(inf.Size / (uint)((int)this.trackBar.Tag));
                    this.trackBar.Maximum = NewMax;
                    // The stream is still open here, so the starting Value comes from the current
                    // read index.
                    this.trackBar_ChangeValue();
                    GSM.IRover(this._device).Stop(StreamRouter.TYPE.CONTROL);
                }
                catch (Exception e)
                {
                    Player.log.SetError(e);
                }
            }
            else
            {
                // Closes the stream opened above before warning the user and asking the host to
                // eject.
                GSM.IRover(this._device).Stop(StreamRouter.TYPE.CONTROL);
                ToolMessageBoxes.Warning("File size is not correct");
                // Returns before Eject is enabled or playback starts, so the control stays in its
                // idle state and the next Play click asks the host to open a log again.
                this._LogRequestSent = false;
                this._PlayerEjectFileReqEvt(this, new EventArgs());
                return;
            }

            this.btnEject.Enabled = true;

            // From here on the background worker's progress reports move the track bar.
            this._AsyncWorkerBckgrdTask.OnUpdate += new AsyncWorkerUtils.OnUpdate_del(this._AsyncWorkerBckgrdTask_OnUpdate);

            this.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread, because the timer has no SynchronizingObject; this is why
        /// RefreshTrackBar marshals to the UI thread.
        /// </summary>
        private void _TmReplay_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With RTCM decoding each tick plays a chunk request of 1024; otherwise it plays until
            // the configured NMEA trigger label.
            if (GSM.IRover(_device).GetInformation().DecoderRTCM)
            {
                if (!GSM.IRover(_device).Play(StreamPort.Request.FactoryToChunk(1024)))
                {
                    // A false Play result ends timed replay: the timer is stopped and its handler
                    // detached, so no further ticks play. Removing a new delegate works because
                    // delegates compare equal by target and method.
                    this._TmReplay.Stop();
                    this._TmReplay.Enabled = false;
                    this._TmReplay.Elapsed -= new ElapsedEventHandler(this._TmReplay_Elapsed);
                }
                else
                    this._TmReplay.Start();
            }
            else
            {
                if (!GSM.IRover(_device).Play(StreamPort.Request.FactoryUntilLabel(Tools.AppSettings.Settings.GNSS.NMEATrigger)))
                {
                    this._TmReplay.Stop();
                    this._TmReplay.Enabled = false;
                    this._TmReplay.Elapsed -= new ElapsedEventHandler(this._TmReplay_Elapsed);
                }
                else
                    this._TmReplay.Start();
            }

            RefreshTrackBar();
        }

        /// <summary>
        /// Results of Task_ReadDB, returned as int.
        /// </summary>
        private enum StateStatus { SUCCESS, ERROR, WAITING, CANCELLED, UNKNOWN };

        /// <summary>
        /// Stops any running seek before timed replay takes over the stream.
        /// </summary>
        private void Start()
        {
            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
            }

            if (!GSM.IRover(this._device).GetStreamInfo().IsOpen)
            {
                GSM.IRover(this._device).Start(StreamRouter.TYPE.CONTROL); //ReOpen FileStream
            }

            // Paired with the detach in Pause, Eject and the timer handler; btnPlay_Click only
            // calls Start while stopped, which keeps the handler from being attached twice.
            this._TmReplay.Elapsed += new ElapsedEventHandler(this._TmReplay_Elapsed);

            this.btnPause.Enabled = true;
            this.btnGoFirst.Enabled = true;
            this.btnGoLast.Enabled = true;
            this.btnGoNext.Enabled = true;

            this._isStopped = false;
            this._TmReplay.Enabled = true;

            this.trackBar.Enabled = true;
        }

        /// <summary>
        /// Public stop for the host: halts any seek and pauses timed replay if it is running; the
        /// stream and device stay open.
        /// </summary>
        public void Stop()
        {
            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
            }

            if (!this._isStopped)
            {
                this.Pause();
            }
        }

        /// <summary>
        /// Step and jump buttons stay enabled so the user can still move through the log while
        /// paused.
        /// </summary>
        private void Pause()
        {
            this._isStopped = true;
            this._TmReplay.Enabled = false;
            this._TmReplay.Elapsed -= new ElapsedEventHandler(this._TmReplay_Elapsed);
            this.btnPause.Enabled = false;
        }

        /// <summary>
        /// Full teardown: the only method here that closes the stream and removes the device from
        /// the session.
        /// </summary>
        private void Eject()
        {
            this._isStopped = true;
            this._TmReplay.Enabled = false;
            this._TmReplay.Elapsed -= new ElapsedEventHandler(this._TmReplay_Elapsed);

            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
            }

            GSM.IRover(this._device).Stop(StreamRouter.TYPE.CONTROL);

            AppSession.GetApplicationSession().RemoveDevice(this._device, false);

            this.btnEject.Enabled = false;
            this.btnPause.Enabled = false;
            this.btnGoFirst.Enabled = false;
            this.btnGoLast.Enabled = false;
            this.btnGoNext.Enabled = false;

            this.trackBar.Value = 0;
            this.trackBar.Enabled = false;

            // Makes the next Play click ask the host for a new log.
            this._LogRequestSent = false;
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            if (!_LogRequestSent)
            {
                this._LogRequestSent = true;
                // Handlers run synchronously, so by the next line the host has had its chance to
                // create a rover.
                this._PlayerOpenLogReqEvt(this, new EventArgs());
                // No rover when the choice was cancelled or the file is not a log.
                if (GSM.Manager.GetRoverIDs().Count == 0)
                {
                    this._LogRequestSent = false;
                    return;
                }
                // Uses the first rover listed by the manager.
                this.InitPlayer(GSM.Manager.GetRoverIDs()[0].RoverName);
            }
            else
            {
                // While replay is running, Play does nothing; speed changes go through the
                // right-click menu.
                if (this._isStopped)
                    this.Start();
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            Pause();
        }

        /// <summary>
        /// A single step always plays until the NMEA label, even when RTCM decoding is on.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (!this._isStopped)
            {
                this.Pause();
            }

            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
            }

            GSM.IRover(this._device).Play(StreamPort.Request.FactoryUntilLabel(Tools.AppSettings.Settings.GNSS.NMEATrigger));

            RefreshTrackBar();
        }

        private void btnEject_Click(object sender, EventArgs e)
        {
            this.Eject();
            this._PlayerEjectFileReqEvt(this, new EventArgs());
            // Cleared last, after Eject has used it to stop the stream and remove the device.
            this._device = null;
        }


        private async void btnGoFirst_Click(object sender, EventArgs e)
        {
            // Disabled while the handler awaits, so a second click cannot start an overlapping
            // reset.
            this.btnGoFirst.Enabled = false;


            if (!this._isStopped)
            {
                this.Pause();
            }

            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
                // Gives the stopping worker time to finish its current step before the stream is
                // touched.
                await Task.Delay(200);
            }

            // Closes and reopens the control stream, then reads the track-bar position back from
            // the stream's read index.
            GSM.IRover(this._device).Stop(StreamRouter.TYPE.CONTROL);
            GSM.IRover(this._device).Start(StreamRouter.TYPE.CONTROL);
            this.RefreshTrackBar();

            this.btnGoFirst.Enabled = true;
        }

        private async void btnGoLast_Click(object sender, EventArgs e)
        {
            this.btnGoLast.Enabled = false;

            if (!this._isStopped)
            {
                this.Pause();
            }

            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
                await Task.Delay(200);
            }

            // Jumps to the end by reading forward until the read index reaches the stream size.
            this._readDir = ReadDirection.MOVE_FWD;
            this.MoveIndex = GSM.IRover(this._device).GetStreamInfo().Size;

            cts = new CancellationTokenSource();
            ct = cts.Token;
            this._AsyncWorkerBckgrdTask.Start(this.Task_ReadDB, cts);

            this.btnGoLast.Enabled = true;
        }

        /// <summary>
        /// Pauses replay and stops any seek as soon as the user drags, so nothing else moves the
        /// read index while the thumb moves.
        /// </summary>
        private void trackBar_Scroll(object sender, EventArgs e)
        {
            if (!this._isStopped)
            {
                this.Pause();
            }

            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
            }
        }

        /// <summary>
        /// A new source is made for each seek; Task_ReadDB reads the token from ct, so both fields
        /// are set before the worker starts.
        /// </summary>
        CancellationTokenSource cts;
        CancellationToken ct;

        private async void trackBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
            {
                this._AsyncWorkerBckgrdTask.Stop();
                await Task.Delay(200);
            }

            UInt64 idx = GSM.IRover(this._device).GetStreamInfo().ReadIndex;

            // The target position is Value times Tag. Example: Tag 17 and Value 1000 give 17000;
            // with ReadIndex 20000 this seeks backward, with 15000 forward.
            if ((UInt64)(((UInt64)this.trackBar.Value) * (UInt64)((int)this.trackBar.Tag)) < idx)
            {
                this._readDir = ReadDirection.MOVE_BCKWD;
            }
            else
            {
                this._readDir = ReadDirection.MOVE_FWD;
            }

            this.MoveIndex = (UInt64)this.trackBar.Value * (UInt64)((int)this.trackBar.Tag);

            cts = new CancellationTokenSource();
            ct = cts.Token;
            this._AsyncWorkerBckgrdTask.Start(this.Task_ReadDB, cts);
        }

        /// <summary>
        /// Callable from the timer thread or the UI thread; uses Invoke when called off the UI
        /// thread.
        /// </summary>
        private void RefreshTrackBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    this.trackBar_ChangeValue();
                }));
            }
            else
            {
                this.trackBar_ChangeValue();
            }
        }

        /// <summary>
        /// Sets Maximum and tick spacing; a value above int.MaxValue only logs an error and leaves
        /// the bar unchanged.
        /// </summary>
        private void trackBar_UpdateRange(UInt64 value)
        {
            //update range
            if (value <= int.MaxValue)
            {
                this.trackBar.Maximum = (int)value;

                if (value >= 100)
                {
                    // One tick per 5% of the range: 58823 gives 5 * 588 = 2940, which is also used
                    // as LargeChange.
                    this.trackBar.TickFrequency = TICK_FREQ_INTERVAL * (int)(value / 100);
                    this.trackBar.LargeChange = this.trackBar.TickFrequency;
                }
                else
                {
                    // Below 100 there is a tick on every step, and LargeChange keeps its current
                    // value.
                    this.trackBar.TickFrequency = 1;
                }
            }
            else
            {
                log.SetError("Value out of trackBar possible range");
            }
        }

        /// <summary>
        /// Must run on the UI thread and needs Tag already set by InitPlayer; does nothing while
        /// the stream is closed.
        /// </summary>
        private void trackBar_ChangeValue()
        {
            StreamPort.Info inf = GSM.IRover(this._device).GetStreamInfo();

            if (inf != null && inf.IsOpen)
            {
                int TrackBarTag = (int)this.trackBar.Tag;
                // Example: ReadIndex 17000 with Tag 17 gives Value 1000.
                int NewVal = (int)(inf.ReadIndex / (uint)TrackBarTag);

                if (NewVal != trackBar.Value)
                {
                    trackBar.Value = NewVal;
                }
            }
        }

        /// <summary>
        /// Target read index for Task_ReadDB, written before each worker launch.
        /// </summary>
        private UInt64 MoveIndex = 0;

        private const int MAX_INT_VALUE = int.MaxValue; //2147483647
        private const int TICK_FREQ_INTERVAL = 5;

        enum ReadDirection { MOVE_FWD, MOVE_BCKWD };

        ReadDirection _readDir;

        /// <summary>
        /// Runs on the background worker. A backward move is one positioned Play; a forward move
        /// replays step by step until the read index reaches MoveIndex, reporting each new index so
        /// the bar follows. Any exception gives ERROR.
        /// </summary>
        private int Task_ReadDB()
        {
            try
            {
                if (this._readDir == ReadDirection.MOVE_BCKWD)
                {
                    GSM.IRover(this._device).Play(StreamPort.Request.FactoryToPosition(MoveIndex));
                    this._AsyncWorkerBckgrdTask.FireUpdateEv(GSM.IRover(this._device).GetStreamInfo().ReadIndex.ToString());
                }

                // After a backward move this condition is false at once, so the method returns
                // SUCCESS.
                while (GSM.IRover(this._device).GetStreamInfo().ReadIndex < this.MoveIndex && this._readDir == ReadDirection.MOVE_FWD)
                {
                    try
                    {
                        // Checked before each step, so a cancellation takes effect only after the
                        // current Play finishes.
                        this.ct.ThrowIfCancellationRequested();
                    }
                    catch (OperationCanceledException)
                    {
                        return (int)StateStatus.CANCELLED;
                    }

                    if (GSM.IRover(this._device).GetInformation().DecoderRTCM)
                    {
                        GSM.IRover(this._device).Play(StreamPort.Request.FactoryToChunk(1024));
                    }
                    else
                    {
                        GSM.IRover(this._device).Play(StreamPort.Request.FactoryUntilLabel(Tools.AppSettings.Settings.GNSS.NMEATrigger));
                    }

                    this._AsyncWorkerBckgrdTask.FireUpdateEv(GSM.IRover(this._device).GetStreamInfo().ReadIndex.ToString());
                }

                return (int)StateStatus.SUCCESS;
            }
            catch
            {
                return (int)StateStatus.ERROR;
            }
        }

        AsyncWorkerUtils _AsyncWorkerBckgrdTask;

        /// <summary>
        /// Paces timed replay: one Play per tick.
        /// </summary>
        private System.Timers.Timer _TmReplay;

        /// <summary>
        /// The chosen speed becomes the replay timer's interval.
        /// </summary>
        private void CMS_SpeedSelect_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Clicks on items that are not Selected are ignored.
            if (e.ClickedItem.Selected)
            {
                ContextMenuStrip w = (ContextMenuStrip)sender;

                if (this._AsyncWorkerBckgrdTask.IsTaskRunning)
                {
                    this._AsyncWorkerBckgrdTask.Stop();
                }

                //remove checks in each button
                foreach (ToolStripMenuItem item in w.Items)
                {
                    if (item.Checked)
                    {
                        item.Checked = false;
                    }
                }
                //chk current item
                ((ToolStripMenuItem)e.ClickedItem).Checked = true;

                // Disabled during the change and re-enabled only if replay was running, so a
                // paused player stays paused.
                this._TmReplay.Enabled = false;

                // Matches on item Text, so a menu text that does not match falls to the 1000 ms
                // default. Intervals: 1x 1000, 2x 500, 5x 200, 10x 100, maximum 20 ms.
                switch (e.ClickedItem.Text)
                {
                    case "1x": this._TmReplay.Interval = 1000; break;
                    case "2x": this._TmReplay.Interval = 500; break;
                    case "5x": this._TmReplay.Interval = 200; break;
                    case "10x": this._TmReplay.Interval = 100; break;
                    case "Maximum throughput": this._TmReplay.Interval = 20; break;
                    default: this._TmReplay.Interval = 1000; break;
                }

                if (!this._isStopped)
                {
                    this._TmReplay.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Receives the read index as text from FireUpdateEv in Task_ReadDB, possibly on a thread
        /// other than the UI thread.
        /// </summary>
        private void _AsyncWorkerBckgrdTask_OnUpdate(AsyncWorkerUtils task, string text)
        {
            Action updateTb = () =>
            {
                UInt64 idx;

                // Text that does not parse leaves idx at 0, which moves the bar to the start.
                UInt64.TryParse(text, out idx);

                idx = idx / (UInt64)(int)this.trackBar.Tag;

                // A position past Maximum is ignored rather than clamped.
                if (((int)idx) <= this.trackBar.Maximum)
                {
                    this.trackBar.Value = (int)idx;
                }
            };

            if (this.InvokeRequired)
            {
                Invoke(updateTb);
            }
            else
            {
                updateTb();
            }
        }
    }
}
