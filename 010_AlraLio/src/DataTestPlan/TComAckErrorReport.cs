/*
 * Implements a one-line test-plan command. While compiling it reads a true/false value, and when
 * run it sends that value to the ack-error-report option of each device that
 * RefreshDeviceAvailable returns. compileCommand must run first: it stores the parsed flag in
 * AckOption and the source line in nIndexRow, and executeCommand later uses both. executeCommand
 * sends a highlight request through the form's background worker, logs, and loops over the
 * devices. It then walks the chain of parent commands to collect loop counters and to find the
 * enclosing test. The ICommand members describe a leaf command with no children.
 */
using System;
using System.Windows.Forms;
using Tools;
using AlraLio;

using DataModel;
using GNSSStationCore;

namespace DataTestPlan
{
    class TComAckErrorReport : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Flag parsed by compileCommand and applied to the devices by executeCommand; it stays
        /// false until a compile succeeds.
        /// </summary>
        private bool AckOption;

        /// <summary>
        /// Link upward in the command tree, null for a top-level command; both parent walks below
        /// start from here.
        /// </summary>
        private ICommand objParentCommand;

        /// <summary>
        /// Zero-based index of the plan line this command was compiled from; start and end row both
        /// return it because the command spans one line.
        /// </summary>
        private int nIndexRow;

        /// <summary>
        /// Name of the root command, sent with the highlight request so the UI knows which test
        /// text holds the line.
        /// </summary>
        private string strNameTest;

        /// <summary>
        /// The log tab is set only when one is passed in.
        /// </summary>
        public TComAckErrorReport(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            AckOption = false;
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        //**************************************************
        //***************ICommand methods*******************
        //**************************************************
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_ACK_ERROR_REPORT];
        }

        /// <summary>
        /// Leaf command: children are ignored, so the count below is always 0 and lookups always
        /// return null.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            //Do nothing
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
            return (int)TTest.EVecCommand.CMD_COM_ACK_ERROR_REPORT;
        }

        public string getKey()
        {
            return "";
        }


        /// <summary>
        /// Each name indexes vecMessage, so the order of the names must match the order of the
        /// strings.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_ACK_REPORT_OPTION,
            E_INFO_EXECUTE_COMMAND
        }
        private static string[] vecMessage =
        {
            "Exception in function TComAckErrorReport:compileCommand: [{0}]", //E_EXC_COMPILE_COMMAND
            "Exception in function TComAckErrorReport:executeCommand: [{0}]", //E_EXC_EXECUTE_COMMAND
            "Syntax error at line [{0}]:[{1}]", //E_ERR_SYNTAX
            "Set ack report error option [{0}]: [{1}] ms", //E_INFO_ACK_REPORT_OPTION
            "Executing command [SET_TTFF_ERROR_MARGIN {0}]" //E_INFO_EXECUTE_COMMAND
        };

        /// <summary>
        /// Parses the line at nIndexCurr. Example: the set tag followed by " true" leaves "true"
        /// after the tag is removed and the text trimmed, Convert.ToBoolean gives true, nIndexRow
        /// records the index and nIndexCurr moves to the next line. A remainder such as "yes" or an
        /// empty string makes ToBoolean throw, so false is returned and nIndexCurr stays on this
        /// line.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRet = false;

            try
            {
                string strCommandAux = vecTotContentCommand[nIndexCurr];
                // The text removed is the CMD_COM_ACK_ERROR_REPORT_SET entry, not the tag that
                // getTagCommand returns, and every occurrence in the line is removed.
                strCommandAux = strCommandAux.Replace(TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_ACK_ERROR_REPORT_SET], "");

                strCommandAux = strCommandAux.Trim();

                try
                {
                    AckOption = Convert.ToBoolean(strCommandAux);
                    
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRet = true;
                }
                catch (Exception)
                {
                    bRet = false;
                }

                // nIndexCurr is not advanced on failure, so nIndexCurr + 1 is the one-based number
                // of the offending line.
                if (!bRet)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                        String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception exc)
            {
                // Reached when, for example, nIndexCurr is outside the array; the error goes to
                // the build log instead of propagating to the caller.
                bRet = false;

                writeBuildLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], exc.Message), true);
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

        /// <summary>
        /// Does nothing and returns false when the worker has a pending cancellation or the global
        /// abort flag is set. Otherwise it returns true only if the progress report, logging, the
        /// device loop and the parent walks all finish without throwing.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRet = false;
            TProgressChangedUserState objTProgressChangedUserState;
            string strCounterLoops = "";

            try
            {
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    //Report status
                    objTProgressChangedUserState = new TProgressChangedUserState();
                    // The progress value is 0; the user state carries the highlight request, the
                    // test name and nIndexRow.
                    objTProgressChangedUserState.setParam(new object[] 
                { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, 
                    strNameTest, nIndexRow});
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(
                        0,
                        objTProgressChangedUserState);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                        String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND],
                        AckOption.ToString()), 
                            true);


                    // Each device's interface is cast to IGNSSStation. If any call throws, the
                    // loop stops and the command returns false, and devices handled earlier keep
                    // the new option.
                    foreach ( string deviceName in RefreshDeviceAvailable() )
                    {
                        // Get station of each available device
                        IGNSSStation gnssStation =
                        (IGNSSStation)GNSSStationCore.GSM.Manager.GetRoverInterface(deviceName);

                        // Sets the boolean option
                        gnssStation.GetMetaDataTriggers().SetAckErrorReportOption(AckOption);
                    }                      
                    
                    // Both results are discarded here; the calls only walk the parent chain.
                    getCounterParentLoop(ref strCounterLoops); //Para capturar los contadores de posibles bucles
                    getParentTestCommand();
                    bRet = true;                     
                }
            }
            catch (Exception exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message), true);

                bRet = false;
            }

            return bRet;
        }


        /// <summary>
        /// Returns the nearest ancestor whose tag is the empty string, cast to TTest, or null if no
        /// ancestor has an empty tag; the cast throws if that ancestor is not a TTest.
        /// </summary>
        private TTest getParentTestCommand()
        {
            ICommand objICommandParent;
            TTest objTestCommandParent = null;

            objICommandParent = this;
            // The parent is assigned before the found check, so the walk takes one more step after
            // a match, but the result is still the first match.
            while ((objICommandParent = objICommandParent.getParentCommand()) != null && objTestCommandParent == null)
            {
                if (objICommandParent.getTagCommand() == "")
                {
                    objTestCommandParent = (TTest)objICommandParent;
                }
            }

            return objTestCommandParent;
        }

        /// <summary>
        /// Builds one string from the ExecLoopCounter of every enclosing loop, outermost first,
        /// because each value is prepended while walking upward. Example: an inner loop at 2 inside
        /// an outer loop at 5 gives "52". The string is empty when no loop encloses this command.
        /// </summary>
        private void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objICommandParent;
            TComLoop objParentCommandLoop = null;

            strCounterLoopInOut = "";
            objICommandParent = this;
            while ((objICommandParent = objICommandParent.getParentCommand()) != null)
            {
                if (objICommandParent.getTagCommand() == TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_LOOP])
                {
                    objParentCommandLoop = ((TComLoop)objICommandParent);
                    strCounterLoopInOut = objParentCommandLoop.ExecLoopCounter + strCounterLoopInOut;
                }
            }
        }
    }
}
