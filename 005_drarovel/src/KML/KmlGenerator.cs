#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;

using SharpKml.Base;
using SharpKml.Engine;

using Tools;

using drarovel.Nmea;
using drarovel.Nmea.Messages;

using drarovel.Logging;

#endregion

namespace drarovel.KML
{
	/// <summary>
	/// Generate .kml files
	/// </summary>
	public class KmlGenerator: IDisposable
	{
		#region Describe KML Event

		#region Command

		public enum KmlGeneratorDashBoard
		{
			/// <summary>
			/// ALL_PROCEED is sent once at the end, carrying the processed and total counts, also
			/// after a fatal error.
			/// </summary>
			ALL_PROCEED = 0,
			PROGRESS,
			PROGRESS_L2,
			ABORTED,
			ERROR,
			INFO,
			KMLSUCCESS = ALL_PROCEED,
			KMLERROR = ERROR,
			KMLABORT = ABORTED
		}

		public class KmlEvent
		{
			/// <summary>
			/// Item1 and Item2 hold file counts for PROGRESS. Item3 and Item4 hold percent and 100
			/// for PROGRESS_L2. Filename and status are set for INFO.
			/// </summary>
			public KmlGeneratorDashBoard type;

			public int Item1;
			public int Item2;

            public string Filename;

            public int Item3;
            public int Item4;

            public bool status;
		}

		public delegate void Progress( KmlEvent kmlevent );

		public event Progress progress;
		#endregion
		#endregion

		#region Attributes / Properties
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.APPLICATION, (int)ApplicationSystem.ID.KML, Vortex.Collect);

		private NmeaParser	_Parser;
        private NmeaLog _Log;
        private SharpKml.Dom.Kml _KmlFile;
        private SharpKml.Dom.Document _KmlDoc;
		private SharpKml.Dom.Folder _KmlRootFolder;

        private List<String> _InputFilePath;
		private String		_OutputFilePath;
		private String		_KmlName;
		private DateTime	_StartTime;
		private bool		_UseFileName;
		private bool		_SplitKML;
		private bool		_Slope;
		private double		_SlopeTrigger;
		private List<long>	_ETAs;
        public bool _SlopeBarometer;
        public bool _SlopeGNSS;
        public bool _SlopeAHRS;
		private bool		_NoFixPrintOut;

		private List<drarovel.Nmea.Messages.ESentenceID> _LMsgIdFiltering;

		private int FileToProcess;
		private int FileProcessed;
		private int InternalProcess;

		/// <summary>
		/// Get the generated file or files, list of fullpath file 
		/// </summary>
		public List<String>	LProducedFiles{ get; private set; }

		/// <summary>
		/// Return true when KmlGenerator process in background
		/// </summary>
		public bool			IsRunning { get; private set; }

        public List<String> InputFile
		{
			get { return _InputFilePath; }
			set
			{
				if (IsRunning)
					throw new System.InvalidOperationException("Can't set InputFile while KmlGenerator is running");
				_InputFilePath = value;
			}
		}
		public String OutputFile
		{
			get { return _OutputFilePath; }
			set
			{
				if (IsRunning)
					throw new System.InvalidOperationException("Can't set OutputFile while KmlGenerator is running");
				// Null or empty becomes a relative name, so CheckConfiguration's empty check
				// cannot fail through this setter.
				if (value == null || value.Length == 0)
					_OutputFilePath = "Capture2map";
				else
				_OutputFilePath = value;
			}
		}
		public String KmlRootFolderName
		{
			get { return _KmlName; }
			set
			{
				if (IsRunning)
					throw new System.InvalidOperationException("Can't set KmlRootFolderName while KmlGenerator is running");
				_KmlName = value;
			}
		}
		public bool UseFileName
		{
			get { return _UseFileName; }
			set { _UseFileName = value; }
		}
		public bool SplitKML
		{
			get { return _SplitKML; }
			set { _SplitKML = value; }
		}
		public bool SlopeBarometer
		{
			get { return _SlopeBarometer; }
			set { _SlopeBarometer = value; }
		}
		public bool SlopeGNSS
		{
			get { return _SlopeGNSS; }
			set { _SlopeGNSS = value; }
		}
		public bool SlopeAHRS
		{
			get { return _SlopeAHRS; }
			set { _SlopeAHRS = value; }
		}

