/*
 * Runs a registered external program as one step of a test plan, taking a timeout, an application
 * alias and an optional argument string from a single script line. compileCommand parses that line
 * into fields, and executeCommand later resolves the alias, replaces variables and blocks on a
 * worker task running ApplicationExecute. That task starts the process and, for a nonzero timeout,
 * waits on a ManualResetEventSlim that is set by the Exited handler or by the kill timer. All of
 * these share the EWC record, whose Result decides whether the step passes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.IO;


namespace AlraLio.DataTestPlan
{
    ///#######################################################################
    /// <summary>Class:TComApplicationExecute</summary>
    /// <remarks>
    /// <para>
    /// Purpose : execution of a registered external application
    /// Script   :
    ///           APPLICATION_EXECUTE [timeout],[application alias],[parameters]
    /// </para>
    /// </remarks>
    ///
    /// <seealso cref="TComApplicationExecute"/>
    ///#######################################################################

    class TComApplicationExecute : TLogTestPlan, ICommand, IDisposable
    {
        #region protected struct
        /// <summary>
        /// Shared record filled by executeCommand, read by the worker task and written by the
        /// Exited and timer handlers; Result is the exit code, or -1 when the file is missing or
        /// the kill timer fired.
        /// </summary>
        public class TWaitExecutionCompleted
        {
            public string ApplicationName { get; set; }   
	        public string ApplicationArguments { get; set; } 
            /// <summary>
            /// Taken from the parsed timeout and used as the System.Timers.Timer interval, so it is
            /// in milliseconds.
            /// </summary>
            public double TimeOutBeforeKillApllication { get; set; } 
            public int Result { get; set; }   
        }
        #endregion protected struct

        #region internal enum
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_APPLICATION_EXECUTE,
            E_INFO_EXECUTE_COMMAND            
        };
        #endregion internal enum

        #region internal const
        /// <summary>
        /// Indexed by casting an EVecMessage value, so the order of these strings must match the
        /// enum order.
        /// </summary>
        private static String[] vecMessage =
        {
            "Exception in function TComApplicationExecute:compileCommand: [{0}]",
            "Exception in function TComApplicationExecute:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "APPLICATION_EXECUTE [Application Name],[parameters]",
            "Executing command [APPLICATION_EXECUTE {0},{1}]"
        };
        #endregion internal const

        #region internal members        
        /// <summary>
        /// Alias as written in the script; it is looked up in AppApplicationAlias before any
        /// variable replacement.
        /// </summary>
        private String ApplicationName;
        /// <summary>
        /// Everything after the second comma of the script line, kept raw so that commas inside the
        /// arguments survive.
        /// </summary>
        private String ApplicationNameArgument;        
        /// <summary>
        /// Zero means start without waiting, a positive value arms the kill timer, and a negative
        /// value waits for exit with no timer.
        /// </summary>
        private double ApplicationTMO;
        /// <summary>
        /// Created only for a nonzero timeout; ApplicationExecute blocks on it until the process
        /// exits or is killed.
        /// </summary>
        private System.Threading.ManualResetEventSlim EventApplicationTerminated;
        private System.Diagnostics.ProcessStartInfo ProcessusInfo;
        private System.Diagnostics.Process Processus;
        private TWaitExecutionCompleted EWC;       
        private System.Timers.Timer Texe;
        #endregion internal members

        #region internal member data
        private ICommand objParentCommand;
        /// <summary>
        /// Script row of this command, used for highlighting and returned as both the start and end
        /// row because the command is one line.
        /// </summary>
        private int nIndexRow;        
        private String strNameTest;        
        #endregion internal member data

        #region constructors
        /// <summary>
        /// The log tab control is optional; the root command name is kept so the highlight request
        /// can say which test text to mark.
        /// </summary>
        public TComApplicationExecute(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }
            objParentCommand = objParentCommandIn;            
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;            
        }
        #endregion constructors

        #region ICommand Members

        public ICommand getParentCommand()
        {
            return this.objParentCommand;
        }

        public String getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_APPLICATION_EXECUTE];
        }

        public void addCommandChild(ICommand objCommandChild)
        {
        }

        public int getNumCommandChild()
        {
            return 0;
        }

        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }

        public int getIdCommand()
        {
            return (int)TTest.ECommandTest.E_COMMAND_APPLICATION_EXECUTE;
        }

        public String getKey()
        {
            return "";
        }

        /// <summary>
        /// Strips the command tag, splits the rest on commas dropping empty entries, and needs at
        /// least a timeout and an alias. For example the content 5000,Editor,a,b gives timeout
        /// 5000, alias Editor and arguments a,b. On success the row is stored and nIndexCurr moves
        /// to the next line; on failure it stays put and a syntax error is logged.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bReturn = false;
            try
            {
                String strContentCommand = vecTotContentCommand[nIndexCurr];
                strContentCommand = strContentCommand.Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_APPLICATION_EXECUTE], "");
                strContentCommand = strContentCommand.Trim();
                try
                {
                    String[] vecArg = strContentCommand.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                    if (vecArg.Length < 2)
                    {
                        bReturn = false;
                    }
                    else
                    {
                        try
                        {
                            // A timeout that is not a number is logged to the run log and returns
                            // at once, skipping the syntax error message below.
                            ApplicationTMO = double.Parse(vecArg[0]);
                        }
                        catch (Exception)
                        {
                            writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC,
                                        String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
                                                        vecArg[0] + "Application time out error"), true);
                            return false;
                        }
                        ApplicationName = vecArg[1].Trim();
                        if (vecArg.Length >= 3)
                        {
                            // Finds the second comma in the trimmed text so the argument string is
                            // cut from the original rather than rebuilt from the split parts.
                            int nIndexcomma = strContentCommand.Trim().IndexOf(',');
                            nIndexcomma = strContentCommand.Trim().IndexOf(',', nIndexcomma + 1);
                            ApplicationNameArgument = strContentCommand.Trim().Substring(nIndexcomma + 1);
                        }
                        else
                        {
                            ApplicationNameArgument = "";
                        }
                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bReturn = true;
                    }
                }
                catch (Exception)
                {
                    bReturn = false;
                }

                if (false == bReturn)
                {                    
                    // nIndexCurr was not advanced on failure, so adding one reports the failing
                    // line as a one-based number.
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR,
                                    String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                    nIndexCurr+1,
                                                    vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception e)
            {
                bReturn = false;                
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC,
                                String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
                                                e.Message), true);
            }
            return bReturn;
        }

        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }

        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        /// <summary>
        /// Returns false without logging when the test thread is cancelling or the test was
        /// aborted. Otherwise it highlights the row, runs the resolved program on a task and waits
        /// for it, so the calling thread is blocked until ApplicationExecute returns. Any
        /// exception, including one rethrown from Process.Start and wrapped by Task.WaitAll, is
        /// logged and yields false.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bReturn = false;
            TProgressChangedUserState objTProgressChangedUserState;
            String strCounterLoopInOut = "";

            try
            {
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (!AppSettings.AbortTest))
                {
                    /* Indicate the new command to highlight */
                    objTProgressChangedUserState = new TProgressChangedUserState();
                    objTProgressChangedUserState.setParam(new Object[] 
                    {    TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,                          
                                strNameTest,    
                                nIndexRow
                    });
                    // Sent through the worker's ReportProgress so the UI thread, not this thread,
                    // marks the current line.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objTProgressChangedUserState);

                    /* Command execution ... */				    
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], AppSettings.VarCol.ReplaceVariable(ApplicationName), AppSettings.VarCol.ReplaceVariable(ApplicationNameArgument)), true);

                    // An alias that is not registered fails the step before any process is
                    // created.
                    if (!AppSettings.AppApplicationAlias.ContainsKey(ApplicationName))
                    {
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC,
                                    String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                                    "Application [" + ApplicationName + "] is not registered"), true);
                        return false;
                    }

                    EWC = new TWaitExecutionCompleted();
                    string _ApplicationName = AppSettings.AppApplicationAlias[ApplicationName];
                    // Variables are replaced after the alias lookup, so the registered path itself
                    // may contain variables.
                    AppSettings.VarCol.ReplaceVariable(ref _ApplicationName);
                    EWC.ApplicationName = _ApplicationName;
                    string _ApplicationNameArgument = ApplicationNameArgument;
                    AppSettings.VarCol.ReplaceVariable(ref _ApplicationNameArgument);
                    EWC.ApplicationArguments = _ApplicationNameArgument;
                    EWC.TimeOutBeforeKillApllication = ApplicationTMO;
                    // The task reads EWC and ApplicationTMO from fields, which is why EWC must be
                    // fully filled before this line.
                    Task<TWaitExecutionCompleted> taskExamine = Task<TWaitExecutionCompleted>.Factory.StartNew(() => ApplicationExecute());
                    Task.WaitAll(taskExamine);
                   
                    /* Update CounterParentLoop */
                    getCounterParentLoop(ref strCounterLoopInOut);

                    /* Update parent TestPlan */
                    getParentTestCommand();

                    if (EWC.Result != 0)
                    {
                        // A nonzero result still passes when the IgnoreApplicationResult variable
                        // exists and evaluates above zero; the ignored code is logged.
                        if (AppSettings.VarCol.Exist("IgnoreApplicationResult") && AppSettings.VarCol.Evaluate("IgnoreApplicationResult", "> 0"))
                        {
                            writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC,
                                        String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                                        "Application [" + ApplicationName + "] returned error but ignored" + EWC.Result.ToString()), true);
                            bReturn = true;
                        }
                        else
                        {
                            bReturn = false;
                        }
                    }
                    else
                    {
                        bReturn = true;
                    }
                }

            }
            catch (Exception e)
            {
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC,
                            String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                            e.Message), true);
                bReturn = false;
            }                       
            return bReturn;
        }

        /// <summary>
        /// Returns EWC with Result -1 when no file exists at the path with double quotes removed,
        /// so quoted paths pass the check. With a zero timeout it returns right after starting the
        /// process, leaving Result at its default of zero unless the Exited handler has already
        /// written it.
        /// </summary>
        private TWaitExecutionCompleted ApplicationExecute()
        {
            if (File.Exists(EWC.ApplicationName.Replace("\"", "")))
            {
                ProcessusInfo = new System.Diagnostics.ProcessStartInfo();
                ProcessusInfo.CreateNoWindow = false;
                // With shell execution turned off, FileName must name an executable file rather
                // than a document to open.
                ProcessusInfo.UseShellExecute = false;
                ProcessusInfo.FileName = EWC.ApplicationName;
                ProcessusInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ProcessusInfo.Arguments = EWC.ApplicationArguments;

                Processus = new System.Diagnostics.Process();
                Processus.StartInfo = ProcessusInfo;
                Processus.Exited += new EventHandler(Processus_Exited);
                // Exited is raised only when EnableRaisingEvents is true, and both waiting modes
                // rely on that handler.
                Processus.EnableRaisingEvents = true;

                if (ApplicationTMO != 0)
                {
                    EventApplicationTerminated = new System.Threading.ManualResetEventSlim();
                }

                if (ApplicationTMO > 0)
                {
                    // The timer starts before the process, so its interval also covers the startup
                    // time.
                    Texe = new System.Timers.Timer(EWC.TimeOutBeforeKillApllication);
                    Texe.Elapsed += new System.Timers.ElapsedEventHandler(Texe_Elapsed);
                    Texe.Enabled = true;
                }

                try
                {
                    Processus.Start();
                }
                catch
                {
                    // Stops the kill timer so it cannot fire against a process that never started,
                    // then passes the failure up to executeCommand.
                    if (ApplicationTMO > 0) { Texe.Enabled = false; }
                    throw;
                }

                if (ApplicationTMO != 0)
                {
                    EventApplicationTerminated.Wait();
                }

                return EWC;
            }
            else
            {
                EWC.Result = -1;
                return EWC;
            }
        }

        /// <summary>
        /// Runs on a timer thread when the timeout passes. It kills the process, logs a failed kill
        /// through AppSettings.News instead of throwing, marks the result as -1 and releases the
        /// waiting task.
        /// </summary>
        private void Texe_Elapsed(object obj, EventArgs e)
        {
            try
            {
                Processus.Kill();
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.TEST_PLAN, "Texe_Elapsed: "+ex.ToString());
            }
            EWC.Result = -1;
            EventApplicationTerminated.Set();
        }

        /// <summary>
        /// Copies the exit code into EWC, stops the kill timer if one was armed, and releases the
        /// wait when a nonzero timeout created the event.
        /// </summary>
        private void Processus_Exited(object obj, EventArgs e)
        {
            EWC.Result = Processus.ExitCode;
            if (EWC.TimeOutBeforeKillApllication > 0) 
            {
                Texe.Enabled = false;
            }

            if (EWC.TimeOutBeforeKillApllication != 0) 
            {
                EventApplicationTerminated.Set();
            }
        }


        /// <summary>
        /// Get parent TestPlan
        /// </summary>
        /// <returns>Parent TestPlan</returns>
        private TTest getParentTestCommand()
        {
            // Climbs the parent chain from this command and stops at the first ancestor whose tag
            // is empty, which is cast to TTest; returns null if none is found.
            ICommand objCommand = this;
            TTest objReturn = null;

            while (((objCommand = objCommand.getParentCommand()) != null) && (objReturn == null))
            {
                if (objCommand.getTagCommand() == "")
                {
                    objReturn = (TTest)objCommand;
                }
            }
            return objReturn;
        }
        /// <summary>
        /// Get all loop counter
        /// </summary>
        /// <returns>Loop counter</returns>
        private void getCounterParentLoop(ref String strCounterLoopInOut)
        {
            // Walks every ancestor and prepends each loop's counter, so the outermost loop comes
            // first. For example, an outer loop at 2 around an inner loop at 3 gives "23".
            ICommand objCommand = this;
            TComLoop objTComLoop = null;
            strCounterLoopInOut = "";
            /* Detect all parent loop */
            while ((objCommand = objCommand.getParentCommand()) != null)
            {
                /* Loop command */
                if (objCommand.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_LOOP])
                {
                    objTComLoop = (TComLoop)objCommand;
                    strCounterLoopInOut = String.Format("{0}{1}", objTComLoop.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }

        #region Dispose
        // Flag: Has Dispose already been called? 
        bool disposed = false;

        // Public implementation of Dispose pattern callable by consumers. 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing.
            if (disposed)
                return;

            // Managed members are released only on an explicit Dispose and set to null so that
            // they are not released twice.
            if (disposing)
            {
                /* Dispose object if not null */
                if (this.Processus != null) { this.Processus.Dispose(); this.Processus = null; }
                if (Texe != null) { Texe.Dispose(); Texe = null; }
                if (this.EventApplicationTerminated != null) { this.EventApplicationTerminated.Dispose(); this.EventApplicationTerminated = null; }
                
            }


            disposed = true;
        }

        #endregion OF Dispose
        #endregion ICommand Members
    }
}
