/*
 * Builds the "speed-position" diagnosis page from an NMEA log. The constructor creates one
 * accumulator each for speed, heading, position, slope and sensors, and derives the output folders
 * from the generator's output file. It then walks every sequence once, feeding each accumulator in
 * a fixed order, and checks timestamps between consecutive sequences. After the walk it derives
 * residuals and slope, optionally draws maps, records tunnel and divergence events, and colours
 * residual series by calibration values. It also turns the collected per-line errors into Error
 * entries, and only then renders the HTML template against this object.
 */
using drarovel.Logging;
using drarovel.Nmea;
using drarovel.Utils;
using drarovel.Properties;

using System;
using System.IO;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
	class SpeedAndPositionReport : GenericReport
	{
		string RootPath;
		string RootPathData;
		DiagnosisGenerator Generator;

		public UtilSpeed Speeds { get; set; }
		public UtilHeading Headings { get; set; }
		public UtilPosition Positions { get; set; }
		public UtilSlope SlopeAHRS { get; set; }
		public UtilSensors Sensors { get; set; }
		public HTMLDict IErrors { get; set; }

		public System.Collections.Generic.List<Error> Errors { get; set; }
		public string MapPreview { get; private set; }

		public string MapOverall { get; private set; }

		public string MapDefect { get; private set; }

		public bool IsMapPrintOut	// depend on the user choice
		{
			get { return Generator.Map; }
		}

		public bool IsMapPreview
		{
			get 
			{
				return File.Exists(Path.Combine(Positions.MapRoot, "preview.jpg"));
			}
		}

		public bool IsMap
		{
			get
			{
				return File.Exists(Path.Combine(Positions.MapRoot, "map.jpg"));
			}
		}

		public string MapPreviewHTMLPath
		{
			get
			{
				// Turns the absolute image path into one relative to the report folder. For
				// example, RootPath C:\out and MapRoot C:\out\diag\map give
				// .\diag\map\preview.jpg.
				return Path.Combine(Positions.MapRoot, "preview.jpg").Replace(RootPath, ".");
			}
		}

		public string MapHTMLPath
		{
			get
			{
				return Path.Combine(Positions.MapRoot, "map.jpg").Replace(RootPath, ".");
			}
		}

		public SpeedAndPositionReport(DiagnosisGenerator generator) : base("speed-position", "Speed & Position", generator.OutputFile)
        {
			Speeds = new UtilSpeed();
			Headings = new UtilHeading();
			Positions = new UtilPosition();
			SlopeAHRS = new UtilSlope();
			Sensors = new UtilSensors();
			Errors = new System.Collections.Generic.List<Error>();
			IErrors = new HTMLDict();
			Generator = generator;
			RootPath = Path.GetDirectoryName(generator.OutputFile);
			// For an output file C:\out\diag.html, RootPath is C:\out and RootPathData is
			// C:\out\diag, which is the path later handed to BuildMaps.
			RootPathData = Path.Combine(RootPath, Path.GetFileNameWithoutExtension(generator.OutputFile));
			BuildReport(generator.Log);
			// Created last, so the template renderer receives a report whose accumulators are
			// already filled.
			Content = new GenericHTMLRenderer(Resources.SpeedAndPositionReport_html_template, this);
		}

		#region Report Building

		void BuildReport(NmeaLog log)
		{
			int		i; // sequence index

			for (i = 0; i < log.CountSequence; i++)
			{
				Sequence cur = log[i];
				TimeSpan delta = TimeSpan.Zero;

				// Update Speed
				Speeds.Add(cur, i);
				// Update Heading
				Headings.Add(cur, i);
				// Compute angular velocity
				Headings.AngularComputing(cur, i, Speeds);
				// Update Positions
				Positions.Add(cur, i);
				// Update AHRS
				SlopeAHRS.Add(cur, i);
				// Sensor
				Sensors.Add(cur, i);
				// Sequences 0 and 1 are not checked. From index 2 on, each sequence's date is
				// compared with the previous one's.
				if (i > 1)
				{
					Sequence prev = log[i-1];
					if (cur.IsDateTimeValid && prev.IsDateTimeValid)
					{
						delta = cur.GetDateTime() - prev.GetDateTime();
					}
					else
					{ 	Logger.Instance.WarningFormat("Unkown date time for sequence #{0}", i);
						delta = TimeSpan.Zero;
						// A missing date on either this or the previous sequence is recorded
						// against this sequence's start line.
						IErrors.Submit(cur.StartLine, "No date time in sequence");
					}
				}
			}
			// Build residual graph
			Speeds.BuildResiduals();
			Headings.BuildResiduals();
			// Runs after the loop because it uses the speeds gathered from every sequence.
			SlopeAHRS.BuildBarometerSlope(Speeds);

			if (Generator.Map == true)
			{
				// Build the map
				Positions.BuildMaps(RootPathData, RootPath, Generator.MapSource, Generator.MapProviderKey, false);
			}
			if (Positions.IsTunnel)
			{
				UtilsDiagnosisEvents.Add("Tunnels", string.Format("{0} section(s) with tunnel(s) reported", Positions.ltunnel.Count()));
			}
			if (Positions.IsDivergence)
			{
				UtilsDiagnosisEvents.Add("DR versus GNSS position", string.Format("{0} section(s) with residual position exceeding {1} meters reported",
					Positions.lDivergence.Count(),
					Settings.Default.GNSS_VS_DR_TRIGGER.ToString()));
			}
			// Background association for residual graph values
			UtilCSDtoHTML.AssociatedBackgroundColorModel(Speeds.Speeds.Residuals, Sensors.OdoCalib);
			// Each residual series is paired with the calibration value of the sensor it depends
			// on: odometer for speeds, dead reckoning for position and acceleration, gyro offset
			// for heading, pitch installation angle for slope.
			UtilCSDtoHTML.AssociatedBackgroundColorModel(Speeds.SpeedsOdo.Residuals, Sensors.OdoCalib);
			UtilCSDtoHTML.AssociatedBackgroundColorModel(Positions.Residual, Sensors.DRCalib);
			UtilCSDtoHTML.AssociatedBackgroundColorModel(Headings.Headings.Residuals, Sensors.GyroOffsetCalib);
			UtilCSDtoHTML.AssociatedBackgroundColorModel(Speeds.Accelerations.Residuals, Sensors.DRCalib);
			UtilCSDtoHTML.AssociatedBackgroundColorModel(SlopeAHRS.Slopes, Sensors.PitchInstallationAngle);

			// Submit errors to the report
			foreach (string key in IErrors.Keys)
				Errors.Add(new Error(IErrors.FormatLines(key), key));
		}

		#endregion Report Building
	}
}
