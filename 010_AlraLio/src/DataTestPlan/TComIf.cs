using System;
using System.Linq;
using System.Windows.Forms;

namespace DataTestPlan
{
    /// <summary>
    /// IF command: compares a variable and chooses the next label to jump to. The syntax is
    /// "&lt;var&gt; &lt;op&gt; &lt;value&gt; : &lt;label if true&gt; [: &lt;label if false&gt;]".
    /// </summary>
    public class TComIf : TLogTestPlan, ICommand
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
        private static String[] vecMessage = new String[] { "Executing command [If \"{0}{1}\"]", 
                                                            "Exception in function TComIf:compileCommand: [{0}]",
                                                            "Exception in function TComIf:executeCommand: [{0}]", 
                                                            "Syntax error at line [{0}]:[{1}]" ,  
                                                            "Unable to execute command: no com checked" 
                                                            };

        private string VarName;
        private string Operation;
        public string Labeliftrue;
        public string Labeliffalse;
        
        private string strNameTest;
        public TComIf(string strNameRootCommandIn,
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
            return TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_IF];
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
            /* Command if cannot have child cmd */
        }

        /*
         * @brief    Get num command child
         * @date     05/10/2012
         * @param    None
         * @return   num child
         */
        public int getNumCommandChild()
        {
            /* No child allowed for command if */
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
            return (int)TTest.EIdCommand.E_COMMAND_IF;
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
            /* No child allowed for command if */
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
                strContent = strContent.Replace(TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_IF], "");
                strContent = strContent.Trim();

                if (strContent.Length > 0)
                {
                    // Two parts give only a true label; three also give a false label. Empty parts
                    // are dropped, so "a == 1 :: L" counts as two parts.
                    String[] Separators = strContent.Split(new Char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (Separators.Length > 3 || Separators.Length < 2 )
                    {
                        bRet = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                            String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]));
                        return bRet;
                    }
                    String[] ComputeOp = Separators[0].Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // The condition must be three space-separated tokens, so a value containing a
                    // space is rejected.
                    if (ComputeOp.Length != 3)
                    {
                        bRet = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                            String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]));
                        return bRet;
                    }
                    VarName = ComputeOp[0].Trim();
                    // Operator and operand are rejoined with one space, e.g. "== 5".
                    Operation = ComputeOp[1]+ " "+ ComputeOp[2];
                    Labeliftrue = Separators[1].Trim();
                    if ( Separators.Length == 3)
                    {
                        Labeliffalse = Separators[2].Trim();
                    }else
                        Labeliffalse = "";
                    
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

                    // Used only for the log; Evaluate receives the raw Operation.
                    var replacedVarValue = Tools.TVariablePool.Inst().ReplaceVariable(Operation);
                    
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName, replacedVarValue));

                    var previousVarValue = Tools.TVariablePool.Inst().Print(VarName);

                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                         VarName + " = " + previousVarValue);

                    var evaluationResult = Tools.TVariablePool.Inst().Evaluate(VarName, Operation);

                    if (evaluationResult == true)
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], "true go to label ", Labeliftrue));
                        // Setting GoToNextLabel asks the runner to jump; without a false label a
                        // false result leaves it as it was and execution continues.
                        objFormTestPlanIn.GoToNextLabel = Labeliftrue;
                        bRet = true;
                    }
                    else
                    {
                        bRet = true;
                        if (Labeliffalse.Length > 0 )
                        {
                            objFormTestPlanIn.GoToNextLabel = Labeliffalse;
                        }

                    }
                    
                    // The device check runs after the jump label is set, so a false return here
                    // still leaves GoToNextLabel assigned.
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
