/*
 * Keeps the named tests of a plan, compiles them all and runs a chosen sequence of them. Tests
 * live in a SortedDictionary keyed by name, so getTestAt and compileAllTest visit them in sorted
 * name order, while executeTestPlan follows the order of the form's LstTestNameToExecute.
 * compileAllTest also sets each test's icon in the tree view. executeTestPlan colours each
 * executed row and returns a bitmask built from rover metadata rather than a pass/fail result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GNSSStationCore;

namespace DataTestPlan
{
    class TTestPlan : TLogTestPlan
    {
        private enum EVecMessage
        { 
            E_MES_INFO_ADD_TEST=0,
            E_MES_INFO_DEL_ALL_TEST,
            E_EXC_ADD_TEST,
            E_EXC_CLEAR_ALL_TEST,
            E_EXC_COMPILE_ALL_TEST,
            E_EXC_EXEC_TEST_PLAN,
        };
        private static String [] vecMessage = new String[]{ 
            "Added test [{0}] in Test Plan",
            "Deleted all test in Test plan",
            "Exception in function addTest: [{0}]",
            "Exception in function clearAllTest: [{0}]",
            "Exception in function compileAllTest: [{0}]",
            "Exception in function executeTestPlan: [{0}]",
        };

        private TreeView objTreeTest;
        private SortedDictionary<String, TTest> dicTest;
        private AlraLio.TSession objSession
        {
            get
            {
                return AlraLio.AppSession.GetApplicationSession();
            }
        }

        /// <summary>
        /// True by default; when false, executeTestPlan keeps running later tests after one fails.
        /// </summary>
        public bool StopOnError { get; set; }

        public TTestPlan(TabControl tabControlLogIn=null, TreeView objTreeTestIn=null)
        {
            dicTest = new SortedDictionary<String, TTest>();
            objTreeTest = objTreeTestIn;
            StopOnError = true;
            if (tabControlLogIn != null)
            {
                setTabControlLog(tabControlLogIn);
            }
        }
        /// <summary>
        /// A null test returns false without logging. A duplicate or null name makes Add throw,
        /// which is logged as an exception and returns false, leaving any existing entry in place.
        /// </summary>
        public Boolean addTest(TTest objTest,Boolean bIsBuildLog=true)
        {
            bool bRet = false;
            try
            {
                if (objTest != null)
                {
                    dicTest.Add(objTest.NameTest, objTest);
                    if (bIsBuildLog == true)
                    {
                        writeBuildLog(ETypeLog.E_TYPELOG_INFO, String.Format(vecMessage[(int)EVecMessage.E_MES_INFO_ADD_TEST], objTest.NameTest),true);
                    }
                    bRet = true;
                }
            }
            catch (Exception erExc)
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_ADD_TEST], erExc.Message),true);
                
            }
            return bRet;

        }

        /// <summary>
        /// Only replaces the stored text; the new content takes effect at the next compileAllTest.
        /// </summary>
        public Boolean updateTestContent(String TestName, String Content)
        {
            if (dicTest != null && dicTest.Keys.Contains(TestName) == true)
            {
                TTest objTest = dicTest[TestName];
                objTest.ContentTest = Content;
                return true;
            }
            return false;
        }
        
        public int getNumTest()
        {
            return dicTest.Count;
        }

        public TTest getTestName(String strNameTest)
        {
            TTest objTest = null;
            if (dicTest.ContainsKey(strNameTest)==true)
            {
                objTest = dicTest[strNameTest];
            }
            return objTest;
        }

        /// <summary>
        /// The index counts in sorted name order, not insertion order; an out-of-range index gives
        /// null.
        /// </summary>
        public TTest getTestAt(int nIndex)
        {
            TTest objTest = null;
            if ((nIndex >= 0) && (nIndex < dicTest.Count))
            {
                objTest = dicTest.ElementAt(nIndex).Value;
            }
            return objTest;
        }

        public bool clearTestWithName(String strNameTest)
        {
            return dicTest.Remove(strNameTest);
        }

        public Boolean clearAllTest()
        {
            bool bRet = false;
            try
            {
                dicTest.Clear();
                writeBuildLog(ETypeLog.E_TYPELOG_INFO, vecMessage[(int)EVecMessage.E_MES_INFO_DEL_ALL_TEST],true);
                bRet = true;
            }
            catch (Exception erExc)
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_CLEAR_ALL_TEST], erExc.Message),true);
            }
            return bRet;
        }

        /// <summary>
        /// Compiles every test even after one fails and returns true only if all succeeded. The
        /// test nodes are looked up under the tree's first root node; a missing tree or root
        /// throws, which is caught and returns false.
        /// </summary>
        public Boolean compileAllTest(AlraLio.FormTestPlan formTestPlanIn)
        {
            bool bRet,bCompileOk;
            bRet = bCompileOk =true;
            Boolean bFindTest=false;
            
            try
            {
                 // visit each test...
                TreeNode nodeMain = objTreeTest.Nodes[0];
                foreach(TTest objTest in dicTest.Values)
                {
                    objTest.resetCompileData();
                    // Each line's position in this array is its 0-based line number, which is what
                    // nIndexCurr refers to after compiling.
                    string[] vecTotContentCommand = objTest.ContentTest.Split(new char[]{'\n'});
                    int nIndexCurr = 0;
                    bCompileOk = objTest.compileCommand(vecTotContentCommand, ref nIndexCurr);
                    bRet &= bCompileOk;
                    // ... and seek the matching tree node
                    bFindTest = false;
                    // Only the first node whose text equals the test name is updated: image 1
                    // marks success and image 2 failure. On failure the line at nIndexCurr, where
                    // compile stopped, is highlighted in the editor.
                    for (int idxTest = 0; idxTest < nodeMain.Nodes.Count && !bFindTest; idxTest++)
                    {
                        if (nodeMain.Nodes[idxTest].Text == objTest.NameTest)
                        {
                            bFindTest = true;
                            if (bCompileOk == true)
                            {
                                nodeMain.Nodes[idxTest].ImageIndex = 1;
                                nodeMain.Nodes[idxTest].SelectedImageIndex = 1;
                            }
                            else
                            {
                                nodeMain.Nodes[idxTest].ImageIndex = 2;
                                nodeMain.Nodes[idxTest].SelectedImageIndex = 2;
                                formTestPlanIn.highlightLineInRichEditForBuildErrTest(nodeMain.Nodes[idxTest].Text, nIndexCurr);
                            }
                        }
                    }
                    
                }
            }
            catch (Exception erExc)
            {
                bRet = false;
                writeBuildLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_COMPILE_ALL_TEST],erExc.Message),true);
            }
        
            return bRet;
        }

        /// <summary>
        /// Runs the tests named in LstTestNameToExecute in list order. The loop stops on cancel, on
        /// abort, or after the first failure when StopOnError is set. A name with no matching test
        /// is skipped and its row is not coloured.
        /// </summary>
        public int  executeTestPlan(AlraLio.FormTestPlan objFormTestPlanIn)
        {
            Boolean bRet = true;
            TTest objTest;
            int nRetLogChecked = 0;
            try
            {
                for (int nCntTest = 0; (nCntTest < objFormTestPlanIn.LstTestNameToExecute.Count) && ((bRet == true) || (StopOnError == false)) && (objFormTestPlanIn.objThreadExecTest.CancellationPending == false) && (Tools.AppSettings.AbortTest == false); nCntTest++)
                {
                    objTest = getTestName(objFormTestPlanIn.LstTestNameToExecute[nCntTest]);
                    // Called for every listed name, including names that match no test.
                    CleanDeviceTTFFFailure();
                    if (objTest != null)
                    {
                        Boolean bRetTmp=true;
                        // The row is grey while the test runs, then red on failure or green-yellow
                        // on success.
                        objFormTestPlanIn.ColoredTestExecutionResult(Color.Gainsboro, nCntTest);
                        bRetTmp=objTest.executeCommand(objFormTestPlanIn);
                        bRet &= bRetTmp;
                        if (bRetTmp == false)
                        {
                            objFormTestPlanIn.ColoredTestExecutionResult(Color.Red, nCntTest);
                        }
                        else
                        {
                            objFormTestPlanIn.ColoredTestExecutionResult(Color.GreenYellow, nCntTest);
                        }
                    }
                }
                
            }
            catch (Exception erExc)
            {
                // The exception is logged and the method still computes its return value below.
                writeRunLog(ETypeLog.E_TYPELOG_EXC, String.Format(vecMessage[(int)EVecMessage.E_EXC_EXEC_TEST_PLAN],erExc.Message),true);
            }

            // The returned value depends only on rovers that are selected for test and whose
            // metadata flags a test plan failure, not on bRet. The k-th such rover, counting from
            // 0, sets bit 8+k, so three matches give bits 8, 9 and 10, i.e. 0x700 = 1792, and none
            // gives 0.
            var failureprotocols = from IRovers in GSM.Manager.GetRoverInterfaces()
                          where IRovers.GetMetaDataTriggers().IsSelectedForTest && IRovers.GetMetaDataTriggers().TestPlanFailure
                          select IRovers.GetInformation().StationName;

            int cnt_for_protocol_failure = 0;
            foreach (var f in failureprotocols)
            {
                // C# masks an int shift count to 5 bits, so a 24th match sets bit 31 and makes the
                // result negative, and a 25th wraps around to bit 0.
                nRetLogChecked |= (1 << (cnt_for_protocol_failure + 8)); // Protocol bits are greater than 8
                cnt_for_protocol_failure++;
            }
            return nRetLogChecked;
        }
    };
}
