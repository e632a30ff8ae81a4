/*
 * Turns Nmea.Sequence records into chart data and map images. UtilHeading and UtilPosition each
 * take one sequence per id through Add and store GNSS and DR values in UtilsCoupleSeqDouble
 * series. UtilHeading.AngularComputing then derives angular values from consecutive headings.
 * UtilCSDtoHTML formats single series and GNSS/DR pairs as CSV rows and JavaScript chart option
 * strings, with optional coloured background bands. UtilPosition.BuildMaps takes a bounding box
 * from Coordonate, draws tracks with DrawMap and saves JPEG files under a Map folder, then splits
 * the run into Tunnel objects that each render their own close-up map.
 */
using static MapLibrary.AbstractMap;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using drarovel.Nmea;

namespace drarovel.Utils
{
    /// <summary>
    /// Stateless formatter; each public method reads one series or one pair and returns a string,
    /// except AssociatedBackgroundColorModel, which writes the colour bands that UnderLayCallback
    /// later reads.
    /// </summary>
    static class UtilCSDtoHTML
    {
        /// <summary>
        /// Emits one row per sequence id from 0 up to SMax - 1, each as "id,values" via iToString.
        /// </summary>
        public static string ToCSV(UtilsCoupleSeqDouble UCSD)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i != UCSD.SMax; i++)
            {
                sb.Append(iToString(i, UCSD));
                // A verbatim literal, so this appends the two characters backslash and n, not a
                // newline; the whole CSV text stays on a single line.
                sb.Append(@"\n");
            }

