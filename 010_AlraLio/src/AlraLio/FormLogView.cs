/*
 * Shows log lines in a read-only rich text box, each line prefixed with a millisecond timestamp
 * and its level in brackets and coloured by that level. A caller sets MessageForDel and
 * LogLevelDel and then calls logMessageDel, so the two properties act as that call's arguments and
 * both must be set before each call. A user close only hides the window and keeps its text.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Log window of the application: Data.TLogView writes the lines into it, one colour per level.
	/// </summary>
    public class FormLogView : System.Windows.Forms.Form
    {
        #region Enums
        /// <summary>
        /// Values start at 0, and the enum name of each value (INFO, WARNING, ERROR) is the text
        /// written between brackets in each line.
        /// </summary>
        public enum ELogLevel
        {
            INFO = 0,
            WARNING,
            ERROR
        }
        #endregion Enums

        #region Fields
        System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox richTBLog;

        /// <summary>
        /// Kept until the next set and not cleared after a write, so calling logMessageDel twice
        /// without new values writes the same text and level again.
        /// </summary>
        private string strMessageForDel;
        private ELogLevel eLogLevelDel;
        #endregion Fields

        #region Constructors
        public FormLogView()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Properties
        /// <summary> Text of the next line written by logMessageDel </summary>
        public string MessageForDel
        {
            get { return strMessageForDel; }
            set { strMessageForDel = value; }
        }

        /// <summary> Level of the next line written by logMessageDel </summary>
        public ELogLevel LogLevelDel
        {
            get { return eLogLevelDel; }
            set { eLogLevelDel = value; }
        }

        public RichTextBox RichTBLog
        {
            get { return richTBLog; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Appends MessageForDel to the log with the colour of LogLevelDel
        /// </summary>
        public void logMessageDel()
        {
            Color color;
            // INFO, and any number outside the enum, falls to black.
            switch (eLogLevelDel)
            {
                case ELogLevel.WARNING:
                    color = Color.DarkOrange;
                    break;
                case ELogLevel.ERROR:
                    color = Color.Red;
                    break;
                default:
                    color = Color.Black;
                    break;
            }

            // Putting the caret at the end with an empty selection makes SelectionColor apply to
            // the appended text and not to earlier lines.
            richTBLog.SelectionStart = richTBLog.TextLength;
            richTBLog.SelectionLength = 0;
            richTBLog.SelectionColor = color;
            // The format gives hours, minutes, seconds and milliseconds, so a WARNING with text
            // "x" becomes "hh:mm:ss.fff [WARNING] x" in dark orange.
            richTBLog.AppendText(DateTime.Now.ToString("HH:mm:ss.fff") + " [" + eLogLevelDel.ToString() + "] " + strMessageForDel + Environment.NewLine);
            // Keeps the newest line in view after each append.
            richTBLog.ScrollToCaret();
        }

        /// <summary>
        /// The window is only hidden when the user closes it, so View Log can show it again
        /// </summary>
        private void FormLogView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Other close reasons, such as application exit, let the form close normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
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
            this.richTBLog = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTBLog
            // 
            this.richTBLog.BackColor = System.Drawing.Color.White;
            this.richTBLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTBLog.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.richTBLog.Location = new System.Drawing.Point(0, 0);
            this.richTBLog.Name = "richTBLog";
            this.richTBLog.ReadOnly = true;
            this.richTBLog.Size = new System.Drawing.Size(600, 250);
            this.richTBLog.TabIndex = 0;
            this.richTBLog.Text = "";
            this.richTBLog.WordWrap = false;
            // 
            // FormLogView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(600, 250);
            this.Controls.Add(this.richTBLog);
            this.Name = "FormLogView";
            this.Text = "Log";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormLogView_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
