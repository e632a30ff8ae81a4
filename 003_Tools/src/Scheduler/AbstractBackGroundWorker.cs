/*
 * Base for long-running jobs whose work lives in an overridden Task_main, which runs on a Task
 * tied to a CancellationTokenSource. Start and Stop drive each run and keep IsRunning and State in
 * step. Subclasses report progress through the protected Fire helpers, which raise the six public
 * events. They record failures with PushError onto a stack that Start clears. State is kept as an
 * int so subclasses can go beyond EState, and _state gives enum access to the same value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Tools.Scheduler
{
    public abstract class AbstractBackGroundWorker
    {
        /// <summary>
        /// The name of the scheduler task. Purely informational.
        /// </summary>
        public string TaskName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Indicates whether the task is currently running.
        /// </summary>
        public bool IsRunning
        {
            get;
            protected set;
        }

        /// <summary>
        /// Virtual and stored as an int so a subclass can define its own states; the values 0 to 3
        /// match the EState members in order.
        /// </summary>
        public virtual int State
        {
            get;
            protected set;
        }

        public enum EState
        {
            STOP,
            START,
            ERROR,
            FINISH
        }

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

        // Internal members
        protected Task _backgroundTask;
        /// <summary>
        /// Owned by the worker once Start accepts it: Stop cancels and disposes it even when the
        /// caller supplied it.
        /// </summary>
        protected CancellationTokenSource _schedulerCancellation;

        /// <summary>
        /// InitializeEvents runs first so OnStart, OnFinish, OnUpdate, OnCancel, OnProgress and
        /// OnError already hold a no-op handler, and their Fire helpers can invoke them without a null
        /// check.
        /// </summary>
        public AbstractBackGroundWorker(string taskname)
        {
            InitializeEvents();
            TaskName = taskname;
            IsRunning = false;
            _errors = new Stack<Error>();

            _state = EState.STOP;
        }

        /// <summary>
        /// Init of task events
        /// </summary>
        private void InitializeEvents()
        {
            OnStart = (AbstractBackGroundWorker a, string e) => { };
            OnFinish = (AbstractBackGroundWorker a, EResult.OKOC e) => { };
            OnUpdate = (AbstractBackGroundWorker a, string e) => { };
            OnCancel = (AbstractBackGroundWorker a) => { };
            OnProgress = (AbstractBackGroundWorker a, int e, int f) => { };
            OnError = (AbstractBackGroundWorker a, string e, Exception ex) => { };
        }

        public delegate void OnStart_del(AbstractBackGroundWorker task, string taskname);
        public delegate void OnFinish_del(AbstractBackGroundWorker task, EResult.OKOC success);
        public delegate void OnUpdate_del(AbstractBackGroundWorker task, string text);
        public delegate void OnProgress_del(AbstractBackGroundWorker task, int step, int progress);
        public delegate void OnCancel_del(AbstractBackGroundWorker task);
        public delegate void OnError_del(AbstractBackGroundWorker task, string errorstring, Exception ex);


        /// <summary>
        /// Event fired after the task has started.
        /// </summary>
        public event OnStart_del OnStart;

        /// <summary>
        /// Event fired when the task has finished.
        /// </summary>
        public event OnFinish_del OnFinish;

        /// <summary>
        /// Event fired when the task updates.
        /// </summary>
        public event OnUpdate_del OnUpdate;

        /// <summary>
        /// Event fired when the task progress.
        /// </summary>
        public event OnProgress_del OnProgress;

        /// <summary>
        /// Event fired if the task was cancelled by user.
        /// </summary>
        public event OnCancel_del OnCancel;

        /// <summary>
        /// Event fired if error occured during the task.
        /// </summary>
        public event OnError_del OnError;

        /// <summary>
        /// Starts the task scheduler on a background thread.
        /// </summary>
        public virtual void Start(CancellationTokenSource cts = null)
        {
            // A second Start while IsRunning throws instead of launching a parallel run; a
            // subclass that clears IsRunning itself can start again without calling Stop.
            if (!IsRunning)
            {
                _errors.Clear();

                _state = EState.START;

                _schedulerCancellation = cts == null ? new CancellationTokenSource() : cts;

                // The token is given to the Task, so a cancel before scheduling keeps the task
                // from running at all. Because Task_main is async void, the task finishes when
                // Task_main reaches its first incomplete await, not when its body ends.
                _backgroundTask = new Task(() => Task_main(), _schedulerCancellation.Token);
                _backgroundTask.Start();
                IsRunning = true;

            }
            else
                throw new InvalidOperationException("Worker already started.");
        }


        /// <summary>
        /// Stop the running task.
        /// </summary>
        public virtual void Stop()
        {
            if (IsRunning)
            {
                // Cancel only signals; Task_main must watch the token to stop early.
                _schedulerCancellation.Cancel();
                // Waiting comes before both Dispose calls, so the task has finished with the token
                // source before it is released.
                _backgroundTask.Wait();
                _backgroundTask.Dispose();
                _schedulerCancellation.Dispose();
                // The fields are nulled so that a later Start builds fresh ones.
                _backgroundTask = null;
                _schedulerCancellation = null;
                IsRunning = false;
            }
        }

        public void Cancel()
        {
            Stop();
        }


        /// <summary>
        /// This is the heart of the task.
        /// </summary>
        protected virtual async void Task_main()
        {
            // The base body only delays and then throws, so every subclass must override it.
            await Task.Delay(1);
            throw new NotImplementedException("You must implement Task_main in your subclass of CYRIVEL_Task");
        }


        protected void FireStartEv(string taskName = null)
        {
            // Raises OnStart with the given name, or with TaskName when none is passed. The no-op
            // handlers set in the constructor keep these calls from hitting a null event.
            OnStart(this, taskName == null ? TaskName : taskName);
        }

        protected void FireFinishEv(EResult.OKOC success = EResult.OKOC.OK)
        {
            OnFinish(this, success);
        }

        protected void FireUpdateEv(string text)
        {
            OnUpdate(this, text);
        }

        protected void FireProgressEv(int step, int progress)
        {
            OnProgress(this, step, progress);
        }

        /// <summary>
        /// Formats with string.Format, so the placeholders must match args; a call with a single
        /// string picks the plain overload above.
        /// </summary>
        protected void FireUpdateEv(string format, params object[] args)
        {
            OnUpdate(this, string.Format(format, args));
        }

        protected void FireCancelEv()
        {
            OnCancel(this);
        }

        protected void FireErrorEv(string errorstring, Exception ex = null)
        {
            OnError(this, errorstring, ex);
        }

        protected void FireErrorEv(string format, params object[] args)
        {
            OnError(this, string.Format(format, args), null);
        }

        protected void FireErrorEv(Exception ex, string format, params object[] args)
        {
            OnError(this, string.Format(format, args), ex);
        }

        /// <summary>
        /// One recorded failure: the State value when it was pushed, the message, an optional
        /// exception, and the state the subclass intends to continue with.
        /// </summary>
        public class Error
        {
            public int state, continueWithState;
            public string message;
            public Exception exception;
        }
        /// <summary>
        /// A stack, so the most recent error is read first.
        /// </summary>
        protected Stack<Error> _errors;

        /// <summary>
        /// continueWithState defaults to 0, the STOP value. The formatted overloads below use STOP,
        /// except the last, which takes the state explicitly.
        /// </summary>
        protected void PushError(string message, Exception ex = null, int nextState = 0)
        {
            _errors.Push(new Error() { state = State, message = message, exception = ex, continueWithState = nextState });
        }

        protected void PushError(string format, params object[] args)
        {
            _errors.Push(new Error() { state = State, message = string.Format(format, args), exception = null, continueWithState = (int)EState.STOP });
        }

        protected void PushError(Exception ex, string format, params object[] args)
        {
            _errors.Push(new Error() { state = State, message = string.Format(format, args), exception = ex, continueWithState = (int)EState.STOP });
        }

        protected void PushError(Exception ex, int nextState, string format, params object[] args)
        {
            _errors.Push(new Error() { state = State, message = string.Format(format, args), exception = ex, continueWithState = nextState });
        }
    }
}
