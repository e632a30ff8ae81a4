/*
 * Implements the RANDOMDELAY command. compileCommand parses a line made of the keyword followed by
 * "min, max" into a millisecond range. executeCommand draws a random delay from that range,
 * highlights the line, logs the range with the drawn value and sleeps for it. Like the fixed
 * delay, it is a single-line leaf with no children, and its row is recorded only on a successful
 * compile. compileCommand requires the maximum to be strictly greater than the minimum, and the
 * execute step draws within those bounds. Failures go to the build or run log as a false result.
 */
namespace AlraLio.DataTestPlan
{
    using System;
    using System.Windows.Forms;
    using AlraLio.Utils;
    using TimerCancelator = Tools.TimerCancelator;

    /// <summary>
    /// Command Random Delay
    /// </summary>
    class TComRandomDelay : TLogTestPlan, ICommand
    {
        /// <summary>
        /// vecMessage
        /// </summary>
        private static String[] vecMessage                  = {"Exception in function TComRandomDelay:compileCommand: [{0}]",
                                                               "Exception in function TComRandomDelay:executeCommand: [{0}]",
                                                               "Syntax error at line [{0}]:[{1}]",
                                                               "Executing command [RANDOMDELAY {0}, {1}, (exec: {2})]"};

        /// <summary>
        /// EVecMessage
        /// </summary>
        private enum EVecMessage
        {
            /// <summary>
            /// Each value indexes vecMessage, so this order must match the order of the format
            /// strings above.
            /// </summary>
            E_EXC_COMPILE_COMMAND          = 0,
            E_EXC_EXECUTE_COMMAND          = 1,
            E_ERR_SYNTAX                   = 2,
            E_INFO_EXECUTE_COMMAND         = 3,
        };

        /// <summary>
        /// nMinMsDelay
        /// </summary>
        private Int32 nMinMsDelay;

        /// <summary>
        /// nMaxMsDelay
        /// </summary>
        private Int32 nMaxMsDelay;

       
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
        public TComRandomDelay(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Set tabControlLog
            if (tabControlLogIn != null)
            {
                this.setTabControlLog(tabControlLogIn);
            }

            // Both bounds stay 0 until a compile parses them. nMinMsDelay is assigned before the
            // maximum is checked, so a line that fails later in parsing can still change it.
            nMinMsDelay               = 0;
            nMaxMsDelay               = 0;
          
            this.objParentCommand = objParentCommandIn;
 
            this.nIndexRow        = 0;
            // The root test name is sent with nIndexRow in every highlight request from
            // executeCommand.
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
            // The tag is the keyword stripped by compileCommand, read from the table entry whose
            // index getIdCommand returns.
            return TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_RANDOMDELAY];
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
            return (Int32)TTest.EVecCommandTest.E_RANDOMDELAY;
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
                Int32 nFound;

                // Get line at current index.
                strTmp = vecTotContentCommand[nIndexCurr];
                strTmp = strTmp.Trim();
                
                // Remove RANDOMDELAY key and trim.
                strTmp = strTmp.Replace(TTest.vecCommandTest[(Int32)TTest.EVecCommandTest.E_RANDOMDELAY], "");
                // After every occurrence of the keyword is removed and the rest is trimmed, "100,
                // 500" would remain for a well-formed line.
                strTmp = strTmp.Trim();

                // -------------------------------------------//
                // Intervalo (param1,param2)
                // -------------------------------------------//

                nFound = strTmp.IndexOf(",");

