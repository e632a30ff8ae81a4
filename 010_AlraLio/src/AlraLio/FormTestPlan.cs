#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Test plan window, created at start with the command line: it builds the stand-alone tester
	/// from the arguments and holds the test plans. Editing and running the plans is the test plan
	/// job's part.
	/// </summary>
    public class FormTestPlan : System.Windows.Forms.Form
    {
        #region Enums
        /// <summary> Kind of progress reported by the test execution thread </summary>
        public enum EProgressChanged
        {
            OPTIONAL = 0,
        }
        #endregion Enums

        #region Fields
        System.ComponentModel.IContainer components = null;
        public BackgroundWorker objThreadExecTest;
        public bool bIsTestLoaded;

        /// <summary> Control ports chosen for the test </summary>
        public List<string> LstNmeaComChecked = new List<string>();
        /// <summary> Names of the tests to run, in order </summary>
        public List<string> LstTestNameToExecute = new List<string>();
        /// <summary> Label a GOTO asked to jump to, empty when none </summary>
        public string GoToNextLabel = "";
        /// <summary> True when the next command waits for the device (WAITFOR_xxx) </summary>
        public bool IsNextCommandWaitForxxx = false;

        /// <summary>
        /// Event used to close the application with an error code
        /// </summary>
        public event CloseAndExit _CloseAndExit;
        #endregion Fields

        #region Constructors
        public FormTestPlan(string[] args)
        {
            InitializeComponent();

            objThreadExecTest = new BackgroundWorker();
            objThreadExecTest.WorkerReportsProgress = true;
            objThreadExecTest.WorkerSupportsCancellation = true;
            bIsTestLoaded = false;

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
        #endregion Properties

        #region Methods
        /// <summary>
        /// Leaves the application with the error code of the stand-alone tester
        /// </summary>
        public void LeaveOnError()
        {
            if (_CloseAndExit != null)
                _CloseAndExit(AppStandAloneTester.GetInstance().SystemError);
        }

        public bool AddTest()
        {
            return bIsTestLoaded;
        }

        public void PlayTest()
        {
        }

        public void StopTest()
        {
            if (objThreadExecTest.IsBusy)
                objThreadExecTest.CancelAsync();
        }

        public void RemoveAllTest()
        {
            bIsTestLoaded = false;
        }

        public void RefreshComPort()
        {
        }

        /// <summary>
        /// Colours the test of that index with the result of its run
        /// </summary>
        public void ColoredTestExecutionResult(Color color, int nIndexTest)
        {
        }

        /// <summary>
        /// Shows the line of a test where the build failed
        /// </summary>
        public void highlightLineInRichEditForBuildErrTest(string strNameTest, int nIndexRow)
        {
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
            this.SuspendLayout();
            // 
            // FormTestPlan
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Name = "FormTestPlan";
            this.Text = "Test Plan";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
