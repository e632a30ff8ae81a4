using System;
using System.Windows.Forms;

namespace DataTestPlan
{
    /// <summary>
    /// Serial port command: sends a line to the equipment behind a named port. The syntax is
    /// "&lt;port&gt;, &lt;command ...&gt;".
    /// </summary>
    public class TComGenericSerialPort : TLogTestPlan, ICommand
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
        private static String[] vecMessage = new String[] { "Executing command [TComGenericSerialPort \"{0}\"]", 
                                                            "Exception in function TComGenericSerialPort:compileCommand: [{0}]",
                                                            "Exception in function TComGenericSerialPort:executeCommand: [{0}]", 
                                                            "Syntax error at line [{0}]:[{1}]" ,  
                                                            "Unable to execute command: no com checked" 
                                                            };

        private string PortName;
        private string Cmd;

        private string strNameTest;
        public TComGenericSerialPort(string strNameRootCommandIn,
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
            return TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_TCOMGENERICSERIALPORT];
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
            /* Command serial port cannot have child cmd */
        }

        /*
         * @brief    Get num command child
         * @date     05/10/2012
         * @param    None
         * @return   num child
         */
        public int getNumCommandChild()
        {
            /* No child allowed for command serial port */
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
            return (int)TTest.EIdCommand.E_COMMAND_TCOMGENERICSERIALPORT;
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
            /* No child allowed for command serial port */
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
                strContent = strContent.Replace(TTest.vecCommandTest[(int)TTest.EIdCommand.E_COMMAND_TCOMGENERICSERIALPORT], "");
                strContent = strContent.Trim();

                if (strContent.Length > 0)
                {
                    String[] Separators = strContent.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // A port name and at least one more comma part are needed.
                    if (Separators.Length < 2)
                    {
                        bRet = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                            String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]));
                        return bRet;
                    }
                    PortName = Separators[0];
                    // Cmd holds the whole line, port name included, so Analyse receives the port
                    // part as well as the command.
                    Cmd = strContent.Trim();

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
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], Tools.TVariablePool.Inst().ReplaceVariable(Cmd)));
                    // The port name goes through variable replacement, so a variable can choose
                    // the port at run time.
                    if (!Tools.AppSettings.EquipmentPort.ContainsKey(Tools.TVariablePool.Inst().ReplaceVariable(PortName.Trim())))
                    {
                        // The first use of a port name creates its entry in the shared equipment
                        // table, which is kept for later commands.
                        Tools.AppSettings.EquipmentPort.Add(Tools.TVariablePool.Inst().ReplaceVariable(PortName.Trim()), new Tools.TEquipmentPort());
                    }
                    bRet = Tools.AppSettings.EquipmentPort[Tools.TVariablePool.Inst().ReplaceVariable(PortName.Trim())].Analyse(Tools.TVariablePool.Inst().ReplaceVariable(Cmd));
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
