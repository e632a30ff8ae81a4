/*
 * Parses and runs a single-line test-plan command that turns acknowledged error reporting on or
 * off for each checked GPS device. compileCommand reads one plan line, removes the command tag,
 * converts what is left to a boolean and records the row. executeCommand later highlights that row
 * in the UI, writes a run log entry and passes the stored flag to the device found for each
 * checked NMEA port. The command has no children, so the child accessors return zero or null and
 * its start and end rows are the same. The parent link given to the constructor lets execution
 * climb to enclosing loop commands and to the owning test.
 */
using System;
using System.Windows.Forms;

using AlraLio.Data;

namespace AlraLio.DataTestPlan {
    //==============================================================
    // COMMAND: ACK_ERROR_REPORT
    //==============================================================
    class TComAckErrorReport : TLogTestPlan, ICommand {

        /// <summary>
        /// Each member's value is the index of its text in vecMessage, so the two must keep the
        /// same order; a new message needs an entry at the same position in both.
        /// </summary>
        private enum EVecMessage {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_ACK_REPORT_OPTION = 3,
            E_INFO_EXECUTE_COMMAND = 4
        }

        /// <summary>
        /// Format strings read through EVecMessage; the placeholders are filled by string.Format at
        /// each log call.
        /// </summary>
        static string[] vecMessage = new string[] {
            "Exception in function TComAckErrorReport:compileCommand: [{0}]",
            "Exception in function TComAckErrorReport:executeCommand: [{0}]",
            "Syntax error at line [{0}]:[{1}]",
            "Set ack report error option [{0}]: [{1}] ms",
            "Executing command [SET_TTFF_ERROR_MARGIN {0}]",
        };

        /// <summary>
        /// Flag parsed by compileCommand and handed to the devices by executeCommand; it stays
        /// false until a compile succeeds.
        /// </summary>
        private bool AckOption;
        /// <summary>
        /// Null for a command without a parent; the chain built from this link is walked by
        /// getCounterParentLoop and getParentTestCommand.
        /// </summary>
        private ICommand objParentCommand;
        /// <summary>
        /// Zero-based row of this command in the plan, set by compileCommand and used both for
        /// highlighting and as the start and end row.
        /// </summary>
        private int nIndexRow;

        /// <summary>
        /// Test name sent with each highlight request so the UI marks a row in the right test text.
        /// </summary>
        private string strNameTest;

        //----------------------------------------------------------
        // Constructor
        //----------------------------------------------------------
        public TComAckErrorReport( string strNameRootCommandIn , TabControl tabControlLogIn = null , ICommand objParentCommandIn = null ) {
            if ( tabControlLogIn != null ) {
                setTabControlLog( tabControlLogIn );
            }            

            AckOption               = false;
            objParentCommand        = objParentCommandIn;
            nIndexRow               = 0;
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
            // This tag is removed from the line by compileCommand and matched with StartsWith by
            // TComLoop when it scans loop bodies.
            return( TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_ACK_ERROR_REPORT ] );
        }

        //----------------------------------------------------------
        // addCommandChild
        //----------------------------------------------------------
        /*
        * Parameter:    
        *      - objCommandChild: command to add.
        */
        public void addCommandChild( ICommand objCommandChild ) {
            // No childs
        }

        //----------------------------------------------------------
        // getNumCommandChild
        //----------------------------------------------------------
        /*
        * Return:   
        *              number of command childs.
        */
        public int getNumCommandChild() {
            return( 0 );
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
            // There are no children, so every index gives null.
            return( null );
        }

        //----------------------------------------------------------
        // getIdCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              id command.
        */
        public int getIdCommand() {
            return( ( int )TTest.ECommand.E_COM_ACK_ERROR_REPORT );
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
            bool bRet   = false;

            try {
                // An index past the end of the plan throws here and is logged as a compile
                // exception by the outer catch, not as a syntax error.
                string    strLine     = vecTotContentCommand[ nIndexCurr ];

                // Replace removes every occurrence of the tag, not only a leading one, and Trim
                // then leaves only the argument; for example, the tag followed by "  True " leaves
                // "True".
                strLine = strLine.Replace( TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_ACK_ERROR_REPORT ] , "" );
                strLine = strLine.Trim();

                try {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case, and other
                    // text throws. nIndexCurr advances only on success, so the syntax error below
                    // names the offending line.
                    AckOption = Convert.ToBoolean( strLine );
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRet = true;
                } catch ( Exception ) {
                    bRet = false;
                }

                if ( !bRet ) {
                    // Syntax error
                    writeBuildLog( ETypeLog.E_TYPELOG_ERROR , string.Format( vecMessage[ ( int )EVecMessage.E_ERR_SYNTAX ] , nIndexCurr + 1 , vecTotContentCommand[ nIndexCurr ] ) );
                }
            } catch ( Exception e ) {
                bRet = false;
                writeBuildLog( ETypeLog.E_TYPELOG_EXC , string.Format( vecMessage[ ( int )EVecMessage.E_EXC_COMPILE_COMMAND ] , e.Message ) );
            }

