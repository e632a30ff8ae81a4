/*
 * Starts the Windows Forms application. It first loads settings and registers a Vortex log filter,
 * then logs the command-line arguments. Next it hooks handlers for unobserved task exceptions,
 * UI-thread exceptions and domain-level unhandled exceptions, and runs the main suite form with
 * the arguments. After the form closes it saves user settings, forces a garbage collection with
 * finalizers, logs the exit and closes Vortex, returning 0.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using AlraLio.Utils;
using  Tools;

namespace AlraLio
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// Program
	//
	////////////////////////////////////////////////////////////////////////////////
	static class Program
	{
		/// <summary> Defines log and error Vortex handler </summary>
		static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.APPLICATION, (int)ApplicationSystem.ID.MAIN, Vortex.Collect);

		/*********************************************************************/
		/// <summary> Declare Vortex Package </summary>
		static Vortex.Filter VF1;
		/// <summary> Application entry point </summary>
		[ STAThread ]
		static int Main(string[] args)
		{

			// Runs before any logging, so the start-up messages below are written after the filter
			// has been registered.
			LoadFilterTracking();

			if (args != null && args.Length > 0)
				log.SetInfo("Application starts with args: [{0}]",
					StringUtils.Join(args, ", ", true));
			else
				log.SetInfo("Application starts with no args");

			TaskScheduler.UnobservedTaskException += (sender, excArgs) =>
													 {
														 log.SetError("Exception.Message: {0}\n", excArgs.Exception.Message);
														 log.SetError("Exception.InnerException.Message: {0}\n", excArgs.Exception.InnerException.Message);
														 // Marking the exception as observed after logging it
														 // keeps the runtime's unobserved-exception policy
														 // from escalating it.
														 excArgs.SetObserved();
													 };

			Application.ThreadException += Application_ThreadException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			// Both calls must come before the first window is created, which is why they precede
			// Application.Run.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Mono does not implement the resource monitoring of application domains (the setter
			// throws NotImplementedException there); the program then runs without it.
			try { AppDomain.MonitoringIsEnabled = true; }
			catch (NotImplementedException) { }
			// Application.Run blocks until the main form closes; everything after it is shutdown.
			Application.Run( new FormMainAlraLioSuite( args ) );

			Properties.Settings.Default.Save( );

			CollectPendingFinalizers();
			log.SetInfo("Application exit normaly.");
			// Closing Vortex comes after the exit message so that this last line is logged first.
			AppSettings.CloseVortex();
			return 0;
		}

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageBox.Show( e.Exception.Message, "Unhandled Thread Exception" );
			log.SetError( "Unhandled Thread Exception", e.Exception );
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageBox.Show( ( e.ExceptionObject as Exception ).Message, "Unhandled UI Exception" );
			log.SetError( "Unhandled UI Exception", e.ExceptionObject as Exception );
		}

	    public static void CollectPendingFinalizers( ) {
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// The second collection reclaims objects whose finalizers ran after the first one.
			GC.Collect();
	    }

		public static void LoadFilterTracking()
		{
			AppSettings.Load();
			VF1 = new Vortex.Filter(	ApplicationSystem.labelGroup,
										ApplicationSystem.labelID);


			string s1 = AppSettings.UserApplicationLogFiles();
			// When no log-file path is configured (null), only the NLNominal output is attached.
			if (s1 != null)
				VF1.AddOutputIO(Vortex.Filter.IOType.File, s1);
			VF1.AddOutputIO(Vortex.Filter.IOType.NLNominal, null);

			AppSettings.AddVortexFilter(VF1);
		}
	}
}
