/*
 * Presents fix-quality changes taken from the log's TDF.DFixState list, whose tuples hold a time,
 * a sequence index and an EFixQuality. BuildReport copies each change into FixList as formatted
 * strings and raises a diagnosis event after more than three Invalid entries. ToCSV,
 * ToCSVInTemplate and ToCSVLegend turn the same list into step-shaped chart data and its dygraph
 * options. _log must be assigned before BuildReport runs, because BuildReport reads _log rather
 * than its parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using drarovel.Nmea;
using drarovel.Gnss;
using drarovel.Utils;


namespace drarovel.Diagnosis.Report
{
    class FixReport : GenericReport
    {
        public class  FixReportData 
        {
            public string Date;
            public string Time;
            public string Type;
            public FixReportData(DateTime date, EFixQuality quality)
            {
                Date = date.ToString("dd/M/yyyy", CultureInfo.InvariantCulture);
                Time = date.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                // Type reads as the enum name followed by its numeric value in parentheses.
                Type = quality.ToString()+ " (" + ((int)quality).ToString(CultureInfo.CurrentCulture) + ")";
            }
        }

        public List<FixReportData> FixList;
        int loglength;
        NmeaLog _log;
        public FixReport(DiagnosisGenerator generator)
            : base("fix",
                  "Fix", generator.OutputFile)
        {
            _log = generator.Log;
            BuildReport(generator.Log);
            loglength = generator.Log.CountSequence;
            Content = new GenericHTMLRenderer(drarovel.Properties.Resources.FixReport_html_template, this);
        }

        public string GetCSVName()
        {
            return "fix-report.csv";
        }

        public string ToCSV()
        {
            StringBuilder content = new StringBuilder();
            content.AppendLine("SequenceID,\"Fix quality\"");
            // Each change after the first is preceded by a row at its own sequence index carrying
            // the previous quality, so the plot steps vertically. For changes (10, Invalid) and
            // (25, SPS), the rows are 10 with Invalid, 25 with Invalid, then 25 with SPS, each
            // quality written as its number.
            for(int i=0;i<_log.TDF.DFixState.Count;i++)
            {
                if (i>0)
                 content.AppendLine(Template.FormatInvariant("{0},{1}",_log.TDF.DFixState[i].Item2.ToString(),((int)_log.TDF.DFixState[i - 1].Item3).ToString()));
                content.AppendLine(Template.FormatInvariant("{0},{1}", _log.TDF.DFixState[i].Item2.ToString(), ((int)_log.TDF.DFixState[i].Item3).ToString()));
            }
            return content.ToString();
        }

        /// <summary>
        /// Maps a quality to the chart level the legend labels: Invalid 0 (No Fix), Estimated 1
        /// (DR), SPS 2 (GPS) and DGPS_SBAS 3 (DGPS). Any other value becomes -1, which the legend
        /// shows unlabelled.
        /// </summary>
        private int FixToGraphTranslation(int fixquality)
        {
            Dictionary<int, int> _DFixToGraph = new Dictionary<int, int>();
            _DFixToGraph.Add((int)EFixQuality.Invalid, (int)(0));
            _DFixToGraph.Add((int)EFixQuality.SPS, 2);
            _DFixToGraph.Add((int)EFixQuality.DGPS_SBAS, 3);
            _DFixToGraph.Add((int)EFixQuality.Estimated, 1);

            if (_DFixToGraph.ContainsKey(fixquality))
                return _DFixToGraph[fixquality];
            else
                return -1;
        }

        public string ToCSVInTemplate()
        {
            StringBuilder content = new StringBuilder();
            for (int i = 0; i < _log.TDF.DFixState.Count; i++)
            {
                if (i > 0)
                    content.Append(Template.FormatInvariant(@"{0},{1}\n", _log.TDF.DFixState[i].Item2.ToString()
                        , FixToGraphTranslation((int)_log.TDF.DFixState[i - 1].Item3).ToString()));
                content.Append(Template.FormatInvariant(@"{0},{1}\n", _log.TDF.DFixState[i].Item2.ToString(),
                    FixToGraphTranslation( (int)_log.TDF.DFixState[i].Item3).ToString()));
            }
            // A final row repeats the last quality at loglength, the sequence count, so the line
            // reaches the end of the log.
            if (_log.TDF.DFixState.Count>0)
                content.Append(Template.FormatInvariant(@"{0},{1}\n", loglength.ToString(),FixToGraphTranslation( (int)_log.TDF.DFixState[_log.TDF.DFixState.Count-1].Item3).ToString()));
            content = content.Replace(" ", "");
            return content.ToString();
        }

        public string ToCSVLegend()
        {
            StringBuilder content = new StringBuilder();
            content.Append(@"{ labels: [ ""Sequence ID"", ""Fix type"" ] , legend: 'always', title: 'Fix type' , axes: {y: {valueRange: [-1, 4],axisLabelFormatter: function(y) {
switch(y)
{
case 0:return ""No Fix"";
break;
case 1:
return ""DR"";
break;
case 2: 
return ""GPS"";
break;
case 3:
return ""DGPS"";
break;
default:
return """";
break;
}
}}}}");
            return content.ToString();
        }

        private void BuildReport(NmeaLog log)
        {
            FixList = new List<FixReportData>();
            int lostFixCount = 0;
            foreach (Tuple<DateTime, int, EFixQuality> item in _log.TDF.DFixState)
            {
                FixList.Add(new FixReportData(item.Item1, item.Item3));

                if (item.Item3 == EFixQuality.Invalid)
                {
                    ++lostFixCount;
                }


                // The check sits inside the loop, so the event is added again for each entry after
                // the fourth Invalid one.
                if (lostFixCount > 3)
                {
                    UtilsDiagnosisEvents.Add("Fix", "more than 3 lost fixes detected in this log");
                }
            }
        }
    }
}
