/*
 * Runs an NMEA log diagnosis over one or more input files, one file at a time, and writes an HTML
 * page per file plus CSV exports. Start resolves the file list. For each file it then sets
 * InputFile, which derives the output path, builds a fresh warning table, DiagnosisModel and
 * NmeaParser, runs the parser and renders the page from the model's reports. Parser events feed
 * this instance: Error sorts problems into the model or the warning table, Finished hands the
 * parsed log to the model, and Progress drives console logging and PROGRESS_L2 events. Callers
 * follow the batch through the progress event.
 */
using drarovel.Logging;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Utils;
using static MapLibrary.MapTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tools;

namespace drarovel.Diagnosis
{
    public class DiagnosisGenerator : IDisposable
    {
        /// <summary>
        /// Subfolder, created beside each input file, that holds that file's HTML page; see
        /// UpdateOutputFilePath.
        /// </summary>
        private const string DIAGNOSIS_OUTPUT_FOLDER = "diagnosis";

        /// <summary>
        /// Kind of a DiagEvent. COMPLETED has the same value as ALL_PROCEED, so a receiver cannot
        /// tell the two apart.
        /// </summary>
        public enum DiagnosisDashBoard
        {
            ALL_PROCEED,
            PROGRESS,
            PROGRESS_L2,
            ABORTED,
            ERROR,
            INFO,
            COMPLETED = ALL_PROCEED,
        }

        /// <summary>
        /// Payload of the progress event. Item1 and Item2 carry files processed and files to
        /// process for PROGRESS, ALL_PROCEED and batch-level ERROR events. Item3 and Item4 carry
        /// the parse percentage and 100 for PROGRESS_L2. status is true on the per-file INFO event
        /// and false on a per-file ERROR.
        /// </summary>
        public class DiagEvent
        {
            public DiagnosisDashBoard type;
            public int Item1;
            public int Item2;
            public string Filename;
            public int Item3;
            public int Item4;
            public bool status;
        }

        public delegate void Progress(DiagEvent diagevent);

        /// <summary>
        /// Raised synchronously from the processing loop and the parser progress handler. The
        /// constructors assign a no-op handler, which is why every raise site calls it without a
        /// null check.
        /// </summary>
        public event Progress progress;
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.APPLICATION, (int)ApplicationSystem.ID.DIAGNOSIS, c => Vortex.Collect(c));

        private NmeaParser _Parser;
        private NmeaLog _Log;
        private string _InputFilePath;
        private List<string> _InputFilePathList;
        private string _OutputFilePath;
        private HTMLList<Error> _ErrorList;
        private DateTime _StartTime;
        /// <summary>
        /// Sliding window of up to 100 raw ETA samples, averaged by GetETA to smooth the estimate.
        /// </summary>
        private List<long> _ETAs;
        private DiagnosisModel _Model;
        /// <summary>
        /// Batch counters, reset at the start of _BackgroundTask. InternalProcess holds the last
        /// percentage sent as PROGRESS_L2 and is not reset between files, so it carries over from
        /// one file to the next.
        /// </summary>
        int FileToProcess;
        int FileProcessed;
        int InternalProcess;

        public bool Map
        {
            get;
            set;
        }
        public string MapProviderKey
        {
            get;
            set;
        }
        public MapProvider MapSource
        {
            get;
            set;
        }
        /// <summary>
        /// Output paths of the batch, one per input file in list order; a path is added even when
        /// that file's diagnosis failed.
        /// </summary>
        public List<string> LProducedFiles
        {
            get;
            private set;
        }
        /// <summary>
        /// True while a file is processed. InputFile refuses changes while it is set, so
        /// _BackgroundTask lowers it around each assignment.
        /// </summary>
        public bool IsRunning
        {
            get;
            private set;
        }

        public string InputFile
        {
            get
            {
                return _InputFilePath;
            }
            set
            {
                if (IsRunning)
                {
                    throw new InvalidOperationException("Can't set InputFile while KmlGenerator is running");
                }
                _InputFilePath = value;
                UpdateOutputFilePath();
            }
        }

        public List<string> InputFileList
        {
            get
            {
                return _InputFilePathList;
            }
        }

        public string OutputFile
        {
            get
            {
                return _OutputFilePath;
            }
        }

        public NmeaLog Log { get { return _Log; } }

        #region constructor

        public DiagnosisGenerator()
        {
            _Parser = null;
            _InputFilePath = null;
            _InputFilePathList = new List<string>();
            _OutputFilePath = null;
            _ETAs = new List<long>(100);

            progress = new Progress(e => { });
        }
        public DiagnosisGenerator(List<string> InputFiles)
        {
            _Parser = null;
            _InputFilePath = null;
            // The caller's list is kept by reference. A non-empty list makes Start skip
            // CheckConfiguration.
            _InputFilePathList = InputFiles;
            _OutputFilePath = null;
            _ETAs = new List<long>(100);

            progress = new Progress(e => { });
            foreach (string s in InputFiles)
            {
                log.SetInfo("Diagnosis generator file : {0}", s);
            }
        }

