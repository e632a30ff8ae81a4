/*
 * Shows the Text of each entry of a DynLog in a list box that fills a window, in the order Llogs
 * gives them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.WindowsForm
{
    /// <summary>
    /// A plain window listing the texts of a DynLog, one entry a line, in log order.
    /// </summary>
    public class FormListString : Form
    {
        private ListBox LB_LIST;
        private DynLog Log;

        public FormListString(string title, DynLog log, Form mdiParent)
        {
            Log = log;
            LB_LIST = new ListBox();
            LB_LIST.Dock = DockStyle.Fill;
            LB_LIST.HorizontalScrollbar = true;
            Controls.Add(LB_LIST);
            Text = title;
            ClientSize = new Size(600, 400);
            if (mdiParent != null)
                MdiParent = mdiParent;
            RefreshList();
        }

        /// <summary>
        /// Rebuilds the list from scratch, so it shows later log entries only when called again; a
        /// null log leaves the list empty.
        /// </summary>
        public void RefreshList()
        {
            // BeginUpdate defers repainting until EndUpdate, after the whole refill.
            LB_LIST.BeginUpdate();
            LB_LIST.Items.Clear();
            if (Log != null)
            {
                foreach (LogEntry entry in Log.Llogs)
                    LB_LIST.Items.Add(entry.Text);
            }
            LB_LIST.EndUpdate();
        }
    }
}
