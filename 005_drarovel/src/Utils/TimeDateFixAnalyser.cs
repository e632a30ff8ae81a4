/*
 * Walks an NMEA log once, at construction, to derive timing facts. It counts time jumps of two
 * seconds or more, lists fix-quality changes with their time and sequence index, and measures a
 * duration ending at the last timestamped sequence. Only sequences with both a date and a
 * timestamp take part, and the log's last sequence is not visited. The start time restarts after
 * any gap of an hour or more, and moves to the first GPS, DGPS or PPS fix when that fix follows a
 * jump.
 */
using drarovel.Gnss;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using System;
using System.Collections.Generic;


namespace drarovel.Utils
{
    public class TimeDateFixAnalyser
    {
        NmeaLog _Log;
        bool IsFix;
        bool IsEnd;
        bool IsStart;
        bool IsFirstTimeCorrelateWithFix;
        DateTime _StartTimeFirst;
        DateTime _EndTime;
        DateTime _StartTimeFirstFix;
        DateTime _PreviousTime;
        EFixQuality _FixState;

        public Boolean TimeDateAvailable { get; private set; }
        /// <summary>
        /// The first timestamped sequence always counts as a jump, because _PreviousTime starts at
        /// DateTime.MinValue.
        /// </summary>
        public int TimeDateJumps { get; private set; }

        /// <summary>
        /// Each entry is (time, sequence index, new fix quality). An entry is added only when the
        /// quality changes on a sequence holding a GGA or GSA sentence, starting from undefined.
        /// </summary>
        public List<Tuple<DateTime,int,EFixQuality>> DFixState;
        public Boolean IsDurationError { get; set; }
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// The log's sequence count as text, or "0" when there is no log.
        /// </summary>
        public String Count
        {
            get
            {
                if (this._Log == null)
                    return "0";
                return this._Log.CountSequence.ToString();

            }
        }
       
        
        
        
        /// <summary>
        /// The whole analysis runs here. A null log throws in Analysis, since only Count checks for
        /// null.
        /// </summary>
        public TimeDateFixAnalyser(NmeaLog log)
        {
            this._Log = log;
            this.IsFix = false;
            this.IsEnd = false;
            this.IsStart = false;
            this.IsFirstTimeCorrelateWithFix = false;
            this.IsDurationError = false;
            this._FixState = drarovel.Gnss.EFixQuality.undefined;
            this.DFixState = new List<Tuple<DateTime, int, EFixQuality>>();

            this.Analysis();
        }
        
        
        
        private void Analysis()
        {
            

            for (int j = 0; j < (this._Log.CountSequence-1); j++)
            {
                Sequence sequence = this._Log[j];
                bool Hasskiped = false;
                // Sequences without a date or timestamp do not update _PreviousTime, so the next
                // gap is measured from the last dated sequence.
                if (sequence.Timestamp != null && sequence.Date != null)
                {
                    //time computation.
                    DateTime time = new DateTime(sequence.Date.Year, sequence.Date.Month,
                                           sequence.Date.Day,
                                           sequence.Timestamp.Hour,
                                           sequence.Timestamp.Minute,
                                           sequence.Timestamp.Second,
                                           sequence.Timestamp.Millisecond, DateTimeKind.Utc);

                    if (this.IsStart == false)
                    {
                        this._StartTimeFirst = time;
                        this.IsStart = true;
                    }

                    // 12:00:00 followed by 12:00:03 is a 3-second jump. 12:00:00 followed by
                    // 13:30:00 is both a jump and a restart of the start time.
                    TimeSpan delta = time - this._PreviousTime;

                    if (delta.TotalSeconds >= 2)
                    {
                        this.TimeDateJumps = this.TimeDateJumps + 1;
                     
                        Hasskiped = true;
                    }
                    if (delta.TotalHours >= 1)
                    {
                        this._StartTimeFirst = time;
                    }
                        

                    if (sequence.FixQuality != this._FixState)
                    {
                        if (sequence.ContainsMessageID(ESentenceID.GGA) || sequence.ContainsMessageID(ESentenceID.GSA))
                        {
                            this.DFixState.Add(new Tuple<DateTime, int, EFixQuality>(time, j, sequence.FixQuality));
                            this._FixState = sequence.FixQuality;
                        }
                    }
                    // Only the first GPS, DGPS or PPS fix in the log sets _StartTimeFirstFix. If
                    // that sequence came right after a jump, the duration's start moves to it.
                    if (sequence.FixQuality == EFixQuality.GPS || sequence.FixQuality == EFixQuality.DGPS || sequence.FixQuality == EFixQuality.PPS)
                    {
                        if (this.IsFix == false)
                        {    
                        this.IsFix = true;
                        this._StartTimeFirstFix = time;
                        if (Hasskiped == true)
                            this._StartTimeFirst = time;
                        }
                    }


                    //store current time
                  this._PreviousTime = time;
                }
            }

            // IsEnd is only ever set here together with IsStart, so the check below depends on
            // IsStart alone.
            if (this.IsStart == true)
            {
                this._EndTime = this._PreviousTime;
                this.IsEnd = true;

            }

            if (this.IsStart == true && this.IsEnd == true)
            {
                
                // An end before the start, or a span of two whole days or more, sets
                // IsDurationError; 2 days and 20 minutes has Days 2 and is flagged.
                this.Duration = (this._EndTime - this._StartTimeFirst);
                if (this._EndTime < this._StartTimeFirst)
                {
                    this.IsDurationError = true;
                }
                else
                    if(this.Duration.Days > 1)
                {
                    this.IsDurationError = true;
                }
                    
                
            }

        }

        
    }


        
    
}
