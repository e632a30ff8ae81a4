/*
 * Waits until the available rover devices report a given number of tracked satellites for a given
 * duration, within a timeout in milliseconds. compileCommand parses three comma-separated IntOrVar
 * arguments and an optional "untracked_included" flag. executeCommand resolves them, configures
 * each device's metadata triggers, starts one task per device on its trigger's wait method and
 * blocks until all of them finish. It then logs each device's outcome and writes each device's
 * timing and loop counters to that device's log file in the enclosing test. The command succeeds
 * if at least one device reported no failure.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Linq;

using GNSSStationCore;

namespace DataTestPlan
{	
	class TComWaitSatTracked : TLogTestPlan, ICommand
    {										
      /// <summary>
      /// In the script the arguments come as satellite count, duration, then wait timeout, which is
      /// not the order of these fields.
      /// </summary>
      private IntOrVar nMsWaitForSatTracked;
      private IntOrVar SatTrackedNUmber;
      private IntOrVar SatTrackedDuration;
      /// <summary>
      /// Set to true only by a fourth argument "untracked_included", and passed to every device's
      /// setup.
      /// </summary>
      private Boolean NotTrackedIncluded;
      
      private ICommand objParentCommand;
      private int nIndexRow;   
      private string strNameTest;

		public TComWaitSatTracked(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
		{        
			if (tabControlLogIn != null)            
            {
				setTabControlLog(tabControlLogIn);
			}            

            objParentCommand = objParentCommandIn;
            nIndexRow = 0;   
            strNameTest = strNameRootCommandIn;
        }

        public ICommand getParentCommand()
        {
            return this.objParentCommand;
        }

        public string getTagCommand()
        {
            return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_WAIT_SAT_TRACKED];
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
            return (int)TTest.ECommandTest.E_COMMAND_TEST_WAIT_SAT_TRACKED;
        }

        public string getKey()
        {
            return "";
        }

		public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
		{							
			bool bOK  = false;

            try
            {
                string strTmp = vecTotContentCommand[nIndexCurr];
                strTmp = strTmp.Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_WAIT_SAT_TRACKED], "");
                strTmp = strTmp.Trim();                

                try
				{                    
					// With fewer than three pieces, vecParam[1] or vecParam[2] throws; the inner
					// catch turns this into a syntax error instead of a compile exception.
					string[] vecParam = strTmp.Split(',');				                                        

					SatTrackedNUmber = new IntOrVar(vecParam[0]);		                                        
					SatTrackedDuration = new IntOrVar(vecParam[1]);		                                        
					nMsWaitForSatTracked = new IntOrVar(vecParam[2]);
	
					// An invalid argument returns false at once, after its own log line, skipping
					// the shared error log below and leaving nIndexCurr unchanged.
					if ((SatTrackedNUmber.IsOK == false) || (SatTrackedDuration.IsOK == false) || (nMsWaitForSatTracked.IsOK == false))
					{												    												
						writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComWaitSatTracked.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
														nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));	
						return false;
					}																																				                                                                    
					
					if (vecParam.Length == 4)
					{						
						// The flag is compared case-insensitively after trimming, so "
						// Untracked_Included" is accepted; any other fourth word is a syntax
						// error.
						if(string.Compare("untracked_included", vecParam[3].Trim() ,true) == 0)
						{
                			NotTrackedIncluded = true;
						}
						else
						{		
							bOK = false;			
							writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComWaitSatTracked.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
														nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));																	
							return bOK;
						}																		
					}
					
					// The row is recorded and nIndexCurr advanced only when every check has
					// passed.
					nIndexRow = nIndexCurr;					
					nIndexCurr++;

					bOK = true;   
				}
				catch (Exception)
				{
					bOK  = false;
				}             

				if (!bOK)
				{										
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComWaitSatTracked.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
														nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));	
				}
			}
			catch (Exception e)
			{
				bOK  = false;
				writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(TComWaitSatTracked.vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
																		e.Message));
			}
			return bOK;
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
		/// Returns false if the worker is cancelled, AbortTest is set or an argument fails to
		/// resolve. Otherwise the result is true when at least one device did not flag
		/// TestPlanFailure: with three devices of which two fail, the command still succeeds.
		/// </summary>
		public bool executeCommand(AlraLio.FormTestPlan  objFormTestPlanIn)
		{							
			bool bOK  = false;
			
			string strCounterLoop = "";

			int nSatTrackedNumber;
			int nSatTrackedDuration;
			int nMsWait;
            TTest objParentTest = null;

			try
			{						
				if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!Tools.AppSettings.AbortTest))
                {					
                    	bOK = SatTrackedNUmber.GetNumValue(out nSatTrackedNumber);
                    	bOK &= SatTrackedDuration.GetNumValue(out nSatTrackedDuration);
                    	bOK &= nMsWaitForSatTracked.GetNumValue(out nMsWait);

                    	if (bOK == true)
                    	{																			                    		
                        	AlraLio.TProgressChangedUserState progressChangeUserState = new AlraLio.TProgressChangedUserState();
							progressChangeUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,															 
															strNameTest,
															nIndexRow);
							objFormTestPlanIn.objThreadExecTest.ReportProgress((int)AlraLio.FormTestPlan.EProgressChanged.OPTIONAL, progressChangeUserState);
                        
                        	writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], nSatTrackedNumber.ToString() + " " + nSatTrackedDuration.ToString() + " stimeout : " + nMsWait.ToString()));

                        	// The array is sized from one call to RefreshDeviceAvailable, then
                        	// filled and read during later calls, with tasks matched to devices by
                        	// position. The device list must therefore keep the same count and
                        	// order across these calls.
                        	Task<TWaitForSatTracked>[] vTasks = new Task<TWaitForSatTracked>[RefreshDeviceAvailable().Count()];			
                        
                        	int i = 0;
                            	foreach (var strDevice in RefreshDeviceAvailable())
                            	{                                
	                                ((IGNSSStation)GSM.Manager.GetRoverInterface(strDevice)).GetMetaDataTriggers()
            	            		.SetupWaitForSatTracked(nSatTrackedNumber, nSatTrackedDuration, nMsWait, NotTrackedIncluded);                                

									// Each device is set up just before its task starts. The waits
									// run in parallel, so total time depends on the slowest device
									// rather than on the sum of all waits.
									vTasks[i] = Task<TWaitForSatTracked>.Factory.StartNew(GSM.GetTrigger(strDevice).waitForSatTracked);                					                                

                                	i++;
								}
								
								// Blocks this worker thread until every task ends. If a task
								// throws, WaitAll throws an AggregateException, which is caught
								// below, and the result becomes false.
								Task.WaitAll(vTasks);

								getCounterParentLoop(ref strCounterLoop);
								
								objParentTest = getParentTestCommand();
																												
								// bOK is reused: it now starts false and becomes true at the first
								// device without a failure flag.
								bOK = false;
								int j = 0;
								foreach (var strDevice in RefreshDeviceAvailable())
								{
									writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_WAITFOR_SAT_TRACKED],
																		vTasks[j].Result.strDeviceName,
																		vTasks[j].Result.nMsWaitForSatTracked));

									// Failure is read from the device's trigger; the task result
									// supplies only the device name and time for the logs.
									if (GSM.GetTrigger(strDevice).TestPlanFailure)
									{
										writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_ERROR], vTasks[j].Result.strDeviceName));
									}
									else
									{
										bOK = true;
									}
										
									if (objParentTest != null)
									{
										// The line is written only for devices that have a log
										// file in the enclosing test; with no enclosing test, no
										// file is written.
										System.IO.FileStream objFileStreamLog = objParentTest.getDeviceTestLogFile(vTasks[j].Result.strDeviceName);
									 	if (objFileStreamLog != null)
                                  		{   
                                    		String strMessageWaitFor =  String.Format("Ms [{0}] Loop [{1}] \r\n", vTasks[j].Result.nMsWaitForSatTracked, strCounterLoop);                                    
                                             // Written as ASCII bytes, for example "Ms [1500] Loop
                                             // [13] \r\n" for a result of 1500 inside loops at
                                             // counters 1 and 3.
                                             byte[] info = System.Text.Encoding.ASCII.GetBytes(strMessageWaitFor);
                                             objFileStreamLog.Write(info, 0, info.Length);
                                        }																												
                                  }

									j++;
								}
                        	}
                        	else
                        	{                            	
								writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], "Cannot extract parameters"));
							}
                }
			}			
			catch (Exception e)
			{
				writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], 
																	e.Message));								                                                      
                bOK  = false;
            }

            // Runs after the try block on every path, including after an exception.
            RefreshDeviceAvailable();

			return bOK;
		}    
		
		/// <summary>
		/// Returns the first ancestor with an empty tag, cast to TTest, or null if there is none;
		/// an empty-tag ancestor that is not a TTest would throw InvalidCastException.
		/// </summary>
		private TTest getParentTestCommand()
		{
			ICommand objCommand;
			TTest objTest = null;
			
			objCommand = (ICommand)this;
			while (((objCommand = objCommand.getParentCommand()) != null) && (objTest == null))
			{
				if (objCommand.getTagCommand() == "")
				{
					objTest = (TTest)objCommand;
				}
			}
			
			return objTest;
		}	
		
		/// <summary>
		/// Builds the enclosing loops' ExecLoopCounter values into one string, outermost first and
		/// with no separator, so loops at 1 and 3 give "13".
		/// </summary>
		private void getCounterParentLoop(ref string strCounterLoopInOut)
		{
			ICommand objCommand;
			TComLoop objComLoop = null;
			
			strCounterLoopInOut = "";
			
			objCommand = (ICommand)this;
			while ((objCommand = objCommand.getParentCommand()) != null)
			{
				if (objCommand.getTagCommand() == TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_LOOP])
				{
					objComLoop = (TComLoop)objCommand;
					
					strCounterLoopInOut = string.Format("{0}{1}", objComLoop.ExecLoopCounter, strCounterLoopInOut);
				}			
			}
		}						

        /// <summary>
        /// Indexed by EVecMessage. E_INFO_EXECUTE_ERROR selects the last string, which is logged
        /// for each device whose trigger reports a failure.
        /// </summary>
        private static string[] vecMessage = {"Exception in function TComWaitForSatTracked:compileCommand: [{0}]", 
											  "Exception in function TComWaitForSatTracked:executeCommand: [{0}]", 
											  "Syntax error at line [{0}]:[{1}]",
											  "Wait Parameter [{0}]: [{1}] ms",
                                              "Executing command [WAITFOR_SAT_TRACKED {0}]",
											  "Executing command [WAITFOR_SAT_TRACKED] Time Out"};
		
        private enum EVecMessage : int
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
			E_INFO_WAITFOR_SAT_TRACKED = 3,
            E_INFO_EXECUTE_COMMAND = 4,
			E_INFO_EXECUTE_ERROR = 5                        
        }
	}
}
