/*
 * Builds the satellites section of the diagnosis. BuildReport walks every sequence once, feeding a
 * UtilsSatReport for each into the aggregate USDR, recording the NMEA versions seen and gathering
 * each satellite's non-zero CN0 samples into Sats by constellation and PRN. The constructor then
 * appends the GSV errors passed in by the caller and adds an NMEA version section to the HTML
 * template when several versions were seen. It also raises diagnosis events for few tracked
 * satellites or a low average CN0. ToCSV recomputes per-sequence figures from the log rather than
 * reusing Sats.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Gnss;
using drarovel.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Tools.GNSS;


namespace drarovel.Diagnosis.Report
{
    class SatellitesReport : GenericReport,ICSVRenderer
    {
        /// <summary>
        /// CN0 samples for one PRN within one constellation.
        /// </summary>
        public class SatInfoScope
        {
            public SatInfoScope(int prn)
            {
                PRN = prn;
                CN0 = new List<double>();
            }
            public int PRN { get; set; }
            public bool IsCN0 { get { return CN0.Count() > 0; } }
            public List<double> CN0 { get; set; }
            /// <summary>
            /// Empty lists return 0 for the average, minimum and maximum, because LINQ Average, Min
            /// and Max throw on an empty sequence.
            /// </summary>
            public double AverageCN0 
            { 
                get 
                {
                    if (IsCN0)  return CN0.Average();
                    return 0;
                }
            }
            public double MinCN0 
            { 
                get 
                {
                    if (IsCN0) return CN0.Min();
                    return 0;
                } 
            }
            public double MaxCN0 
            {
                get
                {
                    if (IsCN0) return CN0.Max();
                    return 0;
                }
            }
        }
        public class SatInfoErrors
        {
            public uint Line { get; set; }
            public string Message { get; set; }
        }
        NmeaLog _log;

        /// <summary>
        /// Signal information per constellation,
        /// one scope for each satellite PRN.
        /// </summary>
        public Dictionary<string, List<SatInfoScope>> Sats { get; private set; }
        public List<Error> Errors { get; private set; }
        public UtilsSatDiagnosisReport USDR { get; private set; }
        
        /// <summary>
        /// Always the size of Errors; the setter throws, so the count cannot drift from the list.
        /// </summary>
        public override int ErrorCount
        {
            get 
            {
                return Errors.Count;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        private List<uint> GSVGroupsWithLostMessages = new List<uint>();

        public SatellitesReport(DiagnosisGenerator generator,
        List<Error> gsvErrors)
            : base("satellites", "Satellites", generator.OutputFile)
        {
            // Sats and USDR must exist before BuildReport, which adds to both. Errors and
            // NMEA_version are created inside BuildReport, so CollectGSVErrors has to follow it.
            Sats = new Dictionary<string, List<SatInfoScope>>();
            USDR = new UtilsSatDiagnosisReport();
            BuildReport(generator.Log);

            // _log is only read by ToCSV, so setting it after BuildReport, which takes the log as
            // a parameter, is enough.
            _log = generator.Log;
            CollectGSVErrors(gsvErrors);
            string html_template = drarovel.Properties.Resources.SatellitesReport_html_template;
            // With more than one version seen, UNKNOWN is dropped and each remaining label gets a
            // paragraph, so UNKNOWN plus one known version lists only the known one. A single
            // version, known or not, adds no section.
            if (NMEA_version.Count > 1)
            {
                NMEA_version.Remove(NMEAStandard.VERSION.UNKNOWN);
                html_template += "<h3>NMEA Version</h3>";
                foreach (string version in NMEA_version.Values)
                {
                    html_template += String.Format("<p>{0}</p>", version);
                }
            }
            
            Content = new GenericHTMLRenderer(html_template, this);
            ErrorContent = new GenericHTMLRenderer(
                drarovel.Properties.Resources.SatellitesErrorReport_html_template, this);

            // Both events fire only when the statistic's Is flag is set: one for a maximum below
            // 10 tracked satellites, the other for an average tracked CN0 below 30.
            if (USDR.DSatTracked.Is && USDR.DSatTracked.Max < 10)
            {
                UtilsDiagnosisEvents.Add("Satellites", "Satellites tracked do not exceed " + USDR.DSatTracked.Max.ToString(CultureInfo.InvariantCulture));
            }

            if (USDR.DSatCN0AverageTracked.Is && USDR.DSatCN0AverageTracked.Average < 30)
            {
                UtilsDiagnosisEvents.Add("Satellites", "Satellites CN0 average is low < " + USDR.DSatCN0AverageTracked.Average.ToString(CultureInfo.InvariantCulture)+ " dB>");
            }
        }
        private string GetConstellationString(int prn)
        {
            return SatTypeInfo.SatIdToSatTypeString(prn);
        }
        private bool PRNIsGLONASS(int prn)
        {
        // True for PRNs 65 to 98 inclusive.
        return (65 <= prn) && (prn <= 98);
        }



        /// <summary>
        /// Adds an error at the given line naming the talker, the constellation and the PRN.
        /// </summary>
        private void ReportTalkerConstellationMismatch(
            uint line, ETalkerID talker, String constellation, int prn)
        {
            Errors.Add(new Error(
                        (long)line,
                        Template.Format(
                        "Talker ID ({0}) and satellite constellation ({1}) doesn't match. Satellite PRN: {2}",
                        talker.ToString(),
                        constellation,
                        prn)));
        }


        /// <summary>
        /// Maps each version seen to its label, one entry per version; the constructor may remove
        /// UNKNOWN, and IsVersion reflects what is left.
        /// </summary>
        public Dictionary<NMEAStandard.VERSION,string> NMEA_version { get; private set; }
        public bool IsVersion { get { return NMEA_version.Count > 0; } }

        private void BuildReport(NmeaLog log)
        {
            Errors = new List<Error>();
            NMEA_version = new Dictionary<NMEAStandard.VERSION,string>();
            for (int logline = 0; logline < log.CountSequence; ++logline)
            {
                Sequence currentSequence = log[logline];
                
                UtilsSatReport satReport = new UtilsSatReport(currentSequence);
                USDR.Add(logline, currentSequence, satReport);
                // Each version is added once. Its label comes from NMEAStandard.DVersionLabel, so
                // that table needs an entry for every version a sequence can report.
                if(NMEA_version.Count() == 0 || !NMEA_version.ContainsKey(satReport.nmea_version))  
                    NMEA_version.Add(satReport.nmea_version, NMEAStandard.DVersionLabel[satReport.nmea_version]);
                
                foreach (string constellation in satReport.Sats.Keys)
                {
                    foreach (SatelliteInfo s in satReport.Sats[constellation])
                    {
                        // Satellites without power shouldn't be counted.
                        if (s.SNR == 0) continue;

                        // List hasn't the key
                        if (!Sats.ContainsKey(constellation))
                        {
                            SatInfoScope newScope = new SatInfoScope(s.PRN);
                            newScope.CN0.Add(s.SNR);
                            Sats.Add(constellation, new List<SatInfoScope> { newScope });
                        }
                        else
                        {
                            // The scan does not stop at a match, but a PRN only gets a new scope
                            // when none exists, so each list holds one scope per PRN. For example,
                            // GPS PRN 5 seen with 40 and then 42 ends as one scope with CN0 [40,
                            // 42] and AverageCN0 41.
                            bool updated = false;
                            foreach (SatInfoScope S in Sats[constellation])
                            {
                                // PRNs are different for different constellations
                                if (S.PRN == s.PRN)
                                {

                                    S.CN0.Add(s.SNR);

                                    updated = true;
                                }
                            }
                            // don't hold information about the PRN yet
                            // (is the first time being found, so we add
                            // a new scope with the new information)
                            if (!updated)
                            {
                                SatInfoScope newScope = new SatInfoScope(s.PRN);
                                newScope.CN0.Add(s.SNR);
                                Sats[constellation].Add(newScope);
                            }
                        }
                    }
                }
            }
        }

        private void CollectGSVErrors(List<Error> gsvErrors)
        {
            Errors.AddRange(gsvErrors);
        }
        
        /// <summary>
        /// Returns true at the first scope with the PRN, and false for an empty list or when
        /// nothing matches.
        /// </summary>
        private bool SatInfoListContainsPRN(List<SatInfoScope> list, int prn)
        {
            int listLength = list.Count;

            for (int i = 0; i < listLength; i++)
            {
                if (list[i].PRN == prn)
                    return true;
            }
            return false;
        }


        public string ToCSV()
        {
            StringBuilder content = new StringBuilder();
            ulong i = 0;
            // The header has five overall columns, then four for each name in LCONSTELLATION_NAME,
            // each prefixed with the name's first three characters; a name shorter than three
            // characters makes Substring throw.
            content.Append("SequenceID,SatNb,SatTracked,CN0_Average,CN0_AVerage_tracked");

            foreach (string name in UtilsSatReport.LCONSTELLATION_NAME)
            {
                content.Append(String.Format(",{0} SatNb,{1}SatTracked,{2} CN0_Average,{3} CN0_AVerage_tracked",
                    name.Substring(0, 3),
                    name.Substring(0, 3),
                    name.Substring(0, 3),
                    name.Substring(0, 3)));
            }
            content.AppendLine("");
            // One row per sequence, numbered from 0 in log order, with a UtilsSatReport built
            // afresh for each sequence.
            foreach (Sequence seq in _log)
            {
                UtilsSatReport USR = new UtilsSatReport(seq);
                content.Append( Template.FormatInvariant("{0},{1},{2},{3},{4}", 
                    i.ToString(),
                    USR.CSO.SatNb.ToString(),
                    USR.CSO.SatTracked.ToString(),
                    USR.CSO.CN0_Average.ToString(CultureInfo.InvariantCulture),
                    USR.CSO.CN0_AVerage_tracked.ToString(CultureInfo.InvariantCulture)));
                foreach (string name in UtilsSatReport.LCONSTELLATION_NAME)
                {
                    if (USR.Constellation.ContainsKey(name))
                    {
                        content.Append(
                         Template.FormatInvariant(",{0},{1},{2},{3}",
                            USR.Constellation[name].SatNb.ToString(),
                            USR.Constellation[name].SatTracked.ToString(),
                            USR.Constellation[name].CN0_Average.ToString(CultureInfo.InvariantCulture),
                            USR.Constellation[name].CN0_AVerage_tracked.ToString(CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        // A constellation absent from this sequence still writes four empty fields
                        // so that later columns stay aligned.
                        content.Append(
                         Template.FormatInvariant(",,,,"));
                    }
                }
                content.AppendLine("");
                ++i;
            }
            
            
            return content.ToString();
        }

        /// <summary>
        /// Same text as ToCSV, line breaks included.
        /// </summary>
        public string ToCSVInTemplate()
        {
            return ToCSV();
        }
        public string GetCSVName()
        {
            return "gps_sat.csv";
        }
    }
}
