/*
 * Runs an external program with its standard output captured, on a BackgroundWorker so the caller
 * is not blocked. Start hands the work to Processus_DoWork, which launches the process, reads all
 * its output and polls until _Processus_Exited reports the exit code. Processus_RunWorkerCompleted
 * then turns that code into an OPERATION_RESULT and raises _ProcessusCompleted with the name,
 * result and output. ErrorReturned, _process_exit and ope are written by the exit handler and read
 * by the worker and completion code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tools.Proc
{
    public class Processus
    {
        public enum OPERATION_RESULT
        {
            IDLE,
            STARTED,
            TERMINATED,
            CANCELED,
            ERROR
        };

        public delegate void ProcessusCompleted(String ProcessusName, OPERATION_RESULT res, String StdOutput);
        public event ProcessusCompleted _ProcessusCompleted;
        public OPERATION_RESULT ope { get; private set; }

        private BackgroundWorker _BWTCPread;
        private Process _Processus;
        private ProcessStartInfo _ProcessusInfo;

        public int ErrorReturned { get; set; }
        public bool Interrupted { get; set; }
        public Boolean Running { get; set; }

        public String ProcessusName { get; set; }
        public String ProcessusExe { get; set; }
        public String ProcessusPara { get; set; }

        private bool _process_exit;

        private String output = String.Empty;
        public Processus(String Name, String Exe, String Parameters)
        {
            ProcessusName = Name;
            ProcessusExe = Exe;
            ProcessusPara = Parameters;
            // -1 means no exit code yet; only an exit code of 0 later counts as TERMINATED.
            ErrorReturned = -1;

            _ProcessusInfo = new ProcessStartInfo();
            _ProcessusInfo.CreateNoWindow = false;
            // Output redirection needs UseShellExecute off; both settings are required for
            // StandardOutput to be readable in DoWork.
            _ProcessusInfo.RedirectStandardOutput = true;
            _ProcessusInfo.UseShellExecute = false;
            _ProcessusInfo.FileName = Exe;
            _ProcessusInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _ProcessusInfo.Arguments = Parameters;


            _BWTCPread = new BackgroundWorker();
            _BWTCPread.WorkerReportsProgress = false;
            _BWTCPread.WorkerSupportsCancellation = true;
            _BWTCPread.DoWork += new DoWorkEventHandler(Processus_DoWork);
            _BWTCPread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Processus_RunWorkerCompleted);

            ope = OPERATION_RESULT.IDLE;
        }

        public void Start()
        {
            ope = OPERATION_RESULT.STARTED;
            _BWTCPread.RunWorkerAsync();
            Running = true;
        }

        private void Processus_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            _process_exit = false;
            ErrorReturned = -1;

            _Processus = new System.Diagnostics.Process();
            _Processus.StartInfo = _ProcessusInfo;
            _Processus.Exited += new EventHandler(_Processus_Exited);
            // Exited is raised only when EnableRaisingEvents is set, and it is set before Start so
            // that a fast exit is not missed.
            _Processus.EnableRaisingEvents = true;
            _Processus.Start();

            using (StreamReader sr = _Processus.StandardOutput)
            {
                // ReadToEnd blocks until the program closes its output, draining the pipe so the
                // program cannot stall on a full buffer.
                output = sr.ReadToEnd();
            }

            // Polls every 500 ms until the exit handler has run, so ErrorReturned holds the real
            // exit code before completion.
            while (!worker.CancellationPending && !_process_exit)
            {
                Thread.Sleep(500);
            }
        }
        private void _Processus_Exited(Object obj, EventArgs e)
        {
            ErrorReturned = _Processus.ExitCode;
            _process_exit = true;
            // This TERMINATED is provisional; the completion handler replaces it with ERROR when
            // the exit code is not 0.
            ope = OPERATION_RESULT.TERMINATED;
        }


        void Processus_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Running = false;
            if (e.Cancelled)
            {
                Interrupted = true;
                ope = OPERATION_RESULT.CANCELED;
            }
            else if (e.Error != null)
            {
                // Reached when DoWork threw, for example when the program could not be started.
                ope=OPERATION_RESULT.ERROR;
                ErrorReturned = -1;
            }
            else if (ErrorReturned==0)
            {
                ope = OPERATION_RESULT.TERMINATED;
            }
            else
            {
                ope = OPERATION_RESULT.ERROR;
            }


            if (_ProcessusCompleted!=null)
            {
                _ProcessusCompleted(ProcessusName, ope, output);
            }
        }

        public void Stop()
        {
           // Killing the process raises Exited, which ends the polling loop and leads to the
           // normal completion path, reported as ERROR unless the exit code is 0.
           if (_Processus != null && !_Processus.HasExited)
            {
                _Processus.Kill();
            }
        }
    }
}
