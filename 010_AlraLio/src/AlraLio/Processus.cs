/*
 * Runs an external executable on a BackgroundWorker thread, captures its standard output and
 * reports the result through the _ProcessusCompleted event. Start launches the worker.
 * Processus_DoWork starts the process, reads stdout to the end, then polls every 500 ms until the
 * Exited handler sets a flag or cancellation is requested. Processus_RunWorkerCompleted clears
 * Running and raises the event with the name, interruption flag, exit code and captured text.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Threading;

namespace AlraLio
{
     class Processus
    {
        public delegate void ProcessusCompleted(string ProcessusName, Boolean Interrupted, int ErrorReturned, String StdOutput);

        public event ProcessusCompleted _ProcessusCompleted;

        public int ErrorReturned { get; set; }
        public Boolean Interrupted { get; set; }
        public Boolean Running { get; set; }
        public String ProcessusName { get; set; }
        public String ProcessusExe { get; set; }
        public String ProcessusPara { get; set; }

        private BackgroundWorker _BWTCPread = null;
        private Process _Processus = null;
        private ProcessStartInfo _ProcessusInfo = null;
        private bool _process_exit = false;
        private String output = String.Empty;

        public Processus(string Name, string Exe, string Parameters)
        {
            this.ProcessusName = Name;
            this.ProcessusExe = Exe;
            this.ProcessusPara = Parameters;
            // -1 means no exit code has been received yet; it is also set to -1 when the worker
            // ends with an error.
            this.ErrorReturned = -1;


            _ProcessusInfo = new ProcessStartInfo();
            _ProcessusInfo.CreateNoWindow = false;
            // Redirecting standard output requires UseShellExecute to be false, so FileName must
            // name an executable that can be started directly.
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
        }
        public void Start()
        {
            // RunWorkerAsync throws InvalidOperationException while a previous run is still busy,
            // so an instance runs one process at a time.
            _BWTCPread.RunWorkerAsync();
            Running = true;
        }

        private void Processus_DoWork(object sender, DoWorkEventArgs e)
        {

            BackgroundWorker worker = sender as BackgroundWorker;
            _process_exit = false;
            this.ErrorReturned = -1;
            _Processus = new Process();
            _Processus.StartInfo = _ProcessusInfo;
            // Exited fires only with EnableRaisingEvents set. Its handler stores the exit code and
            // sets the flag that the loop below waits on.
            _Processus.Exited += _Processus_Exited;
            _Processus.EnableRaisingEvents = true;
            _Processus.Start();

            // ReadToEnd blocks until the process closes its output. Draining the redirected pipe
            // this way keeps the child from stalling on a full buffer.
            using (StreamReader output_st = _Processus.StandardOutput)
            {
                output = output_st.ReadToEnd();
            }

            // The loop keeps waiting after the output ends because Exited, which supplies the exit
            // code, can arrive later.
            while ((!worker.CancellationPending) && (!_process_exit) )
            {
                Thread.Sleep(500);
            }
        }


        void _Processus_Exited(object obj, EventArgs e)
        {
            this.ErrorReturned = this._Processus.ExitCode;
            _process_exit = true;
        }


        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured by RunWorkerAsync,
        /// so a caller that started the worker on the UI thread receives the event there.
        /// </summary>
        void Processus_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Running = false;
            if (e.Cancelled)
            {
                Interrupted = true;
            }
            else if (e.Error != null)
            {
                ErrorReturned = -1;
            }
            if (this._ProcessusCompleted != null)
            {

                _ProcessusCompleted(this.ProcessusName, Interrupted, ErrorReturned, output);

            }
        }

        public void Stop()
        {
            // Requires a prior Start whose worker has already created _Processus. Killing the
            // process makes Exited fire, which ends the worker's wait loop.
            if (!_Processus.HasExited)
            {
                _Processus.Kill();                
            }
        }

    }
}
