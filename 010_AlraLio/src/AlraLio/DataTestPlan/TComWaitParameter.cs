/*
 * Implements the WAITFOR_PARAMETER command. compileCommand parses a line into a command
 * identifier, a list of parameter id and value pairs, and a trailing millisecond value.
 * executeCommand passes all of these to every device in the form's list of non-failed devices,
 * runs each device's waitForParameter concurrently and waits for all of them. It then logs each
 * device's result and appends a line to that device's test log file. The command succeeds when at
 * least one device ends without TestPlanFailure; the device list is refreshed before and after the
 * run.
 */
namespace AlraLio.DataTestPlan
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using AlraLio.Data;
    using AlraLio.Utils;

    /// <summary>
    /// Command Wait Parameter
    /// </summary>
    class TComWaitParameter : TLogTestPlan, ICommand
    {
        /// <summary>
        /// vecMessage
        /// </summary>
        private static String[] vecMessage                  = {"Exception in function TComWaitParameter:compileCommand: [{0}]",
                                                               "Exception in function TComWaitParameter:executeCommand: [{0}]",
                                                               "Syntax error at line [{0}]:[{1}]",
                                                               "Wait Parameter [{0}]: [{1}] ms",
                                                               "Executing command [WAITFOR_PARAMETER {0}]",
                                                               "Executing command [WAITFOR_PARAMETER Time out]"};

        /// <summary>
        /// EVecMessage
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND          = 0,
            E_EXC_EXECUTE_COMMAND          = 1,
            E_ERR_SYNTAX                   = 2,     
            E_INFO_WAITFOR_PARAMETER       = 3,
            E_INFO_EXECUTE_COMMAND         = 4,
            /// <summary>
            /// Each value indexes vecMessage, so this order must match the format strings above.
            /// </summary>
            E_INFO_EXECUTE_ERROR           = 5,
        };
      
        /// <summary>
        /// nMsWaitForParameter
        /// </summary>
        private Int32 nMsWaitForParameter;
        /// <summary>
        /// The first field of the script line, passed to every device's SetupWaitForParameter; it
        /// is null until a compile succeeds.
        /// </summary>
        private String CommandID;
        /// <summary>
        /// Parameter ids and their expected values, kept in step by index; ParameterValue[k]
        /// belongs to ParameterID[k].
        /// </summary>
        private List<Int32> ParameterID;
        private List<String> ParameterValue;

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
        public TComWaitParameter(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Set tabControlLog
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }

            // The timeout and row stay 0, and both lists stay null, until compileCommand parses a
            // line.
            this.nMsWaitForParameter       = 0;           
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
            return TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFOR_PARAMETER_ECHO_MESSAGE];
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
            return (Int32)TTest.EVecCommandTest.E_WAITFOR_PARAMETER_ECHO_MESSAGE;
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

                // Remove WAITFOR_PARAMETER key.
                strTmp = strTmp.Replace(TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_WAITFOR_PARAMETER_ECHO_MESSAGE], "");
                // The keyword is removed wherever it occurs, and the remainder is trimmed at both
                // ends only; inner fields keep their spaces.
                strTmp = strTmp.Trim();

                // -------------------------------------------//
                // Try to parse fields
                // -------------------------------------------//

                try
                {
                    String[] vecFields = strTmp.Split(',');

                    // A valid line has the identifier, at least one id and value pair, and the
                    // timeout, which makes an even count of at least 4. For example, "C,1,V,100"
                    // passes, while five fields or only "C,100" are rejected as syntax errors.
                    if ((vecFields.Length % 2) == 0 && vecFields.Length >= 4)
                    {
                        // CommandID is not trimmed, so "CMD ,1,..." keeps the trailing space.
                        CommandID = vecFields[0];
                        // The timeout is always the last field; Convert.ToUInt32 throws on
                        // negative or non-numeric text, which the inner catch reports as a syntax
                        // error.
                        nMsWaitForParameter = (Int32)Convert.ToUInt32(vecFields[vecFields.Length-1]);

                        int i = 1;
                        // Fresh lists are created on each compile. Any lists previously passed to
                        // devices are replaced here rather than cleared.
                        ParameterID = new List<int>();
                        ParameterValue = new List<string>();
                        // Pairs start at field 1 and stop before the last field. For
                        // "CMD,1,ON,2,OFF,3000" (6 fields), i=1 adds (1,"ON"), i=3 adds (2,"OFF"),
                        // and i=5 fails 7<=5 and ends.
                        for (; (i+2) <= vecFields.Length-1; i = i + 2)
                        {
                            // Convert.ToInt16 limits ids to -32768..32767; anything else throws
                            // and becomes a syntax error, even though the list holds Int32.
                            ParameterID.Add(Convert.ToInt16(vecFields[i]));
                            // Values are stored as raw strings, so a space after the comma stays
                            // part of the value, as in " ON".
                            ParameterValue.Add(vecFields[i + 1]);
                        }

                        
                        // The row and the caller's index advance only when the whole line parses.
                        this.nIndexRow = nIndexCurr;

                        // Next index
                        nIndexCurr = nIndexCurr + 1;

                        // Todos los parametros son correctos
                        bRet = true;
                    }
                    else
                    {
                        bRet = false;
                    }
                    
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
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_ERR_SYNTAX],(nIndexCurr+1),vecTotContentCommand[nIndexCurr]),true);
                }
            }
            catch(Exception e)
            {
                bRet = false;
                // This catch covers failures outside field parsing, such as nIndexCurr lying
                // outside the array.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_EXC_COMPILE_COMMAND],e.Message),true);
            }

            return bRet;
        }

        /// <summary>
        /// getIndexRowStartCommand
        /// </summary>
        public Int32 getIndexRowStartCommand()
        {
            // A WAITFOR_PARAMETER occupies one line, so start and end row are the same stored row.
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
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_COMMAND],CommandID + " " + nMsWaitForParameter),true);
  
                    // Refreshed before Count sizes the task array. Task i is later matched to list
                    // entry i, which relies on the list staying unchanged until the result loop.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    Task<TWaitForParameter>[] vecTask = new Task<TWaitForParameter>[objFormTestPlanIn.LstDeviceNotFailed.Count];
                    
                    for (int i = 0; i < objFormTestPlanIn.LstDeviceNotFailed.Count; i++)
                    {
                        // Every device receives the same two list instances, configured before its
                        // task starts.
                        objFormTestPlanIn.LstDeviceNotFailed[i].SetupWaitForParameter(CommandID, ParameterID, ParameterValue, nMsWaitForParameter);

                        // One task per device runs waitForParameter concurrently; each yields a
                        // TWaitForParameter with the device name and a millisecond value.
                        vecTask[i] = Task<TWaitForParameter>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[i].waitForParameter);
                    }
                    
                    // Blocks until all device tasks end. A throwing task makes WaitAll raise an
                    // AggregateException, which the outer catch logs, returning false; with no
                    // devices nothing is waited on.
                    Task.WaitAll(vecTask);

                    String strCounterParentLoop = "";
                    // The loop counters are computed once, after the waits, and reused for every
                    // device's file line.
                    this.getCounterParentLoop(ref strCounterParentLoop);

                    // Save info log
                    TTest objParentTest = this.getParentTestCommand();

                    // The result turns true once any device is not flagged with TestPlanFailure;
                    // with zero devices it stays false.
                    bRet = false;
                    for (int i = 0; i < vecTask.Length; i++)
                    {
                        // Info            
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_INFO_WAITFOR_PARAMETER],vecTask[i].Result.strDeviceName,vecTask[i].Result.nMsWaitForParameter),true);

                        //Comprobamos si es por tiempo o se ha abortado
                        if (objFormTestPlanIn.LstDeviceNotFailed[i].TestPlanFailure)
                        {
                            // Here the info line comes before the timeout message. A flagged
                            // device still gets its file entry, because the loop continues.
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_ERROR], vecTask[i].Result.strDeviceName), true);
                        }
                         else
                        {
                            bRet = true;
                        }

                        // Log Device
                        if (objParentTest != null)
                        {
                            // The device's own test log file is looked up by name on the parent
                            // test; a null stream skips the write.
                            FileStream objFileStreamTestLog = objParentTest.getDeviceTestLogFile(vecTask[i].Result.strDeviceName);

                            if (objFileStreamTestLog != null)
                            {
                                // For example, 800 ms inside loops with counters 2 and 3 produce
                                // "Ms [800] Loop [23]".
                                String                strInfoLog = String.Format("Ms [{0}] Loop [{1}] \r\n", vecTask[i].Result.nMsWaitForParameter,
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
                writeRunLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComWaitParameter.vecMessage[(Int32)EVecMessage.E_EXC_EXECUTE_COMMAND],e.Message),true);
                // Any exception from the waits or the logging makes the command fail, even if some
                // devices succeeded.
                bRet = false;
            }

            // This call sits outside the try, so the device list is refreshed after every
            // execution, including cancelled or failed ones.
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
            // TTest. If none is found, null skips file logging; a failed cast throws into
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

            // The walk continues to the root, so every enclosing loop counter is included.
            while ((objParent = objParent.getParentCommand()) != null)
            {
                if (objParent.getTagCommand() == TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_LOOP])
                {
                    objLoop             = (TComLoop)objParent;
                    // Outer loops are reached later and prepended, so the counters read from
                    // outermost to innermost with no separator.
                    strCounterLoopInOut = String.Format("{0}{1}",(objLoop.ExecLoopCounter),strCounterLoopInOut);
                }
            }
        }
    }
}
