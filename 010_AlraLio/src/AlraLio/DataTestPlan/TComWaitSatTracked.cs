/*
 * Waits, on all currently usable devices in parallel, until each reports the requested satellite
 * tracking or times out. It is a leaf command in the test plan's command tree. compileCommand
 * parses the satellite count, duration, timeout in milliseconds and an optional flag from one
 * script line. executeCommand refreshes the device list, configures each device, runs its
 * waitForSatTracked on a separate task and blocks until all finish. It then logs each device's
 * measured time to the run log and to that device's log file under the enclosing test, tagged with
 * the current loop counters.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Threading.Tasks;
using AlraLio.Data;

namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// A leaf: adding children is ignored, the child count is 0 and any child lookup returns null.
    /// </summary>
    class TComWaitSatTracked : TLogTestPlan, ICommand 
    {
        private enum EVecMessage 
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,

            E_INFO_WAITFOR_SAT_TRACKED,
            E_INFO_EXECUTE_COMMAND,
            E_INFO_EXECUTE_ERROR
        }

        /// <summary>
        /// The strings are looked up by casting EVecMessage to int, so both lists must keep the
        /// same order.
        /// </summary>
        private static string[] vecMessage = { "Exception in function TComWaitForSatTracked:compileCommand: [{0}]",
													"Exception in function TComWaitForSatTracked:executeCommand: [{0}]",
                                                    "Syntax error at line [{0}]:[{1}]",
                                                    "Wait Parameter [{0}]: [{1}] ms",
                                                    "Executing command [WAITFOR_SAT_TRACKED {0}]",
                                                    "Executing command [WAITFOR_SAT_TRACKED] Time Out"};

        /// <summary>
        /// Timeout in milliseconds that is passed to each device. It is 0 until a line compiles.
        /// </summary>
        private int nMsWaitForSatTracked;
        private int SatTrackedNUmber;
        private int SatTrackedDuration;
        /// <summary>
        /// Set to true only when the optional fourth field is present and matches.
        /// </summary>
        private bool NotTrackedIncluded; 

        private ICommand objParentCommand;	
        private int nIndexRow;
        private string strNameTest;
 
        public TComWaitSatTracked(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn=null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            nMsWaitForSatTracked = 0;
            objParentCommand = objParentCommandIn;

            nIndexRow = 0;

            strNameTest = strNameRootCommandIn;
        }

        //--------------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        //--------------------------------------------------------
        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommand.E_WAITFOR_SAT_TRACKED];
        }

        //--------------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
            // Do nothing. Leaf.
        }

        //--------------------------------------------------------
        public int getNumCommandChild()
        {
            // Do nothing. Leaf.
            return 0;
        }

        //--------------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            // Do nothing. Leaf
            return null;
        }

        public int getIdCommand()
        {
            return (int)TTest.ECommand.E_WAITFOR_SAT_TRACKED;
        }


        //--------------------------------------------------------
        public string getKey()
        {
            // Do nothing
            return "";
        }

        //--------------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;

            try
            {
                string strCommand = vecTotContentCommand[nIndexCurr];
                strCommand = strCommand.Replace(TTest.vecCommandTest[(int)TTest.ECommand.E_WAITFOR_SAT_TRACKED], "");

                strCommand = strCommand.Trim();

                try
                {
                    // For example, "4, 10, 60000, untracked_included" gives 4 satellites, a
                    // duration of 10, a 60000 ms timeout and the flag set. With fewer than three
                    // fields, the index lookup throws and the line is reported as a syntax error.
                    string[] vecsCommand = strCommand.Split(',');

                    // The first two fields must fit Int16. The timeout must be a non-negative
                    // number that fits UInt32, otherwise conversion throws.
                    SatTrackedNUmber = Convert.ToInt16(vecsCommand[0]);
                    SatTrackedDuration = Convert.ToInt16(vecsCommand[1]);
                    nMsWaitForSatTracked = (int)Convert.ToUInt32(vecsCommand[2]);

                    // The fourth field is compared case-insensitively after trimming.
                    if (vecsCommand.Length == 4)
                    {
                        if (String.Compare("untracked_included", vecsCommand[3].Trim(), true) == 0)
                        {
                            NotTrackedIncluded = true;
                        }
                        else
                        {
                            // An unknown fourth field is logged here and the line fails to
                            // compile, so the row index does not advance.
                            bRes = false;
                            writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                            // Returning here skips the shared error log below, so the error is
                            // written only once.
                            return bRes;
                        }
                    }


                    // Only a fully parsed line records its row and advances the caller's index
                    // past it.
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRes = true;
                }
                catch (Exception)
                {
                    bRes = false;
                }

                if (!bRes)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                }

            }
            catch (Exception Exc)
            {
                bRes = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], Exc.Message));
            }

            return bRes;
        }

        //--------------------------------------------------------
        public int getIndexRowStartCommand()
        {
            // One row per command, so the start and end rows are equal.
            return this.nIndexRow;
        }

        //--------------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return this.nIndexRow;
        }


        //--------------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bResult = false;

            TProgressChangedUserState objProgressChangedUserState;
            Task<TWaitForSatTracked>[] vecTask;

            // Lanciare reportProcessChanged per evidenziare 
            string strCounterLoop="";

            try
            {
                // When cancellation is pending or the test is aborted, nothing is sent to the
                // devices and false is returned.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    //  Select line ready to be executed
                    objProgressChangedUserState = new TProgressChangedUserState();
                    // Highlights this command's row in the named test's editor through the
                    // worker's progress report.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, this.nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);

                    this.writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], 
                                                                                                                 SatTrackedNUmber.ToString() + " " + SatTrackedDuration.ToString() + " stimeout : " + nMsWaitForSatTracked.ToString() ));

                    // Refreshes the device list so that only currently available devices are
                    // configured and awaited.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    // Submit command wait for sat_traked
                    vecTask = new Task<TWaitForSatTracked>[objFormTestPlanIn.LstDeviceNotFailed.Count];
                    for (int nIdDevice = 0; nIdDevice < objFormTestPlanIn.LstDeviceNotFailed.Count; nIdDevice++)
                    {
                        // Each device is configured before its wait starts, so the wait uses this
                        // command's parameters.
                        objFormTestPlanIn.LstDeviceNotFailed[nIdDevice].SetupWaitForSatTracked(this.SatTrackedNUmber,
                                                                                                this.SatTrackedDuration,
                                                                                                nMsWaitForSatTracked,
                                                                                                this.NotTrackedIncluded);

                        // Starts the device's waitForSatTracked on the thread pool. Its
                        // TWaitForSatTracked result carries the device name and the measured wait.
                        vecTask[nIdDevice] = Task<TWaitForSatTracked>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[nIdDevice].waitForSatTracked);
                    }

                    // Blocks until every device finishes. If any task throws, WaitAll throws an
                    // AggregateException, which the catch below logs before returning false.
                    Task.WaitAll(vecTask);

                    // E controllo se in uno dei parent block LOOP
                    this.getCounterParentLoop(ref strCounterLoop);

                    TTest objTestParent = this.getParentTestCommand();

                    // Starts false so the command fails when there are no devices or every device
                    // is flagged as failed. A single device without TestPlanFailure makes it
                    // succeed.
                    bResult = false;

                    // Write headline file
                    for (int nIdDevice = 0; nIdDevice < vecTask.Length; nIdDevice++)
                    {
                        this.writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_WAITFOR_SAT_TRACKED], vecTask[nIdDevice].Result.strDeviceName, vecTask[nIdDevice].Result.nMsWaitForSatTracked));

                        // Checked after the wait, so it reflects the device's state after
                        // waitForSatTracked has run.
                        if (objFormTestPlanIn.LstDeviceNotFailed[nIdDevice].TestPlanFailure == true)
                        {
                            this.writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_ERROR], vecTask[nIdDevice].Result.strDeviceName));
                        }
                        else
                        {
                            bResult = true;
                        }

                        // Without an enclosing test there is no per-device log file, and only the
                        // run log is written.
                        if (objTestParent != null)
                        {
                            // Write unique string
                            FileStream objFileTestDeviceLog;

                            objFileTestDeviceLog = objTestParent.getDeviceTestLogFile(vecTask[nIdDevice].Result.strDeviceName);
                            if (objFileTestDeviceLog != null)
                            {

                                // For example, a 1234 ms wait inside loops at 2 and 3 produces "Ms
                                // [1234] Loop [23] " followed by CR LF.
                                string strToLog = string.Format("Ms [{0}] Loop [{1}] \r\n", vecTask[nIdDevice].Result.nMsWaitForSatTracked, strCounterLoop);

                                // Get bytes of the string to log.
                                byte[] vecBytesUniqueRec = System.Text.Encoding.ASCII.GetBytes(strToLog);

                                objFileTestDeviceLog.Write(vecBytesUniqueRec, 0, vecBytesUniqueRec.Length);
                            }
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], Exc.Message));
                bResult = false;
            }

            // Runs after success, cancellation or an exception alike, so the device list is
            // refreshed again once the wait is over.
            objFormTestPlanIn.RefreshDeviceAvailable();

            return bResult;
        }


        /// <summary>
        /// Returns the nearest ancestor with an empty tag, cast to TTest, or null if the chain ends
        /// without one.
        /// </summary>
        private TTest getParentTestCommand()
        {
            ICommand objCommandCurr;
            TTest refTest = null;

            objCommandCurr = this;
            while ( ((objCommandCurr = objCommandCurr.getParentCommand()) != null) && (refTest == null))
            {
                if (objCommandCurr.getTagCommand() == "")
                {
                    refTest = (TTest)objCommandCurr;
                }
            }

            return refTest;
        }


        /// <summary>
        /// Collects ExecLoopCounter from each enclosing LOOP while walking upward, prepending each
        /// one, so the outermost counter comes first and no separator is used.
        /// </summary>
        private void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objCommandCurr;
            TComLoop   objComLoopPar = null;

            strCounterLoopInOut = "";

            objCommandCurr = this;
            while ((objCommandCurr = objCommandCurr.getParentCommand()) != null)
            {
                if (objCommandCurr.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommand.E_LOOP])
                {
                    objComLoopPar = (TComLoop)objCommandCurr;
                    strCounterLoopInOut = String.Format("{0}{1}", objComLoopPar.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }
    }
}
