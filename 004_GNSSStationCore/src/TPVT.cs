/*
 * Keeps one PVTInfo fix record and turns it into display text: each group (position, decimal
 * position, height, fix, speed, accuracy, time and a reduced summary) has a fixed label array and
 * a value list with one entry per label at the same index. The constructor fills the value lists
 * with placeholders, Refresh stores a record and rebuilds every list from it, and Clear drops the
 * record and empties the lists. Label properties hand out fresh copies, while value properties
 * hand out the live lists that the next Refresh clears and refills. Clone copies deeply, while
 * ShallowCopy shares the lists and the record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GNSSStationCore
{

    public class TPVT : ICloneable
    {

        /// <summary>
        /// Raw fix record; each Is property pairs with the field above it as a filled marker, but
        /// the TPVT builders format the values whatever the flags hold.
        /// </summary>
        public class PVTInfo : ICloneable
        {
            public string Lat;

            public string Long;

            public string LatNS;

            public string LongEW;

            public double dLat;

            public double dLong;
            public bool IsdLatLong { get; set; }

            public double Geoid;
            public bool IsGeoid { get; set; }

            public double AltitudeMSL;
            public bool IsAltitudeMSL { get; set; }

            public int FixMode;
            public bool IsFixMode { get; set; }

            public double TimeToFix;

            public string FilterMode;

            public int FixUsedNbSats;
            public bool IsFixUsedNbSats { get; set; }

            public int GPSQual;

            public double SpeedGround;
            public bool IsSpeedGround { get; set; }

            public double Heading;
            public bool IsHeading { get; set; }

            public string MagVarDir;

            public double _2DPosAccuracy;

            public double _3DPosAccuracy;

            public double EHPE;

            public double PDOP;
            public bool IsPDOP { get; set; }

            public double HDOP;
            public bool IsHDOP { get; set; }

            public double VDOP;
            public bool IsVDOP { get; set; }

            public double SEP50;

            public double CEP50;

            public double SEP90;

            public double CEP90;

            public double SEP95;

            public double CEP95;

            public double SEP99;

            public double CEP99;

            public string UTCTime;
            public bool IsUTCTime { get; set; }

            public string Day;

            public string Month;

            public string Year;

            public bool IsDMYW { get; set; }

            public string Week;

            public string TOW;

            public string RTC_Time;

            public string RTC_Date;

            public short RTCError;

            public short RTCTick;

            public double cpu_usage;


            /// <summary>
            /// Starts with empty strings, zeros and all flags false; FixMode starts at 1, which
            /// both Fix and PVTRed render as NO FIX while GPSQual stays 0.
            /// </summary>
            public PVTInfo() {
                                 this.Lat = "";
                                 this.Long = "";
                                 this.LatNS = "";
                                 this.LongEW = "";
                                 this.dLat = 0;
                                 this.dLong = 0;
                                 this.IsdLatLong = false;
                                 this.IsGeoid = false;
                                 this.Geoid = 0;
                                 this.AltitudeMSL = 0;
                                 this.FixMode = 1;
                                 this.TimeToFix = 0;
                                 this.FilterMode = "";
                                 this.FixUsedNbSats = 0;
                                 this.GPSQual = 0;
                                 this.SpeedGround = 0;
                                 this.IsHeading = false;
                                 this.Heading = 0;
                                 this.MagVarDir = "";
                                 this._2DPosAccuracy = 0;
                                 this._3DPosAccuracy = 0;
                                 this.EHPE = 0;
                                 this.PDOP = 0;
                                 this.HDOP = 0;
                                 this.VDOP = 0;
                                 this.SEP50 = 0;
                                 this.CEP50 = 0;
                                 this.SEP90 = 0;
                                 this.CEP90 = 0;
                                 this.SEP95 = 0;
                                 this.CEP95 = 0;
                                 this.SEP99 = 0;
                                 this.CEP99 = 0;
                                 this.UTCTime = "";
                                 this.Day = "";
                                 this.Month = "";
                                 this.Year = "";
                                 this.Week = "";
                                 this.TOW = "";
                                 this.RTC_Time = "";
                                 this.RTC_Date = "";
                                 this.RTCError = 0;
                                 this.RTCTick = 0;
                                 this.cpu_usage= 0;
            }

            public object Clone()
            {
                // All fields are strings or value types, so this memberwise copy shares nothing
                // mutable with the source.
                return (PVTInfo)this.MemberwiseClone();
            }


        }

        public ulong SeqIdx { get; set; }

        /// <summary>
        /// Label arrays are set once in the constructor and never changed afterwards, so Clone lets
        /// copies share them.
        /// </summary>
        private string[] LabelPosition;

        private string[] LabelPositionDecDeg;

        private string[] LabelHeight;

        private string[] LabelFixStatus;

        private string[] LabelSpeedGround;

        private string[] LabelPositionAccuracy;

        private string[] LabelTime;

        private string[] LabelPVTRed;

        private string[] LabelCPU;

        /// <summary>
        /// Value lists, index-aligned with the label arrays; LPVTReduced follows LabelPVTRed, and
        /// LabelCPU has no list, its value coming from ValueCPUusageIs.
        /// </summary>
        private List<string> LPosition;

        private List<string> LPositionDecDeg;

        private List<string> LHeight;

        private List<string> LFixStatus;

        private List<string> LAccuracy;

        private List<string> LSpeed;

        private List<string> LTime;

        private List<string> LPVTReduced;

        /// <summary>
        /// Null after construction and after Clear, so the number properties below throw until
        /// Refresh stores a record.
        /// </summary>
        private PVTInfo PVT;
        /// <summary>
        /// Returns a new copy on every call, so callers can edit it freely.
        /// </summary>
        public List<string>
            LabelPositionIs { get { return LabelPosition.ToList(); } }
        public List<string> LabelDecPositionIs { get { return LabelPositionDecDeg.ToList(); } }

        public List<string>
            LabelHeightIs { get { return LabelHeight.ToList(); } }

        public List<string>
            LabelFixStatusIs { get { return LabelFixStatus.ToList(); } }

        public List<string>
            LabelAccuracyIs { get { return LabelPositionAccuracy.ToList(); } }

        public List<string>
            LabelTimeIs { get { return LabelTime.ToList(); } }

        public List<string>
             LabelSpeedIs { get { return LabelSpeedGround.ToList(); } }
        public List<string>
            LabelPVTRedIs { get { return LabelPVTRed.ToList(); } }

        public List<string>
            LabelCPUIs { get { return LabelCPU.ToList(); } }

        /// <summary>
        /// Returns the live list: a later Refresh clears and refills this same instance, and edits
        /// made by the caller land in this object.
        /// </summary>
        public List<string>
            ValuePositionIs { get { return LPosition; } }

        public List<string>
            ValueDecPositionIs { get { return LPositionDecDeg; } }

        public List<string>
            ValueHeightIs { get { return LHeight; } }

        public List<string>
            ValueFixIs { get { return LFixStatus; } }

        public List<string>
            ValueAccuracyIs { get { return LAccuracy; } }

        public List<string> ValueTimeIs { get { return LTime; } }

        public List<string> ValueSpeedIs { get { return LSpeed; } }

        public List<string> ValuePVTReducedIs { get { return LPVTReduced; } }

        /// <summary>
        /// Reads the current record directly, not the formatted text, so it sees field changes made
        /// to the passed PVTInfo after Refresh.
        /// </summary>
        public double ValueDecLatitudeIs
        {
            get { return PVT.dLat; }

        }

        public double ValueDecLongitudeIs
        {
            get { return PVT.dLong; }

        }

        public double ValueAltitudeIs
        {
            get { return PVT.AltitudeMSL; }

        }

        public double ValueGeoidIs
        {
            get { return PVT.Geoid; }

        }

        /// <summary>
        /// Returns the int FixMode as a double; Fix names only 2 and 3, and shows every other value
        /// as NO FIX.
        /// </summary>
        public double ValueFixModeIs
        {
            get { return PVT.FixMode; }

        }

        /// <summary>
        /// FixUsedNbSats widened to double; GetFixUsedNbSats returns the same count as an int.
        /// </summary>
        public double ValueFixUsedNbSatsIs
        {
            get { return PVT.FixUsedNbSats; }

        }
        public int GetFixUsedNbSats
        {
            get { return PVT.FixUsedNbSats; }

        }

        public double ValueGPSQualIs
        {
            get { return PVT.GPSQual; }

        }

        public double ValueTTFFIs
        {
            get { return PVT.TimeToFix; }

        }

        /// <summary>
        /// Parses FilterMode with the current culture, so it throws FormatException while
        /// FilterMode is empty, as a fresh PVTInfo leaves it, or not numeric.
        /// </summary>
        public double ValueFilterModeIs
        {
            get { return double.Parse(PVT.FilterMode); }

        }

        public double ValueSpeedGroundIs
        {
            get { return PVT.SpeedGround; }

        }

        public double ValueHeadingIs
        {
            get { return PVT.Heading; }

        }

        public double Value2DAccIs
        {
            get { return PVT._2DPosAccuracy; }

        }

        public double Value3DAccIs
        {
            get { return PVT._3DPosAccuracy; }

        }

        public double ValueEHPEIs
        {
            get { return PVT.EHPE; }

        }

        public double ValuePDOPIs
        {
            get { return PVT.PDOP; }

        }

        public double ValueHDOPIs
        {
            get { return PVT.HDOP; }
        }

        public double ValueVDOPIs
        {
            get { return PVT.VDOP; }
        }

        public double ValueSEP50Is
        {
            get { return PVT.SEP50; }
        }

        public double ValueCEP50Is
        {
            get { return PVT.CEP50; }
        }

        public double ValueSEP90Is
        {
            get { return PVT.SEP90; }
        }

        public double ValueCEP90Is
        {
            get { return PVT.CEP90; }
        }

        public double ValueSEP95Is
        {
            get { return PVT.SEP95; }
        }

        public double ValueCEP95Is
        {
            get { return PVT.CEP95; }
        }

        public double ValueSEP99Is
        {
            get { return PVT.SEP99; }
        }

        public double ValueCEP99Is
        {
            get { return PVT.CEP99; }
        }

        public double ValueCPUusageIs
        {
            get { return PVT.cpu_usage; }
        }

        /// <summary>
        /// Keeps the reference, not a copy, then rebuilds every value list from it; each builder
        /// clears its own list first, so their order does not matter. A null pvt makes Position
        /// throw after PVT is already null.
        /// </summary>
        public void Refresh(PVTInfo pvt)
        {
            this.PVT = pvt;
            Position();
            PositionDecDeg();
            Height();
            Fix(); ;
            Time();
            SpeedGround();
            Accuracy();
            PVTRed();

        }

        public TPVT()
        {

            // Each array's length fixes how many entries its value list must hold; a builder that
            // adds a different count misaligns labels and values.
            LabelPosition = new string[] { "Latitude","North/South", "Longitude", "East/West"};
            LabelPositionDecDeg = new string[] { "Latitude", "Longitude" };
            LabelHeight = new string[] { "Altitude", "Geoid" };
            LabelFixStatus = new string[] { "Fix Mode", "TTFF","Filter Mode", "Nb sats used","GPSQual" };
            LabelSpeedGround = new string[] { "Speed", "Heading" };
            LabelPositionAccuracy = new string[] { "PDOP", "HDOP", "VDOP", "2D Acc.", "3D Acc.", "EHPE", "SEP50", "CEP50", "SEP90", "CEP90", "SEP95", "CEP95", "SEP99", "CEP99" };
            LabelTime = new string[] { "UTC Time", "Day", "Month", "Year", "Week", "TOW", "RTC Time", "RTC Date", "RTC Error", "RTC ticks/s" };
            LabelPVTRed = new string[] { "Latitude", "Longitude", "Altitude", "Fix Mode", "Sats used", "PDOP", "HDOP", "2D Acc.", "3D Acc."  };
            LabelCPU = new string[] { "CPU usage (%)" };
            LPVTReduced = new List<string>();
            LPosition = new List<string>();
            LPositionDecDeg = new List<string>();
            LHeight = new List<string>();
            LFixStatus = new List<string>();
            LAccuracy = new List<string>();
            LSpeed= new List<string>();
            LTime= new List<string>();

            // One placeholder per label, so value lists line up with labels before the first
            // Refresh; the reduced list below gets empty strings instead.
            foreach (var position in LabelPosition)
            {
                LPosition.Add("---");
            }

            foreach (var position in LabelPositionDecDeg)
            {
                LPositionDecDeg.Add("---");
            }

            foreach (var height in LabelHeight)
            {
                LHeight.Add("---");
            }

            foreach (var fix in LabelFixStatus)
            {
                LFixStatus.Add("---");
            }

            foreach (var Speed in LabelSpeedGround)
            {
                LSpeed.Add("---");
            }

            foreach (var Acc in LabelPositionAccuracy)
            {
                LAccuracy.Add("---");
            }

            foreach (var time in LabelTime)
            {
                LTime.Add("---");
            }

            foreach (var time in LabelPVTRed)
            {
                LPVTReduced.Add("");
            }

        }
        /// <summary>
        /// Unlike the constructor, leaves the value lists empty rather than filled with
        /// placeholders, so a view indexing them by label position finds nothing until the next
        /// Refresh.
        /// </summary>
        public void Clear()
        {
            PVT = null;
            // Lists are emptied in place, so references already handed out by the value properties
            // become empty too.
            LPVTReduced.Clear();
            LPosition.Clear();
            LPositionDecDeg.Clear();
            LHeight.Clear();
            LFixStatus.Clear();
            LAccuracy.Clear();
            LSpeed.Clear();
            LTime.Clear();
        }

        /// <summary>
        /// The copy shares the value lists and the PVTInfo with this object, so a later Refresh
        /// here rewrites the copy's lists as well.
        /// </summary>
        public TPVT ShallowCopy()
        {
            return (TPVT)this.MemberwiseClone();

        }

        /// <summary>
        /// Gives the copy its own value lists and PVTInfo, so later Refresh or Clear calls on
        /// either side leave the other intact; only the unchanging label arrays stay shared.
        /// </summary>
        public object Clone()
        {
            TPVT copy = (TPVT)MemberwiseClone();
            {
                copy.LPVTReduced = new List<string>(LPVTReduced);
                copy.LPosition = new List<string>(LPosition);
                copy.LPositionDecDeg = new List<string>(LPositionDecDeg);
                copy.LHeight = new List<string>(LHeight);
                copy.LFixStatus = new List<string>(LFixStatus);
                copy.LAccuracy = new List<string>(LAccuracy);
                copy.LSpeed = new List<string>(LSpeed);
                copy.LTime = new List<string>(LTime);
                copy.PVT = PVT == null ? null : (PVTInfo)PVT.Clone();
            }
            return copy;
        }

        private void PVTRed()
        {

            LPVTReduced.Clear();
            // Latitude uses the current culture and six decimals with no forced leading zero,
            // longitude en-US with seven: dLat 40.5 gives "40.500000 °", dLat 0.5 gives ".500000
            // °", dLong 14.25 gives "14.2500000 °".
            LPVTReduced.Add(PVT.dLat.ToString("#.000000") + " °");
            LPVTReduced.Add(PVT.dLong.ToString("F7", CultureInfo.CreateSpecificCulture("en-US")) + " °");
            LPVTReduced.Add(PVT.AltitudeMSL.ToString("F2", CultureInfo.CreateSpecificCulture("en-US")) + " m");
            // Fix mode 2 or 3 takes GPSQual 2 or 6 as a suffix, e.g. mode 3 with GPSQual 2 gives
            // "3D/DGPS", while other GPSQual values give plain "2D" or "3D"; any other mode falls
            // back to GPSQual alone.
            switch (PVT.FixMode)
            {

                case 2:
                    if (PVT.GPSQual == 2)
                    {
                        LPVTReduced.Add("2D/DGPS");
                    }
                    else if (PVT.GPSQual == 6)
                    {
                        LPVTReduced.Add("2D/Estimated");

                    }
                    else
                    {
                        LPVTReduced.Add("2D");
                    }
                    break;

                case 3:
                    if (PVT.GPSQual == 2)
                    {
                        LPVTReduced.Add("3D/DGPS");
                    }
                    else if (PVT.GPSQual == 6)
                    {
                        LPVTReduced.Add("3D/Estimated");

                    }
                    else
                    {
                        LPVTReduced.Add("3D");
                    }
                    break;

                default:
                    switch (PVT.GPSQual)
                    {
                        case 2:
                            LPVTReduced.Add("DGPS");
                            break;
                        case 1:
                            LPVTReduced.Add("GPS");
                            break;
                        case 6:
                            LPVTReduced.Add("Estimated");
                            break;
                        // Here GPSQual 0 or an unknown value reads "NO FIX", whereas Fix shows
                        // "Invalid" for the same values.
                        case 0:
                        default:
                            LPVTReduced.Add("NO FIX");
                            break;
                    }
                    break;

            }

            // Count and DOPs use the current culture's default format; the accuracies get two
            // decimals in en-US, so 1.23456 shows as "1.23".
            LPVTReduced.Add(PVT.FixUsedNbSats.ToString());
            LPVTReduced.Add(PVT.PDOP.ToString());
            LPVTReduced.Add(PVT.HDOP.ToString());
            LPVTReduced.Add(PVT._2DPosAccuracy.ToString("0.00", CultureInfo.CreateSpecificCulture("en-US")));
            LPVTReduced.Add(PVT._3DPosAccuracy.ToString("0.00", CultureInfo.CreateSpecificCulture("en-US")));
        }

        private void Position()
        {

            LPosition.Clear();
            // Raw strings copied as stored, in label order: latitude, N/S, longitude, E/W.
            LPosition.Add(PVT.Lat);
            LPosition.Add(PVT.LatNS);
            LPosition.Add(PVT.Long);
            LPosition.Add(PVT.LongEW);
        }

        private void PositionDecDeg()
        {

            LPositionDecDeg.Clear();
            // Same formats as the first two reduced entries, so both views show identical text.
            LPositionDecDeg.Add(PVT.dLat.ToString("#.000000") + " °");
            LPositionDecDeg.Add(PVT.dLong.ToString("F7", CultureInfo.CreateSpecificCulture("en-US")) + " °");
        }
        private void Height()
        {

            LHeight.Clear();
            // Altitude gets two decimals in en-US (88.4331 gives "88.43 m"); the geoid value uses
            // the current culture's default format.
            LHeight.Add(PVT.AltitudeMSL.ToString("F2", CultureInfo.CreateSpecificCulture("en-US")) + " m");
            LHeight.Add(PVT.Geoid.ToString() + " m");
        }

        private void Fix()
        {

            LFixStatus.Clear();
            switch (PVT.FixMode)
            {
                case 2:
                    LFixStatus.Add("2D");
                    break;
                case 3:
                    LFixStatus.Add("3D");
                    break;
                case 1:
                default:
                    // Mode 1, the PVTInfo default, and any unlisted mode show as "NO FIX".
                    LFixStatus.Add("NO FIX");
                    break;
            }

            // A TimeToFix of 0 is shown as an empty entry, keeping the TTFF slot so later entries
            // stay at their label index.
            if (PVT.TimeToFix != 0)
            {
                LFixStatus.Add(PVT.TimeToFix.ToString());
            }
            else
            {
                LFixStatus.Add("");
            }

            // FilterMode is shown as raw text, so an empty value gives an empty entry without the
            // parse that ValueFilterModeIs does.
            LFixStatus.Add(PVT.FilterMode);
            LFixStatus.Add(PVT.FixUsedNbSats.ToString());


            // Only codes 1, 2 and 6 have names; 0 and anything else read "Invalid".
            switch (PVT.GPSQual)
            {
                case 2:
                    LFixStatus.Add("DGPS");
                    break;
                case 1:
                    LFixStatus.Add("GPS");
                    break;
                case 6:
                    LFixStatus.Add("Estimated");
                    break;
                case 0:
                default:
                    LFixStatus.Add("Invalid");
                    break;

            }


        }

        private void Accuracy()
        {

            LAccuracy.Clear();
            // DOP values use the current culture's default double format, so they may show many
            // decimals or a comma separator.
            LAccuracy.Add(PVT.PDOP.ToString());
            LAccuracy.Add(PVT.HDOP.ToString());
            LAccuracy.Add(PVT.VDOP.ToString());
            // 2D and 3D accuracy get seven decimals in en-US plus " m", e.g. 1.5 gives "1.5000000
            // m".
            LAccuracy.Add(PVT._2DPosAccuracy.ToString("0.0000000", CultureInfo.CreateSpecificCulture("en-US")) + " m");
            LAccuracy.Add(PVT._3DPosAccuracy.ToString("0.0000000", CultureInfo.CreateSpecificCulture("en-US")) + " m");
            LAccuracy.Add(PVT.EHPE.ToString());
            LAccuracy.Add(PVT.SEP50.ToString());
            LAccuracy.Add(PVT.CEP50.ToString());
            LAccuracy.Add(PVT.SEP90.ToString());
            LAccuracy.Add(PVT.CEP90.ToString());
            LAccuracy.Add(PVT.SEP95.ToString());
            LAccuracy.Add(PVT.CEP95.ToString());
            LAccuracy.Add(PVT.SEP99.ToString());
            LAccuracy.Add(PVT.CEP99.ToString());

        }

        private void SpeedGround()
        {

            LSpeed.Clear();
            // Speed gets " km/h" appended to the value as stored; the heading is followed by "°"
            // and MagVarDir, e.g. 87.5 and "E" give "87.5°E" under a culture with a point
            // separator.
            LSpeed.Add(PVT.SpeedGround.ToString() + " km/h");
            LSpeed.Add(PVT.Heading.ToString() + "°" + PVT.MagVarDir);
        }

        private void Time()
        {

            // Time fields are copied verbatim in label order; the RTC error and tick counts are
            // the only ones converted from numbers.
            LTime.Clear();
            LTime.Add(PVT.UTCTime);
            LTime.Add(PVT.Day);
            LTime.Add(PVT.Month);
            LTime.Add(PVT.Year);
            LTime.Add(PVT.Week);
            LTime.Add(PVT.TOW);
            LTime.Add(PVT.RTC_Time);
            LTime.Add(PVT.RTC_Date); ;
            LTime.Add(PVT.RTCError.ToString());
            LTime.Add(PVT.RTCTick.ToString());





        }



    }




}