            // TComLoop takes false as the end of compiling and stops its body scan.
            return( bRet );
        }

        //----------------------------------------------------------
        // getIndexRowStartCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              index row in start command.
        */
        public int getIndexRowStartCommand() {
            return( nIndexRow );
        }

        //----------------------------------------------------------
        // getIndexRowEndCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              index row in end command.
        */
        public int getIndexRowEndCommand() {
            // This is a single-line command, so the end row is the same as the start row.
            return( nIndexRow );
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
            // Stays false when cancellation or abort is already pending, because nothing runs in
            // that case.
            bool bRet   = false;

            TProgressChangedUserState   objProgressUserState;

            try {
                 // highlight current row
                if ( !objFormTestPlanIn.objThreadExecTest.CancellationPending && !AppSettings.AbortTest ) {
                    // The highlight goes through the worker's ReportProgress with the test name
                    // and this row, so the UI thread does the marking.
                    objProgressUserState = new TProgressChangedUserState();
                    objProgressUserState.setParam( new object[] {
                                    TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST ,
                                    strNameTest , nIndexRow } );
                    objFormTestPlanIn.objThreadExecTest.ReportProgress( 0 , objProgressUserState );

                    writeRunLog( ETypeLog.E_TYPELOG_INFO , string.Format(
                                        vecMessage[ ( int )EVecMessage.E_INFO_EXECUTE_COMMAND ] , AckOption.ToString() ) );

                    //----------------------------------------------------------
                    // Exec command in each GPS session:
                    //  - The target is all GPS session active...
                    //----------------------------------------------------------
                    for ( int nIndexNmeaCom = 0 ; nIndexNmeaCom < objFormTestPlanIn.LstNmeaComChecked.Count ; nIndexNmeaCom++ ) {
                        // Get devices
                        TDevice objDevice = objFormTestPlanIn.Session.getDeviceWithNmeaCom( objFormTestPlanIn.LstNmeaComChecked[ nIndexNmeaCom ] );

                        // Device and Assitant be instanciated?
                        if ( objDevice != null ) {
                            // Each checked port that has a device gets the same stored flag. Ports
                            // with no device are skipped without an error.
                            objDevice.SetAckErrorReportOption( AckOption );
                        }
                    }

                    // Each enclosing LOOP puts its current iteration in front of the text; with an
                    // outer loop on iteration 2 and an inner loop on iteration 3 the result is
                    // "23", with no separator.
                    string  strParentLoopCounter = "";
                    getCounterParentLoop( ref strParentLoopCounter );
                    getParentTestCommand();
                    
                    bRet    = true;
                }
            } catch ( Exception e ) {
                // Exceptions, including any thrown by the device calls, are written to the run log
                // and give false.
                writeRunLog( ETypeLog.E_TYPELOG_EXC , string.Format( vecMessage[ ( int )EVecMessage.E_EXC_EXECUTE_COMMAND ] , e.Message ) );
                bRet    = false;
            }
            
            return( bRet );
        }

        //----------------------------------------------------------
        // getParentTestCommand
        //----------------------------------------------------------
        /*
        * Return:   
        *              reference of test object parent.
        */
        private TTest getParentTestCommand() {
            ICommand    objCommand;
            TTest       objTest     = null;

            // Starts at this command, but the first parent call moves straight to its parent, so
            // this command itself is never tested.
            objCommand  = this;
            while ( ( objCommand = objCommand.getParentCommand() ) != null ) {
                // The climb stops at the first ancestor whose tag is empty and casts it to TTest.
                // If there is no such ancestor the result is null, and the cast throws if that
                // ancestor is of another type.
                if ( objCommand.getTagCommand() == "" ) {
                    objTest = ( TTest )objCommand;
                    break;
                }
            }

            return( objTest );
        }

        //----------------------------------------------------------
        // getCounterParentLoop
        //----------------------------------------------------------
        /*
        * Parameter:
        *      - strCounterLoopInOut:  output, string with loop counter parent.
        */
        private void getCounterParentLoop( ref string strCounterLoopInOut ) {
            ICommand    objCommand;

            // Starts empty each call. Ancestors are met nearest first and each LOOP adds its
            // counter in front, so the outermost loop's counter ends up first.
            strCounterLoopInOut = "";
            objCommand          = this;
            while ( ( objCommand = objCommand.getParentCommand() ) != null ) {                
                if ( objCommand.getTagCommand() == TTest.vecCommandTest[ ( int )TTest.ECommand.E_COM_LOOP ] ) {
                    TComLoop    objCommandLoop  = ( TComLoop )objCommand;
                    strCounterLoopInOut         = objCommandLoop.ExecLoopCounter + strCounterLoopInOut;
                }
            }
        }

    }
}
