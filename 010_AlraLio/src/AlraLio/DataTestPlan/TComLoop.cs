/*
 * Compiles and runs a LOOP block of the test plan: a header line with a repeat count, any number
 * of child command lines, and a closing ENDLOOP line. compileCommand works as a small state
 * machine over the plan lines. For each recognised tag it creates a child command with this loop
 * as parent, and that child moves the shared line index past the lines it consumes; nested loops
 * are compiled by recursion. executeCommand repeats the child list the given number of times and
 * highlights the LOOP and ENDLOOP rows on each pass. It also makes the current iteration readable
 * through ExecLoopCounter, flags when the next child is a wait command, and resolves GOTO jumps
 * against this loop's LABEL children. Cancellation, abort or a failing child stops the repetition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using AlraLio.Data;

namespace AlraLio.DataTestPlan {
    //==============================================================
    // COMMAND: LOOP
    //==============================================================
    class TComLoop : TLogTestPlan, ICommand {

        /// <summary>
        /// Each member's value indexes its text in vecMessage, so the order must match in both
        /// places.
        /// </summary>
        private enum EVecMessage {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_EXECUTE_COMMAND = 3,
            E_INFO_EXECUTE_END_COMMAND = 4
        }

        /// <summary>
        /// In the execute messages, {0} receives the repeat count and {1} the one-based iteration
        /// number.
        /// </summary>
        static string[] vecMessage = new string[] {
            "Exception in function TComLoop:compileCommand: [{0}]",
            "Exception in function TComLoop:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Executing command [LOOP {0}, (exec: {1})]",
            "Executing command [ENDLOOP {0}, (exec: {1})]"
        };       

        /// <summary>
        /// Compile phases: INIT parses the header, BODY collects children until an ENDLOOP tag is
        /// seen, and END checks that ENDLOOP line exactly. A normal compile goes INIT, then BODY,
        /// then END, then exits.
        /// </summary>
        private enum ELoopState {
            E_LOOP_INIT = 0,
            E_LOOP_BODY = 1,
            E_LOOP_END = 2
        }

        // For test execution
        private List<ICommand> lstCommand;
        /// <summary>
        /// Repeat count from the header. A count of 0 compiles normally but the body never runs.
        /// </summary>
        private int nParamLoopCom;
        /// <summary>
        /// One-based number of the iteration in progress, read by descendants through
        /// ExecLoopCounter. It keeps its last value after the loop finishes and is 0 until the
        /// first iteration starts.
        /// </summary>
        private int nExecLoopCounter;

        private ICommand objParentCommand;

        /// <summary>
        /// The phase is held in a field, so compileCommand continues from whatever phase this
        /// object is in; the constructor sets it to E_LOOP_INIT.
        /// </summary>
        private ELoopState eStateCommand;
        /// <summary>
        /// Zero-based rows of the LOOP header and of the ENDLOOP line. Execution highlights the
        /// header at the start of each iteration and the ENDLOOP row at its end.
        /// </summary>
        private int nIndexRowStartCom;
        private int nIndexRowEndCom;

        private string strNameTest;
        
        //----------------------------------------------------------
        // Constructor
        //----------------------------------------------------------
        public TComLoop( string strNameRootCommandIn , TabControl tabControlLogIn = null , ICommand objParentCommandIn = null ) {
            if ( tabControlLogIn != null ) {
                setTabControlLog( tabControlLogIn );
            }

            objParentCommand    = objParentCommandIn;

            // Children are kept in plan order. Execution runs them in this order, and GOTO
            // resolution and the wait look-ahead use these indices.
            lstCommand              = new List<ICommand>();
            eStateCommand           = ELoopState.E_LOOP_INIT;
            nParamLoopCom           = 0;
            nExecLoopCounter        = 0;
            nIndexRowStartCom       = 0;
            nIndexRowEndCom         = 0;
            strNameTest             = strNameRootCommandIn;
        }

        //----------------------------------------------------------
        // getParentCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              parent command.
        */
        public ICommand getParentCommand() {
            return( objParentCommand );
        }

        //----------------------------------------------------------
        // getTagCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              tag command.
        */
        public string getTagCommand() {
            // Tag matched with StartsWith when scanning bodies and removed from the header line.
            // TComAckErrorReport compares ancestor tags with it to find enclosing loops.
            return( TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_LOOP ] );
        }

        //----------------------------------------------------------
        // addCommandChild
        //----------------------------------------------------------
        /*
        * Parameter:    
        *      - objCommandChild: command to add.
        */
        public void addCommandChild( ICommand objCommandChild ) {
            // Null children are ignored, so the count reflects only real commands.
            if ( objCommandChild != null ) {
                lstCommand.Add( objCommandChild );
            }
        }

        //----------------------------------------------------------
        // getNumCommandChild
        //----------------------------------------------------------
        /*
        * Return:   
        *              number of command childs.
        */
        public int getNumCommandChild() {
            // Read again on each pass of the child loop and by the look-ahead, so the limit always
            // matches the list.
            return( lstCommand.Count );
        }

        //----------------------------------------------------------
        // getIdCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              id command.
        */
        public int getIdCommand() {
            return( ( int )TTest.ECommand.E_COM_LOOP );
        }

        //----------------------------------------------------------
        // getKey
        //----------------------------------------------------------
        /*
        * Return:   
        *              key.
        */
        public string getKey() {
            return( "" );
        }

        //----------------------------------------------------------
        // getCommandAt
        //----------------------------------------------------------
        /*
        * Parameter:    
        *      - nIndexCommand: index for command child to get.
        *
        * Return:   
        *              ICommand object.
        */
        public ICommand getCommandAt( int nIndexCommand ) {            
            ICommand    objICommandRet     = null;

            // An index outside 0 to Count-1 gives null instead of throwing. executeCommand only
            // asks for indices below the count.
            if ( ( nIndexCommand >= 0 ) 
                    && ( nIndexCommand < lstCommand.Count ) ) {
                objICommandRet = lstCommand[ nIndexCommand ];
            }

            return( objICommandRet );
        }
        
        //----------------------------------------------------------
        // compileCommand
        //----------------------------------------------------------
        /*
        * Parameter:    
        *      - vecTotContentCommand: test plan route.
        *      - nIndexCurr:           index command to analize.
        *                              index command will be incremented with his childs.
        *
        * Return:   
        *              true:           if it's recognized.
        *              false:          otherwise.
        */
        public bool compileCommand( string[] vecTotContentCommand , ref int nIndexCurr ) {
            // bRet only marks that the ENDLOOP line was accepted, which ends the state loop. The
            // method's result is bCompileOK, which a syntax error, a failing child or an exception
            // sets to false.
            bool    bRet            = false;
            bool    bCompileOK      = true;
            bool    bCommandFound;
            ICommand objICommandAux = null;

            string  strLine;

            try {
                // Each pass handles the current phase. The loop ends once ENDLOOP is accepted or
                // an error clears bCompileOK.
                while ( !bRet && bCompileOK != false ) {
                    switch ( eStateCommand ) {

                        //***********************
                        // Command Loop
                        //***********************
                        case ELoopState.E_LOOP_INIT:
                            //----------------------------------------------------------
                            // Analize line: LOOP <Total>
                            //----------------------------------------------------------

                            // Line
                            strLine    = vecTotContentCommand[ nIndexCurr ];
                            // The header is trimmed before and after the tag is removed, so
                            // indentation and spacing around the count are allowed; for example,
                            // the tag followed by "  3 " leaves "3".
                            strLine    = strLine.Trim();

                            // Delete tag: LOOP
                            strLine = strLine.Replace( TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_LOOP ] , "" );

                            // Delete left and right empty space
                            strLine    = strLine.Trim();

                            // Get param:  <Total>
                            try {
                                // Convert.ToUInt32 rejects negative, empty or non-numeric text,
                                // and that becomes a syntax error naming this header line.
                                nParamLoopCom           = ( int )Convert.ToUInt32( strLine );
                                // On success the phase moves to BODY and the index moves to the
                                // first body line. The header row is kept for highlighting.
                                eStateCommand           = ELoopState.E_LOOP_BODY;
                                nIndexRowStartCom       = nIndexCurr;
                                nIndexCurr++;                    
                           } catch ( Exception ) {
                               bCompileOK   = false;
                               writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) );
                            }                            
                            // After a failure the phase stays INIT, but the outer while ends
                            // because bCompileOK is false.
                            break;

                        //***********************
                        // Commands in Loop
                        //***********************
                        case ELoopState.E_LOOP_BODY:
                            //----------------------------------------------------------
                            // Analize line: 
                            // <Send>
                            // <Sendfile>
                            // <Sendchar>
                            // Command childs
                            //----------------------------------------------------------
                            while ( bCompileOK && ( ( nIndexCurr < vecTotContentCommand.Length ) && ( eStateCommand == ELoopState.E_LOOP_BODY ) ) ) {
                                // Only leading whitespace is removed, so a tag must start the line
                                // after any indentation. A line of whitespace only becomes empty
                                // and is skipped without creating a child.
                                strLine    = vecTotContentCommand[ nIndexCurr ].TrimStart();
                                if ( strLine != "" ) {
                                    //----------------------------------------------------------
                                    // Compile childs
                                    //----------------------------------------------------------
                                    bCommandFound   = false;
                                    // Table entries 0 to 24 are tried in order, and the first tag
                                    // the line starts with is taken; later entries are not tried
                                    // once one matches.
                                    for ( int nIndexCommand = 0 ; ( ( nIndexCommand < 25 ) && ( !bCommandFound ) ) ; nIndexCommand++ ) {
                                        // The comparison is case-sensitive, so a tag in a
                                        // different letter case is not recognised and gives a
                                        // syntax error.
                                        if ( strLine.StartsWith( TTest.vecCommandTest[ nIndexCommand ] , StringComparison.CurrentCulture ) ) {
                                            bCommandFound = true;

                                            //----------------------------------------------------------
                                            // Switch for commands proper of loop command
                                            //----------------------------------------------------------
                                            switch ( ( TTest.ECommand )nIndexCommand ) {
                                                //----------------------------------------------------------
                                                // SEND FILE
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_SENDFILE:
                                                    // Every child follows the same pattern: it is
                                                    // created with this loop as parent and added before
                                                    // it compiles. Its compileCommand moves nIndexCurr
                                                    // past the lines it consumes, and a false result
                                                    // ends the body scan and this compile.
                                                    objICommandAux    = new TComSendFile( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // SEND CHAR
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_SENDCHAR:
                                                    objICommandAux    = new TComSendChrs( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK          = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // SEND NMEA TEXT
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_SENDTEXT:
                                                    objICommandAux    = new TComSend( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // DELAY
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_DELAY:
                                                    objICommandAux    = new TComDelay( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // RANDOM DELAY
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_RANDOM_DELAY:
                                                    objICommandAux    = new TComRandomDelay( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // WAIT FIX
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_WAIT_FIX:
                                                    objICommandAux    = new TComWaitFix( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // LOG
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_LOG:
                                                    objICommandAux    = new TComLog( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // LOOP
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_LOOP:
                                                    // A nested loop consumes lines up to and including
                                                    // its own ENDLOOP, so the next ENDLOOP this scan
                                                    // meets closes this loop.
                                                    objICommandAux    = new TComLoop( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // ENDLOOP
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_ENDLOOP:
                                                    // nIndexCurr is not advanced here, so the END phase
                                                    // reads this same line again and checks it exactly.
                                                    eStateCommand           = ELoopState.E_LOOP_END;
                                                    break;

                                                //----------------------------------------------------------
                                                // ACK_ERROR_REPORT
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_ACK_ERROR_REPORT:
                                                    // This child consumes exactly one line, whose
                                                    // argument must parse as a boolean.
                                                    objICommandAux    = new TComAckErrorReport( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;                                                

                                                //----------------------------------------------------------
                                                // SET_ERROR_MARGIN
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_TTFF_ERROR_MARGIN:
                                                    objICommandAux    = new TComTTFFErrorMargin( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // REGISTER_FOLDER
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_REGISTER_APP:
                                                    objICommandAux    = new TComApplicationRegister( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // EXECUTE_APP
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_EXECUTE_APP:
                                                    objICommandAux    = new TComApplicationExecute( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // ALMANAC_DUMP
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_ALMANAC_DUMP:
                                                    objICommandAux    = new TComAlmanacDump( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // ALMANAC_LOAD
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_ALMANAC_LOAD:
                                                    objICommandAux    = new TComAlmanacLoad( strNameTest , TabControlLog , this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK  = objICommandAux.compileCommand( vecTotContentCommand , ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // WAIT_CONTROL
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_WAIT_CONTROL:
                                                    objICommandAux = new TComWaitControl( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // WAIT_PARAMETER
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_WAIT_PARAMETER:
                                                    objICommandAux = new TComWaitParameter( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // WAIT_SATS_TRACKED
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_WAIT_SATS_TRACKED:
                                                    objICommandAux = new TComWaitSatTracked( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // LABEL
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_LABEL:
                                                    // LABEL children are what the GOTO search in
                                                    // executeCommand looks for by comparing getKey with
                                                    // the pending label name.
                                                    objICommandAux = new TComLabel( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // VAR
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_VAR:
                                                    objICommandAux = new TComVar( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // IF
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_IF:
                                                    objICommandAux = new TComIf( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // GOTO
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_GOTO:
                                                    // After any child runs, executeCommand checks
                                                    // GoToNextLabel; a name set there is resolved only
                                                    // among this loop's own children.
                                                    objICommandAux = new TComGoto( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // GENERIC SERIAL PORT
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_GENERIC_SERIAL_PORT:
                                                    objICommandAux = new TComGenericSerialPort( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                //----------------------------------------------------------
                                                // COMMENT
                                                //----------------------------------------------------------
                                                case TTest.ECommand.E_COM_COMMENT:
                                                    objICommandAux = new TComComment( strNameTest, TabControlLog, this );
                                                    addCommandChild( objICommandAux );
                                                    bCompileOK = objICommandAux.compileCommand( vecTotContentCommand, ref nIndexCurr );
                                                    break;

                                                // Tags that are in the table but not handled above
                                                // are not allowed inside a loop and are reported
                                                // here. bCommandFound is already true, so the error
                                                // below is not logged a second time.
                                                default:
                                                    // Syntax error
                                                    bCompileOK   = false;
                                                    writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) );                                                
                                                    break;

                                            } // end switch ( ( TTest.ECommand )nIndexCommand )
                                        }
                                    }

                                    // No table tag is a prefix of the line, so it is reported as a
                                    // syntax error with its one-based line number.
                                    if ( !bCommandFound ) {
                                        // Syntax error
                                        bCompileOK   = false;
                                        writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) ); 
                                    }
                                } else {                    // end if ( strLine != "" )
                                    // Empty lines are skipped without creating a child.
                                    nIndexCurr++;
                                }
                            }

                            // End of test plan reached without ENDLOOP
                            if ( ( eStateCommand != ELoopState.E_LOOP_END ) && bCompileOK && ( nIndexCurr >= vecTotContentCommand.Length ) ) {
                                bCompileOK   = false;
                                nIndexCurr--;
                                writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) );
                            }
                            // Leaving the switch: the outer while runs the END phase if ENDLOOP
                            // was seen, or exits because bCompileOK is false.
                            break;
                                                        
                        //***********************
                        // Command : ENDLOOP
                        //***********************
                        case ELoopState.E_LOOP_END:
                            //----------------------------------------------------------
                            // Analize line: ENDLOOP
                            //----------------------------------------------------------

                            // Line
                            strLine    = vecTotContentCommand[ nIndexCurr ];
                            // The trimmed line must equal the tag exactly. ENDLOOP followed by
                            // extra text passes the StartsWith check in BODY but is rejected here.
                            strLine    = strLine.Trim();

                            // Command
                            if ( strLine == TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_ENDLOOP ] ) {
                                // The index moves past ENDLOOP so the caller continues with the
                                // line after the block, and bRet ends the state loop.
                                nIndexRowEndCom    = nIndexCurr;
                                nIndexCurr++;
                                bRet               = true;
                            } else {
                                bCompileOK   = false;
                                writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) );
                            }
                            break;
                    }
                }
            } catch ( Exception e ) {
                // Exceptions, such as reading the header from an index past the end of the plan,
                // are logged as compile exceptions and give false.
                bCompileOK   = false;
                writeBuildLog( ETypeLog.E_TYPELOG_EXC , string.Format( vecMessage[ ( int )EVecMessage.E_EXC_COMPILE_COMMAND ] , e.Message ) );
            }

            return( bCompileOK );
        }

        //----------------------------------------------------------
        // getIndexRowStartCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              index row in start command.
        */
        public int getIndexRowStartCommand() {
            return( nIndexRowStartCom );
        }

        //----------------------------------------------------------
        // getIndexRowEndCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              index row in end command.
        */
        public int getIndexRowEndCommand() {
            return( nIndexRowEndCom );
        }
        
        //----------------------------------------------------------
        // executeCommand
        //----------------------------------------------------------
        /*
        * Parameter:    
        *      - objFormTestPlanIn: form object with UI info.
        *
        * Return:   
        *              true:           if exec is OK.
        *              false:          otherwise.
        */
        public bool executeCommand( FormTestPlan objFormTestPlanIn ) {
            // Starts true, so a count of 0 or an empty body reports success. Cancellation or abort
            // also leave it unchanged, so stopping that way returns true.
            bool    bRet    = true;

            try {

                //----------------------------------------------------------
                // Loop <param>
                //----------------------------------------------------------
                TProgressChangedUserState   objProgressUserState;
                // Another iteration starts only while the count is not reached, no child has
                // failed, and neither cancellation nor abort is pending. The child loop checks the
                // same flags before each child.
                for ( int nIndexLoop = 0 ; ( ( nIndexLoop < nParamLoopCom ) 
                                            && ( bRet ) && ( !objFormTestPlanIn.objThreadExecTest.CancellationPending 
                                            && !AppSettings.AbortTest ) ) ; 
                                                nIndexLoop++ ) {

                    // Set before any child runs, so descendants reading ExecLoopCounter see 1 on
                    // the first pass, 2 on the second, and so on.
                    nExecLoopCounter    =  nIndexLoop + 1;

                    // highlight current row
                    objProgressUserState = new TProgressChangedUserState();
                    // The parameter layout is the highlight state, the test name and the row; here
                    // it marks the LOOP header.
                    objProgressUserState.setParam( new object[] {
                                    TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST ,
                                    strNameTest , nIndexRowStartCom } );
                    objFormTestPlanIn.objThreadExecTest.ReportProgress( 0 , objProgressUserState );

                    // Inform about start loop.
                    writeRunLog( ETypeLog.E_TYPELOG_INFO , 
                               string.Format( vecMessage[ ( int )EVecMessage.E_INFO_EXECUTE_COMMAND ] ,
                               nParamLoopCom , ( nIndexLoop + 1 ) ) );

                    // Execute command childs
                    for ( int nIndexCommand = 0 ; ( ( nIndexCommand < getNumCommandChild() ) 
                                            && ( bRet ) && ( !objFormTestPlanIn.objThreadExecTest.CancellationPending 
                                            && !AppSettings.AbortTest ) ) ;
                                                nIndexCommand++ ) {

                        // The flag is cleared for every child and set only when the next child in
                        // this loop is a WAIT_CONTROL or WAIT_PARAMETER, so the child about to run
                        // can tell a wait follows. The last child never sets it, because the
                        // look-ahead stays inside this loop.
                        objFormTestPlanIn.IsNextCommandWaitForxxx   = false;
                        if ( ( nIndexCommand + 1 ) < getNumCommandChild() ) {
                            int    nIdNextCommand      = getCommandAt( nIndexCommand + 1 ).getIdCommand();
                            if ( ( nIdNextCommand == ( int )TTest.ECommand.E_COM_WAIT_CONTROL ) 
                                || ( nIdNextCommand == ( int )TTest.ECommand.E_COM_WAIT_PARAMETER ) ) {
                                objFormTestPlanIn.IsNextCommandWaitForxxx   = true;
                            }
                        }

                        // With &=, a failure is kept: once a child returns false, the loop
                        // conditions end both the child loop and the iteration loop.
                        bRet &= getCommandAt( nIndexCommand ).executeCommand( objFormTestPlanIn );

                        // Check if exist command GOTO
                        if ( objFormTestPlanIn.GoToNextLabel.Length > 0 ) {
                            // Check command child index
                            for ( nIndexCommand = 0 ; nIndexCommand < getNumCommandChild() ; nIndexCommand++ ) {
                                // Resolving a pending label reuses nIndexCommand. When a LABEL
                                // with that key is found, the outer for's increment resumes at the
                                // child after the label, whether it is before or after the jump.
                                // For example, with children LABEL A, SEND, GOTO A, the search
                                // stops at index 0 after GOTO at index 2 runs, and the next child
                                // run is index 1.
                                int     nIdCommand  = getCommandAt( nIndexCommand ).getIdCommand();
                                if ( ( ( TTest.ECommand )nIdCommand == TTest.ECommand.E_COM_LABEL )
                                    && ( getCommandAt( nIndexCommand ).getKey() == objFormTestPlanIn.GoToNextLabel ) ) {
                                    // Clearing the name marks the jump as handled by this loop.
                                    objFormTestPlanIn.GoToNextLabel = "";
                                    break;
                                }
                            }

                            // No matching LABEL exists among this loop's children. The child loop
                            // stops with false, and the name is left in GoToNextLabel when this
                            // method returns.
                            if ( objFormTestPlanIn.GoToNextLabel.Length > 0 ) {
                                bRet    = false;
                                break;
                            }
                        }
                    }

                    // highlight current row
                    objProgressUserState = new TProgressChangedUserState();
                    // This end highlight and log also run for an iteration cut short by a failure
                    // or an unresolved label, so the ENDLOOP row is always marked before leaving.
                    objProgressUserState.setParam( new object[] {
                                    TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST ,
                                    strNameTest , nIndexRowEndCom } );
                    objFormTestPlanIn.objThreadExecTest.ReportProgress( 0 , objProgressUserState );

                    // Inform about end loop.
                    writeRunLog( ETypeLog.E_TYPELOG_INFO , 
                               string.Format( vecMessage[ ( int )EVecMessage.E_INFO_EXECUTE_END_COMMAND ] ,
                                            nParamLoopCom , ( nIndexLoop + 1 ) ) );
                }
            } catch ( Exception e ) {
                // An exception from a child that escapes the child's own handling is logged here
                // and ends the loop with false.
                writeRunLog( ETypeLog.E_TYPELOG_EXC , string.Format( vecMessage[ ( int )EVecMessage.E_EXC_EXECUTE_COMMAND ] , e.Message ) );
                bRet    = false;
            }
            
            return( bRet );
        }

        //----------------------------------------------------------
        // ExecLoopCounter
        //----------------------------------------------------------
        /*
        * Return:   
        *              current iteration of the loop in execution.
        */
        public int ExecLoopCounter {
            // Read by descendants walking their parent chain; TComAckErrorReport puts this value
            // in front when it builds its loop-counter text.
            get {
                return( nExecLoopCounter );
            }
        }

    }
}
