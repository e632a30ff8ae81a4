/*
 * Sets a TTFF error margin, as a trial count, on devices. It is one leaf command in the test
 * plan's command tree. compileCommand parses the single integer argument from a script line and
 * records the row. executeCommand, run afterwards, highlights that row in the UI and passes the
 * value to every device behind a checked NMEA port. The parent-walking helpers locate the
 * enclosing test and loop counters in the same way as the other leaf commands.
 */
using System;
using System.Windows.Forms;

using AlraLio.Data;

namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// Has no children: the child-related ICommand members do nothing, return 0 or return null.
    /// </summary>
    class TComTTFFErrorMargin : TLogTestPlan, ICommand 
    {
        private enum EVecMessage 
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_TTFF_MARGIN,
            E_INFO_EXECUTE_COMMAND
        }

        /// <summary>
        /// Must stay in the same order as EVecMessage, because messages are picked by the enum
        /// value cast to int.
        /// </summary>
        private static string[] vecMessage = { "Exception in function TComTTFFErrorMargin:compileCommand: [{0}]",
													"Exception in function TComTTFFErrorMargin:executeCommand: [{0}]",
                                                    "Syntax error at line [{0}]:[{1}]",
                                                    "Wait Parameter [{0}]: [{1}] ms",
                                                    "Executing command [SET_TTFF_ERROR_MARGIN {0}]"};

        /// <summary>
        /// Set by compileCommand. A failed compile leaves the previous value in place.
        /// </summary>
        private int MarginTrials;

        private ICommand objParentCommand;	
        private int nIndexRow;
        private string strNameTest;
 
        public TComTTFFErrorMargin(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn=null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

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
            return TTest.vecCommandTest[(int)TTest.ECommand.E_SET_TTFF_ERROR_MARGIN];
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
            return (int)TTest.ECommand.E_SET_TTFF_ERROR_MARGIN;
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
                // Removes every occurrence of the command tag, so only the argument text should
                // remain after trimming.
                strCommand = strCommand.Replace(TTest.vecCommandTest[(int)TTest.ECommand.E_SET_TTFF_ERROR_MARGIN], "");

                strCommand = strCommand.Trim();

                try
                {
                    // Accepts only a whole number within the Int16 range. For example, "40000"
                    // throws an overflow and an empty argument throws a format error; both are
                    // reported below as a syntax error.
                    MarginTrials = Convert.ToInt16(strCommand);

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
                    // The row is reported 1-based, and nIndexCurr is left unchanged so the caller
                    // still points at the bad line.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                }

            }
            catch (Exception Exc)
            {
                bRes = false;
                // Reached when the line cannot be read at all, such as when the index is out of
                // range.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], Exc.Message));
            }

            return bRes;
        }

        //--------------------------------------------------------
        public int getIndexRowStartCommand()
        {
            // A single-row command, so the start and end rows coincide.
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
            TDevice objTDevice;

            // Lanciare reportProcessChanged per evidenziare 
            string strCounterLoop="";

            try
            {
                // A pending cancellation or an aborted test skips all work and returns false.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    //  Select line ready to be executed
                    objProgressChangedUserState = new TProgressChangedUserState();
                    // Requests that the UI highlight this command's row in the named test through
                    // the worker's progress report.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, this.nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);

                    this.writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], MarginTrials.ToString()));


                    // Iterates over the NMEA ports checked in the form. If none are checked, no
                    // device is touched, but the command still succeeds.
                    for (int nIndexNmeaSelected = 0; nIndexNmeaSelected < objFormTestPlanIn.LstNmeaComChecked.Count; nIndexNmeaSelected++)
                    {
                        // A port with no matching device in the session returns null and is
                        // skipped silently.
                        objTDevice = objFormTestPlanIn.Session.getDeviceWithNmeaCom(objFormTestPlanIn.LstNmeaComChecked[nIndexNmeaSelected]);
                        if (objTDevice != null)
                        {
                            objTDevice.SetTTFFMargin(this.MarginTrials);
                        }
                    }

                    // E controllo se in uno dei parent block LOOP
                    this.getCounterParentLoop(ref strCounterLoop);

                    TTest objTestParent = this.getParentTestCommand();

                    bResult = true;
                }
            }
            catch (Exception Exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], Exc.Message));
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Climbs from this command through its parents and returns the first one with an empty
        /// tag, cast to TTest. It returns null if there is no such ancestor.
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
        /// Prepends each enclosing LOOP's counter while climbing, so the outermost loop ends up
        /// leftmost. For example, loops at 1 (outer) and 5 (inner) give "15".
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
