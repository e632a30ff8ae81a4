/*
 * Parses a DELAY script line into a millisecond value held as an IntOrVar. At run time it resolves
 * that value and waits for it through TimerCancelator.PlugAndPlaySleep. compileCommand must run
 * first, since it fills both nMsDelay and the row used for highlighting. The command is a tree
 * leaf with no children and occupies exactly one script row.
 */
using System;
using System.Windows.Forms;
using AlraLio;
using Tools;




namespace DataTestPlan
{
    class TComDelay : TLogTestPlan, ICommand
    {
        private static string[] vecMessage = 
        {
            "Exception in function TComDelay:compileCommand: [{0}]",
            "Exception in function TComDelay:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Executing command [DELAY {0}]"
        };
        /// <summary>
        /// Each member's value indexes vecMessage, so the two must stay in the same order.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_EXECUTE_COMMAND
        };

        /// <summary>
        /// Set only by compileCommand; holding the text as an IntOrVar means the number is read
        /// with GetNumValue at execution time, not at compile time.
        /// </summary>
        IntOrVar nMsDelay;

        ICommand objParentCommand;
        int nIndexRow;
        string strNameTest;
        public TComDelay(string strNameRootCommandIn, TabControl tabControlLogIn=null, ICommand objParentCommandIn=null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            objParentCommand     = objParentCommandIn;
            nIndexRow            = 0;
            strNameTest          = strNameRootCommandIn;
        }


        #region NODE_FUNCTIONS

        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ETag.E_TAG_DELAY];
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
            return (int)TTest.IdCommand.E_COMMAND_DELAY;
        }

        public string getKey()
        {
            return ""; // this node has not key on the map...
        }

        #endregion NODE_FUNCTIONS

             

        
        #region LEAF_FUNCTIONS

        /// <summary>
        /// Everything after the DELAY tag is handed to IntOrVar, and the line is accepted only when
        /// IsOK is true and the constructor does not throw. On success nIndexCurr advances by one.
        /// On failure it stays put, so nIndexCurr + 1 in the syntax message is the one-based number
        /// of the offending line.
        /// </summary>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRetFunct = false;
            try
            {
                string strLineCompiled = vecTotContentCommand[nIndexCurr];
                strLineCompiled = strLineCompiled.Trim();
                strLineCompiled = strLineCompiled.Replace(TTest.vecCommandTest[(int)TTest.ETag.E_TAG_DELAY], "");   // ALWAYS DELETE THE TAG!!!!
                strLineCompiled = strLineCompiled.Trim();

				try
				{
					// The inner catch turns a constructor exception into an ordinary syntax error
					// instead of the exception message logged by the outer catch.
					nMsDelay = new IntOrVar(strLineCompiled);
					bRetFunct = nMsDelay.IsOK;
					if (bRetFunct)
					{
						nIndexRow = nIndexCurr;
						nIndexCurr++;
					}
				}
				catch(Exception)
				{
					bRetFunct = false;
				}

				if (!bRetFunct)
				{
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
				}
            }
            catch (Exception objExc)
            {
                bRetFunct = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], objExc.Message), true);
            }

            return bRetFunct;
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
        /// Returns false without logging when cancellation is pending or the test is aborted. If
        /// GetNumValue cannot produce a number, the row is not highlighted and an error is logged
        /// instead.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRetFunct = false;
            
            try
            {
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
					int nMSDelay;
					bRetFunct = nMsDelay.GetNumValue(out nMSDelay);
					if (bRetFunct)
					{
						// --> Highlight the execution line
						TProgressChangedUserState objProgState = new TProgressChangedUserState();
						objProgState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow);
						objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgState);

						writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], nMSDelay), true);

                        // A new TimerCancelator is created for each execution and given the delay
                        // together with the shared CancelatorManagerPool instance.
                        TimerCancelator cancelator = new TimerCancelator();
                        cancelator.PlugAndPlaySleep(nMSDelay, CancelatorManagerPool.Inst());

						bRetFunct = true;
					}
					else
					{
						writeRunLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], "Delay value cannot be extracted"), true);
					}
                }
            }
            catch(Exception objExc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int) EVecMessage.E_EXC_EXECUTE_COMMAND], objExc.Message), true);
            }
           
            return bRetFunct;
        }

        #endregion LEAF_FUNCTIONS
    }
}
