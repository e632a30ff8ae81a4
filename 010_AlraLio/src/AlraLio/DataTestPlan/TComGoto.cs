/*
 * Implements an unconditional jump in a test plan script. compileCommand strips the goto tag and
 * keeps the non-empty remainder as the target label, which getKey also returns. executeCommand
 * highlights the row, logs the jump and stores the label in the form's GoToNextLabel. It then
 * refreshes the device list and reports failure when LstDeviceNotFailed is empty. compileCommand
 * must run first so that the label and row are set.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <goto> "name label" </goto>
    public class TComGoto : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Each value is an index into vecMessage, so the two must keep the same order.
        /// </summary>
        private enum EVecMessage
        {
            E_INFO_EXECUTE_COMMAND = 0,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED,
        };

        private static string[] vecMessage = new string[] 
        {
            "Executing command [GOTO \"{0}\"]",
            "Exception in function TComGoto:compileCommand: [{0}]",
            "Exception in function TComGoto:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
      
        };

        /// <summary>
        /// Target label text exactly as written after the tag, with whitespace trimmed at both
        /// ends. It is null until compileCommand succeeds.
        /// </summary>
        private string GotoLabel;
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;
        
        public TComGoto(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                 setTabControlLog(tabControlLogIn);
            }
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_GOTO];
        }

        public void addCommandChild(ICommand objCommandChild)
        {
        }

        public int getNumCommandChild()
        {
            return 0;
        }

        public int getIdCommand()
        {
            return (int)ETestCommand.E_CMDTEST_GOTO;
        }

        /// <summary>
        /// Returns the target label rather than an empty key; it is null until compileCommand
        /// succeeds.
        /// </summary>
        public string getKey()
        {
            return GotoLabel;
        }
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        /// <summary>
        /// <goto> scrip_bootloader </goto>
        /// </summary>
        /// <param name="vecTotContentCommand"></param>
        /// <param name="nIndexCurr"></param>
        /// <returns></returns>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;
            try
            {
                String strNameLabelUnTrim;
                String strNameLabel;
        
                strNameLabelUnTrim = vecTotContentCommand[nIndexCurr];
                strNameLabel = strNameLabelUnTrim.Trim();
                // Removes every occurrence of the tag text, so a label that contains the tag text
                // is altered as well.
                strNameLabel = strNameLabel.Replace(TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_GOTO], "");

                strNameLabel = strNameLabel.Trim();
                // An empty remainder, such as a line holding only the tag, is a syntax error. It
                // is reported with a 1-based row, and the cursor is left in place.
                if (strNameLabel.Length > 0)
                {
                    GotoLabel = strNameLabel;

                    nIndexRow = nIndexCurr;
                    // Success consumes exactly one line.
                    nIndexCurr = nIndexCurr + 1;

                    bRes = true;
                }
                else
                {
                    bRes = false;
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]),true);
                }
            
            }
            catch (Exception exc)
            {
                bRes = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], exc.Message),true);
            }
            return bRes;
        }

        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRes = false;
            try
            {
                // When cancellation is pending or the test is aborted, the whole body is skipped
                // and false is returned.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    TProgressChangedUserState progressChangedUserState = new TProgressChangedUserState();
                    progressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressChangedUserState);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], GotoLabel), true);
             
                    // The jump target is recorded before the device check, so it is already set
                    // even when the method then returns false.
                    objFormTestPlanIn.GoToNextLabel = GotoLabel;
                    bRes = true;
                    // The device list is refreshed after each goto. When LstDeviceNotFailed is
                    // empty afterwards, the command returns false and logs the no-com message.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
 
                        bRes = false; //we need to idle the plan here
                        writeRunLog(ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED],true);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one from RefreshDeviceAvailable, is logged to the run
                // log and turns the result to false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message),true);
                bRes = false;
            }
            return bRes;
        }

    }
}
