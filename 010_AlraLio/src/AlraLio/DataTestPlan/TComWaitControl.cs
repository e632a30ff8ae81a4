/*
 * Implements the WAITFOR_CONTROL command. compileCommand parses a control identifier and a
 * millisecond value from one script line. executeCommand hands both to every device in the form's
 * list of non-failed devices and runs each device's waitForControl concurrently. It waits for all
 * of them, then logs each device's result and appends a line to that device's test log file. Two
 * parent-chain walks supply the enclosing test, for the log file, and the counters of enclosing
 * loops. The command succeeds when at least one device ends without TestPlanFailure; the device
 * list is refreshed before and after the run.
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
    /// Command Wait Control
    /// </summary>
    class TComWaitControl : TLogTestPlan, ICommand
    {
        /// <summary>
        /// vecMessage
        /// </summary>
        private static String[] vecMessage                  = {"Exception in function TComWaitControl:compileCommand: [{0}]",
                                                               "Exception in function TComWaitControl:executeCommand: [{0}]",
                                                               "Syntax error at line [{0}]:[{1}]",
                                                               "Wait Control [{0}]: [{1}] ms",
                                                               "Executing command [ WAITFOR_CONTROL {0} {1} ms]",
                                                               "WAITFOR_CONTROL time out"};

        /// <summary>
        /// EVecMessage
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND          = 0,
            E_EXC_EXECUTE_COMMAND          = 1,
            E_ERR_SYNTAX                   = 2,     
            E_INFO_WAITFOR_CONTROL       = 3,
            E_INFO_EXECUTE_COMMAND         = 4,
            /// <summary>
            /// Each value indexes vecMessage, so this order must match the format strings above.
            /// </summary>
            E_INFO_EXECUTE_ERROR           = 5,
        };
      
        /// <summary>
        /// nMsWaitForControl
        /// </summary>
        private Int32 nMsWaitForControl;
         /// <summary>
         /// Identifier taken from the first field of the script line and passed to every device in
         /// SetupWaitForControl; it is null until a compile succeeds.
         /// </summary>
         private String CommandID;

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
        public TComWaitControl(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Set tabControlLog
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }

            // The timeout and row stay 0 until compileCommand parses a line.
            this.nMsWaitForControl       = 0;           
            this.objParentCommand = objParentCommandIn;
            this.nIndexRow        = 0;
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
            return TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFOR_CONTROL_ECHO_MESSAGE];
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
            return (Int32)TTest.EVecCommandTest.E_WAITFOR_CONTROL_ECHO_MESSAGE;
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

                // Remove WAITFOR_CONTROL key.
                strTmp = strTmp.Replace(TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFOR_CONTROL_ECHO_MESSAGE],"");
                // The keyword is removed wherever it occurs, and only the remainder is trimmed,
                // not the line beforehand.
                strTmp = strTmp.Trim();

                // -------------------------------------------//
                // Try to parse fields
                // -------------------------------------------//

                try
                {
                    // The remainder is expected to be an identifier, a comma and a timeout. For
                    // example, "X, 3000" gives CommandID "X" and 3000 ms; any further fields are
                    // ignored.
                    String[] vecFields = strTmp.Split(',');

                    this.CommandID = vecFields[0].Trim();
                    // A line without a comma has a single field, so this indexing throws and the
                    // inner catch reports a syntax error.
                    String strNumber = vecFields[1];
                    // Convert.ToUInt32 accepts the space left after the comma but throws on empty,
                    // negative or non-numeric text.
                    this.nMsWaitForControl = (Int32)Convert.ToUInt32(strNumber);
                    // The row and the caller's index advance only after both fields parse, so a
                    // failed line keeps nIndexCurr on itself.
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
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_ERR_SYNTAX],(nIndexCurr+1),vecTotContentCommand[nIndexCurr]),true);
                }
            }
            catch(Exception e)
            {
                bRet = false;
                // This catch covers failures outside field parsing, such as nIndexCurr lying
                // outside the array.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_EXC_COMPILE_COMMAND],e.Message),true);
            }

            return bRet;
        }

        /// <summary>
        /// getIndexRowStartCommand
        /// </summary>
        public Int32 getIndexRowStartCommand()
        {
            // A WAITFOR_CONTROL occupies one line, so start and end row are the same stored row.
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
                // A pending cancellation or AbortTest skips the device wait entirely; false is
                // returned, and the device list is still refreshed at the end.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AlraLio.AppSettings.AbortTest )
                {             
                    // Highlight command
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest,this.nIndexRow });
                    // The percentage is 0; the state object carries the highlight request with the
                    // test name and row.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                               
                    // Info           
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_COMMAND],this.CommandID,this.nMsWaitForControl),true);
  
                    // The list is refreshed before its Count is read, so the task array matches
                    // the current non-failed devices. The result loop below pairs task i with list
                    // entry i, which relies on the list staying unchanged until then.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    Task<TWaitForControl>[] vecTask = new Task<TWaitForControl>[objFormTestPlanIn.LstDeviceNotFailed.Count];
                    
                    for (int i = 0; i < objFormTestPlanIn.LstDeviceNotFailed.Count; i++)
                    {
                        // Each device is given this command's identifier and timeout before its
                        // task starts.
                        objFormTestPlanIn.LstDeviceNotFailed[i].SetupWaitForControl(CommandID, nMsWaitForControl);

                        // One task per device runs waitForControl concurrently; each yields a
                        // TWaitForControl carrying the device name and a millisecond value.
                        vecTask[i] = Task<TWaitForControl>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[i].waitForControl);
                    }
                    
                    // Blocks until every device task has ended. If any task throws, WaitAll raises
                    // an AggregateException, and the outer catch logs it and returns false. With
                    // no devices the array is empty and nothing is waited on.
                    Task.WaitAll(vecTask);

                    String strCounterParentLoop = "";
                    // Built once, after all waits, and shared by every device's log line.
                    this.getCounterParentLoop(ref strCounterParentLoop);

                    // Save info log
                    TTest objParentTest = this.getParentTestCommand();

                    // The result becomes true as soon as one device is not flagged with
                    // TestPlanFailure. With zero devices the loop does not run, and false is
                    // returned.
                    bRet = false;
                    for (int i = 0; i < vecTask.Length; i++)
                    {   
                        //Comprobamos si es por tiempo o se ha abortado
                        if (objFormTestPlanIn.LstDeviceNotFailed[i].TestPlanFailure)
                        {
                            // A flagged device gets the timeout message, but the loop continues,
                            // so every device still gets its info line and its file entry.
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_ERROR],vecTask[i].Result.strDeviceName),true);
                        }
                        else
                        {
                            bRet = true;
                        }

                        // Info            
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_INFO_WAITFOR_CONTROL],vecTask[i].Result.strDeviceName,vecTask[i].Result.nMsWaitForControl),true);

                        // Log Device
                        if (objParentTest != null)
                        {
                            // The parent test supplies the device's own log file, looked up by
                            // device name. A null stream means there is no file, and the write is
                            // skipped.
                            FileStream objFileStreamTestLog = objParentTest.getDeviceTestLogFile(vecTask[i].Result.strDeviceName);

                            if (objFileStreamTestLog != null)
                            {
                                // The loop field holds the enclosing loop counters run together.
                                // For example, an outer counter of 2 and an inner one of 3 give
                                // "23", and the field is empty outside any loop.
                                String                strInfoLog = String.Format("Ms [{0}] Loop [{1}] \r\n",vecTask[i].Result.nMsWaitForControl,
                                                                                                         strCounterParentLoop);
                                // Encoding.ASCII turns any non-ASCII character into '?'.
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
                writeRunLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitControl.vecMessage[(Int32)EVecMessage.E_EXC_EXECUTE_COMMAND],e.Message),true);
                // An exception from the device waits or from the logging makes the command fail,
                // even if some devices succeeded.
                bRet = false;
            }

            // This call sits outside the try, so the device list is refreshed after every
            // execution, including cancelled runs and runs that threw.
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

            // Walks up the parents and stops at the first ancestor whose tag is empty, casting it
            // to TTest. If the chain ends first, null is returned and the per-device file logging
            // is skipped. A non-TTest with an empty tag makes the cast throw, which ends
            // executeCommand through its catch.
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

            // The string is reset first, so a command with no enclosing loop yields an empty
            // string.
            strCounterLoopInOut = "";

            objParent = this;

            // Unlike the test lookup, this walk continues to the root so that every enclosing loop
            // is counted.
            while ((objParent = objParent.getParentCommand()) != null)
            {
                if (objParent.getTagCommand() == TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_LOOP])
                {
                    objLoop             = (TComLoop)objParent;
                    // Walking upward reaches outer loops later, and each one's counter is
                    // prepended. The result therefore reads from the outermost to the innermost
                    // loop, with no separator.
                    strCounterLoopInOut = String.Format("{0}{1}",(objLoop.ExecLoopCounter),strCounterLoopInOut);
                }
            }
        }
    }
}