		public bool NoFixPrintOut
		{
			get { return _NoFixPrintOut; }
			set { _NoFixPrintOut = value; }
		}

		public double SlopeTrigger
		{
			get { return _SlopeTrigger; }
			set { _SlopeTrigger = value; }
		}

		public List<ESentenceID> LMsgIdFiltering
		{
			get { return _LMsgIdFiltering; }
            set
            {
                // Null is replaced by an empty list so the filter passed to the parser is never
                // null.
                if (value == null)
                {
                    _LMsgIdFiltering = new List<ESentenceID>();
                }
                else
                {
                    _LMsgIdFiltering = value;
                }
			}
		}

		public bool KMZ { get; set; }
		#endregion

        #region Styles
		private SharpKml.Dom.StyleMapCollection GnssStyle { get; set; }
		#endregion

        /// <Summary>
        /// KML generator 
        /// </Summary>
		public KmlGenerator()
		{
            _Parser				= null;
            _InputFilePath = new List<string>();
            _OutputFilePath = "KML_OUTPUT_FILEPATH.kml";
			_KmlName			= "KML_ROOT_FOLDER";
			_SplitKML			= false;
			_UseFileName		= false;
			_NoFixPrintOut		= false;
			_ETAs				= new List<long>(100);
			// An empty handler lets progress be raised without a null check.
			progress			= (e) => { };
			LProducedFiles		= new List<String>();
			_LMsgIdFiltering	= new List<ESentenceID>();
		}

		/// <summary>
		/// Check the configuration before it run
		/// </summary>
		private void CheckConfiguration()
		{
            if (_InputFilePath.Count() == 0)
				throw new NullReferenceException("InputFile is empty.");

			if (_OutputFilePath == "")
				throw new NullReferenceException("OutputFile is empty.");
		}

		/// <summary>
		/// Create a parser on the capture and load the message filter
		/// </summary>
        /// <param name="InputFilePath">Fullpath capture</param>
		private void InitializeGenerator(String InputFilePath, List<ESentenceID> MsgIdFiltered = null)
		{
			_Parser = new NmeaParser();
			_Parser.Started	+= _Parser_Started;
			_Parser.Paused	+= _Parser_Paused;
			_Parser.Error	+= _Parser_Error;
			_Parser.Finished+= _Parser_Finished;
			_Parser.Progress+= _Parser_Progress;

			_Parser.InitParser(InputFilePath);
			_Parser.LoadFilter(MsgIdFiltered);
		}

        /// <summary>
        /// Start KML generation
        /// </summary>
        /// <param name="canceltoken">Cancellation Token to cancel the background process</param>
        public void Start(CancellationToken canceltoken = new CancellationToken())
        {
            _BackgroundTask(canceltoken);
        }

