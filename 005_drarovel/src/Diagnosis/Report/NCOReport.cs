/*
 * Turns the NCO field of each sequence's PSTMTG sentence into chart and CSV data. BuildReport
 * fills both collections in one pass and sets up the warning table. The two CSV methods then
 * number the time-ordered values, either for export or for embedding in the page template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using drarovel.Nmea;
using drarovel.Utils;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using System.Globalization;

namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// Collects NCO values from PSTMTG sentences into ClockError, keyed by sequence index, and
    /// into NCOByFixTime, keyed by the sequence's time, for the chart and the CSV.
    /// </summary>
    class NCOReport : GenericReport,ICSVRenderer
    {

        public SortedDictionary<DateTime, double> NCOByFixTime { get; set; }
        public UtilsCoupleSeqDouble ClockError { get; set; }
        /// <summary>
        /// Derived from Warnings and read-only: assigning it throws, and it reads 0 while Warnings
        /// is null.
        /// </summary>
        public override int WarningCount
        {
            get 
            {
                if (Warnings == null) return 0;
                return Warnings.Count;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }
        public HTMLList<Error> Warnings { get; set; }

        public NCOReport(DiagnosisGenerator generator)
            : base("nco", "Numerical controlled oscillator", generator.OutputFile)
        {
            ClockError = new UtilsCoupleSeqDouble("", "NCO", "Hz");
            BuildReport(generator.Log);
            Content = new GenericHTMLRenderer(drarovel.Properties.Resources.NCOReport_html_template, this);
        }

        private void BuildReport(NmeaLog log)
        {
            NCOByFixTime = new SortedDictionary<DateTime, double>();
            Warnings = new HTMLList<Error>();
            // Warnings renders as a table with Line and Message columns, and it is also the
            // WarningContent shown by the base report.
            Warnings.ListHeader = "<tr><th>Line<th>Warning message";
            Warnings.ListItemTemplate = "<tr><td>{Line}<td>{Message}";
            Warnings.ListTemplate = drarovel.Properties.Resources.Template_list_table;
            WarningContent = Warnings;
            for (int i = 0; i < log.CountSequence; ++i)
            {
                // A KeyNotFoundException while reading a sequence skips that sequence, and the
                // loop continues.
                try
                {
                    if(log[i].ContainsMessageID(ESentenceID.PSTMTG))
                    {
                        PSTMTG gnssSynch = log[i].Get( ESentenceID.PSTMTG).As<PSTMTG>();
                        ClockError.Add(i, gnssSynch.NCO);
                        // The time helper is called only for PSTMTG sequences, so its one-second
                        // steps count those sequences alone. Two sequences that yield the same
                        // time share a key, and the later NCO replaces the earlier.
                        NCOByFixTime[GetSequenceDateTimeForCSVList(log[i])] = gnssSynch.NCO;
                    }
                }
                catch (KeyNotFoundException) { }
            }
            
           
        }

        public string ToCSV()
        {
            StringBuilder content = new StringBuilder();
            ulong i = 0;
            content.AppendLine("Time,NCO");
            // Rows are numbered by position in time order, not by the time itself.
            foreach (KeyValuePair<DateTime,double> nco in NCOByFixTime)
            {
                content.AppendLine(Template.FormatInvariant("{0},{1}", i.ToString() , nco.Value.ToString(CultureInfo.InvariantCulture)));
                ++i;
            }
            return content.ToString();
        }

        public string ToCSVInTemplate()
        {
            StringBuilder content = new StringBuilder();
            ulong i = 0;
            // Both "\\n" here and the verbatim @"\n" below produce a backslash followed by n
            // rather than a line break, so the text can be placed inside a string in the template.
            content.Append("Time,NCO\\n");
            foreach (KeyValuePair<DateTime,double> nco in NCOByFixTime)
            {
                content.Append(Template.FormatInvariant(@"{0},{1}\n" , i.ToString() , nco.Value.ToString(CultureInfo.InvariantCulture)));
                ++i;
            }
            return content.ToString();
        }
        public string GetCSVName()
        {
            return "nco-values.csv";
        }
    }
}
