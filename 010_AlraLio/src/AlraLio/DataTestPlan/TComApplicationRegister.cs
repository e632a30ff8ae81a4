/*
 * Registers an application under an alias for later steps of a test plan. It is one leaf command
 * in the command tree. compileCommand parses one script line into an alias and a path and records
 * which row it came from. executeCommand later highlights that row in the UI, substitutes
 * variables in the path and stores the alias-to-path pair in the shared
 * AppSettings.AppApplicationAlias dictionary. compileCommand must therefore run before
 * executeCommand, or both fields are still null.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// As a leaf it keeps no children: addCommandChild ignores its argument, getNumCommandChild
    /// returns 0 and getCommandAt returns null.
    /// </summary>
    class TComApplicationRegister : TLogTestPlan, ICommand 
    {
        private enum EVecMessage 
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,

            E_ERR_SYNTAX,
            E_INFO_APPLICATION_REGISTER,
            E_INFO_EXECUTE_COMMAND
        }

        /// <summary>
        /// Indexed by casting an EVecMessage value to int, so the order of these strings must match
        /// the enum order.
        /// </summary>
        private static string[] vecMessage = { "Exception in function TComApplicationRegister:compileCommand: [{0}]",
													"Exception in function TComApplicationRegister:executeCommand: [{0}]",
                                                    "Syntax error at line [{0}]:[{1}]",
                                                    "APPLICATION_REGISTER [Application Alias],[Application Path]",
                                                    "Executing command [APPLICATION_REGISTER {0},{1}]"};

        /// <summary>
        /// Both fields are set only by a successful compileCommand and are kept exactly as written
        /// in the script, so any variable references in them survive until execution.
        /// </summary>
        private string ApplicationPath;
        private string ApplicationAlias;

        private ICommand objParentCommand;	
        /// <summary>
        /// Script row this command was compiled from. It drives the UI highlight and both row-range
        /// getters.
        /// </summary>
        private int nIndexRow;
        private string strNameTest;
 
        public TComApplicationRegister(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn=null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            objParentCommand = objParentCommandIn;

            nIndexRow = 0;

            strNameTest = strNameRootCommandIn;
        }

        //--------------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        //--------------------------------------------------------
        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommand.E_APPLICATION_REGISTER];
        }

        //--------------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
            // Do nothing. Leaf.
        }

        //--------------------------------------------------------
        public int getNumCommandChild()
        {
            // Do nothing. Leaf.
            return 0;
        }

        //--------------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            // Do nothing. Leaf
            return null;
        }

        public int getIdCommand()
        {
            return (int)TTest.ECommand.E_APPLICATION_REGISTER;
        }


        //--------------------------------------------------------
        public string getKey()
        {
            // Do nothing
            return "";
        }

        //--------------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;

            try
            {
                string strCommand = vecTotContentCommand[nIndexCurr];
                // Replace removes every occurrence of the command tag in the line, not just a
                // leading one, before the remaining text is parsed.
                strCommand = strCommand.Replace(TTest.vecCommandTest[(int)TTest.ECommand.E_APPLICATION_REGISTER], "");

                strCommand = strCommand.Trim();

                try
                {

                    // For example, "X , Y" splits into two fields, giving alias "X" and path "Y".
                    // A path that itself contains a comma gives three fields and is rejected.
                    string[] vecsCommand = strCommand.Split(',');

                    if (vecsCommand.Length != 2)
                    {
                        // A wrong field count is a syntax error.
                        bRes = false;
                    }
                    else
                    {
                        ApplicationPath = vecsCommand[1].Trim();
                        ApplicationAlias = vecsCommand[0].Trim();

                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bRes = true;
                    }
                }
                catch (Exception)
                {
                    bRes = false;
                }

                if (!bRes)
                {
                    // The line number is reported 1-based. nIndexCurr is not advanced on failure,
                    // so it still points at the offending line.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                }

            }
            catch (Exception Exc)
            {
                bRes = false;
                // Reached when the line itself cannot be read, for example when nIndexCurr is
                // outside the array.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], Exc.Message));
            }

            return bRes;
        }

        //--------------------------------------------------------
        public int getIndexRowStartCommand()
        {
            // The command occupies a single row, so the start and end rows are the same.
            return this.nIndexRow;
        }

        //--------------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return this.nIndexRow;
        }


        //--------------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bResult = false;

            TProgressChangedUserState objProgressChangedUserState;

            // Lanciare reportProcessChanged per evidenziare 
            string strCounterLoop="";

            try
            {
                // If the worker thread has a cancellation pending or the test is aborted, nothing
                // is registered and false is returned.
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    //  Select line ready to be executed
                    objProgressChangedUserState = new TProgressChangedUserState();
                    // Asks the UI thread, through the background worker's progress event, to
                    // highlight this command's row in the named test's editor.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, this.nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);

                    // The log shows both values after substitution. The path substituted here is
                    // discarded, and the stored path is substituted again below.
                    this.writeRunLog(ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], 
                                                                            AppSettings.VarCol.ReplaceVariable(ApplicationAlias), 
                                                                            AppSettings.VarCol.ReplaceVariable(ApplicationPath)));

                    // Substitution happens on a copy, so the field keeps the original variable
                    // references for later executions.
                    string strApplicationPath = ApplicationPath;
                    AppSettings.VarCol.ReplaceVariable(ref strApplicationPath);
                    // The dictionary key is the alias as written, without variable substitution.
                    // Registering an existing alias again overwrites its path, so the last
                    // executed registration wins.
                    if (AppSettings.AppApplicationAlias.ContainsKey(this.ApplicationAlias))
                    {
                        AppSettings.AppApplicationAlias[this.ApplicationAlias] = strApplicationPath;
                    }
                    else
                    {
                        AppSettings.AppApplicationAlias.Add(ApplicationAlias, strApplicationPath);
                    }

                    // E controllo se in uno dei parent block LOOP
                    this.getCounterParentLoop(ref strCounterLoop);

                    TTest objTestParent = this.getParentTestCommand();

                    bResult = true;
                }
            }
            catch (Exception Exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], Exc.Message));
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Walks up the parent chain and returns the first ancestor whose tag is empty, which is
        /// treated as the enclosing TTest. Returns null if the root is reached without one.
        /// </summary>
        private TTest getParentTestCommand()
        {
            ICommand objCommandCurr;
            TTest refTest = null;

            objCommandCurr = this;
            while ( ((objCommandCurr = objCommandCurr.getParentCommand()) != null) && (refTest == null))
            {
                if (objCommandCurr.getTagCommand() == "")
                {
                    refTest = (TTest)objCommandCurr;
                }
            }

            return refTest;
        }


        /// <summary>
        /// Builds the loop counters of all enclosing LOOP commands, with the outermost first and no
        /// separator. For example, an inner loop at 3 inside an outer loop at 2 gives "23".
        /// </summary>
        private void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objCommandCurr;
            TComLoop   objComLoopPar = null;

            strCounterLoopInOut = "";

            objCommandCurr = this;
            while ((objCommandCurr = objCommandCurr.getParentCommand()) != null)
            {
                if (objCommandCurr.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommand.E_LOOP])
                {
                    objComLoopPar = (TComLoop)objCommandCurr;
                    strCounterLoopInOut = String.Format("{0}{1}", objComLoopPar.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }


    }
}