		/// <summary>
		/// Will convert the inputfile to a KML file using the SharpKML library
		/// </summary>
        private void _BackgroundTask( CancellationToken canceltoken )
		{
			// Runs synchronously on the caller's thread. IsRunning only blocks the guarded setters
			// while this is running, and an exception inside the outer try still leaves it cleared
			// at the end.
			IsRunning = true;
			int ColorSchemeIndex = 0;

            // Sort by acsending order
            _InputFilePath.Sort();

			FileToProcess = _InputFilePath.Count();
			FileProcessed = 0;
			InternalProcess = 0;


            
			// Dictionnary to stock same path file to group it and group the color according to path
			Dictionary<string, List<string>> dDirectoryGPS = new Dictionary<string, List<string>>();
			// Groups captures by directory so that, without SplitKML, each folder gets one output
			// file whose tracks take a different color index per capture.
			foreach (string fichier in _InputFilePath)
			{
                log.SetInfo(GenerateOutputFileName(fichier));
				if (dDirectoryGPS.ContainsKey(Path.GetDirectoryName(fichier)))
				{
					dDirectoryGPS[Path.GetDirectoryName(fichier)].Add(fichier);
				}
				else
				{
					dDirectoryGPS.Add(Path.GetDirectoryName(fichier), new List<string>() { fichier });
				}
			}

			try
			{
                foreach (var ItemDictionary in dDirectoryGPS.Values)
                {
                    foreach (var item in ItemDictionary)
                    {
                        try
                        {
                            InitializeGenerator(item, _LMsgIdFiltering);
                            _Parser.StartAsync(canceltoken);
                            // Waits for the parser so that _Parser_Finished has set _Log before
                            // GenerateKml reads it.
                            _Parser.Wait();

                            GenerateKml(ColorSchemeIndex, item);

                            if (_SplitKML)
                            {
                                WriteKml(item);
                            }
                            else
                            {
                                // The color index only advances in combined mode and is never
                                // reset between folders, so later folders continue the color
                                // sequence.
                                ColorSchemeIndex++;
                            }

                            progress(new KmlEvent() { type = KmlGeneratorDashBoard.INFO, Filename = item, status = true});
                        }
                        catch (Exception)
                        {
                            // Send an error message process is not ok
                            progress(new KmlEvent() { type = KmlGeneratorDashBoard.INFO, Filename = item, status = false});
                        }

                        FileProcessed++;
                        progress(new KmlEvent() { type = KmlGeneratorDashBoard.PROGRESS, Item1 = FileProcessed, Item2 = FileToProcess});
                    }

                    // The combined file is named after the first capture in the folder.
                    if (!_SplitKML && _KmlDoc != null)
                        WriteKml(ItemDictionary[0]);

                    // Clearing _KmlDoc forces InitializeKMLFile to create a new document for the
                    // next folder group.
                    if (_KmlDoc != null)
                        _KmlDoc.ClearStyles();
                    _KmlDoc = null;
                }

				progress(new KmlEvent() { type = KmlGeneratorDashBoard.ALL_PROCEED, Item1 = FileToProcess, Item2 = FileToProcess});
			}
			catch (Exception e)
			{
                log.SetError(e);
                progress(new KmlEvent() { type = KmlGeneratorDashBoard.ERROR, status = false});
                progress(new KmlEvent() { type = KmlGeneratorDashBoard.ALL_PROCEED, Item1 = FileProcessed, Item2 = FileToProcess});
            }

			IsRunning = false;
        }

		void _Parser_Finished(object sender, ParserFinishedEventArgs e)
		{
			_Log = e.Log;
			ConsoleLoggerOutput.ClearLineBeforeWrite = false;

            // Clear the line with percentage
			Tools.TSConsole.Write("\r\n");

			Logger.Instance.InfoFormat("{0} sequences found, total: {1} messages.", this._Log.CountSequence, this._Log.CountMessages);
		}
		void _Parser_Error(object sender, ParserExceptionEventArgs e)
		{
			// Parser errors do not pause parsing, so one bad sentence does not stop the file.
			e.Pause = false;
		}

		void _Parser_Paused(object sender, ParserEventArgs e)
		{
			Logger.Instance.Fatal("NMEA Parser paused");
		}

		void _Parser_Started(object sender, ParserEventArgs e)
		{
			// Always names the first input, even while a later capture is being parsed.
			Logger.Instance.Info("Start NMEA Parser on " + Path.GetFileName(_InputFilePath[0]));
			_StartTime = DateTime.Now;
		}

		private double progression = 0.0f;

		void _Parser_Progress(object sender, ParserProgressEventsArgs e)
		{
			// Console output is throttled to changes of at least 0.5 percent, or 0.2 percent above
			// 98 percent, so the end of the run is still shown.
			if (Math.Abs(progression - e.Progression) >= 0.5 || (e.Progression > 98 && Math.Abs(progression - e.Progression) >= 0.2))
			{
				progression = e.Progression;

				if (Info.StandAloneVersion )
					Tools.TSConsole.WriteLine("\rParser progress : {0:F2}% - {1}/{2} - {3}", e.Progression, e.CurrentLine, e.NumberOfLines, e.CurrentLine > 3000 ? GetETA(e.CurrentLine, e.NumberOfLines).ToNaturalString() : "--"); 
			}

            // Progress level 2
            int InternalProg = (int)e.Progression;
			// Sends a level 2 event each time the whole percentage lands on a new multiple of 5.
			// InternalProcess is reset per run, not per file, so a value that repeats across
			// consecutive files is reported once.
			if (InternalProg % 5 == 0 && InternalProg != InternalProcess)
			{
                InternalProcess = InternalProg;
                progress(new KmlEvent() { type = KmlGeneratorDashBoard.PROGRESS_L2, Item3 = InternalProg, Item4 = 100 });
            }
		}

