/*
 * Builds the CPU usage section of a diagnosis report from a parsed NMEA log and renders it as HTML
 * and CSV. The constructor makes one pass over every sequence of the log in BuildReport. That pass
 * fills the load series, the time-keyed dictionary, the stack of distinct PLL and speed setups,
 * the version table and the ID130 software configuration, then raises diagnosis events and table
 * warnings from what it collected. The HTML renderer is created last, once all this state exists,
 * and the CSV methods only read the time-sorted dictionary.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Properties;
using drarovel.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace drarovel.Diagnosis.Report
{

    class CPUReport : GenericReport, ICSVRenderer
    {
		/// <summary>
		/// Load values keyed by sequence index; the overload checks at the end of BuildReport are
		/// computed on this series.
		/// </summary>
		public UtilsCoupleSeqDouble CPU;

        private readonly NmeaLog _log;

		/// <summary>
		/// Sorted by fix time, so both CSV outputs list the loads in time order rather than in log
		/// order.
		/// </summary>
		public SortedDictionary<DateTime, double> CPULoadByFixTime { get; set; }
		public List<double> CPUUsage { get; set; }

        /// <summary>
        /// LINQ Average, Min and Max throw InvalidOperationException on an empty list, which is the
        /// case when no PSTMCPU message was found; ShowCPUReport is true exactly when the list
        /// holds at least one value.
        /// </summary>
        public double CPUUsage_Average
        {
            get
            {
                return CPUUsage.Average();
            }
        }
        public double CPUUsage_Min
        {
            get
            {
                return CPUUsage.Min();
            }
        }
        public double CPUUsage_Max
        {
            get
            {
                return CPUUsage.Max();
            }
        }
        /// <summary>
        /// The top entry is the latest PLL state and CPU speed pair; a new entry is pushed only
        /// when that pair differs from the top.
        /// </summary>
        public Stack<Tuple<bool, double>> SetupList { get; set; }
        public bool ShowCPUReport { get; set; }
        public SWConfigID130 ID130 { get; set; }
        public Dictionary <string, PSTMVER> Versions { get; set; }
        public bool IsDr { get; set; }

        /// <summary>
        /// True when the log's TDF counter reports more than 10 time or date jumps.
        /// </summary>
        public bool TimeShift
        {
            get { return _log.TDF.TimeDateJumps > 10; }
        }

        /// <summary>
        /// Derived from Warnings, and the setter throws, so the count always matches the list.
        /// </summary>
        public override int WarningCount
        {
            get
            {
                if (Warnings == null)
                    return 0;
                return Warnings.Count;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public HTMLList<Error> Warnings { get; set; }

        /// <summary>
        /// BuildReport reads CPU, ID130, Versions and IsDr, so they are set before it runs; the
        /// renderer is built after it so it receives the filled report.
        /// </summary>
        public CPUReport(DiagnosisGenerator generator, NmeaLog log)
            : base("cpu-report", "CPU usage and CPU speed setting", generator.OutputFile)
        {
            _log = log;

            CPU = new UtilsCoupleSeqDouble("CPU Load", "%", "%");

            ID130 = new SWConfigID130();
            Versions = new Dictionary<string, PSTMVER>();
            
            IsDr = false;
            ShowCPUReport = false;

            BuildReport(log);

            Content = new GenericHTMLRenderer(Resources.CPUReport_html_template, this);
        }

        #region CSV Rendering
        public string GetCSVName()
        {
            return "cpu-usage.csv";
        }

        /// <summary>
        /// Sequence IDs are positions 0, 1, 2 in time order, not log sequence indices: three CPU
        /// messages from sequences 4, 9 and 20 give rows 0 to 2.
        /// </summary>
        public string ToCSV()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SequenceID,\"CPU Load\"");

            long i = 0;
            foreach (var t in CPULoadByFixTime)
            {
                sb.AppendLine(Template.FormatInvariant("{0},{1}", i.ToString(), t.Value.ToString(CultureInfo.InvariantCulture)));
                i += 1;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same rows as ToCSV, but quotes and line ends are written as the two-character texts \"
        /// and \n, so the whole result is a single line holding escape sequences.
        /// </summary>
        public string ToCSVInTemplate()
        {
            StringBuilder sb = new StringBuilder();
            ulong i = 0;

            sb.Append("SequenceID,\\\"CPU Load\\\"\\n");
            foreach (var t in CPULoadByFixTime)
            {
                sb.Append(Template.FormatInvariant("{0},{1}\\n", i.ToString(), t.Value.ToString(CultureInfo.InvariantCulture)));
                i += 1;
            }

            return sb.ToString();
        }
        #endregion // CSV Rendering

        private void BuildReport(NmeaLog log)
        {
            CPULoadByFixTime = new SortedDictionary<DateTime, double>();

            CPUUsage = new List<double>();
            SetupList = new Stack<Tuple<bool, double>>();

            Warnings = new HTMLList<Error>();
            Warnings.ListHeader = "<tr><th>Line<th>Warning message";
            Warnings.ListItemTemplate = "<tr><td>{Line}<td>{Message}";
            Warnings.ListTemplate = Resources.Template_list_table;
            WarningContent = Warnings;

            // msgCount counts sequences that hold a PSTMCPU message; SWConfigIntegrity ends up
            // reflecting only the last sequence that held a PSTMSWCONFIG group.
            var msgCount = 0;
            bool SWConfigIntegrity = false;
            for (var i = 0; i < log.CountSequence; i++)
            {
                Sequence sequence = log[i];

                // Only this DR detection stops once IsDr is true; the version, configuration and
                // CPU checks below run for every sequence.
                if (!IsDr)
                    if (sequence.ContainsMessageID(ESentenceID.PSTMDRSENMSG) || sequence.ContainsMessageID(ESentenceID.PSTMDRCAN) || sequence.ContainsMessageID(ESentenceID.PSTMDRSTATE))
                    {
                        IsDr = true;
                        ID130.IsDR = true;
                    }

                    // A later PSTMVER for the same component overwrites the earlier one, so
                    // Versions keeps the last one seen for each component.
                    if (sequence.ContainsMessageID(ESentenceID.PSTMVER))
                        foreach (IMessage message in sequence.GetMultiple(ESentenceID.PSTMVER))
                        {
                            var version = message.As<PSTMVER>();
                            if (!Versions.ContainsKey(version.Components))
                                Versions.Add(version.Components, version);
                            else
                                Versions[version.Components] = version;
                        }
                        if (sequence.ContainsMessageID(ESentenceID.PSTMSWCONFIG))
                        {
                            SWConfigIntegrity = true;
                            var list = sequence.GetMultiple(ESentenceID.PSTMSWCONFIG) as PSTMSWCONFIGGroup;


                            // Values are taken only from a group whose integrity flag is set; a
                            // failed update or a group without integrity clears the flag again.
                            if (list.SWCONFIG_Integrity)
                            {
                                try
                                {
                                     ID130.UpdateValues(list);
                                }
                                catch(Exception)
                                {
                                    SWConfigIntegrity = false;
                                }
                            }
                            else
                                SWConfigIntegrity = false;
                        }

                    if (sequence.ContainsMessageID(ESentenceID.PSTMCPU))
                    {
                        var cpu = log[i].Get(ESentenceID.PSTMCPU).As<PSTMCPU>();
                        ShowCPUReport = true;
                        CPUUsage.Add(cpu.CPUUsage);
                        CPU.Add(i, cpu.CPUUsage);
                        // When two CPU messages map to the same time, the later value replaces the
                        // earlier one and a warning is logged, while CPUUsage and CPU still keep
                        // both values.
                        DateTime time = GetSequenceDateTimeForCSVList(log[i]);
                        if (CPULoadByFixTime.ContainsKey(time))
                        {
                            CPULoadByFixTime[time] = cpu.CPUUsage;
                            Logging.Logger.Instance.WarningFormat("CPU Usage at line {0} cover last CPU Usage at time {1}", cpu.Line, time);
                        }   
                        else
                            CPULoadByFixTime.Add(time, cpu.CPUUsage);
                        
                        msgCount++;
                        if (SetupList.Count == 0)
                            SetupList.Push(new Tuple<bool, double>(cpu.PLLState, cpu.CPUSpeed));
                        else
                        {
                            // Tuple equality compares both items by value, so speeds 196, 196, 52,
                            // 196 with the same PLL state push three entries.
                            if (!SetupList.Peek().Equals(new Tuple<bool, double>(cpu.PLLState, cpu.CPUSpeed)))
                                SetupList.Push(new Tuple<bool, double>(cpu.PLLState, cpu.CPUSpeed));
                        }
                    }
                    else if (ShowCPUReport)
                        Logging.Logger.Instance.WarningFormat("No PSTMCPU message in sequence #{0}", i);
            }

            // The chip type is set only when exactly one of the two version keys is present; with
            // both or neither, ID130.TT is left as it was.
            if (SWConfigIntegrity)
            {
                if (Versions.Keys.Contains("STA8090") && !Versions.Keys.Contains("STA8088"))
                    ID130.TT = SWConfigID130.TeseoType.TESEO_III;
                if (!Versions.Keys.Contains("STA8090") && Versions.Keys.Contains("STA8088"))
                    ID130.TT = SWConfigID130.TeseoType.TESEO_II;
            }

            // A NaN frequency skips the check; any other value under 180 MHz raises a diagnosis
            // event.
            if (!Double.IsNaN(ID130.frequency()) && ID130.frequency() < 180)
                UtilsDiagnosisEvents.Add("CPU speed", string.Format("frequency {0} MHz to low for DR", ID130.frequency().ToString(CultureInfo.InvariantCulture)));

            // Warns only on partial coverage: 100 sequences with 80 PSTMCPU messages give "No
            // PSTMCPU in 20/100", while none or all raise nothing.
            if (msgCount != 0 && msgCount != log.CountSequence)
                Warnings.Add(new Error(0, Template.Format("No PSTMCPU in {0}/{1} sequence(s) ", log.CountSequence - msgCount, log.CountSequence)));

            // The Count check comes first because Max throws on an empty list.
            if (CPU.MathHistoSup(99).Count > 0 && CPU.MathHistoSup(99).Max() >= 1)
                UtilsDiagnosisEvents.Add("CPU Load", string.Format("{0} Overload(s) period(s) dectected in the log", CPU.MathHistoSup(99).Count));
            
			// Raised when MathHistoSupPercent(95.0) returns more than 5; the value is printed with
			// two decimals.
			if (CPU.MathHistoSupPercent(95.0) > 5)
				UtilsDiagnosisEvents.Add("CPU Load", string.Format("CPU exceed 95% in {0}% of log", CPU.MathHistoSupPercent(95.0).ToString("0.00", CultureInfo.InvariantCulture)));
		}
    }
}
