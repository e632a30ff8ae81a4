/*
 * Implements a conditional jump. The script line names a variable, an operator and a value,
 * followed by a label for the true case and optionally one for the false case, separated by
 * colons. compileCommand splits and stores these parts. executeCommand asks AppSettings.VarCol to
 * evaluate the variable against the stored operation and writes the chosen label into the form's
 * GoToNextLabel; with no false label, a false result leaves GoToNextLabel untouched. Like the goto
 * and label commands, it then refreshes the device list and returns false when LstDeviceNotFailed
 * is empty.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <If> "name label" </If>
    public class TComIf : TLogTestPlan, ICommand
    {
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
            "Executing command [If \"{0}{1}\"]",
            "Exception in function TComIf:compileCommand: [{0}]",
            "Exception in function TComIf:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
      
        };

        /// <summary>
        /// Variable name: the first space-separated word before the first colon.
        /// </summary>
        private string VarName;
        /// <summary>
        /// Operator and operand rejoined with one space, for example "== 5", and passed unchanged
        /// to VarCol.Evaluate.
        /// </summary>
        private string Operation;
        private string Labeliftrue;
        /// <summary>
        /// Empty string when the line has only one label; executeCommand checks its length before
        /// using it.
        /// </summary>
        private string Labeliffalse ;

        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;

        public TComIf(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_IF];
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
            return (int)ETestCommand.E_CMDTEST_IF;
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
        /// Parses "name operator value : label if true [: label if false]".
        /// </summary>
        /// <param name="vecTotContentCommand"></param>
        /// <param name="nIndexCurr"></param>
        /// <returns></returns>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes=false;
            try
            {
                string strNameLabelUnTrim = vecTotContentCommand[nIndexCurr];
                string strNameLabel = strNameLabelUnTrim.Trim();
                strNameLabel = strNameLabel.Replace(TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_IF], "");
                strNameLabel = strNameLabel.Trim();

                if (strNameLabel.Length > 0)
                {
                    // Example: "x == 5 : ok : ko" splits into "x == 5 ", " ok " and " ko". Empty
                    // parts are dropped, so "x == 5 :: ok" still counts as two parts.
                    string[] temp = strNameLabel.Split(new char[]{':'} ,StringSplitOptions.RemoveEmptyEntries);
                    // Two parts mean a condition and a true label, and three add a false label.
                    // Any other count, including a missing label, is a syntax error and leaves the
                    // cursor unchanged.
                    if (temp.Length > 3 || temp.Length < 2)
                    {
                        bRes = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage [(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return bRes;
                    }
                    // The condition must be exactly three space-separated words, so the operator
                    // needs spaces around it. "x==5" is a single word and is rejected, and a value
                    // containing spaces gives too many words.
                    string[] temp2 = temp[0].Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                    if (temp2.Length != 3)
                    {
                        bRes = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return bRes;
                    }
                    VarName = temp2[0].Trim();
                    // Only the operator and value are kept here, because the variable name goes to
                    // Evaluate separately. In the example this gives VarName "x", Operation "==
                    // 5", Labeliftrue "ok" and Labeliffalse "ko".
                    Operation = temp2[1] + " " + temp2[2];
                    Labeliftrue = temp[1].Trim();
                    if (temp.Length == 3)
                        Labeliffalse = temp[2].Trim();
                    else
                        Labeliffalse = "";
                    // The row is recorded and the cursor advances by one only after every check
                    // has passed.
                    nIndexRow = nIndexCurr;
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
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    TProgressChangedUserState progressChangedUserState = new TProgressChangedUserState();
                    progressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow});
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressChangedUserState);

                    // The operation is logged with variables substituted, while Evaluate receives
                    // the raw stored text.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName, AppSettings.VarCol.ReplaceVariable(Operation)), true);

                    // Logs the variable's current value, as printed by VarCol, before the
                    // comparison.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, VarName + " = " + AppSettings.VarCol.Print(VarName), true);
                    if (AppSettings.VarCol.Evaluate(VarName, Operation))
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], "true go to label ", Labeliftrue), true);
                        objFormTestPlanIn.GoToNextLabel = Labeliftrue;
                        AppSettings.News(AppEnv.AppModule.TEST_PLAN, " Cannot access to variable " + VarName + " for operation " + Operation);
                        bRes = true;
                    }
                    else
                    {
                        // A false condition is still a successful command; only the jump is
                        // omitted when there is no false label.
                        bRes = true;
                        if (Labeliffalse.Length != 0)
                            objFormTestPlanIn.GoToNextLabel = Labeliffalse;
                    }
                    // Runs after either branch, so a label already written to GoToNextLabel stays
                    // set even when no device is left and false is returned.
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
                // Exceptions from Print, Evaluate or the device refresh end up here and yield
                // false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message),true);
                bRes = false;
            }
            return bRes;
        }

    }
}