		private TimeSpan GetETA(uint currentLine, uint numberOfLines)
		{
			var now = DateTime.Now;
			var elapsed = now - _StartTime;

			// Remaining time is elapsed ticks per line times lines left. Example: 10 s over 5000
			// lines with 15000 lines total gives 30 s. Division happens before multiplication, so
			// the per-line rate is truncated to whole ticks. The caller only asks once more than
			// 3000 lines are read, so currentLine is never zero here.
			var new_t = (Int64)((Int64)elapsed.Ticks / (Int64)currentLine * (numberOfLines - currentLine));

			// Keeps at most the last 100 estimates, which is the capacity given in the
			// constructor, and returns their mean to smooth jumps between calls.
			if (_ETAs.Count > 99)
				_ETAs.RemoveAt(0);

			_ETAs.Add(new_t);

			Int64 sum = 0;
			for (short i = 0; i < _ETAs.Count; i++)
				sum += _ETAs[i];

			sum /= _ETAs.Count;

			return TimeSpan.FromTicks(sum);
		}
		
        /// <summary>
		/// Convert the SequenceLog into KML object
		/// </summary>
		/// <param name="filename">Fullpath capture</param>
		private void GenerateKml(int ColorSchemeIndex, string filename)
		{
			Logger.Instance.Info("Start KML Generator");

            // Creation of KML object
            InitializeKMLFile(filename);

			// Populate each folder with placemarks
            if (this._Log.ContainsMessageID(ESentenceID.GGA))
			    GenerateGNSSFixPoints(ColorSchemeIndex);

			if (this._Log.ContainsMessageID(ESentenceID.PSTMDRGPS))
				GenerateDRFixPoints(ColorSchemeIndex);

			if (this._Log.ContainsMessageID(ESentenceID.PSTMDRMMFB))
				GenerateMMFBFixPoints(ColorSchemeIndex);

			if (this._Log.ContainsMessageID(ESentenceID.PSTMPVRAW))
				GenerateLMSFixPoints(ColorSchemeIndex);

			Logger.Instance.Info("KML Generated with success.");
		}

		/// <summary>
		/// Write the kml object into file
		/// </summary>
		/// <param name="filename">The filename with gpsdata and hours</param>
		private void WriteKml(string filename)
		{
			Serializer serializer = new Serializer();

            log.SetInfo("Write KML/KMZ file {0}", filename);

            // Tests the file path as a directory but creates its parent directory, so the parent
            // of the output file always exists before opening.
            if (!Directory.Exists(GenerateOutputFileName(filename)))
                Directory.CreateDirectory(Path.GetDirectoryName(GenerateOutputFileName(filename)));

            string s = GenerateOutputFileName(filename);

			if (KMZ)
			{
                // Both branches open the target the same way. The KMZ branch wraps the DOM in a
                // KmlFile and saves it zipped.
                FileStream fs = Tools.IOService.OpenCreateOnly(s, true, false, false);
                // OpenCreateOnly does not truncate: an earlier, longer file is emptied first.
                fs.SetLength(0);
                SharpKml.Engine.KmzFile kmz = SharpKml.Engine.KmzFile.Create( SharpKml.Engine.KmlFile.Create(_KmlFile, false) );
				kmz.Save(fs);
				fs.Close();
			}
			else
			{
                FileStream fs = Tools.IOService.OpenCreateOnly(s, true, false, false);
                fs.SetLength(0);
				serializer.Serialize(_KmlFile, fs);
				fs.Close();
			}

            LProducedFiles.Add(s);
		}

