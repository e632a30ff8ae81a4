/*
 * Holds one named test script, compiles its text lines into an ordered list of child command
 * objects and then runs those commands. compileCommand matches each non-blank line by prefix
 * against vecCommandTest. For each match it builds the command object with this test as parent,
 * appends it and lets it parse from the shared line index. Label declarations and GOTO/IF targets
 * are recorded in LabelManagement and checked once the whole text is consumed. executeCommand runs
 * whatever child list the last compile left: it opens one log file per checked device, walks the
 * list honouring label jumps and cancellation, then closes the files in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace DataTestPlan
{
    /// <summary>
    /// Acts as the root of the command tree: it implements ICommand so each child it builds gets it
    /// as parent, but its own id is -1 and its key and tag are empty.
    /// </summary>
    public class TTest : TLogTestPlan, ICommand
    {
        /// <summary>
        /// Used as the dictionary key in TTestPlan, handed to every child command at construction
        /// and written into each device log file name.
        /// </summary>
        public string NameTest
        {
            get { return strNameTest; }
            set { strNameTest = value; }
        }
        /// <summary>
        /// Raw script text; TTestPlan.compileAllTest splits it on '\n' and feeds the resulting
        /// lines to compileCommand.
        /// </summary>
        public string ContentTest
        {
            get { return strContentTest;}
            set { strContentTest = value;}
        }
        /// <summary>
        /// Set to COMPILE_OK or COMPILE_NOK at the end of compileCommand and back to UNDEFINED by
        /// resetCompileData.
        /// </summary>
        public TTest.EStateTest CompileTestState
        {
            get { return eCompileTestState;}
            set { eCompileTestState = value; }
        }
        
        public enum EStateTest
        {
            E_STATE_TEST_UNDEFINED=0,
            E_STATE_TEST_COMPILE_OK,
            E_STATE_TEST_COMPILE_NOK,
        }

        /// <summary>
        /// Each value is the index of its keyword in vecCommandTest and of its usage text in
        /// HelpOnLine, so the three lists must keep the same order; E_COM_LAST equals the keyword
        /// count (29) and bounds the match loop in compileCommand.
        /// </summary>
        public enum EVecCommandTest
        {
            E_COM_SEND_FILE=0,
            E_COM_SENDCHRS,
            E_COM_SEND,
            E_COM_END_LOOP,
            E_COM_LOOP,
            E_COM_RANDOM_DELAY,
            E_COM_DELAY,
            E_COM_WAITFIX,
            E_COM_END_LOG,
            E_COM_LOG,
            E_COM_WAITFOR_CONTROL,
            E_COM_WAITFOR_PARAMETER,
            E_COM_SET_TTFF_ERROR_MARGIN,
            E_COM_SET_ACK_ERROR_REPORT,
            E_COM_WAITFOR_SAT_TRACKED,
            E_COM_APPLICATION_REGISTER,
            E_COM_APPLICATION_EXECUTE,
            E_COM_ALMANAc_DUMP,
            E_COM_ALMANAC_LOAD,
            E_COM_LABEL,
            E_COM_VAR,
            E_COM_IF,
            E_COM_GOTO,
            E_COM_GENERIC_SERIAL_PORT,
            E_COM_COMMENT,
            E_COM_OPEN_TERMINAL,
            E_COM_PRINT_TERMINAL,
            E_COM_CLOSE_TERMINAL,
            E_COM_WAITFOR_INACTIVITY,
            E_COM_LAST,
        }
        /// <summary>
        /// Matching uses StartsWith and takes the first hit, so a keyword that begins with another
        /// keyword must come before it. SENDFILE and SENDCHRS precede SEND, ENDLOOP precedes LOOP,
        /// RANDOMDELAY precedes DELAY and ENDLOG precedes LOG. For example, "SENDFILE x" stops at
        /// index 0 and never reaches SEND at index 2.
        /// </summary>
        public static string[] vecCommandTest = new String[]{
            "SENDFILE",
            "SENDCHRS",
            "SEND",
            "ENDLOOP",
            "LOOP",
            "RANDOMDELAY",
            "DELAY",
            "WAITFIX",
            "ENDLOG",
            "LOG",
            "WAITFOR_CONTROL",
            "WAITFOR_PARAMETER",
            "SET_TTFF_ERROR_MARGIN",
            "SET_ACK_ERROR_REPORT",
            "WAITFOR_SAT_TRACKED",
            "APPLICATION_REGISTER",
            "APPLICATION_EXECUTE",
            "ALMANAC_DUMP",
            "ALMANAC_LOAD",
            ":",
            "@",
            "IF",
            "GOTO",
            "SERIALPORT",
            "#",
            "OPEN_TERM",
            "PRINT_TERM",
            "CLOSE_TERM",
            "WAITFOR_INACTIVITY"
        };

        /// <summary>
        /// Usage text for each keyword, in the same order as vecCommandTest.
        /// </summary>
        public static string[] HelpOnLine = new String[] {
            "SENDFILE \"[File name]\"",
            "SENDCHRS \"[Command in ascii or tohex pragma to convert in hexa]\",[delay between characters in ms]",
            "SEND \"[Command]\"",
            "ENDLOOP Terminate LOOP block",
            "LOOP [number of times to loop] Start a loop block. A loop block must end with ENDLOOP.",
            "RANDOMDELAY [Min Duration in ms],[Max Duration in ms]",
            "DELAY [Duration in ms]",
            "WAITFIX [Timout in ms]",
            "ENDLOG Terminate a LOG block",
            "LOG [CTRL,DEBUG,BOTH,FIX,ASSISTANCE,ALL(nmea+debug+assistance)], ʺabsolutepathFileʺ, ʺnameFileLogʺ",
            "WAITFOR_CONTROL [COMMAND],[Timeout in ms]",
            "WAITFOR_PARAMETER [COMMAND],[Parameter index 0],[Parameter Value 0],[Parameter index n],[Parameter Value n],....,[Timeout in ms]",
            "SET_TTFF_ERROR_MARGIN [Number max of falure]",
            "SET_ACK_ERROR_REPORT [0 for disable,1 for enable]",
            "WAITFOR_SAT_TRACKED [Nb satellites],[duration],[time out]...[OPTION:untracked_included]",
            "APPLICATION_REGISTER [Alias],[Application path]",
            "APPLICATION_EXECUTE [Time out in ms],[Alias],[Application parameters]",
            "ALMANAC_DUMP [File name]",
            "ALMANAC_LOAD [File name]",
            ": [Label]",
            "@ [Variable name]",
            "IF [Variable name] [Operator = == > < >= <= -= +=] [ Constant or variable name]",
            "GOTO [Label]",
            "SERIALPORT @{comport},OPEN,115000,8\nSERIALPORT @{comport},CLOSE\nSERIALPORT @{comport},LOG,\"c:\\myfile.txt\"\nSERIALPORT @{comport},LOGCSV,\"c:\\myfile.txt\"\nSERIALPORT @{comport},ENDLOG\nSERIALPORT @{comport},WAITFOR,\"my sentence\"",
            "# [Comment]",
            "OPEN_TERM [alias],[file name],[NEW,APPEND]",
            "PRINT_TERM [alias],[your content, could contains variables with @{my_variable}]",
            "CLOSE_TERM [alias]",
            "WAITFOR_INACTIVITY [Time in ms to declare inactivity valid ],[Time out in second]"
        };

        /// <summary>
        /// Format strings for build and run log lines, indexed by EVecMessage; the {0} and {1}
        /// placeholders must match the arguments given at each String.Format call.
        /// </summary>
        private static string[] vecMessage = new String[] { 
            "Test [{0}] compiled successfully",
            "Started the execution of the test [{0}]",
            "Execution of test [{0}] terminated successfully",
            "Execution of test [{0}] terminated with errors",
            "Creating Test Log File [{0}]",
            "Test [{0}] compiled with errors",
            "Syntax error at line [{0}]:[{1}]",
            "Error creating file [{0}]: [{1}]",
            "Exception in function TTest:compileCommand: [{0}]",
            "Exception in function TTest:executeCommand: [{0}]",
            "Exception in function TTest:openFileTestLogDevice: [{0}]",
        };
        private enum EVecMessage
        { 
            E_INFO_TEST_COMPILED_SUCCESS=0,
            E_INFO_STARTED_TEST,
            E_INFO_TEST_TERMINATED_SUCCESSFULLY,
            E_INFO_TEST_TERMINATED_WITH_ERRORS,
            E_INFO_CREATING_LOG_FILE,
            E_ERR_TEST_COMPILED_ERR,
            E_ERR_SYNTAX,
            E_ERR_CREATE_FILE,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_EXC_OPEN_FILE_TEST_LOG_DEVICE,
        };

        private EStateTest eCompileTestState;
        private string strNameTest;
        private string strContentTest;
        /// <summary>
        /// Top-level commands in script order; execution walks this list by index, and label jumps
        /// reposition that index.
        /// </summary>
        private List<ICommand> lstCommand;
        /// <summary>
        /// Returned by getParentCommand; null unless a parent was passed to the constructor.
        /// </summary>
        private ICommand objParentCommand;
        /// <summary>
        /// Open log stream per device name for the current run, filled by openFileTestLogDevice and
        /// emptied by closeFileTestLogDevice.
        /// </summary>
        private SortedDictionary<string, FileStream> lstTestLogDevice;

        /// <summary>
        /// The tab control is registered only when one is given; TabControlLog is then handed to
        /// every child command that compileCommand builds.
        /// </summary>
        public TTest(TabControl tabControlLogIn = null, ICommand objParentCommandIn=null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            strNameTest = "";
            strContentTest = "";  
            lstCommand = new List<ICommand>();
            eCompileTestState = EStateTest.E_STATE_TEST_UNDEFINED;
            objParentCommand = objParentCommandIn;    
            lstTestLogDevice = new SortedDictionary<string,FileStream>();   
        }

        /// <summary>
        /// compileCommand only appends to lstCommand, so without this call a second compile would
        /// add a second copy of every command. LabelManagement.Prepare is called here so the label
        /// bookkeeping is set up before compileCommand records labels.
        /// </summary>
        public void resetCompileData()
        {
            lstCommand.Clear();
            eCompileTestState = EStateTest.E_STATE_TEST_UNDEFINED;
            LabelManagement.Prepare();
        }

        public ICommand getParentCommand()
        {
            return objParentCommand;
        }
        /// <summary>
        /// The empty key means this root never equals a label name in the execute loop's label
        /// search.
        /// </summary>
        public string getTagCommand()
        {
            return "";
        }
        /// <summary>
        /// A null child is ignored without any log.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            if (objCommandChild != null)
            {
                lstCommand.Add(objCommandChild);
            }
        }
        /// <summary>
        /// -1 lies outside EVecCommandTest, so this root never compares equal to a command id.
        /// </summary>
        public int getIdCommand()
        {
            return -1;
        }
        public string getKey()
        {
            return "";
        }
        public int getNumCommandChild()
        {
            return lstCommand.Count;
        }
        /// <summary>
        /// Returns null for an index outside 0..count-1 instead of throwing.
        /// </summary>
        public ICommand getCommandAt(int nIndexCommand)
        {
            ICommand objCommand = null;
            if ((nIndexCommand >= 0) && (nIndexCommand < lstCommand.Count))
            {
                objCommand = lstCommand[nIndexCommand];
            }
            return objCommand;
        }

        /// <summary>
        /// Consumes lines from nIndexCurr onward until the array ends or a line fails. nIndexCurr
        /// is shared by ref with each child, and on an unknown keyword it stays on that line, which
        /// TTestPlan uses to highlight it. Returns true and sets COMPILE_OK only when every line
        /// compiled and the label checks passed.
        /// </summary>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRet = true;
            try
            {
                bool bIsValidCommand;
                int nIdxCommandCheckLoop;
                string strVecTotContentCommandWS;
                // Only blank lines are skipped here; for a recognised line the loop relies on the
                // child's compileCommand to move nIndexCurr past what it consumed.
                while ((bRet == true) && (nIndexCurr < vecTotContentCommand.Length))
                {
                    // TrimStart(null) strips leading whitespace, including a lone '\r' left by
                    // splitting on '\n', so a line holding only spaces or "\r" counts as blank.
                    // Indented commands are accepted.
                    strVecTotContentCommandWS = vecTotContentCommand[nIndexCurr].TrimStart(null);
                    if (strVecTotContentCommandWS != "")
                    {
                        bIsValidCommand = false;
                        // Scans keywords in table order and stops at the first case that builds a
                        // command; the scan goes on after the default case because that case
                        // resets bIsValidCommand.
                        for (nIdxCommandCheckLoop = 0; (nIdxCommandCheckLoop < (int)EVecCommandTest.E_COM_LAST) && (bIsValidCommand == false); nIdxCommandCheckLoop++)
                        {
                            // Case-sensitive prefix test with no word boundary: "SENDX" matches
                            // SEND, while lowercase "send" matches nothing.
                            if (strVecTotContentCommandWS.StartsWith(vecCommandTest[nIdxCommandCheckLoop], StringComparison.CurrentCulture))
                            {
                                bIsValidCommand = true;
                                switch ((EVecCommandTest)nIdxCommandCheckLoop)
                                {
                                    case EVecCommandTest.E_COM_SEND_FILE:
                                    {
                                        // Every case follows the same pattern. It builds the
                                        // command with the test name, log tab and this test as
                                        // parent, and appends it before compiling so it stays in
                                        // the list even if its own compile fails. It then lets the
                                        // command parse from nIndexCurr.
                                        TComSendFile objComSendFile = new TComSendFile(strNameTest,TabControlLog,this);
                                        addCommandChild(objComSendFile);
                                        bRet = objComSendFile.compileCommand(vecTotContentCommand,ref nIndexCurr);
                                    }break;
                                    case EVecCommandTest.E_COM_SENDCHRS:
                                        {
                                            TComSendChrs objComSendChrs = new TComSendChrs(strNameTest,TabControlLog,this);
                                            addCommandChild(objComSendChrs);
                                            bRet = objComSendChrs.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_SEND:
                                        {
                                            TComSend objComSend = new TComSend(strNameTest,TabControlLog,this);
                                            addCommandChild(objComSend);
                                            bRet = objComSend.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_RANDOM_DELAY:
                                        {
                                            TComRandomDelay objComRandomDelay = new TComRandomDelay(strNameTest,TabControlLog,this);
                                            addCommandChild(objComRandomDelay);
                                            bRet = objComRandomDelay.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_DELAY:
                                        {
                                            TComDelay objComDelay = new TComDelay(strNameTest,TabControlLog,this);
                                            addCommandChild(objComDelay);
                                            bRet = objComDelay.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_WAITFIX:
                                        {
                                            TComWaitFix objComWaitFix = new TComWaitFix(strNameTest,TabControlLog,this);
                                            addCommandChild(objComWaitFix);
                                            bRet = objComWaitFix.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_LOOP:
                                        {
                                            TComLoop objComLoop = new TComLoop(strNameTest,TabControlLog,this);
                                            addCommandChild(objComLoop);
                                            bRet = objComLoop.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_LOG:
                                        {
                                            TComLog objComLog = new TComLog(strNameTest,TabControlLog,this);
                                            addCommandChild(objComLog);
                                            bRet = objComLog.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_SET_ACK_ERROR_REPORT:
                                    {
                                        TComAckErrorReport objComAckErrorReport = new TComAckErrorReport(strNameTest,TabControlLog,this);
                                        addCommandChild(objComAckErrorReport);
                                        bRet = objComAckErrorReport.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_SET_TTFF_ERROR_MARGIN:
                                    {
                                        TComTTFFErrorMargin objComTTFFErrorMargin = new TComTTFFErrorMargin(strNameTest,TabControlLog,this);
                                        addCommandChild(objComTTFFErrorMargin);
                                        bRet = objComTTFFErrorMargin.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_APPLICATION_REGISTER:
                                    {
                                        TComApplicationRegister objApplicationRegister = new TComApplicationRegister(strNameTest,TabControlLog,this);
                                        addCommandChild(objApplicationRegister);
                                        bRet = objApplicationRegister.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_APPLICATION_EXECUTE:
                                    {
                                        TComApplicationExecute objApplicationExecute = new TComApplicationExecute(strNameTest,TabControlLog,this);
                                        addCommandChild(objApplicationExecute);
                                        bRet = objApplicationExecute.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_ALMANAc_DUMP:
                                    {
                                        TComAlmanacDump objAlmanacDump = new TComAlmanacDump(strNameTest, TabControlLog, this);
                                        addCommandChild(objAlmanacDump);
                                        bRet = objAlmanacDump.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_ALMANAC_LOAD:
                                    {
                                        TComAlmanacLoad objAlmanacLoad = new TComAlmanacLoad(strNameTest, TabControlLog, this);
                                        addCommandChild(objAlmanacLoad);
                                        bRet = objAlmanacLoad.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_WAITFOR_CONTROL:
                                    {
                                        TComWaitControl objComWaitControl = new TComWaitControl(strNameTest,TabControlLog,this);
                                        addCommandChild(objComWaitControl);
                                        bRet = objComWaitControl.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_WAITFOR_INACTIVITY:
                                        {
                                            TComWaitInactivity objComWaitInactivity = new TComWaitInactivity(strNameTest, TabControlLog, this);
                                            addCommandChild(objComWaitInactivity);
                                            bRet = objComWaitInactivity.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        } break;
                                    case EVecCommandTest.E_COM_WAITFOR_PARAMETER: 
                                    {
                                        TComWaitParameter objComWaitParameter = new TComWaitParameter(strNameTest,TabControlLog,this);
                                        addCommandChild(objComWaitParameter);
                                        bRet = objComWaitParameter.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_WAITFOR_SAT_TRACKED:
                                    {
                                        TComWaitSatTracked objComWaitSatTracked = new TComWaitSatTracked(strNameTest, TabControlLog, this);
                                        addCommandChild(objComWaitSatTracked);
                                        bRet = objComWaitSatTracked.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_LABEL:
                                    {
                                        TComLabel objComLabel = new TComLabel(strNameTest, TabControlLog, this);
                                        addCommandChild(objComLabel);
                                        bRet = objComLabel.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        // The label name is registered as declared only when the
                                        // label compiled and produced a non-empty name;
                                        // AddDeclared can still fail the compile.
                                        if (bRet && objComLabel.LabelName != null && objComLabel.LabelName.Count() > 0)
                                        {
                                            bRet = LabelManagement.AddDeclared(objComLabel.LabelName);
                                        }
                                    } break;
                                    case EVecCommandTest.E_COM_VAR:
                                    {
                                        TComVar objComVar = new TComVar(strNameTest, TabControlLog, this);
                                        addCommandChild(objComVar);
                                        bRet = objComVar.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_IF:
                                    {
                                        TComIf objComIf = new TComIf(strNameTest, TabControlLog, this);
                                        addCommandChild(objComIf);
                                        bRet = objComIf.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        // Each non-empty branch label of the IF is registered as a
                                        // called label, so the label checks after the loop see it.
                                        if (bRet)
                                        {
                                            if (objComIf.Labeliftrue != null && objComIf.Labeliftrue.Count() > 0)
                                            {
                                                bRet = LabelManagement.AddCalled(objComIf.Labeliftrue);
                                            }

                                            if (objComIf.Labeliffalse != null && objComIf.Labeliffalse.Count() > 0)
                                            {
                                                bRet = LabelManagement.AddCalled(objComIf.Labeliffalse);
                                            }
                                        }
                                    } break;
                                    case EVecCommandTest.E_COM_GOTO:
                                    {
                                        TComGoto objComGoto = new TComGoto(strNameTest, TabControlLog, this);
                                        addCommandChild(objComGoto);
                                        bRet = objComGoto.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                        // A GOTO target is registered as called only after the
                                        // GOTO itself compiled with a non-empty label.
                                        if (bRet && objComGoto.GotoLabel != null && objComGoto.GotoLabel.Count() > 0)
                                        {
                                            bRet = LabelManagement.AddCalled(objComGoto.GotoLabel);
                                        }
                                    } break;
                                    case EVecCommandTest.E_COM_GENERIC_SERIAL_PORT:
                                    {
                                        TComGenericSerialPort objComGenericSerialPort = new TComGenericSerialPort(strNameTest, TabControlLog, this);
                                        addCommandChild(objComGenericSerialPort);
                                        bRet = objComGenericSerialPort.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_COMMENT:
                                    {
                                        TComComment objComComment = new TComComment(strNameTest, TabControlLog, this);
                                        addCommandChild(objComComment);
                                        bRet = objComComment.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_CLOSE_TERMINAL:
                                    {
                                        TComCloseTerminal objComCloseTerminal = new TComCloseTerminal(strNameTest, TabControlLog, this);
                                        addCommandChild(objComCloseTerminal);
                                        bRet = objComCloseTerminal.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_OPEN_TERMINAL:
                                    {
                                        TComOpenTerminal objComOpenTerminal = new TComOpenTerminal(strNameTest, TabControlLog, this);
                                        addCommandChild(objComOpenTerminal);
                                        bRet = objComOpenTerminal.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;
                                    case EVecCommandTest.E_COM_PRINT_TERMINAL:
                                    {
                                        TComPrintTerminal objComPrintTerminal = new TComPrintTerminal(strNameTest, TabControlLog, this);
                                        addCommandChild(objComPrintTerminal);
                                        bRet = objComPrintTerminal.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    } break;                                
                                    // Only ENDLOOP and ENDLOG reach this point, when they appear
                                    // at test level. They log a syntax error and clear the match
                                    // flag so the scan continues; with no later match, the check
                                    // below logs the error again and fails the compile.
                                    default:
                                        bIsValidCommand = false;
                                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                                        break;
                                }
                            }
                        }
                        if (bIsValidCommand == false)
                        {
                            bRet = false;
                            writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], (nIndexCurr + 1), vecTotContentCommand[nIndexCurr]), true);
                        }
                    }
                    else
                    {
                        nIndexCurr++;
                    }
                }

                // Label checks run once after the whole text, also when a command line already
                // failed. When IsError is set, its messages are logged and the compile fails
                // without calling CheckIntegrity; otherwise CheckIntegrity runs and its errors and
                // warnings are logged.
                if (LabelManagement.IsError == true)
                {
                    foreach (String message in LabelManagement.labelError)
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(message), true);                
                    bRet = false;
                }
                else
                {
                    // &= keeps an earlier failure, so a clean label check cannot turn a failed
                    // command line into success.
                    bRet &= LabelManagement.CheckIntegrity();

                    foreach (String message in LabelManagement.labelError)
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(message), true);

                    foreach (String message in LabelManagement.labelWarning)
                        writeBuildLog(ETypeLog.E_TYPELOG_WARNING, String.Format(message), true);
                }
                
                if (bRet == true)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_TEST_COMPILED_SUCCESS], NameTest), true);
                }
                else
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_ERR_TEST_COMPILED_ERR], NameTest), true);
                }
            }
            catch (Exception erExc)
            {
                // Any exception from a child compile or from LabelManagement fails the whole
                // compile; catching it here lets the state below still be set.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],erExc.Message), true);
                 
                bRet = false;
            }

            // Placed after the try/catch so the stored state always matches the returned value.
            if (bRet == true)
            {
                eCompileTestState = EStateTest.E_STATE_TEST_COMPILE_OK;
            }
            else {
                eCompileTestState = EStateTest.E_STATE_TEST_COMPILE_NOK;
            }
            return bRet;
        }

        /// <summary>
        /// The root spans no script rows of its own, so both row indexes are 0.
        /// </summary>
        public int getIndexRowStartCommand()
        {
            return 0;
        }
        public int getIndexRowEndCommand()
        {
            return 0;
        }

        /// <summary>
        /// Runs the compiled child list using the form's worker thread object. Returns false when
        /// the device log files cannot be opened, a command fails, a GOTO target is not found or an
        /// exception is thrown. Cancellation or AbortTest stops the loop between commands without
        /// by itself making the result false.
        /// </summary>
        public Boolean executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bExecuteOk = true;
            try
            {     
                writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_STARTED_TEST], strNameTest), true);
                // If any device log file cannot be opened, no command runs and control goes to the
                // finally block.
                bExecuteOk = openFileTestLogDevice(objFormTestPlanIn);
                if (bExecuteOk == true)
                {
                    // The conditions are checked before every command, so a cancel request or
                    // AbortTest takes effect between commands, not during one.
                    for (int nIndexCommand = 0; (nIndexCommand < getNumCommandChild()) && (bExecuteOk == true) && (objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (Tools.AppSettings.AbortTest == false); nIndexCommand++)
                    {
                        // The flag is cleared at each step and set only when the following command
                        // is WAITFOR_CONTROL or WAITFOR_PARAMETER, so the current command can see
                        // that a wait comes next. For the last command it stays false.
                        objFormTestPlanIn.IsNextCommandWaitForxxx = false;
                        if ((nIndexCommand + 1) < getNumCommandChild())
                        {
                            int idNextCommand = getCommandAt(nIndexCommand + 1).getIdCommand();
                            if ((idNextCommand == (int)TTest.EVecCommandTest.E_COM_WAITFOR_CONTROL) ||
                                (idNextCommand == (int)TTest.EVecCommandTest.E_COM_WAITFOR_PARAMETER))
                            {
                                objFormTestPlanIn.IsNextCommandWaitForxxx = true;
                            }
                        }

                        // Together with the loop condition, &= makes the first failing command end
                        // the run.
                        bExecuteOk &= getCommandAt(nIndexCommand).executeCommand(objFormTestPlanIn);
                        // A command that requests a jump leaves the label name in GoToNextLabel.
                        // The search sets nIndexCommand to the label's position, and the for
                        // loop's ++ then resumes at the command after it. With a label at index 2
                        // and a GOTO at index 7, the next command run is index 3. Only this test's
                        // own list is searched.
                        if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                        {
                            // Find the label in the command list of the current test
                            for (nIndexCommand = 0; nIndexCommand < getNumCommandChild(); ++nIndexCommand)
                            {
                                if (getCommandAt(nIndexCommand).getIdCommand() == (int)TTest.EVecCommandTest.E_COM_LABEL &&
                                    getCommandAt(nIndexCommand).getKey() == objFormTestPlanIn.GoToNextLabel)
                                {
                                    objFormTestPlanIn.GoToNextLabel = "";
                                    break;
                                }
                            }
                            // if there is not label in this test ... abort
                            if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                                bExecuteOk = false;
                        }
                    }

                    // Filled by EquipmentPortClose when closing the port reports a problem.
                    String strErrMsg="";
                    
                    // The result is logged and the equipment port closed only when the run was
                    // neither cancelled nor aborted. On cancellation the port is closed below and
                    // its message is not logged; an abort without cancellation closes no port
                    // here.
                    if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (Tools.AppSettings.AbortTest == false))
                    {
                        if (bExecuteOk == true)
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_TEST_TERMINATED_SUCCESSFULLY], strNameTest), true);
                        }
                        else
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_TEST_TERMINATED_WITH_ERRORS], strNameTest), true);
                        }
                        Tools.AppSettings.EquipmentPortClose(ref strErrMsg);
                        if (strErrMsg.Length != 0)
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, strErrMsg, true);
                        }
                    }
                    if (objFormTestPlanIn.objThreadExecTest.CancellationPending == true)
                    {
                        Tools.AppSettings.EquipmentPortClose(ref strErrMsg);
                    }
                }
            }
            catch (Exception erExc)
            {
                // The exception text is logged and the run reported as failed; the finally block
                // still closes the device files.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND],erExc.Message), true);
                 
                bExecuteOk = false;
            }
            finally 
            {
                // Runs on every path, including a failed log opening and exceptions, so device log
                // files are flushed and closed and LogPool.DestroyAll is called before returning.
                closeFileTestLogDevice();
                Tools.Logs.LogPool.DestroyAll();
                
                // Sends a highlight-line state for this test with line index -1 through the
                // worker's ReportProgress.
                AlraLio.TProgressChangedUserState progressUserState = new AlraLio.TProgressChangedUserState();
                progressUserState.setParam(new Object[]{AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,strNameTest,-1});
                objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressUserState);
                objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressUserState);
            }
            return bExecuteOk;
        }
        
        /// <summary>
        /// Creates one log file per device checked on the form, named from the current time, the
        /// device name with spaces removed and the test name. Device "COM 3" and test "T1" give
        /// "&lt;time&gt;_COM3_T1.txt" under the user log path. Streams are keyed by the device name
        /// as given, spaces included, which is the key getDeviceTestLogFile expects.
        /// </summary>
        private Boolean openFileTestLogDevice(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bRet = true;
            FileStream objFileStream;
            String strFilePath = "";
            try
            {
                // Cleared first so the map holds only this run's devices.
                lstTestLogDevice.Clear();
                foreach (String strDevice in objFormTestPlanIn.LstNmeaComChecked)
                {
                    strFilePath = Path.Combine(Tools.AppSettings.Settings.User.LogPath, String.Format("{0}_{1}_{2}.txt",DateTime.Now.ToString(Tools.Data.DataArray.vecData[(int)Tools.Data.DataArray.ECommonDataRes.E_CDATARES_DATE_ERR_TIME_PATTERN]),strDevice.Replace(" ",""),strNameTest));
                    objFileStream = Tools.IOService.OpenCreateOnly(strFilePath,true,false,false);
                    // Two checked devices with the same name make Add throw, which lands in the
                    // catch and fails the whole run.
                    lstTestLogDevice.Add(strDevice, objFileStream);
                    writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_CREATING_LOG_FILE],strFilePath), true);
                }
            }
            catch (Exception erExc)
            {
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_OPEN_FILE_TEST_LOG_DEVICE],erExc.Message), true);
                 
                bRet = false;
            }
            finally 
            {   
                // On failure the map is emptied, so getDeviceTestLogFile returns null for every
                // device.
                if (bRet == false) 
                {
                    lstTestLogDevice.Clear();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Flushes and closes every non-null stream, then empties the map. It is called from
        /// executeCommand's finally block, so it also runs when opening failed and the map is
        /// already empty.
        /// </summary>
        private void closeFileTestLogDevice()
        {
            for (int nCntFile = 0; nCntFile < lstTestLogDevice.Count; nCntFile++)
            {
                if (lstTestLogDevice.ElementAt(nCntFile).Value != null)
                {
                    lstTestLogDevice.ElementAt(nCntFile).Value.Flush();
                    lstTestLogDevice.ElementAt(nCntFile).Value.Close();
                }
            }
            lstTestLogDevice.Clear();
        }

        /// <summary>
        /// Returns null when the device has no open file, for example outside a run or when the
        /// device was not checked; the name must match exactly, spaces included.
        /// </summary>
        public FileStream getDeviceTestLogFile(String strNameDeviceIn)
        {
            FileStream objStreamRet = null;
            if (lstTestLogDevice.ContainsKey(strNameDeviceIn))
            {
                objStreamRet = lstTestLogDevice[strNameDeviceIn];
            }
            return objStreamRet;
        }


    };
}