        #endregion

        /// <summary>
        /// Derives the HTML path from the input's directory, the diagnosis folder and the input
        /// name with .html. For run1.nmea in folder logs, the result is run1.html in
        /// logs/diagnosis. A null or empty input passes through unchanged.
        /// </summary>
        private void UpdateOutputFilePath()
        {
            if (_InputFilePath == null || _InputFilePath == "")
            {
                _OutputFilePath = _InputFilePath;
                return;
            }
            string dirPath = Path.Combine(Path.GetDirectoryName(_InputFilePath), DIAGNOSIS_OUTPUT_FOLDER);

            string fileName = Path.GetFileNameWithoutExtension(_InputFilePath) + ".html";
            _OutputFilePath = Path.Combine(dirPath, fileName);
        }

        /// <summary>
        /// Called only when no file list exists. The NMEA files that NMEAContentCheck finds for
        /// InputFile replace the list, and this throws if the input path, the resulting list or the
        /// output path is empty.
        /// </summary>
        private void CheckConfiguration()
        {
            NMEAContentCheck check = new NMEAContentCheck(_InputFilePath);
            _InputFilePathList = check.NMEAFiles;
            if (_InputFilePath == null || _InputFilePath == ""
                || _InputFilePathList == null || _InputFilePathList.Count == 0)
            {
                throw new NullReferenceException("InputFilePath is empty.");
            }
            if (_OutputFilePath == null || _OutputFilePath == "")
            {
                throw new NullReferenceException("OutputFilePath is empty.");
            }
        }

        /// <summary>
        /// Rebuilds all per-file state for the current InputFile: a new warning table, a new model
        /// and a new parser wired to this instance's handlers. It must run after InputFile is set,
        /// because the parser is initialised with the current input path.
        /// </summary>
        private void InitializeGenerator()
        {
            _ErrorList = new HTMLList<Error>();
            _ErrorList.ListHeader = "<tr><th>Line</th><th>Warning</th></tr>";
            _ErrorList.ListItemTemplate = "<tr><td>{Line}</td><td>{HtmlMessage}</td></tr>";
            _ErrorList.ListTemplate = Properties.Resources.Template_list_table;
            _Model = new DiagnosisModel(this);

            ParserConfig.ThrowErrorOnUnknownMessage = true;
            ParserConfig.IgnoreNotImplementedMessage = true;
            ParserConfig.IgnoreInvalidChecksum = false;
            ParserConfig.IgnoreMissingChecksum = false;
            // init parser
            _Parser = new NmeaParser();
            _Parser.Started += _Parser_Started;
            _Parser.Paused += _Parser_Paused;
            _Parser.Error += _Parser_Error;
            _Parser.Finished += _Parser_Finished;
            _Parser.Progress += _Parser_Progress;
            _Parser.InitParser(_InputFilePath);
        }

        /// <summary>
        /// _BackgroundTask is called directly on the calling thread. Any exception that escapes,
        /// including a configuration failure, is logged as fatal and not rethrown, so callers learn
        /// of failure only through the log and the progress events.
        /// </summary>
        public void Start(CancellationToken canceltoken = default(CancellationToken))
        {
            try
            {
                if (_InputFilePathList == null || _InputFilePathList.Count == 0)
                {
                    CheckConfiguration();
                }
                // Reset on each Start, so a run lists only its own outputs.
                LProducedFiles = new List<string>();

                _BackgroundTask(canceltoken);
            }
            catch (Exception e)
            {
                log.SetFatal("Diagnosis generator has crashed", e.ToString());
            }
        }