		/// <summary>
		/// Create and initialize a KML file with placemark style
		/// </summary>
		private void InitializeKMLFile(String filename)
		{
			try
			{
				// In split mode the document is reused. The previous root folder, which always has
				// Id "id" on this path, is removed instead of rebuilding the document.
				if (_KmlDoc == null || _SplitKML)
				{
					if (_KmlDoc != null)
					{
						if (!_KmlDoc.RemoveFeature(_KmlRootFolder.Id))
							Tools.TSConsole.WriteLine("workarround");
					}
					else
					{
						_KmlDoc = new SharpKml.Dom.Document();
						_KmlFile = new SharpKml.Dom.Kml();
						InitStyleGNSS_DONE = false;
						InitStyleDR_DONE = false;
					}
					// When the split option is activated
					// the document takes the root folder name
					if (_SplitKML)
						_KmlDoc.Name = _KmlName;

					// The GPS data will inside a folder kml node
					// A root folder group them
					// Create a folder
					_KmlRootFolder = new SharpKml.Dom.Folder();

					if (!_UseFileName)
					{
						_KmlRootFolder.Name = Template.RenderTemplate("TRK_{Date:{Day}/{Month}/{Year}}_{Timestamp:{Hour}:{Minute}:{Second}}", _Log);
						// Both branches give the split root folder the fixed Id "id" so the
						// removal above can find it on the next capture.
						_KmlRootFolder.Id = "id";
					}
					else
					{
                        _KmlRootFolder.Name = Path.GetFileName(filename);
						_KmlRootFolder.Id = "id";
					}

					// Add folder inside file under Document node.
					_KmlDoc.AddFeature(_KmlRootFolder);

					// Add document inside Kml File
					_KmlFile.Feature = _KmlDoc;
				}
				else
				{
					// The GPS data will inside a folder kml node
					// A root folder group them
					// Create a folder
					_KmlRootFolder = new SharpKml.Dom.Folder();

					if (!_UseFileName)
					{
						_KmlRootFolder.Name = Template.RenderTemplate("TRK_{Date:{Day}/{Month}/{Year}}_{Timestamp:{Hour}:{Minute}:{Second}}", _Log);
					}
					else
					{
                        _KmlRootFolder.Name = Path.GetFileName(filename);
					}

					// Add folder inside file under Document node.
					_KmlDoc.AddFeature(_KmlRootFolder);
				}
			}
			catch (Exception e)
			{
                log.SetError( e );
			}
		}

		/// <summary>
		/// Create a placemark into Gnss Folder
		/// </summary>
		/// <returns>Placemark</returns>
		private SharpKml.Dom.Placemark CreateGNSSFixPoint(Nmea.Sequence seq, Nmea.Sequence nextseq, int FixId, int ColorSchemeIndex)
		{
			// A sequence containing PSTMDRGPS takes priority over GGA. A sequence with neither
			// gives null and is skipped by the caller.
			if (seq.ContainsMessageID(ESentenceID.PSTMDRGPS))
			{
                PlacemarkGNSS_DRGPS place = new PlacemarkGNSS_DRGPS(seq, nextseq, FixId, _NoFixPrintOut, _SlopeGNSS, _SlopeTrigger);
				return place.GetKMLPlacemark(ColorSchemeIndex);
			}
			else if (seq.ContainsMessageID(ESentenceID.GGA))
			{
                PlacemarkGNSS_GGA_VTG place = new PlacemarkGNSS_GGA_VTG(seq, nextseq, FixId, _NoFixPrintOut, _SlopeGNSS, _SlopeTrigger);
				return place.GetKMLPlacemark(ColorSchemeIndex);
			}

			return null;
		}

		/// <summary>
		/// Create a document node for generated Gps data
		/// </summary>
		private void GenerateGNSSFixPoints(int ColorSchemeIndex)
		{
			// Create a folder
            SharpKml.Dom.Folder GnssFolder = new SharpKml.Dom.Folder();
			GnssFolder.Name = "GNSS";

            for (int i = 0; i < _Log.CountSequence ; i++)
			{
				SharpKml.Dom.Placemark place;

				// The last sequence has no successor, so null is passed as the next sequence.
				if ( i == _Log.CountSequence - 1)
				{
					place = CreateGNSSFixPoint(_Log[i], null, i, ColorSchemeIndex);
				}
				else
				{
					place = CreateGNSSFixPoint(_Log[i], _Log[i + 1], i, ColorSchemeIndex);
				}

				// Add placemark inside gnss folder
				if (place != null)
					GnssFolder.AddFeature(place);
			}

			// Styles are added once per document. The flag is reset whenever a new document is
			// created.
			if (!InitStyleGNSS_DONE)
			{
                InitStyleGNSS_DONE = true;
                PlacemarkGNSS.AddStylesToKml(_KmlDoc);
			}

			// Add folder inside file under Document node.
			_KmlRootFolder.AddFeature(GnssFolder);
		}

