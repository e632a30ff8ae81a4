/*
 * Event argument types a parser passes to its listeners: the finished log, an exception with its
 * line and a pause flag, line-based progress, and a switch between sequences. All are plain
 * property holders except the progress type, which works out a percentage once, in its
 * constructors.
 */
using drarovel.Gnss;
using drarovel.IO;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Nmea.Messages.ST;
using System;

namespace drarovel.Nmea
{
    public class ParserFinishedEventArgs : EventArgs
    {
        public NmeaLog Log { get; set; }

        public ParserFinishedEventArgs()
        {
            Log = null;
        }

        public ParserFinishedEventArgs(NmeaLog log)
        {
            Log = log;
        }
    }

    public class ParserExceptionEventArgs : EventArgs
    {
        public Exception Ex { get; set; }
        public uint CurrentLine { get; set; }
        public bool Pause { get; set; }

        public ParserExceptionEventArgs()
        {
            Ex = null;
            CurrentLine = 0;
            // Each constructor that takes no pause argument sets it to true.
            Pause = true;
        }

        public ParserExceptionEventArgs(Exception ex, uint currentLine)
        {
            Ex = ex;
            CurrentLine = currentLine;
            Pause = true;
        }

        public ParserExceptionEventArgs(Exception ex, uint currentLine, bool pause)
        {
            Ex = ex;
            CurrentLine = currentLine;
            Pause = pause;
        }
    }

    public class ParserProgressEventsArgs : EventArgs
    {
        public uint CurrentLine { get; set; }
        public uint NumberOfLines { get; set; }
        public double Progression { get; set; }

        public ParserProgressEventsArgs(NmeaStreamReader stream)
        {
            // Copies the reader's counters as they are now; later reads from the stream do not
            // update these arguments.
            CurrentLine = stream.CurrentLine;
            NumberOfLines = stream.NumberOfLines;
            UpdateProgression();
        }

        public ParserProgressEventsArgs(uint currentLine, uint numberOfLines)
        {
            CurrentLine = currentLine;
            NumberOfLines = numberOfLines;
            UpdateProgression();
        }

        private void UpdateProgression()
        {
            Progression = 100.0 * CurrentLine / NumberOfLines;
        }
    }

    public class ParserNewSequenceEventArgs : EventArgs
    {
        public Sequence PreviousSequence { get; set; }
        public Sequence NewSequence { get; set; }
    }
}
