/*
 * Three leaf test-plan commands manage named log terminals: one opens a log file under an alias,
 * one writes a line to it, and one closes it. Each command parses its own script line in
 * compileCommand and keeps the arguments as raw text, along with the row index. executeCommand
 * later resolves that text through TVariablePool and acts on LogPool, so the alias given to the
 * open command is the key that the print and close commands look up. Compile must run before
 * execute, because execution uses only the fields that compile filled in. All three log errors
 * instead of throwing, and return false to the caller.
 */
using System;
using System.Linq;

using Tools.Logs;
using Tools;


namespace DataTestPlan
{		
	/// <summary>
	/// Opens a log terminal. After the tag, the script line holds an alias, a path and an optional
	/// mode, separated by commas.
	/// </summary>
	class TComOpenTerminal : TLogTestPlan, ICommand
	{				
		/// <summary>
		/// Alias and path are stored as written in the script and are passed through
		/// ReplaceVariable only when the command executes, so run-time variable values apply.
		/// </summary>
		private String Alias;
		private String PathLog;
		/// <summary>
		/// Defaults to NEW. Compile also resets it to NEW before reading the optional third
		/// argument, so a line with two arguments never keeps the mode from an earlier parse.
		/// </summary>
		private LogHandle.Mode FileMode;

		private ICommand objParentCommand;
		/// <summary>
		/// Zero-based row of the script line this command came from. It is used for the highlight
		/// during execution and as both start and end row, because the command spans one line.
		/// </summary>
		private int nIndexRow;   
		/// <summary>
		/// Name of the root test, sent with the row so the UI knows which test text to highlight.
		/// </summary>
		private string strNameTest;
		
		/// <summary>
		/// Log output is bound to the tab control only when one is passed; with null,
		/// setTabControlLog is not called.
		/// </summary>
		public TComOpenTerminal(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
		{						
			if (tabControlLogIn != null)
			{
				setTabControlLog(tabControlLogIn);
			}
			
			Alias = "";
			PathLog = "";
			FileMode = LogHandle.Mode.NEW;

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
			return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_OPEN_TERMINAL];
		}
	
		/// <summary>
		/// A leaf command takes no children: adding is ignored, the count is zero and any index
		/// returns null.
		/// </summary>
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
			return (int)TTest.ECommandTest.E_COMMAND_TEST_OPEN_TERMINAL;
		}

		public string getKey()
		{
			return "";
		}
	
		/// <summary>
		/// Parses the line at nIndexCurr and advances nIndexCurr by one only when there are two or
		/// three arguments; otherwise it stays put. Example, tag already stripped: " T1 ,
		/// logs\a.txt , append" splits into "T1", "logs\a.txt" and "append", giving Alias "T1",
		/// PathLog "logs\a.txt" and mode APPEND.
		/// </summary>
		public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
		{							
			bool bOK  = true;
			// Keeps the original row so the syntax error still names the right line after
			// nIndexCurr has moved on.
			int nIndexLine = nIndexCurr;
			nIndexRow = nIndexCurr;

			try			
            {
				// Replace removes every occurrence of the tag text in the line, not just the
				// leading one. An empty remainder splits into one empty string and fails the count
				// check.
				string[] vecStrArgs = vecTotContentCommand[nIndexCurr].Trim().Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_OPEN_TERMINAL], "").Trim().Split(','); 

				if ((vecStrArgs.Count() == 2) || (vecStrArgs.Count() == 3))
				{
					Alias = vecStrArgs[0].Trim(); 
					// Checks are combined with &= so all of them run; an empty alias or path fails
					// even when the argument count is right.
					bOK &= Alias.Count() > 0;

					PathLog = vecStrArgs[1].Trim(); 
					bOK &= PathLog.Count() > 0;

					FileMode = LogHandle.Mode.NEW;
					if (vecStrArgs.Count() == 3) //Optional
					{
						// The mode word is matched case-insensitively, so "append" and "Append"
						// both select APPEND.
						switch (vecStrArgs[2].Trim().ToUpper())
						{
							case "NEW":
								FileMode = LogHandle.Mode.NEW;
								break;

							case "APPEND":
								FileMode = LogHandle.Mode.APPEND;
								break;

							default:
								writeBuildLog(ETypeLog.E_TYPELOG_ERROR, "Only NEW or APPEND are allowed");
								bOK = false;
								break;
						}
					}
					nIndexCurr++;
				}			
				else
				{
					bOK = false;
				}
						
