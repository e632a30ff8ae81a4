/*
 * A WinForms control that shows completion suggestions under a prompt label. The host calls
 * RefreshEntry with the typed text and the caret position. The control takes the word being typed,
 * fills its list box with every source entry that contains that word, and shows itself if any
 * match or hides itself if none do. Double-clicking a listed item raises Event with that item's
 * text. The control keeps a reference to the caller's list, so later edits to that list affect the
 * next refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools
{
    public class WidgetCompletionList : UserControl
    {
        private List<string> CompletionSource;

        #region Event
        /// <summary>
        /// Control Event Delegation
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="evt">arguments</param>
        public delegate void ControlEvent(object sender, WidgetCompletionListEventArgs evt);

        /// <summary>
        /// Event caught a Widget Controller event
        /// </summary>
        public event ControlEvent Event = new ControlEvent(
                    (object a, WidgetCompletionListEventArgs e) => { });
        #endregion Event

        public WidgetCompletionList(List<string> CompletionSourceList, 
            string InvitationTitle = "Please select :")
        {
            InitializeComponent();

            // LB_CHOICE only exists after InitializeComponent, so the handler must be attached
            // after that call.
            LB_CHOICE.DoubleClick += new EventHandler(LB_CHOICE_DoubleClick);

            this.CompletionSource = CompletionSourceList;
            this.LABEL_PURPOSE.Text = InvitationTitle;
            // The control stays hidden until a refresh finds at least one match.
            this.Hide();
        }

        private void LB_CHOICE_DoubleClick(object sender, EventArgs e)
        {
            WidgetCompletionListEventArgs a = new WidgetCompletionListEventArgs();
            a.Label = (string)LB_CHOICE.SelectedItem;

            // Double-clicking with nothing selected gives a null SelectedItem, and in that case no
            // event is raised.
            if (a.Label != null)
            {
                // Event starts with an empty handler, so raising it needs no null check.
                this.Event(this, a);
                return;
            }
        }


        public bool RefreshEntry(string entry, int Cursor)
        {
            if (entry == null || entry.Count() == 0)
            {
                this.Hide();
                return false;
            }
            

            // Cursor must be between 0 and entry.Length, or Substring throws.
            string x = entry.Substring(0, Cursor);

            if (x.LastIndexOf(" ") >= 0)
            {
                if (x.Count() == Cursor)
                {
                    // The word runs from just after the last space before the caret to the end of
                    // entry. For "ab cd" with Cursor 4, the prefix is "ab c", the last space is at
                    // index 2, and x is "cd".
                    x = entry.Substring(x.LastIndexOf(" ") + 1);
                }
                else
                {
                    x = entry.Substring(x.LastIndexOf(" ") + 1, Cursor);
                }
            }

            this.LB_CHOICE.Items.Clear();

            // An empty word, as when the caret sits right after a space, leaves the list empty, so
            // the control hides.
            if (x.Count() > 0)
            {
                foreach (string item in CompletionSource)
                {
                    // This is a case-sensitive substring match, so "cd" matches "abcde".
                    if (item.Contains(x))
                    {
                        LB_CHOICE.Items.Add(item);
                    }
                }
            }

            if (LB_CHOICE.Items.Count > 0)
            {
                this.Show();
            }
            else
            {
                this.Hide();
                return false;
            }
                return true;
        }


        #region Form Designer Stuff
        /// <summary>
        /// 代表 Windows 窗体设计器必需的设计器变量。
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.TableLayoutPanel TLP_MAIN;
        private System.Windows.Forms.Label LABEL_PURPOSE;
        private System.Windows.Forms.ListBox LB_CHOICE;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.TLP_MAIN = new System.Windows.Forms.TableLayoutPanel();
            this.LABEL_PURPOSE = new System.Windows.Forms.Label();
            this.LB_CHOICE = new System.Windows.Forms.ListBox();
            this.TLP_MAIN.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.ColumnCount = 1;
            this.TLP_MAIN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_MAIN.Controls.Add(this.LABEL_PURPOSE, 0, 0);
            this.TLP_MAIN.Controls.Add(this.LB_CHOICE, 0, 1);
            this.TLP_MAIN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_MAIN.Location = new System.Drawing.Point(0, 0);
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.RowCount = 2;
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_MAIN.Size = new System.Drawing.Size(327, 389);
            this.TLP_MAIN.TabIndex = 0;
            // 
            // LABEL_PURPOSE
            // 
            this.LABEL_PURPOSE.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LABEL_PURPOSE.AutoSize = true;
            this.LABEL_PURPOSE.Location = new System.Drawing.Point(3, 0);
            this.LABEL_PURPOSE.Name = "LABEL_PURPOSE";
            this.LABEL_PURPOSE.Size = new System.Drawing.Size(321, 33);
            this.LABEL_PURPOSE.TabIndex = 0;
            this.LABEL_PURPOSE.Text = "LABEL_PURPOSE";
            // 
            // LB_CHOICE
            // 
            this.LB_CHOICE.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_CHOICE.FormattingEnabled = true;
            this.LB_CHOICE.Location = new System.Drawing.Point(3, 36);
            this.LB_CHOICE.Name = "LB_CHOICE";
            this.LB_CHOICE.Size = new System.Drawing.Size(321, 350);
            this.LB_CHOICE.TabIndex = 1;
            // 
            // WidgetCompletionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TLP_MAIN);
            this.Name = "WidgetCompletionList";
            this.Size = new System.Drawing.Size(327, 389);
            this.TLP_MAIN.ResumeLayout(false);
            this.TLP_MAIN.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
