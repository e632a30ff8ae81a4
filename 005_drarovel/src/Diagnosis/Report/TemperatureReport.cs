/*
 * Collects temperatures from sensor message 24 inside PSTMDRSENMSG groups across the whole log.
 * Readings are keyed by CPU timestamp, and the change between each pair of consecutive valid
 * readings is stored alongside them. Invalid readings, overwritten timestamps, sequences lacking a
 * reading and large drops are submitted as line errors, then grouped into the Errors list. The
 * constructor sets graph options, builds the data and only then renders the template. The CSV
 * methods all walk the same sorted Temperatures map: ToCSV writes plain text, while the InTemplate
 * variants emit escaped quotes and a literal \n for embedding in a script string.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Logging;
using drarovel.Properties;

using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;

namespace drarovel.Diagnosis.Report
{
	class TemperatureReport : GenericReport, ICSVRenderer
    {
		/// <summary>
		/// Compared with previous minus current, so only drops trigger it. For example, 40 then 36
		/// gives a delta of 4 and an alert, while 36 then 40 gives -4 and no alert.
		/// </summary>
		const int		INSTANT_TEMPERATURE_DELTA_ALERT	= 3;	// Degre

        public SortedDictionary<long, double> Temperatures { get; set; }

		/// <summary>
		/// A histogram: the key is the delta truncated toward zero by the int cast (2.9 becomes 2,
		/// -0.5 becomes 0), and the value counts how often it occurred.
		/// </summary>
		public SortedDictionary<int, int> TempDelta { get; set; }

		/// <summary>
		/// The truncated delta at each CPU timestamp, filled only for readings that follow a valid
		/// previous reading.
		/// </summary>
		public SortedDictionary<long, int> TempDeltaByCPUTime { get; set; }

		public HTMLList<Error> Warnings { get; set; }

		public HTMLList<Error> Errors { get; set; }

		public HTMLDict IErrors { get; set; }

        public string ValueDescription
        {
            get
            {
                return "Temperatures values are reported as the $PSTMDRSENMSG,24 message report them (they are not divided by 256).";
            }
        }

		/// <summary>
		/// Derived from the list, so assigning throws.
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
				throw new System.InvalidOperationException();
			}
		}

		public override int ErrorCount
        {
			get
            {
                if (Errors == null) return 0;
                return Errors.Count;
            }
			set
            {
				throw new System.InvalidOperationException();
			}
		}

		public override uint DefaultRollingAverageValue
        {
			get { return 1; }
        }

		public TemperatureReport(DiagnosisGenerator generator)
			: base("temperature-report", "Instant temperature", generator.OutputFile)
        {
			SetDygraphOptions();
			BuildReport(generator.Log);
			Content	= new GenericHTMLRenderer(Resources.TemperatureReport_html_template, this);
		}

		void SetDygraphOptions()
		{
			SetDygraphDefaultOption("rollPeriod",  1);
		}

		void BuildReport(NmeaLog log)
        {
			// State of the last accepted reading. It is cleared on invalid or missing readings so
			// that no delta spans a gap.
			double temperature_Prev = 0;
			bool	temperature_PrevValid = false;

            Temperatures = new SortedDictionary<long, double>();
			TempDelta = new SortedDictionary<int, int>();
			TempDeltaByCPUTime = new SortedDictionary<long, int>();

			Warnings = new HTMLList<Error>();
			Warnings.ListHeader = "<tr><th>Line<th>Warning message";
			Warnings.ListItemTemplate = "<tr><td>{Line}<td>{Message}";
			Warnings.ListTemplate = Resources.Template_list_table;
			WarningContent = Warnings;
            IErrors = new HTMLDict();
			Errors = new HTMLList<Error>();
			Errors.ListHeader = "<tr><th>Event message<th>Lines";
			Errors.ListItemTemplate = "<tr><td>{Message}<td>{Lines}";
			Errors.ListTemplate = Resources.Template_list_table;
			ErrorContent = Errors;

			for (int i = 0; i < log.CountSequence; i++)
			{
                Sequence sequence = log[i];

				if(sequence.ContainsMessageID(ESentenceID.PSTMDRSENMSG) &&
					sequence.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>().ContainsMessageID(24))
				{
					foreach (PSTMDRSENMSG msg in sequence.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>().GetDRSensorMessageGroup(24))
					{
						PSTMDRSENMSG_24 pstmdrsenmsg24 = msg.As<PSTMDRSENMSG_24>();
						// An invalid reading is reported, stored nowhere, and breaks the delta
						// chain for the next reading.
						if (!pstmdrsenmsg24.TempValidity)
						{
							IErrors.Submit(msg.Line, Template.Format("Temperature has been reported but is invalid."));
							Logger.Instance.ErrorFormat("At line {0}: Temperature has been reported but is invalid.", msg.Line);
							temperature_PrevValid = false;
							continue;
						}

						// A repeated CPU timestamp keeps the later temperature and is reported as
						// overwriting the earlier one.
						if (Temperatures.ContainsKey(msg.CPUTimestamp))
						{
							Temperatures[msg.CPUTimestamp] = pstmdrsenmsg24.Temperature;
							IErrors.Submit(msg.Line, string.Format("Temperature cover last temperature at CPU timestamp {0}", msg.CPUTimestamp));
							Logger.Instance.WarningFormat("Temperature at line {0} cover last temperature at CPU timestamp {1}", msg.Line, msg.CPUTimestamp);
						}
						else
						{
							Temperatures.Add(msg.CPUTimestamp, pstmdrsenmsg24.Temperature);
						}

						if(temperature_PrevValid)
						{
							double temp_delta = temperature_Prev - pstmdrsenmsg24.Temperature;

							if (!TempDelta.ContainsKey((int)temp_delta))
							{
								TempDelta.Add((int)temp_delta, 0);
							}
							TempDelta[(int)temp_delta]++;

							if (!TempDeltaByCPUTime.ContainsKey(msg.CPUTimestamp))
							{
								TempDeltaByCPUTime.Add(msg.CPUTimestamp, 0);
							}
							// Assigned rather than incremented, so a repeated timestamp keeps only
							// the latest delta.
							TempDeltaByCPUTime[msg.CPUTimestamp] = (int)temp_delta;

							if(temp_delta > INSTANT_TEMPERATURE_DELTA_ALERT)
							{
								IErrors.Submit(msg.Line, string.Format("Delta {0} is more than {1} degrees.", temp_delta, INSTANT_TEMPERATURE_DELTA_ALERT));
								Logger.Instance.ErrorFormat("At line {0}: Delta {1} is more than {2} degrees.",msg.Line, temp_delta, INSTANT_TEMPERATURE_DELTA_ALERT);
							}
						}

						temperature_Prev = pstmdrsenmsg24.Temperature;
						temperature_PrevValid = true;
					}
				}
				else if(Temperatures.Count > 0)
				{
					// Reported only once at least one temperature has been stored, so sequences
					// before the first reading are not flagged. The error uses the line of the
					// sequence's first message.
					IErrors.Submit(sequence.Get(0L).Line, "Temperature has not been reported.");
					temperature_PrevValid = false;
				}
			}
			// Submit errors to the report
			foreach (string key in IErrors.Keys)
				Errors.Add(new Error(IErrors.FormatLines(key), key));
		}

		public string TempToCSVInTemplate()
		{
			StringBuilder strTempCSV = new StringBuilder();

			// The doubled backslashes produce the literal characters \" and \n in the output, e.g.
			// \"CPU Timestamp\",Temperature\n, ready to be placed inside a quoted script string.
			strTempCSV.Append("\\\"CPU Timestamp\\\",Temperature\\n");

			foreach (KeyValuePair<long, double> keyValuePair in Temperatures)
			{
				strTempCSV.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1}\\n", keyValuePair.Key, keyValuePair.Value.ToString(CultureInfo.InvariantCulture)));
			}

			return strTempCSV.ToString();
		}

		public string DeltaToCSVInTemplate()
		{
			StringBuilder strTempCSV = new StringBuilder();

			strTempCSV.Append("\\\"CPU Timestamp\\\",Delta\\n");

			// Iterates Temperatures so every timestamp gets a row. A timestamp with no delta, such
			// as the first reading at 1000, gives "1000," with an empty cell.
			foreach (KeyValuePair<long, double> keyValuePair in Temperatures)
			{
				strTempCSV.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1}\\n",
					keyValuePair.Key, TempDeltaByCPUTime.ContainsKey(keyValuePair.Key) ? TempDeltaByCPUTime[keyValuePair.Key].ToString(CultureInfo.InvariantCulture) : ""));
			}

			return strTempCSV.ToString();
		}

		public string ToCSV()
		{
			StringBuilder strTempCSV = new StringBuilder();

			// Real quotes and AppendLine here, so the output is a regular CSV file with the
			// platform's line ending.
			strTempCSV.AppendLine("\"CPU Timestamp\",Temperature,Delta");

			foreach (KeyValuePair<long, double> keyValuePair in Temperatures)
			{
				strTempCSV.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}",
					keyValuePair.Key, keyValuePair.Value.ToString(CultureInfo.InvariantCulture), TempDeltaByCPUTime.ContainsKey(keyValuePair.Key) ? TempDeltaByCPUTime[keyValuePair.Key].ToString(CultureInfo.InvariantCulture) : ""));
			}

			return strTempCSV.ToString();
		}

		public string ToCSVInTemplate()
		{
			StringBuilder strTempCSV = new StringBuilder();

			strTempCSV.Append("\\\"CPU Timestamp\\\",Temperature,Delta\\n");

			foreach (KeyValuePair<long, double> keyValuePair in Temperatures)
			{
				strTempCSV.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}\\n",
					keyValuePair.Key, keyValuePair.Value.ToString(CultureInfo.InvariantCulture), TempDeltaByCPUTime.ContainsKey(keyValuePair.Key) ? TempDeltaByCPUTime[keyValuePair.Key].ToString(CultureInfo.InvariantCulture) : ""));
			}

			return strTempCSV.ToString();
		}

		public string GetCSVName()
		{
			return "temperatures.csv";
		}
	}
}