        /// <summary>
        /// Processes the files in list order. A failure inside one file raises an ERROR event for
        /// that file, and the loop moves on. A failure outside that inner block ends the batch with
        /// ERROR and then ALL_PROCEED, both carrying the count reached so far.
        /// </summary>
        private void _BackgroundTask(CancellationToken canceltoken)
        {
            FileProcessed = 0;
            FileToProcess = _InputFilePathList.Count;
            InternalProcess = 0;
            try
            {
                foreach (string fichier in _InputFilePathList)
                {
                    // InputFile throws while IsRunning is true, so the flag is dropped for the
                    // assignment and raised again right after.
                    IsRunning = false;
                    InputFile = fichier;
                    IsRunning = true;
                    try
                    {
                        InitializeGenerator();
                        UtilsDiagnosisEvents.Clear();
                        // WriteDiagnosis is called only after Wait, and the reports it builds read
                        // the log that the Finished handler passes to the model.
                        _Parser.StartAsync(canceltoken);
                        _Parser.Wait();
                        Logger.Instance.Info("Start diagnosis generator");
                        WriteDiagnosis();
                        progress(new DiagEvent()
                        {
                            type = DiagnosisDashBoard.INFO,
                            Filename = InputFile,
                            status = true,
                        });
                    }
                    catch (Exception)
                    {
                        progress(new DiagEvent() {
                            type = DiagnosisDashBoard.ERROR,
                            Filename = InputFile,
                            status = false,});
                    }
                    // Counted even when the file failed, so Item1 tracks files attempted rather
                    // than files that succeeded.
                    FileProcessed++;
                    Logger.Instance.Info("Diagnosis generator ended successfully");
                    Logger.Instance.InfoFormat("Output file is available here: {0}", _OutputFilePath);

                    LProducedFiles.Add(_OutputFilePath);
                    progress(new DiagEvent()
                    {
                        type = DiagnosisDashBoard.PROGRESS,
                        Filename = InputFile,
                        Item1 = FileProcessed,
                        Item2 = FileToProcess,
                    });
                }

                progress(new DiagEvent()
                {
                    type = DiagnosisDashBoard.ALL_PROCEED,
                    Item1 = FileToProcess,
                    Item2 = FileToProcess
                });
            }
            catch (Exception e)
            {
                progress(new DiagEvent() {
                    type = DiagnosisDashBoard.ERROR,
                    Filename = InputFile,
                    Item1 = FileProcessed,
                    Item2 = FileToProcess
                });
                progress(new DiagEvent()
                {
                    type = DiagnosisDashBoard.ALL_PROCEED,
                    Item1 = FileProcessed,
                    Item2 = FileToProcess
                });
                log.SetError(e);
            }
        }

        /// <summary>
        /// Creates the output folder if needed, renders the main template and writes the HTML page.
        /// Rendering calls GetTemplateScope, which makes the model build its Reports, and the CSV
        /// loop below depends on that having happened first. Errors are logged and rethrown, so the
        /// batch loop reports the file as failed.
        /// </summary>
        private void WriteDiagnosis()
        {
            try
            {
                string dirDataPath = Path.GetDirectoryName(_OutputFilePath);
                if (!Directory.Exists(dirDataPath))
                {
                    Directory.CreateDirectory(dirDataPath);
                }
                string html = Properties.Resources.Diagnosis_template_main.RenderTemplate(GetTemplateScope());
                Logger.Instance.Info("Write diagnosis file");
                File.WriteAllText(_OutputFilePath, html);

                // CSV files go in a folder named after the input file without its extension,
                // beside the HTML page; for run1.nmea that folder is diagnosis/run1.
                string reportsFolderPath = Path.Combine(dirDataPath,Path.GetFileNameWithoutExtension(_InputFilePath));
                if (!Directory.Exists(reportsFolderPath))
                {
                    Directory.CreateDirectory(reportsFolderPath);
                }
                // Each report that implements ICSVRenderer writes one CSV file named by
                // GetCSVName. File.WriteAllText overwrites an existing file of that name.
                foreach (var report in _Model.Reports)
                {
                    // Export CSV if available
                    if (report.Value is ICSVRenderer)
                    {
                        Logger.Instance.InfoFormat("Write CSV report for {0} report", report.Key);
                        ICSVRenderer csv = (ICSVRenderer)report.Value;
                        File.WriteAllText(Path.Combine(reportsFolderPath, csv.GetCSVName()), csv.ToCSV());
                    }
                }
            }
            catch (Exception e)
            {
                log.SetError(e);
                throw;
            }
        }

        /// <summary>
        /// Throttles parser progress in two ways. Console logging, in the stand-alone build only,
        /// happens when the percentage has moved 0.5 points since the last logged value, or 0.2
        /// points once past 98%: from 97.0, 97.3 is skipped, and from 98.5, 98.7 is logged. A
        /// PROGRESS_L2 event fires when the truncated percentage is a multiple of 5 and differs
        /// from the last one sent, so 10.3 and 10.9 give a single event for 10.
        /// </summary>
        private void _Parser_Progress(object sender, ParserProgressEventsArgs e)
        {
            // limit calls to log since GetETA is heavy (especially when ERReport ask for few lines about events nearby error)
            if (Math.Abs(progression - e.Progression) >= 0.5 ||
                (e.Progression > 98 &&
                Math.Abs(progression - e.Progression) >= 0.2))
            {
                progression = e.Progression;
                // no trace in dll for reading progress
                if (Info.StandAloneVersion)
                {
                    Logger.Instance.InfoFormat("\rParser progress : {0:F2}% - {1}/{2} - {3}", e.Progression, e.CurrentLine, e.NumberOfLines, e.CurrentLine > 3000?GetETA(e.CurrentLine, e.NumberOfLines).ToNaturalString():"--");
                }
            }

            int current = (int)(e.Progression);
            if (current % 5 == 0 && current != InternalProcess)
            {
                InternalProcess = current;
                progress(new DiagEvent()
                {
                    type = DiagnosisDashBoard.PROGRESS_L2,
                    Item3 = InternalProcess,
                    Item4 = 100,
                });
            }
        }

