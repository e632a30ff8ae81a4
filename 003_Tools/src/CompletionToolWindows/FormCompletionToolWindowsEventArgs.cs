/*
 * Event data carrying one text label for listeners.
 */
using System;
using System.Windows.Forms;

namespace Tools.CompletionToolWindows
{
    public class FormCompletionToolWindowsEventArgs : EventArgs
    {
        public string Label { get; set; }
    }
}
