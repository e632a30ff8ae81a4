/*
 * Marks a jump target in a test plan script. compileCommand strips the label tag and stores the
 * non-empty rest as LabelName, which getKey exposes. executeCommand only highlights the row and
 * logs the label; it then refreshes the device list and returns false when LstDeviceNotFailed is
 * empty. It changes no flow state itself.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <label> "name label" </label>
    public class TComLabel : TLogTestPlan, ICommand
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
            "Executing command [LABEL \"{0}\"]",
            "Exception in function TComLabel:compileCommand: [{0}]",
            "Exception in function TComLabel:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
            
        };

        /// <summary>
        /// Public and writable, unlike the private fields of the sibling commands; compileCommand
        /// overwrites it on success.
        /// </summary>
        public string LabelName;
        private ICommand objParentCommand;
        /// <summary>
        /// Zero-based script row of the label line. It is used for highlighting and as both the
        /// start and end row.
        /// </summary>
        private int nIndexRow;
        /// <summary>
        /// Root command name sent with the highlight request.
        /// </summary>
        private string strNameTest;
        
        public TComLabel(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_LABEL];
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
            return (int)ETestCommand.E_CMDTEST_LABEL;
        }

        public string getKey()
        {
            // Returns the label name, which is null until compileCommand succeeds or LabelName is
            // assigned.
            return LabelName;
        }
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        /// <summary>
        /// <label> Flash AT91_bootloader </label>
        /// </summary>
        /// <param name="vecTotContentCommand"></param>
        /// <param name="nIndexCurr"></param>
        /// <returns></returns>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;
            try
            {
                string strNameLabelUnTrim = vecTotContentCommand[nIndexCurr];
                string strNameLabel = strNameLabelUnTrim.Trim();
                // Replace removes every occurrence of the tag text, not only a leading one.
                strNameLabel = strNameLabel.Replace(TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_LABEL], "");
                strNameLabel = strNameLabel.Trim();

                // A bare tag gives an empty name and is rejected as a syntax error with a 1-based
                // row; the cursor is not advanced.
                if (strNameLabel.Length > 0)
                {
                    // Example: the tag followed by "  start  " yields LabelName "start", because
                    // the text is trimmed before and after the tag is removed.
                    LabelName = strNameLabel;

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
                // When cancellation is pending or the test is aborted, the body is skipped and
                // false is returned.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    TProgressChangedUserState progressChangedUserState = new TProgressChangedUserState();
                    progressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressChangedUserState);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], LabelName), true);
                
                    // Success is set first and then withdrawn if LstDeviceNotFailed is empty after
                    // RefreshDeviceAvailable.
                    bRes = true;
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
                // Exceptions, including ones from the device refresh, are logged to the run log
                // and yield false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message),true);
                bRes = false;
            }
            return bRes;
        }

    }
}
