/*
 * Compiles the text of one test into a list of child command objects and runs them in order.
 * compileCommand walks the split lines and matches the start of each non-blank line against
 * vecCommandTest. It creates the matching command class with this test as parent and lets that
 * child parse its own parameters and move the shared line index forward. executeCommand opens one
 * log file per checked device and runs the children while none fails and no cancel or abort is
 * pending. It follows GOTO requests by jumping to the matching label, then closes the files and
 * clears the line highlight. resetCompileData must run before a recompile, since compiling appends
 * to the existing child list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraLio.Data;
using AlraLio.DataTestPlan;
using DataArray = Tools.Data.DataArray;


namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// A test is the root ICommand of its commands: it is their parent and holds them in
    /// lstCommand. For the per-command queries (ID, key, tag, row range) it returns fixed values.
    /// </summary>
    public class TTest : TLogTestPlan, ICommand
    {
        //****************************************************************************
        //**                   enumeration
        //****************************************************************************


        public enum EStateTest
        {
            /// <summary>
            /// UNDEFINED after construction and after resetCompileData. compileCommand ends by
            /// setting OK or NOK, and an exception while compiling also gives NOK.
            /// </summary>
            E_STATE_TEST_UNDEFINED = 0,
            E_STATE_TEST_COMPILE_OK,
            E_STATE_TEST_COMPILE_NOK
        }

        
        /// <summary>
        /// Enumeration du vecCommandTest
        /// </summary>
        public enum EVecCommandTest
        {
            /// <summary>
            /// Each value is the index of the matching keyword in vecCommandTest and of its syntax
            /// line in HelpOnLine, and compileCommand switches on that index, so the three lists
            /// must keep the same order. executeCommand compares the children's getIdCommand values
            /// with these numbers.
            /// </summary>
            E_COM_SEND_FILE = 0, //indice du tableau de commandes 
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
            E_COM_ALMANAC_DUMP,
            E_COM_ALMANAC_LOAD,
            E_COM_LABEL,        // ":"
            E_COM_VAR,          // "@"
            E_COM_IF,           // "IF"
            E_COM_GOTO,         // "GOTO"
            E_COM_GENERIC_SERIAL_PORT,         // "SERIALPORT"
            E_COM_COMMENT,         // "#"

            /// <summary>
            /// Entries 0 to 24 come before it, so it is 25 and bounds the keyword loop in
            /// compileCommand. The alias names that follow take explicit values and do not change
            /// it, so a new keyword must be inserted above it.
            /// </summary>
            E_COM_LAST, //toujours en dernier , correspond au nombre d'element dans le tableau

            // names the command classes use for the same entries
            E_LOOP = E_COM_LOOP, E_DELAY_TIME = E_COM_DELAY, E_RANDOMDELAY = E_COM_RANDOM_DELAY, E_WAITFIX_TC = E_COM_WAITFIX,
            E_WAITFOR_CONTROL_ECHO_MESSAGE = E_COM_WAITFOR_CONTROL, E_WAITFOR_PARAMETER_ECHO_MESSAGE = E_COM_WAITFOR_PARAMETER,
        };

        /// <summary>
        /// Names of the EVecCommandTest entries as the command classes call them (E_CMD_* in TComLog,
        /// E_COM_* in TComLoop), same values.
        /// </summary>
        public enum ECommand
        {
            /// <summary>
            /// Every member is set from an EVecCommandTest value, so casting between the two enums
            /// keeps the same keyword index. Several names share one value, which a C# enum allows.
            /// </summary>
            E_CMD_SENDFILE = EVecCommandTest.E_COM_SEND_FILE,                   E_COM_SENDFILE = E_CMD_SENDFILE,
            E_CMD_SENDCHRS = EVecCommandTest.E_COM_SENDCHRS,                    E_COM_SENDCHAR = E_CMD_SENDCHRS,
            E_CMD_SEND = EVecCommandTest.E_COM_SEND,                            E_COM_SENDTEXT = E_CMD_SEND,
            E_COM_ENDLOOP = EVecCommandTest.E_COM_END_LOOP,
            E_CMD_LOOP = EVecCommandTest.E_COM_LOOP,                            E_COM_LOOP = E_CMD_LOOP, E_LOOP = E_CMD_LOOP,
            E_CMD_RANDOMDELAY = EVecCommandTest.E_COM_RANDOM_DELAY,             E_COM_RANDOM_DELAY = E_CMD_RANDOMDELAY,
            E_CMD_DELAY = EVecCommandTest.E_COM_DELAY,                          E_COM_DELAY = E_CMD_DELAY,
            E_CMD_WAITFIX = EVecCommandTest.E_COM_WAITFIX,                      E_COM_WAIT_FIX = E_CMD_WAITFIX,
            E_CMD_ENDLOG = EVecCommandTest.E_COM_END_LOG,
            E_CMD_LOG = EVecCommandTest.E_COM_LOG,                              E_COM_LOG = E_CMD_LOG,
            E_CMD_WAITCONTROL = EVecCommandTest.E_COM_WAITFOR_CONTROL,          E_COM_WAIT_CONTROL = E_CMD_WAITCONTROL,
            E_CMD_WAITPARAMETER = EVecCommandTest.E_COM_WAITFOR_PARAMETER,      E_COM_WAIT_PARAMETER = E_CMD_WAITPARAMETER,
            E_CMD_TTFFERROMARGIN = EVecCommandTest.E_COM_SET_TTFF_ERROR_MARGIN, E_COM_TTFF_ERROR_MARGIN = E_CMD_TTFFERROMARGIN, E_SET_TTFF_ERROR_MARGIN = E_CMD_TTFFERROMARGIN,
            E_CMD_ACKERRORREPORT = EVecCommandTest.E_COM_SET_ACK_ERROR_REPORT,  E_COM_ACK_ERROR_REPORT = E_CMD_ACKERRORREPORT,
            E_CMD_WAITSATTRACKED = EVecCommandTest.E_COM_WAITFOR_SAT_TRACKED,   E_COM_WAIT_SATS_TRACKED = E_CMD_WAITSATTRACKED, E_WAITFOR_SAT_TRACKED = E_CMD_WAITSATTRACKED,
            E_CMD_APP_REGISTER = EVecCommandTest.E_COM_APPLICATION_REGISTER,    E_COM_REGISTER_APP = E_CMD_APP_REGISTER, E_APPLICATION_REGISTER = E_CMD_APP_REGISTER,
            E_CMD_APP_EXECUTE = EVecCommandTest.E_COM_APPLICATION_EXECUTE,      E_COM_EXECUTE_APP = E_CMD_APP_EXECUTE,
            E_CMD_DUMP_ALMANAC = EVecCommandTest.E_COM_ALMANAC_DUMP,            E_COM_ALMANAC_DUMP = E_CMD_DUMP_ALMANAC,
            E_CMD_LOAD_ALMANAC = EVecCommandTest.E_COM_ALMANAC_LOAD,            E_COM_ALMANAC_LOAD = E_CMD_LOAD_ALMANAC,
            E_CMD_LABEL = EVecCommandTest.E_COM_LABEL,                          E_COM_LABEL = E_CMD_LABEL,
            E_CMD_VAR = EVecCommandTest.E_COM_VAR,                              E_COM_VAR = E_CMD_VAR,
            E_CMD_IF = EVecCommandTest.E_COM_IF,                                E_COM_IF = E_CMD_IF,
            E_CMD_GOTO = EVecCommandTest.E_COM_GOTO,                            E_COM_GOTO = E_CMD_GOTO,
            E_CMD_GENERICSERIALPORT = EVecCommandTest.E_COM_GENERIC_SERIAL_PORT, E_COM_GENERIC_SERIAL_PORT = E_CMD_GENERICSERIALPORT,
            E_CMD_COMMENT = EVecCommandTest.E_COM_COMMENT,                      E_COM_COMMENT = E_CMD_COMMENT,
            E_CMD_LAST = EVecCommandTest.E_COM_LAST
        };

        /// <summary>
        /// Names of the EVecCommandTest entries as TComApplicationExecute calls them.
        /// </summary>
        public enum ECommandTest
        {
            /// <summary>
            /// Both values equal their EVecCommandTest counterparts, so they compare as the same
            /// integers.
            /// </summary>
            E_COMMAND_LOOP = EVecCommandTest.E_COM_LOOP,
            E_COMMAND_APPLICATION_EXECUTE = EVecCommandTest.E_COM_APPLICATION_EXECUTE
        };

        /// <summary>
        /// Enumeration of vecMessage 
        /// </summary>
        private enum EVecMessage
        {
            /// <summary>
            /// Each value indexes the format string at the same position in vecMessage.
            /// E_ERR_SYNTAX takes the 1-based line number and the line text; the others take one
            /// argument.
            /// </summary>
            E_INFO_TEST_COMPILED_SUCCESS =0,
            E_INFO_STARTED_TEST,
            E_INFO_TEST_TERMINATED_SUCCESSFULLY,
            E_INFO_TEST_TERMINATED_WITH_ERRORS,
            E_INFO_CREATING_LOG_FILE,
            E_ERR_TEST_COMPILED_ERR,
            E_ERR_SYNTAX,
            E_ERR_CREATE_FILE,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_EXC_OPEN_FILE_TEST_LOG_DEVICE
        };

        //****************************************************************************
        //**
        //**                      Attributes                
        //**
        //****************************************************************************

        private EStateTest          eCompileTestState;                                      //test state after compilation

        /// <summary>
        /// The test name goes into every log message and is handed to each child command when it is
        /// built. It also forms the last part of each device log file name and is matched against
        /// tree node text in TTestPlan.compileAllTest.
        /// </summary>
        private string              strNameTest;
        /// <summary>
        /// Raw script text. TTestPlan.compileAllTest splits it on '\n' and passes the lines to
        /// compileCommand, so a change has no effect until the next compile.
        /// </summary>
        private string              strContentTest;
        /// <summary>
        /// Compiled children in script order. executeCommand runs them by index, and the GOTO
        /// handling searches this list for labels.
        /// </summary>
        private List<ICommand>      lstCommand;
        /// <summary>
        /// Optional parent given at construction and returned by getParentCommand; null when none
        /// was passed.
        /// </summary>
        private ICommand            objParentCommand;
        private SortedDictionary<string, System.IO.FileStream> lstTestLogDevice;            //file stream for test log each device    (key = device name)

        /// <summary>
        /// Matching uses StartsWith in array order and stops at the first hit, so a longer keyword
        /// must sit before any shorter keyword that is its prefix. "SENDFILE x" also starts with
        /// "SEND", and only the earlier position of SENDFILE sends it to TComSendFile. The index of
        /// an entry is its EVecCommandTest value.
        /// </summary>
        public static string[] vecCommandTest = new string[]                                               //list of command, the index entering this table is used to decode the command
        {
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
            ":",                        // LABEL
            "@", 
            "IF",
            "GOTO",
            "SERIALPORT",        
            "#"
        };

        /// <summary>
        /// Static initializers run in textual order, so this array can index vecCommandTest only
        /// because that array is declared above it. Each entry is the keyword followed by its
        /// parameter syntax, in EVecCommandTest order.
        /// </summary>
        public static string[] HelpOnLine = new string[]                                       //Syntax help en ligne command 
        {
            vecCommandTest[(int) EVecCommandTest.E_COM_SEND_FILE]   +" \"[File name]\"",
            vecCommandTest[(int) EVecCommandTest.E_COM_SENDCHRS]    +" \"[Command in ascii or tohex pragma to convert in hexa]\",[delay between characters in ms]",
            vecCommandTest[(int) EVecCommandTest.E_COM_SEND]        +" \"[Command]\"",
            vecCommandTest[(int) EVecCommandTest.E_COM_END_LOOP]    +" Terminate LOOP block",
            vecCommandTest[(int) EVecCommandTest.E_COM_LOOP]        +" [number of times to loop] Start a loop block. A loop block must end with ENDLOOP.",
            vecCommandTest[(int) EVecCommandTest.E_COM_RANDOM_DELAY]+" [Min Duration in ms],[Max Duration in ms]",
            vecCommandTest[(int) EVecCommandTest.E_COM_DELAY]       +" [Duration in ms]", 
            vecCommandTest[(int) EVecCommandTest.E_COM_WAITFIX]     +" [Timout in ms]",
            vecCommandTest[(int) EVecCommandTest.E_COM_END_LOG]     +" Terminate a LOG block",
            vecCommandTest[(int) EVecCommandTest.E_COM_LOG]         +" [CTRL or DEBUG or BOTH or FIX], ʺabsolutepathFileʺ, ʺnameFileLogʺ",
            vecCommandTest[(int) EVecCommandTest.E_COM_WAITFOR_CONTROL]    +" [COMMAND],[Timeout in ms]",
            vecCommandTest[(int) EVecCommandTest.E_COM_WAITFOR_PARAMETER]  +" [COMMAND],[Parameter index 0],[Parameter Value 0],[Parameter index n],[Parameter Value n],....,[Timeout in ms]",
            vecCommandTest[(int) EVecCommandTest.E_COM_SET_TTFF_ERROR_MARGIN]  +" [Number max of falure]",
            vecCommandTest[(int) EVecCommandTest.E_COM_SET_ACK_ERROR_REPORT]   +" [0 for disable,1 for enable]",
            vecCommandTest[(int) EVecCommandTest.E_COM_WAITFOR_SAT_TRACKED]+" [Nb satellites],[duration],[time out]...[OPTION:untracked_included]",
            vecCommandTest[(int) EVecCommandTest.E_COM_APPLICATION_REGISTER]+" [Alias],[Application path]",
            vecCommandTest[(int) EVecCommandTest.E_COM_APPLICATION_EXECUTE]+" [Time out in ms],[Alias],[Application parameters]",
            vecCommandTest[(int) EVecCommandTest.E_COM_ALMANAC_DUMP]  +" [File name]",
            vecCommandTest[(int)EVecCommandTest.E_COM_ALMANAC_LOAD]+" [File name]",
            vecCommandTest[(int) EVecCommandTest.E_COM_LABEL]  +" [Label]",
            vecCommandTest[(int) EVecCommandTest.E_COM_VAR]  +" [Variable name]",
            vecCommandTest[(int) EVecCommandTest.E_COM_IF]  +" [Variable name] [Operator = == > < >= <= -= +=] [ Constant or variable name]",
            vecCommandTest[(int) EVecCommandTest.E_COM_GOTO]  +" [Label]",
            vecCommandTest[(int) EVecCommandTest.E_COM_GENERIC_SERIAL_PORT]  +" [Operation],[Parameter]",
	        vecCommandTest[(int) EVecCommandTest.E_COM_COMMENT]         +" [Comment]"
        };
       
        //List of messages
        private static string[] vecMessage = new string[]                                                                 //list of message sent in the log
        {
            "Test [{0}] compiled successfully",                                                                                     //E_INFO_TEST_COMPILED_SUCCESS
            "Started the execution of the test [{0}]",                                                                              //E_INFO_STARTED_TEST
            "Execution of test [{0}] terminated successfully",                                                                      //E_INFO_TEST_TERMINATED_SUCCESSFULLY
            "Execution of test [{0}] terminated with errors",                                                                       //E_INFO_TEST_TERMINATED_WITH_ERRORS
            "Creating Test Log File [{0}]",                                                                                         //E_INFO_CREATING_LOG_FILE
            "Test [{0}] compiled with errors",                                                                                      //E_ERR_TEST_COMPILED_ERR 
            "Syntax error at line [{0}]:[{1}]",                                                                                     //E_ERR_SYNTAX
            "Error creating file [{0}]: [{1}]",                                                                                     //E_ERR_CREATE_FILE
            "Exception in function TTest:compileCommand: [{0}]",                                                                    //E_EXC_COMPILE_COMMAND
            "Exception in function TTest:executeCommand: [{0}]",                                                                    //E_EXC_EXECUTE_COMMAND
            "Exception in function TTest:openFileTestLogDevice: [{0}]",								    //E_EXC_OPEN_FILE_TEST_LOG_DEVICE
        };

        
        //****************************************************************************
        //**
        //**                      Constructor                
        //**
        //**     TabControlLog is the name of the TabControl on which the messages from this test must be displayed
        //**
        //****************************************************************************


        public TTest(TabControl tabControlLogIn = null ,ICommand objParentCommandIn = null)
        {
            // Without a tab control, setTabControlLog is not called and the log target stays as
            // the base class left it.
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }

            // Fields start empty and the state starts UNDEFINED. The log-file dictionary is
            // created here and never reassigned, so closeFileTestLogDevice and
            // getDeviceTestLogFile never meet a null dictionary.
            strNameTest = "";
            strContentTest = "";
            lstCommand = new List<ICommand>();
            eCompileTestState = EStateTest.E_STATE_TEST_UNDEFINED;
            objParentCommand = objParentCommandIn;
            lstTestLogDevice = new SortedDictionary<string, System.IO.FileStream>();
        }


        //****************************************************************************
        //**
        //**                      resetCompileData ()                
        //**
        //**     Description : delete all the command files of this test
        //**
        //****************************************************************************
        public void resetCompileData()
        {
            // Drops the compiled children and returns the state to UNDEFINED. It must come before
            // a recompile: compileCommand only appends to lstCommand, so without it the old
            // children would stay and run again.
            lstCommand.Clear();
            eCompileTestState = EStateTest.E_STATE_TEST_UNDEFINED;
        
        }


        //****************************************************************************
        //**
        //**                      getParentCommand ()                
        //**
        //**     Description : Return the parent command
        //**
        //****************************************************************************
        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        //****************************************************************************
        //**
        //**                      getTagCommand ()                
        //**
        //**     Description : Return a specific label for the command (used in END... command)
        //**
        //****************************************************************************
        public string getTagCommand()
        {
            return "";
        }


        //****************************************************************************
        //**
        //**                      addCommandChild ()                
        //**
        //**     Description : Add a child command to this test
        //**
        //****************************************************************************
        public void addCommandChild(ICommand objCommandChild)
        {
            if (objCommandChild != null)
            {
                lstCommand.Add(objCommandChild);
            }
        }

        //****************************************************************************
        //**
        //**                      getIdCommand ()                
        //**
        //**     Description : Return the identifier of this commande
        //**
        //****************************************************************************
        public int getIdCommand()
        {
            // -1 lies outside the EVecCommandTest range, so a TTest held as a child never matches
            // the WAITFOR or LABEL ID checks in executeCommand.
            return -1;
        }


        //****************************************************************************
        //**
        //**                      getKey ()                
        //**
        //**     Description : Return the key (used for label command and goto)
        //**
        //****************************************************************************
        public string getKey()
        {
            return "";
        }

        //****************************************************************************
        //**
        //**                      getNumCommandChild ()                
        //**
        //**     Description : Return the number of child command
        //**
        //****************************************************************************
        public int getNumCommandChild()
        {
            return lstCommand.Count;
        }

        //****************************************************************************
        //**
        //**                      getCommandAt ()                
        //**
        //**     Description : Return the child command at index nIndexCommand 
        //**
        //****************************************************************************
        public ICommand getCommandAt(int nIndexCommand)
        {
            ICommand objCommand = null;

            // A negative index or one past the end returns null instead of throwing.
            if((nIndexCommand >= 0) && (nIndexCommand < lstCommand.Count))
            {
                objCommand = lstCommand[nIndexCommand];
            }
           
            return objCommand;
        }

        //****************************************************************************
        //**
        //**                      compileCommand ()                
        //**
        //**     Description     : Compile la commande
        //**
        //**     vecTotContentCommand : ligne de command (ex : SENCHRS "Command",40)
        //**
        //**     *nIndexCurr     : index de lecture dans le tableau de mot vecTotContentCommand
        //**
        //**     Return          : false si erreur de frappe du mot clé de commande,  true si non
        //**
        //****************************************************************************
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            // Compiles from nIndexCurr until the end or the first failure. The index moves here
            // only for blank lines; for a command line the child's compileCommand, given the same
            // ref index, moves it. On a syntax error the index stays on the bad line, which
            // TTestPlan.compileAllTest then highlights. Returns false on an unknown keyword, a
            // child failure or an exception, and records OK or NOK in eCompileTestState.
            bool    bRet = true;
            try
            {
                // Tant que l'on a pas parcouru toutes les lignes de texte et qu'aucun problème n'a été rencontré 
                while(bRet && (nIndexCurr < vecTotContentCommand.Length))
                {
                    bool                    bIsMatching;
                    // Only leading whitespace is removed, so indented lines still match. A line
                    // holding only spaces, or only the '\r' left by splitting CRLF text, becomes
                    // empty and is skipped.
                    string                  strCommand = vecTotContentCommand[nIndexCurr].TrimStart();

                    //Il existe une commande
                    if(strCommand != "")
                    {
                        bIsMatching = false;
                        // Stops at the first keyword that matches; if the loop reaches E_COM_LAST,
                        // no keyword matched.
                        for(int nIndex = 0; (nIndex < (int)(EVecCommandTest.E_COM_LAST)) && (!bIsMatching); ++nIndex)                                       // Pour toutes les commandes possible 
                        {
                            // The keyword must be at the very start of the trimmed line and is
                            // compared case-sensitively, so "send" does not match.
                            if(strCommand.StartsWith(vecCommandTest[nIndex], StringComparison.CurrentCulture))                                              // Si le mot clé de commande est le bon
                            {
                                bIsMatching = true;
                                switch(nIndex)
                                {
                                    case (int) EVecCommandTest.E_COM_SEND_FILE:                                                                             // découpe et analyse les paramètres de la "SENDFILE"
                                    {
                                        // Every case follows this pattern. It builds the command
                                        // with the test name, the log tab control and this test as
                                        // parent. It adds the command before compiling, so the
                                        // command stays in lstCommand even when its parse fails.
                                        // The command then parses from the current line on and
                                        // advances nIndexCurr; its result becomes bRet, and false
                                        // ends the outer loop.
                                        ICommand objCmdChild = new TComSendFile(NameTest, TabControlLog, this);
                                    
                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_SENDCHRS:                                                                                  // découpe et analyse les paramètres de la "SENDCHRS"
                                    {
                                        ICommand objCmdChild = new TComSendChrs(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;

                                case (int) EVecCommandTest.E_COM_SEND:                                                                                      // découpe et analyse les paramètres de la "SEND"
                                    {
                                        ICommand objCmdChild = new TComSend(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;

                                case (int) EVecCommandTest.E_COM_DELAY:                                                                                      // découpe et analyse les paramètres de la "DELAY"
                                    {
                                        ICommand objCmdChild = new TComDelay(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_RANDOM_DELAY:                                                                              // découpe et analyse les paramètres de la "RANDOMDELAY"
                                    {
                                        ICommand objCmdChild = new TComRandomDelay(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_WAITFIX:                                                                                   // découpe et analyse les paramètres de la "WAITFIX"
                                    {
                                        ICommand objCmdChild = new TComWaitFix(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;

                                case (int) EVecCommandTest.E_COM_LOOP:                                                                                      // découpe et analyse les paramètres de la "LOOP"
                                    {
                                        ICommand objCmdChild = new TComLoop(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_LOG:                                                                                       // découpe et analyse les paramètres de la "LOG"
                                    {
                                        ICommand objCmdChild = new TComLog(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_SET_ACK_ERROR_REPORT:                                                                      // découpe et analyse les paramètres de la "SET_ACK_ERROR_REPORT"
                                    {
                                        ICommand objCmdChild = new TComAckErrorReport(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;

                                case (int) EVecCommandTest.E_COM_SET_TTFF_ERROR_MARGIN:                                                                     // découpe et analyse les paramètres de la "SET_TTFF_ERROR_MARGIN"
                                    {
                                        ICommand objCmdChild = new TComTTFFErrorMargin(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_APPLICATION_REGISTER:                                                                     // découpe et analyse les paramètres de la "APPLICATION_REGISTER"
                                    {
                                        ICommand objCmdChild = new TComApplicationRegister(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_APPLICATION_EXECUTE:                                                                     // découpe et analyse les paramètres de la "APPLICATION_EXECUTE"
                                    {
                                        ICommand objCmdChild = new TComApplicationExecute(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_ALMANAC_DUMP:                                                                               // découpe et analyse les paramètres de la "ALMANAC_DUMP"
                                    {
                                        ICommand objCmdChild = new TComAlmanacDump(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_ALMANAC_LOAD:                                                                               // découpe et analyse les paramètres de la "ALMANAC_LOAD"
                                    {
                                        ICommand objCmdChild = new TComAlmanacLoad(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int) EVecCommandTest.E_COM_WAITFOR_CONTROL:                                                                           // découpe et analyse les paramètres de la "WAITFOR_CONTROL"
                                    {
                                        ICommand objCmdChild = new TComWaitControl(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;

                                case (int) EVecCommandTest.E_COM_WAITFOR_PARAMETER:                                                                         // découpe et analyse les paramètres de la "WAITFOR_PARAMETER"
                                    {
                                        ICommand objCmdChild = new TComWaitParameter(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                
                                case (int) EVecCommandTest.E_COM_WAITFOR_SAT_TRACKED:                                                                       // découpe et analyse les paramètres de la "WAITFOR_SAT_TRACKED"
                                    {
                                        ICommand objCmdChild = new TComWaitSatTracked(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_LABEL:                                                                                      // découpe et analyse les paramètres de la ":"
                                    {
                                        ICommand objCmdChild = new TComLabel(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_VAR:                                                                                      // découpe et analyse les paramètres de la "@"
                                    {
                                        ICommand objCmdChild = new TComVar(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_IF:                                                                                      // découpe et analyse les paramètres de la "IF"
                                    {
                                        ICommand objCmdChild = new TComIf(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_GOTO:                                                                                      // découpe et analyse les paramètres de la "GOTO"
                                    {
                                        ICommand objCmdChild = new TComGoto(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                case (int)EVecCommandTest.E_COM_GENERIC_SERIAL_PORT:                                                                                      // découpe et analyse les paramètres de la "SERIALPORT"
                                    {
                                        ICommand objCmdChild = new TComGenericSerialPort(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr);
                                    }
                                    break;
                                    case ((int)EVecCommandTest.E_COM_COMMENT):
                                    {
                                        ICommand objCmdChild = new TComComment(NameTest, TabControlLog, this);

                                        addCommandChild(objCmdChild);
                                        bRet = objCmdChild.compileCommand(vecTotContentCommand, ref nIndexCurr); 
                                    }
                                    break;

                            // Only ENDLOOP and ENDLOG reach this case, since every other index has
                            // its own case. At this level they close no block, so they are a
                            // syntax error. bIsMatching is cleared, and because no later keyword
                            // matches the line, the check after the loop also fails the compile.
                            default:                                                                                                                // ENDLOOP et ENDLOG seuls sont une erreur de syntaxe
                                        bIsMatching = false;
                                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format( vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                                    break;
                                }                                     
                            }
                        }

                        // Reached when no keyword starts the line, or after the default case. bRet
                        // false stops the loop with nIndexCurr still on this line, and the log
                        // shows it 1-based: the line at index 4 is reported as [5].
                        if (!bIsMatching)                                                                                                               // si auncune commande a été trouvé , error de frappe 
                        {
                            bRet = false;
                            writeBuildLog(ETypeLog.E_TYPELOG_ERROR, String.Format(vecMessage[(int)EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));
                        }
                    }
                    else        // Ignore les lignes vides
                    {
                        // Only blank lines are consumed here.
                        ++nIndexCurr;
                    }
                }

          
                if(bRet)
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int) EVecMessage.E_INFO_TEST_COMPILED_SUCCESS], NameTest));
                }
                else
                {
                    writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int) EVecMessage.E_ERR_TEST_COMPILED_ERR], NameTest));
                }
            }
            catch (Exception objException)
            {
                // An exception from parsing or from a child ends compiling as failed, and
                // nIndexCurr keeps whatever value it had reached.
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format( vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND], objException.Message));
                bRet = false;
            }

            // Set after both the normal path and the exception path, so CompileTestState reflects
            // the last compile.
            if (bRet)
            {
                eCompileTestState = EStateTest.E_STATE_TEST_COMPILE_OK;
            }
            else
            {
                eCompileTestState = EStateTest.E_STATE_TEST_COMPILE_NOK;
            }
            return bRet;
        }


        //****************************************************************************
        //**
        //**                      getIndexRowStartCommand ()                
        //**
        //**     Description : retourne l'index de ligne ou la commande commence
        //**
        //****************************************************************************
        public int getIndexRowStartCommand()
        {
            // Fixed row range: start and end both return 0.
            return 0;
        }

        //****************************************************************************
        //**
        //**                      getIndexRowEndCommand ()                
        //**
        //**     Description : retourne l'index de ligne ou la commande se termine  
        //**
        //****************************************************************************
        public int getIndexRowEndCommand()
        {
            return 0;
        }


        //****************************************************************************
        //**
        //**                      executeCommand ()                
        //**
        //**     Description : Execute la commande 
        //**
        //**     objFormTestPlanIn : formulaire du Test Plan courant
        //**
        //**
        //**     Return           : false si erreur pendant l'execution
        //**
        //****************************************************************************
        public bool executeCommand(FormTestPlan objFormTestPlanIn)
        {
            // Runs the compiled children in order. Returns false if a child fails, the log files
            // cannot be opened, a GOTO label is missing or an exception occurs. The form's flags
            // carry the wait-for hint to the next command and the pending GOTO label back from a
            // command. The worker's cancel flag and AppSettings.AbortTest are checked between
            // commands.
            bool    bRet = true;

            try
            {
                writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int) EVecMessage.E_INFO_STARTED_TEST], strNameTest));

                // Files are opened before any child runs, so getDeviceTestLogFile returns streams
                // for the whole run. If opening fails, no command runs, but the finally block
                // still closes the files and resets the highlight.
                bRet = openFileTestLogDevice(objFormTestPlanIn);            // Open the test log file for each Device, if failed, aborting here

                if (bRet)
                {
                    // Checked before each command: the loop stops once a child has failed, a
                    // cancel is pending on the worker or AppSettings.AbortTest is set. A failed
                    // child is not retried.
                    for (int nIndex = 0; (nIndex < getNumCommandChild()) && bRet && (!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest); nIndex++)
                    {
                        // Cleared for every command and set only when the next child is
                        // WAITFOR_CONTROL or WAITFOR_PARAMETER, so during each command it
                        // describes only the child right after it. During the last child it stays
                        // false.
                        objFormTestPlanIn.IsNextCommandWaitForxxx = false;
                        if (nIndex + 1 < getNumCommandChild())
                        {
                            int nNextCommandID = getCommandAt(nIndex + 1).getIdCommand();
                            if ((nNextCommandID == (int)EVecCommandTest.E_COM_WAITFOR_CONTROL) ||
                                (nNextCommandID == (int)EVecCommandTest.E_COM_WAITFOR_PARAMETER))
                            {
                                objFormTestPlanIn.IsNextCommandWaitForxxx = true;
                            }
                        }

                        //Execute command in test
                        bRet &= getCommandAt(nIndex).executeCommand(objFormTestPlanIn);
                        
                        // Look for next Label in GOTO
                        if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                        {
                            // A command asked for a jump, so the children are searched from the
                            // start for a LABEL whose key equals the requested label, and the
                            // request is cleared when found. nIndex stays on the label, and the
                            // for loop's increment resumes at the command after it. Example: with
                            // [LABEL A, SEND, GOTO A], GOTO at index 2 requests A, the search
                            // stops at 0, and SEND at 1 runs next. The first matching label wins.
                            nIndex = 0;
                            while (nIndex < getNumCommandChild())
                            {
                                ICommand objCommandInTest = getCommandAt(nIndex);
                                int id = getCommandAt(nIndex).getIdCommand();
                                if ((id == (int)EVecCommandTest.E_COM_LABEL) &&
                                    (objCommandInTest.getKey() == objFormTestPlanIn.GoToNextLabel))
                                {
                                    objFormTestPlanIn.GoToNextLabel = "";
                                    break;
                                }
                                else
                                    nIndex++;
                            }
                            // No label matched, so nIndex is past the end and bRet is false. The
                            // run ends as failed with the label request still set on the form.
                            if (objFormTestPlanIn.GoToNextLabel.Length != 0)
                            {
                                bRet = false; // Prog End
                            }
                        }
                    }
                    // EquipmentPortClose reports problems through this string; an empty string
                    // after the call means there is nothing to log.
                    string strErrorMessage = "";
                    // The result message and the port close run only for a run that ended normally
                    // or by failure, not one that was cancelled or aborted.
                    if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending)&&(!AppSettings.AbortTest))
                    {
                        if (bRet)
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_TEST_TERMINATED_SUCCESSFULLY], strNameTest));
                        }
                        else
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_TEST_TERMINATED_WITH_ERRORS], strNameTest));
                        }
                        AppSettings.EquipmentPortClose(ref strErrorMessage);
                        if (strErrorMessage.Length != 0)
                        {
                            writeRunLog(ETypeLog.E_TYPELOG_INFO, strErrorMessage);
                        }
                    }
                    // On cancellation the port is still closed, but its error text is not logged.
                    if (objFormTestPlanIn.objThreadExecTest.CancellationPending)
                    {
                        AppSettings.EquipmentPortClose(ref strErrorMessage);
                    }
                }
            }
            catch (Exception objException)
            {
                // An exception from a child fails the test at that point, and the remaining
                // children do not run.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], objException.Message));
                bRet = false;
            }
            finally
            {
                // Runs on every path, including a failed open, so the device log files are closed
                // and the dictionary emptied before returning.
                closeFileTestLogDevice();

                //Restore the highlight
                TProgressChangedUserState objProgressUserState = new TProgressChangedUserState();
                
                // The progress state carries the test name and -1 as the line index. It goes to
                // the worker's ReportProgress with progress 0.
                objProgressUserState.setParam(new Object[] {TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST, strNameTest, -1 });
                objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressUserState);
                objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgressUserState);
            }

            return bRet;
        }


        
        //****************************************************************************
        //**
        //**                      openFileTestLogDevice ()                
        //**
        //**     Description : open a file test log, one for each device , stored in lstTestLogDevice
        //**
        //****************************************************************************
        private bool openFileTestLogDevice(FormTestPlan objFormTestPlanIn)
        {
            // Creates one write-only file for each checked NMEA port that maps to a device, keyed
            // by device name. If any creation or insert throws, it logs the exception and returns
            // false, and the dictionary is emptied.
            bool                bRet = true;

            try
            {
                // Starts empty, so streams from an earlier run are not reused.
                lstTestLogDevice.Clear();
                for (int nIndexDeviceComChecked = 0; (nIndexDeviceComChecked < objFormTestPlanIn.LstNmeaComChecked.Count) && (bRet != false); ++nIndexDeviceComChecked)
                {
                    // Ports with no device are skipped without error, so there can be fewer files
                    // than checked ports.
                    TDevice objDevice = objFormTestPlanIn.Session.getDeviceWithNmeaCom(objFormTestPlanIn.LstNmeaComChecked[nIndexDeviceComChecked]);

                    if (objDevice != null)
                    {
                        System.IO.FileStream objFileTestLog;
                        // The file name is built as timestamp_device_test.txt, with spaces removed
                        // from the device name, in the output folder (--o) or else the log folder. Two devices that share a name make Add throw,
                        // which aborts the open.
                        String strPathTestLog = System.IO.Path.Combine(AppSettings.Tester.GetOutputLog ?? Tools.AppSettings.Settings.User.LogPath, string.Format("{0}_{1}_{2}.txt",
                                                System.DateTime.Now.ToString(DataArray.vecData[(int)DataArray.EVecData.E_DataTime]), objDevice.DeviceName.Replace(" ", ""), strNameTest));
                        // FileMode.Create replaces an existing file of the same name.
                        // FileShare.None keeps other opens out while the run holds the file.
                        objFileTestLog = new System.IO.FileStream(strPathTestLog, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);

                        // Add in the dictionary with DeviceName as key
                        lstTestLogDevice.Add(objDevice.DeviceName, objFileTestLog);             
                        writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_CREATING_LOG_FILE], strPathTestLog));
                    }
                }
            }
            catch (Exception objException)  //On specifie l'exception  
            {
                // The file that failed and the rest are not created; the method returns false.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_OPEN_FILE_TEST_LOG_DEVICE], objException.Message));
                bRet = false;
            }
            finally
            {
                // Any failure leaves no entries, so getDeviceTestLogFile returns null for every
                // device and executeCommand skips all commands.
                if (!bRet)
                {
                    lstTestLogDevice.Clear();
                }
            }
            return bRet;
        }


        //****************************************************************************
        //**
        //**                      closeFileTestLogDevice ()                
        //**
        //**     Description : close a file test log
        //**
        //****************************************************************************
        private void closeFileTestLogDevice()
        {
            // Each non-null stream is flushed and closed in key order, then the dictionary is
            // cleared, so getDeviceTestLogFile returns null after a run.
            for (int nIndex_lstTestLogDevice = 0; nIndex_lstTestLogDevice < lstTestLogDevice.Count; ++nIndex_lstTestLogDevice)
            {
                KeyValuePair<string, System.IO.FileStream> objKeyValue = lstTestLogDevice.ElementAt(nIndex_lstTestLogDevice);

                if (objKeyValue.Value != null)
                {
                    KeyValuePair<string, System.IO.FileStream> objKeyValueStream = lstTestLogDevice.ElementAt(nIndex_lstTestLogDevice);
                    objKeyValueStream.Value.Flush();
                    lstTestLogDevice.ElementAt(nIndex_lstTestLogDevice).Value.Close();
                }
            }
            lstTestLogDevice.Clear();
        }

        //****************************************************************************
        //**
        //**                      getDeviceTestLogFile ()                
        //**
        //**     Description : Return the file test log associated with strNameDeviceIn
        //**
        //****************************************************************************
        public System.IO.FileStream getDeviceTestLogFile(string strNameDeviceIn)
        {
            // The key is the device name as the device holds it, spaces included, not the
            // space-free form in the file name. An unknown name, or any call while no run has the
            // files open, gives null.
            System.IO.FileStream objTestLogFile = null;
            if (lstTestLogDevice.ContainsKey(strNameDeviceIn))
            {
                objTestLogFile = lstTestLogDevice[strNameDeviceIn];  
            }
            return objTestLogFile;
        }



        //****************************************************************************
        //**
        //**                      Accesseurs ()                
        //**
        //****************************************************************************
        public string NameTest
        {
            // Read when each child is built, so a new name reaches the children only after a
            // recompile.
            get
            {
                return strNameTest;
            }

            set
            {
                strNameTest = value;
            }
        }

        /// <summary>
        /// Holds the script text; setting it does not recompile.
        /// </summary>
        public string ContentTest
        {
            get
            {
                return strContentTest;
            }

            set
            {
                strContentTest = value;
            }
        }

        /// <summary>
        /// The setter lets callers overwrite the state that compileCommand records.
        /// </summary>
        public EStateTest CompileTestState
        {
            get
            {
                return eCompileTestState;
            }

            set
            {
                eCompileTestState = value;
            }

        }

    }
}
