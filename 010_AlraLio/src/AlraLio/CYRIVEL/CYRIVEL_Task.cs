/*
 * Runs a job in the background on a long-running Task. Start clears the error stack, sets the
 * state to START and launches Task_main, which a subclass overrides. The subclass reports progress
 * through the Fire*Ev helpers and records failures with PushError. IsRunning stays true from Start
 * until FireFinishEv clears it, so the subclass has to call FireFinishEv at its end before Start
 * can be used again; Stop only cancels the token. State is an int, and the private _state property
 * reads and writes it as an EState.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AlraLio.CYRIVEL
{
    public abstract class CYRIVEL_Task
    {

        /// <summary>
        /// One recorded failure: the State value at the time it was pushed, a message, an optional
        /// exception, and a state to continue with, which is 0 unless a caller gives one.
        /// </summary>
        public class Error
        {
            public int state;
            public int continueWithState;
            public string message;
            public Exception exception;
        }

        /// <summary>
        /// Through the _state casts these map to State values 0 to 3, so STOP is 0 and START is 1.
        /// </summary>
        public enum EState
        {
            STOP,
            START,
            ERROR,
            FINISH
        }

        public String TaskName { get; protected set; }
        public bool IsRunning { get; protected set; }
        /// <summary>
        /// Kept as an int so a subclass can override it and use values beyond EState.
        /// </summary>
        public virtual int State { get; protected set; }
        protected Task _backgroundTask;
        protected CancellationTokenSource _schedulerCancellation;
        /// <summary>
        /// Holds the most recent error on top and is emptied by each Start.
        /// </summary>
        protected Stack<Error> _errors;

        #region Ctor
        public CYRIVEL_Task(String taskname)
        {
            // Runs first so that no event is null by the time any Fire method invokes it.
            InitializeEvents();

            TaskName = taskname;
            IsRunning = false;
            _errors = new Stack<Error>();
            _state = EState.STOP;
        }

        /// <summary>
        /// Empty delegates let each Fire method invoke its event even when nothing has subscribed.
        /// </summary>
        private void InitializeEvents()
        {
            OnStart = delegate { };
            OnFinish = delegate { };
            OnUpdate = delegate { };
            OnCancel = delegate { };
            OnError = delegate { };
        }
        #endregion

        #region Task Methods

        /// <summary>
        /// A caller-supplied source lets one token cancel several jobs.
        /// </summary>
        public virtual void Start(CancellationTokenSource cts = null)
        {
            // Only FireFinishEv clears IsRunning, so calling Start again before the job reports
            // its finish throws.
            if (!IsRunning)
            {
                _errors.Clear();
                _state = EState.START;
                IsRunning = true;
                _schedulerCancellation =  (cts == null) ? new CancellationTokenSource() : cts;
                // The token only keeps the task from starting if it is already cancelled. Once it
                // runs, Task_main has to check _schedulerCancellation itself to stop.
                _backgroundTask = new Task(delegate()
                    {
                        Task_main();
                    }
                    , _schedulerCancellation.Token, TaskCreationOptions.LongRunning);
                // LongRunning asks the scheduler for a dedicated thread rather than a pool thread.
                _backgroundTask.Start();
            }
            else
                throw new InvalidOperationException("Worker already started.");
        }

        /// <summary>
        /// Does nothing unless a job runs (from Start to its finish event). The job sees the
        /// cancellation at its next state and stops; the source stays, as the job still reads it.
        /// </summary>
        public virtual void Stop()
        {
            if (IsRunning)
            {
                _schedulerCancellation.Cancel();
            }
        }

        /// <summary>
        /// Same as Stop. It does not raise OnCancel; a subclass raises that through FireCancelEv.
        /// </summary>
        public void Cancel()
        {
            Stop();
        }

        /// <summary>
        /// Async void, so the wrapping task completes at the first await, and exceptions thrown
        /// after it reach no caller.
        /// </summary>
        protected virtual async void Task_main()
        {
            await Task.Delay(1);
            throw new NotImplementedException("You must implement Task_main in your subclass of CYRIVEL_Task");
        }

        /// <summary>
        /// Every overload stamps the current State, so each error records where the job was when it
        /// was pushed.
        /// </summary>
        protected void PushError(string message, Exception ex = null, int nextState = 0)
        {
            _errors.Push(new Error() { state = State, message = message, exception = ex, continueWithState = nextState});
        }

        protected void PushError(string format, params object[] args)
        {
            // The message goes through string.Format, so literal braces in a format string must be
            // doubled.
            _errors.Push(new Error() { state = State, message = string.Format(format,args), exception = null, continueWithState = 0 });
        }

        protected void PushError(Exception ex, string format, params object[] args)
        {
            _errors.Push(new Error() { state = State, message = string.Format(format, args), exception = ex, continueWithState=0 });
        }

        protected void PushError(Exception ex, int nextState, string format, params object[] args)
        {
            _errors.Push(new Error() { state = State, message = string.Format(format, args), exception = ex, continueWithState=nextState });
        }
        #endregion

        #region Events
        public delegate void OnStart_del(CYRIVEL_Task task, String taskname);
        public event OnStart_del OnStart;

        public delegate void OnFinish_del(CYRIVEL_Task task, bool success);
        public event OnFinish_del OnFinish;

        public delegate void OnUpdate_del(CYRIVEL_Task task, String text);
        public event OnUpdate_del OnUpdate;

        public delegate void OnCancel_del(CYRIVEL_Task task);
        public event OnCancel_del OnCancel;

        public delegate void OnError_del(CYRIVEL_Task task, String errorstring, System.Exception ex);
        public event OnError_del OnError;

        protected void FireStartEv(String taskName = null)
        {
            OnStart(this, (taskName == null) ? TaskName : taskName);
        }

        /// <summary>
        /// IsRunning is cleared before OnFinish runs, so a handler can call Start again from inside
        /// the event.
        /// </summary>
        protected void FireFinishEv(bool success = true)
        {
            IsRunning = false;
            OnFinish(this, success);
        }

        protected void FireUpdateEv(String text)
        {
            OnUpdate(this, text);
        }

        protected void FireUpdateEv(string format, params object[] args)
        {
            OnUpdate(this, string.Format(format, args));
        }

        protected void FireCancelEv()
        {
            OnCancel(this);
        }

        protected void FireErrorEv(String errorstring, System.Exception ex = null)
        {
            OnError(this, errorstring, ex);
        }

        protected void FireErrorEv(string format, params object[] args)
        {
            OnError(this, string.Format(format, args), null);
        }

        protected void FireErrorEv(System.Exception ex, string format, params object[] args)
        {
            OnError(this, string.Format(format, args), ex);
        }

        #endregion

        /// <summary>
        /// Casts between EState and the int State, so setting EState.START stores 1 through the
        /// State setter.
        /// </summary>
        private EState _state
        {
            get { return (EState)State; }
            set { State = (int)value; }
        }

        private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.ASSISTED, (int)Tools.ApplicationSystem.ID.CYRIVEL, Tools.Vortex.Collect);
    }
}
