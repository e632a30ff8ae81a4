/*
 * Implements the WAITFIX command. compileCommand parses one millisecond value from a script line.
 * executeCommand sets that value on every device in the form's list of non-failed devices and runs
 * each device's waitFixDevice concurrently, then waits for all of them. Afterwards each device's
 * result is written to the run log, and a line with the milliseconds, the enclosing loop counters
 * and a sentence returned by the device is appended to that device's test log file. The command
 * succeeds when at least one device ends without TestPlanFailure; the device list is refreshed
 * before and after the run.
 */
namespace AlraLio.DataTestPlan
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using AlraLio.Data;
    using AlraLio.Utils;

    /// <summary>
    /// Command Wait Fix
    /// </summary>
    class TComWaitFix : TLogTestPlan, ICommand
    {
        /// <summary>
        /// vecMessage
        /// </summary>
        private static String[] vecMessage                  = {"Exception in function TComWaitFix:compileCommand: [{0}]",
                                                               "Exception in function TComWaitFix:executeCommand: [{0}]",
                                                               "Syntax error at line [{0}]:[{1}]",
                                                               "Fix Device [{0}]: [{1}] ms",
                                                               "Executing command [WAITFIX {0}]",
                                                               "WAITFIX Timeout "};

        /// <summary>
        /// EVecMessage
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND          = 0,
            E_EXC_EXECUTE_COMMAND          = 1,
            E_ERR_SYNTAX                   = 2,     
            E_INFO_FIX_DEVICE              = 3,
            E_INFO_EXECUTE_COMMAND         = 4,
            /// <summary>
            /// Each value indexes vecMessage, so this order must match the format strings above.
            /// </summary>
            E_INFO_EXECUTE_ERROR           = 5,
        };
      
        /// <summary>
        /// nMsWaitFix
        /// </summary>
        private Int32 nMsWaitFix;

        /// <summary>
        /// objParentCommand
        /// </summary>
        private ICommand objParentCommand;

        /// <summary>
        /// nIndexRow
        /// </summary>
        private Int32 nIndexRow;

        /// <summary>
        /// strNameTest
        /// </summary>
        private String strNameTest;

        /// <summary>
        /// Constructor
        /// </summary>
        public TComWaitFix(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Set tabControlLog
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }

            // The timeout and row stay 0 until compileCommand parses a line.
            this.nMsWaitFix       = 0;           
            this.objParentCommand = objParentCommandIn;
            this.nIndexRow        = 0;
            // The root test name is sent with nIndexRow in every highlight request from
            // executeCommand.
            this.strNameTest      = strNameRootCommandIn;
        }

        /// <summary>
        /// getParentCommand
        /// </summary>
        public ICommand getParentCommand()
        {
            return this.objParentCommand;
        }

        /// <summary>
        /// getTagCommand
        /// </summary>
        public String getTagCommand()
        {
            // The tag is the keyword removed by compileCommand; getIdCommand returns the index of
            // the same table entry.
            return TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFIX_TC];
        }

        /// <summary>
        /// addCommandChild
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            // Not used
        }

        /// <summary>
        /// getNumCommandChild
        /// </summary>
        public Int32 getNumCommandChild()
        {
            // Not used
            return 0;
        }

        /// <summary>
        /// getCommandAt
        /// </summary>
        /// <param name="nIndexCommand"></param>
        /// <returns></returns>
        public ICommand getCommandAt(Int32 nIndexCommand)
        {
            // Not used.
            return null;
        }

        /// <summary>
        /// getIdCommand
        /// </summary>
        /// <returns></returns>
        public Int32 getIdCommand()
        {
            return (Int32)TTest.EVecCommandTest.E_WAITFIX_TC;
        }

        /// <summary>
        /// getKey
        /// </summary>
        /// <returns></returns>
        public String getKey()
        {
            // Not used.
            return "";
        }

        /// <summary>
        /// compileCommand
        /// </summary>
        public Boolean compileCommand(String[] vecTotContentCommand, ref Int32 nIndexCurr)
        {
            Boolean bRet;

            bRet = false;

            try
            {
                String strTmp;

                // Get line at current index.
                strTmp = vecTotContentCommand[nIndexCurr];

                // Remove WAITFIX key.
                strTmp = strTmp.Replace(TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFIX_TC],"");
                // The keyword is removed wherever it occurs, and the remainder is trimmed, so only
                // the millisecond argument should be left.
                strTmp = strTmp.Trim();

                // -------------------------------------------//
                // Try to parse to uint32
                // -------------------------------------------//

                try
                {
                    // Convert.ToUInt32 throws on empty, negative or non-numeric text, and the
                    // inner catch turns that into a syntax error; "0" is accepted.
                    this.nMsWaitFix = (Int32)Convert.ToUInt32(strTmp);
                    // The row and the caller's index advance only after a successful parse.
                    this.nIndexRow  = nIndexCurr;
                            
                    // Next index
                    nIndexCurr = nIndexCurr + 1;

                    // Todos los parametros son correctos
                    bRet = true;
                }
                catch(Exception)
                {
                    bRet = false;
                }

                // -------------------------------------------//
                // Syntax error
                // -------------------------------------------//

                if (!bRet)
                {
                    // nIndexCurr was not advanced on failure, so nIndexCurr+1 is the 1-based line
                    // number, shown with the raw line.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_ERR_SYNTAX],(nIndexCurr+1),vecTotContentCommand[nIndexCurr]),true);
                }
            }
            catch(Exception e)
            {
                bRet = false;
                // This catch covers failures outside the number parse, such as nIndexCurr lying
                // outside the array.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_EXC_COMPILE_COMMAND],e.Message),true);
            }

            return bRet;
        }

        /// <summary>
        /// getIndexRowStartCommand
        /// </summary>
        public Int32 getIndexRowStartCommand()
        {
            // A WAITFIX occupies one line, so start and end row are the same stored row.
            return this.nIndexRow;
        }

        /// <summary>
        /// getIndexRowEndCommand
        /// </summary>
        public Int32 getIndexRowEndCommand()
        {
            return this.nIndexRow;
        }

        /// <summary>
        /// executeCommand
        /// </summary>
        public Boolean executeCommand(FormTestPlan objFormTestPlanIn)
        {
            Boolean bRet;

            bRet = false;

            try
            {
                // A pending cancellation or AbortTest skips the device wait; false is returned,
                // and the list is still refreshed at the end.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AlraLio.AppSettings.AbortTest )
                {             
                    // Highlight command
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest,this.nIndexRow });
                    // The percentage is 0; the state object carries the highlight request with the
                    // test name and row.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                               
                    // Info           
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_COMMAND],this.nMsWaitFix),true);
  
                    // The list is refreshed before its Count sizes the task array. The result loop
                    // later pairs task i with list entry i, so the list must not change in
                    // between.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    Task<TWaitFixRet>[] vecTask = new Task<TWaitFixRet>[objFormTestPlanIn.LstDeviceNotFailed.Count];
                    
                    for (int i = 0; i < objFormTestPlanIn.LstDeviceNotFailed.Count; i++)
                    {
                        // The timeout is stored on each device through MsWaitFix before its task
                        // starts, because waitFixDevice takes no arguments.
                        objFormTestPlanIn.LstDeviceNotFailed[i].MsWaitFix = nMsWaitFix;

                        // One task per device runs waitFixDevice concurrently; each yields a
                        // TWaitFixRet with the device name, a millisecond value and a sentence
                        // string.
                        vecTask[i] = Task<TWaitFixRet>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[i].waitFixDevice);
                    }
                    
                    // Blocks until all device tasks end. A throwing task makes WaitAll raise an
                    // AggregateException, which the outer catch logs, returning false. An empty
                    // device list means nothing is waited on.
                    Task.WaitAll(vecTask);

                    String strCounterParentLoop = "";
                    // The loop counters are computed once, after all waits, and reused for every
                    // device's file line.
                    this.getCounterParentLoop(ref strCounterParentLoop);

                    // Save info log
                    TTest objParentTest = this.getParentTestCommand();

                    // The result turns true once any device is not flagged with TestPlanFailure;
                    // with no devices it stays false.
                    bRet = false;
                    for (int i = 0; i < vecTask.Length; i++)
                    {   
                        //Comprobamos si es por tiempo o se ha abortado
                        if (objFormTestPlanIn.LstDeviceNotFailed[i].TestPlanFailure)
                        {
                            // A flagged device gets the timeout message, but processing continues,
                            // so it still gets an info line and a file entry below.
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_ERROR],vecTask[i].Result.strDeviceName),true);
                        }
                        else
                        {
                            bRet = true;
                        }

                        // Info            
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_INFO_FIX_DEVICE],vecTask[i].Result.strDeviceName,vecTask[i].Result.nMsWaitFix),true);

                        // Log Device
                        if (objParentTest != null)
                        {
                            // The device's own test log file is looked up by name on the parent
                            // test; a null stream skips the write.
                            FileStream objFileStreamTestLog = objParentTest.getDeviceTestLogFile(vecTask[i].Result.strDeviceName);

                            if (objFileStreamTestLog != null)
                            {
                                // For example, 1200 ms inside loops with counters 2 and 3 gives
                                // "Ms [1200] Loop [23] Sentence [...]", with the returned sentence
                                // inserted as is.
                                String                strInfoLog = String.Format("Ms [{0}] Loop [{1}] Sentence [{2}] \r\n",vecTask[i].Result.nMsWaitFix,
                                                                                                                         strCounterParentLoop, 
                                                                                                                         vecTask[i].Result.strGPGGASentence);
                                // Encoding.ASCII turns any non-ASCII character, including any in
                                // the sentence, into '?'.
                                Byte[] vecBytesLogInfo     = Encoding.ASCII.GetBytes(strInfoLog);

                                // Save snapshot
                                objFileStreamTestLog.Write(vecBytesLogInfo,0,vecBytesLogInfo.Length);
                            }
                        }
                    }               
                }
            }
            catch(Exception e)
            {
                // Info            
                writeRunLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitFix.vecMessage[(Int32)EVecMessage.E_EXC_EXECUTE_COMMAND],e.Message),true);
                // Any exception from the waits or the logging makes the command fail, even if some
                // devices succeeded.
                bRet = false;
            }

            // This call sits outside the try, so the device list is refreshed after every
            // execution, whether it was cancelled, threw or completed.
            objFormTestPlanIn.RefreshDeviceAvailable();
            return bRet;
        }

        /// <summary>
        /// getParentTestCommand
        /// </summary>
        private TTest getParentTestCommand()
        {
            ICommand objParent;
            TTest    objParentTest = null;

            objParent = this;

            // Walks up the parents until the first ancestor with an empty tag, which is cast to
            // TTest. A null result skips per-device file logging; a failed cast throws into
            // executeCommand's catch.
            while ((objParent = objParent.getParentCommand()) != null && objParentTest == null)
            {
                if (objParent.getTagCommand() == "")
                {
                    objParentTest = (TTest)objParent;
                }
            }

            return objParentTest;
        }

        /// <summary>
        /// getCounterParentLoop
        /// </summary>
        private void getCounterParentLoop(ref String strCounterLoopInOut)
        {
            ICommand objParent;
            TComLoop objLoop = null;

            // Reset first, so a command outside any loop yields an empty string.
            strCounterLoopInOut = "";

            objParent = this;

            // The walk runs to the root, so every enclosing loop contributes its counter.
            while ((objParent = objParent.getParentCommand()) != null)
            {
                if (objParent.getTagCommand() == TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_LOOP])
                {
                    objLoop             = (TComLoop)objParent;
                    // Outer loops are reached later and prepended, giving outermost-to-innermost
                    // counters with no separator, for example "23".
                    strCounterLoopInOut = String.Format("{0}{1}",(objLoop.ExecLoopCounter),strCounterLoopInOut);
                }
            }
        }
    }
}
