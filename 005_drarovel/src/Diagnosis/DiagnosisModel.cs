/*
 * Collects the findings for one input file and turns them into the report sections of its
 * diagnosis page. While the parser runs, the generator's error handler feeds it unknown message
 * IDs and GSV errors. After parsing, the generator sets Log, and the first GetReports call builds
 * every report from that state and caches the dictionary.
 */
using drarovel.Diagnosis;
using drarovel.Diagnosis.Report;
using drarovel.Gnss;
using drarovel.Logging;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using SmartFormat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace drarovel.Diagnosis
{
    class DiagnosisModel
    {
        /// <summary>
        /// Per unknown ID: the line where it first appeared and how many times it was seen.
        /// </summary>
        class UnknownCommandInfo
        {
            public uint Line;
            public int Count;
        }
        /// <summary>
        /// Keyed by the HTML-encoded ID. The item template renders each entry as a row with the
        /// first line, the ID prefixed by $, and the count.
        /// </summary>
        private HTMLDictionnary<string, UnknownCommandInfo> _UnknownCommands;
 
        // RW Properties:
        public HTMLDict IErrors { get; set; }
        public NmeaLog Log { get; set; }
        public DiagnosisGenerator Generator { get; private set; }
        public Dictionary<string, GenericReport> Reports { get; private set; }

        private List<Error> _GSVErrors;
        /// <summary>
        /// Zero means not yet computed; see GetLogDuration.
        /// </summary>
        private TimeSpan _duration = TimeSpan.Zero;

        #region constructor

        public DiagnosisModel(DiagnosisGenerator generator)
        {
            Generator = generator;
            Log = null;
            _UnknownCommands = new HTMLDictionnary<string, UnknownCommandInfo>();
            _UnknownCommands.DictionnaryHeader = "<tr><th>Line<th colspan=2>Detail";
            _UnknownCommands.DictionnaryItemTemplate = "<tr><td>{Value.Line}<td>Unreferenced command : ${Key}<td class=num>{Value.Count}";
            _UnknownCommands.DictionnaryTemplate = Properties.Resources.Template_list_table;
            _GSVErrors = new List<Error>();
            IErrors = new HTMLDict();
        }

        #endregion
        public void AddUnknownMessageID(uint line, string id)
        {
            id = WebUtility.HtmlEncode(id);
            if (!_UnknownCommands.ContainsKey(id))
            {
                _UnknownCommands.Add(id, new UnknownCommandInfo()
                    {
                        Line = line,
                        Count = 0
                    });
            }
            _UnknownCommands[id].Count++;
        }


        /// <summary>
        /// Caches the span between the log's start and end times, so Log must be set first. A log
        /// whose span is exactly zero is recomputed on every call, because zero doubles as the
        /// not-computed marker.
        /// </summary>
        public TimeSpan GetLogDuration()
        {
            if (_duration == TimeSpan.Zero)
            {
                _duration = Log.EndTime - Log.StartTime;
            }
            return _duration;
        }
        /// <summary>
        /// Builds the reports once and returns the cached dictionary afterwards, so later changes
        /// to the model do not reach them. The Diagnosis key is added early with a null value and
        /// filled only after every other report exists. DRStatistics receives the same
        /// DRConfiguration instance.
        /// </summary>
        public Dictionary<string, GenericReport> GetReports()
        {
            if (Reports == null)
            {
                Logger log = Logger.Instance;
                Reports = new Dictionary<string, GenericReport>();
                log.Info("Generate LogFile report");
                Reports.Add("LogFile", new LogFileReport(Generator));
                log.Info("Generate Version report");
                Reports.Add("Version", new VersionReport(Generator));
                log.Info("Location reserved for diagnosis");
                Reports.Add("Diagnosis", null);
                log.Info("Generate Duration report");
                Reports.Add("Duration", new DurationReport(GetLogDuration(), Generator));
                log.Info("Generate CPU report");
                Reports.Add("CPU", new CPUReport(Generator, Log));
                log.Info("Generate Fix report");
                Reports.Add("Fix", new FixReport(Generator));
                log.Info("Generate Configuration report");
                Reports.Add("Configuration", new ConfigurationReport(Generator));
                log.Info("Generate DRConfiguration report");
                DRConfigurationReport drConf = new DRConfigurationReport(Generator);
                Reports.Add("DRConfiguration", drConf);
                log.Info("Generate Commands report");
                Reports.Add("Commands", new CommandsReport(Log, _UnknownCommands, _UnknownCommands.Count, Generator));
                log.Info("Generate SpeedAndPosition report");
                Reports.Add("SpeedAndPosition", new SpeedAndPositionReport(Generator));
                log.Info("Generate Satellites report");
                Reports.Add("Satellites", new SatellitesReport(Generator, _GSVErrors));
                log.Info("Generate DRStatistics report");
                Reports.Add("DRStatistics", new DRStatisticsReport(Generator, drConf));
                log.Info("Generate NCO report");
                Reports.Add("NCO", new NCOReport(Generator));
                log.Info("Generate Temperature report");
                Reports.Add("Temperature", new TemperatureReport(Generator));
                log.Info("Generate diagnosis section");
                Reports["Diagnosis"] = new DiagnosisSumUp(Generator);
                log.Info("Generate events report");
                Reports.Add("Events", new GenericReport("other-events", "Others events", Generator.ErrorList, Generator.OutputFile));
            }
            return Reports;
        }

        public void NewTimeInfo(uint line, DateTime newTime, DateTime lastTime, EFixQuality fixQuality)
        {
            return;
        }

        internal void AddGSVError(long line, Exception ex)
        {
            _GSVErrors.Add(new Error(line, ex));
        }
    }
}
