/*
 * Plays back a text script line by line on the worker's background task, reporting each line
 * through _Status as a comment, plain text or timed pause. The constructor splits the script into
 * non-blank lines, and Task_main consumes them from the front. For a DELAY line it starts a
 * System.Timers.Timer and spins until Timout_Tick zeroes _TimeOut or the token is cancelled. Stop
 * cancels the token and forces the pending tick so the spin ends.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Timers;

namespace Tools.Scheduler
{
    public class TextSchedulerEventArgs : EventArgs
    {
        public Result status { get; private set; }
        public string TextLine { get; private set; }

        public TextSchedulerEventArgs(Result result, string Text="")
        {
            status = result;
            TextLine = Text;
        }

        public enum Result
        {
            TERMINATED,
            TEXT,
            TIMER,
            COMMENT,
            ABORT
        }
    }

    public class TextScheduler : AbstractBackGroundWorker
    {
        public delegate void Status(Object sender, TextSchedulerEventArgs e);
        public event Status _Status;

        private int _TimeOut;
        private List<String> Lines;
        private CancellationTokenSource _cts= null;
        private System.Timers.Timer timout;

        private EState _state
        {
            get
            {
                return (EState)State;
            }
            set
            {
                State = (int)value;
            }
        }

        public TextScheduler(String text) : base("TextScheduler")
        {
            // Blank lines are dropped, but lines of only spaces are kept; for example, A, an empty
            // line and B give the list [A, B].
            Lines = text.Split(new string[] { Environment.NewLine, "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public override void Start(CancellationTokenSource cts=null)
        {
            // Kept here because this class's Stop cancels through _cts and does not call the base
            // Stop.
            _cts = cts == null ? new CancellationTokenSource() : cts;
            base.Start(_cts);
        }

        protected async override void Task_main()
        {
            // A _Status handler must be attached before Start, because every report below calls
            // the event without a null check.
            while (Lines.Count() != 0 && !_cts.IsCancellationRequested)
            {
                if (Lines[0].Trim().StartsWith("#"))
                    _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.COMMENT,Lines[0]));
                else if (Lines[0].Trim().ToUpper().StartsWith("DELAY"))
                {
                    // A DELAY line needs exactly one positive integer argument, as in "DELAY 500". Any
                    // other form is reported as plain TEXT.
                    string[] lvar = Lines[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // A line such as delayed also enters this branch, since only the prefix is
                    // tested, and falls back to TEXT with its single token.
                    if (lvar.Count() == 2)
                    {
                        if (int.TryParse(lvar[1], out _TimeOut) && _TimeOut > 0)
                        {
                            timout = new System.Timers.Timer();
                            timout.Interval = _TimeOut;
                            timout.Elapsed += new ElapsedEventHandler(Timout_Tick);
                            timout.Enabled = true;
                            timout.Start();
                            _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.TIMER, _TimeOut.ToString()));
                            // Spins without sleeping until the timer callback, on another thread,
                            // sets _TimeOut to 0. Example: DELAY 500 reports TIMER with 500 and
                            // leaves the loop about half a second later.
                            do
                            { 
                                if (_TimeOut == 0)
                                    break;
                            } while (!_cts.IsCancellationRequested) ;
                        }
                        else
                        { 
                            _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.TEXT, Lines[0]));
                        }                  
                    }
                    else
                       _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.TEXT, Lines[0]));
                }
                else
                    _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.TEXT, Lines[0]));
                // Lines are consumed, so after one run the list is empty and a later Start reports
                // TERMINATED at once.
                Lines.RemoveAt(0);
            }
            if (_cts.IsCancellationRequested == true)
                _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.ABORT,""));
            else
                _Status(this, new TextSchedulerEventArgs(TextSchedulerEventArgs.Result.TERMINATED,""));
            // Cleared here rather than through Stop, so the base Start accepts a new call once the
            // script ends.
            IsRunning = false;
        }

        private void Timout_Tick(Object sender, EventArgs e)
        {
            TSConsole.WriteLine(" timer elapsed");
            timout.Stop();
            timout.Enabled = false;
            timout.Dispose();
            _TimeOut = 0;
        }

        public override void Stop()
        {
            _cts.Cancel();
            if (timout != null && timout.Enabled == true)
            {
                // Runs the tick by hand to dispose the timer and zero _TimeOut; Start must have
                // run first, since _cts is null until then.
                Timout_Tick(this, null);
                _TimeOut = 0;
            }
        }
    }
}
