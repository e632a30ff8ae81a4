using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Controls;

namespace AlraLio.Forms
{
    /// <summary>
    /// Player tool bar of the replay of a recorded log. The replay is the record/replay job's part.
    /// </summary>
    public class LogToolBar : Form
    {
        private System.ComponentModel.IContainer components = null;

        private TSession _Session;

        /// <summary> The log player </summary>
        public Player player;

        public LogToolBar(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
            player = new Player();
            player.Dock = DockStyle.Fill;
            this.Controls.Add(player);
        }

        /// <summary>
        /// Sets the player on the first sequence of the replay
        /// </summary>
        public void LogToolBarInit(int Sequence)
        {
        }

        /// <summary>
        /// Sets every parameter of the player back
        /// </summary>
        public void LogToolBarReset()
        {
        }

        /// <summary>
        /// Shows the tool bar in the main window, or hides it when it is shown
        /// </summary>
        public void ToggleView(Form parent)
        {
            if (this.Visible)
            {
                HidePanel();
            }
            else
            {
                this.MdiParent = parent;
                ShowPanel();
                this.Activate();
            }
        }

        public void ShowPanel()
        {
            this.Show();
        }

        public void HidePanel()
        {
            this.Hide();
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
            this.SuspendLayout();
            // 
            // LogToolBar
            // 
            this.ClientSize = new System.Drawing.Size(500, 80);
            this.Name = "LogToolBar";
            this.Text = "Player";
            this.ResumeLayout(false);
        }
    }
}