        /// <summary>
        /// Last percentage written to the console. It is shared across all files and updated only
        /// by the throttle in _Parser_Progress.
        /// </summary>
        double progression = 0;
        /// <summary>
        /// Keeps the parsed log on both the generator and the model. The progress lines start with
        /// a carriage return so they overwrite one console line, so a line break is written here
        /// before the summary.
        /// </summary>
        private void _Parser_Finished(object sender, ParserFinishedEventArgs e)
        {
            _Log = e.Log;
            _Model.Log = e.Log;
            ConsoleLoggerOutput.ClearLineBeforeWrite = false;
            TSConsole.Write("\r\n");
            Logger.Instance.InfoFormat("{0} sequences found, total: {1} messages.", _Log.CountSequence, _Log.CountMessages);
        }

        /// <summary>
        /// Sorts each parse error into one of three places after clearing Pause. Unknown message or
        /// talker IDs go to the model's unknown-command table, keyed by the first NmeaData element.
        /// Bad or duplicated GSV sentence IDs go to the model's GSV list, which the Satellites
        /// report receives. Everything else, including non-NMEA exceptions, goes to the warning
        /// table shown as the events report.
        /// </summary>
        private void _Parser_Error(object sender, ParserExceptionEventArgs e)
        {
            e.Pause = false;
            if(e.Ex is NmeaException)
            {
                NmeaException tmp = (NmeaException)e.Ex;
                switch(tmp.Code)
                {
                    case NmeaException.ErrorCode.UNKNOWN_MESSAGE_ID:
                    case NmeaException.ErrorCode.UNKNOWN_TALKER_ID:
                        {
                            _Model.AddUnknownMessageID(e.CurrentLine, tmp.NmeaData[0].ToString());
                            break;
                        }
                    case NmeaException.ErrorCode.BAD_GSV_SENTENCE_ID:
                    case NmeaException.ErrorCode.DUPLICATED_GSV_SENTENCE_ID:
                        {
                            _Model.AddGSVError(e.CurrentLine, tmp);
                            break;
                        }
                    default:
                        {
                            _ErrorList.Add(new Error(e.CurrentLine, e.Ex));
                            break;
                        }
                }
            }
            else
            {
                _ErrorList.Add(new Error(e.CurrentLine, e.Ex));
            }
        }

        private void _Parser_Paused(object sender, ParserEventArgs e)
        {
            Logger.Instance.Fatal("NMEA Parser paused");
        }

        private void _Parser_Started(object sender, ParserEventArgs e)
        {
            Logger.Instance.Info("Start NMEA Parser");
            _StartTime = DateTime.Now;
        }

        private TimeSpan GetETA(uint currentLine, uint numberOfLines)
        {
            TimeSpan elapsedTime = DateTime.Now - _StartTime;
            long eta = (elapsedTime.Ticks / currentLine) * (numberOfLines - currentLine);
            if (_ETAs.Count > 99)
            {
                _ETAs.RemoveAt(0);
            }
            _ETAs.Add(eta);
            long avg = 0;
            for (short i = 0; i < _ETAs.Count; i++)
            {
                avg += _ETAs[i];
            }
            avg /= _ETAs.Count;
            return TimeSpan.FromTicks(avg);
        }

        /// <summary>
        /// Set parameters for the template to be rendered
        /// </summary>
        private object GetTemplateScope()
        {
            // The first GetReports call builds every report, so this scope must be built only
            // after parsing, once the model has its Log. viewTitle uses the input name without its
            // extension, for example Diagnosis - run1.
            return new
            {
                Reports = _Model.GetReports(),
                Filename = new
                {
                    Name = _InputFilePath
                },
                Format = new
                {
                    IncludeStyleSheet = Properties.Resources.Diagnosis_stylesheet,
                    IncludeJs = Properties.Resources.dygraph_combined,
                    IncludeJsScript = Properties.Resources.diagnosis_main_script
                },
                LoadImage = BitmapUtils.ToBase64(Properties.Resources.loading),
                ErrorList = _ErrorList,
                viewTitle = "Diagnosis - " +Path.GetFileNameWithoutExtension(_InputFilePath),
            };
        }

        /// <summary>
        /// Exposes the current file's warning table to the model's Events report.
        /// </summary>
        public IHTMLRenderer ErrorList
        {
            get
            {
                return _ErrorList;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_Parser != null)
            {
                _Parser.Dispose();
            }
        }

        #endregion
    }
}
