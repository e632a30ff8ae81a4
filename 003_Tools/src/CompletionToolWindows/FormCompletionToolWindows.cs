/*
 * Shows a topmost popup that lists the completion strings containing the word under the caller's
 * cursor. The caller passes text and cursor position to RefreshEntry, which rebuilds the list and
 * shows or hides the window. Double-clicking a match raises Event with that string. The source
 * list is kept by reference, so later changes to it affect the next refresh.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools.CompletionToolWindows
{
    public class FormCompletionToolWindows : Form
    {
        private List<string> CompletionSource;
        private System.ComponentModel.IContainer components;
        private ListBox LB_CHOICE;

        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event ControlEvent Event = delegate { };

        public FormCompletionToolWindows(List<string> CompletionSourceList)
        {
            InitializeComponent();

            LB_CHOICE.DoubleClick += LB_CHOICE_DoubleClick;
            CompletionSource = CompletionSourceList;

            Hide();
            TopMost = true;
        }

        private void LB_CHOICE_DoubleClick(object sender, System.EventArgs e)
        {
            FormCompletionToolWindowsEventArgs arg = new FormCompletionToolWindowsEventArgs();
            arg.Label = (string)LB_CHOICE.SelectedItem;
            // A double-click with nothing selected leaves SelectedItem null, and no event is
            // raised.
            if (arg.Label != null)
            {
                Event(this, arg);
            }
        }

        public delegate void ControlEvent(object sender, FormCompletionToolWindowsEventArgs evt);

        /// <summary>
        /// Returns false only for null or empty text, and true whether or not anything matched.
        /// Cursor must be between 0 and the text length, or Substring throws.
        /// </summary>
        public bool RefreshEntry(string entry, int Cursor)
        {
            if (entry == null || entry.Count() == 0)
            {
                Hide();
                return false;
            }
            string SubString = entry.Substring(0, Cursor); 
            if (SubString.LastIndexOf(" ") >= 0)
            {
                if (entry.Count() == Cursor)
                {
                    SubString = entry.Substring(SubString.LastIndexOf(" ") + 1);
                }
                else
                {
                    // Takes the word from the last space before the cursor up to the cursor. For
                    // "ab cd ef" with Cursor 5, the space is at 2, giving "cd" (length 5-2-1).
                    SubString = entry.Substring(SubString.LastIndexOf(" ") + 1, Cursor - SubString.LastIndexOf(" ") - 1);
                }
            }

            LB_CHOICE.Items.Clear();
            foreach (var item in CompletionSource)
            {
                // Case-sensitive match anywhere in the item. An empty word, such as a cursor right
                // after a space, matches every item.
                if (item.Contains(SubString))
                {
                    LB_CHOICE.Items.Add(item);
                }
            }
            
            if(LB_CHOICE.Items.Count > 0)
            {
                Show();
                SetTopLevel(true);
            }
            else
            {
                Hide();
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            LB_CHOICE = new ListBox();
            SuspendLayout();
            LB_CHOICE.Dock = DockStyle.Fill;
            LB_CHOICE.FormattingEnabled = true;
            LB_CHOICE.Location = new Point(0, 0);
            LB_CHOICE.Name = "LB_CHOICE";
            LB_CHOICE.Size = new Size(412, 280);
            LB_CHOICE.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(412, 280);
            ControlBox = false;
            Controls.Add(LB_CHOICE);
            Name = "FormCompletionToolWindows";
            ShowIcon = false;
            Text = "Available labels";
            ResumeLayout(false);
        }
    }
}