            return sb.ToString();
        }

        public static string ToLegend(UtilsCoupleSeqDouble UCSD)
        {
            return iToLegend(UCSD);
        }

        private static string iToString(int SeqId, UtilsCoupleSeqDouble UCSD_serie)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());
            sb.Append(",");
            sb.Append(UCSD_serie.ToString(SeqId));

            return sb.ToString();
        }

        /// <summary>
        /// Builds the option object for one series. When the value range is below 1, it also picks
        /// a significant-figure count for the y axis.
        /// </summary>
        private static string iToLegend(UtilsCoupleSeqDouble UCSD_serie)
        {
            StringBuilder sb = new StringBuilder();
            int axis = 0;
            string axisS = "";
            double ecart = UCSD_serie.Max - UCSD_serie.Min;

            // Range 0.00345 becomes 345 after scaling and truncation; the loop divides by 10 three
            // times (34, 3, 0), so axis goes 6→5→4→3 and is then raised to 4. A range of exactly 0
            // leaves axis at 6, which is not raised. A range of 1 or more leaves axis at 0 and
            // adds no axes option.
            if ((UCSD_serie.Max - UCSD_serie.Min) < 1)
            {
                axis = 6;
                ecart = Math.Truncate(ecart * 100000);

                while ((axis > 0) && (ecart != 0))
                {
                    axis--;
                    ecart = ecart / 10;
                    ecart = Math.Truncate(ecart);
                }
            }

            // The increment is skipped at 5 and 6, so sigFigs ends between 2 and 6.
            if (axis > 0)
            {
                if (axis < 5)
                    axis++;
                axisS = string.Format(",axes: {{ y :{{ sigFigs : {0}}}}}", axis);
            }

            sb.Append("{ labels: [ \"Sequence ID\", ");
            // The series label is only listed when Is is true, matching iToString, which relies on
            // the series' own ToString for the value column.
            if (UCSD_serie.Is)
                sb.Append("\"" + UCSD_serie.Legend + "\"");
            // The callback text starts with a comma when present, so it is inserted as one more
            // key inside this object; an empty string leaves the object closed after the title.
            sb.Append(" ] , legend: 'always', title: '" + UCSD_serie.TitleName + " ("
                    + UCSD_serie.Unity + ")'" + axisS + UnderLayCallback(UCSD_serie) + "}");

            return sb.ToString();
        }

        /// <summary>
        /// Returns "" when no band model was set. Otherwise it returns a JavaScript function that
        /// paints one translucent rectangle per (startSeq, endSeq, colour) tuple across the full
        /// plot height.
        /// </summary>
        public static string UnderLayCallback(UtilsCoupleSeqDouble UCSD_serie)
        {
            StringBuilder sb = new StringBuilder();

            if (UCSD_serie.BackgroundColorModel == null)
                return "";

            int cpt = 0;
            sb.AppendLine(", underlayCallback: function(canvas, area, g) {");

            foreach (Tuple<int, int, string> T in UCSD_serie.BackgroundColorModel)
            {
                sb.AppendLine("var bottom_left" + cpt.ToString() + " = g.toDomCoords(" + T.Item1.ToString() + ", -20);");
                sb.AppendLine("var top_right" + cpt.ToString() + " = g.toDomCoords(" + T.Item2.ToString() + ", +20);");
                sb.AppendLine("var left" + cpt.ToString() + " = bottom_left" + cpt.ToString() + "[0];");
                sb.AppendLine("var right" + cpt.ToString() + " = top_right" + cpt.ToString() + "[0];");
                cpt++;
            }

            // The counter is reset so the second pass refers to the same suffixes the first pass
            // declared; the fill code must come after all the declarations.
            cpt = 0;
            foreach (Tuple<int, int, string> T in UCSD_serie.BackgroundColorModel)
            {
                sb.AppendLine("canvas.fillStyle = \"" + T.Item3 + "\";");
                // Width is right minus left, and the height spans area.y to area.h, so bands cover
                // the plot vertically regardless of the data.
                sb.AppendLine("canvas.fillRect(left" + cpt.ToString() + ", area.y, right" + cpt.ToString() + " - left" + cpt.ToString() + ", area.h);");
                cpt++;
            }

            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// Same row loop as the single-series overload, but each row holds both series of the pair.
        /// </summary>
        public static string ToCSV(UtilsCoupleUSCD UCSD_series)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i != UCSD_series.SMax; i++)
            {
                sb.Append(iToString(i, UCSD_series));
                sb.Append(@"\n");
            }
            return sb.ToString();
        }

        public static string ToLegend(UtilsCoupleUSCD UCSD_series)
        {
            return iToLegend(UCSD_series);
        }

        private static string iToString(int SeqId, UtilsCoupleUSCD UCSD_series)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());
            sb.Append(",");
            sb.Append(UCSD_series.Serie1.ToString(SeqId));

            // The separating comma is only written when both series have Is set, so a row never
            // carries an empty column for a missing series.
            if (UCSD_series.Serie1.Is && UCSD_series.Serie2.Is)
            {
                sb.Append(",");
            }

            sb.Append(UCSD_series.Serie2.ToString(SeqId));

            return sb.ToString();
        }

        /// <summary>
        /// Labels follow the same rule as the CSV rows so columns and legend names line up; the
        /// unit in the title comes from Serie1 only.
        /// </summary>
        private static string iToLegend(UtilsCoupleUSCD UCSD_series)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ labels: [ \"Sequence ID\", ");
            if (UCSD_series.Serie1.Is)
                sb.Append("\"" + UCSD_series.Serie1.Legend + "\"");
            if (UCSD_series.Serie1.Is && UCSD_series.Serie2.Is)
            {
                sb.Append(",");
            }
            if (UCSD_series.Serie2.Is)
                sb.Append("\"" + UCSD_series.Serie2.Legend + "\"");
            sb.Append(" ] , legend: 'always', title: '" + UCSD_series.Title + " ("
                    + UCSD_series.Serie1.Unity + ")' }");

            return sb.ToString();
        }

        /// <summary>
        /// Turns the value changes of AssociateColor into background bands on Serie. Nothing is
        /// written unless both series have Is set and at least one band results.
        /// </summary>
        public static void AssociatedBackgroundColorModel(UtilsCoupleSeqDouble Serie, UtilsCoupleSeqDouble AssociateColor)
        {
            List<Tuple<int, int, string>> l = new List<Tuple<int, int, string>>();
            Tuple<int, int, string> T = null;

            if (!(Serie.Is && AssociateColor.Is))
                return;

            // Each tuple is read as (sequence id, value); a band runs from one tuple's id to the
            // next.
            List<Tuple<int, double>> lcolor = AssociateColor.BuildDifferentialList();

            int start = -1;
            double previouscolor = 0;

            // Example: tuples (0,1), (50,0), (80,1) give bands (0,50,green) and (50,80,red); the
            // colour comes from the value at the band's start, and the last tuple only closes the
            // band before it.
            foreach (Tuple<int, double> CurrentTuple in lcolor)
            {
                if (start == -1)
                {
                    previouscolor = CurrentTuple.Item2;
                    start = CurrentTuple.Item1;
                    continue;
                }

                // A previous value of exactly 0 gives red; any other value, including negative
                // ones, gives green.
                if (previouscolor == 0)
                {
                    T = new Tuple<int, int, string>(start, CurrentTuple.Item1, "rgba(255, 0, 0, 0.2)");
                }
                else
                {
                    T = new Tuple<int, int, string>(start, CurrentTuple.Item1, "rgba(0, 255, 0, 0.2)");
                }

                l.Add(T);
                start = CurrentTuple.Item1;
                previouscolor = CurrentTuple.Item2;
            }

            if ((l != null) && (l.Count != 0))
                Serie.BackgroundColorModel = l;
        }
    }

    /// <summary>
    /// Holds GNSS and DR heading series plus derived angular values, and the four GNSS/DR pairs
    /// used for combined charts and residuals.
    /// </summary>
    internal class UtilHeading
    {
        public UtilsCoupleSeqDouble Heading { get; set; }
        public UtilsCoupleSeqDouble AngularSpeed { get; set; }
        public UtilsCoupleSeqDouble AngularAcceleration { get; set; }
        public UtilsCoupleSeqDouble AkaCentripetal { get; set; }
        public UtilsCoupleSeqDouble DRHeading { get; set; }
        public UtilsCoupleSeqDouble DRAngularSpeed { get; set; }
        public UtilsCoupleSeqDouble DRAngularAcceleration { get; set; }
        public UtilsCoupleSeqDouble DRAkaCentripetal { get; set; }
        

        public UtilsCoupleUSCD Headings { get; set; }
        public UtilsCoupleUSCD Speeds { get; set; }
        public UtilsCoupleUSCD Accelerations { get; set; }
        public UtilsCoupleUSCD AkaCentripetals { get; set; }

        /// <summary>
        /// True when either source has Is set.
        /// </summary>
        public bool IsOneHeading { get { return ((Heading.Is) || (DRHeading.Is));}}

        public UtilHeading()
        {
            Heading = new UtilsCoupleSeqDouble("Heading", "GNSS", "°");
            DRHeading = new UtilsCoupleSeqDouble("Heading", "DR", "°");
            AngularSpeed = new UtilsCoupleSeqDouble("Angular speed", "GNSS", "°/s");
            AngularAcceleration = new UtilsCoupleSeqDouble("Angular acceleration", "GNSS", "°/s-2");
            AkaCentripetal = new UtilsCoupleSeqDouble("Aka centripetal", "GNSS", "");
            DRAngularSpeed = new UtilsCoupleSeqDouble("Angular speed", "DR", "°/s");
            DRAngularAcceleration = new UtilsCoupleSeqDouble("Angular acceleration", "DR", "°/s-2");
            DRAkaCentripetal = new UtilsCoupleSeqDouble("Aka centripetal", "DR", "");
            // Each pair takes a GNSS series and its DR counterpart in that order; the pair's
            // Serie1 is therefore the GNSS side and supplies the title unit in UtilCSDtoHTML.
            Headings = new UtilsCoupleUSCD(Heading, DRHeading, "Heading");
            Speeds = new UtilsCoupleUSCD(AngularSpeed, DRAngularSpeed, "Angular speed");
            Accelerations = new UtilsCoupleUSCD(AngularAcceleration, DRAngularAcceleration, "Angular acceleration");
            AkaCentripetals = new UtilsCoupleUSCD(AkaCentripetal, DRAkaCentripetal, "Aka centripetal");
        }

        /// <summary>
        /// Time of the last sequence seen by AngularComputing; it is the only state shared between
        /// successive calls.
        /// </summary>
        DateTime PreviousDT;

        /// <summary>
        /// Stores DR heading from PSTMDRSTATE and GNSS heading from VTG, both shifted to 0–360. Any
        /// exception while reading a message drops that value for this id without stopping the
        /// other source.
        /// </summary>
        public void Add(Nmea.Sequence seq, int id)
        {
            double val;

            if (seq.ContainsMessageID(Nmea.Messages.ESentenceID.PSTMDRSTATE))
            {
                try
                {
                    val = seq.Get(Nmea.Messages.ESentenceID.PSTMDRSTATE).As<Nmea.Messages.ST.PSTMDRSTATE>().Heading;
                    
                    val = HeadingFormat(val);
                    DRHeading.Add(id, val);
                }
                catch (Exception e)
                { }
            }

            if (seq.ContainsMessageID(Nmea.Messages.ESentenceID.VTG))
            {
                // The VTG heading is only kept for DGPS, GPS or PPS fixes; other fix qualities add
                // nothing to Heading.
                if ((seq.FixQuality == drarovel.Gnss.EFixQuality.DGPS) ||
                        (seq.FixQuality == drarovel.Gnss.EFixQuality.GPS) ||
                        (seq.FixQuality == drarovel.Gnss.EFixQuality.PPS))
                {
                    try
                    {
                        val = seq.Get(Nmea.Messages.ESentenceID.VTG).As<Nmea.Messages.GNSS.VTG>().TMGT;

                        val = HeadingFormat(val);
                        Heading.Add(id, val);
                    }
                    catch (Exception e)
                    { }
                }
            }
        }

        /// <summary>
        /// Row layout matches ToLegend: id, GNSS value, then DR value, with the middle comma only
        /// when both are present.
        /// </summary>
        public string ToString(int SeqId)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());
            sb.Append(",");
            sb.Append(Heading.ToString(SeqId));

            if ((Heading.Is) && (DRHeading.Is))
            {
                sb.Append(",");
            }
            sb.Append(DRHeading.ToString(SeqId));

            return sb.ToString();
        }

        public string ToLegend()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ labels: [ \"Sequence ID\", ");
            if (Heading.Is)
                sb.Append("\"GNSS\"");
            if ((DRHeading.Is) && (Heading.Is))
            {
                sb.Append(",");
            }
            if (DRHeading.Is)
                sb.Append("\"DR\"");
            sb.Append(" ] , legend: 'always', title: 'Heading' }");

            return sb.ToString();
        }

        public string ToCSV()
        {
            StringBuilder sb = new StringBuilder();

            // Runs to the larger SMax of the two series, so a row is produced for every id either
            // source reached.
            for (int i = 0; i != Math.Max(Heading.SMax, DRHeading.SMax); i++)
            {
                sb.Append(ToString(i));
                sb.Append(@"\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the difference into [-180, 180]: 10 - 350 = -340 becomes +20, and 350 - 10 = 340
        /// becomes -20, so crossing north gives the short turn.
        /// </summary>
        private double DeltaAngle(double NewHeading, double PreviousHeading)
        {
            double delta = NewHeading - PreviousHeading;

            if (delta > 180)
            {
                delta -= 360;
            }
            else if (delta < (-180))
            {
                delta = 360 + delta;
            }

            return delta;
        }

        /// <summary>
        /// Computes angular speed, acceleration and the centripetal product for SeqId from this and
        /// the previous sequence. It must be called once per id in increasing order, after both
        /// Heading and US.Speed hold values for that id.
        /// </summary>
        public void AngularComputing(Nmea.Sequence seq, int SeqId, UtilSpeed US)
        {
            double deltatime = double.NaN;

            // For SeqId 0 or 1, or an invalid date, PreviousDT is reset to the default DateTime.
            // The gap at SeqId 2 is then measured from that default, exceeds 1.5 s and returns, so
            // the first usable gap is at SeqId 3.
            if ((seq.IsDateTimeValid) && (SeqId > 1))
            {
                deltatime = (seq.GetDateTime() - PreviousDT).TotalSeconds;
                PreviousDT = seq.GetDateTime();
            }
            else
            {
                PreviousDT = new DateTime();
            }

            // Gaps above 1.5 s, a missing time or a missing previous speed add nothing for this
            // id.
            if ((double.IsNaN(deltatime)) || (deltatime > 1.5) || (double.IsNaN(US.Speed.PreVal(SeqId))))
                return;

            // Both the previous and current speed must exceed 2, so slow or stopped phases produce
            // no angular values.
            if ((US.Speed.PreVal(SeqId) > 2) && (US.Speed.Val(SeqId) > 2))
            {
                double heading = Heading.Val(SeqId);
                double preheading = Heading.PreVal(SeqId);

                if ((!double.IsNaN(heading)) && (!double.IsNaN(preheading)))
                {
                    // Example: headings 350 then 10 with a 1 s gap give a delta of 20 and an
                    // angular speed of 20 °/s.
                    double deltaangle = DeltaAngle(heading, preheading);

                    AngularSpeed.Add(SeqId, deltaangle / deltatime);
                }

                // These two are added even when the heading pair was missing and no new angular
                // speed was stored; they use AngularSpeed.Delta for this id and, for the second,
                // the current speed as a multiplier.
                AngularAcceleration.Add(SeqId, AngularSpeed.Delta(SeqId));
                AkaCentripetal.Add(SeqId, AngularSpeed.Delta(SeqId) * US.Speed.Val(SeqId));
            }
        }

        /// <summary>
        /// Example: -90 becomes 270, while 0 and positive values pass through unchanged.
        /// </summary>
        private double HeadingFormat(double heading)
        {
            //shift the heading from [-180, 180] to [0.0 360]
            if (heading < 0.0)
            {
                return 360.0 + heading;
            }
            else
            {
                return heading;
            }
        }

        public void BuildResiduals()
        {
            Headings.BuildResiduals();
            Speeds.BuildResiduals();
            Accelerations.BuildResiduals();
            AkaCentripetals.BuildResiduals();
        }
    }

    /// <summary>
    /// Collects GNSS, DR-GPS and time series per sequence id, computes the distance between GNSS
    /// and DR-GPS positions, and builds the overview map and the tunnel and divergence close-ups.
    /// </summary>
    internal class UtilPosition
    {
        public UtilsCoupleSeqDouble Longitude { get; set; }
        public UtilsCoupleSeqDouble Latitude { get; set; }
        public UtilsCoupleSeqDouble Altitude { get; set; }
        public UtilsCoupleSeqDouble DRLongitude { get; set; }
        public UtilsCoupleSeqDouble DRLatitude { get; set; }
        public UtilsCoupleSeqDouble DRGPSLongitude { get; set; }
        public UtilsCoupleSeqDouble DRGPSLatitude { get; set; }
        public UtilsCoupleSeqDouble Residual { get; set; }

        public UtilsCoupleSeqDateTime DT { get; set; }
        /// <summary>
        /// Filled by BuildTunnels with the runs where no DR-GPS longitude exists.
        /// </summary>
        public List<Tunnel> ltunnel;
        /// <summary>
        /// Filled by BuildTunnels with the runs where Residual exceeds the GNSS_VS_DR_TRIGGER
        /// setting.
        /// </summary>
        public List<Tunnel> lDivergence;

        public bool IsOnePosition { get { return ((Longitude.Is) || (DRLongitude.Is)); } }
        /// <summary>
        /// Static, but assigned in the instance constructor; the static LatLonDistanceDiff reads
        /// them, so at least one UtilPosition must have been constructed before it is called.
        /// </summary>
        private static double PI;
        private static double DEG2RAD;
        private static double M_TO_LAT;
        public MapLibrary.IMap MH { get; private set; }
        public string MapRoot { get; private set; }
        public bool IsTunnel { get { return ltunnel.Count >= 1; } }
        public bool IsDivergence { get { return lDivergence.Count >= 1; } }
        public string DivergenceTrigger { get { return Properties.Settings.Default.GNSS_VS_DR_TRIGGER.ToString(); } }
        private bool MapDebug { get; set; }

        public UtilPosition()
        {
            Longitude = new UtilsCoupleSeqDouble("GNSS Longitude", "GNSS Longitude", "decimal");
            Latitude = new UtilsCoupleSeqDouble("GNSS Latitude", "GNSS Latitude", "decimal");
            Altitude = new UtilsCoupleSeqDouble("GNSS Altitude", "GNSS altitude", "m");
            DRLongitude = new UtilsCoupleSeqDouble("DR Longitude", "DR Longitude", "decimal");
            DRLatitude = new UtilsCoupleSeqDouble("DR Latitude", "DR Latitude", "decimal");
            DRGPSLongitude = new UtilsCoupleSeqDouble("DR GPS Longitude", "DR Longitude", "decimal");
            DRGPSLatitude = new UtilsCoupleSeqDouble("DR GPS Latitude", "DR Latitude", "decimal");
            Residual = new UtilsCoupleSeqDouble("Position residual GNSS vs DR", "Delta position in meter", "m");
            DT = new UtilsCoupleSeqDateTime("", "", "");
            ltunnel = new List<Tunnel>();
            lDivergence = new List<Tunnel>();

            PI = 3.1415926535898;
            DEG2RAD = (PI / 180.0);
            M_TO_LAT = 8.994423457456377E-06;
        }

        /// <summary>
        /// Only acts when the sequence yields a position. For DGPS, GPS or PPS fixes it stores
        /// altitude, position and, if PSTMDRGPS is present, the DR-GPS position and its distance to
        /// the GNSS fix. For a DeadReckoning fix with PSTMDRSTATE, the DR state position is stored
        /// in the same Longitude/Latitude series.
        /// </summary>
        public void Add(Nmea.Sequence seq, int id)
        {
            double val = 0;
            double lon = 0;
            double lat = 0;

            if (seq.TryPosition(ref lon, ref lat))
            {
                try
                {
                    if ((seq.FixQuality == drarovel.Gnss.EFixQuality.DGPS) ||
                         (seq.FixQuality == drarovel.Gnss.EFixQuality.GPS) ||
                         (seq.FixQuality == drarovel.Gnss.EFixQuality.PPS))
                    {
                        if (seq.IsAltitude(ref val))
                        {
                            Altitude.Add(id, val);
                        }

                        Longitude.Add(id, lon);
                        Latitude.Add(id, lat);

                        if (seq.ContainsMessageID(Nmea.Messages.ESentenceID.PSTMDRGPS))
                        {
                            try
                            {
                                Nmea.Messages.ST.PSTMDRGPS msg = seq.Get(Nmea.Messages.ESentenceID.PSTMDRGPS).As<Nmea.Messages.ST.PSTMDRGPS>();

                                DRGPSLongitude.Add(id, msg.Longitude.AsDecimalDegree().Value);
                                DRGPSLatitude.Add(id, msg.Latitude.AsDecimalDegree().Value);

                                // Val() without an id is called right after the four Add calls;
                                // the arguments follow LatLonDistanceDiff's lon1, lon2, lat1, lat2
                                // order, with the GNSS values first.
                                Residual.Add(id, LatLonDistanceDiff(Longitude.Val(), DRGPSLongitude.Val(), Latitude.Val(), DRGPSLatitude.Val()));
                            }
                            catch (Exception e)
                            { }
                        }
                    }
                    else if ((seq.ContainsMessageID(Nmea.Messages.ESentenceID.PSTMDRSTATE)) && (seq.FixQuality == drarovel.Gnss.EFixQuality.DeadReckoning))
                    {
                        try
                        {
                            Nmea.Messages.ST.PSTMDRSTATE msg = seq.Get(Nmea.Messages.ESentenceID.PSTMDRSTATE).As<Nmea.Messages.ST.PSTMDRSTATE>();

                            Longitude.Add(id, msg.Longitude.AsDecimalDegree().Value);
                            Latitude.Add(id, msg.Latitude.AsDecimalDegree().Value);
                        }
                        catch (Exception e)
                        { }
                    }

                    // Time is recorded for every id that passed TryPosition and has a valid time,
                    // whichever fix branch ran.
                    if (seq.IsTimeValid)
                    {
                        DT.Add(id, seq.GetDateTime());
                    }
                }
                catch (Exception e)
                { }
            }
        }

        /// <summary>
        /// Row for the residual chart: id and the residual value only.
        /// </summary>
        public string ToString(int SeqId)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());
            sb.Append(",");
            sb.Append(Residual.ToString(SeqId));

            return sb.ToString();
        }

        public string ToLegend()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ labels: [ \"Sequence ID\", ");
            sb.Append("\"Position delta in meter\"");
            sb.Append(" ] , legend: 'always', title: 'Position residual GNSS vs DR' }");

            return sb.ToString();
        }

        public string ToCSV()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i != Residual.SMax; i++)
            {
                sb.Append(ToString(i));
                sb.Append(@"\n");
            }

            return sb.ToString();
        }

        public string ResidualToCSV()
        {
            return UtilCSDtoHTML.ToCSV(Residual);
        }

        public string ResidualToLegend()
        {
            return UtilCSDtoHTML.ToLegend(Residual);
        }

        /// <summary>
        /// Takes its arguments as lon1, lon2, lat1, lat2 in that order. The longitude difference is
        /// scaled by cos(lat1), and the result is the root of the sum of squares in metres. A pure
        /// 0.001° latitude difference gives 0.001 / M_TO_LAT, so the result is ≈
        /// 111.2. Identical points give 0.
        /// </summary>
        public static double LatLonDistanceDiff(double lon1, double lon2, double lat1, double lat2)
        {

	        double dif_lon;
	        double dif_lat;
	        double localRes = 0.0;

	        if (lat1 - lat2 != 0)
	            dif_lat = (lat1-lat2)/M_TO_LAT;
	        else
	            dif_lat = 0;

	        // The sign of either difference has no effect on the result, since both are squared.
	        if (lon2 - lon1 != 0)
	            dif_lon = (lon2-lon1)/M_TO_LAT*Math.Cos(lat1*DEG2RAD);
	        else
	            dif_lon = 0;

	        if ((dif_lat != 0) || (dif_lon != 0))
	        {
	            double x = dif_lat * dif_lat;
	            double y = dif_lon * dif_lon;

	            localRes = Math.Sqrt(x + y);
	        }
	        return localRes;
        }

        /// <summary>
        /// Returns false when no map model exists for the provider or no user key is available
        /// after the optional key is applied; otherwise true, even if no image was saved. The
        /// bounding box covers both GNSS and DR-GPS tracks so either track fits.
        /// </summary>
        public bool BuildMaps(string RootPathData, string RootPath, MapLibrary.MapTools.MapProvider provider = MapLibrary.MapTools.MapProvider.GoogleMap, string key = "", bool mapdebug = false)
        {
            PointF topLeft = new PointF();
            PointF botRight = new PointF();
            Coordonate.TopLeftCorner_BottomRightCorner(Longitude, Latitude, DRGPSLongitude, DRGPSLatitude, ref topLeft, ref botRight);
            MH = MapLibrary.MapTools.GetModel(provider);

            if (MH == null)
                return false;

            if (key != "")
                MH.SetUserKey(key);

            if (!MH.IsUserKey())
                return false;

            // Order matters: the area is created before the preview is generated and tagged, and
            // the map is generated before any track is drawn on it.
            MH.Create(topLeft, botRight);
            MH.GeneratePreview();
            MH.TagPreviewArea(topLeft, botRight);
            MH.GenerateMap();

            // With DR-GPS data the DR-GPS track is the reference and GNSS is drawn as simple
            // positions; without it, GNSS becomes the reference.
            if (DRGPSLongitude.Is)
            {
                DrawMap.DrawList(MH, DRGPSLongitude, DRGPSLatitude, PositionTagType.ReferencePosition);

                if (Longitude.Is)
                {
                    DrawMap.DrawList(MH, Longitude, Latitude, PositionTagType.SimplePosition);
                }
            }
            else if (Longitude.Is)
            {
                DrawMap.DrawList(MH, Longitude, Latitude, PositionTagType.ReferencePosition);
            }

            if (MapDebug)
            {
                DrawMap.DrawSquare(MH, topLeft, botRight);
            }

            // MapRoot must be set before BuildTunnels, which places tunnel and divergence images
            // inside it.
            MapRoot = Path.Combine(RootPathData, "Map");

            if (!Directory.Exists(MapRoot))
                Directory.CreateDirectory(MapRoot);

            if ((MH.MapPreview() != null) && (Directory.Exists(MapRoot)))
                MH.MapPreview().Save(Path.Combine(MapRoot, "preview.jpg").ToString(), System.Drawing.Imaging.ImageFormat.Jpeg);

            // Tunnels and divergences are only built when the overview map exists and was saved.
            if ((Directory.Exists(MapRoot)) && (MH.Map() != null))
            {
                MH.Map().Save(Path.Combine(MapRoot, "map.jpg").ToString(), System.Drawing.Imaging.ImageFormat.Jpeg);
                BuildTunnels(RootPath, provider);
            }

            return true;
        }

        /// <summary>
        /// Walks the GNSS sequence ids once, tracking two independent runs. A tunnel run continues
        /// while the DR-GPS longitude is NaN. A divergence run continues while Residual exceeds the
        /// trigger, at ids that have a residual. The id that ends a run is added to it before the
        /// run is closed. Example: NaN at 10, 11 and 12, then a value at 13, gives a tunnel with
        /// Seqs 10–13 saved as tunnel_0.jpg.
        /// </summary>
        private void BuildTunnels(string RootPath, MapLibrary.MapTools.MapProvider provider)
        {
            Tunnel CurrentT = null;
            Tunnel CurrentD = null;
            int CountT = 0;
            int CountD = 0;

            if (!DRGPSLongitude.Is)
                return;

            foreach (int i in Longitude.SeqList)
            {
                if (Double.IsNaN(DRGPSLongitude.Val(i)))
                {
                    if (CurrentT == null)
                        CurrentT = new Tunnel(i, Path.Combine(MapRoot, string.Format("tunnel_{0}.jpg", CountT)), false);
                    else
                        CurrentT.Add(i);
                }
                else if (CurrentT != null)
                {
                    CurrentT.Add(i);
                    CurrentT.StopTunnel(Longitude, Latitude, DRGPSLongitude, DRGPSLatitude, DT, provider);
                    ltunnel.Add(CurrentT);
                    CurrentT = null;
                    CountT++;
                }

                // Ids without a residual neither extend nor close a divergence run.
                if (Residual.IsSeq(i))
                {
                    if (Residual.Val(i) > Properties.Settings.Default.GNSS_VS_DR_TRIGGER)
                    {
                        if (CurrentD == null)
                            CurrentD = new Tunnel(i, Path.Combine(MapRoot, string.Format("divergence_{0}.jpg", CountD)), false);
                        else
                            CurrentD.Add(i);
                    }
                    else if (CurrentD != null)
                    {
                        CurrentD.Add(i);
                        CurrentD.StopDivergence(Longitude, Latitude, DRGPSLongitude, DRGPSLatitude, Residual, DT, provider);
                        lDivergence.Add(CurrentD);
                        CurrentD = null;
                        CountD++;
                    }
                }
            }

            // A run still open after the last id is closed here without its counter being
            // increased; no later file name depends on that counter.
            if (CurrentT != null)
            {
                CurrentT.StopTunnel(Longitude, Latitude, DRGPSLongitude, DRGPSLatitude, DT, provider);
                ltunnel.Add(CurrentT);
            }
            if (CurrentD != null)
            {
                CurrentD.StopDivergence(Longitude, Latitude, DRGPSLongitude, DRGPSLatitude, Residual, DT, provider);
                lDivergence.Add(CurrentD);
            }
            foreach (Tunnel T in ltunnel)
            {
                T.MH.Map().Save(T.NameMap, System.Drawing.Imaging.ImageFormat.Jpeg);
                // Replacing RootPath with "." makes the image path relative to RootPath, e.g.
                // RootPath\data\Map\tunnel_0.jpg becomes .\data\Map\tunnel_0.jpg; Path.Combine
                // with one element returns it as is.
                T.HTML_NamePath = Path.Combine(new string[] { T.NameMap.Replace(RootPath, ".") }).ToString();
            }
            foreach (Tunnel T in lDivergence)
            {
                T.MH.Map().Save(T.NameMap, System.Drawing.Imaging.ImageFormat.Jpeg);
                T.HTML_NamePath = Path.Combine(new string[] { T.NameMap.Replace(RootPath, ".") }).ToString();
            }
        }
    }

    public static class Coordonate
    {
        /// <summary>
        /// Writes the bounding box as top = (min longitude, max latitude) and bottom = (max
        /// longitude, min latitude), so X is longitude and Y is latitude. When both tracks have Is
        /// set, the box covers both. Returns false and leaves the points unchanged when neither
        /// longitude series has Is set.
        /// </summary>
        public static bool TopLeftCorner_BottomRightCorner(UtilsCoupleSeqDouble Longitude, UtilsCoupleSeqDouble Latitude, UtilsCoupleSeqDouble DRLongitude, UtilsCoupleSeqDouble DRLatitude, ref PointF top, ref PointF bottom)
        {
            if ((Longitude.Is) && (DRLongitude.Is))
            {
                float minlon = (float)Math.Min(Longitude.Min, DRLongitude.Min);
                float maxlon = (float)Math.Max(Longitude.Max, DRLongitude.Max);
                float minlat = (float)Math.Min(Latitude.Min, DRLatitude.Min);
                float maxlat = (float)Math.Max(Latitude.Max, DRLatitude.Max);

                top.X = minlon;
                top.Y = maxlat;
                bottom.X = maxlon;
                bottom.Y = minlat;
            }
            else if (Longitude.Is)
            {
                float minlon = (float)Longitude.Min;
                float maxlon = (float)Longitude.Max;
                float minlat = (float)Latitude.Min;
                float maxlat = (float)Latitude.Max;

                top.X = minlon;
                top.Y = maxlat;
                bottom.X = maxlon;
                bottom.Y = minlat;
            }
            else if (DRLongitude.Is)
            {
                float minlon = (float)DRLongitude.Min;
                float maxlon = (float)DRLongitude.Max;
                float minlat = (float)DRLatitude.Min;
                float maxlat = (float)DRLatitude.Max;

                top.X = minlon;
                top.Y = maxlat;
                bottom.X = maxlon;
                bottom.Y = minlat;
            }
            else return false;

            return true;
        }
    }
    
    public static class DrawMap
    {
        /// <summary>
        /// Draws the points at positions 1 to Count - 2 as plain positions, then marks the values
        /// at ids SMin and SMax as Start and Stop. Latitude is read with the same indices and ids,
        /// so it must hold the same ids as Longitude.
        /// </summary>
        public static void DrawList(MapLibrary.IMap MH, UtilsCoupleSeqDouble Longitude, UtilsCoupleSeqDouble Latitude, MapLibrary.AbstractMap.PositionTagType PTT)
        {
            if (Longitude.Is)
            {
                        for (int i = 1; i < Longitude.Count() - 1; ++i)
                        {
                            MH.DrawPosition(new PointF((float)Longitude.ElementAt(i), (float)Latitude.ElementAt(i)), PTT, MapLibrary.AbstractMap.PositionTag.Position);
                        }
                        MH.DrawPosition(new PointF((float)Longitude.Val(Longitude.SMin), (float)Latitude.Val(Latitude.SMin)), PTT, MapLibrary.AbstractMap.PositionTag.Start);
                        MH.DrawPosition(new PointF((float)Longitude.Val(Longitude.SMax), (float)Latitude.Val(Latitude.SMax)), PTT, MapLibrary.AbstractMap.PositionTag.Stop);
            }
        }

        public static void DrawSquare(MapLibrary.IMap MH, PointF topleft, PointF botright)
        {
            MH.DrawSquare(topleft, botright);
        }

    }

    /// <summary>
    /// One tunnel or divergence run: the sequence ids it spans, a distance summary in ExitDelta,
    /// the display strings used in HTML, and its own close-up map and image file name.
    /// </summary>
    public class Tunnel
    {
        public int SeqStart { get; set; }
        public int SeqStop { get; set; }
        public List<int> Seqs { get; set; }
        public double ExitDelta { get; set; }
        private bool MapDebug { get; set; }
        
        public UtilsCoupleSeqDouble Longitude { get; set; }
        public UtilsCoupleSeqDouble Latitude { get; set; }
        public UtilsCoupleSeqDouble DRLongitude { get; set; }
        public UtilsCoupleSeqDouble DRLatitude { get; set; }

        public MapLibrary.IMap MH { get; set; }
        public string NameMap { get; private set; }
        public string HTML_NamePath { get; set; }
        public string HTML_ExitDelta { get { return ExitDelta.ToString("0.00") + " meters"; } }
        /// <summary>
        /// A difference of sequence ids; the text labels it as seconds.
        /// </summary>
        public string HTML_Duration { get { return (SeqStop - SeqStart).ToString() + " seconds"; } }
        public string HTML_StartTime { get; set; }
        public string HTML_StopTime { get; set; }
        public string HTML_StartPosition {get; set;}

        /// <summary>
        /// Starts with SeqStart and SeqStop equal and Seqs holding that single id, so Seqs is never
        /// empty.
        /// </summary>
        public Tunnel(int seqstart, string namemap, bool mapdebug = false)
        {
            SeqStart = seqstart;
            SeqStop = seqstart;
            Seqs = new List<int>();
            Seqs.Add(SeqStart);
            ExitDelta = Double.NaN;
            NameMap = namemap;
            MapDebug = mapdebug;
            Longitude = new UtilsCoupleSeqDouble("", "", "");
            Latitude = new UtilsCoupleSeqDouble("", "", "");
            DRLongitude = new UtilsCoupleSeqDouble("", "", "");
            DRLatitude = new UtilsCoupleSeqDouble("", "", "");
        }

        /// <summary>
        /// Ids are expected in increasing order; SeqStop is always the id most recently added.
        /// </summary>
        public void  Add(int seq)
        {
            Seqs.Add(seq);
            SeqStop = seq;
        }

        public void StopTunnel(UtilsCoupleSeqDouble lon, UtilsCoupleSeqDouble lat, UtilsCoupleSeqDouble DRlon, UtilsCoupleSeqDouble DRlat, UtilsCoupleSeqDateTime DT, MapLibrary.MapTools.MapProvider provider)
        {
            // Distance at SeqStop between the DR position (first) and the GNSS position, so the
            // longitude scaling uses the DR latitude.
            ExitDelta = UtilPosition.LatLonDistanceDiff(DRlon.Val(SeqStop), lon.Val(SeqStop), DRlat.Val(SeqStop), lat.Val(SeqStop));

            Stop(lon, lat, DRlon, DRlat, DT, provider);
        }

        /// <summary>
        /// ExitDelta is the largest residual over all ids of the run; l.Max() always has input
        /// because Seqs starts non-empty.
        /// </summary>
        public void StopDivergence(UtilsCoupleSeqDouble lon, UtilsCoupleSeqDouble lat, UtilsCoupleSeqDouble DRlon, UtilsCoupleSeqDouble DRlat, UtilsCoupleSeqDouble Residual, UtilsCoupleSeqDateTime DT, MapLibrary.MapTools.MapProvider provider)
        {
            List<double> l = new List<double>();

            foreach (int stop in Seqs)
            {
                l.Add(Residual.Val(stop));
            }

            ExitDelta = l.Max();
            
            Stop(lon, lat, DRlon, DRlat, DT, provider);
        }

        /// <summary>
        /// Copies a window from 10 ids before SeqStart (clamped at 0) to 9 ids after SeqStop,
        /// builds a map for that area and draws both tracks. Example: SeqStart 25 and SeqStop 40
        /// copy ids 15–49, while SeqStart 4 starts at 0.
        /// </summary>
        private void Stop(UtilsCoupleSeqDouble lon, UtilsCoupleSeqDouble lat, UtilsCoupleSeqDouble DRlon, UtilsCoupleSeqDouble DRlat, UtilsCoupleSeqDateTime DT, MapLibrary.MapTools.MapProvider provider)
        {
            int b;

            if (SeqStart < 10)
                b = 0;
            else
                b = SeqStart - 10;

            HTML_StartPosition = string.Format("Lat: {0} Lon: {1}", lat.Val(SeqStart), lon.Val(SeqStart));
            HTML_StartTime = string.Format("{0}", DT.Val(SeqStart));
            HTML_StopTime = string.Format("{0}", DT.Val(SeqStop));

            // The tunnel's Latitude/Longitude receive the DRlat/DRlon arguments and its DR series
            // receive lat/lon, so the argument DR track is drawn as the reference below.
            while (b < SeqStop + 10)
            {
                Latitude.Add(b, DRlat.Val(b));
                Longitude.Add(b, DRlon.Val(b));
                DRLatitude.Add(b, lat.Val(b));
                DRLongitude.Add(b, lon.Val(b));
                b++;
            }

            PointF topLeft = new PointF();
            PointF botRight = new PointF();
            Coordonate.TopLeftCorner_BottomRightCorner(Longitude, Latitude, DRLongitude, DRLatitude, ref topLeft, ref botRight);
            MH = MapLibrary.MapTools.GetModel(provider);

            // When no model or user key is available, MH is left as returned and no map is drawn
            // for this run.
            if (MH == null)
                return;

            if (!MH.IsUserKey())
                return;

            MH.Create(topLeft, botRight);
            MH.GenerateMap();
            DrawMap.DrawList(MH, Longitude, Latitude, PositionTagType.ReferencePosition);
            DrawMap.DrawList(MH, DRLongitude, DRLatitude, PositionTagType.SimplePosition);

            if (MapDebug)
            {
                DrawMap.DrawSquare(MH, topLeft, botRight);
            }
        }
    }
}
