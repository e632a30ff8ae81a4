using System;
using System.Drawing;
using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Last page of the wizard: what to do with the configuration built (save it in a file,
    /// patch a binary image, send it to the device), and a status line.
    /// </summary>
    public class WizardFinalLayout : MenuTableLayout
    {
        private Button BTN_Save;
        private Button BTN_Patch;
        private Button BTN_Send;
        private Label LBL_Status;

        public WizardFinalLayout()
        {
            this.SuspendLayout();
            AddColumnAuto(true);
            AddRowAuto();
            AddRowAuto();
            AddRowAuto();
            AddRowAuto();

            BTN_Save = NewButton("Save configuration in a file");
            BTN_Patch = NewButton("Apply patch to a binary image");
            BTN_Send = NewButton("Send configuration to the device");
            LBL_Status = new Label();
            LBL_Status.AutoSize = true;
            LBL_Status.Dock = DockStyle.Fill;
            LBL_Status.Text = "";

            Controls.Add(BTN_Save, 0, 0);
            Controls.Add(BTN_Patch, 0, 1);
            Controls.Add(BTN_Send, 0, 2);
            Controls.Add(LBL_Status, 0, 3);
            this.ResumeLayout();
        }

        private Button NewButton(string text)
        {
            Button bt = new Button();
            bt.Text = text;
            bt.AutoSize = true;
            bt.Anchor = AnchorStyles.None;
            bt.Enabled = false;
            return bt;
        }

        /// <summary>
        /// A null handler leaves its button disabled.
        /// </summary>
        public void RegisterButtonHandlers(EventHandler save, EventHandler patch, EventHandler send)
        {
            Register(BTN_Save, save);
            Register(BTN_Patch, patch);
            Register(BTN_Send, send);
        }

        private void Register(Button bt, EventHandler handler)
        {
            if (handler != null)
            {
                bt.Click += handler;
                bt.Enabled = true;
            }
        }

        public void UpdateStatusBarText(string text)
        {
            LBL_Status.Text = text;
        }
    } // class
} // namespace
