using System;
using System.Linq;
using System.Windows.Forms;

namespace DataTestPlan
{
    /// <summary>
    /// LABEL command: names a jump target for IF commands. It has no children and starts and ends
    /// on a single row.
    /// </summary>
    public class TComLabel : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Set only by a successful compile; getKey returns it so labels can be found by name.
        /// </summary>
        public string LabelName;

        private ICommand objParentCommand;
        private int nIndexRow;
        private enum EVecMessage
        {
            E_INFO_EXECUTE_COMMAND,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED
        };
        private static String[] vecMessage = new String[] { "Executing command [LABEL \"{0}\"]", 
                                                            "Exception in function TComLabel:compileCommand: [{0}]",
                                                            "Exception in function TComLabel:executeCommand: [{0}]", 
                                                            "Syntax error at line [{0}]:[{1}]" ,  
                                                            "Unable to execute command: no com checked" 
                                                            };

        private string strNameTest;
        public TComLabel(string strNameRootCommandIn,
                        TabControl tabControlLogIn = null,
                        ICommand objParentCommandIn = null)
        {
            // -Initialize TabControlLog object */
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;

        }
        /*
        *
        * @brief    Get parent command object
        * @date     05/10/2012
        * @param    None
        * @return   Command object
        */
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        /*
         * @brief    Get command tag
         * @date     05/10/2012
         * @param    None
         * @return   String
         */
        public string getTagCommand()
        {
            // The tag text is the keyword removed from the line during compile.
            return TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_LABEL];
        }

        /*
         * @brief    Add command child
         * @date     05/10/2012
         * @param    ICommand objCommandChild : Child command
         * @return   None
         * 
         */
        public void addCommandChild(ICommand objCommandChild)
        {
            /* Command label cannot have child cmd */
        }

        /*
         * @brief    Get num command child
         * @date     05/10/2012
         * @param    None
         * @return   num child
         */
        public int getNumCommandChild()
        {
            /* No child allowed for command label */
            return 0;
        }

        /*
         * @brief    Get command message ID
         * @date     05/10/2012
         * @param    None
         * @return   int
         */
        public int getIdCommand()
        {
            return (int)TTest.EIdCommand.E_COMMAND_LABEL;
        }

        public string getKey()
        {
            return LabelName;
        }


        /*
         * @brief    Get command at index
         * @date     05/10/2012
         * @param    int nIndexCommand
         * @return   ICommand
         */
        public ICommand getCommandAt(int nIndexCommand)
        {
            /* No child allowed for command label */
            return null;
        }

        /*
         * @brief    Compile command
         * @date     05/10/2012
         * @param    string[] vecTotContentCommand    : Total content of file (split by instruction)
         * @param    ref int   nIndexCurr              : Current command index  (Always increased by compile commmand)
         * @return   bool                             :ret value(do not really use for now)
         * 
         */
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRet = false; // Return value

            try
            {
                var strContent = vecTotContentCommand[nIndexCurr];
                // - Delete some undesired chars */
                strContent = strContent.Trim();
                // Removes every occurrence of the keyword, not only the leading one, so a label
                // name that contains the keyword is shortened.
                strContent = strContent.Replace(TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_LABEL], "");
                strContent = strContent.Trim();

                // A LABEL line with nothing after the keyword is a syntax error and leaves
                // nIndexCurr unchanged.
                if (strContent.Length > 0)
                {
                    LabelName = strContent;
                    // - Save current line */
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRet = true;
                }
                else
                {
                    bRet = false;
                    // Line numbers in messages are one-based, so nIndexCurr + 1 is shown.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                        String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]));
                }
            }
            catch (Exception e)
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], e.Message));
            }
            return bRet;
        }

        /*
        * @brief    Get Index Row Start command
        * @date     05/10/2012
        * @param    None
        * @return   Index row int
        */
        public int getIndexRowStartCommand()
        {
            // Start and end are the same row because a label spans one line.
            return nIndexRow;
        }

        /*
        * @brief    Get Index Row End command
        * @date     05/10/2012
        * @param    None
        * @return   Index row int
        */
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        /*
         * @brief    Execute command
         * @date     05/10/2012
         * @param    FormTestPlan objFormTestPlanIn   : Reference to main application
         * @return   bool                             : ret value(do not really use for now)
         */
        public bool executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bRet = false;

            try
            {
                // After a cancel or abort request the command does nothing and returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending
                    && !Tools.AppSettings.AbortTest)
                {
                    // - Show line */
                    AlraLio.TProgressChangedUserState objTProgressChangedUserStateShowRow = new AlraLio.TProgressChangedUserState();
                    objTProgressChangedUserStateShowRow.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                                    strNameTest,
                                                                    nIndexRow);
                    // Asks the UI to highlight this script row; the row is the one saved by
                    // compile.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objTProgressChangedUserStateShowRow);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], LabelName));

                    bRet = true;

                    // Execution fails when no selected device remains, even though the label
                    // itself did nothing.
                    if (RefreshDeviceAvailable().Count() == 0)
                    {
                        bRet = false;
                        writeRunLog(ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);
                    }
                    
                }
            }
            catch (Exception e)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], e.Message));
                bRet = false;
            }
            return bRet;
        }
    }
}
