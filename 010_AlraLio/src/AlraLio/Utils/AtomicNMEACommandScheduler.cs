/*
 * Runs one command exchange on a pool task. Start hands the token to Run, which looks up the
 * rover, takes a snapshot of any stored handshake answer, sends the command, then polls every
 * POLL_PERIOD_MS until an answer, a cancellation or the deadline. Exactly one Result is raised
 * through _Status at the end, on the worker thread, so subscribers that touch controls must
 * marshal back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GNSSStationCore;

namespace AlraLio.Utils
{
    /// <summary>
    /// Sends one NMEA command ($PSTMxxx) to the control port of a device and waits for its answer
    /// ($PSTMxxxOK or $PSTMxxxERROR) until the time-out. The answers to $PSTMSETPAR and
    /// $PSTMSAVEPAR are read where the device's data supervisor keeps them (its NMEA messages are
    /// also taken by the NMEA monitor). The system reset ($PSTMSRR) has no answer (the receiver
    /// restarts): it is done once sent.
    /// </summary>
    public class AtomicNMEACommandScheduler
    {
        public delegate void Status(object sender, AtomicNMEACommandSchedulerEventArgs e);

        public event Status _Status;

        /// <summary>
        /// Pause between two looks at the device's answers; a 1000 ms time-out gives about 20
        /// looks.
        /// </summary>
        private const int POLL_PERIOD_MS = 50;

        /// <summary>
        /// Commands whose answer is read from the data supervisor's stored request data instead of
        /// from the NMEA message list.
        /// </summary>
        private static readonly Dictionary<string, MD_Product.REQUEST_TYPE> HANDSHAKES = new Dictionary<string, MD_Product.REQUEST_TYPE>()
        {
            { "$PSTMSETPAR", MD_Product.REQUEST_TYPE.SETPAR },
            { "$PSTMSAVEPAR", MD_Product.REQUEST_TYPE.SAVEPAR },
        };

        private string _Device;
        private string _Command;
        private int _TimeOut;

        public AtomicNMEACommandScheduler(string Device, string Command, int TimeOutms)
        {
            _Device = Device;
            _Command = Command;
            _TimeOut = TimeOutms;
        }

        /// <summary> Id of the answer: "$PSTMSETPAR,1200,1" gives "$PSTMSETPAR" </summary>
        private string CommandId
        {
            get
            {
                // Cuts at the first comma or checksum star, so "PSTMSRR*xx" also gives "$PSTMSRR".
                string id = _Command.Split(',', '*')[0].Trim();
                return id.StartsWith("$") ? id : "$" + id;
            }
        }

        public void Start(CancellationTokenSource cts)
        {
            // The task is not kept, so the outcome is known only through _Status.
            Task.Run(() => Run(cts.Token));
        }

        private void Run(CancellationToken ct)
        {
            AtomicNMEACommandSchedulerEventArgs.Result result = AtomicNMEACommandSchedulerEventArgs.Result.TIMEOUT;
            try
            {
                IGNSSStationRover rover = GSM.IRover(_Device);
                MD_Product.REQUEST_TYPE type;
                bool handshake = HANDSHAKES.TryGetValue(CommandId, out type);
                // Taken before sending so that an answer stored by an earlier command is not
                // mistaken for this one; the loop compares references.
                object before = handshake ? GSM.GetMD_Product(_Device).GetData(type) : null;
                if (rover == null || !rover.GetProductInterface().SendCtrlCommand(_Command))
                {
                    result = AtomicNMEACommandSchedulerEventArgs.Result.INTERNAL_ERROR;
                }
                else if (CommandId == "$PSTMSRR")
                {
                    result = AtomicNMEACommandSchedulerEventArgs.Result.OK;
                }
                else
                {
                    DateTime end = DateTime.Now.AddMilliseconds(_TimeOut);
                    while (DateTime.Now < end)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            result = AtomicNMEACommandSchedulerEventArgs.Result.ABORT;
                            break;
                        }
                        // A new stored object ends the wait whether it acknowledges or not.
                        GNSSStationCore.DeviceEventArgs answer = handshake ? GSM.GetMD_Product(_Device).GetData(type) as GNSSStationCore.DeviceEventArgs : null;
                        if (answer != null && answer != before)
                        {
                            result = answer.ack ? AtomicNMEACommandSchedulerEventArgs.Result.OK : AtomicNMEACommandSchedulerEventArgs.Result.ERROR;
                            break;
                        }
                        // For handshake commands the list stays empty, so only the stored answer
                        // counts; for others "$PSTMGETPAR,1201" looks for "$PSTMGETPAROK" or
                        // "$PSTMGETPARERROR".
                        var answers = handshake ? new List<string>() : GSM.GetMD_Product(_Device).GetAllNMEAmsg().Select(m => m.MessageId).ToList();
                        if (answers.Contains(CommandId + "OK"))
                        {
                            result = AtomicNMEACommandSchedulerEventArgs.Result.OK;
                            break;
                        }
                        if (answers.Contains(CommandId + "ERROR"))
                        {
                            result = AtomicNMEACommandSchedulerEventArgs.Result.ERROR;
                            break;
                        }
                        Thread.Sleep(POLL_PERIOD_MS);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the lookup, the send or the polling is reported here instead of
                // being lost on the pool thread.
                result = AtomicNMEACommandSchedulerEventArgs.Result.INTERNAL_ERROR;
            }
            // With no subscriber the result is dropped.
            if (_Status != null)
                _Status(this, new AtomicNMEACommandSchedulerEventArgs(result, _Command));
        }
    }
}
