using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlraLio.Serialization;

namespace AlraLio.Controls
{
    /// <summary>
    /// Text log that can be filtered: with filtering enabled only the lines matching the filter
    /// text (plain search or regular expression) are shown.
    /// </summary>
    public class FiltrableTextBox : UserControl
    {
        public enum EFilteringType { SEARCH, REGEX }
        public enum EFilteringOptions { CASE_SENSITIVE, CASE_INSENSITIVE }

        private RichTextBox rtbLog;

        public bool FilteringEnabled { get; set; }
        public EFilteringType FilteringType { get; set; }
        public EFilteringOptions FilteringOption { get; set; }
        public string FilteringText { get; set; }
        /// <summary> Refresh period of the box, in ms </summary>
        public int RefreshInterval { get; set; }

        public FiltrableTextBox()
        {
            rtbLog = new RichTextBox();
            rtbLog.Dock = DockStyle.Fill;
            rtbLog.ReadOnly = true;
            rtbLog.WordWrap = false;
            this.Controls.Add(rtbLog);
            FilteringEnabled = false;
            FilteringType = EFilteringType.SEARCH;
            FilteringOption = EFilteringOptions.CASE_SENSITIVE;
            FilteringText = "";
            RefreshInterval = 50;
        }

        /// <summary>
        /// True when the line passes the filter (always when filtering is off)
        /// </summary>
        public bool Match(string line)
        {
            if (!FilteringEnabled || string.IsNullOrEmpty(FilteringText))
                return true;
            if (FilteringType == EFilteringType.REGEX)
                return Regex.IsMatch(line, FilteringText, FilteringOption == EFilteringOptions.CASE_INSENSITIVE ? RegexOptions.IgnoreCase : RegexOptions.None);
            return line.IndexOf(FilteringText, FilteringOption == EFilteringOptions.CASE_INSENSITIVE ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Appends the line when it passes the filter
        /// </summary>
        public void AppendLine(string line)
        {
            if (Match(line))
                rtbLog.AppendText(line + Environment.NewLine);
        }

        public void Clear()
        {
            rtbLog.Clear();
        }

        public FiltrableTextBoxSer Serialize()
        {
            return new FiltrableTextBoxSer(this);
        }

        public void Deserialize(FiltrableTextBoxSer input)
        {
            FilteringEnabled = input.FilteringEnabled;
            FilteringType = input.FilteringType;
            FilteringOption = input.FilteringOption;
            FilteringText = input.FilteringText;
            RefreshInterval = input.RefreshInterval;
        }
    }
}
