/*
 * Parses and runs five leaf commands of a test-plan script: GOTO, SEND, SENDCHRS, SENDFILE and
 * ALMANAC_DUMP, each a TLogTestPlan that implements ICommand. A caller first runs compileCommand
 * with the script's line array and a ref index; the command strips its tag, stores its arguments
 * and its row, and moves the index on by one line only when the line parses. executeCommand later
 * returns false at once if objThreadExecTest reports a pending cancel or AppSettings.AbortTest is
 * set; otherwise it asks the UI to highlight the stored row, logs, and acts on each device name
 * that RefreshDeviceAvailable returns, through GSM. State is shared through the form
 * (GoToNextLabel, IsNextCommandWaitForxxx), the per-rover trigger objects and the TVariablePool
 * singleton, so compileCommand must succeed before executeCommand has anything to use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools;

using GNSSStationCore;
using AlraLio;

namespace DataTestPlan
{
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    public class TComGoto : TLogTestPlan, ICommand
    {
        #region VAR_LOCAL
        // -------------------------------------------------
        private static string[] vecMessage = 
            {
                // INFO
                "Executing command [GOTO \"{0}\"]", 
                // EXCEPTION
                "Exception in function TComGoto:compileCommand: [{0}]",
                "Exception in function TComGoto:executeCommand: [{0}]", 
                // ERROR
                "Syntax error at line [{0}]:[{1}]",
                "Unable to execute command: no com checked",
            };
        // Messages
        private enum EVecMessage : int
        {
            // INFO
            E_INFO_EXECUTE_COMMAND = 0,
            // EXCEPTION
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            // ERROR
            E_ERR_SYNTAX,
            /// <summary>
            /// Each enum value is a position in vecMessage, so both lists must keep the same order;
            /// a new message needs an entry in each at the same position, or the wrong text (or an
            /// IndexOutOfRangeException) comes out of string.Format.
            /// </summary>
            E_ERR_NO_COM_CHECKED,
        };
        // -------------------------------------------------
        #endregion // VAR_LOCAL
        // -------------------------------------------------
        // -------------------------------------------------
        // TestplanCommand Members
        public string GotoLabel;

        // Private members
        private ICommand objParentCommand;
        /// <summary>
        /// Index into the compiled line array of the row this command came from; it stays 0 until
        /// compileCommand succeeds, and both row getters and the highlight request read it.
        /// </summary>
        private int nIndexRow;
        /// <summary>
        /// Name of the root command given to the constructor; it goes with every highlight request
        /// so the UI can tell which test text holds nIndexRow.
        /// </summary>
        private string strNameTest;

        // -------------------------------------------------
        public TComGoto(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Init log
            if (tabControlLogIn != null)
            {
                // The log tab is optional; with a null tabControlLogIn, no tab control is set for
                // this command here.
                setTabControlLog(tabControlLogIn);
            }
            // Init vars
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }
        // -------------------------------------------------
        public ICommand getParentCommand()
        {
            // The parent passed to the constructor, or null for a command built without one;
            // TComAlmanacDump walks this chain upward to find its test and loops.
            return objParentCommand;
        }

        // -------------------------------------------------
        public string getTagCommand()
        {
            // The tag text from TTest.vecCommandTest; compileCommand removes this same string from
            // the line, so the tag and the parsing stay in step.
            return TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_GOTO];
        }
        // -------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
        }
        // -------------------------------------------------
        public int getNumCommandChild()
        {
            // GOTO is a leaf: addCommandChild does nothing, so the child count is always 0 and
            // getCommandAt always returns null.
            return 0;
        }
        // -------------------------------------------------
        public int getIdCommand()
        {
            return (int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_GOTO;
        }
        // -------------------------------------------------
        public string getKey()
        {
            // The key is the compiled label, unlike the other commands here, which return an empty
            // key; it stays null until compileCommand succeeds.
            return GotoLabel;
        }
        // -------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }

        // -------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            // The loop below runs its body once, because bEndLoadFile is set to true at the end of
            // the first pass, whether or not the line parsed.
            bool bRes = false;
            try
            {
                // Format: GOTO "label"
                bool bEndLoadFile = false;
                while (bEndLoadFile == false)
                {
                    // Clear remark
                    string strCurrLine = vecTotContentCommand[nIndexCurr];
                    // Trim, then remove the tag, then trim again, so spacing around the tag does
                    // not matter; Replace removes every occurrence of the tag text in the line,
                    // not only the leading one.
                    strCurrLine = strCurrLine.Trim();
                    strCurrLine = strCurrLine.Replace(TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_GOTO], "");
                    strCurrLine = strCurrLine.Trim();
                    // Format: GOTO value
                    if (strCurrLine.Length > 0)
                    {
                        // Everything left after the tag is the label as written, quotes included
                        // if present: GOTO "END" stores "END" with its quote characters, and GOTO
                        // END stores END.
                        GotoLabel = strCurrLine;
                        nIndexRow = nIndexCurr;
                        // The caller's index moves one line on only on success; on a syntax error
                        // it still points at the bad line.
                        nIndexCurr++;
                        bRes = true;
                    }
                    else
                    {
                        bRes = false;
                        // The message shows a 1-based line number: a bad line at array index 4 is
                        // reported as line [5], followed by the original, untrimmed line text.
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                    }
                    // End of load
                    bEndLoadFile = true;
                }
            }
            catch (Exception ex)
            {
                bRes = false;
                // Any exception, such as nIndexCurr past the end of the array, is logged to the
                // build log and turns into a false result instead of reaching the caller.
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], ex.Message));

            }
            return bRes;
        }
        // -------------------------------------------------
        public int getIndexRowStartCommand()
        {
            // A one-line command, so the start and end rows are the same stored row.
            return nIndexRow;
        }
        // -------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            // Stays false when the cancel or abort test below stops execution, so an aborted GOTO
            // returns false without setting any label.
            bool bRes = false;
            try
            {
                // Abort pressed ?
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    // Highlight current line
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    // The state object carries the highlight request, the test name and the row,
                    // so the receiver can mark the executing line in the right test text.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    // Progress is reported as 0; the state object is the only part of the report
                    // that carries data.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                    // Command executing
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], GotoLabel));
                    // -----------
                    // Jump to next label
                    objFormTestPlanIn.GoToNextLabel = GotoLabel;
                    // -----------
                    bRes = true;

                    // [COMservice] Check com is available
                    if (RefreshDeviceAvailable().Count() == 0)
                    {
                        // The label is already stored on the form before this device check, so it
                        // stays set even when no device is available and the result becomes false.
                        bRes = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions during execution go to the run log, not the build log used while
                // compiling.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], ex.Message));
                bRes = false;
            }
            return bRes;
        }
    }

    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    public class TComSend : TLogTestPlan, ICommand
    {
        #region VAR_LOCAL
        // -------------------------------------------------
        private static string[] vecMessage = 
            {
                // INFO
                "Executing command [SEND \"{0}\"]", 
                // EXCEPTION
                "Exception in function TComSend:compileCommand: [{0}]",
                "Exception in function TComSend:executeCommand: [{0}]", 
                // ERROR
                "Syntax error at line [{0}]:[{1}]",
                "Unable to execute command: no com checked",
            };
        // Messages
        private enum EVecMessage : int
        {
            // INFO
            E_INFO_EXECUTE_COMMAND = 0,
            // EXCEPTION
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            // ERROR
            E_ERR_SYNTAX,
            /// <summary>
            /// Same layout as in TComGoto: the enum values index vecMessage by position.
            /// </summary>
            E_ERR_NO_COM_CHECKED,
        };
        // -------------------------------------------------
        #endregion // VAR_LOCAL
        // -------------------------------------------------
        // -------------------------------------------------
        // TestplanCommand Members
        // Private members
        public string strContentSend;
        /// <summary>
        /// Set by the constructor; with no parent given, getParentCommand returns null.
        /// </summary>
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;

        // -------------------------------------------------
        public TComSend(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Init log
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            // Init vars
            strContentSend = "";
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        // -------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        // -------------------------------------------------
        public string getTagCommand()
        {
            // SEND's tag; compileCommand removes this same text before reading the quoted content.
            return TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SEND];
        }
        // -------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
        }
        // -------------------------------------------------
        public int getNumCommandChild()
        {
            return 0;
        }
        // -------------------------------------------------
        public int getIdCommand()
        {
            return (int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SEND;
        }
        // -------------------------------------------------
        public string getKey()
        {
            // SEND has no key; only GOTO returns one.
            return "";
        }
        // -------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }

        // -------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            // nIndexStart and nIndexEnd hold the positions of the first and last double quote of
            // the line once the tag is gone.
            bool bRes = false;
            int nIndexStart = 0;
            int nIndexEnd = 0;
            try
            {
                // Format: SEND 'string'
                bool bEndLoadFile = false;
                while (bEndLoadFile == false)
                {
                    // Clear remark
                    string strCurrLine = vecTotContentCommand[nIndexCurr];
                    strCurrLine = strCurrLine.Trim();
                    // Replace removes every occurrence of the SEND tag text, including one inside
                    // the quoted content.
                    strCurrLine = strCurrLine.Replace(TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SEND], "");
                    strCurrLine = strCurrLine.Trim();
                    // Extra spaces are kept inside the content: {0x2412, SETBAUDRATER 115200}
                    // Format: SEND value
                    nIndexStart = strCurrLine.IndexOf("\"");
                    nIndexEnd = strCurrLine.LastIndexOf("\"");
                    // The rest of the line must start with a quote, end with a quote, and hold at
                    // least two quotes: "AT" passes, "AT" x fails because the last quote is not at
                    // the end, and a lone " fails because the first and last positions are the
                    // same.
                    if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexEnd == strCurrLine.Length - 1) && (nIndexStart == 0))
                    {
                        // Takes what lies between the outer quotes: for "AT+X" the start is 0, the
                        // end is 5, and the Substring(1, 4) result is AT+X; an empty pair "" gives
                        // an empty string.
                        strContentSend = strCurrLine.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);
                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bRes = true;
                    }
                    else
                    {
                        bRes = false;
                        // The report uses nIndexCurr + 1 as a 1-based line number and shows the
                        // raw line; nIndexCurr is not moved on failure.
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                    }
                    // End of load
                    bEndLoadFile = true;
                }
            }
            catch (Exception ex)
            {
                bRes = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], ex.Message));

            }
            // true only when the quoted form matched; the caller uses this to tell whether
            // nIndexCurr was moved on.
            return bRes;
        }
        // -------------------------------------------------
        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            // bRes is overwritten after the device loop, so the final result is set only by the
            // checks that follow the loop.
            bool bRes = false;
            // Set when opening or sending fails for any device; the loop goes on with the next
            // device, and the flag makes the final result false.
            bool bFailToSend = false;
            try
            {
                // Abort pressed ?
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    // Highlight current line
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    // Same highlight request as the other commands: state, test name and stored
                    // row.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                    // Command executing
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], TVariablePool.Inst().ReplaceVariable(strContentSend) ));
                    // -----------
                    // [COMservice] Check com is available
                    List<string> vecDeviceAvailable = RefreshDeviceAvailable();
                    // With no devices, the error is logged here, the loop below does nothing, and
                    // the check after the loop sets the result to false again.
                    if (vecDeviceAvailable.Count() == 0)
                    {
                        bRes = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED]);
                    }
                    // Send command
                    foreach (string strDeviceName in vecDeviceAvailable)
                    {
                        // GNSS control
                        IGNSSStationRover  roverInterface = GSM.Manager?.GetRoverInterface(strDeviceName);
                        // A null device name skips both the reopen attempt and the send for that
                        // entry.
                        if (strDeviceName != null) {
                            // If GSM.Manager is null, the null-conditional gives null, null ==
                            // false is false, and the reopen is skipped.
                            if (GSM.Manager?.GetRoverInformation(strDeviceName).Connected_control == false)
                            {
                                // strDeviceName is closed: attempt to restart it
                                TLogTestPlan.log.SetError(strDeviceName + " is closed !!");
                                try
                                {
                                    TLogTestPlan.log.SetError(strDeviceName + " open attempt");
                                    // Tries to start the rover's control stream when the control
                                    // link is reported as not connected; roverInterface may be
                                    // null, and then nothing is started.
                                    roverInterface?.Start(StreamRouter.TYPE.Control);
                                }
                                catch( Exception  )
                                {
                                    // An open failure is logged and flagged but not thrown, so the
                                    // send attempt below still runs for this device and the loop
                                    // moves on to the next.
                                    TLogTestPlan.log.SetError(strDeviceName + " open attempt has failed");
                                    // continue if a device failed to open : don't throw so that the code loop on next device available
                                    bFailToSend = true;
                                }


                            }
                            try
                            {
                                // When the form expects a wait command next, nothing is sent here;
                                // the rover's trigger object gets a pre-command flag, the SEND
                                // command id and the content to send.
                                if (objFormTestPlanIn.IsNextCommandWaitForxxx == true)
                                {
                                    // Each assignment calls GetMetaDataTriggers again; the three
                                    // values end up on whatever object that call returns for this
                                    // rover.
                                    roverInterface.GetMetaDataTriggers().PreCommand = true;
                                    roverInterface.GetMetaDataTriggers().PreCommandID = (MetaDataTriggers.EVecCommandTest)GNSSStationCore.MetaDataTriggers.EVecCommandTest.E_TESTPLAN_COMMAND_SEND;
                                    roverInterface.GetMetaDataTriggers().TCS = strContentSend;
                                }
                                else
                                {
                                    // Passes strContentSend as compiled; the TVariablePool
                                    // substitution above is used only in the info log line.
                                    if (roverInterface.GetProductInterface().SendCtrlCommand(strContentSend) == false)
                                    {
                                       // A false return from SendCtrlCommand marks TestPlanFailure
                                       // on the rover's triggers; this bRes value is replaced
                                       // after the loop, so the flag is what records this failure.
                                       roverInterface.GetMetaDataTriggers().TestPlanFailure = true;
                                       bRes = false;
                                    }
                                }
                            }
                            catch(Exception )
                            {
                                // A failed send, including a null roverInterface reaching the
                                // member calls, is logged per device and flagged instead of
                                // thrown.
                                TLogTestPlan.log.SetError(strDeviceName + " send data failed");
                                // continue if a device failed to send : don't throw so that the code loop on next device available
                                bFailToSend = true;
                            }
                        }
                    }
                    // The device list is queried again here: no devices means false and "command
                    // Failed", otherwise bFailToSend alone decides between false and true.
                    if (RefreshDeviceAvailable().Count() == 0)
                    {
                        bRes = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, "command Failed");
                    }
                    else
                    {
                        // One failed open or send on any device makes the whole command false,
                        // even if the other devices got the data.
                        if (bFailToSend == true)
                        {
                            bRes = false;
                            TLogTestPlan.log.SetError("Can't send data");
                        }
                        else
                        { 
                            bRes = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-device try blocks, such as a failure in the highlight
                // or log calls, end here with a false result.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], ex.Message));
                bRes = false;
            }
            return bRes;
        }
    }

    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    public class TComSendChrs : TLogTestPlan, ICommand
    {
        #region VAR_LOCAL
        // -------------------------------------------------
        private static string[] vecMessage = 
            {
                // INFO
                "Executing command [SENDCHRS \"{0}\", {1}]", 
                // EXCEPTION
                "Exception in function TComSendChrs:compileCommand: [{0}]",
                "Exception in function TComSendChrs:executeCommand: [{0}]", 
                // ERROR
                "Syntax error at line [{0}]:[{1}]",
                "Unable to execute command: no com checked",
            };
        // Messages
        private enum EVecMessage : int
        {
            // INFO
            E_INFO_EXECUTE_COMMAND = 0,
            // EXCEPTION
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            // ERROR
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED,
        };
        // -------------------------------------------------
        #endregion // VAR_LOCAL
        // -------------------------------------------------
        // -------------------------------------------------
        // TestplanCommand Members
        // Private members
        public string strContentSend;
        /// <summary>
        /// The delay argument given after the comma; IntOrVar holds either a number or a variable
        /// reference, resolved when the command runs.
        /// </summary>
        public IntOrVar nDelayMsChrs;
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;

        // -------------------------------------------------
        public TComSendChrs(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Init log
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            // Init vars
            strContentSend = "";
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        // -------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        // -------------------------------------------------
        public string getTagCommand()
        {
            // SENDCHRS's tag; removed from the line before the quoted text is read.
            return TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDCHRS];
        }
        // -------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
        }
        // -------------------------------------------------
        public int getNumCommandChild()
        {
            return 0;
        }

        // -------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        // -------------------------------------------------
        public int getIdCommand()
        {
            return (int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDCHRS;
        }
        // -------------------------------------------------
        public string getKey()
        {
            return "";
        }

        // -------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            // Unlike SEND, the closing quote need not be at the end of the line, because the delay
            // follows it after a comma.
            bool bRes = false;
            int nIndexStart = 0;
            int nIndexEnd = 0;
            try
            {
                // Format: SENDCHRS 'string', TimerMs
                bool bEndLoadFile = false;
                while (bEndLoadFile == false)
                {
                    // Clear remark
                    string strCurrLine = vecTotContentCommand[nIndexCurr];
                    strCurrLine = strCurrLine.Trim();
                    // Replace removes every occurrence of the SENDCHRS tag text in the line.
                    strCurrLine = strCurrLine.Replace(TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDCHRS], "");
                    strCurrLine = strCurrLine.Trim();
                    // Format: SENDCHRS value
                    nIndexStart = strCurrLine.IndexOf("\"");
                    nIndexEnd = strCurrLine.LastIndexOf("\"");
                    // Needs the rest of the line to start with a quote and to hold a second quote
                    // later; the last quote on the line closes the text.
                    if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexStart == 0))
                    {
                        // For "abc", 50 the quotes are at 0 and 4, so the content is abc; any
                        // quotes in between stay in the content.
                        strContentSend = strCurrLine.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);
                        // Removes the quoted part, quotes included: Remove(0, 5) on "abc", 50
                        // leaves , 50, which trimming keeps as , 50.
                        strCurrLine = strCurrLine.Remove(nIndexStart, nIndexEnd - nIndexStart + 1);
                        strCurrLine = strCurrLine.Trim();
                        // Check "," value
                        nIndexStart = nIndexEnd = 0;
                        // The comma must be the first character left after the quoted text; no
                        // comma, or text before it, fails the parse.
                        nIndexStart = strCurrLine.IndexOf(",");
                        // IndexOf gives -1 when no comma is found and a positive value when
                        // something comes before it; both fail here.
                        if (nIndexStart == 0)
                        {
                            strCurrLine = strCurrLine.Remove(nIndexStart, 1);
                            // Whatever follows the comma, here " 50", goes to IntOrVar; its IsOK
                            // decides whether the line compiles.
                            nDelayMsChrs = new IntOrVar(strCurrLine);
                            bRes = nDelayMsChrs.IsOK ;
                            if (bRes)
                            {
                                nIndexRow = nIndexCurr;
                                nIndexCurr++;
                            }
                            else
                            {
                                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                            }
                        }
                        else
                        {
                            // Missing or misplaced comma: the common failure log below reports the
                            // line.
                            bRes = false;
                        }
                    }
                    else
                    {
                        bRes = false;
                    }
                    // Fail ?
                    if (bRes == false)
                    {
                        // Every failed branch reaches this log, including the IntOrVar branch that
                        // has already logged the same syntax error.
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                    }
                    // End of load
                    bEndLoadFile = true;
                }
            }
            catch (Exception ex)
            {
                bRes = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], ex.Message));

            }
            return bRes;
        }
        // -------------------------------------------------
        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRes = false;
            try
            {
                // Abort pressed ?
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    // Highlight current line
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    // Same highlight request as the other commands: state, test name and stored
                    // row.
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                    // Check Replace Variable
                    string replacedMessage = TVariablePool.Inst().ReplaceVariable(strContentSend);
                    // Command executing
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], replacedMessage, nDelayMsChrs) );
                    // -----------
                    // [COMservice] Check com is available
                    List<string> vecDeviceAvailable = RefreshDeviceAvailable();
                    // Set when the delay cannot be turned into a number for a device; it alone
                    // decides the result once devices exist.
                    bool bDelayFailed = false;
                    // Send command
                    foreach (string strDeviceName in vecDeviceAvailable)
                    {
                        //GNSS control
                        IGNSSStationRover ignssControlInterface = GSM.Manager.GetRoverInterface(strDeviceName);

                        // In wait mode nothing is sent; the triggers get a pre-command flag, the
                        // SENDCHRS id, the delay from NumValue and the text as compiled, without
                        // variable substitution.
                        if (objFormTestPlanIn.IsNextCommandWaitForxxx == true)
                        {
                            ignssControlInterface.GetMetaDataTriggers().PreCommand = true;
                            ignssControlInterface.GetMetaDataTriggers().PreCommandID = (MetaDataTriggers.EVecCommandTest)GNSSStationCore.MetaDataTriggers.EVecCommandTest.E_TESTPLAN_COMMAND_SENDCHRS;
                            ignssControlInterface.GetMetaDataTriggers().TCSCdelay = nDelayMsChrs.NumValue();
                            // strContentSend is stored here without variable substitution, while
                            // the direct send below uses the substituted text.
                            ignssControlInterface.GetMetaDataTriggers().TCSCString = strContentSend;
                        }
                        else
                        {
                            // Send characters with delay
                            int num;
                            // The delay is resolved for each device at run time, so a
                            // variable-backed delay takes the variable's current value; a failed
                            // lookup skips the send for that device.
                            bRes = nDelayMsChrs.GetNumValue(out num);
                            if (bRes == true)
                            {
                                // The delay is cast to ulong before sending; a negative int would
                                // wrap to a very large value.
                                ignssControlInterface.GetProductInterface().SendCtrlCaracter(TVariablePool.Inst().ReplaceVariable(replacedMessage), (ulong)num);
                            }
                            else
                            { 
                               // Logged per device; the loop keeps going, and the flag turns the
                               // final result false.
                               writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, "Cannot extract timing");
                               bDelayFailed = true;
                            }

                        }
                    }
                    // The result is false when there were no devices or when a device's delay
                    // could not be read.
                    if (vecDeviceAvailable.Count() == 0)
                    {
                        // With no devices the loop did nothing; the result is false and the
                        // no-device error is logged.
                        bRes = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED]);
                    }
                    else
                    {
                        // The per-device GetNumValue results are replaced here: true only if every
                        // device got a numeric delay.
                        bRes = !bDelayFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception, for example from a null rover interface or from NumValue in wait
                // mode, ends the whole command with false.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], ex.Message));
                bRes = false;
            }
            return bRes;
        }
    }

    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    public class TComSendFile : TLogTestPlan, ICommand
    {
        #region VAR_LOCAL
        // -------------------------------------------------
        private static string[] vecMessage =
        {
                // INFO
                "Executing command [SENDFILE \"{0}\"]",
                // EXCEPTION
                "Exception in function TComSendFile:compileCommand: [{0}]",
                "Exception in function TComSendFile:executeCommand: [{0}]",
                // ERROR
                "Syntax error at line [{0}]:[{1}]",
                "Unable to execute command: no com checked",
        };
        // Messages
        private enum EVecMessage : int
        {
            // INFO
            E_INFO_EXECUTE_COMMAND = 0,
            // EXCEPTION
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            // ERROR
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED,
        };
        // -------------------------------------------------
        #endregion // VAR_LOCAL
        // -------------------------------------------------
        // TestplanCommand Members
        // Private members
        public string strContentSendFile;
        /// <summary>
        /// Set by the constructor; with no parent given, getParentCommand returns null.
        /// </summary>
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;
        private const int DELAY_MS_SEND_BYTE = 10;

        // -------------------------------------------------
        public TComSendFile(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Init log
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            // Init vars
            strContentSendFile = "";
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        // -------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        // -------------------------------------------------
        public string getTagCommand()
        {
            // SENDFILE's tag; removed from the line before the quoted file name is read.
            return TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDFILE];
        }
        // -------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
        }
        // -------------------------------------------------
        public int getNumCommandChild()
        {
            return 0;
        }
        // -------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        // -------------------------------------------------
        public int getIdCommand()
        {
            return (int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDFILE;
        }
        // -------------------------------------------------
        public string getKey()
        {
            return "";
        }

        // -------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;
            int nIndexStart = 0;
            int nIndexEnd = 0;
            try
            {
                // Format: SENDFILE 'string'
                bool bEndLoadFile = false;
                while (bEndLoadFile == false)
                {
                    // Clear remark
                    string strCurrLine = vecTotContentCommand[nIndexCurr];
                    strCurrLine = strCurrLine.Trim();
                    strCurrLine = strCurrLine.Replace(TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_SENDFILE], "");
                    strCurrLine = strCurrLine.Trim();
                    // Format: SENDFILE value
                    nIndexStart = strCurrLine.IndexOf("\"");
                    nIndexEnd = strCurrLine.LastIndexOf("\"");
                    // Same quote rule as SEND: the rest of the line must be exactly one quoted
                    // value, opening at position 0 and closing on the last character.
                    if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexEnd == strCurrLine.Length - 1) && (nIndexStart == 0))
                    {
                        // The text between the quotes is kept as written; variables are
                        // substituted only when the command runs.
                        strContentSendFile = strCurrLine.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);
                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bRes = true;
                    }
                    else
                    {
                        bRes = false;
                        // On a syntax error nIndexCurr stays on the failing line, and the 1-based
                        // line number is reported.
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                    }
                    // End of load
                    bEndLoadFile = true;
                }
            }
            catch (Exception ex)
            {
                bRes = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], ex.Message));

            }
            return bRes;
        }
        // -------------------------------------------------
        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRes = false;
         
            try
            {
                // Abort pressed ?
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    // Highlight current line
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                    // Check Variable
                    string replacedMessage = TVariablePool.Inst().ReplaceVariable(strContentSendFile);

                    // Command executing
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], replacedMessage));
                    // -----------
                    // [COMservice] Check com is available
                    List<string> vecDeviceAvailable = RefreshDeviceAvailable();
                   
                    // Send command
                    foreach (string strDeviceName in vecDeviceAvailable)
                    {
                        // GNSS interface.
                        IGNSSStationRover ignsscontrol = GSM.Manager.GetRoverInterface(strDeviceName) ;
                        
                        // In wait mode, the substituted file name is stored in TCSF with the
                        // pre-command flag and the SENDFILE id instead of being sent now.
                        if (objFormTestPlanIn.IsNextCommandWaitForxxx==true)
                        {
                            ignsscontrol.GetMetaDataTriggers().PreCommand = true;
                            ignsscontrol.GetMetaDataTriggers().PreCommandID = (GNSSStationCore.MetaDataTriggers.EVecCommandTest) GNSSStationCore.MetaDataTriggers.EVecCommandTest.E_TESTPLAN_COMMAND_SENDFILE;
                            // The already-substituted text goes through ReplaceVariable a second
                            // time before it is stored.
                            ignsscontrol.GetMetaDataTriggers().TCSF = TVariablePool.Inst().ReplaceVariable(replacedMessage);
                        }
                        else
                        {
                            // GNSS control for initial data injection
                            ignsscontrol.GetMetaDataTriggers().CtrlSendFile(TVariablePool.Inst().ReplaceVariable(replacedMessage));
                        }
                    }
                    // The result depends only on whether any device was listed; what CtrlSendFile
                    // does per device does not change it.
                    if (vecDeviceAvailable.Count() == 0)
                    {
                        bRes = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED]);
                    }
                    else
                    {
                        bRes = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from the rover or trigger calls stops the loop for the remaining
                // devices and returns false.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], ex.Message));
                bRes = false;
            }
            return bRes;
        }
    }

    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    // --------------------------------------------------------------------
    class TComAlmanacDump : TLogTestPlan, ICommand
    {
        #region VAR_LOCAL
        // -------------------------------------------------
        private static string[] vecMessage = 
            {
                // INFO
                "Executing command [ALMANAC_DUMP \"{0}\"]", 
                // EXCEPTION
                "Exception in function TComAlmanacDump:compileCommand: [{0}]",
                "Executing command [ALMANAC_DUMP \"{0}\"]", 
                // ERROR
                "Syntax error at line [{0}]:[{1}]",
                "Unable to execute command: no com checked",
            };
        // Messages
        private enum EVecMessage : int
        {
            // INFO
            E_INFO_EXECUTE_COMMAND = 0,
            // EXCEPTION
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            // ERROR
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED,
        };
        // -------------------------------------------------
        #endregion // VAR_LOCAL
        // -------------------------------------------------
        // TestplanCommand Members
        // Private members
        private ICommand objParentCommand;
        private int nIndexRow;
        private string strNameTest;
        private const int DELAY_MS_SEND_BYTE = 10;
        /// <summary>
        /// Constellation chosen by position in AppSettings.SatTypeLabel during compileCommand.
        /// </summary>
        private Tools.GNSS.GNSS.Constellation Arg1_SatType_Constellation;
        /// <summary>
        /// The text after the comma, taken as is; it is not trimmed, so "GPS, db" stores " db" with
        /// its leading space.
        /// </summary>
        private string Arg2_String_PathDBFile;
        
        // -------------------------------------------------
        public TComAlmanacDump(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // Init log
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            // Init vars
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        // -------------------------------------------------
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        // -------------------------------------------------
        public string getTagCommand()
        {
            // ALMANAC_DUMP's tag; removed from the line before the arguments are split.
            return TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_ALMANAC_DUMP];
        }
        // -------------------------------------------------
        public void addCommandChild(ICommand objCommandChild)
        {
        }
        // -------------------------------------------------
        public int getNumCommandChild()
        {
            return 0;
        }
        // -------------------------------------------------
        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }
        // -------------------------------------------------
        public int getIdCommand()
        {
            return (int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_ALMANAC_DUMP;
        }
        // -------------------------------------------------
        public string getKey()
        {
            return "";
        }

        // -------------------------------------------------
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRes = false;
            try
            {
                // Format: ALMANAC_DUMP SatType_Constellation, path
                bool bEndLoadFile = false;
                while (bEndLoadFile == false)
                {
                    // Clear remark
                    string strCurrLine = vecTotContentCommand[nIndexCurr];
                    strCurrLine = strCurrLine.Trim();
                    strCurrLine = strCurrLine.Replace(TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_ALMANAC_DUMP], "");
                    strCurrLine = strCurrLine.Trim();
                    // 1) split
                    string[] vecSplit = strCurrLine.Split(',');
                    // check
                    if (vecSplit.Count() == 2)
                    {
                        //Set Arg1_SatType_Constellation from string
                        int nIndexSat = 0;
                        // The first argument is upper-cased before the lookup, so it matches only
                        // labels stored in upper case; a negative index means no label matched.
                        nIndexSat = Tools.AppSettings.SatTypeLabel.IndexOf(vecSplit[0].ToUpper());
                        if (nIndexSat >= 0)
                        {
                            // The label's position becomes the enum value, so the order of
                            // SatTypeLabel must follow the order of Tools.GNSS.GNSS.Constellation.
                            Arg1_SatType_Constellation = (Tools.GNSS.GNSS.Constellation)(nIndexSat);
                        }
                        else
                        {
                            // Error parse file param
                            writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                            // This early return skips the shared loop end; the result is false and
                            // nIndexCurr stays on the bad line.
                            return false;
                        }

                        // Exactly two comma-separated parts are required, so a path that contains
                        // a comma splits into three and fails the parse.
                        Arg2_String_PathDBFile = vecSplit[1];
 
                        
                        
                        // The row and the index move only after both arguments parse.
                        nIndexRow = nIndexCurr;
                        nIndexCurr++;
                        bRes = true;
                    }
                    else
                    {
                        bRes = false;
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, string.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                    }
                    // End of load
                    bEndLoadFile = true;
                }
            }
            catch (Exception ex)
            {
                bRes = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], ex.Message));

            }
            return bRes;
        }
        // -------------------------------------------------
        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }
        // -------------------------------------------------
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool bRes = false;

            // Local
            string strLogHeaderRecord = "";
            // Stays empty in the code shown, so each log header ends with "DUMP ALMANAC " and a
            // line break.
            string strResHeaderVeryfied = "";
         
            
            try
            {
                // Abort pressed ?
                if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {
                    // Highlight current line
                    TProgressChangedUserState objProgressChangedUserState = new TProgressChangedUserState();
                    objProgressChangedUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRow });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressChangedUserState);
                    
                    // Command executing
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], Arg2_String_PathDBFile));
                  
                    // These are the tasks we want to run concurrently.
                    System.Threading.Tasks.Task<TWaitForAlmanac>[] tasks = 
                        new System.Threading.Tasks.Task<TWaitForAlmanac>[RefreshDeviceAvailable().Count()];

                    // Setup task await for each com checked
                    int nIndexTask = 0;
                    // One task per device; the task array was sized from an earlier call, and both
                    // loops below index tasks by position, so each call must return the same
                    // devices in the same order.
                    foreach (string strDeviceName in RefreshDeviceAvailable())
                    {
                        // Setup interruption if no end await msg.
                        GSM.GetTrigger(strDeviceName).SetupWaitForAlmanach(3000, Arg1_SatType_Constellation, Arg2_String_PathDBFile);
                        // Run await method waitForAlmanac.
                        tasks[nIndexTask] = new System.Threading.Tasks.Task<TWaitForAlmanac>(GSM.GetTrigger(strDeviceName).waitForAlmanac);
                        // Each device's trigger is first set up with the 3000 value, the
                        // constellation and the path, then its waitForAlmanac runs on its own
                        // started task.
                        tasks[nIndexTask].Start();
                        nIndexTask++;
                    }

                    // Wait for all await to complete.
                    System.Threading.Tasks.Task.WaitAll(tasks);

                    // Found by walking parents up to the first command with an empty tag; null
                    // when there is none, and then no device log is written.
                    TTest tParent = (TTest)(getParentTestCommand());
                    // Starts false and becomes true as soon as one device finishes without
                    // TestPlanFailure; with no devices, WaitAll on the empty array returns at once
                    // and the result stays false.
                    bRes = false;
                    int nIndexCom = 0;
                    foreach (string strDeviceName in RefreshDeviceAvailable())
                    {
                        // TestPlanFailure error ?
                        if (GSM.GetTrigger(strDeviceName)?.TestPlanFailure == true)
                        {
                            // A failed device is only reported, using the device name from its
                            // task result, and does not make the result true.
                            writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, string.Format(vecMessage[(int) EVecMessage.E_INFO_EXECUTE_COMMAND], tasks[nIndexCom].Result.strDeviceName));
                        }
                        else
                        {
                            // A device whose trigger is null also counts as a success, since the
                            // null-conditional test gives null, not true.
                            bRes = true;

                            // Get Testplan parent command
                            if (tParent != null)
                            {
                                // record device test log
                                FileStream objDeviceLogFile = tParent.getDeviceTestLogFile(tasks[nIndexCom].Result.strDeviceName);
                                // Devices without a log file in the parent test are skipped
                                // silently.
                                if (objDeviceLogFile != null)
                                {

                                    // The header begins with the device name from the task result,
                                    // matched to this device by the same position in the list.
                                    strLogHeaderRecord = string.Format(tasks[nIndexCom].Result.strDeviceName + " DUMP ALMANAC " + strResHeaderVeryfied + "\r\n");

                                    // Write dump result in log, for current device
                                    Byte[] NewLine = Encoding.ASCII.GetBytes(strLogHeaderRecord);
                                    // The header is written to the device log as ASCII bytes at
                                    // the stream's current position.
                                    objDeviceLogFile.Write(NewLine, 0, NewLine.Length);
                                }
                            }
                        }
                        // Keeps the task index in step with the device list for the next pass.
                        nIndexCom++;
                    }
                }
            }
            catch (Exception ex)
            {
                // A faulted task makes WaitAll throw an AggregateException, which lands here, so
                // the whole dump returns false.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], ex.Message));
                bRes = false;
            }
            return bRes;
        }
        //  Get parent command typeof TTest
        private TTest getParentTestCommand()
        {
            // The walk starts from this command; the first step moves to its parent, so this
            // command is never returned.
            ICommand objParentCommand = this;
            TTest objParentTest = null;
            // Parents are walked upward until one has an empty tag, which is then cast to TTest; a
            // command with an empty tag that is not a TTest throws InvalidCastException.
            while (((objParentCommand = objParentCommand.getParentCommand()) != null) && (objParentTest == null))
            {
                // testplan command
                if (objParentCommand.getTagCommand() == "")
                {
                    // Get result
                    objParentTest = (TTest)objParentCommand;
                }
            }
            // null when no ancestor has an empty tag.
            return objParentTest;
        }
        // Get Parent loop command counters
        private void getCounterParentLoop(ref string strCounterLoopInOut)
        {
            // Builds a string of the counters of all enclosing LOOP commands, outermost first.
            ICommand objParentCommand = this;
            TComLoop objParentLoop = null;
            strCounterLoopInOut = "";
            // Walks every parent up to the root; only commands whose tag is the LOOP tag add a
            // counter.
            while ((objParentCommand = objParentCommand.getParentCommand()) != null)
            {
                // testplan command
                if (objParentCommand.getTagCommand() == TTest.vecCommandTest[(int)TTest.EVecTestplanCommand.E_TESTPLAN_COMMAND_LOOP])
                {
                    objParentLoop = (TComLoop)objParentCommand;
                    // Each outer counter is put in front: an inner loop at 3 inside an outer loop
                    // at 1 gives "3" first, then "13".
                    strCounterLoopInOut = string.Format("{0}{1}", objParentLoop.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }
    }
}
