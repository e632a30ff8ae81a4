/*
 * Implements a one-line test-plan command that maps an alias to an application path in the shared
 * AppSettings.AppApplicationAlias dictionary. compileCommand splits the line into alias and path
 * and records the line index. executeCommand, which must come after it, highlights that line
 * through the form's background worker, logs the values with variables expanded, and writes the
 * entry. Variables in the path are expanded only when the command runs, so the stored path
 * reflects the variable pool at that moment. The ICommand members describe a leaf command with no
 * children.
 */
using System;
using System.Windows.Forms;
using Tools;
using AlraLio;

namespace DataTestPlan
{
    class TComApplicationRegister : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Raw text as written in the plan; variables inside it are expanded only in
        /// executeCommand.
        /// </summary>
        private string ApplicationPath;
        /// <summary>
        /// Used unchanged as the dictionary key, unlike the path, which is expanded before storing.
        /// </summary>
        private string ApplicationAlias;

        /// <summary>
        /// Link upward in the command tree, null for a top-level command; both parent walks start
        /// here.
        /// </summary>
        private ICommand objParentCommand;

        /// <summary>
        /// Zero-based plan line of this command, used for the highlight request and as both start
        /// and end row.
        /// </summary>
        private int nIndexRow;

        /// <summary>
        /// Name of the root command, sent with the highlight request.
        /// </summary>
        private string strNameTest;

        /// <summary>
        /// The log tab is set only when one is passed in.
        /// </summary>
        public TComApplicationRegister(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        //**************************************************
        //***************ICommand methods*******************
        //**************************************************
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_APPLICATION_REGISTER];
        }

        /// <summary>
        /// Leaf command: children are ignored, so the count is always 0 and lookups always return
        /// null.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            //Do nothing
        }
        public int getNumCommandChild()
        {
            return 0;
        }

        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }

        public int getIdCommand()
        {
            return (int)TTest.EVecCommand.CMD_COM_APPLICATION_REGISTER;
        }

        public string getKey()
        {
            return "";
        }


        /// <summary>
        /// Each name indexes vecMessage, so the order of the names must match the order of the
        /// strings.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_INFO_APPLICATION_REGISTER,
            E_INFO_EXECUTE_COMMAND
        }
        private static string[] vecMessage =
        {
            "Exception in function TComApplicationRegister:compileCommand: [{0}]", //E_EXC_COMPILE_COMMAND
            "Exception in function TComApplicationRegister:executeCommand: [{0}]", //E_EXC_EXECUTE_COMMAND
            "Syntax error at line [{0}]:[{1}]", //E_ERR_SYNTAX
            "APPLICATION_REGISTER [Application Alias],[Application Path]", //E_INFO_APPLICATION_REGISTER
            "Executing command [APPLICATION_REGISTER {0},{1}]" //E_INFO_EXECUTE_COMMAND
        };

        /// <summary>
        /// Example: the tag followed by " MyApp, C:\tools\app.exe" leaves "MyApp,
        /// C:\tools\app.exe", which splits into two parts: alias "MyApp" and path
        /// "C:\tools\app.exe". A path containing a comma gives three parts and fails, and a line
        /// without a comma gives one part and fails. Empty parts are accepted, so ",x" gives an
        /// empty alias.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRet = false;

            try
            {
                string strCommandAux = vecTotContentCommand[nIndexCurr];
                // Removes every occurrence of the tag text, including any inside the alias or
                // path.
                strCommandAux = strCommandAux.Replace(TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_APPLICATION_REGISTER], "");

                strCommandAux = strCommandAux.Trim();

                try
                {
                    string[] vecParam = strCommandAux.Split(',');
                    if (vecParam.Length != 2)
                    {
                        bRet = false;
                    }
                    else
                    {
                        // The first field is the alias and the second is the path, the reverse of
                        // the order in which the fields are declared.
                        ApplicationPath =   vecParam[1].Trim();
                        ApplicationAlias = vecParam[0].Trim();

                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bRet = true;
                    }
                }
                catch (Exception)
                {
                    bRet = false;
                }

                // nIndexCurr is not advanced on failure, so nIndexCurr + 1 is the one-based number
                // of the offending line.
                if (!bRet)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                        String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception exc)
            {
                // Reached when, for example, nIndexCurr is outside the array; the error goes to
                // the build log instead of propagating.
                bRet = false;

                writeBuildLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], exc.Message), true);
            }

            return bRet;
        }



        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }

        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        /// <summary>
        /// Does nothing and returns false when the worker has a pending cancellation or the global
        /// abort flag is set. Otherwise it returns true unless the progress report, logging, the
        /// dictionary write or the parent walks throw.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRet = false;
            TProgressChangedUserState objTProgressChangedUserState;
            string strCounterLoops = "";

            try
            {
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    //Report status
                    objTProgressChangedUserState = new TProgressChangedUserState();
                    objTProgressChangedUserState.setParam(new object[] 
                { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, 
                    strNameTest, nIndexRow});
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(
                        0,
                        objTProgressChangedUserState);

                    // The log shows both values expanded, but only the path is expanded when
                    // stored; the key stays the raw alias.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                        String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND],
                            TVariablePool.Inst().ReplaceVariable(ApplicationAlias), TVariablePool.Inst().ReplaceVariable(ApplicationPath)), true);

                    // Registering an alias that already exists overwrites its path, so the last
                    // register run for an alias wins.
                    if (AppSettings.AppApplicationAlias.ContainsKey(ApplicationAlias))
                    {
                        AppSettings.AppApplicationAlias[ApplicationAlias] = TVariablePool.Inst().ReplaceVariable(ApplicationPath);
                    }
                    else
                    {
                        AppSettings.AppApplicationAlias.Add(ApplicationAlias, TVariablePool.Inst().ReplaceVariable(ApplicationPath));
                    }
                    
                    // Both results are discarded; the calls only walk the parent chain.
                    getCounterParentLoop(ref strCounterLoops); //Para capturar los contadores de posibles bucles
                    getParentTestCommand();
                    bRet = true;                     
                }
            }
            catch (Exception exc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], exc.Message), true);

                bRet = false;
            }

            return bRet;
        }


        /// <summary>
        /// Returns the nearest ancestor whose tag is the empty string, cast to TTest, or null if
        /// there is none; the cast throws if that ancestor is not a TTest.
        /// </summary>
        private TTest getParentTestCommand()
        {
            ICommand objICommandParent;
            TTest objTestCommandParent = null;

            objICommandParent = this;
            while ((objICommandParent = objICommandParent.getParentCommand()) != null && objTestCommandParent == null)
            {
                if (objICommandParent.getTagCommand() == "")
                {
                    objTestCommandParent = (TTest)objICommandParent;
                }
            }

            return objTestCommandParent;
        }

        /// <summary>
        /// Prepends the ExecLoopCounter of each enclosing loop while walking upward, so the
        /// outermost counter comes first, and leaves an empty string when no loop encloses this
        /// command.
        /// </summary>
        private void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            ICommand objICommandParent;
            TComLoop objParentCommandLoop = null;

            strCounterLoopInOut = "";
            objICommandParent = this;
            while ((objICommandParent = objICommandParent.getParentCommand()) != null)
            {
                if (objICommandParent.getTagCommand() == TTest.vecCommandTest[(int)TTest.EVecCommand.CMD_COM_LOOP])
                {
                    objParentCommandLoop = ((TComLoop)objICommandParent);
                    strCounterLoopInOut = objParentCommandLoop.ExecLoopCounter + strCounterLoopInOut;
                }
            }
        }
    }
}
