/*
 * Defines five leaf commands of a test-plan script: send a quoted string, send a string one
 * character at a time with a delay, send a file, dump an almanac and load an almanac. Each command
 * is used in two steps. First, compileCommand parses one script line at nIndexCurr, stores the
 * arguments in fields, records the row and advances the index. Then executeCommand reads those
 * fields and acts on every device in the form's LstDeviceNotFailed list. Before doing anything,
 * executeCommand checks for cancellation and abort and reports the row to highlight. When the
 * form's IsNextCommandWaitForxxx is set, the send commands store themselves on each device as a
 * pending PreCommand instead of sending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;
using AlraLio.Data;

namespace AlraLio.DataTestPlan
{
    #region comandi appartenente ai test

    #region Command_see_link_TestCommand_TestPlan
    /*########## START Commands Class ##########*/

    public class TComSend : TLogTestPlan, ICommand
    {
        /* --- Protected Static Const --- */
        private static String[] vecMessage = {
                "Executing command [SEND \"{0}\"]",  // 0
                "Exception in function TComSend:compileCommand: [{0}]",  // 1
                "Exception in function TComSend:executeCommand: [{0}]",  // 2
                "Syntax error at line [{0}]:[{1}]",  // 3
                "Unable to execute command: no com checked",  // 4
            };
        /* --- Private enumus --- */
        private enum EVecMessage
        {
            /// <summary>
            /// Each member's value is the position of the matching text in vecMessage, so the array
            /// and this enum must keep the same order.
            /// </summary>
            E_INFO_EXECUTE_COMMAND = 0, // Executing command [SEND \"{0}\"]
            E_EXC_COMPILE_COMMAND, // Exception in function TComSend:compileCommand: [{0}]
            E_EXC_EXECUTE_COMMAND, // Exception in function TComSend:executeCommand: [{0}]
            E_ERR_SYNTAX, // Syntax error at line [{0}]:[{1}]
            E_ERR_NO_COM_CHECKED, // Unable to execute command: no com checked
        }

        /* --- Public Var instance --- */
        public String strContentSend;

        /* --- Private Var instance --- */
        private ICommand objParentCommand;
        /// <summary>
        /// The script row this command was compiled from; it is used for the highlight report and
        /// returned as both the start row and the end row.
        /// </summary>
        private int nIndexRow;
        /// <summary>
        /// It is sent together with nIndexRow in the highlight progress report.
        /// </summary>
        private String strNameTest;  // Name test that it contain command   

        /* --- Costruttore ---   */
        public TComSend(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // When no tab control is given, setTabControlLog is not called and the base logger is
            // left as it was.
            if (tabControlLogIn != null) setTabControlLog(tabControlLogIn);

            // Stays empty until compileCommand succeeds, so running executeCommand without
            // compiling sends an empty string.
            strContentSend = "";

            // May be null for a command at the top level; getParentCommand returns it unchanged.
            objParentCommand = objParentCommandIn;

            // Remains 0 until compileCommand succeeds.
            nIndexRow = 0;

            // The constructor's first argument is kept only to identify the test in progress
            // reports.
            strNameTest = strNameRootCommandIn;
        }

        /* --- function --- */
        public ICommand getParentCommand()
        {
            // Returns the parent passed to the constructor, or null when none was given.
            return (objParentCommand);
        }

        /// <summary>
        /// The same keyword string that compileCommand removes from the script line.
        /// </summary>
        public String getTagCommand()
        {
            return (TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SEND]);
        }

        /// <summary>
        /// A leaf command, so any child passed in is discarded.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            return;
        }

        /// <summary>
        /// Always 0, which matches addCommandChild keeping nothing.
        /// </summary>
        public int getNumCommandChild()
        {
            return (0);
        }

        /// <summary>
        /// The same enum value that getTagCommand uses as an index into vecCommandTest.
        /// </summary>
        public int getIdCommand()
        {
            return ((int)TTest.EVecCommandTest.E_COM_SEND);
        }

        /// <summary>
        /// This command has no key and always returns an empty string.
        /// </summary>
        public String getKey()
        {
            return ("");
        }

        /// <summary>
        /// Always null, for any index, because the command has no children.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            return (null);
        }

        /// <summary>
        /// The command's syntax is the keyword followed by exactly one quoted string that ends the
        /// line. On success it stores the text between the quotes, records the row and moves
        /// nIndexCurr to the next line. On failure it leaves nIndexCurr unchanged and returns
        /// false.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {

            bool b_Ret;
            String strCommandReceved;

            int nIndexStart;
            int nIndexEnd;
            nIndexStart = nIndexEnd = 0;


            b_Ret = false;
            try
            {
                // An index outside the array throws here and is reported by the catch below as an
                // exception, not as a syntax error.
                strCommandReceved = vecTotContentCommand[nIndexCurr];
                strCommandReceved = strCommandReceved.Trim();

                // Replace removes every occurrence of the keyword in the line, not only the
                // leading one, and the result is then trimmed again.
                strCommandReceved = strCommandReceved.Replace(TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SEND], "");
                strCommandReceved = strCommandReceved.Trim();

                // The first and last quote positions decide whether the remainder is one quoted
                // string.
                nIndexStart = strCommandReceved.IndexOf("\"");
                nIndexEnd = strCommandReceved.LastIndexOf("\"");
                // All of these must hold: a quote is the first character, a quote is the last
                // character, and they are two different quotes. For example, "ABC" gives start 0
                // and end 4, so it passes. A lone quote mark gives start equal to end, so it
                // fails.
                if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexEnd == (strCommandReceved.Length - 1)) && (nIndexStart == 0))
                {
                    // For example, with "ABC" the call is Substring(1, 4-0-1=3), which gives ABC.
                    // Two adjacent quotes give an empty string to send.
                    strContentSend = strCommandReceved.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);
                    // The row is saved before nIndexCurr is advanced, so it points at the line
                    // that was just parsed.
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    b_Ret = true;
                }
                else
                {
                    b_Ret = false;
                    // The row number in the message is 1-based (nIndexCurr + 1), followed by the
                    // original untrimmed line.
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception excCompile)
            {
                b_Ret = false;
                // Any exception leaves the result false and is written to the build log with its
                // message.
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], excCompile.Message), true);
            }

            return (b_Ret);
        }

        /// <summary>
        /// A single-line command, so the start row and the end row are the same saved index.
        /// </summary>
        public int getIndexRowStartCommand()
        {
            return (nIndexRow);
        }

        public int getIndexRowEndCommand()
        {
            return (nIndexRow);
        }

        /// <summary>
        /// Sends strContentSend to every available device, or defers it when the next command is a
        /// wait-for. It returns true only if devices remain in the list afterwards and no port open
        /// or send threw.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool b_Ret;
            TProgressChangedUserState objPrgChangedUserState;
            TDevice objDeviceInUse;
            bool b_FlagSendError = false;

            b_Ret = false;
            try
            {
                // When cancellation is pending or the global abort flag is set, nothing is sent
                // and the method returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
                    /* - Segnalo attivita' esecuzione comando - */
                    objPrgChangedUserState = new TProgressChangedUserState();
                    // The state carries the test name and the row so the form can highlight the
                    // line being run.
                    objPrgChangedUserState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                    strNameTest,
                                                    nIndexRow);
                    // Progress is reported as 0 percent, and the state object carries the
                    // highlight request.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objPrgChangedUserState);

                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], strContentSend), true);

                    // The list is refreshed before it is counted and walked.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    // An empty list is logged as an error, but the method goes on; the loop then
                    // does nothing and the final check keeps the result false.
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
                        b_Ret = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);
                    }

                    for (int nIndexDevice = 0; nIndexDevice < objFormTestPlanIn.LstDeviceNotFailed.Count; nIndexDevice++)
                    {
                        objDeviceInUse = objFormTestPlanIn.LstDeviceNotFailed[nIndexDevice];
                        if (objDeviceInUse != null)
                        {
                            // A closed port gets one attempt to open. If the attempt throws, the
                            // error flag is set, but the code still tries to send below.
                            if (objDeviceInUse.SerialPortNmea.IsOpen == false)
                            {
                                AppSettings.News(AppEnv.AppModule.TEST_PLAN, objDeviceInUse.SerialPortNmea.PortName + " is closed !!");

                                try
                                {
                                    AppSettings.News(AppEnv.AppModule.TEST_PLAN, objDeviceInUse.SerialPortNmea.PortName + " open attempt");
                                    objDeviceInUse.SerialPortNmea.Open();
                                }
                                catch (Exception)
                                {
                                    AppSettings.News(AppEnv.AppModule.TEST_PLAN, objDeviceInUse.SerialPortNmea.PortName + " open attempt has failed");
                                    b_FlagSendError = true;
                                }
                            }

                            try
                            {
                                // When the next command is a wait-for, the string is not sent now:
                                // the device is marked with a pending PreCommand, its id and this
                                // command object.
                                if (objFormTestPlanIn.IsNextCommandWaitForxxx == true)
                                {

                                    objDeviceInUse.PreCommand = true;
                                    objDeviceInUse.PreCommandID = TTest.EVecCommandTest.E_COM_SEND;
                                    objDeviceInUse.TCS = this;
                                }
                                else
                                {
                                    // A false return marks the device with TestPlanFailure. The
                                    // b_Ret set here is overwritten by the final checks below.
                                    if (objDeviceInUse.SendPortCtrl(strContentSend) == false)
                                    {
                                        objDeviceInUse.TestPlanFailure = true;
                                        b_Ret = false;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any exception while sending to one device only sets the error
                                // flag, and the loop moves on to the next device.
                                AppSettings.News(AppEnv.AppModule.TEST_PLAN, objDeviceInUse.SerialPortNmea.PortName + " send data failed");
                                b_FlagSendError = true;
                            }
                        }
                    }

                    // The list is refreshed again, so the final result depends on the devices
                    // still available after the send.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
                        b_Ret = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, "command Failed", true);
                    }
                    else
                    {
                        // A device whose SendPortCtrl returned false does not by itself make the
                        // result false here; only an exception when opening or sending does.
                        if (b_FlagSendError == true)
                        {
                            b_Ret = false;
                            AppSettings.News(AppEnv.AppModule.TEST_PLAN, "Can't send data");
                        }
                        else
                            b_Ret = true;
                    }
                }
            }
            catch (Exception excExecute)
            {
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], excExecute.Message), true);
                b_Ret = false;
            }
            return (b_Ret);
        }
    }   // END Classe TComSend

    /// <summary>
    /// The same flow as TComSend, but the script line also carries a number after the quoted text,
    /// passed with the text to CtrlSendCharacters.
    /// </summary>
    public class TComSendChrs : TLogTestPlan, ICommand
    {
        /* --- Protected Static Const --- */
        private static String[] vecMessage = {
                "Executing command [SENDCHRS \"{0}\", {1}]",  // 0
                "Exception in function TComSendChrs:compileCommand: [{0}]",  // 1
                "Exception in function TComSendChrs:executeCommand: [{0}]",  // 2
                "Syntax error at line [{0}]:[{1}]",  // 3
                "Unable to execute command: no com checked"  // 4
            };

        /* --- Private enumus --- */
        private enum EVecMessage
        {
            /// <summary>
            /// Each member's value is the position of the matching text in vecMessage, so the array
            /// and this enum must keep the same order.
            /// </summary>
            E_INFO_EXECUTE_COMMAND = 0, // Executing command [SENDCHRS \"{0}\", {1}]
            E_EXC_COMPILE_COMMAND, // Exception in function TComSendChrs:compileCommand: [{0}]
            E_EXC_EXECUTE_COMMAND, // Exception in function TComSendChrs:executeCommand: [{0}]
            E_ERR_SYNTAX, // Syntax error at line [{0}]:[{1}]
            E_ERR_NO_COM_CHECKED, // Unable to execute command: no com checked
        }

        /* --- Public Var instance --- */
        public String strContentSend;
        /// <summary>
        /// Parsed from the number after the comma; it is passed as the second argument of
        /// CtrlSendCharacters and shown in the execute log.
        /// </summary>
        public int nDelayMsChrs;

        /* --- Private Var instance --- */
        private ICommand objParentCommand;
        /// <summary>
        /// The script row of the compiled line, used for highlighting and returned as both the
        /// start row and the end row.
        /// </summary>
        private int nIndexRow;
        private String strNameTest;  // Name test that it contain command   


        /* --- Costruttore ---   */
        public TComSendChrs(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // The log tab is set only when one is supplied.
            if (tabControlLogIn != null) setTabControlLog(tabControlLogIn);

            strContentSend = "";
            // Remains 0 until compileCommand reads the number from the script line.
            nDelayMsChrs = 0;
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            // Sent in the highlight report together with nIndexRow.
            strNameTest = strNameRootCommandIn;
        }

        /* --- function --- */
        public ICommand getParentCommand()
        {
            // Returns the parent passed to the constructor, or null when none was given.
            return (objParentCommand);
        }

        public String getTagCommand()
        {
            // The keyword that compileCommand removes from the script line.
            return (TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SENDCHRS]);
        }

        /// <summary>
        /// A leaf command, so any child passed in is discarded.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            return;
        }

        /// <summary>
        /// Always 0, because no children are kept.
        /// </summary>
        public int getNumCommandChild()
        {
            return (0);
        }

        /// <summary>
        /// Always null, because the command has no children.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            return (null);
        }

        /// <summary>
        /// The same enum value that getTagCommand uses as an index into vecCommandTest.
        /// </summary>
        public int getIdCommand()
        {
            return ((int)TTest.EVecCommandTest.E_COM_SENDCHRS);
        }

        /// <summary>
        /// This command has no key and always returns an empty string.
        /// </summary>
        public String getKey()
        {
            return ("");
        }

        /// <summary>
        /// The expected form is the keyword, a quoted string, a comma and a non-negative integer.
        /// Unlike TComSend, the closing quote does not have to end the line. Any failure writes one
        /// syntax-error log line and leaves nIndexCurr unchanged.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {

            bool b_Ret;
            String strCommandReceved;

            int nIndexStart;
            int nIndexEnd;
            nIndexStart = nIndexEnd = 0;

            b_Ret = false;
            try
            {
                strCommandReceved = vecTotContentCommand[nIndexCurr];
                strCommandReceved = strCommandReceved.Trim();

                // Every occurrence of the keyword is removed, not only the leading one.
                strCommandReceved = strCommandReceved.Replace(TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SENDCHRS], "");
                strCommandReceved = strCommandReceved.Trim();

                nIndexStart = strCommandReceved.IndexOf("\"");
                nIndexEnd = strCommandReceved.LastIndexOf("\"");
                // There is no check that the last quote ends the line, because the delay follows
                // it.
                if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexStart == 0))
                {
                    // For example, with "AB", 20 the quotes are at 0 and 3, so the text is
                    // Substring(1, 2), which gives AB.
                    strContentSend = strCommandReceved.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);

                    // The whole quoted part, including both quotes, is cut out. In the example,
                    // Remove(0, 4) leaves , 20.
                    strCommandReceved = strCommandReceved.Remove(nIndexStart, nIndexEnd - nIndexStart + 1);
                    strCommandReceved = strCommandReceved.Trim();

                    nIndexStart = nIndexEnd = 0;

                    // The comma must be the first character left after the quoted text; anything
                    // else between the two is a syntax error.
                    nIndexStart = strCommandReceved.IndexOf(",");
                    if (nIndexStart == 0)
                    {
                        strCommandReceved = strCommandReceved.Remove(nIndexStart, 1);
                        try
                        {
                            // Convert.ToUInt32 allows the space left after the comma, so " 20"
                            // gives 20. A negative or non-numeric value throws and is caught just
                            // below.
                            nDelayMsChrs = (int)Convert.ToUInt32(strCommandReceved);
                            nIndexRow = nIndexCurr;
                            nIndexCurr++;
                            b_Ret = true;
                        }   
                        catch (Exception )
                        {
                            // A number that cannot be parsed is treated as a syntax error, not
                            // logged as an exception.
                            b_Ret = false;                            
                        }
                    }
                    else
                    {
                        b_Ret = false;
                    }
                }
                else
                {
                    b_Ret = false;
                }

                // The three syntax failures above share this one error log line.
                if (b_Ret == false)
                {
                    // nIndexCurr is not advanced on failure, so the 1-based row reported is the
                    // failing line.
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }

            }
            catch (Exception excCompile)
            {
                b_Ret = false;
                // Exceptions outside the number parse, such as an index outside the array, are
                // logged here as exceptions.
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], excCompile.Message), true);
            }
            return (b_Ret);
        }

        /// <summary>
        /// Start row and end row are the same single compiled row.
        /// </summary>
        public int getIndexRowStartCommand()
        {
            return (nIndexRow);
        }

        public int getIndexRowEndCommand()
        {
            return (nIndexRow);
        }

        /// <summary>
        /// Sends the text one character at a time to each available device, or defers it. The
        /// result is true only when the device list is not empty.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool b_Ret;

            b_Ret = false;
            try
            {
                // Cancellation or abort skips everything and returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
                    /* - Segnalo attivita' esecuzione comando - */
                    TProgressChangedUserState objPrgChangedUserState = new TProgressChangedUserState();
                    objPrgChangedUserState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                    strNameTest,
                                                    nIndexRow);
                    // Asks the form to highlight this command's row; the progress value is 0.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objPrgChangedUserState);

                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], strContentSend, nDelayMsChrs), true);

                    // The list is refreshed once, before the loop; no refresh follows the sends.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    foreach (TDevice objDeviceInUse in objFormTestPlanIn.LstDeviceNotFailed)
                    {
                        if (objDeviceInUse != null)
                        {
                            // When a wait-for command comes next, the device stores this command
                            // as a pending PreCommand instead of sending.
                            if (objFormTestPlanIn.IsNextCommandWaitForxxx == true)
                            {

                                objDeviceInUse.PreCommand = true;
                                objDeviceInUse.PreCommandID = TTest.EVecCommandTest.E_COM_SENDCHRS;
                                objDeviceInUse.TCSC = this;
                            }
                            else
                            {
                                // There is no per-device catch here, so an exception from one
                                // device jumps to the outer catch and skips the devices after it.
                                objDeviceInUse.CtrlSendCharacters(strContentSend, nDelayMsChrs);
                            }
                        }
                    }

                    // The outcome of CtrlSendCharacters is not examined; only an empty list makes
                    // the result false.
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
                        b_Ret = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);
                    }
                    else
                        b_Ret = true;
                }
            }
            catch (Exception excExecute)
            {
                // Exceptions end the command with false and are written to the run log.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], excExecute.Message), true);
                b_Ret = false;
            }
            return (b_Ret);

        }

    }   // END Classe TComSendChrs

    /// <summary>
    /// The same flow as TComSend, but the quoted text is passed to each device's CtrlSendFile.
    /// </summary>
    public class TComSendFile : TLogTestPlan, ICommand
    {
        /* --- Protected Static Const --- */
        private static String[] vecMessage = {
                "Executing command [SENDFILE \"{0}\"]",  // 0
                "Exception in function TComSendFile:compileCommand: [{0}]",  // 1
                "Exception in function TComSendFile:executeCommand: [{0}]",  // 2
                "Syntax error at line [{0}]:[{1}]",  // 3
                "Unable to execute command: no com checked"  // 4
            };

        /* --- Private enumus --- */
        private enum EVecMessage
        {
            /// <summary>
            /// Each member's value is the position of the matching text in vecMessage, so the array
            /// and this enum must keep the same order.
            /// </summary>
            E_INFO_EXECUTE_COMMAND = 0, // Executing command [SENDFILE \"{0}\"]
            E_EXC_COMPILE_COMMAND, // Exception in function TComSendFile:compileCommand: [{0}]
            E_EXC_EXECUTE_COMMAND, // Exception in function TComSendFile:executeCommand: [{0}]
            E_ERR_SYNTAX, // Syntax error at line [{0}]:[{1}]
            E_ERR_NO_COM_CHECKED, // Unable to execute command: no com checked
        }

        /* --- Private Costant --- */
        const int DELAY_MS_SEND_BYTE = 10;

        /* --- Public Var instance --- */
        public String strContentSendFile;

        /* --- Private Var instance --- */
        private ICommand objParentCommand;
        /// <summary>
        /// The script row of the compiled line, used for highlighting and returned as both the
        /// start row and the end row.
        /// </summary>
        private int nIndexRow;
        /// <summary>
        /// Sent in the highlight report together with nIndexRow.
        /// </summary>
        private String strNameTest;  // Name test that it contain command   
        /* --- Costruttore ---   */
        public TComSendFile(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // The log tab is set only when one is supplied.
            if (tabControlLogIn != null) setTabControlLog(tabControlLogIn);

            // Stays empty until compileCommand succeeds.
            strContentSendFile = "";
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        /* --- function --- */
        public ICommand getParentCommand()
        {
            // Returns the parent passed to the constructor, or null when none was given.
            return (objParentCommand);
        }

        public String getTagCommand()
        {
            // The keyword that compileCommand removes from the script line.
            return (TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SEND_FILE]);
        }

        /// <summary>
        /// A leaf command, so any child passed in is discarded.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            return;
        }

        /// <summary>
        /// Always 0, because no children are kept.
        /// </summary>
        public int getNumCommandChild()
        {
            return (0);
        }
		
        /// <summary>
        /// Always null, because the command has no children.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            return (null);
        }

        /// <summary>
        /// The same enum value that getTagCommand uses as an index into vecCommandTest.
        /// </summary>
        public int getIdCommand()
        {
            return ((int)TTest.EVecCommandTest.E_COM_SEND_FILE);
        }

        /// <summary>
        /// This command has no key and always returns an empty string.
        /// </summary>
        public String getKey()
        {
            return ("");
        }

        /// <summary>
        /// The syntax rule is the same as TComSend's: one quoted string that starts and ends the
        /// remainder after the keyword. The text between the quotes is stored unchanged.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool b_Ret;
            String strCommandReceved;

            int nIndexStart;
            int nIndexEnd;
            nIndexStart = nIndexEnd = 0;

            b_Ret = false;
            try
            {
                strCommandReceved = vecTotContentCommand[nIndexCurr];
                strCommandReceved = strCommandReceved.Trim();

                strCommandReceved = strCommandReceved.Replace(TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_SEND_FILE], "");
                strCommandReceved = strCommandReceved.Trim();

                nIndexStart = strCommandReceved.IndexOf("\"");
                nIndexEnd = strCommandReceved.LastIndexOf("\"");
                // The quote must be the first character, another quote must be the last character,
                // and they must be two different quotes.
                if ((nIndexStart != -1) && (nIndexEnd != -1) && (nIndexStart != nIndexEnd) && (nIndexEnd == (strCommandReceved.Length - 1)) && (nIndexStart == 0))
                {
                    // For example, "a.bin" gives Substring(1, 5), which is a.bin.
                    strContentSendFile = strCommandReceved.Substring(nIndexStart + 1, nIndexEnd - nIndexStart - 1);
                    nIndexRow = nIndexCurr;
                    // Advances past the single line this command uses, so the caller goes on with
                    // the next row.
                    nIndexCurr++;
                    b_Ret = true;
                }
                else
                {
                    b_Ret = false;
                    // Reports the 1-based row and the original line; nIndexCurr stays on the
                    // failing line.
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
            }
            catch (Exception excCompile)
            {
                b_Ret = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], excCompile.Message), true);
            }

            return (b_Ret);
        }

        /// <summary>
        /// Start row and end row are the same single compiled row.
        /// </summary>
        public int getIndexRowStartCommand()
        {
            return (nIndexRow);
        }

        public int getIndexRowEndCommand()
        {
            return (nIndexRow);
        }

        /// <summary>
        /// Runs CtrlSendFile on each device in the list, or defers it. The result is true only when
        /// the list is not empty.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool b_Ret;

            b_Ret = false;
            try
            {
                // Cancellation or abort skips everything and returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
                    /* - Segnalo attivita' esecuzione comando - */
                    TProgressChangedUserState objPrgChangedUserState = new TProgressChangedUserState();
                    objPrgChangedUserState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                    strNameTest,
                                                    nIndexRow);
                    // Highlights this command's row in the test's editor through a progress
                    // report.
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objPrgChangedUserState);

                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], strContentSendFile), true);
                    // Unlike the other commands, this one does not call RefreshDeviceAvailable
                    // before or after the loop.
                    foreach (TDevice objDeviceInUse in objFormTestPlanIn.LstDeviceNotFailed)
                    {
                        if (objDeviceInUse != null)
                        {
                            // When a wait-for command comes next, the device stores this command
                            // and its id as a pending PreCommand.
                            if (objFormTestPlanIn.IsNextCommandWaitForxxx == true)
                            {

                                objDeviceInUse.PreCommand = true;
                                objDeviceInUse.PreCommandID = TTest.EVecCommandTest.E_COM_SEND_FILE;
                                objDeviceInUse.TCSF = this;
                            }
                            else
                            {
                                // With no per-device catch, an exception from one device ends the
                                // loop through the outer catch.
                                objDeviceInUse.CtrlSendFile(strContentSendFile);
                            }
                        }
                    }

                    // The result depends only on whether the list is empty, not on what
                    // CtrlSendFile did.
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
                        b_Ret = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);
                    }
                    else
                        b_Ret = true;
                }
            }
            catch (Exception excExecute)
            {
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], excExecute.Message), true);
                b_Ret = false;
            }
            return (b_Ret);

        }

    }   // END Classe TComSendFile

    /// <summary>
    /// Expects a constellation label and a path. It runs waitForAlmanac for every available device
    /// in parallel, then writes a line to each device's test log.
    /// </summary>
    class TComAlmanacDump : TLogTestPlan, ICommand
    {
        /* --- Protected Static Const --- */
        private static String[] vecMessage = {
                "Executing command [ALMANAC_DUMP \"{0}\"]",                  // 0
                "Exception in function TComAlmanacDump:compileCommand: [{0}]",   // 1
                "Executing command [ALMANAC_DUMP \"{0}\"]",                         // 2
                "Syntax error at line [{0}]:[{1}]",  // 3
                "Unable to execute command: no com checked"  // 4
            };

        /* --- Private enumus --- */
        private enum EVecMessage
        {
            /// <summary>
            /// Each member's value is the position of the matching text in vecMessage. Index 2
            /// holds the same "Executing command" format as index 0, and executeCommand uses it
            /// both for the start log and for exception messages.
            /// </summary>
            E_INFO_EXECUTE_COMMAND = 0, // Executing command [ALMANAC_DUMP \"{0}\"]
            E_EXC_COMPILE_COMMAND, // Exception in function TComAlmanacDump:compileCommand: [{0}]
            E_EXC_EXECUTE_COMMAND, // Executing command [ALMANAC_DUMP \"{0}\"]
            E_ERR_SYNTAX, // Syntax error at line [{0}]:[{1}]
            E_ERR_NO_COM_CHECKED, // Unable to execute command: no com checked
        }

        /* --- Private Costant --- */
        const int DELAY_MS_SEND_BYTE = 10;

        /* --- Private Var instance --- */
        private ICommand objParentCommand;
        private int nIndexRow;
        private String strNameTest;  // Name test that it contain command   

        /// <summary>
        /// Holds the position of the matched label in AppSettings.SatTypeLabel, cast to SatType.
        /// </summary>
        private TDataSupervisor.SatType Arg1_SatType_Constellation;
        /// <summary>
        /// The second field of the script line, stored exactly as written after the comma.
        /// </summary>
        private String Arg2_String_PathDBFile;

        /* --- Costruttore ---   */
        public TComAlmanacDump(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // The log tab is set only when one is supplied; the argument fields keep their
            // defaults until compileCommand runs.
            if (tabControlLogIn != null) setTabControlLog(tabControlLogIn);

            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        /* --- function --- */
        public ICommand getParentCommand()
        {
            // Returns the parent passed to the constructor. getParentTestCommand walks up through
            // this value.
            return (objParentCommand);
        }

        public String getTagCommand()
        {
            // The keyword that compileCommand removes from the script line.
            return (TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_ALMANAC_DUMP]);
        }

        /// <summary>
        /// A leaf command, so any child passed in is discarded.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            return;
        }
		/// <summary>
		/// Always 0, because no children are kept.
		/// </summary>
		public int getNumCommandChild()
        {
            return (0);
        }

        /// <summary>
        /// Always null, because the command has no children.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            return (null);
        }

        /// <summary>
        /// The same enum value that getTagCommand uses as an index into vecCommandTest.
        /// </summary>
        public int getIdCommand()
        {
            return ((int)TTest.EVecCommandTest.E_COM_ALMANAC_DUMP);
        }

        /// <summary>
        /// This command has no key and always returns an empty string.
        /// </summary>
        public String getKey()
        {
            return ("");
        }

        /// <summary>
        /// The expected form is the keyword followed by two comma-separated fields, a constellation
        /// label and a file path, with no quotes. Any other field count, or a label that is not in
        /// the list, is a syntax error that leaves nIndexCurr unchanged.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool b_Ret = false;
            try
            {
                String strCommandReceved = vecTotContentCommand[nIndexCurr];
                strCommandReceved = strCommandReceved.Trim();
                strCommandReceved = strCommandReceved.Replace(TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_ALMANAC_DUMP], "");
                strCommandReceved = strCommandReceved.Trim();
               
                // A path that contains a comma yields more than two fields and is therefore
                // rejected.
                String[] vecParams = strCommandReceved.Split(',');
                if (vecParams.Length == 2) /* Sistema,FILENAME */
                {
                    // The label is upper-cased but not trimmed, so a space before the comma stops
                    // it from matching. Its list position becomes the enum value; a label at
                    // position 2, for example, gives SatType value 2. This relies on the list
                    // order following the enum order.
                    int val = AppSettings.SatTypeLabel.IndexOf(vecParams[0].ToUpper());
                    if (val >= 0) Arg1_SatType_Constellation = (TDataSupervisor.SatType)val;
                    else
                    {
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        // Returns at once after logging, without advancing nIndexCurr or setting
                        // the path.
                        return (false);
                    }
                    //-----------
                    Arg2_String_PathDBFile = vecParams[1];

                    // The row is saved only after both fields are accepted.
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    b_Ret = true;
                }
                else
                {
                    b_Ret = false;
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }
               
            }
            catch (Exception excCompile)
            {
                b_Ret = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], excCompile.Message), true);
            }
            return (b_Ret);
        }

        public int getIndexRowStartCommand()
        {
            return (nIndexRow);
        }

        public int getIndexRowEndCommand()
        {
            return (nIndexRow);
        }

        /// <summary>
        /// Starts one waitForAlmanac task per available device and waits for all of them. It
        /// returns true if at least one device ended without TestPlanFailure, and false for an
        /// empty list.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool b_Ret;
            b_Ret = false;
            try
            {
                // Cancellation or abort skips everything and returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
                    /* - Segnalo attivita' esecuzione comando - */
                    TProgressChangedUserState objPrgChangedUserState = new TProgressChangedUserState();
                    objPrgChangedUserState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                    strNameTest,
                                                    nIndexRow);
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objPrgChangedUserState);

                    // Logs the start with the path, using the message at index 2, whose text is
                    // the same as index 0.
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], Arg2_String_PathDBFile), true);
                    //AVVIO UNA FUNZIONE ASINCRONA PER OGNI DEVICE E POI WAITALL
                    Task<TWaitForAlmanac>[] taskArray = new Task<TWaitForAlmanac>[objFormTestPlanIn.LstDeviceNotFailed.Count];
                    for (int nIndexDevice = 0; nIndexDevice < objFormTestPlanIn.LstDeviceNotFailed.Count; nIndexDevice++ )
                    {
                        // Each device is configured with the wait time, constellation and path
                        // before its waitForAlmanac task is started.
                        objFormTestPlanIn.LstDeviceNotFailed[nIndexDevice].SetupWaitForAlmanach(3000, Arg1_SatType_Constellation, Arg2_String_PathDBFile);
                        taskArray[nIndexDevice] = Task<TWaitForAlmanac>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[nIndexDevice].waitForAlmanac, CancellationToken.None);
                    }
                    
                    // Blocks the calling thread until every task ends. If any task throws, WaitAll
                    // throws an AggregateException, which the outer catch logs.
                    Task.WaitAll(taskArray);
                    
                    // Looked up once, so each device's log file can be found through the enclosing
                    // test.
                    TTest objParentTest = getParentTestCommand();
                    b_Ret = false;
                    for (int index = 0; index < taskArray.Length; index++)
                    {
                        // Any one device without TestPlanFailure makes the whole command succeed;
                        // failed devices are only logged with their name.
                        if (objFormTestPlanIn.LstDeviceNotFailed[index].TestPlanFailure == false)
                        {
                            b_Ret = true;
                        }
                        else
                        {
                            writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], taskArray[index].Result.strDeviceName), true);
                    
                        }
                        if (objParentTest != null)
                        {
                            // The file comes from the enclosing test by device name. When it is
                            // null, the line is skipped.
                            FileStream fLogStreamWriter = objParentTest.getDeviceTestLogFile(taskArray[index].Result.strDeviceName);
                            if (fLogStreamWriter != null)
                            {
                                // The line is written for every device, failed or not, as ASCII
                                // bytes ending in CR LF.
                                String strRow = String.Format("{0} DUMP ALMANAC \r\n", taskArray[index].Result.strDeviceName);
                                byte[] dataBuf = System.Text.Encoding.ASCII.GetBytes(strRow);
                                fLogStreamWriter.Write(dataBuf, 0, dataBuf.Length);
                            }
                        }
                    }

                    // Refreshes the list after the dump; the result computed above is not checked
                    // again.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                }
            }
            catch (Exception excExecute)
            {
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], excExecute.Message), true);
                b_Ret = false;
            }
            return (b_Ret);
        }

        /* --- Private function --- */
        private TTest getParentTestCommand()
        {
            ICommand objCurr;

            TTest objTestParent = null;

            objCurr = this;
            // The parent is fetched before the found check runs, so one more parent is read after
            // a match; the returned value is not affected.
            while (((objCurr = objCurr.getParentCommand()) != null) && (objTestParent == null))
            {
                if (objCurr.getTagCommand() == "")
                {
                    objTestParent = (TTest)objCurr;                                        
                }
            }
            return (objTestParent);
        }

        /// <summary>
        /// Walks the whole parent chain and puts each enclosing TComLoop's ExecLoopCounter in front
        /// of the text so far, with no separator. For example, an inner loop at 2 inside an outer
        /// loop at 5 gives "2" and then "52".
        /// </summary>
        private void getCounterParentLoop(ref String strCounterLoopInOut)
        {
            ICommand objCurr;
            TComLoop objLoopParent = null;
            strCounterLoopInOut = "";

            objCurr = this;
            while ((objCurr = objCurr.getParentCommand()) != null)
            {
                // A loop ancestor is recognised by comparing its tag with the loop keyword; only
                // then is it cast to TComLoop.
                if (objCurr.getTagCommand() == TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_LOOP])
                {
                    objLoopParent = (TComLoop)objCurr;
                    strCounterLoopInOut = String.Format("{0}{1}", objLoopParent.ExecLoopCounter, strCounterLoopInOut);
                }
            }
        }
    }   // END TComAlmanacDump

    /// <summary>
    /// Expects a time-check switch, a constellation label and a path. It can wait for every
    /// device's RTC first, then loads the almanac database on each device and sends it.
    /// </summary>
    class TComAlmanacLoad : TLogTestPlan, ICommand
    {
        /* --- Protected Static Const --- */
        private static String[] vecMessage = {
                "Executing command [ALMANAC_LOAD \"{0}\"]",                  // 0
                "Exception in function TComAlmanacDump:compileCommand: [{0}]",   // 1
                "Executing command [ALMANAC_LOAD \"{0}\"]",                         // 2
                "Syntax error at line [{0}]:[{1}]",  // 3
                "Unable to execute command: no com checked"  // 4
            };

        /* --- Private enumus --- */
        private enum EVecMessage
        {
            /// <summary>
            /// Each member's value is the position of the matching text in vecMessage. Index 2
            /// repeats the "Executing command" format and is used both for the start log and for
            /// exception messages.
            /// </summary>
            E_INFO_EXECUTE_COMMAND = 0, // Executing command [ALMANAC_LOAD \"{0}\"]
            E_EXC_COMPILE_COMMAND, // Exception in function TComAlmanacDump:compileCommand: [{0}]
            E_EXC_EXECUTE_COMMAND, // Executing command [ALMANAC_LOAD \"{0}\"]
            E_ERR_SYNTAX, // Syntax error at line [{0}]:[{1}]
            E_ERR_NO_COM_CHECKED, // Unable to execute command: no com checked
        }

        /* --- Private Costant --- */
        const int DELAY_MS_SEND_BYTE = 10;

        /* --- Private Var instance --- */
        private ICommand objParentCommand;
        private int nIndexRow;
        private String strNameTest;  // Name test that it contain command   

        /// <summary>
        /// Set by the first field: CHECK_TIME_ON gives true and CHECK_TIME_OFF gives false. It is
        /// also passed to TUtility.SendAlmanach.
        /// </summary>
        private bool Arg1_b_CheckTime;
        /// <summary>
        /// Holds the position of the matched label in AppSettings.SatTypeLabel, cast to SatType.
        /// </summary>
        private TDataSupervisor.SatType Arg2_SatType_Constellation;
        /// <summary>
        /// The third field of the script line, stored exactly as written after the second comma.
        /// </summary>
        private String Arg3_String_PathDBFile;

        /* --- Costruttore ---   */
        public TComAlmanacLoad(String strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            // The log tab is set only when one is supplied; the argument fields keep their
            // defaults until compileCommand runs.
            if (tabControlLogIn != null) setTabControlLog(tabControlLogIn);

            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }

        /* --- function --- */
        public ICommand getParentCommand()
        {
            // Returns the parent passed to the constructor, or null when none was given.
            return (objParentCommand);
        }

        public String getTagCommand()
        {
            return (TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_ALMANAC_DUMP]);
        }

        public void addCommandChild(ICommand objCommandChild)
        {
            return;
        }

        /// <summary>
        /// Always 0, because no children are kept.
        /// </summary>
        public int getNumCommandChild()
        {
            return (0);
        }

        /// <summary>
        /// Always null, because the command has no children.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            return (null);
        }

        /// <summary>
        /// The id is the load entry of the command enum.
        /// </summary>
        public int getIdCommand()
        {
            return ((int)TTest.EVecCommandTest.E_COM_ALMANAC_LOAD);
        }

        /// <summary>
        /// This command has no key and always returns an empty string.
        /// </summary>
        public String getKey()
        {
            return ("");
        }

        /// <summary>
        /// The expected form is the keyword followed by exactly three comma-separated fields: time
        /// switch, constellation label and path. Any failure logs one syntax error, leaves
        /// nIndexCurr unchanged and returns false.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool b_Ret = false;
            try
            {
                String strCommandReceved = vecTotContentCommand[nIndexCurr];
                strCommandReceved = strCommandReceved.Trim();
                // The keyword removed here is the load entry of vecCommandTest.
                strCommandReceved = strCommandReceved.Replace(TTest.vecCommandTest[(int)TTest.EVecCommandTest.E_COM_ALMANAC_LOAD], "");
                strCommandReceved = strCommandReceved.Trim();

                String[] vecParams = strCommandReceved.Split(',');
                // Exactly three fields are needed, so a path that contains a comma is rejected.
                if (vecParams.Length == 3) /* CHECKTIME,SISTEMA,FILENAME */
                {
                    // The comparison ignores case because the field is upper-cased first;
                    // check_time_on, for example, sets true. A trailing space before the comma
                    // stops it from matching.
                    if (vecParams[0].ToUpper().CompareTo("CHECK_TIME_ON") == 0) Arg1_b_CheckTime = true;
                    else if (vecParams[0].ToUpper().CompareTo("CHECK_TIME_OFF") == 0) Arg1_b_CheckTime = false;
                    else
                    {
                        b_Ret = false;
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return (b_Ret);
                    }
                    //-----------
                    int val = AppSettings.SatTypeLabel.IndexOf(vecParams[1].Trim().ToUpper());
                    if (val >= 0) Arg2_SatType_Constellation = (TDataSupervisor.SatType)val;
                    else
                    {
                        writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                        return (false);
                    }
                    //----
                    Arg3_String_PathDBFile = vecParams[2];

                    // The row is saved and the index advanced only when all three fields are
                    // accepted.
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    b_Ret = true;
                }
                else
                {
                    b_Ret = false;
                    writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                }

            }
            catch (Exception excCompile)
            {
                b_Ret = false;
                writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], excCompile.Message), true);
            }
            return (b_Ret);
        }

        public int getIndexRowStartCommand()
        {
            return (nIndexRow);
        }

        public int getIndexRowEndCommand()
        {
            return (nIndexRow);
        }

        /// <summary>
        /// Optionally waits for every device's RTC, then loads and sends the almanac to each
        /// remaining device, marking failures with TestPlanFailure. It returns true if any device
        /// is still available at the end.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool b_Ret;
            FileStream fLogStreamWriter = null;

            b_Ret = false;
            try
            {
                // Cancellation or abort skips everything and returns false.
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest)
                {
                    /* - Segnalo attivita' esecuzione comando - */
                    TProgressChangedUserState objPrgChangedUserState = new TProgressChangedUserState();
                    objPrgChangedUserState.setParam(TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                                    strNameTest,
                                                    nIndexRow);
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objPrgChangedUserState);

                    // Logs the start with the path, using the message at index 2.
                    writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], Arg3_String_PathDBFile), true);

                    /*----------TIME---------*/
                    if (Arg1_b_CheckTime)
                    {
                        // One task per available device; the array length comes from the list at
                        // this moment.
                        Task<TWaitForRTC>[] taskRTCArray = new Task<TWaitForRTC>[objFormTestPlanIn.LstDeviceNotFailed.Count];

                        for (int nIndexDevice = 0; nIndexDevice < objFormTestPlanIn.LstDeviceNotFailed.Count; nIndexDevice++)
                        {
                            // Each device is configured with the wait time before its waitForRTC
                            // task is started.
                            objFormTestPlanIn.LstDeviceNotFailed[nIndexDevice].SetupWaitForRTC(10000);
                            taskRTCArray[nIndexDevice] = Task<TWaitForRTC>.Factory.StartNew(objFormTestPlanIn.LstDeviceNotFailed[nIndexDevice].waitForRTC, CancellationToken.None);
                        }

                        // Blocks the calling thread until all RTC waits finish. If any task
                        // throws, WaitAll throws an AggregateException, which the outer catch
                        // logs.
                        Task.WaitAll(taskRTCArray);

                        // Refreshing after the RTC waits means the load loop below walks the list
                        // as it is after those waits.
                        objFormTestPlanIn.RefreshDeviceAvailable();

                    }

                    foreach (TDevice objDeviceInUse in objFormTestPlanIn.LstDeviceNotFailed)
                    {
                        if (objDeviceInUse != null)
                        {
                            // Sending happens only when the database loads into the device's
                            // AlmanachOnLive. A failed load, or a false from SendAlmanach, marks
                            // the device with TestPlanFailure instead.
                            if (objDeviceInUse.AlmanachOnLive.LoadAlmanacDB(Arg2_SatType_Constellation, Arg3_String_PathDBFile) == true)
                            {
                                if (TUtility.SendAlmanach(Arg1_b_CheckTime, Arg2_SatType_Constellation, Arg3_String_PathDBFile, objDeviceInUse) == false)
                                {
                                    objDeviceInUse.TestPlanFailure = true;
                                }
                            }
                            else
                            {
                                objDeviceInUse.TestPlanFailure = true;
                            }
                        }
                    }

                    // The result depends on the list after this refresh: true when at least one
                    // device is left.
                    objFormTestPlanIn.RefreshDeviceAvailable();
                    if (objFormTestPlanIn.LstDeviceNotFailed.Count == 0)
                    {
                        b_Ret = false;
                        writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);
                    }
                    else
                        b_Ret = true;
                }
            }
            catch (Exception excExecute)
            {
                // Exceptions, including one from WaitAll, end the command with false and are
                // written to the run log.
                writeRunLog(TLogTestPlan.ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], excExecute.Message), true);
                b_Ret = false;
            }
            finally
            {
                if (fLogStreamWriter != null)
                    fLogStreamWriter.Close();
            }
            return (b_Ret);
        }

    }   // END TComAlmanacLoad

    #endregion

    /*########## END Commands Class ##########*/



    #endregion
}
