using GNSSStationCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tools;
using Tools.Mathematics;

namespace AlraLio.Utils
{
    /// <summary>
    /// Schedule trigger NMEA command to board
    /// </summary>
    public class NMEACmdScheduler : Tools.Scheduler.AbstractBackGroundWorker
    {
        private string _Device;
        private Queue<string> _task_send_nmeaScript;
        private const int MAX_RETRY = 3;
        private CancellationTokenSource _cts;
        private List<string> _Buffers;

        private int _TimeOut;
        private int _Retrymax;
        private int _CurrentRetry;
        private string _CurrentCommand;

        private Ratio progress;

        public enum EState
        {
            STOP = 0,
            COMMAND_HAS_BEEN_SENT,
            WAIT_ANSWER,
            RETRY,
            ERROR_RETRY,
            FINISH = 10,
        }

        public NMEACmdScheduler(string device, List<string> NmeaCommands, int TimeOutms, int retry_max) : base("FW cfg manager")
        {

            _Device = device;

            _Buffers = NmeaCommands;

            _Retrymax = retry_max;

            _TimeOut = TimeOutms;

            // The queue holds only the lines kept by the filter below, so it can be shorter than
            // the input list.
            _task_send_nmeaScript = new Queue<string>(NmeaCommands.Count());

            foreach (string line in NmeaCommands)
            {
                string CurrentLine = line;
                // Only lines starting with "$PSTM" are sent; every other line is dropped without
                // any message.
                if (CurrentLine.StartsWith("$PSTM") == true)// as PSTM message
                {
                    // Removing the leading '$' and any trailing quote, CR or LF leaves just the
                    // body the checksum is computed over.
                    CurrentLine = CurrentLine.Remove(0, 1).TrimEnd(new char[] { '\"', '\r', '\n' });// remove $, carrier return and "
                    // The line is rebuilt as "$body*crc" followed by CR LF.
                    CurrentLine = string.Format("${0}*{1}\r\n", CurrentLine, TDecodeNmea.calcCrc(CurrentLine));// add crc                   
                    _task_send_nmeaScript.Enqueue(CurrentLine); // as string to send to board
                }
            }

            // The progress total counts only the commands that were kept, so it reaches 100% as
            // the last queued command is sent.
            progress = new Ratio(0, _task_send_nmeaScript.Count(), false);
        }


        #region base_worker

        /// <summary>
        /// Execute task
        /// </summary>
        public override void Start(CancellationTokenSource cts = null)
        {
            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            _cts = cts;

            base.Start(cts);
        }

        // Interface implement

        /// <summary>
        /// Self-running task
        /// </summary>
        protected override async void Task_main()
        {
            // Starting in STOP makes the first loop pass dequeue and send the first command.
            _state = EState.STOP;

            do
            {
                switch (_state)
                {
                    case EState.STOP: // NEW COMMAND or NEXT COMMAND or FIRST COMMAND
                        SendNewNMEACommand();
                        break;

                    case EState.RETRY: // REPEAT LAST COMMAND
                        SendNMEACommand();
                        break;

                    case EState.COMMAND_HAS_BEEN_SENT:
                        break;
                    case  EState.WAIT_ANSWER:
                        break;
                    case EState.FINISH:
                        break;

                    default:
                        break;
                }
            }
            while ((_cts.IsCancellationRequested == false) && (_state != EState.FINISH));

            TSConsole.WriteLine("end of NMEA processus scheduler");
            if (_cts.IsCancellationRequested)
            {
                FireFinishEv(EResult.OKOC.KO);
            }
        }

        /// <summary>
        /// Send a new command
        /// </summary>
        private bool SendNewNMEACommand()
        {
            // The retry counter restarts for each new command.
            _CurrentRetry = 0;

            if (_task_send_nmeaScript.Count() > 0)
            {
                _CurrentCommand = _task_send_nmeaScript.Dequeue();
            }
            else
            {
                // An empty queue, including an empty script from the start, finishes with OK
                // without sending anything.
                FireFinishEv(EResult.OKOC.OK);
                _state = EState.FINISH; // end of scheduling
                return false;
            }

            FireUpdateEv("Send {0}", _CurrentCommand);

            // Progress is counted when a command is sent, not when it is acknowledged.
            progress.Current++;
            FireProgressEv(0, progress.GetRatio);

            // The state is set before the atomic sender starts, so its status callback can
            // overwrite it without being overwritten here.
            _state = EState.COMMAND_HAS_BEEN_SENT;

            // Process send command and set back NACK, ACK or Timeout
            AtomicNMEACommandScheduler AS = new AtomicNMEACommandScheduler(_Device, _CurrentCommand, _TimeOut);
            AS._Status += new AtomicNMEACommandScheduler.Status(AS__Status);
            // A first send uses _cts, as retries do, so cancelling _cts stops it.
            AS.Start(_cts);

            return true;
        }

        /// <summary>
        /// Send a new command or try an existing by the scheduler
        /// </summary>
        private bool SendNMEACommand()
        {
            // The counter is incremented on every status, so with retry_max 3 the job fails once a
            // fifth callback calls for a retry.
            if (_CurrentRetry > _Retrymax)
            {
                FireErrorEv("Maximum of retry has been reached", (Exception)null);
                FireFinishEv(EResult.OKOC.KO);

                _state = EState.FINISH; // end of scheduling       

                return false;
            }

            FireUpdateEv("New trial {0} : {1}", _CurrentRetry, _CurrentCommand);


            _state = EState.COMMAND_HAS_BEEN_SENT;

            // Process send command and set back NACK, ACK or Timeout
            AtomicNMEACommandScheduler AS = new AtomicNMEACommandScheduler(_Device, _CurrentCommand, _TimeOut);
            AS._Status += new AtomicNMEACommandScheduler.Status(AS__Status);
            AS.Start(_cts);

            return true;
        }
        
        #endregion

        #region Utils

        #region process management
        private EState _state
        {
            get
            {
                return (EState)(this.State);
            }
            set
            {
                this.State = (int)value;
            }
        }

        /// <summary>
        /// Event managment
        /// </summary>
        /// <param name="e"></param>
        private void AS__Status(object sender, AtomicNMEACommandSchedulerEventArgs e)
        {
            // The count rises on OK as well, but SendNewNMEACommand resets it to 0 right after.
            _CurrentRetry++; // +1 retry

            switch (e.status)
            {
                case AtomicNMEACommandSchedulerEventArgs.Result.OK:
                    FireUpdateEv("Answer ok{0}", "\n");

                    if (!SendNewNMEACommand())
                    {
                        _state = EState.FINISH;
                    }// end of scheduling

                    break;
                // if other response is KO reissue the request
                case AtomicNMEACommandSchedulerEventArgs.Result.ERROR:
                    FireUpdateEv("Answer ko{0}", "\n");

                    _state = EState.RETRY;
                    break;

                case AtomicNMEACommandSchedulerEventArgs.Result.INTERNAL_ERROR:
                    FireUpdateEv("Internal error{0}", "\n");

                    _state = EState.RETRY;

                    break;
                // Abort
                case AtomicNMEACommandSchedulerEventArgs.Result.ABORT:
                    FireUpdateEv("Abort requested{0}", "\n");

                    // An abort finishes the loop without firing a finish event from this handler.
                    _state = EState.FINISH;// end of scheduling
                    break;

                // On timeout retry
                case AtomicNMEACommandSchedulerEventArgs.Result.TIMEOUT:
                    FireUpdateEv("No answer, time out elapsed{0}", "\n");

                    _state = EState.RETRY;
                    break;
            }

        }
        #endregion

        #endregion


    }

}
