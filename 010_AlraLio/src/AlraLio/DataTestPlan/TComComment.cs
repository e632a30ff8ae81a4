/*
 * Represents a comment line of a test plan script as a command. compileCommand strips the comment
 * tag from the current script line, keeps the rest of the text and records the row. executeCommand
 * later highlights that row in the test editor through the worker's progress report and writes the
 * text to the run log. It has no children and no key, and it does not affect plan flow;
 * compileCommand must run before executeCommand so that the text and row are set.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <Comment> Flash AT91_bootloader </Comment>
    public class TComComment : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Each value is an index into vecMessage, so the enum and the array must keep the same
        /// order.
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
            "Executing command [TComComment \"{0}\"]",
            "Exception in function TComComment:compileCommand: [{0}]",
            "Exception in function TComComment:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
            
        };

        /// <summary>
        /// Comment text left after the tag is removed. It may be empty, because compileCommand does
        /// not check its length.
        /// </summary>
        private string Cmd;
        
        private ICommand objParentCommand;
        /// <summary>
        /// Zero-based script row of this command. compileCommand sets it, and it is used for
        /// highlighting and returned as both the start and end row.
        /// </summary>
        private int nIndexRow;
        /// <summary>
        /// Name passed in as the root command; it goes with the highlight request to say which
        /// test's editor holds the row.
        /// </summary>
        private string strNameTest;

        public TComComment(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_Comment];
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
            return (int)ETestCommand.E_CMDTEST_Comment;
        }

        public string getKey()
        {
            return "";
        }
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        /// <summary>
        /// <Comment> Flash AT91_bootloader </Comment>
        /// </summary>
        /// <param name="vecTotContentCommand"></param>
        /// <param name="nIndexCurr"></param>
        /// <returns></returns>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            // Unlike the other commands, this one has no emptiness check: a line holding only the
            // tag and spaces compiles to Cmd = "" and still succeeds, advancing nIndexCurr by one.
            bool bRes = false;
            try
            {
                string strNameLabelUnTrim = vecTotContentCommand[nIndexCurr];
                string strNameLabel = strNameLabelUnTrim.Trim();
                // Replace removes every occurrence of the tag text, not only a leading one.
                strNameLabel = strNameLabel.Replace(TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_Comment], "");
                strNameLabel = strNameLabel.Trim();

                Cmd = strNameLabel;

                nIndexRow = nIndexCurr;

                // Moves the caller's cursor past this single line. When an exception occurs, the
                // cursor is left unchanged.
                nIndexCurr = nIndexCurr + 1;

                bRes = true;
            }
            catch (Exception exc)
            {
                // An out-of-range nIndexCurr or a null line ends up here; the message goes to the
                // build log and false is returned.
                bRes = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], exc.Message),true);
            }
            return bRes;
        }

        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        /// <summary>
        /// The start and end rows are the same because the command spans one line.
        /// </summary>
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRes = false;
            try
            {
                // When cancellation is pending or the test is aborted, nothing is done and false
                // is returned.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    TProgressChangedUserState progressChangedUserState = new TProgressChangedUserState();
                    progressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow});
                    // ReportProgress is called with 0 percent; the user state carries only the
                    // highlight request (state, test name, row).
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressChangedUserState);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], Cmd), true);

                    bRes = true;

                }
            }
            catch (Exception exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message),true);
                bRes = false;
            }
            return bRes;
        }

    }
}
