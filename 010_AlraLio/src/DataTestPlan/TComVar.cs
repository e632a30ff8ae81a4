using System;

namespace DataTestPlan
{
    /// <summary>
    /// VAR command: applies one operation to a named variable held in the shared variable pool.
    /// </summary>
    public class TComVar : DataTestPlan.TLogTestPlan, ICommand
    {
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
        private static String[] vecMessage = new String[] { "Executing command [VAR \"{0} {1} {2}\"]", 
                                                            "Exception in function TComVAR:compileCommand: [{0}]",
                                                            "Exception in function TComVAR:executeCommand: [{0}]", 
                                                            "Syntax error at line [{0}]:[{1}]" ,  
                                                            "Unable to execute command: no com checked" 
                                                            };

        private string VarName;
        private string Operation;
        private string strNameTest;
        public TComVar(string strNameRootCommandIn,
                        System.Windows.Forms.TabControl tabControlLogIn = null,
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
            return DataTestPlan.TTest.vecCommandTest[(int)DataTestPlan.TTest.EIdCommand.E_COMMAND_VAR];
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
            /* Command var cannot have child cmd */
        }

        /*
         * @brief    Get num command child
         * @date     05/10/2012
         * @param    None
         * @return   num child
         */
        public int getNumCommandChild()
        {
            /* No child allowed for command var */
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
            return (int)DataTestPlan.TTest.EIdCommand.E_COMMAND_VAR;
        }

        /*
         * @brief    Get command message key
         * @date     05/10/2012
         * @param    None
         * @return   String
         */
        public string getKey()
        {
            return "";
        }


        /*
         * @brief    Get command at index
         * @date     05/10/2012
         * @param    int nIndexCommand
         * @return   ICommand
         */
        public ICommand getCommandAt(int nIndexCommand)
        {
            /* No child allowed for command var */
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
                // operateur var
                strContent = strContent.Substring(1);
                strContent = strContent.Trim();

                if (strContent.Length > 0)
                {
                    // Split only serves to find the name and check the count. "=" is listed before
                    // "/=", "^=", "v=", "rand=" and "*=", so for those the split also cuts at
                    // their "=". Example: "x rand=5" splits on "rand=" into "x " and "5".
                    string[] pattern = { "+=", "-=", "--", "++", "=", "/=", "^=", "v=", "rand=", "*="};
                    string[] Separators = strContent.Split(pattern, System.StringSplitOptions.RemoveEmptyEntries);
                    // One part covers forms like "x++"; two cover "x += 3". More parts are a
                    // syntax error.
                    if (Separators.Length < 1 || Separators.Length > 2)
                    {
                        bRet = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                            String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]));
                        return bRet;
                    }
                    VarName = Separators[0].Trim();
                    // Operation keeps the operator and operand as typed, e.g. "x += 3" gives
                    // VarName "x" and Operation "+= 3".
                    Operation = strContent.Remove(0, VarName.Length).Trim();
                    // - Save current line */
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRet = true;
                }
                else
                {
                    bRet = false;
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
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending
                    && !Tools.AppSettings.AbortTest)
                {
                    // - Show line */
                    AlraLio.TProgressChangedUserState objTProgressChangedUserStateShowRow = new AlraLio.TProgressChangedUserState();
                    objTProgressChangedUserStateShowRow.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                                    strNameTest,
                                                                    nIndexRow);
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objTProgressChangedUserStateShowRow);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                           String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName, Operation, "old value : " + Tools.TVariablePool.Inst().Print(VarName)));
                    bRet = Tools.TVariablePool.Inst().Operation(VarName, Operation);
                    if (bRet == false)
                    {
                        // A failed operation goes only to the file log, not the run tab; the
                        // command returns false.
                        log.SetError(" Cannot access to variable " + VarName + " for operation " + Operation);
                    }
                    else
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName , Operation , "new value : "+ Tools.TVariablePool.Inst().Print(VarName)));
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
