/*
 * Runs a background loop on one Task that calls the subclass's work step while the subclass's loop
 * condition holds, sleeping Delay milliseconds between passes. Subclasses store queued items
 * through the enqueue and clear hooks and use the stored processor delegate. Start replaces a
 * finished, faulted or cancelled task before starting it. Abort only requests cancellation, which
 * the loop notices between passes. Dispose cancels, waits and releases the task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tools
{
	public abstract class AppendReceiver<DataType>:IDisposable
	{
		public delegate void DataProcessor(DataType data);
		protected    DataProcessor processor;
		private      Task scheduler;
		private      CancellationTokenSource schedulerCancellation;
		protected abstract void derived_run();
		protected abstract void derived_clearData();
		protected abstract bool derived_while_condition();
		protected abstract void derived_enqueue(DataType data);
		public  int Delay { get; set; }
		public  bool IsRunning { get; private set; }
		public  bool IsDisposed { get; private set; }
		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SCHEDULER, (int)ApplicationSystem.ID.APPENDRECEIVER, Vortex.Collect);
		
		
		/// <summary>
		/// The task is created here but not started; Start must be called to begin the loop.
		/// </summary>
		public AppendReceiver(DataProcessor processor0, int delayIn=0)
		{
			processor = processor0;
			IsRunning = false;
			IsDisposed = false;
			Delay = delayIn;
			CreateTask();
		}
		/// <summary>
		/// A Task can be started only once, so the previous task is awaited, its errors are logged
		/// and it is disposed before a fresh unstarted task replaces it.
		/// </summary>
		void CreateTask()
		{
			if(scheduler != null)
			{
				try
				{
					scheduler.Wait();
				}
				catch(AggregateException aggregatedException)
				{
					foreach(Exception ex in aggregatedException.InnerExceptions)
					{
						log.SetError("Caught exception: ", ex);
					}
				}
				finally
				{
					scheduler.Dispose();
					schedulerCancellation.Dispose();
				}
			}
			schedulerCancellation = new CancellationTokenSource();
			scheduler = new Task(run, schedulerCancellation.Token, TaskCreationOptions.None);
		}
		public void Enqueue(DataType data)
		{derived_enqueue(data);}
		public void Clear()
		{derived_clearData();}
		/// <summary>
		/// Running or pending tasks are left alone; a cancelled task is not replaced once disposed.
		/// </summary>
		public void Start()
		{
			if(!IsRunning)
				switch(scheduler.Status)
				{
					case TaskStatus.WaitingForActivation:
						break;
					case TaskStatus.WaitingToRun:
						break;
					case TaskStatus.Running:
						break;
					case TaskStatus.Canceled:
						if(IsDisposed) break;
						CreateTask();
						scheduler.Start();
						break;
					case TaskStatus.Created:
						scheduler.Start();
						break;
					case TaskStatus.Faulted:
						CreateTask();
						scheduler.Start();
						break;
					case TaskStatus.RanToCompletion:
						CreateTask();
						scheduler.Start();
						break;
					case TaskStatus.WaitingForChildrenToComplete:
						CreateTask();
						scheduler.Start();
						break;
				}
		}
		public void Abort()
		{schedulerCancellation.Cancel();}
		/// <summary>
		/// Cancellation is checked before the first pass and after each pass, so a pass in progress
		/// finishes; when cancelled, stored data is cleared after the loop.
		/// </summary>
		void run()
		{
			bool aborted = false;
			IsRunning = true;
			if(schedulerCancellation.Token.IsCancellationRequested) aborted = true;
			while(derived_while_condition() && !aborted)
			{
				derived_run();
				if(Delay>0) Thread.Sleep(Delay);
				if(schedulerCancellation.Token.IsCancellationRequested) aborted = true;
			}
			IsRunning = false;
			if(schedulerCancellation.Token.IsCancellationRequested) derived_clearData();
			
		}
		public bool Equals(DataProcessor processorIn)
		{return processor.Equals(processorIn);}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Set before Abort so that Start will not recreate the cancelled task.
				IsDisposed = true;
				Abort();
				
				try
				{
					scheduler.Wait();
				}
				catch(Exception e)
				{
					TSConsole.WriteLine("Error during task cancellation: {0}", e.ToString());
				}
				finally
				{
					schedulerCancellation.Dispose();
					scheduler.Dispose();
				}
			}
		}
	}
}
