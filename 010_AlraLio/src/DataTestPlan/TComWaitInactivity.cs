/*
 * Parses a "silence in ms, timeout in seconds" command line, then on execution tells every
 * available rover device to wait for inactivity, with one parallel task per device, and blocks
 * until all tasks end. Each device's result goes to the run log and, when an enclosing test has a
 * log file for that device, is also written there as an ASCII line with the enclosing loop
 * counters. compileCommand must run first, because it sets the wait values and the row that
 * executeCommand highlights.
 */
using System;
using System.Linq;
using System.IO;

using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using Tools;
using MapLibrary;
using GNSSStationCore;

namespace DataTestPlan
{
    internal class TComWaitInactivity : TLogTestPlan, ICommand
	{
        /// <summary>
        /// Each value indexes vecMessage, so the enum order must match the array order.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_WAITFOR_INACTIVITY,
            E_INFO_EXECUTE_COMMAND,
            E_INFO_EXECUTE_ERROR,
        };
        private static string[] vecMessage =
        {
            "Exception in function TComWaitInactivity:compileCommand: [{0}]",
            "Exception in function TComWaitInactivity:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Wait inactivity [{0}] : [{1}ms]",
            "Executing command [ WAITFOR_INACTIVITY {0} {1} ms]",
            "WAITFOR_CONTROL time out"
        };

        /// <summary>
        /// Silence length in milliseconds and maximum wait in seconds, both filled by
        /// compileCommand.
        /// </summary>
        int nMsWaitForInactivity;
        double nsTimeOutForInactivity;
        ICommand objParentCommand;
        int nIndexRow;
        string strNameTest;

