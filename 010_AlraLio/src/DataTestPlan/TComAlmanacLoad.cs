/*
 * Parses one ALMANAC_LOAD script line into three arguments: a time-check flag, a constellation and
 * an almanac database path. It then runs that line against every available device. compileCommand
 * must succeed before executeCommand, because execution reads only the fields that compile fills.
 * At run time the command highlights its row and, if asked, waits for each device's RTC in
 * parallel. It then loads the database and sends the almanac to each device, flagging a device's
 * trigger on failure rather than failing the command.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GNSSStationCore;
using Tools;




namespace DataTestPlan
{
    class TComAlmanacLoad : TLogTestPlan, ICommand
    {
        private static string[] vecMessage =
        {
            "Executing command [ALMANAC_LOAD \"{0}\"]",
            "Exception in function TComAlmanacDump:compileCommand: [{0}]",
            "Executing command [ALMANAC_LOAD \"{0}\"]",
            "Syntax error at line [{0}]:[{1}]",
            "Unable to execute command: no com checked"
        };
        /// <summary>
        /// Each member's value is used as an index into vecMessage, so the enum and the array must
        /// keep the same order.
        /// </summary>
        private enum EVecMessage
        {
            E_INFO_EXECUTE_COMMAND = 0,
            E_EXC_COMPILE_COMMAND,
            E_EXC_EXECUTE_COMMAND,
            E_ERR_SYNTAX,
            E_ERR_NO_COM_CHECKED
        };

        private const int DELAY_MS_SEND_BYTE = 10;

        // e.g. ALMANAC_LOAD CHECK_TIME_ON, GPS, "Path Almanac DB"
        // e.g. ALMANAC_LOAD CHECK_TIME_OFF, GLONASS, "Path Almanac DB"
        bool Arg1_b_CheckTime;
        Tools.GNSS.GNSS.Constellation Arg2_SatType_Constellation;
        string Arg3_String_PathDBFile;

        ICommand objParentCommand;
        /// <summary>
        /// Zero-based script row this command was compiled from; it stays 0 until compileCommand
        /// succeeds and is sent with every highlight request.
        /// </summary>
        int nIndexRow;
        string strNameTest;

        /// <summary>
        /// The log tab is attached only when one is given; strNameTest is passed with each
        /// highlight request alongside the row.
        /// </summary>
        public TComAlmanacLoad(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
        {
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
            objParentCommand = objParentCommandIn;
            nIndexRow = 0;
            strNameTest = strNameRootCommandIn;
        }


        #region NODE_FUNCTIONS

        public ICommand getParentCommand()
        {
            return objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ETag.E_TAG_ALMANAC_LOAD];
        }

        public void addCommandChild(ICommand objCommandChild)
        {
        }

        public int getNumCommandChild()
        {
            return 0;
        }

        public ICommand getCommandAt(int nIndexCommand)
        {
            return null;
        }

        public int getIdCommand()
        {
            return (int)TTest.IdCommand.E_COMMAND_ALMANAC_LOAD;
        }

        public string getKey()
        {
            return ""; // this node has not key on the map...
        }

        #endregion NODE_FUNCTIONS




        #region LEAF_FUNCTIONS

        /// <summary>
        /// Reads the line at nIndexCurr, strips the command tag and expects exactly three
        /// comma-separated fields. For example, CHECK_TIME_OFF, GLONASS, "C:\db" splits into three
        /// parts, while a path containing a comma yields four parts and is rejected as a syntax
        /// error. On success nIndexCurr moves past this single line; on any failure it is left
        /// unchanged and false is returned.
        /// </summary>
        public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
        {
            bool bRetFunct = false;
            try
            {
                string strLineCompiled = vecTotContentCommand[nIndexCurr].Trim();
                strLineCompiled = strLineCompiled.Replace(TTest.vecCommandTest[(int)TTest.IdCommand.E_COMMAND_ALMANAC_LOAD],
                                                          ""); // ALWAYS DELETE THE TAG!!!!
                strLineCompiled = strLineCompiled.Trim();

                string[] vecParam = strLineCompiled.Split(',');
                if (vecParam.Length == 3)
                {
                    // Only the constellation field is trimmed, so a space after the comma before
                    // " GPS" still matches the label.
                    if (vecParam[0].ToUpper().CompareTo("CHECK_TIME_ON") == 0)
                    {
                        Arg1_b_CheckTime = true;
                    }
                    else if (vecParam[0].ToUpper().CompareTo("CHECK_TIME_OFF") == 0)
                    {
                        Arg1_b_CheckTime = false;
                    }
                    else
                    {
                        // The first field is matched case-insensitively but is not trimmed, so a
                        // space before its comma makes it a syntax error.
                        bRetFunct = false;
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                                      String.Format(vecMessage[(int) EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1,
                                                    vecTotContentCommand[nIndexCurr]), true);
                        return bRetFunct;
                    }

                    // The position of the trimmed, upper-cased label in SatTypeLabel is cast
                    // straight to Constellation, so that list must follow the enum's order; -1
                    // means the label is unknown.
                    int nFounded = Tools.AppSettings.SatTypeLabel.IndexOf(vecParam[1].Trim().ToUpper());
                    if(nFounded >= 0)
                        Arg2_SatType_Constellation = (Tools.GNSS.GNSS.Constellation)nFounded;
                    else
                    {
                        writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                                      String.Format(vecMessage[(int) EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1,
                                                    vecTotContentCommand[nIndexCurr]), true);
                        return false;
                    }

                    // Stored untrimmed, so the space after the comma and any quotes written in the
                    // script stay part of the path passed to LoadAlmanacDB and SendAlmanach.
                    Arg3_String_PathDBFile = vecParam[2];

                    // Start and end row are the same because the command occupies one line;
                    // advancing nIndexCurr lets the caller continue with the next line.
                    nIndexRow = nIndexCurr;
                    nIndexCurr++;
                    bRetFunct = true;
                }
                else
                {
                    bRetFunct = false;
                    // The message reports nIndexCurr + 1, turning the zero-based index into a
                    // one-based line number.
                    writeBuildLog(ETypeLog.E_TYPELOG_ERROR,
                                  String.Format(vecMessage[(int) EVecMessage.E_ERR_SYNTAX], nIndexCurr + 1,
                                                vecTotContentCommand[nIndexCurr]),
                                  true);
                }
            }
            catch (Exception objExc)
            {
                bRetFunct = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC,
                              String.Format(vecMessage[(int) EVecMessage.E_EXC_COMPILE_COMMAND], objExc.Message),
                              true);
            }

            return bRetFunct;
        }

        public int getIndexRowStartCommand()
        {
            return nIndexRow;
        }

        public int getIndexRowEndCommand()
        {
            return nIndexRow;
        }

        /// <summary>
        /// Returns false without logging when the worker has a cancellation pending or the test is
        /// aborted. Otherwise the result only says whether any device was available, because
        /// per-device load or send failures set that device's TestPlanFailure flag instead.
        /// </summary>
        public bool executeCommand(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            bool bRetFunct = false;
            try
            {
                if (!objFormTestPlanIn.objThreadExecTest.CancellationPending && !Tools.AppSettings.AbortTest)
                {
                    // --> Highlight the execution line
                    AlraLio.TProgressChangedUserState objProgState = new AlraLio.TProgressChangedUserState();
                    // Asks the UI, through the worker's progress report, to highlight this test's
                    // compiled row.
                    objProgState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,
                                          strNameTest, nIndexRow);
                    objFormTestPlanIn.objThreadExecTest.ReportProgress(0, objProgState);


                    writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], Arg3_String_PathDBFile), true);

                    if (Arg1_b_CheckTime == true)
                    {
                       // With the time check on, each device is armed with SetupWaitForRTC(10000)
                       // and its waitForRTC runs on its own task. WaitAll blocks until every task
                       // returns, so almanac loading starts only after all the waits have ended.
                       Task<TWaitForRTC>[] tasks = new Task<TWaitForRTC>[ RefreshDeviceAvailable().Count() ];
                       int nIndexTask = 0;
						   foreach(var device in RefreshDeviceAvailable()){
							  ((IGNSSStation) GSM.Manager.GetRoverInterface(device) ).GetMetaDataTriggers().SetupWaitForRTC(10000);
							  tasks[nIndexTask++] = Task<TWaitForRTC>.Factory.StartNew(GSM.GetTrigger(device).waitForRTC);
						   }

                       Task.WaitAll(tasks);
                    }

					foreach (var device in RefreshDeviceAvailable()) {
						// If the database fails to load, the send is skipped for that device.
						// Either failure marks the device's trigger, and the loop carries on with
						// the remaining devices.
						if (GSM.GetTrigger(device).AlmanachOnLive.LoadAlmanacDB(Arg2_SatType_Constellation,Arg3_String_PathDBFile))
						{
							if (!TUtility.SendAlmanach(Arg1_b_CheckTime, Arg2_SatType_Constellation, Arg3_String_PathDBFile, device))
							{
							   GSM.GetTrigger(device).TestPlanFailure = true;
							}
						}
						else
						{
							GSM.GetTrigger(device).TestPlanFailure = true;
						}
					}

					// With no available device nothing is loaded, and the command fails with the
					// no-com message.
					bRetFunct = RefreshDeviceAvailable().Count() != 0;

					if(!bRetFunct)
                        writeRunLog(ETypeLog.E_TYPELOG_ERROR, vecMessage[(int)EVecMessage.E_ERR_NO_COM_CHECKED], true);

                }
            }
            catch (Exception objExc)
            {
                // Any exception, including a task failure rethrown by WaitAll as an
                // AggregateException, is logged and makes the command fail.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int) EVecMessage.E_EXC_EXECUTE_COMMAND],objExc.Message), true);
                bRetFunct = false;
            }

            return bRetFunct;
        }

        #endregion LEAF_FUNCTIONS


    }
}
