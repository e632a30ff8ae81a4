/*
 * Event data for NewLine handlers, with the text in Line.
 */
using System;

namespace Tools
{
    public class NewLineEventArgs
        : System.EventArgs
    {
        public string Line;
    }
}
