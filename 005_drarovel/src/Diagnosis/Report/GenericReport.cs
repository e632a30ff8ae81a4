/*
 * Base for the diagnosis report sections. It holds the section's id, title, inner Content and
 * optional warning and error renderers, and ToHTML renders the shared generic template with the
 * report object itself as the model. Both constructors fill two dygraph option dictionaries with
 * the same defaults, the double set adding sigFigs, and GlobalScope serialises them once for the
 * template. GetSequenceDateTimeForCSVList keeps state between calls so subclasses can give every
 * sequence a time even when it lacks a date or timestamp.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;

using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using drarovel.Gnss;
using drarovel.Diagnosis;



namespace drarovel.Diagnosis.Report
{
    class GenericReport : IHTMLRenderer
    {
        public string Title { get; protected set; }
        public string HTMLId { get; protected set; }
        public string HTMLTemplate { get; protected set; }
        public IHTMLRenderer Content { get; protected set; }
        public virtual int WarningCount { get; set; }
        public virtual IHTMLRenderer WarningContent { get; set; }
        public virtual int ErrorCount { get; set; }
        public virtual IHTMLRenderer ErrorContent { get; protected set; }
        public virtual Dictionary<string,Object> DygraphDefaultOptions { get; set; }
        public virtual Dictionary<string,Object> DygraphDoubleOptions { get; set; }
        public virtual uint DefaultRollingAverageValue 
        { 
            get { return 5; } 
        }

        private object _GlobalScope;
        /// <summary>
        /// Built on first read and cached, so option changes made after that read do not reach the
        /// template. The title is the last folder of the output file's directory, split on either
        /// slash; for example, out/run7/report.html gives run7.
        /// </summary>
        public  object GlobalScope
        {
            get
            {
                if (_GlobalScope == null)
                {
                    string[] folders = Path.GetDirectoryName(_OutputFilePath).Split('\\', '/');
                    _GlobalScope = new
                    {
                        title = folders[folders.Length - 1],
                        options = DygraphDefaultOptions.ToJSON(),
                        double_options = DygraphDoubleOptions.ToJSON(),
                        default_rolling_average_value = DefaultRollingAverageValue,
                        image_plus_img = (new
                        {
                            path = drarovel.Properties.Resources.ic_expand_more_black_24dp_2x.ToBase64(),
                        })
                    };
                }
                return _GlobalScope;
            }
        }

        public GenericReport(string id, string title, IHTMLRenderer reportContent, string outputFile)
        {
            InitDygraphDefaultOptions();
            InitDygraphDoubleOptions();
            _OutputFilePath = outputFile;
            HTMLId = id;
            Title = title;
            Content = reportContent;
            HTMLTemplate = drarovel.Properties.Resources.GenericReport_html_template;
        }
        /// <summary>
        /// Leaves Content unset; subclasses using this form assign it themselves after their own
        /// data is built.
        /// </summary>
        public GenericReport(string id, string title, string outputFile)
        {
            InitDygraphDefaultOptions();
            InitDygraphDoubleOptions();
            _OutputFilePath = outputFile;
            HTMLId = id;
            Title = title;
            HTMLTemplate = drarovel.Properties.Resources.GenericReport_html_template;
        }
        private string _OutputFilePath;

        private void InitDygraphDefaultOptions()
        {
            DygraphDefaultOptions = new Dictionary<string, object>();
            DygraphDefaultOptions.Add("rollPeriod", 5);
            DygraphDefaultOptions.Add("showRangeSelector", true);
            DygraphDefaultOptions.Add("labelsDivWidth", 400);
            DygraphDefaultOptions.Add("width", 700);
            DygraphDefaultOptions.Add("hideOverlayOnMouseOut", false);
        }
        private void InitDygraphDoubleOptions()
        {
            DygraphDoubleOptions = new Dictionary<string, object>();
            DygraphDoubleOptions.Add("rollPeriod", 5);
            DygraphDoubleOptions.Add("showRangeSelector", true);
            DygraphDoubleOptions.Add("labelsDivWidth", 400);
            DygraphDoubleOptions.Add("width", 700);
            DygraphDoubleOptions.Add("hideOverlayOnMouseOut", false);
            DygraphDoubleOptions.Add("sigFigs", 4);
        }


        /// <summary>
        /// Adds the key or overwrites its value, so repeated calls keep only the last value.
        /// </summary>
        protected void SetDygraphDefaultOption(string key, Object value)
        {
            if (!DygraphDefaultOptions.ContainsKey(key))
            {
                DygraphDefaultOptions.Add(key, value);
            }
            else
            {
                DygraphDefaultOptions[key] = value;
            }
        }

        /// <summary>
        /// The last derived time, shared across calls; it stays default(DateTime) until a sequence
        /// with both date and time is seen.
        /// </summary>
        DateTime lastTimestamp;
        bool lastTimestampIsValid = false;

        /// <summary>
        /// Must be called in log order. A full date and time is taken as is, a time alone keeps the
        /// last date, and a date alone keeps the last time plus one second. With neither, one
        /// second is added to the last value, so 10:00:05 becomes 10:00:06. Before any full date
        /// and time has been seen, the partial cases are skipped and the default value is returned.
        /// </summary>
        protected DateTime GetSequenceDateTimeForCSVList(Sequence seq)
        {
            if (seq.IsDateTimeValid)
            {
                lastTimestamp = seq.GetDateTime();
                lastTimestampIsValid = true;
            }
            else if (seq.IsTimeValid && lastTimestampIsValid)
            {
                lastTimestamp = new DateTime(
                    lastTimestamp.Year,
                    lastTimestamp.Month,
                    lastTimestamp.Day,
                    seq.Timestamp.Hour,
                    seq.Timestamp.Minute,
                    seq.Timestamp.Second,
                    seq.Timestamp.Millisecond,
                    DateTimeKind.Utc);
            }
            else if (seq.IsDateValid && lastTimestampIsValid)
            {
                lastTimestamp = new DateTime(
                    seq.Date.Year,
                    seq.Date.Month,
                    seq.Date.Day,
                    lastTimestamp.Hour,
                    lastTimestamp.Minute,
                    lastTimestamp.Second,
                    lastTimestamp.Millisecond,
                    DateTimeKind.Utc).AddSeconds(1);
            }
            else if(lastTimestampIsValid)
            {
                lastTimestamp = lastTimestamp.AddSeconds(1);
            }
            else
            {
                lastTimestampIsValid = false;
            }

            return lastTimestamp;
        }
        public string ToHTML()
        {
            return Template.RenderTemplate(HTMLTemplate, this);
        }
    }
}
