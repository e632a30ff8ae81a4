/*
 * Turns a script line of the form "port, command" into a call on a shared equipment-port object.
 * compileCommand strips the tag and requires at least two comma-separated parts. It keeps the
 * first part as the port name and the whole remaining text as the command, and it records the row.
 * executeCommand highlights the row, substitutes variables into copies of both strings, and
 * creates a TEquipmentPort under the trimmed port name in AppSettings.EquipmentPort if none exists
 * yet. It returns the result of that object's Analyse call, so commands naming the same port reuse
 * one object.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    // <TComGenericSerialPort> "name label" </TComGenericSerialPort>
    public class TComGenericSerialPort : TLogTestPlan, ICommand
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
            "Executing command [TComGenericSerialPort \"{0}\"]",
            "Exception in function TComGenericSerialPort:compileCommand: [{0}]",
            "Exception in function TComGenericSerialPort:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
      
        };

        /// <summary>
        /// Raw first comma part, untrimmed and possibly holding variable references; it is trimmed
        /// only at lookup time.
        /// </summary>
        private string PortName;
        /// <summary>
        /// Whole text after the tag, with the port name included: "COM3, READ" stays "COM3, READ"
        /// rather than becoming "READ".
        /// </summary>
        private string Cmd;
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;

        public TComGenericSerialPort(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_TCOMGENERALSERIALPORT];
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
            return (int)ETestCommand.E_CMDTEST_TCOMGENERALSERIALPORT;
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
        /// <TCOMGENERALSERIALPORT> portname,cmd </TCOMGENERALSERIALPORT>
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
                strNameLabel = strNameLabel.Replace(TTest.vecCommandTest[(int)ETestCommand.E_CMDTEST_TCOMGENERALSERIALPORT], "");
                strNameLabel = strNameLabel.Trim();

                if (strNameLabel.Length > 0)
                {

                    // RemoveEmptyEntries drops empty parts, so "COM3,,READ" still gives two
                    // entries, while "COM3," gives one and is rejected.
                    string[] info = strNameLabel.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    // Fewer than two entries means there is no command after the port. The row is
                    // reported 1-based and the cursor is not advanced.
                    if (info.Length < 2)
                    {
                        bRes = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return bRes;
                    }
                    
                    PortName = info[0];

                    Cmd = strNameLabel.Trim();
                    nIndexRow = nIndexCurr;

                    // The cursor advances past this single line only on success.
                    nIndexCurr = nIndexCurr + 1;

                    bRes = true;
                }
                else
                {
                    // A line holding only the tag leaves nothing to parse and is a syntax error.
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

                    // The logged text has variables substituted, while the stored Cmd keeps its
                    // references for later runs.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], AppSettings.VarCol.ReplaceVariable(Cmd)), true);

                    // Copies are passed to the ref overload of ReplaceVariable, so PortName and
                    // Cmd are not overwritten and variables are resolved again on each execution.
                    string strPortName = PortName;
                    string strCmd = Cmd;
                    AppSettings.VarCol.ReplaceVariable(ref strPortName);
                    AppSettings.VarCol.ReplaceVariable(ref strCmd);

                    // test if PortName is declared in the PortNameDictionnary
                    if (!AppSettings.EquipmentPort.ContainsKey(strPortName.Trim()))
                    {
                        //it doesnt contain it so add it
                        AppSettings.EquipmentPort.Add(strPortName.Trim(), new TEquipmentPort());
                    }

                    // The lookup uses the same trimmed key as the insertion above, so " COM3" and
                    // "COM3" map to one port object. The Analyse result becomes the command's
                    // result.
                    bRes = AppSettings.EquipmentPort[strPortName.Trim()].Analyse(strCmd);
                }
            }
            catch (Exception exc)
            {
                // Exceptions from variable substitution, the dictionary or Analyse end up here and
                // yield false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message),true);
                bRes = false;
            }
            return bRes;
        }

    }
}
