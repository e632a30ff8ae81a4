/*
 * Sets a TTFF error margin on every rover device available when the command runs; the script
 * argument may be a number or a variable. compileCommand stores the argument as an IntOrVar and
 * records the row. executeCommand resolves it to an integer, highlights the row through the
 * worker's progress report and pushes the value to each device's metadata triggers. Two private
 * helpers walk up the parent chain: one builds a loop-counter string and the other finds the
 * enclosing test.
 */
using System;
using System.Windows.Forms;

using GNSSStationCore;

namespace DataTestPlan
{	
	class TComTTFFErrorMargin : TLogTestPlan, ICommand
    {										
      /// <summary>
      /// Parsed at compile time but resolved to a number only at execution, so the value applied is
      /// the variable's run-time value.
      /// </summary>
      private IntOrVar MarginTrials;
      
      private ICommand objParentCommand;
      private int nIndexRow;   
      private string strNameTest;

		public TComTTFFErrorMargin(string strNameRootCommandIn, TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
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
            return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_TTFF_ERROR_MARGIN];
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
            return (int)TTest.ECommandTest.E_COMMAND_TEST_TTFF_ERROR_MARGIN;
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
                // Everything after the tag, trimmed, is the single argument; no comma split is
                // done.
                string strTmp = vecTotContentCommand[nIndexCurr];
                strTmp = strTmp.Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_TTFF_ERROR_MARGIN], "");
                strTmp = strTmp.Trim();                

                try
				{                    
					MarginTrials = new IntOrVar(strTmp);					
					
					// When parsing fails, both "Cannot extract trial number" and the syntax error
					// are logged, and nIndexCurr and nIndexRow stay unchanged.
					bOK = MarginTrials.IsOK; 
					if (bOK == true)
					{
						nIndexRow = nIndexCurr;

						nIndexCurr++;

						bOK = true; 
					}
					else
					{
						writeBuildLog(ETypeLog.E_TYPELOG_ERROR, "Cannot extract trial number");                        
					}						 
				}
				catch (Exception)
				{
					bOK  = false;
				}             

				if (!bOK)
				{										
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComTTFFErrorMargin.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
																		nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));	
				}
			}
			catch (Exception e)
			{
				bOK  = false;
				writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(TComTTFFErrorMargin.vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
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
								
		public bool executeCommand(AlraLio.FormTestPlan  objFormTestPlanIn)
		{							
			bool bOK  = false;

			string strCounterLoop = "";			
			
			try
			{						
				if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!Tools.AppSettings.AbortTest))
                {					
                    int nMarginTrials;

					// The resolve flag gates all device work. When it is false, only an error line
					// is logged and the result stays false.
					bOK = MarginTrials.GetNumValue(out nMarginTrials);
					if (bOK == true)
					{						                                       		
						AlraLio.TProgressChangedUserState progressChangeUserState = new AlraLio.TProgressChangedUserState();
								progressChangeUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,															 
								 								strNameTest,
																nIndexRow);
						objFormTestPlanIn.objThreadExecTest.ReportProgress((int)AlraLio.FormTestPlan.EProgressChanged.OPTIONAL, progressChangeUserState);
                    
						writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_INFO_EXECUTE_COMMAND], MarginTrials.ToString()));	                                        						
						
						// Every device from RefreshDeviceAvailable gets the same margin. An
						// exception from any device, including a failed cast to IGNSSStation,
						// stops the loop, leaves the later devices unset and makes the result
						// false.
						foreach (var strDevice in RefreshDeviceAvailable())
                        {
                            ((IGNSSStation)GSM.Manager.GetRoverInterface(strDevice)).GetMetaDataTriggers().SetTTFFMargin(nMarginTrials);                                                    
            			}
			
						getCounterParentLoop(ref strCounterLoop);
						
						getParentTestCommand();
						
						bOK = true;					
					}
					else
					{
						writeRunLog(ETypeLog.E_TYPELOG_ERROR, "Cannot extract margin trial");
					}
                }
			}			
			catch (Exception e)
			{
				writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], 
																	e.Message));								                                                      
                bOK  = false;
            }
			
			return bOK;
		}    
		
		/// <summary>
		/// Walks up from the parent to the first ancestor whose tag is empty, casts it to TTest and
		/// returns it. Returns null if the chain ends first. An empty-tag ancestor that is not a
		/// TTest would throw InvalidCastException.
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
		/// Joins the ExecLoopCounter of every enclosing loop with no separator, outermost first,
		/// because each ancestor found is put in front. For example, an outer loop at 1 holding an
		/// inner loop at 3 gives "13".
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
        /// Indexed by EVecMessage, so the order of these strings must match the enum values.
        /// </summary>
        private static string[] vecMessage = {"Exception in function TComTTFFErrorMargin:compileCommand: [{0}]", 
											  "Exception in function TComTTFFErrorMargin:executeCommand: [{0}]", 
											  "Syntax error at line [{0}]:[{1}]",
											  "Wait Parameter [{0}]: [{1}] ms",
                                              "Executing command [SET_TTFF_ERROR_MARGIN {0}]"};
		
        private enum EVecMessage : int
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
			E_INFO_TTFF_MARGIN = 3,
            E_INFO_EXECUTE_COMMAND = 4                      
        }
	}	
}