        public TComWaitInactivity(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }
            nMsWaitForInactivity = 0;
            nsTimeOutForInactivity = 0.0;
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[10];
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
            return 28;
        }

        public string getKey()
        {
            return "";
        }

        /// <summary>
        /// Reads only the current line, removes the keyword text, and splits the rest on commas:
        /// the first part must parse as an unsigned integer (ms), the second as a double (seconds).
        /// For example, "500,2" gives 500 ms and 2 s.
        /// </summary>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRet = false;
            try
            {
                string strLineCommand = vecTotContentCommand[nIndexCurr];
                strLineCommand = strLineCommand.Replace(TTest.vecCommandTest[28], "");
                strLineCommand = strLineCommand.Trim();
                // syntax: ms, s
                try
                {
                    string[] vecParam = strLineCommand.Split(',');
                    // A negative or non-numeric value, or a missing second part, throws here and
                    // is reported as a syntax error.
                    nMsWaitForInactivity = (int)Convert.ToUInt32(vecParam[0]);
                    nsTimeOutForInactivity = Convert.ToDouble(vecParam[1]);
                    nIndexRow = nIndexCurr;
                    // The command takes exactly one line, so the cursor moves by one and only on
                    // success.
                    nIndexCurr++;
                    bRet = true;
                }
                catch (Exception)
                {
                    bRet = false;
                }
                if (bRet == false)
                {
                    // On failure nIndexCurr was not advanced, so nIndexCurr + 1 is the one-based
                    // number of the bad line.
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception e)
            {
                bRet = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], e.Message), true);
            }
            return bRet;
        }

        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }

        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        public bool executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bRet = false;
            AlraLio.TProgressChangedUserState oUserState;
			string strCounterLoop = "";
            try
            {
                // If cancellation or abort is already requested, nothing runs and the method
                // returns false.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (Tools.AppSettings.AbortTest == false))
                {
                    oUserState = new AlraLio.TProgressChangedUserState();
                    // Asks the UI thread, through the background worker's progress event, to
                    // highlight this command's row.
                    oUserState.setParam(new object[] { AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, oUserState);
                    this.writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format("Wait a silence of {0} ms, with a maximum waiting of {1} second", nMsWaitForInactivity, nsTimeOutForInactivity), true);

                    // The array is sized from one call to RefreshDeviceAvailable and filled by
                    // iterating another call, so both calls must return the same devices in the
                    // same order.
                    Task<TWaitForInactivity>[] vecTaskWaitForInactivity = new Task<TWaitForInactivity>[RefreshDeviceAvailable().Count()];
                    int idx = 0;
                    foreach (string strIdDevice in RefreshDeviceAvailable())
                    {
                        // The trigger is configured before its wait task starts, so the task sees
                        // the new silence and timeout values.
                        GSM.Manager?.GetRoverInterface(strIdDevice).GetMetaDataTriggers().SetupWaitForInactivity(nMsWaitForInactivity, nsTimeOutForInactivity);
                        vecTaskWaitForInactivity[idx] = System.Threading.Tasks.Task<TWaitForInactivity>.Factory.StartNew(GSM.GetTrigger(strIdDevice).waitForInactivity, System.Threading.CancellationToken.None);
                        idx++;
                    }

                    // Blocks this worker thread until every device task ends; an exception in any
                    // task surfaces here as an AggregateException and is caught below.
                    Task.WaitAll(vecTaskWaitForInactivity);
                    this.getCounterParentLoop(ref strCounterLoop);
                    TTest oParentTestCommand = this.getParentTestCommand();
                    // The result becomes true if at least one device did not report
                    // TestPlanFailure. It stays false when all devices failed or when there are no
                    // devices.
                    bRet = false;
                    int i = 0;
                    // Index i pairs each device with its task, relying on the same device order
                    // used when the tasks were started.
                    foreach (string strIdDevice in RefreshDeviceAvailable())
                    {
                        if (GSM.Manager.GetRoverInterface(strIdDevice).GetMetaDataTriggers().TestPlanFailure)
                        {
                            this.writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_ERROR], vecTaskWaitForInactivity[i].Result.strDeviceName), true);
                        }
                        else
                        {
                            bRet = true;
                        }

                        this.writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_WAITFOR_INACTIVITY], vecTaskWaitForInactivity[i].Result.strDeviceName, vecTaskWaitForInactivity[i].Result.nMsWaitForInactivity), true);
						if (oParentTestCommand != null)
						{
	                        FileStream objFileStreamLogTest = oParentTestCommand.getDeviceTestLogFile(vecTaskWaitForInactivity[i].Result.strDeviceName);
							if (objFileStreamLogTest != null)
							{
								// With 500 ms and nested loop counters 1 (outer) and 2 (inner),
								// this writes "Ms [500] Loop [12]".
								string strLogLineOUT = string.Format("Ms [{0}] Loop [{1}] \r\n", vecTaskWaitForInactivity[i].Result.nMsWaitForInactivity, strCounterLoop);
								byte[] dataLogLine = System.Text.Encoding.ASCII.GetBytes(strLogLineOUT);
								objFileStreamLogTest.Write(dataLogLine, 0, dataLogLine.Length);
							}
						}
                        i++;
                    }
                }
            }
            catch (Exception e)
            {
                this.writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], e.Message), true);
                bRet = false;
            }
            RefreshDeviceAvailable();
            return bRet;
        }

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor whose tag is empty, cast to
        /// TTest, or null when the chain ends without one.
        /// </summary>
        TTest getParentTestCommand()
        {
            ICommand objCommand;
            TTest objParentTest = null;

            objCommand = this;
            while ((objCommand = objCommand.getParentCommand()) != null)
            {
                if (objCommand.getTagCommand() == "")
                {
                    objParentTest = (TTest)objCommand;
                    break;
                }
            }
            return objParentTest;

        }
        /// <summary>
        /// Prepends each enclosing loop's counter while walking outward, so the result reads
        /// outermost first with no separator. For example, an outer loop at 3 and an inner loop at
        /// 7 give "37". The result is empty when there is no enclosing loop.
        /// </summary>
        void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objCommand;
            TComLoop objParentLoop = null;

            strCounterLoopInOut = "";
            objCommand = this;
            while ((objCommand = objCommand.getParentCommand()) != null)
            {
                if (objCommand.getTagCommand() == TTest.vecCommandTest[4])
                {
                    objParentLoop = (TComLoop)objCommand;
                    strCounterLoopInOut = string.Format("{0}{1}", objParentLoop.ExecLoopCounter , strCounterLoopInOut);
                }
            }
        }

    }
}
