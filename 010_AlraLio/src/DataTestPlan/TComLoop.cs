/*
 * Implements the LOOP block of a test plan script. compileCommand reads the LOOP row, then turns
 * every following row into a child command object until it reaches this loop's closing row.
 * executeCommand later runs those children a counted number of times. During compilation all
 * commands share one row array and a ref index, and each child moves the index past the rows it
 * consumes, so a nested loop consumes its own closing row before this loop sees one. The loop
 * count is kept as raw text at compile time and is only substituted and parsed when the command
 * runs. While running, progress reports highlight the LOOP and closing rows, and label jumps set
 * by children are resolved among this loop's own children.
 */
namespace DataTestPlan
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Tools;
    using System.Linq;

    /// <summary>
    /// Acts through ICommand both as a parent holding child commands and as a child of an enclosing
    /// command; all logging goes through the inherited TLogTestPlan members.
    /// </summary>
    class TComLoop : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Message templates for String.Format, each picked by casting an EVecMessage value to an
        /// index, so the order here must match the enum values.
        /// </summary>
        private static string[] vecMessage = 
        {
            "Exception in function TComLoop:compileCommand: [{0}]", 
            "Exception in function TComLoop:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Executing command [LOOP {0}, (exec: {1})]",
            "Executing command [ENDLOOP {0}, (exec: {1})]"
        };


        /// <summary>
        /// Indexes into vecMessage; E_ERR_SYNTAX takes a one-based line number and the text of the
        /// offending row.
        /// </summary>
        private enum EVecMessage
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_EXECUTE_COMMAND = 3,

            E_INFO_EXECUTE_END_COMMAND = 4
        }

        /// <summary>
        /// Phases of compileCommand: reading the LOOP row, collecting child commands, then checking
        /// the closing row. Only the constructor assigns E_LOOP_INIT.
        /// </summary>
        private enum ELoopState
        {
            E_LOOP_INIT = 0,
            E_LOOP_BODY = 1,
            E_LOOP_END = 2
        }

        /// <summary>
        /// Child commands in the order their rows appear; executeCommand runs them by index and
        /// also searches them for label targets.
        /// </summary>
        private List<ICommand> lstCommand;

        /// <summary>
        /// Text left after the LOOP tag, kept unparsed so that variables in it are substituted at
        /// each execution; starts as "0". For example, a row holding the tag followed by " 5 "
        /// stores "5".
        /// </summary>
        private string nParamLoopCom;

        /// <summary>
        /// One-based number of the iteration now running, read through ExecLoopCounter; after a run
        /// it keeps the last iteration reached.
        /// </summary>
        private int nExecLoopCounter;


        /// <summary>
        /// Enclosing command, or null for a top-level loop; every child built in compileCommand
        /// receives this instance as its parent.
        /// </summary>
        private ICommand objParentCommand;

        private ELoopState eStateCommand;

        /// <summary>
        /// Zero-based index of the LOOP row, sent in progress reports to highlight it at the start
        /// of each iteration.
        /// </summary>
        private int nIndexRowStartCom;

        /// <summary>
        /// Zero-based index of the closing row, highlighted at the end of each iteration.
        /// </summary>
        private int nIndexRowEndCom;

        /// <summary>
        /// Test name passed to every child and to highlight reports, telling the form which test's
        /// text to mark.
        /// </summary>
        private string strNameTest;

        /// <summary>
        /// The log tab is set only when one is given; otherwise the inherited log target stays as
        /// it is. Row indexes and the counter start at zero and the state at E_LOOP_INIT, ready for
        /// compileCommand.
        /// </summary>
        public TComLoop(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            this.objParentCommand = objParentCommandIn;
            this.lstCommand = new List<ICommand>();
            eStateCommand = ELoopState.E_LOOP_INIT;
            nParamLoopCom = "0";
            nExecLoopCounter = 0;
            nIndexRowStartCom = 0;
            nIndexRowEndCom = 0;
            strNameTest = strNameRootCommandIn;
        }

        /// <summary>
        /// Null for a loop built without a parent.
        /// </summary>
        public ICommand getParentCommand()
        {
            return this.objParentCommand;
        }

        public string getTagCommand()
        {
            // The same table entry that compileCommand strips from the LOOP row.
            return TTest.vecCommandTest[4];
        }

        public void addCommandChild(ICommand objCommandChild)
        {
            // Null children are dropped silently, so getNumCommandChild counts only real commands.
            if (objCommandChild != null)
            {
                this.lstCommand.Add(objCommandChild);
            }
        }

        public int getNumCommandChild()
        {
            return this.lstCommand.Count;
        }

        public int getIdCommand()
        {
            // Same index 4 as the tag entry used by getTagCommand; executeCommand compares child
            // ids against the TTest.ID_ constants.
            return 4;
        }

        public string getKey()
        {
            // A loop has no key of its own; the label search in executeCommand reads keys only
            // from children whose id is TTest.ID_LABEL.
            return "";
        }

        public ICommand getCommandAt(int nIndexCommand)
        {
            ICommand objCommandRet = null;

            // Out-of-range indexes, negatives included, give null instead of throwing.
            if ((nIndexCommand >= 0) && (nIndexCommand < lstCommand.Count))
            {
                objCommandRet = lstCommand[nIndexCommand];
            }

            return objCommandRet;
        }

        /// <summary>
        /// Starts at the LOOP row at nIndexCurr and, on success, leaves nIndexCurr on the row after
        /// the closing row. Returns false after logging when a row is unknown, a child fails to
        /// compile, the closing row is missing or malformed, or any exception is thrown. The outer
        /// while drives the state machine until the closing row is accepted or an error clears
        /// bCompileOK.
        /// </summary>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bCmdFound = false;
            bool bCompileOK = true;
            string strRowCommand;
            ICommand objCommand = null;

            try
            {
                while ((bCmdFound == false) && (bCompileOK != false))
                {
                    // Each state either sets the next state or a stop flag; E_LOOP_INIT uses
                    // continue to go straight on to E_LOOP_BODY.
                    switch (eStateCommand)
                    {
                        case ELoopState.E_LOOP_INIT:
                            strRowCommand = vecTotContentCommand[nIndexCurr];
                            strRowCommand = strRowCommand.Trim();
                            // Replace removes every occurrence of the tag text in the row, not
                            // only the leading one; a row holding the tag and then " 3 " leaves
                            // "3" after the second Trim.
                            strRowCommand = strRowCommand.Replace(TTest.vecCommandTest[4], "");
                            strRowCommand = strRowCommand.Trim();

                            try
                            {
                                // No number check happens here; any text is accepted and is only
                                // parsed in executeCommand.
                                this.nParamLoopCom = strRowCommand;
                                eStateCommand = ELoopState.E_LOOP_BODY;
                                // The start row is recorded before the index advances, so the
                                // highlight points at the LOOP row itself.
                                nIndexRowStartCom = nIndexCurr;
                                ++nIndexCurr;
                                continue;
                            }

                            catch (Exception)
                            {
                                bCompileOK = false;
                                writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                                      (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                            }

                            break;

                        case ELoopState.E_LOOP_BODY:
                            // Runs until an error, the end of the rows, or a closing row that
                            // switches the state to E_LOOP_END. For a non-empty row this loop
                            // never advances the index itself; the child's compileCommand moves it
                            // past the child's own rows.
                            while ((bCompileOK) && (nIndexCurr < vecTotContentCommand.Length) && (eStateCommand == ELoopState.E_LOOP_BODY))
                            {
                                // Only leading whitespace is trimmed for the prefix test; rows
                                // that are empty after trimming are skipped one at a time.
                                strRowCommand = vecTotContentCommand[nIndexCurr].TrimStart();
                                if (strRowCommand != "")
                                {
                                    bool breturnCommandFound = false;

                                    // The first table entry the row starts with wins, compared
                                    // with the current culture, so a longer tag listed after a
                                    // shorter tag that is its prefix would never be matched.
                                    for (int nIndexCommand = 0; (nIndexCommand < TTest.vecCommandTest.Length) && (!breturnCommandFound); nIndexCommand++)
                                    {
                                        if (strRowCommand.StartsWith(TTest.vecCommandTest[nIndexCommand], System.StringComparison.CurrentCulture))
                                        {
                                            breturnCommandFound = true;

                                            // Each case builds a child with this loop as parent,
                                            // adds it before compiling it, and lets its
                                            // compileCommand consume its rows; a child that fails
                                            // to compile still stays in lstCommand.
                                            switch (nIndexCommand)
                                            {
                                                case TTest.ID_SEND_FILE:
                                                    objCommand = new TComSendFile(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_SEND_CHRS:
                                                    objCommand = new TComSendChrs(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_SEND:
                                                    objCommand = new TComSend(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_DELAY:
                                                    objCommand = new TComDelay(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_RANDOM_DELAY:
                                                    objCommand = new TComRandomDelay(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_LOG:
                                                    objCommand = new TComLog(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_WAITFIX:
                                                    objCommand = new TComWaitFix(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_WAITPARAMETER:
                                                    objCommand = new TComWaitParameter(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_WAITCONTROL:
                                                    objCommand = new TComWaitControl(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_WAITSATTRACKED:
                                                    objCommand = new TComWaitSatTracked(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_ACKERRORREPORT:
                                                    objCommand = new TComAckErrorReport(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_TTFFCONTROL:
                                                    objCommand = new TComTTFFErrorMargin(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_APPLICATION_REGISTER:
                                                    objCommand = new TComApplicationRegister(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_APPLICATION_EXECUTE:
                                                    objCommand = new TComApplicationExecute(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_ALMANAC_DUMP:
                                                    objCommand = new TComAlmanacDump(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_ALMANAC_LOAD:
                                                    objCommand = new TComAlmanacLoad(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_WAITINACTIVITY:
                                                    objCommand = new TComWaitInactivity(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;


                                                // A nested loop compiles its own body and consumes
                                                // its own closing row, so any closing row that
                                                // reaches this switch belongs to this loop.
                                                case TTest.ID_LOOP:
                                                    objCommand = new TComLoop(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_ENDLOOP:
                                                    // The index is left on the closing row so that
                                                    // E_LOOP_END can check and consume it.
                                                    eStateCommand = ELoopState.E_LOOP_END;
                                                    break;


                                                case TTest.ID_LABEL:
                                                    objCommand = new TComLabel(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    // After a label compiles, its non-empty name is
                                                    // registered as declared, and AddDeclared's result
                                                    // becomes the compile result.
                                                    if (true == bCompileOK)
                                                    {
                                                        TComLabel comLabel = (TComLabel)objCommand;
                                                        if (null != comLabel.LabelName && comLabel.LabelName.Count() > 0)
                                                        {
                                                            bCompileOK = LabelManagement.AddDeclared(comLabel.LabelName);
                                                        }
                                                    }
                                                    break;


                                                case TTest.ID_VAR:
                                                    objCommand = new TComVar(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;


                                                case TTest.ID_IF:
                                                    objCommand = new TComIf(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    // Each non-empty branch label of the if is
                                                    // registered as called through
                                                    // LabelManagement.AddCalled, whose result becomes
                                                    // the compile result.
                                                    if (bCompileOK)
                                                    {
                                                        TComIf comIf = (TComIf)objCommand;
                                                        if (null != comIf.Labeliftrue && comIf.Labeliftrue.Count() > 0)
                                                        {
                                                            bCompileOK = LabelManagement.AddCalled(comIf.Labeliftrue);
                                                        }
                                                        if (null != comIf.Labeliffalse && comIf.Labeliffalse.Count() > 0)
                                                        {
                                                            bCompileOK = LabelManagement.AddCalled(comIf.Labeliffalse);
                                                        }
                                                    }
                                                    break;

                                                case TTest.ID_GOTO:
                                                    objCommand = new TComGoto(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    // A non-empty goto target is registered as called,
                                                    // so declared and called labels can be matched
                                                    // through LabelManagement.
                                                    if (true == bCompileOK)
                                                    {
                                                        TComGoto comGoto = (TComGoto)objCommand;
                                                        if (null != comGoto.GotoLabel && comGoto.GotoLabel.Count() > 0)
                                                        {
                                                            bCompileOK = LabelManagement.AddCalled(comGoto.GotoLabel);
                                                        }
                                                    }
                                                    break;


                                                case TTest.ID_GENERICSERIALPORT:
                                                    objCommand = new TComGenericSerialPort(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_COMMENT:
                                                    objCommand = new TComComment(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_OPENTERMINAL:
                                                    objCommand = new TComOpenTerminal(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_CLOSETERMINAL:
                                                    objCommand = new TComCloseTerminal(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                case TTest.ID_PRINTTERMINAL:
                                                    objCommand = new TComPrintTerminal(strNameTest, TabControlLog, this);
                                                    addCommandChild(objCommand);
                                                    bCompileOK = objCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;

                                                default:
                                                    // A table entry with no case here is reported like
                                                    // an unknown row; the line number is nIndexCurr + 1,
                                                    // so row index 9 is reported as line [10].
                                                    bCompileOK = false;
                                                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                                      (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                                                    break;
                                            }
                                        }
                                    }

                                    // No table entry starts the row, so it is a syntax error.
                                    if (false == breturnCommandFound)
                                    {
                                        bCompileOK = false;
                                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                                          (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                                    }
                                }
                                else
                                {
                                    // A blank row belongs to no command and is skipped.
                                    ++nIndexCurr;
                                }
                            }

                            // The rows ran out before a closing row. The index steps back to the
                            // last row so that the message and its row text stay inside the array;
                            // with 12 rows, index 12 becomes 11 and the message says line [12].
                            if ((eStateCommand != ELoopState.E_LOOP_END) &&
                                (bCompileOK) && (nIndexCurr >= vecTotContentCommand.Length))
                            {
                                bCompileOK = false;
                                --nIndexCurr;
                                writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                                  (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                            }

                            break;

                        // Check terminazione comando
                        case ELoopState.E_LOOP_END:
                            // The closing row must equal vecCommandTest[3] exactly after trimming
                            // both ends, so extra text after it fails here even though it passed
                            // the prefix match.
                            strRowCommand = vecTotContentCommand[nIndexCurr];
                            strRowCommand = strRowCommand.Trim();
                            if (strRowCommand == TTest.vecCommandTest[3])
                            {
                                // bCmdFound ends the outer while, and the index moves past the
                                // closing row so the caller resumes on the next row.
                                bCmdFound = true;
                                nIndexRowEndCom = nIndexCurr;
                                ++nIndexCurr;
                            }
                            else
                            {
                                bCompileOK = false;
                                writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
                                                                      (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                            }
                            break;
                    }
                }
            }

            catch (Exception e)
            {
                // Any exception, such as an index past the last row in E_LOOP_INIT or E_LOOP_END,
                // is logged as a compile exception and fails the compile.
                bCompileOK = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], e.Message), true);
            }

            return bCompileOK;
        }

        public int getIndexRowStartCommand()
        {
            // Zero-based; meaningful only after compileCommand has read the LOOP row.
            return this.nIndexRowStartCom;
        }

        public int getIndexRowEndCommand()
        {
            // Zero-based; set only when the closing row is accepted.
            return this.nIndexRowEndCom;
        }

        /// <summary>
        /// Runs the children as many times as the substituted loop parameter says, and stops early
        /// when a child fails, the execution thread is cancelled, or the test is aborted. Returns
        /// false when the count cannot be parsed, a child fails, a label jump finds no target here,
        /// or an exception is thrown; a count of zero runs nothing and returns true.
        /// </summary>
        public bool executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bExecCommand = true;
            try
            {
                uint nLoopCount = 0;

                AlraLio.TProgressChangedUserState objTProgressChangedUserState;

                Tools.TVariablePool.Inst().ReplaceVariable(nParamLoopCom);


                // Variables are substituted on every execution, so the count can differ between
                // runs. Text that is not an integer in uint range, a negative number included, is
                // logged and fails; "3" after substitution gives three iterations.
                if (!uint.TryParse(Tools.TVariablePool.Inst().ReplaceVariable(nParamLoopCom).Trim(), out nLoopCount))
                {
                    writeRunLog(ETypeLog.E_TYPELOG_EXC, "Cannot extract number of loops", true);
                    return false;
                }


                // There is no increment clause: nCtLoop is advanced by the ++nCtLoop in the
                // closing log message, so removing that expression would make the loop endless.
                // Cancellation and AbortTest are checked before every iteration.
                for (int nCtLoop = 0; (nCtLoop < nLoopCount) && (bExecCommand) && (!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!Tools.AppSettings.AbortTest);)
                {
                    // One-based, so the first pass with nCtLoop 0 exposes 1.
                    nExecLoopCounter = nCtLoop + 1;

                    // Evidenzio riga di esecuzione
                    objTProgressChangedUserState = new AlraLio.TProgressChangedUserState();
                    // The parameter array is state, test name, row index; here it marks the LOOP
                    // row at the start of every iteration.
                    objTProgressChangedUserState.setParam(
                        new object[] { AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest, nIndexRowStartCom });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objTProgressChangedUserState);

                    // LOOP line command found
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], nLoopCount, (nCtLoop + 1)), true);

                    // Cancellation and abort are also checked between children, and the loop stops
                    // after the first failing child because bExecCommand is ANDed.
                    for (int nIndexCommand = 0; (nIndexCommand < this.getNumCommandChild()) && (bExecCommand) && (!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!Tools.AppSettings.AbortTest); nIndexCommand++)
                    {
                        // Cleared for every child, so only a child directly followed by
                        // WAITCONTROL or WAITPARAMETER sees it set, and the last child always sees
                        // false.
                        objFormTestPlanIn.IsNextCommandWaitForxxx = false;
                        if (nIndexCommand + 1 < this.getNumCommandChild())               // Look forward 1 command              
                        {
                            int commandind = this.getCommandAt(nIndexCommand + 1).getIdCommand(); // index of next command
                            if ((TTest.ID_WAITCONTROL == commandind) || (TTest.ID_WAITPARAMETER == commandind))
                            {
                                objFormTestPlanIn.IsNextCommandWaitForxxx = true;
                            }
                        }

                        // The AND keeps a failure for the rest of this run.
                        bExecCommand &= this.getCommandAt(nIndexCommand).executeCommand(objFormTestPlanIn);
                        // A child set a jump target. The search restarts at index 0, so a jump can
                        // go backward as well as forward among this loop's children; on a match
                        // the index stays on the label, and the for increment resumes at the
                        // command after it.
                        if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                        {
                            // look for next label before exiting subroutine
                            for (nIndexCommand = 0; nIndexCommand < this.getNumCommandChild(); nIndexCommand++)
                            {
                                if (this.getCommandAt(nIndexCommand).getIdCommand() == TTest.ID_LABEL)
                                {
                                    if (this.getCommandAt(nIndexCommand).getKey() == objFormTestPlanIn.GoToNextLabel)
                                    {
                                        objFormTestPlanIn.GoToNextLabel = "";
                                        break;
                                    }
                                }
                            }

                            // if we did not find next label, terminate subroutine
                            if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                            {
                                // GoToNextLabel stays set when this method returns, and the false
                                // result also ends the outer iteration loop.
                                bExecCommand = false;
                            }
                        }
                    }

                    // Runs even when the children stopped early, so the closing row is marked
                    // before the loop goes on or exits.
                    objTProgressChangedUserState = new AlraLio.TProgressChangedUserState();
                    objTProgressChangedUserState.setParam(
                        new object[] { AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, this.strNameTest, nIndexRowEndCom });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objTProgressChangedUserState);

                    // Logs the raw parameter text rather than the parsed count, so a variable name
                    // appears unsubstituted; the pre-increment gives the one-based pass number and
                    // also advances the loop counter.
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_END_COMMAND], nParamLoopCom, (++nCtLoop)), true);
                }
            }

            catch (Exception e)
            {
                // Any exception thrown during the run, from substitution, a child or progress
                // reporting, is logged and ends the run with false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], e.Message), true);
                bExecCommand = false;
            }

            return bExecCommand;
        }

        /// <summary>
        /// 0 before the first execution; afterwards it holds the last pass number that started.
        /// </summary>
        public int ExecLoopCounter
        {
            get { return nExecLoopCounter; }
        }


    }
}
