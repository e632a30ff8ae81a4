#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlraLio.Data;
using AlraLio.DataTestPlan;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Test plan window, created at start with the command line: it builds the stand-alone tester
	/// from the arguments, holds the tests of the plan (tree, one script each, edited in the editor),
	/// compiles them, runs the checked ones on the checked NMEA ports of the session in
	/// objThreadExecTest, and shows the build and run logs.
	/// With an unattended command line (two options or more), AddTest loads the --s script and runs
	/// it; the end of the run answers the TCP client (--h) or leaves the application with the code.
	/// </summary>
    public class FormTestPlan : System.Windows.Forms.Form
    {
        #region Fields
        System.ComponentModel.IContainer components = null;
        public BackgroundWorker objThreadExecTest;
        public bool bIsTestLoaded;
        public bool bAnsweredAtLoad;                                    // LOAD_TEST_EXIT answered as it started the run: the end of the run answers nothing

        /// <summary>
        /// Event used to close the application with an error code
        /// </summary>
        public event CloseAndExit _CloseAndExit;

        private TTestPlan objTestPlan;
        private string strNameTestShown;                                // test shown in the editor
        private bool bTestFailed;                                       // a test of the running plan ended with errors
        /// <summary>
        /// Counter for the default "TestN" names. It only grows, even after all tests are removed.
        /// </summary>
        private int nTestNewIndex;
        private List<string> lstNmeaComChecked = new List<string>();
        private List<TDevice> lstDeviceNotFailed = new List<TDevice>();
        private List<string> lstTestNameToExecute = new List<string>();

        private System.Windows.Forms.ToolStrip toolStripTestPlan;
        private System.Windows.Forms.ToolStripButton tsbNewTest;
        private System.Windows.Forms.ToolStripButton tsbOpenTest;
        private System.Windows.Forms.ToolStripButton tsbSaveTest;
        private System.Windows.Forms.ToolStripButton tsbRemoveAllTest;
        private System.Windows.Forms.ToolStripSeparator tssTestPlan;
        private System.Windows.Forms.ToolStripButton tsbCompile;
        private System.Windows.Forms.ToolStripButton tsbPlay;
        private System.Windows.Forms.ToolStripButton tsbStop;
        private System.Windows.Forms.ToolStripButton tsbStopOnError;
        private System.Windows.Forms.ToolStripDropDownButton tsddSyntax;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.SplitContainer splitContainerLeft;
        private System.Windows.Forms.SplitContainer splitContainerRight;
        private System.Windows.Forms.TreeView treeViewTest;
        private System.Windows.Forms.ImageList imageListTest;
        private System.Windows.Forms.CheckedListBox checkedListBoxCom;
        private System.Windows.Forms.RichTextBox richTextBoxTest;
        private System.Windows.Forms.TabControl tabControlLog;
        private System.Windows.Forms.TabPage tabPageBuild;
        private System.Windows.Forms.TabPage tabPageRun;
        private System.Windows.Forms.TextBox textBoxBuildLog;
        private System.Windows.Forms.ListBox listBoxRunLog;
        #endregion Fields

        #region Constructors
        public FormTestPlan(string[] args)
        {
            InitializeComponent();

            // Started from the UI thread, so ProgressChanged and RunWorkerCompleted run on it,
            // while DoWork runs on a pool thread.
            objThreadExecTest = new BackgroundWorker();
            objThreadExecTest.WorkerReportsProgress = true;
            objThreadExecTest.WorkerSupportsCancellation = true;
            objThreadExecTest.DoWork += new DoWorkEventHandler(objThreadExecTest_DoWork);
            objThreadExecTest.ProgressChanged += new ProgressChangedEventHandler(EProgressChanged);
            objThreadExecTest.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objThreadExecTest_RunWorkerCompleted);
            bIsTestLoaded = false;
            GoToNextLabel = "";
            strNameTestShown = "";

            TSession objSession = AppSession.GetApplicationSession();
            objTestPlan = new TTestPlan(ref objSession, tabControlLog, treeViewTest);
            foreach (string strHelp in TTest.HelpOnLine)
            {
                tsddSyntax.DropDownItems.Add(strHelp);
            }

            // The stand-alone tester is built here, so the GetTester* and GetComSetup properties
            // give its values only once the form exists.
            AppStandAloneTester.Factory(args);
        }
        #endregion Constructors

        #region Properties
        /// <summary> True when the command line asks for an unattended test </summary>
        public bool GetTesterStatus
        {
            get { return AppStandAloneTester.GetInstance().GetActivated; }
        }

        /// <summary> Error found in the command line, empty if none </summary>
        public string GetTesterError
        {
            get { return AppStandAloneTester.GetInstance().Error; }
        }

        /// <summary> Layout file given with --c, null if none </summary>
        public string GetComSetup
        {
            get { return AppStandAloneTester.GetInstance().GetDeviceSetupFile; }
        }

        public bool IsRunningTest
        {
            get { return objThreadExecTest.IsBusy; }
        }

        /// <summary> Session whose devices run the plan (the application's, which loading a layout replaces) </summary>
        public TSession Session
        {
            get { return AppSession.GetApplicationSession(); }
        }

        /// <summary> NMEA (control) ports checked for the run </summary>
        public List<string> LstNmeaComChecked
        {
            get { return lstNmeaComChecked; }
        }

        /// <summary> Devices of the checked ports that have not failed yet; RefreshDeviceAvailable builds it </summary>
        public List<TDevice> LstDeviceNotFailed
        {
            get { return lstDeviceNotFailed; }
        }

        /// <summary> Names of the tests to run, in order; ColoredTestExecutionResult indexes it </summary>
        public List<string> LstTestNameToExecute
        {
            get { return lstTestNameToExecute; }
        }

        /// <summary> Label a GOTO or an IF asks to jump to, empty when none </summary>
        public string GoToNextLabel { get; set; }

        /// <summary> The command being run is followed by a WAITFOR_CONTROL or a WAITFOR_PARAMETER </summary>
        public bool IsNextCommandWaitForxxx { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Leaves the application with the error code of the stand-alone tester
        /// </summary>
        public void LeaveOnError()
        {
            // With no subscriber, nothing happens and the application stays up.
            if (_CloseAndExit != null)
                _CloseAndExit(AppStandAloneTester.GetInstance().SystemError);
        }

        /// <summary>
        /// Loads the script of the stand-alone tester (--s, or LOAD_TEST) as a test named after its
        /// file and compiles the plan. In unattended mode the test is then run.
        /// </summary>
        public bool AddTest()
        {
            TStandAloneTester objTester = AppStandAloneTester.GetInstance();

            // && stops early: the plan is compiled only when the file was read and added.
            bIsTestLoaded = loadTest(objTester.CurrentFilePlay.Trim(), objTester.GetTestName) && compileTestPlan();
            if (objTester.GetActivated)
            {
                if (bIsTestLoaded)
                {
                    // Lists the connected ports (new ones checked) before the run reads which
                    // ports are checked.
                    RefreshComPort();
                    PlayTest();
                }
                else if (objTester.RCV_Server == null)
                {
                    objTester.SystemError = (int)TStandAloneTester.SYSTEM_ERROR.TEST_FILE_COMPILATION_ERROR;
                    LeaveOnError();
                }
            }
            return bIsTestLoaded;
        }

        /// <summary>
        /// Compiles the plan and runs its checked tests (all of them in unattended mode)
        /// </summary>
        public void PlayTest()
        {
            // RunWorkerAsync throws while the worker is busy; a second Play is ignored here
            // instead.
            if (objThreadExecTest.IsBusy)
                return;

            // The editor's text is saved first, so the compile sees the edits on screen.
            saveEditorContent();
            if (!compileTestPlan())
            {
                // Only acts in unattended mode, where it reports the compile failure as the result
                // of the run.
                endOfTestPlan((int)TStandAloneTester.SYSTEM_ERROR.TEST_FILE_COMPILATION_ERROR);
                return;
            }

            lstTestNameToExecute.Clear();
            foreach (TreeNode objNode in treeViewTest.Nodes[0].Nodes)
            {
                // Clears the colours of the previous run.
                objNode.BackColor = treeViewTest.BackColor;
                // In unattended mode every test runs, checked or not.
                if (objNode.Checked || AppStandAloneTester.GetInstance().GetActivated)
                    lstTestNameToExecute.Add(objNode.Text);
            }

            lstNmeaComChecked.Clear();
            foreach (object objCom in checkedListBoxCom.CheckedItems)
            {
                lstNmeaComChecked.Add(objCom.ToString());
            }
            // Ports already holding a device are skipped when mounting. The loop below then clears
            // the failure flag of every device found on a checked port, so each run starts with
            // all of them available.
            mountTestPlanDevices();
            foreach (string strCom in lstNmeaComChecked)
            {
                TDevice objDevice = Session.getDeviceWithNmeaCom(strCom);
                if (objDevice != null)
                    objDevice.TestPlanFailure = false;
            }

            GoToNextLabel = "";
            bTestFailed = false;
            // RunWorkerCompleted reads AbortTest and bTestFailed to classify the run, so both are
            // cleared here.
            AppSettings.AbortTest = false;
            objTestPlan.StopOnError = tsbStopOnError.Checked;
            // The editor is read-only during the run, and saveEditorContent stores nothing while
            // the worker is busy. The scripts being run are never replaced.
            richTextBoxTest.ReadOnly = true;
            listBoxRunLog.Items.Clear();
            objThreadExecTest.RunWorkerAsync();
        }

        public void StopTest()
        {
            if (objThreadExecTest.IsBusy)
                objThreadExecTest.CancelAsync();
        }

        public void RemoveAllTest()
        {
            objTestPlan.clearAllTest();
            treeViewTest.Nodes[0].Nodes.Clear();
            strNameTestShown = "";
            richTextBoxTest.Clear();
            bIsTestLoaded = false;
        }

        /// <summary>
        /// Lists the control (NMEA) ports of the connected devices of the session. Ports already
        /// listed keep their check, new ones come checked.
        /// </summary>
        public void RefreshComPort()
        {
            // Only rovers with control enabled and a connected control port are listed.
            List<string> lstCom = GNSSStationCore.GSM.Manager.GetRoverInformations()
                                    .Where(Info => Info.Control && Info.Connected_control)
                                    .Select(Info => Info.Connected_control_PortName).ToList();
            // The unchecked ports are remembered, not the checked ones, so a port that is new to
            // the list comes checked. A port missing at one refresh loses its state and comes back
            // checked.
            List<string> lstUnchecked = checkedListBoxCom.Items.Cast<object>().Select(Item => Item.ToString())
                                    .Where(Com => !checkedListBoxCom.CheckedItems.Contains(Com)).ToList();

            checkedListBoxCom.Items.Clear();
            foreach (string strCom in lstCom)
            {
                checkedListBoxCom.Items.Add(strCom, !lstUnchecked.Contains(strCom));
            }
        }

        /// <summary>
        /// Builds LstDeviceNotFailed again from the checked ports
        /// </summary>
        public void RefreshDeviceAvailable()
        {
            // The list is built apart and then swapped in with one assignment. A reader of
            // LstDeviceNotFailed sees the old list or the new one, never a partly built one.
            List<TDevice> lstDevice = new List<TDevice>();
            foreach (string strCom in lstNmeaComChecked)
            {
                TDevice objDevice = Session.getDeviceWithNmeaCom(strCom);
                if ((objDevice != null) && (!objDevice.TestPlanFailure))
                    lstDevice.Add(objDevice);
            }
            lstDeviceNotFailed = lstDevice;
        }

        /// <summary>
        /// Makes every checked device available again before the next test of a plan that goes on
        /// after errors
        /// </summary>
        public void CleanDeviceAvailable()
        {
            foreach (string strCom in lstNmeaComChecked)
            {
                TDevice objDevice = Session.getDeviceWithNmeaCom(strCom);
                if (objDevice != null)
                    objDevice.TestPlanFailure = false;
            }
            RefreshDeviceAvailable();
        }

        /// <summary>
        /// Resets the TTFF failure counter of every checked device
        /// </summary>
        public void CleanDeviceTTFFFailure()
        {
            foreach (string strCom in lstNmeaComChecked)
            {
                TDevice objDevice = Session.getDeviceWithNmeaCom(strCom);
                if (objDevice != null)
                    objDevice.ResetTTFFErrorCounter();
            }
        }

        /// <summary>
        /// Colours the tree node of the test at nIndexNameTest in LstTestNameToExecute
        /// </summary>
        public void ColoredTestExecutionResult(Color objColor, int nIndexNameTest)
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous: the worker waits until the node is coloured, and
                // bTestFailed is written on the UI thread.
                Invoke((MethodInvoker)delegate { ColoredTestExecutionResult(objColor, nIndexNameTest); });
                return;
            }
            // Only Color.Red itself marks a failure. A colour built with FromArgb(255, 0, 0) does
            // not compare equal to it.
            if (objColor == Color.Red)
                bTestFailed = true;
            // nIndexNameTest must be an index of LstTestNameToExecute, else
            // ArgumentOutOfRangeException.
            TreeNode objNode = findTestNode(lstTestNameToExecute[nIndexNameTest]);
            if (objNode != null)
                objNode.BackColor = objColor;
        }

        /// <summary>
        /// Shows the test that failed to compile with its faulty line in red
        /// </summary>
        public void highlightLineInRichEditForBuildErrTest(string strNameTest, int nIndexLine)
        {
            showTest(strNameTest);
            highlightLine(nIndexLine, Color.LightPink, Color.Red);
        }

        /// <summary>
        /// ProgressChanged of objThreadExecTest: the state the running command reports
        /// </summary>
        public void EProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            TProgressChangedUserState objState = e.UserState as TProgressChangedUserState;
            if (objState == null)
                return;

            switch (objState.State)
            {
                case TProgressChangedUserState.EState.E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST:
                    // VecParam[0] is the test name and VecParam[1] the line index. The editor
                    // changes test only when the running line belongs to another one.
                    if (objState.VecParam[0].ToString() != strNameTestShown)
                        showTest(objState.VecParam[0].ToString());
                    highlightLine((int)objState.VecParam[1], Color.Gainsboro, Color.Blue);
                    break;
            }
        }

        private void objThreadExecTest_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = objTestPlan.executeTestPlan(this);
            e.Cancel = objThreadExecTest.CancellationPending;          // Mono clears CancellationPending before RunWorkerCompleted
        }

        private void objThreadExecTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Checked in this order: an exception, then a cancel or abort, then device failures,
            // then a test coloured red. The first that applies gives the code.
            int nResult = (int)TStandAloneTester.SYSTEM_ERROR.NO_ERROR;

            richTextBoxTest.ReadOnly = false;
            if (e.Error != null)
            {
                nResult = (int)TStandAloneTester.SYSTEM_ERROR.TEST_FILE_EXECUTION_ERROR;
            }
            else if (e.Cancelled || objThreadExecTest.CancellationPending || AppSettings.AbortTest)
            {
                nResult = (int)TStandAloneTester.SYSTEM_ERROR.TEST_EXECUTION_HAS_BEEN_INTERRUPTED;
            }
            else if ((int)e.Result != 0)
            {
                // executeTestPlan sets bit 8 + i for the failed device i
                nResult = (int)TStandAloneTester.SYSTEM_ERROR.DEVICE_TEST_FAIL | ((int)e.Result >> 8);
            }
            else if (bTestFailed)
            {
                nResult = (int)TStandAloneTester.SYSTEM_ERROR.TEST_FAIL;
            }
            // The result is stored before endOfTestPlan, which may end the application.
            AppSettings.TestPlanResult = nResult;
            // The ports go back to the session's rovers before endOfTestPlan can leave the
            // application.
            unmountTestPlanDevices();
            endOfTestPlan(nResult);
        }

        /// <summary>
        /// Gives each checked control port to a test plan device for the run: the session's rover
        /// on the port is suspended and the device opens the port with the rover's settings.
        /// </summary>
        private void mountTestPlanDevices()
        {
            foreach (string strCom in lstNmeaComChecked)
            {
                // A port that already has a device in the session is left as it is.
                if (Session.getDeviceWithNmeaCom(strCom) != null)
                    continue;

                string strDeviceName = Session.GetDeviceName(strCom);
                GNSSStationCore.TSerialSettings objSettings = GNSSStationCore.GSM.Manager.GetRoverID(strDeviceName).MainSerial;
                // the device takes the software versions the rover read at its detection
                // ($PSTMVER lines), which choose its NMEA payload; a rover set up from a device file
                // or a layout has none: the receiver is asked once its rover has freed the port
                GNSSStationCore.TeseoInfo objInfo = GNSSStationCore.GSM.GetProduct(strDeviceName).GetInfo();
                DeviceInfoSt objDeviceInfo = new DeviceInfoSt(((objInfo == null) || (objInfo.Versions == null)) ? new string[0]
                                                                : objInfo.Versions.Values.Select(Version => "$PSTMVER," + Version.ToString()).ToArray());
                // The rover frees the port first, since both the version query and the test device
                // open it.
                Session.CloseDevice(strCom);
                // Versions from detection are used only when they include a BINIMG entry;
                // otherwise the receiver is asked directly.
                if (!objDeviceInfo.IsBINIMG)
                {
                    objDeviceInfo = new DeviceInfoSt(readDeviceVersions(new TPort(TPort.EPortType.E_CONTROL_PORT, strCom, objSettings.StrBaudRate, objSettings.StrDataBits,
                                                                                  objSettings.StrParity, objSettings.StrStopBits, objSettings.StrReadTimeout, objSettings.bDTR)));
                }
                // With no version, the port goes back to its rover and is left out of the run.
                if (objDeviceInfo.BIN_IMG_INFO == null)
                {
                    objTestPlan.writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, "No software version read from " + strDeviceName + " on " + strCom);
                    Session.OpenDevice(strCom);
                    continue;
                }

                TDevice objDevice = new TDevice(AppSettingsGUI.AppLogView, Session, TDevice.EDeviceMode.E_DEVICE_MODE_TEXT, strDeviceName, objDeviceInfo);
                objDevice.portCtrl = new TPort(TPort.EPortType.E_CONTROL_PORT, strCom, objSettings.StrBaudRate, objSettings.StrDataBits,
                                               objSettings.StrParity, objSettings.StrStopBits, objSettings.StrReadTimeout, objSettings.bDTR);
                // A device is registered only when it is mounted and its port opened. Otherwise
                // the rover gets its port back.
                if ((objDevice.GetMountingStatus == TDevice.EnumMountStatus.E_NO_ERROR) && objDevice.openPort(objDevice.portCtrl))
                {
                    objDevice.startThreadReadNmea();
                    Session.DicTestPlanDevices.Add(strCom, objDevice);
                }
                else
                {
                    Session.OpenDevice(strCom);
                }
            }
        }

        /// <summary>
        /// Asks the receiver on the port for its software versions, as the port detection does
        /// ($PSTMGETSWVER,255), and gives the $PSTMVER lines it answers within two seconds
        /// </summary>
        private static string[] readDeviceVersions(TPort objPort)
        {
            List<string> lstVersion = new List<string>();
            if (!objPort.OpenPort())
                return lstVersion.ToArray();
            try
            {
                System.IO.Ports.SerialPort objSerialPort = objPort.SerialPortInstance;
                string strReceived = "";
                objSerialPort.Write("$PSTMGETSWVER,255\r\n");
                System.Diagnostics.Stopwatch objWatch = System.Diagnostics.Stopwatch.StartNew();
                // Ends after 2000 ms, or as soon as a line containing BINIMG has arrived. With no
                // answer, the port is polled every 20 ms, about 100 times.
                while ((objWatch.ElapsedMilliseconds < 2000) && !lstVersion.Any(Version => Version.Contains("BINIMG")))
                {
                    if (objSerialPort.BytesToRead == 0)
                    {
                        System.Threading.Thread.Sleep(20);
                        continue;
                    }
                    // The buffer is sized to the bytes waiting. Read may return fewer, and only
                    // that count is decoded.
                    byte[] vecBytes = new byte[objSerialPort.BytesToRead];
                    strReceived += System.Text.Encoding.ASCII.GetString(vecBytes, 0, objSerialPort.Read(vecBytes, 0, vecBytes.Length));
                    int nEndLine;
                    // An unfinished last line stays in strReceived until its '\n' arrives. Trim
                    // removes the '\r', and lines not starting with "$PSTMVER," are dropped.
                    while ((nEndLine = strReceived.IndexOf('\n')) >= 0)
                    {
                        string strLine = strReceived.Substring(0, nEndLine).Trim();
                        strReceived = strReceived.Substring(nEndLine + 1);
                        if (strLine.StartsWith("$PSTMVER,"))
                            lstVersion.Add(strLine);
                    }
                }
            }
            catch (Exception objException)
            {
                // On an error, the lines gathered so far are returned.
                AppSettings.News(AppEnv.AppModule.TEST_PLAN, "readDeviceVersions: " + objException.Message);
            }
            finally
            {
                // The port is closed in every case, so the test device can open it afterwards.
                objPort.closePort();
            }
            return lstVersion.ToArray();
        }

        /// <summary>
        /// Closes the devices of the run and gives their ports back to the session's rovers
        /// </summary>
        private void unmountTestPlanDevices()
        {
            // Iterates over a copy, because removing from the dictionary while enumerating it
            // throws.
            foreach (KeyValuePair<string, TDevice> objDevice in Session.DicTestPlanDevices.ToList())
            {
                objDevice.Value.closeDevice();
                Session.DicTestPlanDevices.Remove(objDevice.Key);
                Session.OpenDevice(objDevice.Key);
            }
        }

        /// <summary>
        /// Result of an unattended run: written in the output folder (--o), and answered to the TCP
        /// client whose command waits for it, or the application leaves with it
        /// </summary>
        private void endOfTestPlan(int nResult)
        {
            TStandAloneTester objTester = AppStandAloneTester.GetInstance();

            // An interactive run reports nothing.
            if (!objTester.GetActivated)
                return;
            objTester.SystemError = nResult;
            if (objTester.GetOutputLog != null)
                File.WriteAllText(Path.Combine(objTester.GetOutputLog, objTester.GetTestName + "_result.txt"), nResult.ToString());
            if (objTester.RCV_Server == null)
                LeaveOnError();
            else if (!bAnsweredAtLoad)
                objTester.ComputeRCV_Error((TStandAloneTester.SYSTEM_ERROR)nResult);
            // Reset after every run, so the next run answers again unless LOAD_TEST sets it anew.
            bAnsweredAtLoad = false;
        }

        private bool compileTestPlan()
        {
            // The build log then holds only this compile.
            textBoxBuildLog.Clear();
            return objTestPlan.compileAllTest(this);
        }

        /// <summary>
        /// Adds the script file as a test of the plan
        /// </summary>
        private bool loadTest(string strPathFile, string strNameTest)
        {
            string strContent;
            try
            {
                strContent = File.ReadAllText(strPathFile);
            }
            catch (Exception objException)
            {
                objTestPlan.writeBuildLog(TLogTestPlan.ETypeLog.E_TYPELOG_ERROR, objException.Message);
                return false;
            }
            // A file that cannot be read is logged in the build log and adds no test.
            return addTestNode(strNameTest, strContent);
        }

        private bool addTestNode(string strNameTest, string strContent)
        {
            // The edits of the test shown are kept before the new test takes the editor.
            saveEditorContent();

            TTest objTest = new TTest(tabControlLog);
            objTest.NameTest = strNameTest;
            objTest.ContentTest = strContent;
            // When the plan refuses the test, the tree gets no node, so tree and plan stay
            // matched.
            if (!objTestPlan.addTest(objTest))
                return false;

            TreeNode objNode = treeViewTest.Nodes[0].Nodes.Add(strNameTest);
            objNode.Checked = true;
            treeViewTest.Nodes[0].Expand();
            showTest(strNameTest);
            return true;
        }

        private TreeNode findTestNode(string strNameTest)
        {
            // Only the tests under the root node are searched, and the first node with that name
            // is returned.
            foreach (TreeNode objNode in treeViewTest.Nodes[0].Nodes)
            {
                if (objNode.Text == strNameTest)
                    return objNode;
            }
            return null;
        }

        /// <summary>
        /// Puts the script of the test into the editor
        /// </summary>
        private void showTest(string strNameTest)
        {
            TTest objTest = objTestPlan.getTestName(strNameTest);
            if (objTest == null)
                return;

            saveEditorContent();
            // The name is set before the node is selected, so the AfterSelect this raises sees the
            // test as shown and does not load it again.
            strNameTestShown = strNameTest;
            richTextBoxTest.Text = objTest.ContentTest.Replace("\r\n", "\n");
            TreeNode objNode = findTestNode(strNameTest);
            if ((objNode != null) && (treeViewTest.SelectedNode != objNode))
                treeViewTest.SelectedNode = objNode;
        }

        /// <summary>
        /// Keeps the editor's text as the script of the test shown
        /// </summary>
        private void saveEditorContent()
        {
            // With no test shown there is nothing to store.
            if ((strNameTestShown.Length != 0) && !objThreadExecTest.IsBusy)
                objTestPlan.updateTestContent(strNameTestShown, richTextBoxTest.Text);
        }

        /// <summary>
        /// Clears the previous highlight and colours the line nIndexLine (none if -1); the text colour
        /// shows where the background colour of a selection is not drawn (Mono)
        /// </summary>
        private void highlightLine(int nIndexLine, Color objBackColor, Color objTextColor)
        {
            // The whole text is reset, so the previous highlight is cleared wherever it was.
            richTextBoxTest.SelectAll();
            richTextBoxTest.SelectionBackColor = richTextBoxTest.BackColor;
            richTextBoxTest.SelectionColor = richTextBoxTest.ForeColor;
            // For -1, or a line past the end, the text is only cleared.
            if ((nIndexLine >= 0) && (nIndexLine < richTextBoxTest.Lines.Length))
            {
                int nStart = richTextBoxTest.GetFirstCharIndexFromLine(nIndexLine);
                richTextBoxTest.Select(nStart, richTextBoxTest.Lines[nIndexLine].Length);
                richTextBoxTest.SelectionBackColor = objBackColor;
                richTextBoxTest.SelectionColor = objTextColor;
                richTextBoxTest.ScrollToCaret();
            }
            // The selection is collapsed, so the coloured line is not left selected.
            richTextBoxTest.Select(0, 0);
        }

        private void treeViewTest_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The root node is not a test. Selecting the test already shown does not reload it.
            if ((e.Node.Parent != null) && (e.Node.Text != strNameTestShown))
                showTest(e.Node.Text);
        }

        private void tsbNewTest_Click(object sender, EventArgs e)
        {
            string strNameTest;
            do
            {
                // Skips names already in use: with Test1 and Test2 present and the counter at 0,
                // the new test is Test3.
                strNameTest = "Test" + (++nTestNewIndex).ToString();
            } while (objTestPlan.getTestName(strNameTest) != null);
            addTestNode(strNameTest, "");
        }

        private void tsbOpenTest_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog objDialog = new OpenFileDialog())
            {
                objDialog.Filter = "Test plan (*.txt;*.scr)|*.txt;*.scr|All files (*.*)|*.*";
                objDialog.Multiselect = true;
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (string strPathFile in objDialog.FileNames)
                    {
                        loadTest(strPathFile, Path.GetFileNameWithoutExtension(strPathFile));
                    }
                }
            }
        }

        private void tsbSaveTest_Click(object sender, EventArgs e)
        {
            if (strNameTestShown.Length == 0)
                return;
            using (SaveFileDialog objDialog = new SaveFileDialog())
            {
                objDialog.Filter = "Test plan (*.txt)|*.txt|All files (*.*)|*.*";
                objDialog.FileName = strNameTestShown + ".txt";
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    // Saved first, so the file gets the text on screen.
                    saveEditorContent();
                    File.WriteAllText(objDialog.FileName, objTestPlan.getTestName(strNameTestShown).ContentTest);
                }
            }
        }

        private void tsbRemoveAllTest_Click(object sender, EventArgs e)
        {
            // Removing or compiling is ignored while a run uses the plan.
            if (!objThreadExecTest.IsBusy)
                RemoveAllTest();
        }

        private void tsbCompile_Click(object sender, EventArgs e)
        {
            if (!objThreadExecTest.IsBusy)
            {
                saveEditorContent();
                compileTestPlan();
            }
        }

        private void tsbPlay_Click(object sender, EventArgs e)
        {
            PlayTest();
        }

        private void tsbStop_Click(object sender, EventArgs e)
        {
            StopTest();
        }

        private void FormTestPlan_Activated(object sender, EventArgs e)
        {
            // The port list is refreshed on each activation, except during a run, when the checked
            // ports are in use.
            if (!objThreadExecTest.IsBusy)
                RefreshComPort();
        }

        private void FormTestPlan_FormClosing(object sender, FormClosingEventArgs e)
        {
            // the window is created once at start: closing it only hides it
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStripTestPlan = new System.Windows.Forms.ToolStrip();
            this.tsbNewTest = new System.Windows.Forms.ToolStripButton();
            this.tsbOpenTest = new System.Windows.Forms.ToolStripButton();
            this.tsbSaveTest = new System.Windows.Forms.ToolStripButton();
            this.tsbRemoveAllTest = new System.Windows.Forms.ToolStripButton();
            this.tssTestPlan = new System.Windows.Forms.ToolStripSeparator();
            this.tsbCompile = new System.Windows.Forms.ToolStripButton();
            this.tsbPlay = new System.Windows.Forms.ToolStripButton();
            this.tsbStop = new System.Windows.Forms.ToolStripButton();
            this.tsbStopOnError = new System.Windows.Forms.ToolStripButton();
            this.tsddSyntax = new System.Windows.Forms.ToolStripDropDownButton();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.splitContainerLeft = new System.Windows.Forms.SplitContainer();
            this.splitContainerRight = new System.Windows.Forms.SplitContainer();
            this.treeViewTest = new System.Windows.Forms.TreeView();
            this.imageListTest = new System.Windows.Forms.ImageList(this.components);
            this.checkedListBoxCom = new System.Windows.Forms.CheckedListBox();
            this.richTextBoxTest = new System.Windows.Forms.RichTextBox();
            this.tabControlLog = new System.Windows.Forms.TabControl();
            this.tabPageBuild = new System.Windows.Forms.TabPage();
            this.tabPageRun = new System.Windows.Forms.TabPage();
            this.textBoxBuildLog = new System.Windows.Forms.TextBox();
            this.listBoxRunLog = new System.Windows.Forms.ListBox();
            this.toolStripTestPlan.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.splitContainerLeft.Panel1.SuspendLayout();
            this.splitContainerLeft.Panel2.SuspendLayout();
            this.splitContainerLeft.SuspendLayout();
            this.splitContainerRight.Panel1.SuspendLayout();
            this.splitContainerRight.Panel2.SuspendLayout();
            this.splitContainerRight.SuspendLayout();
            this.tabControlLog.SuspendLayout();
            this.tabPageBuild.SuspendLayout();
            this.tabPageRun.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTestPlan
            // 
            this.toolStripTestPlan.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNewTest,
            this.tsbOpenTest,
            this.tsbSaveTest,
            this.tsbRemoveAllTest,
            this.tssTestPlan,
            this.tsbCompile,
            this.tsbPlay,
            this.tsbStop,
            this.tsbStopOnError,
            this.tsddSyntax});
            this.toolStripTestPlan.Location = new System.Drawing.Point(0, 0);
            this.toolStripTestPlan.Name = "toolStripTestPlan";
            this.toolStripTestPlan.Size = new System.Drawing.Size(800, 25);
            this.toolStripTestPlan.TabIndex = 0;
            // 
            // tsbNewTest
            // 
            this.tsbNewTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbNewTest.Name = "tsbNewTest";
            this.tsbNewTest.Text = "New";
            this.tsbNewTest.ToolTipText = "Add an empty test";
            this.tsbNewTest.Click += new System.EventHandler(this.tsbNewTest_Click);
            // 
            // tsbOpenTest
            // 
            this.tsbOpenTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbOpenTest.Name = "tsbOpenTest";
            this.tsbOpenTest.Text = "Open";
            this.tsbOpenTest.ToolTipText = "Add tests from script files";
            this.tsbOpenTest.Click += new System.EventHandler(this.tsbOpenTest_Click);
            // 
            // tsbSaveTest
            // 
            this.tsbSaveTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSaveTest.Name = "tsbSaveTest";
            this.tsbSaveTest.Text = "Save";
            this.tsbSaveTest.ToolTipText = "Save the script of the test shown";
            this.tsbSaveTest.Click += new System.EventHandler(this.tsbSaveTest_Click);
            // 
            // tsbRemoveAllTest
            // 
            this.tsbRemoveAllTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRemoveAllTest.Name = "tsbRemoveAllTest";
            this.tsbRemoveAllTest.Text = "Remove all";
            this.tsbRemoveAllTest.Click += new System.EventHandler(this.tsbRemoveAllTest_Click);
            // 
            // tsbCompile
            // 
            this.tsbCompile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCompile.Name = "tsbCompile";
            this.tsbCompile.Text = "Compile";
            this.tsbCompile.Click += new System.EventHandler(this.tsbCompile_Click);
            // 
            // tsbPlay
            // 
            this.tsbPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbPlay.Name = "tsbPlay";
            this.tsbPlay.Text = "Play";
            this.tsbPlay.ToolTipText = "Compile and run the checked tests";
            this.tsbPlay.Click += new System.EventHandler(this.tsbPlay_Click);
            // 
            // tsbStop
            // 
            this.tsbStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbStop.Name = "tsbStop";
            this.tsbStop.Text = "Stop";
            this.tsbStop.Click += new System.EventHandler(this.tsbStop_Click);
            // 
            // tsbStopOnError
            // 
            this.tsbStopOnError.CheckOnClick = true;
            this.tsbStopOnError.Checked = true;
            this.tsbStopOnError.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbStopOnError.Name = "tsbStopOnError";
            this.tsbStopOnError.Text = "Stop on error";
            // 
            // tsddSyntax
            // 
            this.tsddSyntax.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsddSyntax.Name = "tsddSyntax";
            this.tsddSyntax.Text = "Syntax";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 25);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Panel1.Controls.Add(this.splitContainerLeft);
            this.splitContainerMain.Panel2.Controls.Add(this.splitContainerRight);
            this.splitContainerMain.Size = new System.Drawing.Size(800, 475);
            this.splitContainerMain.SplitterDistance = 200;
            this.splitContainerMain.TabIndex = 1;
            // 
            // splitContainerLeft
            // 
            this.splitContainerLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerLeft.Name = "splitContainerLeft";
            this.splitContainerLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerLeft.Panel1.Controls.Add(this.treeViewTest);
            this.splitContainerLeft.Panel2.Controls.Add(this.checkedListBoxCom);
            this.splitContainerLeft.Size = new System.Drawing.Size(200, 475);
            this.splitContainerLeft.SplitterDistance = 330;
            // 
            // splitContainerRight
            // 
            this.splitContainerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerRight.Name = "splitContainerRight";
            this.splitContainerRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerRight.Panel1.Controls.Add(this.richTextBoxTest);
            this.splitContainerRight.Panel2.Controls.Add(this.tabControlLog);
            this.splitContainerRight.Size = new System.Drawing.Size(596, 475);
            this.splitContainerRight.SplitterDistance = 300;
            // 
            // imageListTest (0: not compiled, 1: compiled, 2: compiled with errors)
            // 
            this.imageListTest.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListTest.Images.Add(new System.Drawing.Bitmap(16, 16));
            this.imageListTest.Images.Add(new System.Drawing.Bitmap(16, 16));
            this.imageListTest.Images.Add(new System.Drawing.Bitmap(16, 16));
            // 
            // treeViewTest
            // 
            this.treeViewTest.CheckBoxes = true;
            this.treeViewTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewTest.HideSelection = false;
            this.treeViewTest.ImageList = this.imageListTest;
            this.treeViewTest.Name = "treeViewTest";
            this.treeViewTest.Nodes.Add("Test Plan");
            this.treeViewTest.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewTest_AfterSelect);
            // 
            // checkedListBoxCom
            // 
            this.checkedListBoxCom.CheckOnClick = true;
            this.checkedListBoxCom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxCom.Name = "checkedListBoxCom";
            // 
            // richTextBoxTest
            // 
            this.richTextBoxTest.AcceptsTab = true;
            this.richTextBoxTest.DetectUrls = false;
            this.richTextBoxTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxTest.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextBoxTest.Name = "richTextBoxTest";
            this.richTextBoxTest.WordWrap = false;
            // 
            // tabControlLog (TLogTestPlan writes the build log in the first control of tab 0 and the
            // run log in the first control of tab 1)
            // 
            this.tabControlLog.Controls.Add(this.tabPageBuild);
            this.tabControlLog.Controls.Add(this.tabPageRun);
            this.tabControlLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlLog.Name = "tabControlLog";
            this.tabControlLog.SelectedIndex = 0;
            // 
            // tabPageBuild
            // 
            this.tabPageBuild.Controls.Add(this.textBoxBuildLog);
            this.tabPageBuild.Name = "tabPageBuild";
            this.tabPageBuild.Text = "Build";
            // 
            // textBoxBuildLog
            // 
            this.textBoxBuildLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxBuildLog.Multiline = true;
            this.textBoxBuildLog.Name = "textBoxBuildLog";
            this.textBoxBuildLog.ReadOnly = true;
            this.textBoxBuildLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxBuildLog.WordWrap = false;
            // 
            // tabPageRun
            // 
            this.tabPageRun.Controls.Add(this.listBoxRunLog);
            this.tabPageRun.Name = "tabPageRun";
            this.tabPageRun.Text = "Run";
            // 
            // listBoxRunLog
            // 
            this.listBoxRunLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxRunLog.HorizontalScrollbar = true;
            this.listBoxRunLog.Name = "listBoxRunLog";
            // 
            // FormTestPlan
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.toolStripTestPlan);
            this.Name = "FormTestPlan";
            this.Text = "Test Plan";
            this.Activated += new System.EventHandler(this.FormTestPlan_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTestPlan_FormClosing);
            this.toolStripTestPlan.ResumeLayout(false);
            this.toolStripTestPlan.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.splitContainerLeft.Panel1.ResumeLayout(false);
            this.splitContainerLeft.Panel2.ResumeLayout(false);
            this.splitContainerLeft.ResumeLayout(false);
            this.splitContainerRight.Panel1.ResumeLayout(false);
            this.splitContainerRight.Panel2.ResumeLayout(false);
            this.splitContainerRight.ResumeLayout(false);
            this.tabControlLog.ResumeLayout(false);
            this.tabPageBuild.ResumeLayout(false);
            this.tabPageBuild.PerformLayout();
            this.tabPageRun.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
