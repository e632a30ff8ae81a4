/*
 * Keeps a test plan's tests by name, compiles all of them and runs a chosen sequence of them.
 * compileAllTest resets and recompiles every test from its ContentTest text and marks the matching
 * tree node as built or failed. For a failed test it also highlights the failing line in the form.
 * executeTestPlan runs the names in the form's execution list in that list's order and colours
 * each row by its result. It stops after a failure unless StopOnError is false. Its return value
 * comes from the devices' failure flags, not from the tests' results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraLio.DataTestPlan;
using AlraLio.Data;

namespace AlraLio.DataTestPlan
{
    class TTestPlan : TLogTestPlan
    {
        //****************************************************************************
        //**                   enumeration
        //****************************************************************************

        /// <summary>
        /// Enumeration du vecMessage
        /// </summary>
        private enum    EVecMessage 
        {
            /// <summary>
            /// Each value indexes the message at the same position in vecMessage.
            /// </summary>
            E_MES_INFO_ADD_TEST = 0,
            E_MES_INFO_DEL_ALL_TEST,
            E_EXC_ADD_TEST,
            E_EXC_CLEAR_ALL_TEST,
            E_EXC_COMPILE_ALL_TEST,
            E_EXC_EXEC_TEST_PLAN
        };

        //****************************************************************************
        //**
        //**                      Attributes                
        //**
        //****************************************************************************

        private TSession                                    objSession;
        private TreeView									objTreeTest;	// Tree containing tests
        /// <summary>
        /// Tests keyed by NameTest. The SortedDictionary keeps keys ordered by the default string
        /// comparer, so getTestAt and compileAllTest see tests in key order, not insertion order.
        /// </summary>
        private SortedDictionary<string, TTest>             dicTest;
        /// <summary>
        /// When true, the constructor's value, executeTestPlan stops after the first failed test.
        /// When false, it runs every listed test and resets device availability before each one.
        /// </summary>
        public bool                                         StopOnError { get; set; }

        // List of messages
        private static string[] vecMessage = new string[]              // list of messages sent in the log
        {
            "Added test [{0}] in Test Plan",                                    //E_MES_INFO_ADD_TEST
            "Deleted all test in Test plan",                                    //E_MES_INFO_DEL_ALL_TEST
            "Exception in function addTest: [{0}]",                             //E_EXC_ADD_TEST
            "Exception in function clearAllTest: [{0}]",                        //E_EXC_CLEAR_ALL_TEST
            "Exception in function compileAllTest: [{0}]",                      //E_EXC_COMPILE_ALL_TEST
            "Exception in function executeTestPlan: [{0}]"                      //E_EXC_EXEC_TEST_PLAN
        };
        
        //****************************************************************************
        //**
        //**                      Constructor                
        //**
        //****************************************************************************
        public TTestPlan(ref TSession objSessionInOut, TabControl tabControlLogIn = null, TreeView objTreeTestIn = null)
        {
            // The session and tree view are stored as given. A null tree view is accepted here but
            // makes compileAllTest fail with a logged exception.
            dicTest = new SortedDictionary<string, TTest>();
            objSession = objSessionInOut;
			objTreeTest = objTreeTestIn;
            StopOnError = true;

            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
        }

        //****************************************************************************
        //**
        //**                      addTest ()                
        //**
        //**     Description : Add a test in the test list
        //**     objTest     : TTest à inserer
        //**
        //**     Return      : true = ok , false = erreur
        //**
        //**
        //****************************************************************************
        public bool addTest(TTest objTest, bool bIsBuildLog = true)
        {
            // Adds the test under its current name. A null test returns false with no log entry. A
            // name already present makes Add throw; that is logged, false is returned, and the
            // existing test stays in place. bIsBuildLog false suppresses only the success message.
            bool    bRet = false;

            try
            {
                if (objTest != null)
                {
                    dicTest.Add(objTest.NameTest, objTest);
                    if (bIsBuildLog)
                    {
                        writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_MES_INFO_ADD_TEST], objTest.NameTest));
                    }  
                    bRet = true;
                }
            }
            catch (Exception objException)  //On specifie l'exception  
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_ADD_TEST], objException.Message));
            }

            return bRet;
        }

        //****************************************************************************
        //**
        //**                      UpdateTestContent ()                
        //**
        //**     Description : Update the content of the given test
        //**                   
        //****************************************************************************
        public bool updateTestContent(string TestName, string Content)
        {
            // Replaces only the stored text, so the test keeps its compiled commands until
            // compileAllTest runs again. Returns false for an unknown name.
            if ((dicTest != null) && (dicTest.Keys.Contains(TestName)))
            {
                dicTest[TestName].ContentTest = Content;
                return true;
            }

            return false;
        }

        //****************************************************************************
        //**
        //**                      getNumTest ()                
        //**
        //**     Description : Return the number of test in the test plan
        //**
        //****************************************************************************
        public int getNumTest()
        {
            return dicTest.Count;
        }

        //****************************************************************************
        //**
        //**                      getTestName ()                
        //**
        //**     Description : Return the test named strNameTest
        //**
        //****************************************************************************
        public TTest getTestName(string strNameTest)
        {
            TTest objTest = null;
            // An unknown name gives null; executeTestPlan checks for this and skips such names.
            if (dicTest.ContainsKey(strNameTest))
            {
                objTest = dicTest[strNameTest];
            }
            return objTest;
        }


        //****************************************************************************
        //**
        //**                      getTestAt ()                
        //**
        //**     Description : Return the test at nIndex
        //**
        //****************************************************************************
        public TTest getTestAt(int nIndex)
        {
            TTest objTest = null;
            // The index follows sorted key order, and ElementAt walks the dictionary from the
            // start on every call.
            if((nIndex >= 0) && (nIndex < dicTest.Count))
            {
                objTest = dicTest.ElementAt(nIndex).Value;
            }
            return objTest;
        }

        //****************************************************************************
        //**
        //**                      clearTestWithName ()                
        //**
        //**     Description : Remove a test
        //**
        //****************************************************************************
        public bool clearTestWithName(string strNameTest)
        {
            // Returns false when no test has that name.
            return dicTest.Remove(strNameTest);
        }

        //****************************************************************************
        //**
        //**                      clearAllTest ()                
        //**
        //**     Description : Clear all the test in the current session
        //**
        //**     Return      : true = ok , false = erreur
        //**
        //****************************************************************************
        public bool clearAllTest()
        {
            bool    bRet = false;

            try
            {
                // Only the dictionary is emptied; the tree view is not touched.
                dicTest.Clear();
                writeBuildLog(ETypeLog.E_TYPELOG_INFO, vecMessage[(int)EVecMessage.E_MES_INFO_DEL_ALL_TEST]);
                bRet = true;
            }
            catch (Exception objException)  //On specifie l'exception  
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_CLEAR_ALL_TEST], objException.Message));
            }

            return bRet;
        }

        //****************************************************************************
        //**
        //**                      compileAllTest () 
        //**
        //**     Description : Compile tous les tests de la session courante
        //**
        //**     Return          : true = ok , false = erreur
        //**
        //****************************************************************************
        public bool compileAllTest(FormTestPlan formTestPlanIn)
        {
            // Compiles every test even after one fails and returns the AND of all results. It also
            // returns false when an exception occurs, such as a tree with no root node. Each test
            // starts compiling at its first line.
            bool                                                                                            bRet = true;
            bool                                                                                            bRetTestCompile;
            bool                                                                                            bCommonBuildError = false;  // Provide feedback for the whole test plan build state
            string[]                                                                                        vecTotContentCommand;   // Content for current test compiled
            int                                                                                             nKeyIndex;
            SortedDictionary<string, TTest>.ValueCollection.Enumerator                                      objTestEnum;

            try
            {
                // Initialize Tests Compile Status
                TreeNode objRootNodeTree = objTreeTest.Nodes[0];
                // Iterates the dictionary values directly, so the dictionary must not change
                // during this loop or the enumerator throws.
                objTestEnum = dicTest.Values.GetEnumerator();
                while (objTestEnum.MoveNext())
                {
                    // Clears the previous children and state before recompiling.
                    objTestEnum.Current.resetCompileData();

                    // Splits on '\n' only, so with CRLF text each line keeps its trailing '\r'.
                    vecTotContentCommand = objTestEnum.Current.ContentTest.Split(new char[] { '\n' });

                    // After compiling, nKeyIndex holds the line index where the test stopped; on
                    // failure that line is highlighted below.
                    nKeyIndex = 0;
                    bRetTestCompile = objTestEnum.Current.compileCommand(vecTotContentCommand, ref nKeyIndex);

                    bRet &= bRetTestCompile;
                    // Used here as a found marker: it is cleared for each test, and the first node
                    // whose text equals the test name sets it, which ends the search.
                    bCommonBuildError = false;

                    // Mark this test name as successfully built or not
                    for (int nInd = 0; (nInd < objRootNodeTree.Nodes.Count) && !bCommonBuildError; nInd++)
                    {

                        // Only direct children of the root node are searched, so a test with no
                        // node is compiled but not marked.
                        if (objRootNodeTree.Nodes[nInd].Text == objTestEnum.Current.NameTest)
                        {
                            bCommonBuildError = true;
                            if (bRetTestCompile)
                            {
                                // Image index 1 on success and 2 on failure, set for both the
                                // normal and the selected state.
                                objRootNodeTree.Nodes[nInd].ImageIndex = 1;
                                objRootNodeTree.Nodes[nInd].SelectedImageIndex = 1;
                            }
                            else
                            {
                                // The failing line is located by test name and by the index where
                                // compiling stopped.
                                objRootNodeTree.Nodes[nInd].ImageIndex = 2;
                                objRootNodeTree.Nodes[nInd].SelectedImageIndex = 2;
                                //Colorize the ErreurBuild
                                formTestPlanIn.highlightLineInRichEditForBuildErrTest(objRootNodeTree.Nodes[nInd].Text, nKeyIndex);
                            }
                        }

                    }
                }                
            }
            catch (Exception objException)  //On specifie l'exception  
            {
                // Tests after the one that threw are not compiled, and their nodes are not
                // updated.
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_ALL_TEST], objException.Message));
            }

            return bRet;
        }

        //****************************************************************************
        //**
        //**                      executeTestPlan ()                
        //**
        //**     Description : Execute les tests de du plan de test
        //**
        //**     objFormTestPlanIn   : formulaire du Test Plan courant
        //**
        //**
        //**     Return              : masque des devices en echec (bit 8 + index du device)
        //**
        //****************************************************************************
        public int executeTestPlan(FormTestPlan objFormTestPlanIn)
        {
            // Runs the tests named in the form's list, in list order. The returned int sets bit 8
            // plus each position in LstNmeaComChecked whose device reports TestPlanFailure.
            // Per-test results only decide whether to go on and how each row is coloured.
            bool                                    bRet = true;
            TTest                                   objTest;
            
            try
            {
                // Checked before each test: the loop goes on while every test so far passed or
                // StopOnError is false, and while no cancel or AbortTest is pending.
                for (int nIndexNameTest = 0; (nIndexNameTest < objFormTestPlanIn.LstTestNameToExecute.Count) && (bRet || StopOnError == false) && (!objFormTestPlanIn.objThreadExecTest.CancellationPending) && (!AppSettings.AbortTest);
                     nIndexNameTest++)
                {
                    objTest = getTestName(objFormTestPlanIn.LstTestNameToExecute[nIndexNameTest]);
                    // Device availability is reset before every test only when StopOnError is
                    // false.
                    if (StopOnError == false)
                    {
                        //Clean EquipmentAvailable if it's really the first use of it by a device
                        //(it's impossible to discriminant a first use with test ending with erro)
                        objFormTestPlanIn.CleanDeviceAvailable();
                    }
                    //Clean TTFVFailureNumber
                    objFormTestPlanIn.CleanDeviceTTFFFailure();
                    // A name with no test is skipped: it gets no colour and does not change bRet.
                    if (objTest != null)
                    {
                        bool bTestRet = true;

                        // Row nIndexNameTest turns Gainsboro while the test runs, then Red on
                        // failure or GreenYellow on success.
                        objFormTestPlanIn.ColoredTestExecutionResult(System.Drawing.Color.Gainsboro, nIndexNameTest);
                        bTestRet = objTest.executeCommand(objFormTestPlanIn);

                        // One failed test makes bRet false, which stops the loop when StopOnError
                        // is true.
                        bRet &= bTestRet;

                        if (!bTestRet)
                        {
                            objFormTestPlanIn.ColoredTestExecutionResult(System.Drawing.Color.Red, nIndexNameTest);
                        }
                        else
                        {
                            objFormTestPlanIn.ColoredTestExecutionResult(System.Drawing.Color.GreenYellow, nIndexNameTest);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                // The exception is logged, and the status is still computed below from the device
                // flags.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(TTestPlan.vecMessage[(int)TTestPlan.EVecMessage.E_EXC_EXEC_TEST_PLAN], objException.Message));
            }
            
            //Calculate test status
            int nTestStatus = 0;
            // Example: with three checked devices where devices 0 and 2 report failure, the result
            // is (1 << 8) | (1 << 10) = 0x500. Zero means no checked device reported failure.
            for (int nIndexDevice = 0; nIndexDevice < objFormTestPlanIn.LstNmeaComChecked.Count; ++nIndexDevice )
            {
                bool bTestFail = objFormTestPlanIn.Session.getDeviceWithNmeaCom(objFormTestPlanIn.LstNmeaComChecked[nIndexDevice]).TestPlanFailure;
                if (bTestFail)
                {
                    nTestStatus |= 0x01 << (nIndexDevice + 8);
                }
            }
            
            return nTestStatus;
        }
    }
}
