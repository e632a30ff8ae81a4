/*
 * Implements the fixed DELAY command of a test plan. compileCommand turns one script line into a
 * millisecond count, and executeCommand later highlights that line in the UI, logs the command and
 * sleeps for that count. The command is a leaf: it takes no children, and its start and end row
 * are the same single line recorded during compilation. Delay and row stay 0 until compileCommand
 * succeeds. Both methods report problems through the build or run log inherited from TLogTestPlan
 * and return false instead of throwing.
 */
namespace AlraLio.DataTestPlan
{
    using System;
    using System.Windows.Forms;
    using AlraLio.Utils;
    using TimerCancelator = Tools.TimerCancelator;

    /// <summary>
    /// Command Delay
    /// </summary>
    class TComDelay : TLogTestPlan, ICommand
    {
        /// <summary>
        /// vecMessage
        /// </summary>
        private static String[] vecMessage                  = {"Exception in function TComDelay:compileCommand: [{0}]",
                                                               "Exception in function TComDelay:executeCommand: [{0}]",
                                                               "Syntax error at line [{0}]:[{1}]",
                                                               "Executing command [DELAY {0}]"};

        /// <summary>
        /// EVecMessage
        /// </summary>
        private enum EVecMessage
        {
            /// <summary>
            /// Each value is an index into vecMessage, so the order of these members must match the
            /// order of the format strings above.
            /// </summary>
            E_EXC_COMPILE_COMMAND          = 0,
            E_EXC_EXECUTE_COMMAND          = 1,
            E_ERR_SYNTAX                   = 2,
            E_INFO_EXECUTE_COMMAND         = 3,
        };
      
        /// <summary>
        /// nMsDelay
        /// </summary>
        private Int32 nMsDelay;

        /// <summary>
        /// objParentCommand
        /// </summary>
        private ICommand objParentCommand;

        /// <summary>
        /// nIndexRow
        /// </summary>
        private Int32 nIndexRow;

        /// <summary>
        /// strNameTest
        /// </summary>
        private String strNameTest;

        /// <summary>
        /// Constructor
        /// </summary>
        public TComDelay(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Set tabControlLog
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }

            // Delay and row stay 0 until compileCommand parses a line, so executing a command that
            // never compiled asks for a 0 ms sleep and highlights row 0.
            this.nMsDelay         = 0;           
            this.objParentCommand = objParentCommandIn;
            this.nIndexRow        = 0;
            // The root test name is sent together with nIndexRow in every highlight request that
            // executeCommand reports.
            this.strNameTest      = strNameRootCommandIn;
        }

        /// <summary>
        /// getParentCommand
        /// </summary>
        public ICommand getParentCommand()
        {
            return this.objParentCommand;
        }

        /// <summary>
        /// getTagCommand
        /// </summary>
        public String getTagCommand()
        {
            // The tag is the keyword that compileCommand strips from the script line, taken from
            // the same table entry whose index getIdCommand returns.
            return TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_DELAY_TIME];
        }

        /// <summary>
        /// addCommandChild
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            // Not used
        }

        /// <summary>
        /// getNumCommandChild
        /// </summary>
        public Int32 getNumCommandChild()
        {
            // Not used
            return 0;
        }

        /// <summary>
        /// getCommandAt
        /// </summary>
        /// <param name="nIndexCommand"></param>
        /// <returns></returns>
        public ICommand getCommandAt(Int32 nIndexCommand)
        {
            // Not used.
            return null;
        }

        /// <summary>
        /// getIdCommand
        /// </summary>
        /// <returns></returns>
        public Int32 getIdCommand()
        {
            return (Int32)TTest.EVecCommandTest.E_DELAY_TIME;
        }

        /// <summary>
        /// getKey
        /// </summary>
        /// <returns></returns>
        public String getKey()
        {
            // Not used.
            return "";
        }

        /// <summary>
        /// compileCommand
        /// </summary>
        public Boolean compileCommand(String[] vecTotContentCommand, ref Int32 nIndexCurr)
        {
            Boolean bRet;

            bRet = false;

            try
            {
                String strTmp;

                // Get line at current index.
                strTmp = vecTotContentCommand[nIndexCurr];
                // Leading and trailing blanks are removed first, so an indented line still reduces
                // to just its argument.
                strTmp = strTmp.Trim();
                
                // Remove DELAY key and trim.
                strTmp = strTmp.Replace(TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_DELAY_TIME], "");
                // Replace removes every occurrence of the keyword, not only a leading one. After
                // this trim only the argument should remain; for example, the keyword followed by
                // " 250 " leaves "250".
                strTmp = strTmp.Trim();

                // -------------------------------------------//
                // Try to parse to uint32
                // -------------------------------------------//

                try
                {
                    // Convert.ToUInt32 throws on empty text, letters or a negative number, and the
                    // inner catch turns that into a syntax error. "0" is accepted and gives a zero
                    // delay.
                    this.nMsDelay = (Int32)Convert.ToUInt32(strTmp);
                    // The row and the caller's index change only after a successful parse, so
                    // after a failure nIndexCurr still points at the bad line.
                    this.nIndexRow = nIndexCurr;

                    // Next index
                    nIndexCurr = nIndexCurr + 1;

                    // Todos los parametros son correctos
                    bRet = true;
                }
                catch (Exception)
                {
                    bRet = false;
                }

                // -------------------------------------------//
                // Syntax error
                // -------------------------------------------//

                if (!bRet)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,String.Format(TComDelay.vecMessage[(Int32)EVecMessage.E_ERR_SYNTAX],(nIndexCurr+1),vecTotContentCommand[nIndexCurr]),true);
                }
            }
            catch (Exception e)
            {
                // This catch is reached when reading the line itself fails, for example when
                // nIndexCurr lies outside the array. That case is logged as an exception rather
                // than as a syntax error.
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComDelay.vecMessage[(Int32)EVecMessage.E_EXC_COMPILE_COMMAND],e.Message),true);
            }

            return bRet;
        }

        /// <summary>
        /// getIndexRowStartCommand
        /// </summary>
        public Int32 getIndexRowStartCommand()
        {
            // A DELAY occupies a single line, so the start and end row are both the row saved by
            // compileCommand.
            return this.nIndexRow;
        }

        /// <summary>
        /// getIndexRowEndCommand
        /// </summary>
        public Int32 getIndexRowEndCommand()
        {
            return this.nIndexRow;
        }

        /// <summary>
        /// executeCommand
        /// </summary>
        public Boolean executeCommand(FormTestPlan objFormTestPlanIn)
        {
            Boolean bRet;

            bRet = false;

            try
            {
                // If cancellation is pending on the executing worker or AbortTest is set, nothing
                // is highlighted or slept and false is returned.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AlraLio.AppSettings.AbortTest )
                {             
                    // Highlight command
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest,this.nIndexRow});
                    // The percentage argument is 0; the state object carries the highlight
                    // request, with the test name and row, to the progress handler.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                               
                    // Info           
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComDelay.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_COMMAND],this.nMsDelay),true);

                    // Sleep
                    TimerCancelator objTimerCancelator = new TimerCancelator();
                    // A new TimerCancelator is created for every execution and given the compiled
                    // millisecond count.
                    objTimerCancelator.PlugAndPlaySleep(this.nMsDelay);

                    // true only when the run was not cancelled and PlugAndPlaySleep returned
                    // without throwing; an exception there is logged to the run log and leaves
                    // false.
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                // Info            
                writeRunLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComDelay.vecMessage[(Int32)EVecMessage.E_EXC_EXECUTE_COMMAND],e.Message),true);
            }

            return bRet;
        }
    }
}
