/*
 * Runs an external program, registered under an alias, as one step of a test plan. compileCommand
 * parses one script line into a timeout operand, an alias and an argument string. executeCommand
 * later expands variables, resolves the alias to a path, starts the program on a worker task and
 * blocks until it finishes. ApplicationExecute, the Exited handler and the kill timer share one
 * TWaitExecutionCompleted instance and a ManualResetEventSlim: the handlers write the result and
 * release the waiting task. compileCommand must succeed before executeCommand, which relies on the
 * fields it fills.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Timers;

namespace DataTestPlan
{
    /// <summary>
    /// A leaf command: it has no children, so the child-related ICommand members return nothing or
    /// ignore their input.
    /// </summary>
    class TComApplicationExecute : TLogTestPlan, ICommand, IDisposable
    {
        #region Data struct

        /// <summary>
        /// Carries the resolved path, expanded arguments, timeout and outcome between
        /// executeCommand, the worker task and the event handlers; a new instance is made for each
        /// execution, so Result starts at 0.
        /// </summary>
        public class TWaitExecutionCompleted
        {
            public String   ApplicationName { get; set; }
            public String   ApplicationArguments { get; set; }
            /// <summary>
            /// Passed as the System.Timers.Timer interval, so it is in milliseconds; a positive
            /// value arms the kill timer, zero starts the program without waiting, and a negative
            /// value waits with no limit.
            /// </summary>
            public int      TimeOutBeforeKillApllication { get; set; }
            /// <summary>
            /// Holds the process exit code, or -1 when the file is missing or the kill timer fired;
            /// it stays 0 when the run is not waited for.
            /// </summary>
            public int      Result { get; set; }
        };

        #endregion

        #region field

        //Formatted string or enum
        private static string[] vecMessage = new string[]
        {
            "Exception in function TComApplicationExecute:compileCommand: [{0}]",
            "Exception in function TComApplicationExecute:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "APPLICATION_EXECUTE [Application Name],[parameters]",
            "Executing command [APPLICATION_EXECUTE {0},{1}]"
        };

        /// <summary>
        /// Each value indexes vecMessage, so it must match the position of its format string in
        /// that array.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND   =0,     //Class name:function name : Exception message
            E_EXC_EXECUTE_COMMAND   =1,     //Class name:function name : Exception message
            E_ERR_SYNTAX            =2,     //Syntax error
            E_INFO_APPLICATION_EXECUTE=3,   //Application execute parameter
            E_INFO_EXECUTE_COMMAND  = 4     //Executing command
        };

        //Implicit private
        string                          ApplicationName;
        string                          ApplicationNameArgument;
        /// <summary>
        /// Kept as IntOrVar so the timeout can be a literal or a variable; its number is resolved
        /// only at execution time.
        /// </summary>
        IntOrVar                        ApplicationTMO;
        /// <summary>
        /// Created only for a nonzero timeout; set by Processus_Exited or Texe_Elapsed to release
        /// ApplicationExecute.
        /// </summary>
        System.Threading.ManualResetEventSlim EventApplicationTerminated;
        ProcessStartInfo                ProcessusInfo;
        Process                         Processus;
        TWaitExecutionCompleted         EWC;
        /// <summary>
        /// Kill timer, created only when the timeout is positive.
        /// </summary>
        System.Timers.Timer             Texe;

        ICommand objParentCommand;

        //Local member
        int nIndexRow;
        /// <summary>
        /// Name of the root test, sent with progress reports so the UI highlights the line in the
        /// right test.
        /// </summary>
        string strNameTest;
        #endregion

        

        /// <summary>
        /// The log tab is registered only when one is supplied; nIndexRow stays 0 until
        /// compileCommand succeeds.
        /// </summary>
        public TComApplicationExecute(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
                setTabControlLog(tabControlLogIn);

            objParentCommand = objParentCommandIn;

            nIndexRow       = 0;
            strNameTest     = strNameRootCommandIn;
        }

        #region ICommand Members
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }
        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommandTest.E_CMD_APPLICATION_EXECUTE];
        }
        /// <summary>
        /// Children are ignored because this command never contains others.
        /// </summary>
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
        #endregion

        public int getIdCommand()
        {
            return (int)TTest.ECommandTest.E_CMD_APPLICATION_EXECUTE;
        }

        public string getKey()
        {
            return "";
        }
       
        /// <summary>
        /// Utility function to split Command in the elementar action and store in a vector
        /// </summary>
        /// <param name="vecTotContentCommand">lines to parse</param>
        /// <returns>operation result </returns>
        public bool compileCommand(String[] vecTotContentCommand,ref int nIndexCurr)
        {
            bool bOk=false;
            try
            {
                String strContentCommandIn = vecTotContentCommand[nIndexCurr];
                // Removes the command tag wherever it occurs in the line, leaving only the
                // comma-separated operands.
                strContentCommandIn = strContentCommandIn.Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_CMD_APPLICATION_EXECUTE], "");
                strContentCommandIn = strContentCommandIn.Trim();
                try
                {
                    // Example: operands "5000, tool, -x, -y" split into four parts: the timeout
                    // "5000", the alias " tool" and two argument parts; empty parts from adjacent
                    // commas are dropped.
                    String[] vecPar = strContentCommandIn.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Fewer than two operands means the timeout or the alias is missing, which is
                    // reported as a syntax error.
                    if (vecPar.Length < 2)
                    {
                        bOk = false;
                    }
                    else
                    {
                        try
                        {
                            ApplicationTMO = new IntOrVar(vecPar[0]);
                            bOk = ApplicationTMO.IsOK;
                            if (!bOk)
                                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
                                vecPar[0] + "Application time out error"), true);
                        }
                        catch (Exception)
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
                                vecPar[0] + "Application time out error"), true);
                            // This path returns without the syntax-error build log entry written
                            // below.
                            return false;
                        }
                        if(bOk)
                        { 
                            ApplicationName = vecPar[1].Trim();
                            if (vecPar.Length >= 3)
                            {
                                // Arguments are taken as the raw text after the second comma, so
                                // commas inside them survive: for "5000, tool, -x, -y" the second
                                // comma is at index 10 and the arguments become " -x, -y".
                                int indSec = strContentCommandIn.Trim().IndexOf(',');

                                indSec = strContentCommandIn.Trim().IndexOf(',', indSec + 1);
                                
                                ApplicationNameArgument = strContentCommandIn.Trim().Substring(indSec + 1);
                            }
                            else
                            {
                                ApplicationNameArgument = "";
                            }
                        }
                    }
                    if (bOk)
                    {
                        // The command occupies one line, so the row is recorded and the caller's
                        // index moves past exactly one line.
                        nIndexRow = nIndexCurr;
                        ++nIndexCurr;
                        bOk = true;
                    }
                }
                catch (Exception)
                {
                    bOk = false;
                }
                // On failure nIndexCurr was not advanced, so nIndexCurr + 1 is the 1-based number
                // of the failing line.
                if (!bOk)
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                        nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
            }
            catch (Exception exc)
            {
                bOk = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
                    exc.Message), true);
            }
            return bOk;
        }

        /// <summary>
        /// Get the index of the line the command has been found
        /// </summary>
        /// <returns>index of the command line</returns>
        public int getIndexRowStartCommand()
        {
            // Start and end row are the same because the command spans one line.
            return nIndexRow;
        }
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        /// <summary>
        /// Run the registered application with its arguments and wait for its termination
        /// </summary>
        /// <param name="objFormTestPlanIn">form executing the test plan</param>
        /// <returns>false in case of error</returns>
        public bool executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool result = false;
            AlraLio.TProgressChangedUserState changedUserState;
            string strCounterParentLoop = "";
            
            try
            {
                //Be sure the STOP_TEST has been pressed or the node was the cause of the interruption
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending &&
                    !Tools.AppSettings.AbortTest)
                {
                    // Reached only when the test is not being cancelled or aborted; otherwise
                    // result stays false and nothing is logged.
                    changedUserState = new AlraLio.TProgressChangedUserState();
                    changedUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                              strNameTest,
                                              nIndexRow);
                    // Asks the UI thread to highlight this command's line in the test editor.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, changedUserState);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND],
                       Tools.TVariablePool.Inst().ReplaceVariable(ApplicationName), Tools.TVariablePool.Inst().ReplaceVariable(ApplicationNameArgument)), true);
                        
                    // The alias is looked up after variable replacement, while the error message
                    // shows the unexpanded name.
                    if (!Tools.AppSettings.AppApplicationAlias.ContainsKey(Tools.TVariablePool.Inst().ReplaceVariable(ApplicationName)))
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                "Application [" + ApplicationName + "] is not registered"), true);
                        return false;
                    }
                    EWC = new TWaitExecutionCompleted();

                    string strPath = Tools.AppSettings.AppApplicationAlias[Tools.TVariablePool.Inst().ReplaceVariable(ApplicationName)];
                    EWC.ApplicationName = strPath;
                    EWC.ApplicationArguments = Tools.TVariablePool.Inst().ReplaceVariable(ApplicationNameArgument);
                    int refTM;
                    // GetNumValue resolves the timeout, possibly from a variable; if that fails,
                    // result stays false and the error branch logs it.
                    result = ApplicationTMO.GetNumValue(out refTM);
                    if (result)
                    { 
                        EWC.TimeOutBeforeKillApllication = refTM;
                        // The program is run on a pool task, but WaitAll blocks here until
                        // ApplicationExecute returns, so executeCommand remains synchronous for
                        // its caller.
                        System.Threading.Tasks.Task<TWaitExecutionCompleted> task = System.Threading.Tasks.Task<TWaitExecutionCompleted>.Factory.StartNew(
                            () =>
                            {
                                return ApplicationExecute();
                            }
                        );
                        System.Threading.Tasks.Task.WaitAll(task);

                        getCounterParentLoop(ref strCounterParentLoop);

                        getParentTestCommand();

                        // Any nonzero result fails the step, including -1 for a missing file or a
                        // timeout kill, unless the variable IgnoreApplicationResult exists and
                        // evaluates greater than 0; in that case a log entry is written and the
                        // step passes.
                        if (EWC.Result != 0)
                        {
                            if (Tools.TVariablePool.Inst().Exist("IgnoreApplicationResult") &&
                                Tools.TVariablePool.Inst().Evaluate("IgnoreApplicationResult", "> 0") == true)
                            {
                                //Critical applications must be not ignored!!!
                                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                    "Application [" + EWC.ApplicationName + "] returned error but ignored" + EWC.Result), true);
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                            result = true;
                    }
                    else
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                        "Cannot extract time out timer"), true);
                    }
                }
            }
            catch (Exception exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],
                                exc.Message), true);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Basic function to start an OS application and to wait the termination
        /// </summary>
        /// <returns></returns>
        private TWaitExecutionCompleted ApplicationExecute()
        {
            // Quotes are stripped only for the existence check; FileName below keeps the path as
            // registered.
            if (!File.Exists((EWC.ApplicationName).Replace("\"", "")))
            {
                EWC.Result = -1;
                return EWC;
            }

            ProcessusInfo                   = new ProcessStartInfo();

            //Put this flag to true if and only if the WindowStyle is equeal to ProcessWindowStyle.Normal
            ProcessusInfo.CreateNoWindow    = false;
            // With shell execution off, FileName is started directly as an executable and its exit
            // code is available to the Exited handler.
            ProcessusInfo.UseShellExecute   = false;
            ProcessusInfo.FileName          = EWC.ApplicationName;
            
            //Application in hidden mode
            ProcessusInfo.WindowStyle       = ProcessWindowStyle.Hidden;
            ProcessusInfo.Arguments         = EWC.ApplicationArguments;

            Processus                       = new Process();
            Processus.StartInfo             = ProcessusInfo;
            Processus.Exited                += Processus_Exited;
            // Without this flag the Exited event would not be raised, and a waiting run would
            // never be released.
            Processus.EnableRaisingEvents   = true;
            // Example: a timeout of 5000 arms a 5000 ms timer and waits; 0 creates neither timer
            // nor event and returns at once with Result 0; -1 creates only the event and waits
            // until the program exits.
            if (ApplicationTMO.NumValue() > 0)
            {
                Texe                            = new System.Timers.Timer(EWC.TimeOutBeforeKillApllication);
                Texe.Elapsed                    += Texe_Elapsed;
                Texe.Enabled                    = true;
            }
            // The event is created before Start so that an immediate exit finds it ready to set.
            if (ApplicationTMO.NumValue() != 0)
                EventApplicationTerminated = new System.Threading.ManualResetEventSlim();
            Processus.Start();
            if (ApplicationTMO.NumValue() != 0)
            {
                // Blocks the worker task until Processus_Exited or Texe_Elapsed sets the event.
                EventApplicationTerminated.Wait();
            }
            return EWC;
        }

        /// <summary>
        /// Runs on a timer thread when the timeout expires: it tries to kill the process and logs a
        /// failure to do so rather than letting it escape.
        /// </summary>
        private void Texe_Elapsed(object obj, EventArgs e)
        {
            try
            {
                Processus.Kill();
            }
            catch (Exception exc)
            {
                TLogTestPlan.log.SetError("Texe_Elapsed: " + exc.ToString());
            }
            // Marks the run as failed and releases the task waiting in ApplicationExecute.
            EWC.Result = -1;
            EventApplicationTerminated.Set();
        }

        /// <summary>
        /// Raised when the process ends, whether it exits on its own or is killed.
        /// </summary>
        private void Processus_Exited(object obj, EventArgs e)
        {
            EWC.Result = Processus.ExitCode;
            // These guards mirror the creation conditions in ApplicationExecute: the timer exists
            // only for a positive timeout and the event only for a nonzero one.
            if(EWC.TimeOutBeforeKillApllication>0)
                Texe.Enabled = false;
            if (EWC.TimeOutBeforeKillApllication != 0)
                EventApplicationTerminated.Set();
        }

        /// <summary>
        ///  Search for the parent test command
        /// </summary>
        /// <returns>Return the pointer to the parent command</returns>
        TTest getParentTestCommand()
        {
            ICommand objCommand;
            TTest parentTest = null;

            objCommand = this;
            // Walks up the parent chain and stops at the first ancestor whose tag is empty,
            // casting it to TTest; returns null if the chain ends first.
            while ((objCommand = objCommand.getParentCommand()) != null)
            {
                if (objCommand.getTagCommand() == "")
                {
                    parentTest = (TTest)objCommand;
                    break;
                }
            }
            return parentTest;
        }
        /// <summary>
        ///  Search for the parent loop  command finiding strCounterLoop
        /// </summary>
        /// <param name="strCounterLoopInOut">the string which will be filled up </param>
        void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objCommand;
            TComLoop parentLoop = null;
            // Cleared first so the caller gets an empty string when there is no enclosing loop.
            strCounterLoopInOut = "";
            objCommand = this;
            while ((objCommand = objCommand.getParentCommand()) != null)
            {
                if (objCommand.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommandTest.E_CMD_LOOP])
                {
                    parentLoop = (TComLoop)objCommand;
                    // Each loop ancestor's counter is prepended, so outer loops come first: inner
                    // counter 2 and outer counter 3 give "2" and then "32", with no separator.
                    strCounterLoopInOut = string.Format("{0}{1}", parentLoop.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }



        #region IDisposable Members

        bool disposed;
        /// <summary>
        /// Managed resources are released only when called from Dispose(); repeated calls do
        /// nothing once disposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    //Free other state (managed objects).
                    if (Processus != null)
                    {
                        Processus.Dispose();
                        Processus = null;
                    }
                    if (Texe != null)
                    {
                        Texe.Dispose();
                        Texe = null;
                    }
                    if(EventApplicationTerminated != null)
                    {
                        EventApplicationTerminated.Dispose();
                        EventApplicationTerminated = null;
                    }
                }
            }
            // Set even when no resources were held, so later calls skip the release.
            this.disposed = true;
        }

        /// <summary>
        /// Suppresses finalization because all resources have already been released by
        /// Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
