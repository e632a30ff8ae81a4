/*
 * Builds a start page that lists the volumes found by IXVIRO32Discovery under each key of
 * DSTM32Boards, and records whether the user wants the page hidden. The constructor discovers
 * binaries and then attached boards, and adds one list entry per volume. It places an
 * IXVIRO32DiscoveryLayout below the check box when GetOptions returns any entry. Any exception
 * during discovery is swallowed, so the page still opens, and an empty list shows a placeholder
 * line instead. do_not_display starts from the constructor argument and then follows the check
 * box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tools;

namespace AlraLio
{
    /// <summary>
    /// Starting page shown when no receiver is found: it lists the X-NUCLEO-GNSS boards seen as
    /// mass-storage drives and the binaries that can be copied to them.
    /// </summary>
    public class About_XNUCLEOGNSS : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label LBL_INFO;
        private ListBox LB_BOARDS;
        private CheckBox CB_DO_NOT_DISPLAY;

        /// <summary> The user does not want this page any more </summary>
        public bool do_not_display;

        public About_XNUCLEOGNSS(bool doNotDisplay)
        {
            InitializeComponent();
            // The field is set before the box because setting Checked can fire CheckedChanged, and
            // the handler wired in InitializeComponent then copies the same value back.
            do_not_display = doNotDisplay;
            CB_DO_NOT_DISPLAY.Checked = doNotDisplay;

            try
            {
                IXVIRO32Discovery discovery = new IXVIRO32Discovery(Tools.AppSettings.GetIXVIRO32Binaries);
                discovery.DiscoverBinaries();
                discovery.DiscoverBoardsAttached();
                foreach (KeyValuePair<string, List<IXVIRO32Discovery.InfoVolume>> board in discovery.DSTM32Boards)
                {
                    foreach (IXVIRO32Discovery.InfoVolume volume in board.Value)
                    {
                        LB_BOARDS.Items.Add(board.Key + ": " + volume.Label + " (" + volume.Location + ")");
                    }
                }
                // The boards attached with the binaries that match them, each to be copied to its board.
                Dictionary<string, List<string>> options = discovery.GetOptions();
                if (options.Count != 0)
                {
                    // The layout goes at y = 186, just under the check box (160 + 20 high).
                    // AutoSize lets the form grow past its 190-pixel client height so the layout
                    // can be seen.
                    Controls.Add(new IXVIRO32DiscoveryLayout(options) { Location = new Point(12, 186) });
                    AutoSize = true;
                }
            }
            catch (Exception)
            {
            }
            // This is also reached after discovery threw, and the list then holds whatever entries
            // were added before the exception.
            if (LB_BOARDS.Items.Count == 0)
                LB_BOARDS.Items.Add("No X-NUCLEO-GNSS board found");
        }

        private void CB_DO_NOT_DISPLAY_CheckedChanged(object sender, EventArgs e)
        {
            do_not_display = CB_DO_NOT_DISPLAY.Checked;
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
            this.LBL_INFO = new System.Windows.Forms.Label();
            this.LB_BOARDS = new System.Windows.Forms.ListBox();
            this.CB_DO_NOT_DISPLAY = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // LBL_INFO
            // 
            this.LBL_INFO.Location = new System.Drawing.Point(12, 12);
            this.LBL_INFO.Name = "LBL_INFO";
            this.LBL_INFO.Size = new System.Drawing.Size(400, 44);
            this.LBL_INFO.Text = "No GNSS receiver was found on the serial ports.\nConnect an X-NUCLEO-GNSS board, or start a session from the File menu.";
            // 
            // LB_BOARDS
            // 
            this.LB_BOARDS.Location = new System.Drawing.Point(12, 56);
            this.LB_BOARDS.Name = "LB_BOARDS";
            this.LB_BOARDS.Size = new System.Drawing.Size(400, 95);
            this.LB_BOARDS.TabIndex = 0;
            // 
            // CB_DO_NOT_DISPLAY
            // 
            this.CB_DO_NOT_DISPLAY.Location = new System.Drawing.Point(12, 160);
            this.CB_DO_NOT_DISPLAY.Name = "CB_DO_NOT_DISPLAY";
            this.CB_DO_NOT_DISPLAY.Size = new System.Drawing.Size(400, 20);
            this.CB_DO_NOT_DISPLAY.TabIndex = 1;
            this.CB_DO_NOT_DISPLAY.Text = "Do not display this page again";
            this.CB_DO_NOT_DISPLAY.CheckedChanged += new System.EventHandler(this.CB_DO_NOT_DISPLAY_CheckedChanged);
            // 
            // About_XNUCLEOGNSS
            // 
            this.ClientSize = new System.Drawing.Size(424, 190);
            this.Controls.Add(this.LBL_INFO);
            this.Controls.Add(this.LB_BOARDS);
            this.Controls.Add(this.CB_DO_NOT_DISPLAY);
            this.Name = "About_XNUCLEOGNSS";
            this.Text = "X-NUCLEO-GNSS";
            this.ResumeLayout(false);
        }
    }
}
