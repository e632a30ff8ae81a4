/*
 * Shows a stream of text as lines in a read-only box, keeping at most MAX_LINES, and can hide or
 * count the lines that match a pattern. Writers call AppendText from any thread, and it only
 * appends to Pending under LockPending. Each timer tick on the UI thread takes the pending text
 * and keeps back an unterminated tail in IncompleteLine. It then adds the whole lines to Lines and
 * TB_VIEW. Each line is matched once, when it arrives, so a filter change affects only later
 * lines. Deserialize restores saved filter settings and the refresh period.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using AlraLio.Serialization;

namespace AlraLio.Controls
{
    /// <summary>
    /// Implementation of FiltrableTextBox UserControl class: a read-only text view of a stream of
    /// lines, refreshed every RefreshInterval ms, that can keep only the lines matching a text
    /// (FILTER) or show every line and count the matching ones (SEARCH).
    /// </summary>
    public partial class FiltrableTextBox : UserControl
    {
        public enum EFilteringType
        {
            SEARCH = 0,
            FILTER = 1
        }

        public enum EFilteringOptions
        {
            CASE_SENSITIVE = 0,
            CASE_INSENSITIVE = 1,
            REGULAR_EXPRESSION = 2
        }

        /// <summary>
        /// Lines kept in the view; the oldest are dropped past it.
        /// </summary>
        const int MAX_LINES = 2000;

        /// <summary>
        /// Guards Pending and IncompleteLine, the only state AppendText touches. Lines and
        /// MatchCount are changed outside it, by the tick and by Clear.
        /// </summary>
        private readonly object LockPending = new object();
        private StringBuilder Pending = new StringBuilder();
        /// <summary>
        /// Holds text after the last newline seen so far, until a later tick brings the newline
        /// that completes it.
        /// </summary>
        private string IncompleteLine = "";
        /// <summary>
        /// Holds one entry per line in TB_VIEW, so the tick knows how many view lines to cut past
        /// MAX_LINES without reading the box.
        /// </summary>
        private List<string> Lines = new List<string>();
        /// <summary>
        /// Counts lines matched since the last Clear or filter change; it is not lowered when old
        /// lines leave the view.
        /// </summary>
        private int MatchCount = 0;

        private CheckBox CB_FILTER;
        private ComboBox CB_TYPE;
        private ComboBox CB_OPTION;
        private System.Windows.Forms.TextBox TB_FILTER;
        private Label LB_MATCHES;
        private System.Windows.Forms.TextBox TB_VIEW;
        private TableLayoutPanel TLP_HEAD;
        private Timer TimerRefresh;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Generated default public constructor.
        /// </summary>
        public FiltrableTextBox()
        {
            InitializeComponent();
            // The items follow the enum order, so the properties below cast SelectedIndex straight
            // to the enums; the enum values must stay 0, 1, 2 and so on with no gaps.
            CB_TYPE.Items.AddRange(Enum.GetNames(typeof(EFilteringType)));
            CB_OPTION.Items.AddRange(Enum.GetNames(typeof(EFilteringOptions)));
            CB_TYPE.SelectedIndex = 0;
            CB_OPTION.SelectedIndex = 0;
            RefreshInterval = 50;
            // The timer runs for the control's whole life, and queued text reaches the view only
            // through its ticks.
            TimerRefresh.Start();
        }

        #region Properties
        public bool FilteringEnabled
        {
            get { return CB_FILTER.Checked; }
            set { CB_FILTER.Checked = value; }
        }

        public EFilteringType FilteringType
        {
            get { return (EFilteringType)CB_TYPE.SelectedIndex; }
            set { CB_TYPE.SelectedIndex = (int)value; }
        }

        public EFilteringOptions FilteringOption
        {
            get { return (EFilteringOptions)CB_OPTION.SelectedIndex; }
            set { CB_OPTION.SelectedIndex = (int)value; }
        }

        public string FilteringText
        {
            get { return TB_FILTER.Text; }
            set { TB_FILTER.Text = value; }
        }

        /// <summary>
        /// Period of the view refresh, in ms.
        /// </summary>
        public int RefreshInterval
        {
            get { return TimerRefresh.Interval; }
            // Zero or negative values become 50 ms, because a Windows Forms Timer throws for an
            // interval below 1.
            set { TimerRefresh.Interval = (value > 0) ? value : 50; }
        }

        /// <summary>
        /// Text shown in the view.
        /// </summary>
        public override string Text
        {
            get { return TB_VIEW.Text; }
            // Setting clears the view and queues the new text, which appears at the next tick and
            // only up to its last newline. Getting returns only what is already displayed.
            set { Clear(); AppendText(value); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Queues text for the view; may be called from any thread.
        /// </summary>
        public void AppendText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            lock (LockPending)
            {
                Pending.Append(text);
            }
        }

        public void Clear()
        {
            lock (LockPending)
            {
                Pending.Clear();
                IncompleteLine = "";
            }
            // These resets happen after the lock is released, so text another thread queues in
            // between is kept and shown later.
            Lines.Clear();
            MatchCount = 0;
            // The null check lets Clear run before InitializeComponent has created the view.
            if (TB_VIEW != null)
                TB_VIEW.Clear();
        }

        /// <summary>
        /// Applies saved settings to this text box.
        /// </summary>
        public void Deserialize(FiltrableTextBoxSer input)
        {
            if (input == null)
                return;
            // Each assignment goes through a control, so an enum value outside the combo box items
            // throws ArgumentOutOfRangeException. Each change also fires Filter_Changed, which
            // zeroes the match count.
            FilteringType = input.FilteringType;
            FilteringOption = input.FilteringOption;
            FilteringText = input.FilteringText;
            RefreshInterval = input.RefreshInterval;
            FilteringEnabled = input.FilteringEnabled;
        }

        /// <summary>
        /// True when the line matches the filter text with the chosen option.
        /// </summary>
        public bool IsMatching(string line)
        {
            // An empty filter matches every line; the tick treats an empty filter as no filtering
            // at all.
            if (FilteringText == "")
                return true;
            switch (FilteringOption)
            {
                case EFilteringOptions.CASE_INSENSITIVE:
                    return line.IndexOf(FilteringText, StringComparison.OrdinalIgnoreCase) >= 0;
                case EFilteringOptions.REGULAR_EXPRESSION:
                    try
                    {
                        // An invalid pattern, such as "[a" typed halfway, matches nothing instead
                        // of throwing.
                        return Regex.IsMatch(line, FilteringText);
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                default:
                    // CASE_SENSITIVE lands here, and string.Contains compares ordinally, so case
                    // must match exactly.
                    return line.Contains(FilteringText);
            }
        }

        /// <summary>
        /// Moves the queued text into the view, whole lines only.
        /// </summary>
        private void TimerRefresh_Tick(object sender, EventArgs e)
        {
            string text;
            lock (LockPending)
            {
                // Returning here with nothing queued leaves any partial line in IncompleteLine
                // hidden until more text arrives.
                if (Pending.Length == 0)
                    return;
                // For example, IncompleteLine "ab" and Pending "c\r\nde" give "abc\r\nde". The
                // last newline is at index 4, so "abc\r" is processed (trimmed to "abc") and "de"
                // waits for a later tick.
                text = IncompleteLine + Pending.ToString();
                Pending.Clear();
                int last = text.LastIndexOf('\n');
                // With no newline yet, the whole text becomes the partial line and nothing is
                // shown.
                if (last < 0)
                {
                    IncompleteLine = text;
                    return;
                }
                IncompleteLine = text.Substring(last + 1);
                text = text.Substring(0, last);
            }

            // With filtering off or an empty filter, every line is shown and none is counted.
            bool filtering = FilteringEnabled && FilteringText != "";
            StringBuilder added = new StringBuilder();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                bool match = filtering && IsMatching(line);
                if (match)
                    MatchCount++;
                // FILTER drops lines that do not match; SEARCH keeps every line and only counts
                // the matches.
                if (filtering && FilteringType == EFilteringType.FILTER && !match)
                    continue;
                Lines.Add(line);
                added.Append(line).Append(Environment.NewLine);
            }

            if (added.Length > 0)
            {
                TB_VIEW.AppendText(added.ToString());
            }
            if (Lines.Count > MAX_LINES)
            {
                // the oldest lines leave the view in place: rewriting the whole text takes
                // seconds under Mono (which also ignores a selection of the length it last had,
                // hence the DeselectAll)
                int dropped = Lines.Count - MAX_LINES;
                Lines.RemoveRange(0, dropped);
                TB_VIEW.DeselectAll();
                TB_VIEW.Select(0, TB_VIEW.GetFirstCharIndexFromLine(dropped));
                TB_VIEW.SelectedText = "";
            }
            // The caret moves to the end so the view scrolls to the newest line after each tick
            // that had whole lines.
            TB_VIEW.SelectionStart = TB_VIEW.TextLength;
            TB_VIEW.ScrollToCaret();
            LB_MATCHES.Text = filtering ? String.Format("{0} match(es)", MatchCount) : "";
        }

        /// <summary>
        /// A change of the filter counts matches again from the next line.
        /// </summary>
        private void Filter_Changed(object sender, EventArgs e)
        {
            // Lines already shown stay as they are, even those that FILTER mode would now hide.
            MatchCount = 0;
            LB_MATCHES.Text = "";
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TLP_HEAD = new System.Windows.Forms.TableLayoutPanel();
            this.CB_FILTER = new System.Windows.Forms.CheckBox();
            this.CB_TYPE = new System.Windows.Forms.ComboBox();
            this.CB_OPTION = new System.Windows.Forms.ComboBox();
            this.TB_FILTER = new System.Windows.Forms.TextBox();
            this.LB_MATCHES = new System.Windows.Forms.Label();
            this.TB_VIEW = new System.Windows.Forms.TextBox();
            this.TimerRefresh = new System.Windows.Forms.Timer(this.components);
            this.TLP_HEAD.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_HEAD
            // 
            this.TLP_HEAD.ColumnCount = 5;
            this.TLP_HEAD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.TLP_HEAD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.TLP_HEAD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.TLP_HEAD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_HEAD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.TLP_HEAD.Controls.Add(this.CB_FILTER, 0, 0);
            this.TLP_HEAD.Controls.Add(this.CB_TYPE, 1, 0);
            this.TLP_HEAD.Controls.Add(this.CB_OPTION, 2, 0);
            this.TLP_HEAD.Controls.Add(this.TB_FILTER, 3, 0);
            this.TLP_HEAD.Controls.Add(this.LB_MATCHES, 4, 0);
            this.TLP_HEAD.Dock = System.Windows.Forms.DockStyle.Top;
            this.TLP_HEAD.Name = "TLP_HEAD";
            this.TLP_HEAD.RowCount = 1;
            this.TLP_HEAD.Size = new System.Drawing.Size(600, 28);
            // 
            // CB_FILTER
            // 
            this.CB_FILTER.AutoSize = true;
            this.CB_FILTER.Name = "CB_FILTER";
            this.CB_FILTER.Text = "Filter";
            this.CB_FILTER.CheckedChanged += new System.EventHandler(this.Filter_Changed);
            // 
            // CB_TYPE
            // 
            this.CB_TYPE.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CB_TYPE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_TYPE.Name = "CB_TYPE";
            this.CB_TYPE.SelectedIndexChanged += new System.EventHandler(this.Filter_Changed);
            // 
            // CB_OPTION
            // 
            this.CB_OPTION.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CB_OPTION.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_OPTION.Name = "CB_OPTION";
            this.CB_OPTION.SelectedIndexChanged += new System.EventHandler(this.Filter_Changed);
            // 
            // TB_FILTER
            // 
            this.TB_FILTER.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_FILTER.Name = "TB_FILTER";
            this.TB_FILTER.TextChanged += new System.EventHandler(this.Filter_Changed);
            // 
            // LB_MATCHES
            // 
            this.LB_MATCHES.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_MATCHES.Name = "LB_MATCHES";
            this.LB_MATCHES.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TB_VIEW
            // 
            this.TB_VIEW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_VIEW.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.TB_VIEW.Multiline = true;
            this.TB_VIEW.Name = "TB_VIEW";
            this.TB_VIEW.ReadOnly = true;
            this.TB_VIEW.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TB_VIEW.WordWrap = false;
            // 
            // TimerRefresh
            // 
            this.TimerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
            // 
            // FiltrableTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TB_VIEW);
            this.Controls.Add(this.TLP_HEAD);
            this.Name = "FiltrableTextBox";
            this.Size = new System.Drawing.Size(600, 400);
            this.TLP_HEAD.ResumeLayout(false);
            this.TLP_HEAD.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
