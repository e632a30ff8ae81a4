using System;

namespace Tools
{
    /// <summary>
    /// Event data carrying the label chosen in a WidgetCompletionList.
    /// </summary>
    public class WidgetCompletionListEventArgs : EventArgs
    {
        public string Label { get; set; }
    }
}