		/// <summary>
		/// Create a placemark into DR Folder
		/// </summary>
		/// <returns>Placemark</returns>
        private SharpKml.Dom.Placemark CreateDRFixPoint(Nmea.Sequence seq, Nmea.Sequence nextseq, int FixId, int ColorSchemeIndex)
		{
            PlacemarkDR place;
            // Slope settings are only passed on when a DR slope source is enabled. Otherwise the
            // trigger is forced to 0.0.
            if (_SlopeBarometer || _SlopeAHRS)
            {
                place = new PlacemarkDR(seq, nextseq, FixId, _SlopeBarometer, _SlopeAHRS, _SlopeTrigger);
            }
            else
            {
                place = new PlacemarkDR(seq, nextseq, FixId, false, false, 0.0);
            }
			return place.GetKMLPlacemark(ColorSchemeIndex);
		}

        private bool InitStyleGNSS_DONE = false;
        private bool InitStyleDR_DONE = false;


		/// <summary>
		/// Create a document node for generated Gps data
		/// </summary>
		private void GenerateDRFixPoints(int ColorSchemeIndex)
		{
			// Create a folder
            SharpKml.Dom.Folder DRFolder = new SharpKml.Dom.Folder();
			DRFolder.Name = "DR";

            for (int i = 0; i < _Log.CountSequence; i++)
			{
                SharpKml.Dom.Placemark place;

				if (i == _Log.CountSequence - 1)
				{
					place = CreateDRFixPoint(_Log[i], null, i, ColorSchemeIndex);
				}
				else
				{
					place = CreateDRFixPoint(_Log[i], _Log[i + 1], i, ColorSchemeIndex);
				}

				// Add placemark inside dr folder
				if (place != null)
					DRFolder.AddFeature(place);
			}

			if (!InitStyleDR_DONE)
			{
                InitStyleDR_DONE = true;
                PlacemarkDR.AddStylesToKml(_KmlDoc);
			}

			// Add folder inside file under Document node.
			_KmlRootFolder.AddFeature(DRFolder);
		}
		/// <summary>
		/// Create a document node for generated Gps data
		/// </summary>
		private void GenerateMMFBFixPoints(int ColorSchemeIndex)
		{
			// Create a folder
            SharpKml.Dom.Folder MMFBFolder = new SharpKml.Dom.Folder();
			MMFBFolder.Name = "MMFB";

            for (int i = 0; i < _Log.CountSequence; i++)
			{
                SharpKml.Dom.Placemark place = new PlacemarkMMFB(_Log[i], i).GetKMLPlacemark(ColorSchemeIndex);

				// Add placemark inside mmfb folder
				if (place != null)
					MMFBFolder.AddFeature(place);
			}

			// Unlike GNSS and DR, MMFB and LMS styles have no once-only flag and are added again
			// for every capture processed at color index 0.
			if (ColorSchemeIndex == 0)
			{
                PlacemarkMMFB.AddStylesToKml(_KmlDoc);
			}

			// Add folder inside file under Document node.
			_KmlRootFolder.AddFeature(MMFBFolder);
		}

		/// <summary>
		/// Create a document node for generated Gps data
		/// </summary>
		private void GenerateLMSFixPoints(int ColorSchemeIndex)
		{
			// Create a folder
            SharpKml.Dom.Folder LMSFolder = new SharpKml.Dom.Folder();
			LMSFolder.Name = "LMS";

            for (int i = 0; i < _Log.CountSequence; i++)
			{
                SharpKml.Dom.Placemark place = new PlacemarkLMS(_Log[i], i).GetKMLPlacemark(ColorSchemeIndex);

				// Add placemark inside lms folder
				if (place != null)
					LMSFolder.AddFeature(place);
			}

			if (ColorSchemeIndex == 0)
			{
                PlacemarkLMS.AddStylesToKml(_KmlDoc);
			}

			// Add folder inside file under Document node.
            _KmlRootFolder.AddFeature(LMSFolder);
		}

		/// <summary>
		/// Create a document node for generated Gps data
		/// </summary>
		private void GenerateOdolessKFFixPoints(int ColorSchemeIndex)
		{
			// Create a folder
            SharpKml.Dom.Folder odokfFolder = new SharpKml.Dom.Folder();
			odokfFolder.Name = "Odoless KF";

            for (int i = 0; i < _Log.CountSequence; i++)
			{
                SharpKml.Dom.Placemark place = new PlacemarkODOKF(_Log[i], i).GetKMLPlacemark(ColorSchemeIndex);

				// Add placemark inside odoless kf folder
				if (place != null)
					odokfFolder.AddFeature(place);
			}

			if (ColorSchemeIndex == 0)
			{
                PlacemarkODOKF.AddStylesToKml(_KmlDoc);
			}

			// Add folder inside file under Document node.
            _KmlRootFolder.AddFeature(odokfFolder);
		}