                // IndexOf gives -1 when there is no comma and 0 when the text starts with one.
                // Both cases mean a missing bound, so bRet stays false and the syntax error below
                // is logged.
                if (nFound != -1 && nFound != 0)
                {
                    String strNumber;
                        
                    // -------------------------------------------//
                    // Try to parse to uint32
                    // -------------------------------------------//

                    strNumber = strTmp.Substring(0,nFound);

                    try
                    {
                        // The minimum is the text before the first comma, for example "100" from
                        // "100, 500". Convert.ToUInt32 tolerates surrounding spaces but throws on
                        // empty, negative or non-numeric text.
                        this.nMinMsDelay     = (Int32)Convert.ToUInt32(strNumber);
                        
                        // Todos los parametros son correctos
                        bRet = true;
                    }
                    catch(Exception)
                    {
                        bRet = false;
                    }

                    // The maximum is only parsed once the minimum has parsed; otherwise bRet is
                    // already false.
                    if (bRet)
                    {
                        // -------------------------------------------//
                        // Try to parse to uint32
                        // -------------------------------------------//
                        strNumber = strTmp.Substring(nFound+1,strTmp.Length-nFound-1);                  
                        strNumber.Trim();

                        try
                        {
                            // The maximum is everything after the first comma, so " 500" parses to
                            // 500. A second comma leaves non-numeric text, and the parse throws.
                            this.nMaxMsDelay = (Int32)Convert.ToUInt32(strNumber);

                            // Strictly greater is required, so equal bounds such as "200, 200" and
                            // reversed ones such as "500, 100" are both reported as syntax errors.
                            if(this.nMaxMsDelay > this.nMinMsDelay)
                            {
                                // Todos los parametros son correctos
                                this.nIndexRow = nIndexCurr;

                                // Next index
                                nIndexCurr = nIndexCurr + 1;

                                // Todos los parametros son correctos
                                bRet = true;
                            }
                            else
                            {
                                // The row and the caller's index are left unchanged, so the syntax
                                // message below points at this line.
                                bRet = false;
                            }
                        }
                        catch(Exception)
                        {
                            bRet = false;
                        }
                    }
                }
                
                // -------------------------------------------//
                // Syntax error
                // -------------------------------------------//

                if (!bRet)
                {
                    // nIndexCurr was not advanced on failure, so nIndexCurr+1 is the 1-based
                    // number of the offending line, printed with its raw text.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,String.Format(TComRandomDelay.vecMessage[(Int32)EVecMessage.E_ERR_SYNTAX],(nIndexCurr+1),vecTotContentCommand[nIndexCurr]),true);
                }
            }
            catch (Exception e)
            {
                bRet = false;
                // This catch handles failures outside the number parsing, such as nIndexCurr lying
                // outside the array.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComRandomDelay.vecMessage[(Int32)EVecMessage.E_EXC_COMPILE_COMMAND],e.Message),true);
            }

            return bRet;
        }

        /// <summary>
        /// getIndexRowStartCommand
        /// </summary>
        public Int32 getIndexRowStartCommand()
        {
            // The command occupies one line, so start and end row are the same stored row.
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
                // A pending cancellation on the worker or a set AbortTest skips the whole command,
                // and false is returned without sleeping.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AlraLio.AppSettings.AbortTest )
                {             
                    // Generamos el entero al azar
                    Random objRandom                       = new Random();
                    // Random.Next includes the lower bound and excludes the upper one. For
                    // example, bounds 100 and 500 yield a delay from 100 to 499 ms. A new Random
                    // instance is created on each execution.
                    Int32  nDelay                          = objRandom.Next(nMinMsDelay,nMaxMsDelay);
                    
                    // Highlight command
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest,this.nIndexRow });
                    // The percentage is 0; the state object carries the highlight request with the
                    // test name and row.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                               
                    // Info           
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,String.Format(TComRandomDelay.vecMessage[(Int32)EVecMessage.E_INFO_EXECUTE_COMMAND],this.nMinMsDelay,this.nMaxMsDelay,nDelay),true);

                    // Sleep
                    TimerCancelator objTimerCancelator = new TimerCancelator();
                    // The sleep uses the drawn value; the two bounds appear only in the run log
                    // message.
                    objTimerCancelator.PlugAndPlaySleep(nDelay);

                    // true only when the run was not cancelled and PlugAndPlaySleep returned
                    // without throwing.
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                // Info            
                writeRunLog(ETypeLog.E_TYPELOG_EXC,String.Format(TComRandomDelay.vecMessage[(Int32)EVecMessage.E_EXC_EXECUTE_COMMAND],e.Message),true);
            }

            // Any exception from the draw, the progress report or the sleep is logged in the run
            // log and leaves this false.
            return bRet;
        }
    }
}