				if (!bOK)
				{										
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComOpenTerminal.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
																		nIndexLine + 1, vecTotContentCommand[nIndexLine]));	
				}
			}
			catch (Exception e)
			{
				// Any exception, such as an nIndexCurr outside the array, is logged as a compile
				// exception and the line counts as failed.
				bOK  = false;
				writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(TComOpenTerminal.vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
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
		/// Returns false without acting if the worker is cancelled or AppSettings.AbortTest is set.
		/// Otherwise it asks, through ReportProgress, for this command's row to be highlighted,
		/// logs the resolved values and returns the result of LogPool.Creation.
		/// </summary>
		public bool executeCommand(AlraLio.FormTestPlan  objFormTestPlanIn)
		{							
			bool bOK  = false;
			
			try
			{						                                                    
				if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {						    				
                	AlraLio.TProgressChangedUserState progressChangeUserState = new AlraLio.TProgressChangedUserState();
					progressChangeUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,															 
															strNameTest,
															nIndexRow);
					objFormTestPlanIn.objThreadExecTest.ReportProgress((int)AlraLio.FormTestPlan.EProgressChanged.OPTIONAL, progressChangeUserState);
                
					writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format("Open log terminal {0} with mode {1} in location {2}",
													 										  TVariablePool.Inst().ReplaceVariable(Alias), FileMode.ToString(), TVariablePool.Inst().ReplaceVariable(PathLog)));

                	// Alias and path are resolved again here instead of reusing the logged
                	// strings, so each makes its own ReplaceVariable call.
                	bOK = LogPool.Creation(TVariablePool.Inst().ReplaceVariable(Alias), 
										TVariablePool.Inst().ReplaceVariable(PathLog), FileMode);
				}
			}
			catch (Exception e)
			{
				writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(TComOpenTerminal.vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], 
																	e.Message));								                                                      
            }
            
			return bOK;
		}
												
		/// <summary>
		/// Indexed by EVecMessage, so the order of these strings must match the enum values.
		/// </summary>
		private static string[] vecMessage = {"Exception in function TComOpenTerminal:compileCommand: [{0}]", 
											  "Exception in function TComOpenTerminal:executeCommand: [{0}]", 
											  "Syntax error at line [{0}]:[{1}]",
                                              "Executing command [RANDOMDELAY {0}, {1}, (exec: {2})]"};
		
        private enum EVecMessage : int
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_EXECUTE_COMMAND = 3                        
        }		
	}	
			
	/// <summary>
	/// Writes one line to a terminal opened earlier under the same alias. The script line holds the
	/// alias, a comma, then the text.
	/// </summary>
	class TComPrintTerminal : TLogTestPlan, ICommand
	{				
		private String Alias;
		private String Content;

		private ICommand objParentCommand;
		private int nIndexRow;   
		private string strNameTest;
				
		public TComPrintTerminal(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
		{						
			if (tabControlLogIn != null)
			{
				setTabControlLog(tabControlLogIn);
			}
			
			Alias = "";	
			Content = "";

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
			return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_PRINT_TERMINAL];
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
			return (int)TTest.ECommandTest.E_COMMAND_TEST_PRINT_TERMINAL;
		}

		public string getKey()
		{
			return "";
		}
	
		/// <summary>
		/// Unlike the open command, nIndexCurr advances after the checks whether or not they pass.
		/// It only stays put when an exception is thrown before the increment.
		/// </summary>
		public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
		{							
			bool bOK  = true;

			try			
            {
				nIndexRow = nIndexCurr;
				string[] vecStrArgs = vecTotContentCommand[nIndexCurr].Trim().Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_PRINT_TERMINAL], "").Trim().Split(','); 

				// At least two pieces are required, so the line must contain a comma. The split is
				// used only to get the alias.
				if (vecStrArgs.Count() >= 2) 
				{
					Alias = vecStrArgs[0].Trim(); 
					bOK &= Alias.Count() > 0;

					// Content is taken from the trimmed original line after its first comma, so
					// commas inside the text are kept. For "<tag> T1, x=1, y=2" the alias is "T1"
					// and the content is " x=1, y=2", leading space included, because it is not
					// trimmed.
					Content = vecTotContentCommand[nIndexCurr].Trim().Substring(vecTotContentCommand[nIndexCurr].Trim().IndexOf(",")+1);
					bOK &= Content.Count() > 0;
				}			
				else
				{
					bOK = false;
				}
						
				if (!bOK)
				{										
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComPrintTerminal.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
																		nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));	
				}
				nIndexCurr++;
			}
			catch (Exception e)
			{
				bOK  = false;
				writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(TComPrintTerminal.vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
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
			
			try
			{						                                                    
				if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {						    				
                	AlraLio.TProgressChangedUserState progressChangeUserState = new AlraLio.TProgressChangedUserState();
					progressChangeUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,															 
															strNameTest,
															nIndexRow);
					objFormTestPlanIn.objThreadExecTest.ReportProgress((int)AlraLio.FormTestPlan.EProgressChanged.OPTIONAL, progressChangeUserState);
                
					writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format("Write log terminal {0} : {1}",
													 										  TVariablePool.Inst().ReplaceVariable(Alias), TVariablePool.Inst().ReplaceVariable(Content)));

					// A null handle means no terminal is open under the resolved alias; the result
					// is then false and nothing is written.
					LogHandle objLogHandle = LogPool.GetLogHandle(TVariablePool.Inst().ReplaceVariable(Alias));																					
                	bOK = objLogHandle != null;

					if (bOK)
					{
						// The result of WriteLine becomes the command's result.
						bOK = objLogHandle.WriteLine(TVariablePool.Inst().ReplaceVariable(Content));					
					}
				}
			}
			catch (Exception e)
			{
				writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(TComPrintTerminal.vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], 
																	e.Message));								                                                      
            }
            
			return bOK;
		}
												
		private static string[] vecMessage = {"Exception in function TComPrintTerminal:compileCommand: [{0}]", 
											  "Exception in function TComPrintTerminal:executeCommand: [{0}]", 
											  "Syntax error at line [{0}]:[{1}]",
                                              "Executing command [RANDOMDELAY {0}, {1}, (exec: {2})]"};
		
        private enum EVecMessage : int
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_EXECUTE_COMMAND = 3                        
        }		
	}	


	/// <summary>
	/// Closes the terminal opened under an alias. Everything after the tag is the alias, commas
	/// included.
	/// </summary>
	class TComCloseTerminal : TLogTestPlan, ICommand
	{				
		private String Alias;
		
		private ICommand objParentCommand;
		private int nIndexRow;   
		private string strNameTest;

		public TComCloseTerminal(string strNameRootCommandIn, System.Windows.Forms.TabControl tabControlLogIn = null, ICommand objParentCommandIn = null)
		{						
			if (tabControlLogIn != null)
			{
				setTabControlLog(tabControlLogIn);
			}
			
			Alias = "";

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
			return TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_CLOSE_TERMINAL];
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
			return (int)TTest.ECommandTest.E_COMMAND_TEST_CLOSE_TERMINAL;
		}

		public string getKey()
		{
			return "";
		}
	
		public bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr)
		{							
			bool bOK  = true;

			try			
            {
				nIndexRow = nIndexCurr;
				// There is no split here: the trimmed rest of the line, e.g. "T1" from "<tag> T1",
				// is the whole alias. Only an empty alias is a syntax error.
				Alias = vecTotContentCommand[nIndexCurr].Trim().Replace(TTest.vecCommandTest[(int)TTest.ECommandTest.E_COMMAND_TEST_CLOSE_TERMINAL], "").Trim(); 
				bOK &= Alias.Count() > 0;
						
				if (!bOK)
				{										
					writeBuildLog(ETypeLog.E_TYPELOG_ERROR, string.Format(TComCloseTerminal.vecMessage[(int)EVecMessage.E_ERR_SYNTAX],
																		nIndexCurr + 1, vecTotContentCommand[nIndexCurr]));	
				}
				// Advances even after a syntax error, as the print command does.
				nIndexCurr++;
			}
			catch (Exception e)
			{
				bOK  = false;
				writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(TComCloseTerminal.vecMessage[(int)EVecMessage.E_EXC_COMPILE_COMMAND],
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
			
			try
			{						                                                    
				if ((!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest))
                {						    				
                	AlraLio.TProgressChangedUserState progressChangeUserState = new AlraLio.TProgressChangedUserState();
					progressChangeUserState.setParam(AlraLio.TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST,															 
															strNameTest,
															nIndexRow);
					objFormTestPlanIn.objThreadExecTest.ReportProgress((int)AlraLio.FormTestPlan.EProgressChanged.OPTIONAL, progressChangeUserState);
                
					writeRunLog(ETypeLog.E_TYPELOG_INFO, String.Format("Close log terminal {0}", TVariablePool.Inst().ReplaceVariable(Alias)));																													

					// The handle is looked up before Destroy, so an alias with no open terminal
					// gives false without calling Destroy.
					bOK = LogPool.GetLogHandle(TVariablePool.Inst().ReplaceVariable(Alias)) != null; 

					if (bOK)
					{
						bOK = LogPool.Destroy(TVariablePool.Inst().ReplaceVariable(Alias));
					}
				}
			}
			catch (Exception e)
			{
				writeRunLog(ETypeLog.E_TYPELOG_EXC, string.Format(TComCloseTerminal.vecMessage[(int)EVecMessage.E_EXC_EXECUTE_COMMAND], 
																	e.Message));								                                                      
            }
            
			return bOK;
		}
												
		private static string[] vecMessage = {"Exception in function TComCloseTerminal:compileCommand: [{0}]", 
											  "Exception in function TComCloseTerminal:executeCommand: [{0}]", 
											  "Syntax error at line [{0}]:[{1}]",
                                              "Executing command [RANDOMDELAY {0}, {1}, (exec: {2})]"};
		
        private enum EVecMessage : int
        {
            E_EXC_COMPILE_COMMAND = 0,
            E_EXC_EXECUTE_COMMAND = 1,
            E_ERR_SYNTAX = 2,
            E_INFO_EXECUTE_COMMAND = 3                        
        }		
	}	
}
