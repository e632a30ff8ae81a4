/*
 * Applies an operation to a named variable in the shared AppSettings.VarCol collection.
 * compileCommand drops the first character of the trimmed line and splits the rest around the
 * known operator tokens to find the variable name. It keeps everything after the name as the
 * operation text. executeCommand highlights the row and logs the old value, then hands the name
 * and operation to VarCol.Operation. On success it logs the new value; on failure it posts a news
 * message. Unlike the jump commands, it does no device check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <Var> "name label" </Var>
    public class TComVar : TLogTestPlan, ICommand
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
            "Executing command [VAR \"{0} {1} {2}\"]",
            "Exception in function TComVAR:compileCommand: [{0}]",
            "Exception in function TComVAR:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
      
        };

        /// <summary>
        /// Text before the first operator token, trimmed.
        /// </summary>
        private string VarName;
        /// <summary>
        /// Operator and operand as written, for example "+= 5" or "++"; VarCol.Operation decides
        /// how to interpret it.
        /// </summary>
        private string Operation;
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;

        public TComVar(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_VAR];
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
            return (int)ETestCommand.E_CMDTEST_VAR;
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
        /// Parses a variable operation line: the first character is dropped, the rest is "name operator value".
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
                strNameLabel = strNameLabel.Substring(1);
                strNameLabel = strNameLabel.Trim();

                if (strNameLabel.Length > 0)
                {
                    // The tokens only locate the end of the name. Because the split takes the
                    // earliest match in the text, listing "rand=" makes "x rand= 3" split into "x
                    // " and " 3" instead of treating "x rand" as the name.
                    string[] ope = new string[] { "+=", "-=", "--", "++", "=", "/=", "^=", "v=", "rand=", "*=" };
                    // Example: "x += 5" splits into "x " and " 5", giving two parts, while "x++"
                    // gives only "x", one part. Empty pieces are dropped.
                    string[] temp = strNameLabel.Split(ope, StringSplitOptions.RemoveEmptyEntries);
                    // No part, as with a line holding only an operator, or more than two parts, as
                    // with "x = y = 1", is a syntax error reported with a 1-based row.
                    if (temp.Length < 1 || temp.Length > 2)
                    {
                        bRes = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return bRes;
                    }
                    VarName = temp[0].Trim();
                    // This works because strNameLabel was trimmed, so the name starts at index 0.
                    // Removing VarName.Length characters from "x += 5" leaves " += 5", which is
                    // trimmed to "+= 5".
                    Operation = strNameLabel.Remove(0, VarName.Length).Trim();
                    // Row and cursor change only after the parse has passed.
                    nIndexRow = nIndexCurr;
                    nIndexCurr = nIndexCurr + 1;

                    bRes = true;
                }
                else
                {
                    bRes = false;
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }

            }
            catch (Exception exc)
            {
                bRes = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], exc.Message), true);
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

                    // The old value is printed before the operation, so the two log lines show the
                    // value before and after.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName, Operation, "old value : " + AppSettings.VarCol.Print(VarName)), true);

                    // The command's result is whatever VarCol.Operation reports.
                    bRes = AppSettings.VarCol.Operation(VarName, Operation);
                    if (!bRes)
                    {
                        // The failure goes to the news channel rather than the run log, and false
                        // is returned.
                        AppSettings.News(AppEnv.AppModule.TEST_PLAN, " Cannot access to variable " + VarName + " for operation " + Operation);
                    }
                    else
                        writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], VarName, Operation, "new value : " + AppSettings.VarCol.Print(VarName)), true);
                }
            }
            catch (Exception exc)
            {
                // Exceptions from Print or Operation are logged and yield false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message), true);
                bRes = false;
            }
            return bRes;
        }

    }
}
