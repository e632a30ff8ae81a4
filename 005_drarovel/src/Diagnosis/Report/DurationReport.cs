/*
 * Finds gaps in the log's clock. The constructor walks the NmeaLog once through BuildReport,
 * comparing each sequence's date and time with the previous one's, and keeps every jump longer
 * than 1.5 seconds in TimeShiftList. The number of such jumps becomes ErrorCount. Both HTML
 * renderers get the report itself as their model, so they read TimeShiftList, Duration and TDF
 * from it. Duration is supplied by the caller rather than computed here.
 */
using System;
using System.Collections.Generic;

using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Gnss;
using drarovel.Utils;


namespace drarovel.Diagnosis.Report
{
    class DurationReport : GenericReport
    {
        public TimeDateFixAnalyser TDF { get { return _log.TDF; } }
        /// <summary>
        /// One clock jump. Delta is the gap, FixQuality is the later sequence's fix, and Line comes
        /// from the later sequence's GetTimeSourceLineNumber.
        /// </summary>
        public class TimeShiftInfo
        {
            public uint Line;
            public TimeSpan Delta;
            public EFixQuality FixQuality;
            public string GetDetailString()
            {
                // The period reads as no fix only for EFixQuality.Invalid; every other quality
                // reads as fix.
                return Template.Format("Time shift [{0:0.00} {0:second|seconds}] during {1} period", Delta.TotalSeconds, (FixQuality == EFixQuality.Invalid ? "no fix" : "fix"));
            }
        }
        public TimeSpan Duration { get; private set; }
        public List<TimeShiftInfo> TimeShiftList { get; private set; }
        private NmeaLog _log;
        public DurationReport(TimeSpan duration,DiagnosisGenerator generator)
            : base("duration", "Duration", generator.OutputFile)
        {
            _log = generator.Log;
            Duration = duration;
            BuildReport(generator.Log);
            Content = new GenericHTMLRenderer(
                drarovel.Properties.Resources.DurationReport_html_template, this);
            // Set after BuildReport, since it counts the list that BuildReport fills.
            ErrorCount = TimeShiftList.Count;
            ErrorContent = new GenericHTMLRenderer(
                drarovel.Properties.Resources.DurationErrorReport_html_template,this);
        }

        private void BuildReport(NmeaLog log)
        {
            DateTime previousDateTime = DateTime.MinValue;
            DateTime currentDateTime = DateTime.MinValue;
            bool previous = false;
            bool current = false;

            this.TimeShiftList = new List<TimeShiftInfo>();
            // beginning date time of the log
            if (log[0].Date != null && log[0].Timestamp != null)
            {
                previousDateTime = log[0].GetDateTime();
                previous = true;
            }
            else
            {
                previous = false;
            }
            for (int i = 1; i < log.CountSequence; ++i)
            {
                Sequence seq = log[i];
                TimeSpan delta=TimeSpan.Zero;
                if (seq.Date != null && seq.Timestamp != null)
                {
                    currentDateTime = seq.GetDateTime();
                    current = true;
                }
                else
                {
                    current = false;
                }
                // A gap is measured only when both this sequence and the previous one carry a date
                // and a timestamp. For example, 10:00:00 then 10:00:03 gives 3 s and is recorded,
                // while a backwards step gives a negative delta and is not.
                if (previous & current)
                {
                    
                    delta = (currentDateTime- previousDateTime);
                    if (delta.TotalSeconds>1.5)
                    {
                        TimeShiftList.Add(
                            new TimeShiftInfo
                            {
                                Delta = delta,
                                
                                FixQuality = seq.FixQuality,
                                Line = seq.GetTimeSourceLineNumber(),

                            });
                       

                    }

                }
                // A sequence without date or time clears previous, so the next timed sequence is
                // not compared across it.
                if (current)
                {
                    previousDateTime = currentDateTime;
                    previous = true;
                }
                else
                {
                    previous = false;
                }

            }

      }
    }
}
