using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio.Forms
{
    /// <summary>
    /// Tool window of the session that holds the log player. Closing it by hand only hides it; its
    /// position is kept in the settings.
    /// </summary>
    public class LogToolBar : Form
    {
        private System.ComponentModel.IContainer components = null;
        public AlraLio.Controls.Player player;

        private TSession _objSession;
        private Point LastFormPos;

        public LogToolBar(TSession objSessionIn)
        {
            InitializeComponent();
            // Manual start position, or Windows Forms places the window itself.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(Properties.Settings.Default.LogToolBarPosX, Properties.Settings.Default.LogToolBarPosY);

            _objSession = objSessionIn;
            LogToolBarReset();
        }

        /// <summary>
        /// A loaded log starts at sequence SequenceIdx: the title shows it and the toolbar comes up.
        /// </summary>
        public void LogToolBarInit(ulong SequenceIdx)
        {
            Text = String.Format("Player [first sequence {0}]", SequenceIdx);
            if (!Visible)
                ShowPanel();
        }

        /// <summary>
        /// Back to the state without a log, after an eject.
        /// </summary>
        public void LogToolBarReset()
        {
            Text = "Player";
        }

        /// <summary>
        /// Shows the toolbar in the main window, or hides it when it is shown
        /// </summary>
        public void ToggleView(Form parent)
        {
            if (Visible)
            {
                HidePanel();
            }
            else
            {
                MdiParent = parent;
                WindowState = FormWindowState.Normal;
                ShowPanel();
                Activate();
            }
        }

        public void ShowPanel()
        {
            // LastFormPos stays empty until the first hide; the stored position is used until then.
            if (!LastFormPos.IsEmpty) { Location = LastFormPos; }
            else { Location = new Point(Properties.Settings.Default.LogToolBarPosX, Properties.Settings.Default.LogToolBarPosY); }
            Visible = true;
        }

        /// <summary> hides the form and keeps its position in LastFormPos </summary>
        public void HidePanel()
        {
            LastFormPos.X = Location.X;
            LastFormPos.Y = Location.Y;
            Visible = false;
        }

        /// <summary>
        /// A user close is turned into a hide, so the player and its log survive. The position goes
        /// to the settings whichever the close reason.
        /// </summary>
        private void LogToolBar_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                LastFormPos.X = Location.X;
                LastFormPos.Y = Location.Y;
                Visible = false;
            }
            else
            {
                player.Stop();
            }
            Properties.Settings.Default.LogToolBarPosX = Location.X;
            Properties.Settings.Default.LogToolBarPosY = Location.Y;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.player = new AlraLio.Controls.Player();
            this.SuspendLayout();
            // 
            // player
            // 
            this.player.Dock = System.Windows.Forms.DockStyle.Fill;
            this.player.Location = new System.Drawing.Point(0, 0);
            this.player.Name = "player";
            this.player.Size = new System.Drawing.Size(494, 54);
            this.player.TabIndex = 0;
            // 
            // LogToolBar
            // 
            this.ClientSize = new System.Drawing.Size(494, 54);
            this.Controls.Add(this.player);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogToolBar";
            this.ShowIcon = false;
            this.Text = "Player";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogToolBar_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
