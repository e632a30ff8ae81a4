/*
 * Replays the recorded stream of one device on a BackgroundWorker while showing a progress bar,
 * then prepares the log toolbar and closes. The constructor wires the worker events and starts the
 * work. DoWork picks a replay mode from the device's first decoder type. For binary streams it
 * plays 1024-sized chunks and turns each read index into a percentage through ComputePBValue,
 * which hops to the UI thread. The completion handler reads the product's sequence data to seed
 * the toolbar, then closes the form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

using GNSSStationCore;
using Decoder = GNSSStationCore.Decoder;

namespace AlraLio
{
    public partial class FormReplay : Form
    {
        /// <summary>
        /// Serves both as the key for every GSM lookup and as the path whose file name, without
        /// extension, is shown in the status strip.
        /// </summary>
        private string _Device;
        private BackgroundWorker worker;
        private Stopwatch watch;
        private long etaCurrentTick = -1;
        private string etaStr = "";
        private double timespanMean;
        private long meanWeight = 0;

        public FormReplay(string Device)
        {
            InitializeComponent();
            _Device = Device;
            watch = new Stopwatch();
            PB_LOADING.Maximum = 100;
            PB_LOADING.Value = 0;
            TSSL_FileName.Text = Path.GetFileNameWithoutExtension(Device);
            // Both handlers are attached before RunWorkerAsync is called, so a worker that
            // finishes at once still reaches the completion handler.
            BCKW_Load.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BCKW_Load_RunWorkerCompleted);
            BCKW_Load.ProgressChanged += new ProgressChangedEventHandler(BCKW_Load_ProgressChanged);
            watch.Start();
            BCKW_Load.RunWorkerAsync();
        }

        void BCKW_Load_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Get for first sequence index
            MD_Product.Sequence seq = (MD_Product.Sequence)GSM.GetMD_Product(_Device).GetData(MD_Product.REQUEST_TYPE.SEQUENCE);
            // A product with no sequence data yields null here, and the toolbar then starts from
            // index 0.
            if (seq != null)
            {
                AppSession.GetApplicationSession().formLogToolBar.LogToolBarInit(seq.SequenceIdx);
            }
            else
                AppSession.GetApplicationSession().formLogToolBar.LogToolBarInit(0);

            // The form closes only after the toolbar has been set up. RunWorkerCompleted runs on
            // the thread that started the worker, so Close is called from the UI thread.
            Close();
        }

        void BCKW_Load_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
             PB_LOADING.Value=e.ProgressPercentage;
             if (etaCurrentTick != -1)
             {
                 label_eta.Text = etaStr;
             }
        }

        private void eta_tick(long tick)
        {
            etaCurrentTick = tick;

            if (watch.IsRunning)
            {
                watch.Stop();
                long elapsedTime = watch.ElapsedMilliseconds;
                watch.Restart();

                timespanMean = ((timespanMean * meanWeight) + elapsedTime)/(meanWeight+1);
                meanWeight++;

                TimeSpan ts = TimeSpan.FromMilliseconds(timespanMean * (10000 - etaCurrentTick));

                if (ts.Hours > 0)
                {
                    etaStr = string.Format("Remaining time {0}h{1}", (int)ts.TotalHours, (int)ts.TotalMinutes - ((int)ts.TotalHours * 60));
                }
                else if (ts.Minutes > 0)
                {
                    etaStr = string.Format("Remaining time {0} min {1} sec", ts.Minutes, ts.Seconds);
                }
                else if(ts.Seconds>5)
                {
                    etaStr = string.Format("Remaining time {0} sec", ts.Seconds);
                }
                else
                {
                    etaStr = "Almost done";
                }
            }
            else
            {
                watch.Restart();
            }
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Only the first entry of Decoders chooses the mode. Any other type reaches the
            // default case, does nothing, and completion follows at once.
            switch (GSM.IRover(_Device).GetInformation().Decoders[0])
            {
                // Generic decoder
                case Decoder.DECODER_TYPE.NMEA_3_X:
                case Decoder.DECODER_TYPE.NMEA_4_10:
                case Decoder.DECODER_TYPE.DEBUG:
                    // The generic path plays the stream in a single Play request and never updates
                    // the bar, so it stays at 0 until the form closes.
                    GSM.IRover(_Device).Start(StreamRouter.TYPE.CONTROL);
                    GSM.IRover(_Device).Play(StreamPort.Request.FactoryToEnd(1024));
                    GSM.IRover(_Device).Stop(StreamRouter.TYPE.CONTROL);
                    break;

                // Decoders
                case Decoder.DECODER_TYPE.BINARY:

                    // Start the stream router
                    // Init the progress bar
                    GSM.IRover(_Device).Start(StreamRouter.TYPE.CONTROL);
                    // Tag holds percent per stream unit. For a 2,000,000-unit stream it is
                    // 100/2,000,000 = 0.00005, so a read index of 1,000,000 gives 50.
                    PB_LOADING.Tag = (double)100 / GSM.IRover(_Device).GetStreamInfo().Size;
                    // Load the whole stream
                    while (GSM.IRover(_Device).Play(StreamPort.Request.FactoryToChunk(1024)))
                        ComputePBValue(GSM.IRover(_Device).GetStreamInfo().ReadIndex);

                    GSM.IRover(_Device).Stop(StreamRouter.TYPE.CONTROL);
                    break;
              
                default:
                break;
            }
        }

        private void ComputePBValue(ulong IOFILEProgression)
        {
             // Invoke blocks the worker until this delegate has run on the UI thread.
             Action reportPBChange = delegate
            {
                // Relies on Tag being set in DoWork before the first call. Without it the cast
                // fails.
                double tmp = (double)PB_LOADING.Tag;
                // Computation of the progress bar
                if (IOFILEProgression * tmp >= 100)
                    PB_LOADING.Value = 100;
                else
                    PB_LOADING.Value = (int)(IOFILEProgression * tmp);

            };
             if (InvokeRequired)
                 Invoke(reportPBChange);
             else
                 reportPBChange();
        }

        private void BT_CANCEL_Click(object sender, System.EventArgs e)
        {
            BCKW_Load.CancelAsync();
        }
    }
}