		public void Dispose()
		{
			if (_Parser != null)
				_Parser.Dispose();
		}


		/// <summary>
		/// Builds the output path for one capture from OutputFile. A relative OutputFile is
		/// resolved against the capture's own folder, an absolute one is used as is. With SplitKML
		/// and several inputs, or with an OutputFile that has no extension, OutputFile becomes a
		/// directory holding one file per capture named after it. Example: OutputFile "out.kml",
		/// capture "C:\a\x.nmea", two inputs, gives "C:\a\out\x.kml". An absolute OutputFile
		/// with captures from several folders goes in a folder named after each capture's folder:
		/// "C:\o\out.kml" with "C:\a\x.nmea" and "C:\b\y.nmea" gives "C:\o\a\out.kml" and
		/// "C:\o\b\out.kml" without SplitKML, "C:\o\a\out\x.kml" and "C:\o\b\out\y.kml" with it.
		/// </summary>
		private String GenerateOutputFileName(string file)
		{
            string outputfile = "";
            bool bFilenameHasExtension = false;
            bool bFilepathIsAbsolute = false;
            bool bFilepathIsrelative = false;

            if (Path.GetExtension(_OutputFilePath) != "")
                bFilenameHasExtension = true;

            // A path counts as relative only when its root is empty once backslashes are removed,
            // so a rooted path like "\dir" is treated as relative here.
            if (Path.GetPathRoot(_OutputFilePath).Replace("\\", "") == "")
                bFilepathIsrelative = true;
            else
                bFilepathIsAbsolute = true;

			if (_SplitKML)
			{
                if (bFilepathIsrelative)
                {
                    outputfile = Path.Combine(Path.GetDirectoryName(file), _OutputFilePath);
                    outputfile = Path.GetFullPath(outputfile);
                }

                if (bFilepathIsAbsolute)
                {
                    outputfile = _OutputFilePath;
                    // Captures from several folders, which may share a name, get their files
                    // in a folder named after the captures' folder, beside OutputFile.
                    if (_InputFilePath.Select(Path.GetDirectoryName).Distinct().Count() > 1)
                        outputfile = Path.Combine(Path.GetDirectoryName(outputfile), Path.GetFileName(Path.GetDirectoryName(file)), Path.GetFileName(outputfile));
                }

                if (bFilenameHasExtension)
                {
                    if (_InputFilePath.Count > 1)
                    {
                        // Removes the extension text wherever it occurs in the path, which turns
                        // "out.kml" into the folder name "out".
                        outputfile = outputfile.Replace(Path.GetExtension(outputfile), "");
                        outputfile = Path.Combine(outputfile, Path.GetFileName(file));
                        if (KMZ)
                            outputfile = Path.ChangeExtension(outputfile, ".kmz");
                        else
                            outputfile = Path.ChangeExtension(outputfile, ".kml");
                    }
                }
                else
                {
                    outputfile = Path.Combine(outputfile, Path.GetFileName(file));
                    if (KMZ)
                        outputfile = Path.ChangeExtension(outputfile, ".kmz");
                    else
                        outputfile = Path.ChangeExtension(outputfile, ".kml");
                }
			}
			else
			{
                if (bFilepathIsrelative)
                {
                    outputfile = Path.Combine(Path.GetDirectoryName(file), _OutputFilePath);
                    outputfile = Path.GetFullPath(outputfile);
                }

                if (bFilepathIsAbsolute)
                {
                    outputfile = _OutputFilePath;
                    // Captures from several folders give one file a folder, put in a folder named
                    // after the captures' folder, beside OutputFile.
                    if (_InputFilePath.Select(Path.GetDirectoryName).Distinct().Count() > 1)
                        outputfile = Path.Combine(Path.GetDirectoryName(outputfile), Path.GetFileName(Path.GetDirectoryName(file)), Path.GetFileName(outputfile));
                }

                if (!bFilenameHasExtension)
				{
					if (KMZ)
						outputfile += ".kmz";
					else
						outputfile += ".kml";
				}
			}

            // Forces the .kmz extension even when OutputFile carries another extension, so the
            // zipped output never keeps ".kml".
            if (KMZ)
                outputfile = Path.ChangeExtension(outputfile, ".kmz");

			return outputfile;
		}
	}
}
