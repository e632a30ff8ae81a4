/*
 * Walks an NMEA log once, sequence by sequence, and turns its DR sensor, CAN, NVM, accelerometer
 * and odometer sentences into statistics and CSV text for an HTML report. The constructor calls
 * BuildReport, which resets every collection and then, for each sequence, feeds frequency
 * counters, the stationary-accelerometer buffer and the per-timestamp odometry buffer. After the
 * loop it records which sensor message IDs appeared, fills the CSV header table and converts the
 * odometry buffer into five time-sorted tracks. The public properties only read these results, so
 * they are meaningful only after construction has finished, and the CSV getters build their text
 * on every call.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using drarovel.Utils;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Diagnosis.Report
{
	/// <summary>
	/// Report page whose data is computed in full by the constructor; the template renderer is then
	/// handed this object.
	/// </summary>
	internal class DRStatisticsReport : GenericReport
	{
		/// <summary>
		/// Compared with timestall, which grows by one per stationary sequence, so noise sampling
		/// begins at the fourth consecutive stationary sequence (0→1→2→3, then 3 &gt; 2).
		/// </summary>
		private const int TIME_BEFORE_MEASURE_ACC_NOISE = 2; // second

		/// <summary>
		/// Count of consecutive sequences with accelerometer data and zero VTG ground speed; reset
		/// to 0 whenever either condition fails.
		/// </summary>
		private ushort timestall;

		/// <summary>
		/// Filled after the sequence loop with every DR_SEND_MSG id found, then asked for present
		/// and absent sensor names.
		/// </summary>
		private PresentSensor PS;

		/// <summary>
		/// Count of NVM command (length of stack) seen in log file
		/// </summary>
		public int NVMWriteCount { get; set; }
		/// <summary>
		/// Count of NVM command (read freq)
		/// </summary>
		public int NVMReadCount { get; set; }
		/// <summary>
		/// Count of NVM command (read freq + write freq)
		/// </summary>
		public int NVMRWCount { get { return NVMWriteCount + NVMReadCount; } }
		/// <summary>
		/// Max slope detected in Mag&Temp log file
		/// </summary>
		public UtilSlope SlopeAHRS;

		
		/// <summary>
		/// Freq + nb error for each DR_SEND_MSG
		/// </summary>
		public Dictionary<int, DRFrequencyInfo> DRSendMessageFrequency { get; set; }
		
		/// <summary>
		/// TimeStamp's messages for each DR_SEND_MSG
		/// </summary>
		public Dictionary<int, DRTimeStampInfo> DRSendMessageTS { get; set; }

		/// <summary>
		/// Freq for each DR_CAN_PUBLIC (X, Y)
		/// </summary>
		public Dictionary<Tuple<int, int>, DRFrequencyInfo> DRCANMessageFrequency { get; set; }


		/// <summary>
		/// Shortcut to NmeaLog.SENSORS
		/// </summary>
		public Sensors SENSOR { get { return _log.SENSORS; } }


			
		//Accelerometer Noise
		/// <summary>
		/// Count of acc noise value
		/// </summary>
		public int AccNoiseCount { get { return  (AccNoiseX == null ? 0: AccNoiseX.Count) + (AccNoiseY == null ? 0: AccNoiseY.Count) + (AccNoiseZ == null ? 0: AccNoiseZ.Count); } }
		/// <summary>
		/// Acc noise for X
		/// </summary>
		public List<double> AccNoiseX { get; set; }
		/// <summary>
		/// Min of acc noise X
		/// </summary>
		public double AccNoiseXMin { get { return AccNoiseX.Min(); } }
		/// <summary>
		/// Max of acc noise X
		/// </summary>
		public double AccNoiseXMax { get { return AccNoiseX.Max(); } }
		/// <summary>
		/// Average of acc noise X
		/// </summary>
		public double AccNoiseXAverage { get { return AccNoiseX.Average(); } }
		/// <summary>
		/// Acc noise for Y
		/// </summary>
		public List<double> AccNoiseY { get; set; }
		/// <summary>
		/// Min of acc noise Y
		/// </summary>
		public double AccNoiseYMin { get { return AccNoiseY.Min(); } }
		/// <summary>
		/// Max of acc noise Y
		/// </summary>
		public double AccNoiseYMax { get { return AccNoiseY.Max(); } }
		/// <summary>
		/// Average of acc noise Y
		/// </summary>
		public double AccNoiseYAverage { get { return AccNoiseY.Average(); } }

		/// <summary>
		/// Acc noise for Z
		/// </summary>
		public List<double> AccNoiseZ { get; set; }
		/// <summary>
		/// Min of acc noise Z
		/// </summary>
		public double AccNoiseZMin { get { return AccNoiseZ.Min(); } }
		/// <summary>
		/// Max of acc noise Z
		/// </summary>
		public double AccNoiseZMax { get { return AccNoiseZ.Max(); } }
		/// <summary>
		/// Average of acc noise Z
		/// </summary>
		public double AccNoiseZAverage { get { return AccNoiseZ.Average(); } }

		/// <summary>
		/// Get all errors
		/// </summary>
		public HTMLList<Error> Errors { get; set; }

		/// <summary>
		/// Shorcut to Errors.Count
		/// </summary>
		public override int ErrorCount { get { return Errors.Count; } set { throw new InvalidOperationException(); } }

		/// <summary>
		/// Accelerometer samples buffered during one stationary stretch, keyed by CPU timestamp, so
		/// a second sample with the same timestamp replaces the first; emptied each time the
		/// stretch is summarised.
		/// </summary>
		private Dictionary<long, Tuple<short, short, short>> tmpAccNoise = new Dictionary<long, Tuple<short, short, short>>();
		/// <summary>
		/// Odometry fields merged per CPU timestamp from several sentence types; AvailableData bits
		/// record which fields were really set. Drained and cleared by BuildOdoReport.
		/// </summary>
		private Dictionary<long, OdoStatInfo> tmpOdoStats = new Dictionary<long, OdoStatInfo>();
		/// <summary>
		/// Previous rear-wheel counters kept between calls to CheckRollOverErrors; the IsValid
		/// flags below say whether they hold a real reading.
		/// </summary>
		private ulong? LastOdoLRWCount = 0UL;
		private ulong? LastOdoRRWCount = 0UL;
		private bool LastOdoLRWCountIsValid = false;
		private bool LastOdoRRWCountIsValid = false;
		/// <summary>
		/// The backslash-quote pairs put \" into the output text, so the header reaches the
		/// template with escaped quotes rather than bare ones.
		/// </summary>
		const string ODO_CSV_HEADER = "\\\"CPU Timestamp\\\",Counter,Speed,\\\"Way (0: backward - 1: forward)\\\"";

		/// <summary>
		/// Maps each DR_SEND_MSG index to a title; filled only by BuildGraphTitle, and only its
		/// keys are read in this class, to decide whether a CSV gets a header row.
		/// </summary>
		public Dictionary<int, string> dr_msg_csvHeader = new Dictionary<int, string>();

		/// <summary>
		/// Odometry Track (Main)
		/// </summary>
		public SortedDictionary<long, Tuple<ulong?, double?, byte?>> OdoMain { get; set; }
		/// <summary>
		/// Odometry Track (LFW)
		/// </summary>
		public SortedDictionary<long, Tuple<ulong?, double?, byte?>> OdoLFW { get; set; }
		/// <summary>
		/// Odometry Track (RFW)
		/// </summary>
		public SortedDictionary<long, Tuple<ulong?, double?, byte?>> OdoRFW { get; set; }
		/// <summary>
		/// Odometry Track (LRW)
		/// </summary>
		public SortedDictionary<long, Tuple<ulong?, double?, byte?>> OdoLRW { get; set; }
		/// <summary>
		/// Odometry Track (RRW)
		/// </summary>
		public SortedDictionary<long, Tuple<ulong?, double?, byte?>> OdoRRW { get; set; }

		/// <summary>
		/// Count of differents odometry record
		/// </summary>
		public int OdoCountAll { get { return (OdoMain == null ? 0: OdoMain.Count) + (OdoLFW == null ? 0: OdoLFW.Count) + (OdoRFW == null ? 0: OdoRFW.Count) + (OdoLRW == null ? 0: OdoLRW.Count) + (OdoRRW == null ? 0: OdoRRW.Count); } }
        
		/// <summary>
		/// Odometry Track (Main) in csf
		/// </summary>
		public string OdoMainCSV { get { return ToCSVInTemplate(OdoMain, ODO_CSV_HEADER); } }
		/// <summary>
		/// Odometry Track (LFW) in csf
		/// </summary>
		public string OdoLFWCSV { get { return ToCSVInTemplate(OdoLFW, ODO_CSV_HEADER); } }
		/// <summary>
		/// Odometry Track (RFW) in csf
		/// </summary>
		public string OdoRFWCSV { get { return ToCSVInTemplate(OdoRFW, ODO_CSV_HEADER); } }
		/// <summary>
		/// Odometry Track (LRW) in csf
		/// </summary>
		public string OdoLRWCSV { get { return ToCSVInTemplate(OdoLRW, ODO_CSV_HEADER); } }
		/// <summary>
		/// Odometry Track (RRW) in csf
		/// </summary>
		public string OdoRRWCSV { get { return ToCSVInTemplate(OdoRRW, ODO_CSV_HEADER); } }

		/// <summary>
		/// Adds the header line only for indexes listed by BuildGraphTitle. When DRSendMessageTS
		/// lacks the index, no rows are written, as the drmsg properties return an empty list.
		/// </summary>
		private string ToCSVInTemplate(int DRSEND_MSG_INDEX)
		{
			// Rows are separated by the two characters backslash and n, not by a newline, matching
			// the odometry CSV builder.
			StringBuilder report = new StringBuilder();
			// The dictionary is empty until BuildGraphTitle runs at the end of BuildReport, so
			// before that no header is written.
			if (dr_msg_csvHeader.Keys.Contains(DRSEND_MSG_INDEX ))
			{
				report.Append("{0}\\n".FormatInvariant("\\\"Index , Time between two samples\\\""));
			}

			// Row index starting at 0; each row pairs it with one delta from DeltaList, e.g.
			// deltas [100, 98] give rows "0,100" and "1,98".
			var i = 0;
			foreach (var item in (this.DRSendMessageTS.ContainsKey(DRSEND_MSG_INDEX) ? this.DRSendMessageTS[DRSEND_MSG_INDEX].DeltaList : new List<double>()))
			{
				report.Append("{0},{1}\\n".FormatInvariant(i.ToString(CultureInfo.InvariantCulture), item.ToString(CultureInfo.InvariantCulture)));
				i++;
			}

			return report.ToString();
		}

		/// <summary>
		/// Count of DRSENDMSG found
		/// </summary>
		public int DRSENDMSGCountAll { get { return (this.DRSendMessageTS == null ? 0: this.DRSendMessageTS.Keys.Count); } }

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so this must run once per instance;
		/// BuildReport calls it a single time. The keys match the DRMSG_CSV properties one for one,
		/// so each of those CSVs gets a header row.
		/// </summary>
		private void BuildGraphTitle()
		{
			dr_msg_csvHeader.Add(01, "Odometer");
			dr_msg_csvHeader.Add(02, "Reverse");
			dr_msg_csvHeader.Add(03, "Odometer,reverse");
			dr_msg_csvHeader.Add(04, "1 axis gyro rate");
			dr_msg_csvHeader.Add(05, "1 axis gyro rate,Odometer,reverse");
			dr_msg_csvHeader.Add(09, "Left/Right rear DWP count");
			dr_msg_csvHeader.Add(10, "Left/Right rear DWP count,wheel direction");
			dr_msg_csvHeader.Add(11, "Left/Right front/rear DWP count");
			dr_msg_csvHeader.Add(12, "Left/Right front/rear DWP pulse count,wheel direction");
			dr_msg_csvHeader.Add(14, "Vehicle speed");
			dr_msg_csvHeader.Add(18, "Left/Right rear wheel speed");
			dr_msg_csvHeader.Add(19, "Left/Right rear wheel speed,direction");
			dr_msg_csvHeader.Add(21, "Left/Right front/rear wheel speed");
			dr_msg_csvHeader.Add(22, "Left/Right front/rear wheel speed,direction");
			dr_msg_csvHeader.Add(24, "temperature/validity");
			dr_msg_csvHeader.Add(30, "Accelerometer 3 axis");
			dr_msg_csvHeader.Add(31, "Gyroscope 3 axis");
			dr_msg_csvHeader.Add(32, "Pressure sensor");
		}


		#region @ DRMSG CSV @
		/// <summary>
		/// Each property fixes one DR_SEND_MSG index and is re-computed on every read; an index
		/// absent from the log yields only the header line.
		/// </summary>
		public string DRMSG_CSV1 { get { return ToCSVInTemplate(1); } }
		public string DRMSG_CSV2 { get { return ToCSVInTemplate(2); } }
		public string DRMSG_CSV3 { get { return ToCSVInTemplate(3); } }
		public string DRMSG_CSV4 { get { return ToCSVInTemplate(4); } }
		public string DRMSG_CSV5 { get { return ToCSVInTemplate(5); } }
		public string DRMSG_CSV9 { get { return ToCSVInTemplate(9); } }
		public string DRMSG_CSV10 { get { return ToCSVInTemplate(10); } }
		public string DRMSG_CSV11 { get { return ToCSVInTemplate(11); } }
		public string DRMSG_CSV12 { get { return ToCSVInTemplate(12); } }
		public string DRMSG_CSV14 { get { return ToCSVInTemplate(14); } }
		public string DRMSG_CSV18 { get { return ToCSVInTemplate(18); } }
		public string DRMSG_CSV19 { get { return ToCSVInTemplate(19); } }
		public string DRMSG_CSV21 { get { return ToCSVInTemplate(21); } }
		public string DRMSG_CSV22 { get { return ToCSVInTemplate(22); } }
		public string DRMSG_CSV24 { get { return ToCSVInTemplate(24); } }
		public string DRMSG_CSV30 { get { return ToCSVInTemplate(30); } }
		public string DRMSG_CSV31 { get { return ToCSVInTemplate(31); } }
		public string DRMSG_CSV32 { get { return ToCSVInTemplate(32); } }

		#endregion
		#region @ TimeStamp Association @
		/// <summary>
		/// FOREACH DR_SEND_MSG: dT between two samples
		/// </summary>
		public List<double> drmsg1 { get { if (DRSendMessageTS.Keys.Contains(1)) return DRSendMessageTS[1].DeltaList; else return new List<double>(); } }
		/// <summary>
		/// Like drmsg1, each property returns the stored DeltaList itself when the index is
		/// present, and a new empty list otherwise.
		/// </summary>
		public List<double> drmsg2 { get { if (DRSendMessageTS.Keys.Contains(2)) return DRSendMessageTS[2].DeltaList; else return new List<double>(); } }
		public List<double> drmsg3 { get { if (DRSendMessageTS.Keys.Contains(3)) return DRSendMessageTS[3].DeltaList; else return new List<double>(); } }
		public List<double> drmsg4 { get { if (DRSendMessageTS.Keys.Contains(4)) return DRSendMessageTS[4].DeltaList; else return new List<double>(); } }
		public List<double> drmsg5 { get { if (DRSendMessageTS.Keys.Contains(5)) return DRSendMessageTS[5].DeltaList; else return new List<double>(); } }
		public List<double> drmsg9 { get { if (DRSendMessageTS.Keys.Contains(9)) return DRSendMessageTS[9].DeltaList; else return new List<double>(); } }
		public List<double> drmsg10 { get { if (DRSendMessageTS.Keys.Contains(10)) return DRSendMessageTS[10].DeltaList; else return new List<double>(); } }
		public List<double> drmsg11 { get { if (DRSendMessageTS.Keys.Contains(11)) return DRSendMessageTS[11].DeltaList; else return new List<double>(); } }
		public List<double> drmsg12 { get { if (DRSendMessageTS.Keys.Contains(12)) return DRSendMessageTS[12].DeltaList; else return new List<double>(); } }
		public List<double> drmsg14 { get { if (DRSendMessageTS.Keys.Contains(14)) return DRSendMessageTS[14].DeltaList; else return new List<double>(); } }
		public List<double> drmsg18 { get { if (DRSendMessageTS.Keys.Contains(18)) return DRSendMessageTS[18].DeltaList; else return new List<double>(); } }
		public List<double> drmsg19 { get { if (DRSendMessageTS.Keys.Contains(19)) return DRSendMessageTS[19].DeltaList; else return new List<double>(); } }
		public List<double> drmsg21 { get { if (DRSendMessageTS.Keys.Contains(21)) return DRSendMessageTS[21].DeltaList; else return new List<double>(); } }
		public List<double> drmsg22 { get { if (DRSendMessageTS.Keys.Contains(22)) return DRSendMessageTS[22].DeltaList; else return new List<double>(); } }
		public List<double> drmsg24 { get { if (DRSendMessageTS.Keys.Contains(24)) return DRSendMessageTS[24].DeltaList; else return new List<double>(); } }
		public List<double> drmsg30 { get { if (DRSendMessageTS.Keys.Contains(30)) return DRSendMessageTS[30].DeltaList; else return new List<double>(); } }
		public List<double> drmsg31 { get { if (DRSendMessageTS.Keys.Contains(31)) return DRSendMessageTS[31].DeltaList; else return new List<double>(); } }
		public List<double> drmsg32 { get { if (DRSendMessageTS.Keys.Contains(32)) return DRSendMessageTS[32].DeltaList; else return new List<double>(); } }
		#endregion

		

        /// <summary>
        /// Configuration report supplying the ID650 entry used by ComputeDRSpeedWithSettings650.
        /// </summary>
        private DRConfigurationReport drcfg { get; set; }

		/// <summary>
		/// Requires generator.Log and generator.OutputFile; the whole log is processed here, so
		/// construction cost grows with the log size.
		/// </summary>
		public DRStatisticsReport(DiagnosisGenerator generator, DRConfigurationReport DRCFG)
			: base("dr-statistics", "DR Statistics", generator.OutputFile)
		{
			this.drcfg = DRCFG;

			// Errors must exist before ErrorCount is read; its getter dereferences it without a
			// null check.
			Errors = new HTMLList<Error>();
			Errors.ListTemplate = Properties.Resources.Template_list_table;
			Errors.ListHeader = "<tr><th>Line<th>Event details";
			// {Line} and {Message} are placeholders filled from each Error item by HTMLList.
			Errors.ListItemTemplate = "<tr><td>{Line}<td>{Message}";

			// _log must be set before anything reads SENSOR, which returns _log.SENSORS.
			this._log = generator.Log;

			// BuildReport runs before Content is set, so the report data is already populated when
			// the renderer receives this object.
			this.BuildReport(generator.Log);
			this.Content = new GenericHTMLRenderer(Properties.Resources.DRStatisticsReport_html_template, this);
			this.ErrorContent = this.Errors;
		}



		/// <summary>
		/// Writes one row per timestamp in the dictionary's sorted key order: key, counter, speed
		/// and way (0 or 1), leaving a cell empty when its nullable value is missing. For example,
		/// key 1200 with (57, null, 1) becomes "1200,57,,1". A null header omits the first line; a
		/// null dictionary throws.
		/// </summary>
		private static string ToCSVInTemplate(SortedDictionary<long, Tuple<ulong?, double?, byte?>> dict, string csvHeader)
		{
			StringBuilder report = new StringBuilder();
			if (csvHeader != null)
			{
				report.Append("{0}\\n".FormatInvariant(csvHeader));
			}
			
			foreach (var item in dict)
			{
				report.Append("{0},{1},{2},{3}\\n".FormatInvariant(item.Key.ToString(CultureInfo.InvariantCulture), (item.Value.Item1.HasValue ? item.Value.Item1.Value.ToString(CultureInfo.InvariantCulture): ""), (item.Value.Item2.HasValue ? ((double)item.Value.Item2.Value).ToString(CultureInfo.InvariantCulture): ""), (item.Value.Item3.HasValue ? item.Value.Item3.Value.ToString(CultureInfo.InvariantCulture): "")));
			}
			
			return report.ToString();
		}

		/// <summary>
		/// Handles one sequence's DR_SEND_MSG messages grouped by id: the group's Count is that
		/// id's message count for this sequence and becomes the new LastFrequency. A defect is
		/// counted when the count moves far from the previous one: with LastFrequency 10 and a new
		/// count of 0, (100 / 10) * 10 = 100 &gt; 90 counts a defect, while a new count of 1 gives
		/// 10 * 9 = 90, which does not. The first sequence never counts one, since LastFrequency
		/// starts out not above 0.
		/// </summary>
		private void BuildDRMessageStats<TKey, TGroup>(TGroup group, Dictionary<TKey, DRFrequencyInfo> dict, Dictionary<TKey, DRTimeStampInfo> dictTS)
			where TGroup : IEnumerable<KeyValuePair<TKey, IGroup>>
		{
			foreach (var item in group)
			{
				if (!dict.ContainsKey(item.Key))
					dict.Add(item.Key, new DRFrequencyInfo());
				if (!dictTS.ContainsKey(item.Key))
					dictTS.Add(item.Key, new DRTimeStampInfo());

				var lastFreq = dict[item.Key].LastFrequency;
				if (lastFreq > 0 && ((100 / lastFreq) * Math.Abs(lastFreq - item.Value.Count)) > 90)
				{
					dict[item.Key].Defect++;
				}

				dict[item.Key].LastFrequency = item.Value.Count;
				dict[item.Key].TotalCounter += item.Value.Count;
				dict[item.Key].TotalIteration++;

				// Each element is cast to PSTMDRSENMSG, so the groups passed here must hold only
				// that type; the timestamps feed the per-id DeltaList.
				foreach (PSTMDRSENMSG m in item.Value)
				{
					dictTS[item.Key].Add((ulong)m.CPUTimestamp);
				}
			}
		}

		/// <summary>
		/// Same frequency and defect counting as the overload above but without timestamps; used
		/// for PSTMDRCAN groups keyed by a pair of ints.
		/// </summary>
		private void BuildDRMessageStats<TKey, TGroup>(TGroup group, Dictionary<TKey, DRFrequencyInfo> dict)
			where TGroup : IEnumerable<KeyValuePair<TKey, IGroup>>
		{
			foreach (var item in group)
			{
				if (!dict.ContainsKey(item.Key))
					dict.Add(item.Key, new DRFrequencyInfo());

				var lastFreq = dict[item.Key].LastFrequency;
				if (lastFreq > 0 && ((100 / lastFreq) * Math.Abs(lastFreq - item.Value.Count)) > 90)
				{
					dict[item.Key].Defect++;
				}

				dict[item.Key].LastFrequency = item.Value.Count;
				dict[item.Key].TotalCounter += item.Value.Count;
				dict[item.Key].TotalIteration++;
			}
		}

		/// <summary>
		/// Accelerometer samples are collected only while VTG reports zero ground speed for more
		/// than TIME_BEFORE_MEASURE_ACC_NOISE consecutive sequences. When the vehicle moves, VTG is
		/// missing or no accelerometer data appears, a long-enough stretch is summarised by Delta
		/// over its buffered samples, and the absolute X, Y and Z results are appended to the noise
		/// lists.
		/// </summary>
		private void BuildAccNoiseReport(Sequence seq, bool accAvailableWithDRSendMSG)
		{
			if (accAvailableWithDRSendMSG || seq.ContainsMessageID(ESentenceID.PSTM3DACC))
			{
				// A sequence with accelerometer data but no VTG takes the else branch, so it ends
				// the stationary stretch just as movement does.
				if (seq.ContainsMessageID(ESentenceID.VTG) && seq.Get(ESentenceID.VTG).As<Nmea.Messages.GNSS.VTG>().SoGMPS == 0)
				{
					// The first three stationary sequences only advance timestall; their samples
					// are not buffered.
					if (this.timestall > TIME_BEFORE_MEASURE_ACC_NOISE)
					{
						if (seq.ContainsMessageID(ESentenceID.PSTM3DACC))
						{
							seq.GetMultiple(ESentenceID.PSTM3DACC).As<Group<PSTM3DACC>>().ForEach(msg => {
								if (!tmpAccNoise.ContainsKey(msg.CPUTimestamp))
									tmpAccNoise.Add(msg.CPUTimestamp, null);
								tmpAccNoise[msg.CPUTimestamp] = new Tuple<short, short, short>(msg.RawX, msg.RawY, msg.RawZ);
							});
						}

						// Index 30 samples are written after the PSTM3DACC ones, so at a shared
						// timestamp the DR_SEND_MSG value wins.
						if (accAvailableWithDRSendMSG)
						{
							seq.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>().GetDRSensorMessageGroup(30).ForEach(m => {
								var msg = new PSTMDRSENMSG_30(m);
								if (!tmpAccNoise.ContainsKey(msg.CPUTimestamp))
									tmpAccNoise.Add(msg.CPUTimestamp, null);
								tmpAccNoise[msg.CPUTimestamp] = new Tuple<short, short, short>(msg.RawX, msg.RawY, msg.RawZ);
							});
						}
					}

					// Incremented on every stationary sequence, whether or not samples were
					// stored.
					this.timestall++;
				}
				else
				{
					// A stretch that never got past the threshold stored no samples, so there is
					// nothing to summarise and only the counter is reset.
					if (this.timestall > TIME_BEFORE_MEASURE_ACC_NOISE)
					{
						if (tmpAccNoise.Count > 0)
						{
							// One summary value per axis for the whole stretch, so each noise list
							// gains one entry per stationary period, not one per sample.
							var tmp = tmpAccNoise.Values.ToList().Delta();
							AccNoiseX.Add(Math.Abs(tmp.Item1));
							AccNoiseY.Add(Math.Abs(tmp.Item2));
							AccNoiseZ.Add(Math.Abs(tmp.Item3));

							tmpAccNoise.Clear();
						}
					}

					this.timestall = 0;
				}
			}
			else
			{
				// No accelerometer data in this sequence also closes the stretch, with the same
				// summarising and reset as the moving case.
				if (this.timestall > TIME_BEFORE_MEASURE_ACC_NOISE)
				{
					if (tmpAccNoise.Count > 0)
					{
						var tmp = tmpAccNoise.Values.ToList().Delta();
						AccNoiseX.Add(Math.Abs(tmp.Item1));
						AccNoiseY.Add(Math.Abs(tmp.Item2));
						AccNoiseZ.Add(Math.Abs(tmp.Item3));

						tmpAccNoise.Clear();
					}
				}

				this.timestall = 0;
			}
		}


		/// <summary>
		/// Keeps the last rear-wheel counters for the next call. The left value is stored only when
		/// both wheels show a drop from a valid previous value or read exactly 0; the right value
		/// is stored on every call. A null reading marks its side invalid. Lifted nullable
		/// comparisons are false when either side is null, so a null never counts as a drop. Only
		/// called for message 9.
		/// </summary>
		private void CheckRollOverErrors(ulong? odoLRWCount, ulong? odoRRWCount, uint line)
		{
			if (((LastOdoLRWCountIsValid && (LastOdoLRWCount > odoLRWCount) && (LastOdoLRWCount != null && odoLRWCount != null)) || (odoLRWCount == 0))
			&&
			   ((LastOdoRRWCountIsValid && (LastOdoRRWCount > odoRRWCount) && (LastOdoRRWCount != null && odoRRWCount != null)) || (odoRRWCount == 0)))
			{
				if (odoLRWCount != null) 
					{ LastOdoLRWCount = odoLRWCount; LastOdoLRWCountIsValid = true; }
				else
					{ LastOdoLRWCountIsValid = false;}
			}

			if (odoRRWCount != null) 
				{ LastOdoRRWCount = odoRRWCount; LastOdoRRWCountIsValid = true; }
			else
				{ LastOdoRRWCountIsValid = false;}
		}

		/// <summary>
		/// Merges each odometry-bearing DR_SEND_MSG into the OdoStatInfo entry for its CPU
		/// timestamp, OR-ing in the AvailableData bits for the fields it sets. Ids run in the fixed
		/// order 1, 2, 3, 5, 9 and onward, so when several ids share a timestamp, the later id
		/// overwrites the fields of the earlier one. Ids not listed here contribute no odometry.
		/// </summary>
		private void GetOdometerDataFromPSTMDRSENMSG(PSTMDRSENMSG_Group group)
		{
			if (group.ContainsMessageID(01))
			{
				group.GetDRSensorMessageGroup(01).ForEach(m =>
				{
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.Main.Counter = m.As<PSTMDRSENMSG_1>().Odometer;
					g.AvailableData |= OdoStatInfo.GLOBAL_COUNTER; // Counter
				});
			}

			if (group.ContainsMessageID(02))
			{
				group.GetDRSensorMessageGroup(02).ForEach(m =>
				{
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.Main.Reverse = m.As<PSTMDRSENMSG_2>().Reverse;
					g.AvailableData |= OdoStatInfo.WAY; // Way
				});
			}

			if (group.ContainsMessageID(03))
			{
				group.GetDRSensorMessageGroup(03).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_3>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.Main.Counter = msg.Odometer;
					g.Main.Reverse = msg.Reverse;
					g.AvailableData |= (OdoStatInfo.GLOBAL_COUNTER | OdoStatInfo.WAY); // Counter + Way
				});
			}

			if (group.ContainsMessageID(05))
			{
				group.GetDRSensorMessageGroup(05).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_5>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.Main.Counter = msg.Odometer;
					g.Main.Reverse = msg.Reverse;
					g.AvailableData |= (OdoStatInfo.GLOBAL_COUNTER | OdoStatInfo.WAY); // Counter + Way
				});
			}

			if (group.ContainsMessageID(09))
			{
				group.GetDRSensorMessageGroup(09).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_9>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LRW.Counter = msg.LeftRearDWPCount;
					g.RRW.Counter = msg.RightRearDWPCount;
					g.AvailableData |= (OdoStatInfo.LRW_COUNTER | OdoStatInfo.RRW_COUNTER); // LRW+RRW counter
					// Only message 9 updates the roll-over state; messages 10, 11 and 12 also
					// carry rear counters but do not call it.
					CheckRollOverErrors(g.LRW.Counter, g.RRW.Counter, m.Line);
				});
			}

			if (group.ContainsMessageID(10))
			{
				group.GetDRSensorMessageGroup(10).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_10>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LRW.Counter = msg.LeftRearDWPCount;
					g.RRW.Counter = msg.RightRearDWPCount;
					g.LRW.Reverse = msg.LeftRearWheelReverse;
					g.RRW.Reverse = msg.RightRearWheelReverse;
					g.AvailableData |= (OdoStatInfo.LRW_COUNTER | OdoStatInfo.RRW_COUNTER | OdoStatInfo.LRW_WAY | OdoStatInfo.RRW_WAY); // LRW+RRW counter + LRW+RRW way
				});
			}

			if (group.ContainsMessageID(11))
			{
				group.GetDRSensorMessageGroup(11).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_11>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LFW.Counter = msg.LeftFrontDWPCount;
					g.RFW.Counter = msg.RightFrontDWPCount;
					g.LRW.Counter = msg.LeftRearDWPCount;
					g.RRW.Counter = msg.RightRearDWPCount;

					g.AvailableData |= (OdoStatInfo.LFW_COUNTER | OdoStatInfo.RFW_COUNTER | OdoStatInfo.LRW_COUNTER | OdoStatInfo.RRW_COUNTER); // LFW+RFW+LRW+RRW counter
				});
			}

			if (group.ContainsMessageID(12))
			{
				group.GetDRSensorMessageGroup(12).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_12>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LFW.Counter = msg.LeftFrontDWPCount;
					g.RFW.Counter = msg.RightFrontDWPCount;
					g.LRW.Counter = msg.LeftRearDWPCount;
					g.RRW.Counter = msg.RightRearDWPCount;

					g.LFW.Reverse = msg.LeftFrontWheelReverse;
					g.RFW.Reverse = msg.RightFrontWheelReverse;
					g.LRW.Reverse = msg.LeftRearWheelReverse;
					g.RRW.Reverse = msg.RightRearWheelReverse;
					g.AvailableData |= (OdoStatInfo.LFW_COUNTER | OdoStatInfo.RFW_COUNTER | OdoStatInfo.LRW_COUNTER | OdoStatInfo.RRW_COUNTER | OdoStatInfo.LFW_WAY | OdoStatInfo.RFW_WAY | OdoStatInfo.LRW_WAY | OdoStatInfo.RRW_WAY); // LFW+RFW+LRW+RRW counter + LFW+RFW+LRW+RRW way
				});
			}

			if (group.ContainsMessageID(14))
			{
				group.GetDRSensorMessageGroup(14).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_14>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.Main.Speed = msg.Speed;
					g.AvailableData |= OdoStatInfo.SPEED; // Speed
				});
			}

			if (group.ContainsMessageID(18))
			{
				group.GetDRSensorMessageGroup(18).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_18>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					// Wheel speeds for ids 18, 19, 21 and 22 pass through the ID650 conversion;
					// the id 14 vehicle speed above is stored raw.
					g.LRW.Speed = ComputeDRSpeedWithSettings650(msg.LeftRearWheelSpeed);
					g.RRW.Speed = ComputeDRSpeedWithSettings650(msg.RightRearWheelSpeed);
					g.AvailableData |= (OdoStatInfo.LRW_SPEED | OdoStatInfo.RRW_SPEED); // LRW+RRW speed
				});
			}

			if (group.ContainsMessageID(19))
			{
				group.GetDRSensorMessageGroup(19).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_19>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LRW.Speed = ComputeDRSpeedWithSettings650(msg.LeftRearWheelSpeed);
					g.RRW.Speed = ComputeDRSpeedWithSettings650(msg.RightRearWheelSpeed);
					g.LRW.Reverse = msg.LeftRearWheelReverse;
					g.RRW.Reverse = msg.RightRearWheelReverse;
					g.AvailableData |= (OdoStatInfo.LRW_SPEED | OdoStatInfo.RRW_SPEED | OdoStatInfo.LRW_WAY | OdoStatInfo.RRW_WAY); // LRW+RRW speed + LRW+RRW way
				});
			}

			if (group.ContainsMessageID(21))
			{
				group.GetDRSensorMessageGroup(21).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_21>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LFW.Speed = ComputeDRSpeedWithSettings650(msg.LeftFrontWheelSpeed);
					g.RFW.Speed = ComputeDRSpeedWithSettings650(msg.RightFrontWheelSpeed);
					g.LRW.Speed = ComputeDRSpeedWithSettings650(msg.LeftRearWheelSpeed);
					g.RRW.Speed = ComputeDRSpeedWithSettings650(msg.RightRearWheelSpeed);
					g.AvailableData |= (OdoStatInfo.LFW_SPEED | OdoStatInfo.RFW_SPEED | OdoStatInfo.LRW_SPEED | OdoStatInfo.RRW_SPEED); // LFW+RFW+LRW+RRW speed
				});
			}

			if (group.ContainsMessageID(22))
			{
				group.GetDRSensorMessageGroup(22).ForEach(m =>
				{
					var msg = m.As<PSTMDRSENMSG_22>();
					var g = tmpOdoStats.Get(m.CPUTimestamp);
					g.LFW.Speed = ComputeDRSpeedWithSettings650(msg.LeftFrontWheelSpeed);
					g.RFW.Speed = ComputeDRSpeedWithSettings650(msg.RightFrontWheelSpeed);
					g.LRW.Speed = ComputeDRSpeedWithSettings650(msg.LeftRearWheelSpeed);
					g.RRW.Speed = ComputeDRSpeedWithSettings650(msg.RightRearWheelSpeed);

					g.LFW.Reverse = msg.LeftFrontWheelReverse;
					g.RFW.Reverse = msg.RightFrontWheelReverse;
					g.LRW.Reverse = msg.LeftRearWheelReverse;
					g.RRW.Reverse = msg.RightRearWheelReverse;
					g.AvailableData |= (OdoStatInfo.LFW_SPEED | OdoStatInfo.RFW_SPEED | OdoStatInfo.LRW_SPEED | OdoStatInfo.RRW_SPEED | OdoStatInfo.LFW_WAY | OdoStatInfo.RFW_WAY | OdoStatInfo.LRW_WAY | OdoStatInfo.RRW_WAY); // LFW+RFW+LRW+RRW speed + LFW+RFW+LRW+RRW way
				});
			}
		}

		/// <summary>
		/// Converts with drcfg.ID650.RawTranslation only when both the ID650 entry and the
		/// configuration IDs are valid; otherwise the raw value passes through unchanged.
		/// </summary>
		private double ComputeDRSpeedWithSettings650(double raw)
		{
			if (drcfg.ID650.IsValid && drcfg.ConfigIDsAreValid)
                return drcfg.ID650.RawTranslation(raw);
            return raw;
		}

		/// <summary>
		/// Collect data for ODO subReport
		/// </summary>
		/// <param name="seq"></param>
		private void CollectOdoData(Sequence seq)
		{
			// PSTMDRSAM takes precedence: PSTM3DGYRO odometry is read only when the sequence has
			// no PSTMDRSAM.
			if (seq.ContainsMessageID(ESentenceID.PSTMDRSAM))
			{
				var msg_ODO = seq.Get(ESentenceID.PSTMDRSAM).As<PSTMDRSAM>();
				if (!tmpOdoStats.ContainsKey(msg_ODO.CPUTimestamp))
					tmpOdoStats.Add(msg_ODO.CPUTimestamp, new OdoStatInfo());
				tmpOdoStats[msg_ODO.CPUTimestamp].Main.Counter = msg_ODO.Odometer;
				tmpOdoStats[msg_ODO.CPUTimestamp].Main.Reverse = msg_ODO.Reverse;
				tmpOdoStats[msg_ODO.CPUTimestamp].AvailableData |= (OdoStatInfo.GLOBAL_COUNTER | OdoStatInfo.WAY); // Counter + Way
				
			}
			else if (seq.ContainsMessageID(ESentenceID.PSTM3DGYRO))
			{
				var msg_ODO = seq.Get(ESentenceID.PSTM3DGYRO).As<PSTM3DGYRO>();
				if (!tmpOdoStats.ContainsKey(msg_ODO.CPUTimestamp))
					tmpOdoStats.Add(msg_ODO.CPUTimestamp, new OdoStatInfo());
				// The guard keeps a negative value out of the ulong cast, where it would wrap to a
				// huge count. The counter bit is still set below, so the row shows whatever
				// Main.Counter already held for that timestamp.
				if (msg_ODO.Odometer > -1)
					tmpOdoStats[msg_ODO.CPUTimestamp].Main.Counter = (ulong)msg_ODO.Odometer;
				tmpOdoStats[msg_ODO.CPUTimestamp].Main.Reverse = msg_ODO.Reverse;
				tmpOdoStats[msg_ODO.CPUTimestamp].AvailableData |= (OdoStatInfo.GLOBAL_COUNTER | OdoStatInfo.WAY); // Counter + Way
			}

			// DR_SEND_MSG odometry is merged in addition to either sentence above and can
			// overwrite the same timestamp's Main fields.
			if (seq.ContainsMessageID(ESentenceID.PSTMDRSENMSG))
			{
				GetOdometerDataFromPSTMDRSENMSG(seq.GetMultiple(ESentenceID.PSTMDRSENMSG).As<PSTMDRSENMSG_Group>());
			}
		}

		/// <summary>
		/// A field is copied only when every bit of its mask is present in availableData; otherwise
		/// it stays null and becomes an empty CSV cell. Reverse is output as 1 when true and 0 when
		/// false or null. Example: GLOBAL_COUNTER | WAY with Counter 57 and Reverse false gives
		/// (57, null, 0). An existing key is replaced.
		/// </summary>
		private void OdoCollectionAppendItem(SortedDictionary<long, Tuple<ulong?, double?, byte?>> collection, long key, int availableData, OdoStatInfo.OdoData2 odo, int counterMask, int speedMask, int wayMask)
		{
			ulong? counter = null;
			double? dblSpeed = null;
			byte? byteReverse = null;

			if ((availableData & counterMask) == counterMask)
				counter = odo.Counter;
			if ((availableData & speedMask) == speedMask)
				dblSpeed = odo.Speed;
			if ((availableData & wayMask) == wayMask)
				byteReverse = (byte?)((odo.Reverse == true) ? 1: 0);

			if (!collection.ContainsKey(key))
				collection.Add(key, null);
			collection[key] = new Tuple<ulong?, double?, byte?>(counter, dblSpeed, byteReverse);
		}

		/// <summary>
		/// Splits the merged per-timestamp buffer into five SortedDictionary tracks, so their CSV
		/// rows come out in timestamp order. The buffer is cleared afterwards, so a second call
		/// would leave all tracks empty.
		/// </summary>
		private void BuildOdoReport()
		{
			OdoMain = new SortedDictionary<long, Tuple<ulong?, double?, byte?>>();
			OdoLFW = new SortedDictionary<long, Tuple<ulong?, double?, byte?>>();
			OdoRFW = new SortedDictionary<long, Tuple<ulong?, double?, byte?>>();
			OdoLRW = new SortedDictionary<long, Tuple<ulong?, double?, byte?>>();
			OdoRRW = new SortedDictionary<long, Tuple<ulong?, double?, byte?>>();

			if (tmpOdoStats == null)
				return;

			tmpOdoStats.ForEach(pair =>
			{
				OdoStatInfo o = pair.Value;
				if (o.ContainsMainData())
					OdoCollectionAppendItem(this.OdoMain, pair.Key, pair.Value.AvailableData, pair.Value.Main, OdoStatInfo.GLOBAL_COUNTER, OdoStatInfo.SPEED, OdoStatInfo.WAY);
				if (o.ContainsLFWData())
					OdoCollectionAppendItem(this.OdoLFW, pair.Key, pair.Value.AvailableData, pair.Value.LFW, OdoStatInfo.LFW_COUNTER, OdoStatInfo.LFW_SPEED, OdoStatInfo.LFW_WAY);
				if (o.ContainsRFWData())
					OdoCollectionAppendItem(this.OdoRFW, pair.Key, pair.Value.AvailableData, pair.Value.RFW, OdoStatInfo.RFW_COUNTER, OdoStatInfo.RFW_SPEED, OdoStatInfo.RFW_WAY);
				if (o.ContainsLRWData())
					OdoCollectionAppendItem(this.OdoLRW, pair.Key, pair.Value.AvailableData, pair.Value.LRW, OdoStatInfo.LRW_COUNTER, OdoStatInfo.LRW_SPEED, OdoStatInfo.LRW_WAY);
				if (o.ContainsRRWData())
					OdoCollectionAppendItem(this.OdoRRW, pair.Key, pair.Value.AvailableData, pair.Value.RRW, OdoStatInfo.RRW_COUNTER, OdoStatInfo.RRW_SPEED, OdoStatInfo.RRW_WAY);
			});
			tmpOdoStats.Clear();

			var listTmp = new List<SortedDictionary<long, Tuple<ulong?, double?, byte?>>>();
			listTmp.Add(OdoMain);
			listTmp.Add(OdoLFW);
			listTmp.Add(OdoRFW);
			listTmp.Add(OdoLRW);
			listTmp.Add(OdoRRW);

			// Raises "Reverse still on" for a track with more than one row where every row has way
			// = 1. For example, 3 rows all at 1 give 3 == 3 and raise it, while a row with no way
			// value makes the count 2 of 3 and does not.
			foreach (var odoValue in listTmp)
			{
				if (odoValue.Count > 1)
				{
					var nbReverseItemInLog = 0;
					foreach (var item in odoValue.Values)
					{
						if (item.Item3 != null)
						{
							if (item.Item3 == 1)
							{
								nbReverseItemInLog++;
							}
						}
					}

					if (nbReverseItemInLog == odoValue.Values.Count && nbReverseItemInLog > 0)
					{
						Utils.UtilsDiagnosisEvents.Add("Odometer", "Reverse still on");
					}
				}
			}
		}

		/// <summary>
		/// Log whose SENSORS collection the SENSOR property exposes.
		/// </summary>
		private NmeaLog _log;

		/// <summary>
		/// Resets every statistic first, so the results depend only on this log.
		/// </summary>
		private void BuildReport(NmeaLog log)
		{
			SlopeAHRS = new UtilSlope();
			new UtilSensors();
			PS = new PresentSensor();

			NVMWriteCount = 0;
			NVMReadCount = 0;
			DRSendMessageFrequency = new Dictionary<int, DRFrequencyInfo>();
			DRCANMessageFrequency = new Dictionary<Tuple<int, int>, DRFrequencyInfo>();
			this.DRSendMessageTS = new Dictionary<int, DRTimeStampInfo>();

			var accAvailableWithDRSendMSG = false;

			AccNoiseX = new List<double>();
			AccNoiseY = new List<double>();
			AccNoiseZ = new List<double>();
			tmpAccNoise.Clear();
			timestall = 0;

            // Each sequence is handled in log order; the accelerometer noise counter and the
            // roll-over state depend on that order.
            for (int i = 0; i < log.CountSequence; i++)
			{
				Sequence seq_i = log[i];

				SlopeAHRS.Add(seq_i, i);

				if (seq_i.ContainsMessageID(ESentenceID.PSTMDRNVM_WRITE))
					NVMWriteCount++;
				if (seq_i.ContainsMessageID(ESentenceID.PSTMDRNVM_READ))
					NVMReadCount++;

				if (seq_i.ContainsMessageID(ESentenceID.PSTMDRSENMSG))
				{
					var msg = seq_i.GetMultiple(ESentenceID.PSTMDRSENMSG) as PSTMDRSENMSG_Group;

					BuildDRMessageStats(msg, DRSendMessageFrequency, DRSendMessageTS);

					// True only when this sequence carries DR_SEND_MSG id 30; it is reset at the
					// end of the loop so it never carries into the next sequence.
					accAvailableWithDRSendMSG = msg.ContainsMessageID(30);
                }

				if (seq_i.ContainsMessageID(ESentenceID.PSTMDRCAN))
				{
					BuildDRMessageStats(seq_i.GetMultiple(ESentenceID.PSTMDRCAN) as PSTMDRCANGroup, DRCANMessageFrequency);
				}

				// Runs after the DR_SEND_MSG statistics so it sees this sequence's id 30 flag.
				BuildAccNoiseReport(seq_i, accAvailableWithDRSendMSG);
				CollectOdoData(seq_i);

				accAvailableWithDRSendMSG = false;
			}

            // Sensor presence is judged only from DR_SEND_MSG ids seen; a log without them adds no
            // sensor events.
            if (DRSendMessageFrequency.Count > 0)
			{
				foreach (var item in DRSendMessageFrequency.Keys)
				{
					PS.AddMsg(item);
				}

				var _presentSensor = new List<string>();
				var _absentSensor = new List<string>();

				PS.SumUp(ref _presentSensor, ref _absentSensor);

				foreach (var s in _presentSensor)
				{
					Utils.UtilsDiagnosisEvents.Add("Sensors", s + " detected in log");
				}

				foreach (var s in _absentSensor)
				{
					Utils.UtilsDiagnosisEvents.Add("Sensors", s + " not detected in log");
				}
			}

			// Must come after the loop and before any CSV getter is read; ToCSVInTemplate writes
			// its header row only for the indexes listed here.
			BuildGraphTitle();
			BuildOdoReport();
		}
	}
}
