/*
 * Compiles and runs a LOG … ENDLOG block of a test plan, attaching log files to every checked
 * device while the block's child commands run and detaching and closing them when it ends.
 * compileCommand walks the script lines from the LOG header, parses the log type, the output
 * folder and the file name, builds one child command per body line by its leading tag, and stops
 * at ENDLOG, keeping the start and end row indices. executeCommand then highlights those rows,
 * calls openFilesLog, runs the children in order while honouring cancellation, abort and goto
 * labels, and finally calls closeFilesLog. openFilesLog gets its paths from buildPathFileNameLog
 * and the enclosing loop counters from getCounterParentLoop, and records each opened stream in
 * lstInfoFileLogOpened so closeFilesLog can undo every attachment. compileCommand must succeed
 * before executeCommand, which uses only the fields and children it filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using AlraLio.Data;
using DataArray = Tools.Data.DataArray;

namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// Implements ICommand on top of TLogTestPlan, whose writeBuildLog and writeRunLog report
    /// compile and run messages; one instance holds the parse results, children and open streams of
    /// exactly one LOG block of a script.
    /// </summary>
    class TComLog : TLogTestPlan, ICommand
    {
        #region Private Members
        /// <summary>
        /// Keywords accepted as the first argument of LOG. The position of each entry is its
        /// ETypeFileLog value, so both lists must keep the same order. compileCommand matches them
        /// exactly and case sensitively, and BuildLogPrefix reuses them as the type tag in file
        /// names.
        /// </summary>
        static String[] vecTypeFileLog =
        {
            "CTRL",
            "DEBUG",
            "BOTH",
            "FIX"
        };

        /// <summary>
        /// Message formats indexed by EVecMessage. A new entry needs its enum member at the same
        /// position, otherwise String.Format picks the wrong text or gets the wrong number of
        /// placeholders.
        /// </summary>
        static string[] vecMessage =
        {
            "Executing command [LOG {0}, \"{1}\", \"{2}\"]",                    //E_INFO_EXECUTE_COMMAND,
            "Executing command [ENDLOG {0}, \"{1}\", \"{2}\"]",                 //E_INFO_EXECUTE_END_COMMAND,
            "Creating directory [{0}]",                                         //E_INFO_CREATE_DIRECTORY,
            "Exception in function TComLog:compileCommand: [{0}]",              //E_EXC_COMPILE_COMMAND,
            "Exception in function TComLog:executeCommand: [{0}]",              //E_EXC_EXECUTE_COMMAND,
            "Exception in function TComLog:buildPathFileName: [{0}]",           //E_EXC_BUILD_PATH_FILENAME,
            "Exception in function TComLog:openFilesLog: [{0}]",                //E_EXC_OPEN_FILE_LOG
            "Syntax error at line [{0}]:[{1}]",                                 //E_ERR_SYNTAX,
            "Not found device with nmea port [{0}]",                            //E_ERR_NOT_FOUND_DEVICE,
            "Error creating directory [{0}]: [{1}]",                            //E_ERR_CREATE_DIR
            "Error creating file [{0}]: [{1}]",                                 //E_ERR_CREATE_FILE
        };

        /// <summary>
        /// Parser state for compileCommand: the header line, then the body lines, then the closing
        /// line. It is kept in a field and is not reset between calls, so a second call resumes
        /// from whatever state the first one left.
        /// </summary>
        enum ELogState
        {
            E_LOG_INIT,
            E_LOG_BODY,
            E_LOG_END
        };

        /// <summary>
        /// Log kinds in the same order as vecTypeFileLog. E_TYPE_LOG_LAST is the loop bound of the
        /// keyword search and also the empty value of a default TInfoFileLog.
        /// </summary>
        enum ETypeFileLog
        {
            E_TYPE_LOG_CTRL,
            E_TYPE_LOG_DEBUG,
            E_TYPE_LOG_BOTH,
            E_TYPE_LOG_FIX,
            E_TYPE_LOG_LAST
        };

        /// <summary>
        /// Positions of the formats in vecMessage, in the same order.
        /// </summary>
        enum EVecMessage
        {
            E_INFO_EXECUTE_COMMAND,
            E_INFO_EXECUTE_END_COMMAND,
            E_INFO_CREATE_DIRECTORY,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_EXC_BUILD_PATH_FILENAME,
            E_EXC_OPEN_FILE_LOG,
            E_ERR_SYNTAX,
            E_ERR_NOT_FOUND_DEVICE,
            E_ERR_CREATE_DIR,
            E_ERR_CREATE_FILE,
        };

        /// <summary>
        /// Child commands in the order their lines appear between LOG and ENDLOG; executeCommand
        /// runs them in this order and the goto search scans them by index.
        /// </summary>
        private List<ICommand> lstCommand;
        /// <summary>
        /// One stream attached to one device. Its eTypeFileLog is always a single kind (CTRL, DEBUG
        /// or FIX) and never BOTH, so closeFilesLog can choose the remove call that matches the add
        /// call made in openFilesLog.
        /// </summary>
        class TInfoFileLog
        {
            public FileStream fs;
            public TDevice objDevice;
            public ETypeFileLog eTypeFileLog;

            public TInfoFileLog()
            {
                fs = null;
                objDevice = null;
                eTypeFileLog = ETypeFileLog.E_TYPE_LOG_LAST;
            }
            public TInfoFileLog(FileStream fsIn, ETypeFileLog eTypeFileLogIn, TDevice objDeviceIn)
            {
                fs = fsIn;
                objDevice = objDeviceIn;
                eTypeFileLog = eTypeFileLogIn;
            }
        };
        /// <summary>
        /// Streams opened by openFilesLog for the current execution. closeFilesLog empties it, so a
        /// second close finds nothing to do.
        /// </summary>
        List<TInfoFileLog> lstInfoFileLogOpened;

        /// <summary>
        /// Log kind parsed from the header; CTRL until compileCommand sets it.
        /// </summary>
        ETypeFileLog eTypeFileLog;
        /// <summary>
        /// Folder taken from between the header quotes. openFilesLog may overwrite it with the
        /// output folder from AppSettings, and the replaced value stays for later runs of this
        /// instance.
        /// </summary>
        String strAbsolutePath;
        /// <summary>
        /// File name from the header, used as the last part of every generated file name.
        /// </summary>
        String strFileLogName;
        /// <summary>
        /// Enclosing command, or null at the top level; getCounterParentLoop climbs these links.
        /// </summary>
        ICommand objParentCommand;
        ELogState eStateCommand;
        /// <summary>
        /// Zero-based indices of the LOG and ENDLOG lines in the script array, sent with the
        /// progress reports so the matching editor lines are highlighted.
        /// </summary>
        int nIndexRowStartCom;
        int nIndexRowEndCom;
        /// <summary>
        /// Test name passed in as the root command name; it is handed on to every child and appears
        /// in progress reports and file names.
        /// </summary>
        String strNameTest;
        #endregion

        #region Constructor

        /// <summary>
        /// The tab control is stored only when one is given. Children created in compileCommand
        /// receive this object's TabControlLog and this object as parent, so a nested LOG keeps the
        /// same test name and output tab.
        /// </summary>
        public TComLog(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            eTypeFileLog = ETypeFileLog.E_TYPE_LOG_CTRL;
            strAbsolutePath = "";
            strFileLogName = "";
            objParentCommand = objParentCommandIn;
            eStateCommand = ELogState.E_LOG_INIT;
            lstCommand = new List<ICommand>();
            nIndexRowStartCom = 0;
            nIndexRowEndCom = 0;
            strNameTest = strNameRootCommandIn;
            lstInfoFileLogOpened = new List<TInfoFileLog>();
        }

        #endregion

        #region Method ICommand
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }
        /// <summary>
        /// Returns this command's tag from TTest.vecCommandTest; getCounterParentLoop compares
        /// ancestors' tags in the same way to spot loops.
        /// </summary>
        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommand.E_CMD_LOG];
        }
        /// <summary>
        /// Null children are ignored, so the count and the indices cover only real commands.
        /// </summary>
        public void addCommandChild(ICommand objCommandChild)
        {
            if (objCommandChild != null) { lstCommand.Add(objCommandChild); }
        }
        public int getNumCommandChild()
        {
            return lstCommand.Count;
        }
        /// <summary>
        /// This id is what executeCommand compares when it looks for wait and label children among
        /// the siblings.
        /// </summary>
        public int getIdCommand()
        {
            return (int)TTest.ECommand.E_CMD_LOG;
        }
        /// <summary>
        /// A LOG block has no key; in the goto search only label children are compared by key.
        /// </summary>
        public String getKey()
        {
            return "";
        }
        /// <summary>
        /// Returns null instead of throwing when the index is outside 0 to count-1.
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
        /// Parses the block that starts at vecTotContentCommand[nIndexCurr], which must be the LOG
        /// line. On success nIndexCurr points just past ENDLOG, because each child's compileCommand
        /// moves the same index past its own lines. On failure it returns false after logging a
        /// syntax error or an exception, and nIndexCurr stays on the offending line.
        /// </summary>
        public bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bEndLog = false, bFound = false;
            bool bRetVal = true;
            String strCurrCommand, strTemp;
            int nPosComma0 = 0, nPosComma1 = 0, nPosQuotes0, nPosQuotes1;
            ICommand objTComCommand = null;

            try
            {
                // One state is handled per pass: INIT moves to BODY, BODY moves to END when it
                // meets an ENDLOG line, and END sets bEndLog. Any failure sets bRetVal false and
                // ends the loop.
                while ((bEndLog == false) && (bRetVal != false))
                {
                    strTemp = "";
                    switch (eStateCommand)
                    {
                        case ELogState.E_LOG_INIT://LOG
                            // Example: "  LOG CTRL, "C:\out", "run.txt"" is trimmed and cut up to
                            // its first space, leaving "CTRL, "C:\out", "run.txt"". A line with no
                            // space makes IndexOf return -1, Remove throws, and the catch reports
                            // it as an exception.
                            strCurrCommand = vecTotContentCommand[nIndexCurr];
                            strCurrCommand = strCurrCommand.Trim();
                            /*Delete "LOG" state at begin of string*/
                            strCurrCommand = strCurrCommand.Remove(0, strCurrCommand.IndexOf(' '));
                            strCurrCommand = strCurrCommand.Trim();

                            /*Extrapole type of log*/
                            nPosComma0 = strCurrCommand.IndexOf(",");
                            // The type word must come before the first comma and must not be
                            // empty; a comma at position 0 fails. In the example nPosComma0 is 4
                            // and "CTRL" maps to E_TYPE_LOG_CTRL.
                            if (nPosComma0 > 0)
                            {
                                strTemp = strCurrCommand.Substring(0, nPosComma0);
                                strTemp = strTemp.Trim();
                                bFound = false;
                                // Linear search over the keyword table that stops at the first
                                // exact match; an unknown word leaves bFound false and fails the
                                // header.
                                for (int i = 0; (i < (int)ETypeFileLog.E_TYPE_LOG_LAST) && (bFound == false); i++)
                                {
                                    if (strTemp == vecTypeFileLog[i])
                                    {
                                        bFound = true;
                                        eTypeFileLog = (ETypeFileLog)i;
                                    }
                                }
                                if (bFound == false)
                                {
                                    bRetVal = false;
                                }
                            }
                            else
                            {
                                bRetVal = false;
                            }

                            /*Extrapole output path between graphic commas*/
                            if (bRetVal == true)
                            {
                                nPosQuotes0 = nPosQuotes1 = 0;
                                // The folder lies between the first and second comma, so it cannot
                                // contain a comma itself. In the example the text between them
                                // trims to ""C:\out"".
                                nPosComma1 = strCurrCommand.IndexOf(",", nPosComma0 + 1);
                                if (nPosComma1 > 0)
                                {
                                    strTemp = strCurrCommand.Substring(nPosComma0 + 1, nPosComma1 - nPosComma0 - 1);
                                    strTemp = strTemp.Trim();
                                    nPosQuotes0 = strTemp.IndexOf("\"");
                                    nPosQuotes1 = strTemp.LastIndexOf("\"");
                                    // Accepts only text that starts and ends with a double quote
                                    // at two different positions. A pair of quotes with nothing
                                    // between them passes and gives an empty folder; a single
                                    // quote character fails.
                                    if ((nPosQuotes0 != -1) && (nPosQuotes1 != -1) && (nPosQuotes0 != nPosQuotes1) && (nPosQuotes0 == 0) && (nPosQuotes1 == (strTemp.Length - 1)))
                                    {
                                        /*Take only internal graphic commas*/
                                        strAbsolutePath = strTemp.Substring(nPosQuotes0 + 1, nPosQuotes1 - nPosQuotes0 - 1);
                                    }
                                    else
                                    {
                                        bRetVal = false;
                                    }
                                }
                                else
                                {
                                    bRetVal = false;
                                }                                
                            }
                            /*Extrapole file name between graphic commas*/
                            if (bRetVal == true)
                            {
                                nPosQuotes0 = nPosQuotes1 = 0;
                                // The file name is everything after the second comma, so unlike
                                // the folder it may contain commas. The same quote rule applies,
                                // giving run.txt in the example.
                                strTemp = strCurrCommand.Substring(nPosComma1 + 1, strCurrCommand.Length - nPosComma1 - 1);
                                strTemp = strTemp.Trim();
                                nPosQuotes0 = strTemp.IndexOf("\"");
                                nPosQuotes1 = strTemp.LastIndexOf("\"");
                                if ((nPosQuotes0 != -1) && (nPosQuotes1 != -1) && (nPosQuotes0 != nPosQuotes1) && (nPosQuotes0 == 0) && (nPosQuotes1 == (strTemp.Length - 1)))
                                {
                                    /*Take only internal graphic commas*/
                                    strFileLogName = strTemp.Substring(nPosQuotes0 + 1, nPosQuotes1 - nPosQuotes0 - 1);
                                    // Only a fully valid header moves the state to BODY and
                                    // records the start row; the index then steps to the first
                                    // body line.
                                    eStateCommand = ELogState.E_LOG_BODY;

                                    /*Update index start command*/
                                    nIndexRowStartCom = nIndexCurr;
                                    nIndexCurr++;
                                }
                                else
                                {
                                    bRetVal = false;
                                }
                            }

                            /*Exit: Syntax Error*/
                            if (bRetVal == false)
                            {
                                // The error cites the one-based line number and its text. continue
                                // returns to the while test, which fails because bRetVal is false,
                                // so the method returns false.
                                writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                                continue;
                            }

                            break;
                        case ELogState.E_LOG_BODY:
                            // Reads body lines until a child fails, the script runs out, or an
                            // ENDLOG line switches the state.
                            while ((bRetVal == true) && (nIndexCurr < vecTotContentCommand.Length) && (eStateCommand == ELogState.E_LOG_BODY))
                            {
                                // Only leading whitespace is removed, because the tags are matched
                                // as prefixes.
                                strCurrCommand = vecTotContentCommand[nIndexCurr].TrimStart();
                                // Blank or whitespace-only lines are skipped by advancing the
                                // index here, since no child would consume them.
                                if (strCurrCommand != "")
                                {
                                    bFound = false;
                                    // Takes the first entry of TTest.vecCommandTest that the line
                                    // starts with. When one tag is a prefix of another, the table
                                    // order decides which command is built.
                                    for (int i = 0; (i < (int)TTest.ECommand.E_CMD_LAST) && (bFound == false); i++)
                                    {
                                        if (strCurrCommand.StartsWith(TTest.vecCommandTest[i], System.StringComparison.CurrentCulture))
                                        {
                                            bFound = true;
                                            switch ((TTest.ECommand)i)
                                            {
                                                // Each known tag builds its command with this block
                                                // as parent, adds it before compiling it, and lets
                                                // it consume its own lines through nIndexCurr. A
                                                // nested LOG is handled by a fresh TComLog in the
                                                // same way.
                                                case TTest.ECommand.E_CMD_SEND:
                                                    objTComCommand = new TComSend(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_SENDCHRS:
                                                    objTComCommand = new TComSendChrs(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_SENDFILE:
                                                    objTComCommand = new TComSendFile(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_DELAY:
                                                    objTComCommand = new TComDelay(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_RANDOMDELAY:
                                                    objTComCommand = new TComRandomDelay(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_WAITFIX:
                                                    objTComCommand = new TComWaitFix(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_LOOP:
                                                    objTComCommand = new TComLoop(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_LOG:
                                                    objTComCommand = new TComLog(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_APP_REGISTER:
                                                    objTComCommand = new TComApplicationRegister(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_APP_EXECUTE:
                                                    objTComCommand = new TComApplicationExecute(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_DUMP_ALMANAC:
                                                    objTComCommand = new TComAlmanacDump(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_LOAD_ALMANAC:
                                                    objTComCommand = new TComAlmanacLoad(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_ENDLOG:
                                                    // ENDLOG only changes the state and does not advance
                                                    // the index, so the END case reads the same line
                                                    // again and checks it strictly.
                                                    eStateCommand = ELogState.E_LOG_END;
                                                    break;
                                                case TTest.ECommand.E_CMD_ACKERRORREPORT:
                                                    objTComCommand = new TComAckErrorReport(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_TTFFERROMARGIN:
                                                    objTComCommand = new TComTTFFErrorMargin(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_WAITCONTROL:
                                                    objTComCommand = new TComWaitControl(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_WAITPARAMETER:
                                                    objTComCommand = new TComWaitParameter(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_WAITSATTRACKED:
                                                    objTComCommand = new TComWaitSatTracked(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_LABEL:
                                                    objTComCommand = new TComLabel(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_VAR:
                                                    objTComCommand = new TComVar(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_IF:
                                                    objTComCommand = new TComIf(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_GOTO:
                                                    objTComCommand = new TComGoto(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_GENERICSERIALPORT:
                                                    objTComCommand = new TComGenericSerialPort(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                case TTest.ECommand.E_CMD_COMMENT:
                                                    objTComCommand = new TComComment(strNameTest, TabControlLog, this);
                                                    addCommandChild(objTComCommand);
                                                    bRetVal = objTComCommand.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                                    break;
                                                default:
                                                    // A tag that is in the table but has no case here is
                                                    // a syntax error at this line.
                                                    bRetVal = false;
                                                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                                                    break;
                                            };
                                        }
                                    }
                                    // A non-blank line that starts with no known tag is a syntax
                                    // error.
                                    if (bFound == false)
                                    {
                                        bRetVal = false;
                                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                                    }
                                }
                                else
                                {
                                    // Advancing past a blank line is the only step in BODY that
                                    // moves the index without a child.
                                    nIndexCurr++;
                                }
                            }
                            // Leaving BODY without reaching END and without a failure means the
                            // script ended before ENDLOG.
                            if (eStateCommand != ELogState.E_LOG_END)
                            {
                                if (bRetVal == true)
                                {
                                    if (nIndexCurr >= vecTotContentCommand.Length)
                                    {
                                        bRetVal = false;
                                        /*Decrement line because failure because error indicate old line*/
                                        nIndexCurr--;
                                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                                    }
                                }
                            }

                            break;
                        case ELogState.E_LOG_END://ENDLOG
                            // The whole trimmed line must equal the ENDLOG tag. Trailing text
                            // after the tag fails here, although the BODY check only required a
                            // prefix.
                            strCurrCommand = vecTotContentCommand[nIndexCurr];
                            strCurrCommand = strCurrCommand.Trim();

                            /*Verify keyword*/
                            if (strCurrCommand == TTest.vecCommandTest[(int)TTest.ECommand.E_CMD_ENDLOG])
                            {
                                // Records the closing row and moves past it, so the caller
                                // continues with the next line.
                                bEndLog = true;
                                /*Update index end command*/
                                nIndexRowEndCom = nIndexCurr;
                                nIndexCurr++;
                            }
                            else
                            {
                                bRetVal = false;
                                writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]), true);
                            }
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception, such as an index past the end of the array, becomes a compile
                // failure logged as an exception.
                bRetVal = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], e.Message), true);
            }

            return bRetVal;
        }
        /// <summary>
        /// Zero-based row of the LOG line; meaningful only after compileCommand has passed the
        /// header.
        /// </summary>
        public int getIndexRowStartCommand()
        {
            return nIndexRowStartCom;
        }
        /// <summary>
        /// Zero-based row of the ENDLOG line; stays 0 until compileCommand reaches it.
        /// </summary>
        public int getIndexRowEndCommand()
        {
            return nIndexRowEndCom;
        }
        /// <summary>
        /// Runs the compiled block: highlights the LOG row, opens the log files, runs the children,
        /// highlights the ENDLOG row and closes the files. When cancellation is pending or the test
        /// is aborted on entry, nothing is done and true is returned. It returns false when opening
        /// files fails, a child fails, a goto target is missing, or an exception occurs.
        /// </summary>
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            bool retVal = true;

            try
            {
                if ((objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false))
                {
                    TProgressChangedUserState progressUserState = new TProgressChangedUserState();
                    // The user state carries the test name and the row to highlight, and it is
                    // sent through the worker's ReportProgress with a percentage of 0.
                    progressUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRowStartCom });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressUserState);

                    /*Write run and build log*/
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                        String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND],
                                        vecTypeFileLog[(int)eTypeFileLog], strAbsolutePath, strFileLogName),
                        true);

                    // Children run only when every file opened. If opening stops partway, the
                    // streams already attached remain in lstInfoFileLogOpened and the finally
                    // block closes them.
                    retVal = openFilesLog(objFormTestPlanIn);
                    if (retVal == true)
                    {
                        /*Execute child command*/
                        for (int i = 0; (i < getNumCommandChild()) && (retVal == true) && (objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (AppSettings.AbortTest == false); i++)
                        {
                            // The loop also stops after a failed child and on cancellation or
                            // abort. The form flag is cleared before each child and set only when
                            // the next child is E_CMD_WAITCONTROL or E_CMD_WAITPARAMETER, so each
                            // child sees only what its immediate successor is.
                            objFormTestPlanIn.IsNextCommandWaitForxxx = false;
                            if (i + 1 < getNumCommandChild())
                            {
                                int Next = getCommandAt(i+1).getIdCommand();
                                if (Next == (int)TTest.ECommand.E_CMD_WAITCONTROL || Next == (int)TTest.ECommand.E_CMD_WAITPARAMETER)
                                {
                                    objFormTestPlanIn.IsNextCommandWaitForxxx = true;
                                }
                            }

                            // With &=, retVal stays false once any child fails, and the loop
                            // condition then stops.
                            retVal &= getCommandAt(i).executeCommand(objFormTestPlanIn);
                            // Was this execution a "goto label" and the label is here?
                            if (objFormTestPlanIn.GoToNextLabel.Length > 0)
                            {
                                // A child left a label name in GoToNextLabel, so the search reuses
                                // i. After break, the for increment moves i past the label, and
                                // the run resumes at the child after it, earlier or later in the
                                // list. For example, a label at index 2 of 5 children resumes at
                                // child 3. A match clears the name so the jump is consumed. With
                                // no matching label in this block, i reaches the count, the loop
                                // ends, the name stays set and the block fails.
                                for (i = 0; i < getNumCommandChild(); i++)
                                {
                                    int CmdType = getCommandAt(i).getIdCommand();
                                    String CmdKey = getCommandAt(i).getKey();
                                    if (CmdType == (int)TTest.ECommand.E_CMD_LABEL)
                                    {
                                        if (CmdKey == objFormTestPlanIn.GoToNextLabel)
                                        {
                                            objFormTestPlanIn.GoToNextLabel = "";
                                            break;
                                        }
                                    }

                                }
                                // Report error if not found
                                if (objFormTestPlanIn.GoToNextLabel.Length > 0)
                                    retVal = false;
                            }
                        }
                    }

                    /*For progressbarTestPlan*/
                    progressUserState = new TProgressChangedUserState();
                    // The ENDLOG row is highlighted and the end message written whenever the entry
                    // check passed and no exception was thrown, including after a failed child or
                    // a cancellation during the children.
                    progressUserState.setParam(new object[] { TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, nIndexRowEndCom });
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, progressUserState);

                    /*Write run and build log*/
                    writeRunLog(ETypeLog.E_TYPELOG_INFO,
                        String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_END_COMMAND],
                                        vecTypeFileLog[(int)eTypeFileLog], strAbsolutePath, strFileLogName),
                        true);



                    // Detaches and closes this block's streams on the normal path; the finally
                    // call that may follow finds the list empty.
                    closeFilesLog();
                }
            }
            catch (System.Exception e)
            {
                // An exception is reported in the run log, and the finally block then closes
                // whatever was opened.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], e.Message), true);
                retVal = false;
            }
            finally
            {
                // Closes streams on failure or cancellation. After the normal path the list is
                // already empty, so nothing is closed twice.
                if ((retVal == false) || (objFormTestPlanIn.objThreadExecTest.CancellationPending == true))
                {
                    closeFilesLog();
                }
            }

            return retVal;
        }
        #endregion

        #region Method Private
        /// <summary>
        /// Creates one or two files for each name in LstNmeaComChecked and attaches each stream to
        /// the device with that port. The loop counter string is computed once and shared by every
        /// device. It stops at the first device or file that fails and returns false; streams
        /// already opened stay in lstInfoFileLogOpened for closeFilesLog.
        /// </summary>
        bool openFilesLog(FormTestPlan objFormTestPlanIn)
        {
            bool retVal = true;
            String strCounterLoopParent = "";
            List<String> lstPathNameFile = new List<String>();
            TDevice objDevice = null;
            FileStream fs = null;

            // The loop counters are read before any path is built. A non-null output folder from
            // AppSettings.Tester replaces strAbsolutePath in the field itself, so this instance
            // does not use the header folder again.
            try
            {
                /*Get parent loops => counter loop*/
                getCounterParentLoop(ref strCounterLoopParent);

                /*An unattended run with an output folder (--o) writes its logs there*/
                if (AppSettings.Tester.GetOutputLog != null)
                    strAbsolutePath = AppSettings.Tester.GetOutputLog;

                /*If not found strAbsolutePath create it*/
                if (Directory.Exists(strAbsolutePath) == false)
                {
                    // The folder is created when missing, together with any missing parent
                    // folders, as Directory.CreateDirectory does. A failure returns false before
                    // any file is opened.
                    try
                    {
                        Directory.CreateDirectory(strAbsolutePath);

                        /*Write run and build log*/
                        writeRunLog(ETypeLog.E_TYPELOG_INFO,
                            String.Format(vecMessage[(int)EVecMessage.E_INFO_CREATE_DIRECTORY], strAbsolutePath),
                            true);
                    }
                    catch (Exception e)
                    {
                        writeRunLog(ETypeLog.E_TYPELOG_ERROR,
                            String.Format(vecMessage[(int)EVecMessage.E_ERR_CREATE_DIR], strAbsolutePath, e.Message),
                            true);
                        retVal = false;
                    }
                }
                // Devices are handled in list order, and a failure on one device skips all the
                // devices after it.
                if (retVal == true)
                {
                    /*For each devices checked open filelog*/
                    for (int i = 0; (i < objFormTestPlanIn.LstNmeaComChecked.Count) && (retVal != false); i++)
                    {
                        /*Build path and file name*/
                        retVal = buildPathFileNameLog(objFormTestPlanIn.LstNmeaComChecked[i], strCounterLoopParent, objFormTestPlanIn, ref lstPathNameFile);
                        
                        /*Open file and associate it*/
                        if (retVal == true)
                        {
                            /*Get device with name nmea com*/
                            objDevice = objFormTestPlanIn.Session.getDeviceWithNmeaCom(objFormTestPlanIn.LstNmeaComChecked[i]);
                            // The device was already looked up in buildPathFileNameLog and is
                            // looked up again here. If no device matches, the error names the port
                            // and the loop stops.
                            if (objDevice != null)
                            {
                                /*For each file log*/
                                for (int j = 0; (j < lstPathNameFile.Count) && (retVal != false); j++)
                                {
                                    /*Open file log or create it*/
                                    try
                                    {
                                        // FileMode.Create replaces an existing file of the same
                                        // name, and FileShare.None lets no other handle open it
                                        // while the block runs.
                                        fs = new FileStream(lstPathNameFile[j], FileMode.Create, FileAccess.Write, FileShare.None);
                                    }
                                    catch (Exception e)
                                    {
                                        // When creation fails, fs keeps its previous value but is
                                        // not used, because retVal is false.
                                        writeRunLog(ETypeLog.E_TYPELOG_ERROR,
                                            String.Format(vecMessage[(int)EVecMessage.E_ERR_CREATE_FILE], lstPathNameFile[j], e.Message),
                                            true);
                                        retVal = false;
                                    }
                                    
                                    if (retVal == true)
                                    {    
                                        // For BOTH, buildPathFileNameLog lists the control path
                                        // first and the debug path second, so j decides which
                                        // attachment each stream gets. Each stream is recorded
                                        // with its single kind for closeFilesLog.
                                        switch (eTypeFileLog)
                                        {
                                            case ETypeFileLog.E_TYPE_LOG_CTRL:
                                                /*Add fileLogNmea to object TDevice*/
                                                objDevice.addFileLogNmea(fs);
                                                lstInfoFileLogOpened.Add(new TInfoFileLog(fs, ETypeFileLog.E_TYPE_LOG_CTRL, objDevice));
                                                break;
                                            case ETypeFileLog.E_TYPE_LOG_DEBUG:
                                                /*Add fileLogDebug to object TDevice*/
                                                objDevice.addFileLogDebug(fs);
                                                lstInfoFileLogOpened.Add(new TInfoFileLog(fs, ETypeFileLog.E_TYPE_LOG_DEBUG, objDevice));
                                                break;
                                            case ETypeFileLog.E_TYPE_LOG_BOTH:
                                                /*Add fileLogNmea and fileLogDebug to object TDevice*/
                                                if (j == 0)
                                                {
                                                    objDevice.addFileLogNmea(fs);
                                                    lstInfoFileLogOpened.Add(new TInfoFileLog(fs, ETypeFileLog.E_TYPE_LOG_CTRL, objDevice));
                                                }
                                                else if (j == 1)
                                                {
                                                    objDevice.addFileLogDebug(fs);
                                                    lstInfoFileLogOpened.Add(new TInfoFileLog(fs, ETypeFileLog.E_TYPE_LOG_DEBUG, objDevice));
                                                }
                                                break;
                                            case ETypeFileLog.E_TYPE_LOG_FIX:
                                                /*Add fileLogFix to object TDevice*/
                                                objDevice.addFileLogFix(fs);
                                                lstInfoFileLogOpened.Add(new TInfoFileLog(fs, ETypeFileLog.E_TYPE_LOG_FIX, objDevice));
                                                break;
                                        };
                                    }
                                }
                            }
                            else
                            {
                                /*Write run and build log*/
                                writeRunLog(ETypeLog.E_TYPELOG_ERROR,
                                    String.Format(vecMessage[(int)EVecMessage.E_ERR_NOT_FOUND_DEVICE], objFormTestPlanIn.LstNmeaComChecked[i]),
                                    true);
                                retVal = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any other exception becomes false with an exception message in the run log.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_OPEN_FILE_LOG], e.Message), true);
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// Gives the type tag placed in file names. CTRL becomes STBIN for a device in binary mode
        /// and NMEA otherwise, and any other kind uses its keyword from vecTypeFileLog. BOTH is
        /// never passed in, since its two files ask for CTRL and DEBUG separately.
        /// </summary>
        string BuildLogPrefix(ETypeFileLog type, TDevice Device)
        {
            switch (type)
            {
                case ETypeFileLog.E_TYPE_LOG_CTRL: return Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY ? "STBIN" : "NMEA";
                default:
                    return vecTypeFileLog[(int)type];
            }
        }
        /// <summary>
        /// Undoes each attachment made by openFilesLog with the remove call that matches its kind,
        /// then flushes and closes the stream. The stream is detached from its device before it is
        /// closed.
        /// </summary>
        void closeFilesLog()
        {
            for (int i = 0; i < lstInfoFileLogOpened.Count; i++)
            {
                if (lstInfoFileLogOpened[i].eTypeFileLog == ETypeFileLog.E_TYPE_LOG_CTRL)
                {
                    lstInfoFileLogOpened[i].objDevice.removeFileLogNmea(lstInfoFileLogOpened[i].fs);
                }
                else if (lstInfoFileLogOpened[i].eTypeFileLog == ETypeFileLog.E_TYPE_LOG_DEBUG)
                {
                    lstInfoFileLogOpened[i].objDevice.removeFileLogDebug(lstInfoFileLogOpened[i].fs);
                }
                else if (lstInfoFileLogOpened[i].eTypeFileLog == ETypeFileLog.E_TYPE_LOG_FIX)
                {
                    lstInfoFileLogOpened[i].objDevice.removeFileLogFix(lstInfoFileLogOpened[i].fs);
                }
                lstInfoFileLogOpened[i].fs.Flush();
                lstInfoFileLogOpened[i].fs.Close();
            }
            // Emptying the list makes a repeated call, such as the one in the finally block of
            // executeCommand, a no-op.
            lstInfoFileLogOpened.Clear();
        }
        /// <summary>
        /// Clears lstPathNameFile and fills it with full paths for one port: one path for CTRL,
        /// DEBUG or FIX, and two paths, control then debug, for BOTH. It returns false when no
        /// device matches the port name or an exception occurs; it creates no files or folders.
        /// </summary>
        bool buildPathFileNameLog(String strNameNmeaComIn, String strCountersLoopParentIn, FormTestPlan objFormTestPlanIn, ref List<String> lstPathNameFile)
        {
            bool bRetVal = false;
            TDevice objDevice = null;
            string fullFilePath;
            String PrefixName = "";

            // An optional global prefix comes first in every name and is followed by an
            // underscore.
            if (AppSettings.Tester.PrefixFileName)
                PrefixName = PrefixName + AppSettings.Tester.PrefixName  + "_";

            // When the script defines the PrefixLogTime variable, its evaluation against "> 0"
            // replaces the global AppSettings.TimeStampLogs flag, which stays changed for every
            // later log.
            if (AppSettings.VarCol.Exist("PrefixLogTime"))
            {
                AppSettings.TimeStampLogs = AppSettings.VarCol.Evaluate("PrefixLogTime", "> 0");
            }

            try
            {
                lstPathNameFile.Clear();
                objDevice = objFormTestPlanIn.Session.getDeviceWithNmeaCom(strNameNmeaComIn);
                if (objDevice != null)
                {
                    if (eTypeFileLog != ETypeFileLog.E_TYPE_LOG_BOTH)
                    {
                        // Time-stamped pattern: prefix, date and time, device name without spaces,
                        // test name, type tag, loop counters, file name. With no prefix, device
                        // "Dev A", test T1, CTRL on a non-binary device, counters "12" and file
                        // run.txt, this gives <time>_DevA_T1_NMEA_12_run.txt. FIX also uses this
                        // pattern when time stamps are on, with FIX as its tag.
                        if (AppSettings.TimeStampLogs)
                        {
                            fullFilePath = Path.Combine(strAbsolutePath,
                                String.Format("{0}{1}_{2}_{3}_{4}_{5}_{6}",
                                    PrefixName, DateTime.Now.ToString(DataArray.vecData[(int)DataArray.EData.E_DATA_FORMATDATETIMECREATEPATHFILETAGSTARBOARD]),
                                    objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(eTypeFileLog, objDevice), strCountersLoopParentIn, strFileLogName));
                        }
                        else if (eTypeFileLog != ETypeFileLog.E_TYPE_LOG_FIX)
                        {
                            // Without a time stamp, CTRL and DEBUG drop the date part, giving
                            // DevA_T1_NMEA_12_run.txt. Outside any loop the counter part is empty,
                            // so the name has two underscores before the file name.
                            fullFilePath = Path.Combine(strAbsolutePath,
                                String.Format("{0}{1}_{2}_{3}_{4}_{5}",
                                    PrefixName, objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(eTypeFileLog, objDevice), strCountersLoopParentIn, strFileLogName));
                        }
                        else
                        {
                            // FIX without a time stamp builds its name only from the enabled
                            // options, each followed by an underscore: date, device name, test
                            // name, and then the file name. It has no type tag and no loop
                            // counters, and with no option set the file is just strFileLogName in
                            // the folder.
                            if (AppSettings.Tester.FixFileNameDateTime)
                                PrefixName = PrefixName + DateTime.Now.ToString(DataArray.vecData[(int)DataArray.EData.E_DATA_FORMATDATETIMECREATEPATHFILETAGSTARBOARD] + "_");

                            if (AppSettings.Tester.FixFileNameDeviceName)
                                PrefixName = PrefixName + objDevice.DeviceName.Replace(" ", "") + "_";

                            if (AppSettings.Tester.FixFileNameTestName)
                                PrefixName = PrefixName + strNameTest + "_";

                            fullFilePath = PrefixName + strFileLogName;

                            fullFilePath = Path.Combine(strAbsolutePath, string.Format("{0}", fullFilePath));

                        }
                        // Exactly one path is added for a single kind.
                        lstPathNameFile.Add(fullFilePath);
                    }
                    else//ETypeFileLog.E_TYPE_LOG_BOTH
                    {
                        // BOTH builds two names that differ only in the type tag, control first
                        // and debug second, and openFilesLog relies on that order. DateTime.Now is
                        // read separately for each name.
                        if (AppSettings.TimeStampLogs)
                        {
                            fullFilePath = Path.Combine(strAbsolutePath,
                            String.Format("{0}{1}_{2}_{3}_{4}_{5}_{6}",
                                    PrefixName, DateTime.Now.ToString(DataArray.vecData[(int)DataArray.EData.E_DATA_FORMATDATETIMECREATEPATHFILETAGSTARBOARD]),
                                    objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(ETypeFileLog.E_TYPE_LOG_CTRL, objDevice), strCountersLoopParentIn, strFileLogName));
                            lstPathNameFile.Add(fullFilePath);

                            fullFilePath = Path.Combine(strAbsolutePath,
                            String.Format("{0}{1}_{2}_{3}_{4}_{5}_{6}",
                                PrefixName, DateTime.Now.ToString(DataArray.vecData[(int)DataArray.EData.E_DATA_FORMATDATETIMECREATEPATHFILETAGSTARBOARD]),
                                objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(ETypeFileLog.E_TYPE_LOG_DEBUG, objDevice), strCountersLoopParentIn, strFileLogName));
                            lstPathNameFile.Add(fullFilePath);

                        }
                        else
                        {
                            // The same two names without the time stamp, again control first and
                            // debug second.
                            fullFilePath = Path.Combine(strAbsolutePath, String.Format("{0}{1}_{2}_{3}_{4}_{5}",
                            PrefixName, objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(ETypeFileLog.E_TYPE_LOG_CTRL, objDevice), strCountersLoopParentIn, strFileLogName));
                            lstPathNameFile.Add(fullFilePath);

                            fullFilePath = Path.Combine(strAbsolutePath, String.Format("{0}{1}_{2}_{3}_{4}_{5}",
                            PrefixName, objDevice.DeviceName.Replace(" ", ""), strNameTest, BuildLogPrefix(ETypeFileLog.E_TYPE_LOG_DEBUG, objDevice), strCountersLoopParentIn, strFileLogName));
                            lstPathNameFile.Add(fullFilePath);
                        }
                    }
                    // Success only means the list holds the paths; opening them is left to
                    // openFilesLog.
                    bRetVal = true;
                }
                else
                {
                    /*Write run and build log*/
                    writeRunLog(ETypeLog.E_TYPELOG_ERROR,
                        String.Format(vecMessage[(int)EVecMessage.E_ERR_NOT_FOUND_DEVICE], strNameNmeaComIn),
                        true);
                    bRetVal = false;
                }
            }
            catch (System.Exception e)
            {
                // An exception leaves whatever paths were added before it in the list, but the
                // false result stops openFilesLog from using them.
                writeRunLog(ETypeLog.E_TYPELOG_EXC,
                    String.Format(vecMessage[(int)EVecMessage.E_EXC_BUILD_PATH_FILENAME], e.Message),
                    true);
                bRetVal = false;
            }
            return bRetVal;
        }
        /// <summary>
        /// Walks from this command up through getParentCommand to the root. For each ancestor whose
        /// tag is the loop tag, it puts that loop's ExecLoopCounter in front of the string built so
        /// far, so the outermost loop ends up leftmost. An outer loop at 1 and an inner loop at 3
        /// give "13", with no separator; with no enclosing loop the result is empty.
        /// </summary>
        void getCounterParentLoop(ref String strCounterLoopInOut)
        {
            ICommand objParentCommand = null, objCurrCommand = null;
            TComLoop objLoopTemp = null;

            strCounterLoopInOut = "";
            objCurrCommand = this;//start from this command
            while ((objParentCommand = objCurrCommand.getParentCommand()) != null)
            {
                if (objParentCommand.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommand.E_CMD_LOOP])
                {
                    // The cast requires every command that carries the loop tag to be a TComLoop.
                    objLoopTemp = (TComLoop)objParentCommand;
                    strCounterLoopInOut = String.Format("{0}{1}", objLoopTemp.ExecLoopCounter, strCounterLoopInOut);
                }
                // Moving up one level each pass ends the walk at the command whose parent is null.
                objCurrCommand = objParentCommand;
            }
        }

        #endregion
    }
}
