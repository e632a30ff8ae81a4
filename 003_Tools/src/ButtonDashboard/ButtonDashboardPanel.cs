/*
 * Builds a single row of equally wide buttons, one per entry of the list given to the constructor,
 * and turns each click into a BTEvent carrying the MODEL of the button pressed. Each button keeps
 * its MODEL in its Tag and takes its text from DLabelButton. bt_Click reads the Tag back and
 * raises the event with this panel as sender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools.ButtonDashboard
{
    public class ButtonDashboardPanel : TableLayoutPanel
    {
        public enum MODEL
        {
            ADD,
            REMOVE,
            SELECT,
            CANCEL,
            QUIT,
            SAVE,
            RESTORE,
            REFRESH,
            DUPLICATE ,
            CREATE,
            LOAD,
            UNLOAD,
            EXPORT,
            SAVE_EXPORT,
            QUERY,
            CHECK,
            DIFF,
            CLEAR,
            APPLY,
            PREVIOUS,
            NEXT
        } 
        Image GetIcon(MODEL model)
        {
            return null;
        }
        /// <summary>
        /// Maps every MODEL value to its button text. The constructor indexes it directly, so a
        /// MODEL added to the enum without an entry here would throw KeyNotFoundException when its
        /// button is built.
        /// </summary>
        Dictionary<MODEL, string> DLabelButton = new Dictionary<MODEL, string>()
        {
            {MODEL.ADD,"ADD" },
            {MODEL.REMOVE,"REMOVE" },
            {MODEL.SELECT,"SELECT" },
            {MODEL.CANCEL,"CANCEL" },
            {MODEL.QUIT,"QUIT" },
            {MODEL.SAVE,"SAVE" },
            {MODEL.RESTORE,"RESTORE" },
            {MODEL.REFRESH,"REFRESH" },
            {MODEL.DUPLICATE ,"DUPLICATE" },
            {MODEL.CREATE,"CREATE" },
            {MODEL.LOAD,"LOAD" },
            {MODEL.UNLOAD,"UNLOAD" },
            {MODEL.EXPORT,"EXPORT" },
            {MODEL.QUERY,"QUERY" },
            {MODEL.CHECK,"CHECK" },
            {MODEL.DIFF,"DIFF" },
            {MODEL.CLEAR,"CLEAR" },
            {MODEL.SAVE_EXPORT,"SAVE_EXPORT" },
            {MODEL.APPLY,"APPLY" },
            {MODEL.NEXT,"NEXT" },
            {MODEL.PREVIOUS,"PREVIOUS" },
        };
        Dictionary<MODEL, string> DTripsFunction = new Dictionary<MODEL, string>()
        {
            {MODEL.ADD,"ADD" },
            {MODEL.REMOVE,"REMOVE" },
            {MODEL.SELECT,"SELECT" },
            {MODEL.CANCEL,"CANCEL" },
            {MODEL.QUIT,"QUIT" },
            {MODEL.SAVE,"SAVE" },
            {MODEL.RESTORE,"RESTORE" },
            {MODEL.REFRESH,"REFRESH" },
            {MODEL.DUPLICATE ,"DUPLICATE" },
            {MODEL.CREATE,"CREATE" },
            {MODEL.LOAD,"LOAD" },
            {MODEL.UNLOAD,"UNLOAD" },
            {MODEL.EXPORT,"EXPORT" },
            {MODEL.QUERY,"QUERY" },
            {MODEL.CHECK,"CHECK" },
            {MODEL.DIFF,"DIFF" },
            {MODEL.CLEAR,"CLEAR" },
            {MODEL.SAVE_EXPORT,"SAVE_EXPORT" },
            {MODEL.APPLY,"APPLY" },
            {MODEL.NEXT,"NEXT" },
            {MODEL.PREVIOUS,"PREVIOUS" },
        };
        public delegate void ControlEvent(object sender, ButtonEvent evt);
        /// <summary>
        /// Starts with an empty handler so bt_Click can raise it without a null check, even when
        /// nobody has subscribed.
        /// </summary>
        public event ControlEvent BTEvent = delegate { };
        public ButtonDashboardPanel(List<MODEL> model)
        {
            // The panel has one row of fixed 30-pixel height, while the columns start at zero and
            // grow with the list.
            this.RowCount = 1;
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            this.ColumnCount = 0;
            this.SuspendLayout();
            // Each entry adds a column of 100/Count percent, so four models give four 25% columns.
            // An empty list adds none and never divides by zero, and duplicate entries each get
            // their own column and button.
            foreach (MODEL e in model)
            {
                this.ColumnCount++;
                this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / model.Count));
            }

            int index = 0;
            foreach (MODEL m in model)
            {
                Button b = new Button();
                b.Text = DLabelButton[m];
                b.Click += bt_Click;
                // The Tag carries the MODEL so the shared click handler knows which button fired.
                b.Tag = m;
                b.Dock = DockStyle.Fill;
                // index matches the column added for the same position in the first loop.
                this.Controls.Add(b, index, 0);
                index++;
            }
            this.ResumeLayout();
            this.Dock = DockStyle.Fill;
        }

        private void bt_Click(object sender, EventArgs e)
        {
            // Only buttons created in the constructor use this handler, so the sender is a Button
            // whose Tag is a MODEL.
            MODEL m = (MODEL)((Button)sender).Tag;
            BTEvent(this, new ButtonEvent(m));
        }
    }
    public class ButtonEvent : EventArgs
    {
        public ButtonDashboardPanel.MODEL type { get; set; }
        public ButtonEvent(ButtonDashboardPanel.MODEL bt_type)
        {
            type = bt_type;
        }
    }
}
