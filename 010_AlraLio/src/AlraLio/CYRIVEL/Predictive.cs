/*
 * Runs a predictive GNSS assistance job for one device as a state machine that downloads a seed,
 * converts it and sends it to the receiver. Task_main loops over states. In each pass it runs one
 * step of Task_Download, Task_Convert or Task_SendToDevice on a long-running task and awaits its
 * StateStatus; WAITING makes the loop run the same step again. The download first asks the device
 * for a password by an NMEA command and receives it through registered service-data handlers. It
 * then fetches the seed over HTTP, as a V7 query URL or a V8 request with a JSON body and
 * authorization header. Sending queues the converted NMEA lines and hands them to the device one
 * at a time: SatSeedResponse dequeues a line on each OK answer and counts retries on errors, with
 * shared state guarded by _task_send_locker.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlraLio.Compression;
using AlraLio.Utils;
using Tools;
using GNSSStationCore;
using MapLibrary;

namespace AlraLio.CYRIVEL
{
	using CYRIVEL_RcvPasswordGenEventArgs = GNSSStationCore.CYRIVEL_RcvPasswordGenEventArgs;
	using CYRIVEL_SatSeedEventArgs = GNSSStationCore.CYRIVEL_SatSeedEventArgs;

	public class Predictive : CYRIVEL_Task
	{
		/// <summary>
		/// Shared by all instances; used for the informational JSON payload log and the
		/// unknown-product error in build_authorization_request.
		/// </summary>
		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.ASSISTED, (int)ApplicationSystem.ID.PREDICTIVE, Vortex.Collect);

        /// <summary>
        /// Together with rt_req_msg_body_end and rt_req_msg_separator, forms the V8 request body
        /// built by build_constellation_param: this start, one separator-formatted label per
        /// constellation, then the end.
        /// </summary>
        public static string rt_req_msg_body_start = "[ { \"ee\": {\"version\": 8, \"constellations\": [ ";
        public static string rt_req_msg_body_end = "], \"seedAge\": 0} } ]";
		/// <summary>
		/// Composite format string; {0} receives a label from DConstellationLabelAGPS, so GPS
		/// yields "gps" followed by a comma and a space.
		/// </summary>
		public static string rt_req_msg_separator = "\"{0}\", ";
        /// <summary>
        /// Labels placed in the V8 JSON body; a constellation not listed here makes
        /// build_constellation_param throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<AGPSConverter.Constellation, string> DConstellationLabelAGPS = new Dictionary<AGPSConverter.Constellation, string>
        {
            { AGPSConverter.Constellation.GPS,      "gps" },
            { AGPSConverter.Constellation.GLONASS,  "glonass" },
            { AGPSConverter.Constellation.GALILEO,  "galileo" },
            { AGPSConverter.Constellation.BEIDOU,   "beidou" }            
        };
        private PredictiveConfig.ProcotolVersion _PGPSVersion;

        /// <summary>
        /// Stage states sit at 10 to 12, apart from the control states 0 to 3; _state stores them
        /// as int in the base State.
        /// </summary>
        public enum EState
		{
			STOP = 0,
			START = 1,
			ERROR = 2,
			FINISH = 3,
			DOWNLOAD_SEED = 10,
			CONVERT_SEED = 11,
			SEND_SEED = 12
		}

		/// <summary>
		/// Result of one step of a stage: WAITING asks Task_main to run the same step again, and
		/// UNKNOWN marks a stage not yet entered.
		/// </summary>
		private enum StateStatus
		{
			SUCCESS = 0,
			ERROR,
			WAITING,
			UNKNOWN
		}

		/// <summary>
		/// BUSY from the moment a line is handed to the device until SatSeedResponse receives the
		/// answer for it.
		/// </summary>
		private enum SenderStatus
		{
			BUSY = 0,
			IDLE
		}

		/// <summary>
		/// Typed view over the base class's integer State, so every transition is visible through
		/// the base State.
		/// </summary>
		private EState _state
		{
			get { return (EState)State; }
			set { State = (int)value; }
		}

		private PredictiveConfig _config;

		private string _device;
        /// <summary>
        /// Empty until a password-reply handler stores the device's answer; Task_Download treats
        /// empty as still waiting.
        /// </summary>
        private string _password = "";
        /// <summary>
        /// Filled only by the V8 password reply and sent as dId in the authorization header.
        /// </summary>
        private string _productID = "";


        private string AUTHORIZATION_HEADER = "Authorization: RXN-SP cId=";
        private string CONTENT_TYPE_HEADER = "Content-Type: application/json";
        private const string RXN_HOST = "ixviro-3.pgps.gpstream.net";
		private const int RXN_PORT = 9280;

        private const string RXN_RT_SERVER_URL = "api.location.io";
        private const int RXN_RT_SERVER_PORT = 80; 
        private const string RXN_RT_SERVER_REQUEST = "/rxn-api/locationApi";


        private const String RXN_VENDOR_ID = "YOUR_RXN_VENDOR_ID";
		private const String RXN_MODEL_ID = "TODO";

        private const String RXN_VENDOR_ID_V8_TESEOIII = "YOUR_RXN_VENDOR_ID_V8_TESEOIII";
        private const String RXN_VENDOR_ID_V8_LIV = "YOUR_RXN_VENDOR_ID_V8_LIV";
        private const String RXNV8_MODEL_ID = "rxnrequest";

        private const String RXN_DEVICE_ID = "YOUR_RXN_DEVICE_ID";
		private const int RXN_SEED_TYPE = 14;
		private const String RXN_BASE_PATH = "/grnserver/RXNPredictedData";
		private const string USER_AGENT = "RXN_API_Client";

        // Download task
        private bool _task_dl_passwordRequested = false;
		/// <summary>
		/// Set by ReceivePasswordGenError; makes the next Task_Download step fail instead of
		/// waiting.
		/// </summary>
		private bool _task_dl_passwordGenError = false;
		/// <summary>
		/// DateTimeUtils timestamp of the password request, used for the 60-unit wait limit; -1
		/// until a request is sent.
		/// </summary>
		private long _task_dl_passwordRequestTimestamp = -1;

        // Send seed task
		private Queue<String> _task_send_nmeaScript;
        /// <summary>
        /// Error answers received for the current head line; reset to 0 when the line is accepted.
        /// </summary>
        private int _task_send_nmeaScriptLineTries = 0;
		/// <summary>
		/// Raised by SatSeedResponse when a line fails more than MAX_RETRY times, so the next send
		/// step returns ERROR.
		/// </summary>
		private bool _task_send_error = false;
		private bool _task_send_nmeaScriptRead = false;
		private SenderStatus _task_send_senderStatus = SenderStatus.IDLE;
		/// <summary>
		/// -1 until the first line is sent; Task_SendToDevice fails when the elapsed difference
		/// exceeds 120.
		/// </summary>
		private long _task_send_lastSendTimestamp = -1;
		private int _task_send_count = 0;
		/// <summary>
		/// Created on entering SEND_SEED and disposed on its success; guards the queue, sender
		/// status and retry count shared between the send step and the device-answer callback.
		/// </summary>
		private Mutex _task_send_locker = null;

        /// <summary>
        /// Limit for error answers per line, checked in SatSeedResponse and in the seed-cancelling
        /// branch of _sendNmeaFile.
        /// </summary>
        private const int MAX_RETRY = 3;

		/// <summary>
		/// Requires a configuration; the device name may still be set later through SetDevice.
		/// </summary>
		public Predictive(PredictiveConfig config, string device) : base("Predictive")
		{
			if (config == null) throw new ArgumentNullException("config");

			_config = config;
			_device = device;
        }

        /// <summary>
        /// Leaves both unset; SetConfiguration must be called before Start, which rejects a null
        /// configuration, and SetDevice before any step that talks to the device.
        /// </summary>
        public Predictive() : base("Predictive")
        {
            _config = null;
            _device = null;
        }

        /// <summary>
        /// Rejected while IsRunning is true, which keeps a running job's configuration fixed across
        /// its stages.
        /// </summary>
        public void SetConfiguration(PredictiveConfig config)
		{
			if (this.IsRunning)
			{
				throw new InvalidOperationException("Worker is running, can't update the configuration while running.");
			}

			_config = config;
		}

	
		public void SetDevice(string device)
		{
			if (this.IsRunning)
			{
				throw new InvalidOperationException("Worker is running, can't update the device while running.");
			}

			_device = device;
		}

		/// <summary>
		/// Checks the configuration before handing over to the base Start; the device is not
		/// checked here.
		/// </summary>
		public override void Start(CancellationTokenSource cts = null)
		{
			if (_config == null)
				throw new ArgumentNullException("Configuration is not set.", "_config");
			
			base.Start(cts);
		}

		/// <summary>
		/// Each pass first picks the next state from the status of the last step, then, after
		/// honouring cancellation, runs the action of the new state. For example, after a download
		/// step returns WAITING the state stays DOWNLOAD_SEED and Task_Download runs again; SUCCESS
		/// moves to CONVERT_SEED; ERROR or UNKNOWN routes to ERROR, whose action chooses the state
		/// that follows from the latest error. The loop ends once the state is STOP.
		/// </summary>
		protected override async void Task_main()
		{
			// A status stays UNKNOWN until its stage has run once; the action switch uses UNKNOWN
			// to reset that stage's fields on first entry.
			StateStatus downloadStatus = StateStatus.UNKNOWN;
			StateStatus convertStatus = StateStatus.UNKNOWN;
			StateStatus sendStatus = StateStatus.UNKNOWN;

			// Taken from the reported error's continueWithState; STOP unless an error asks for
			// another state.
			EState stateAfterLastError = EState.STOP;
			Task<StateStatus> currentTask = null;
			// initialize task
			_state = EState.START;
			FireStartEv();
            FireUpdateEv("Use {0} date and {1} time: {2:dd/MM/yyyy HH:mm:ss}", _config.UseCurrentDate ? "current" : "custom", _config.UseCurrentTime ? "current" : "custom", _config.SeedTime);

            do
            {
				switch (_state)
				{
					case EState.START:
						_state = EState.DOWNLOAD_SEED;
					break;

					case EState.DOWNLOAD_SEED:

						switch (downloadStatus)
						{
							case StateStatus.SUCCESS:
								_state = EState.CONVERT_SEED;
							break;

							case StateStatus.WAITING:
								_state = EState.DOWNLOAD_SEED;
							break;

							case StateStatus.UNKNOWN:
							default:
								_state = EState.ERROR;
							break;
						}

					break;

					case EState.CONVERT_SEED:

						switch (convertStatus)
						{
							case StateStatus.SUCCESS:
								_state = EState.SEND_SEED;
							break;

							default:
								_state = EState.ERROR;
							break;
						}

					break;
					
					case EState.SEND_SEED:
						switch (sendStatus)
						{
							case StateStatus.SUCCESS:
								// The mutex and the answer callback belong to the send stage, so
								// both are released before moving to FINISH.
								if (_task_send_locker != null)
								{
									_task_send_locker.Dispose();
									_task_send_locker = null;
								}
							
								((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(SatSeedResponse);
								_state = EState.FINISH;
							break;

							case StateStatus.WAITING:
								_state = EState.SEND_SEED;
							break;

							case StateStatus.UNKNOWN:
							default:
								_state = EState.ERROR;
							break;
						}
					break;

					case EState.FINISH:
						_state = EState.STOP;
					break;

					// The ERROR action in the previous pass has already set stateAfterLastError.
					case EState.ERROR:
						_state = stateAfterLastError;
					break;

					case EState.STOP:
						break;
				}

				// Cancellation overrides any transition, so the action switch lands on STOP and
				// detaches the seed callback.
				if (_schedulerCancellation.IsCancellationRequested)
				{
					_state = EState.STOP;
				}

				switch (_state)
				{
					case EState.START:
						log.SetWarning("Execute START action in Predictive worker. Should not happen normally.");
					break;

					case EState.DOWNLOAD_SEED:
						// When the option excludes download, the stage counts as done and the next
						// pass moves on.
						if (AGPSConverter.SeedOption.IsDownload(_config.Option))
						{
                            
                            // First entry only: clear the password state so that a new request is
                            // sent.
                            if (downloadStatus == StateStatus.UNKNOWN)
							{
								FireUpdateEv("\r\nEnter state: Download seed\r\n**************************");
								_task_dl_passwordRequested = false;
								_task_dl_passwordRequestTimestamp = -1;
								_task_dl_passwordGenError = false;
                                _password = "";
							}

							// The step runs on its own long-running task while this method awaits
							// its status, so blocking downloads and sleeps inside the step happen
							// on that task.
							currentTask = new Task<StateStatus>(Task_Download, TaskCreationOptions.LongRunning);
							currentTask.Start();

							downloadStatus = await currentTask;
						}
						else
						{
							downloadStatus = StateStatus.SUCCESS;
						}
					break;

					case EState.CONVERT_SEED:
						if (AGPSConverter.SeedOption.IsConvert(_config.Option))
						{
							FireUpdateEv("\r\nEnter state: Convert seed\r\n**************************");

							currentTask = new Task<StateStatus>(Task_Convert, TaskCreationOptions.LongRunning);
							currentTask.Start();

							convertStatus = await currentTask;
						}
						else
						{
							convertStatus = StateStatus.SUCCESS;
						}
						break;

					case EState.SEND_SEED:
						if (AGPSConverter.SeedOption.IsSend(_config.Option))
						{
							// Send state is reset and SatSeedResponse registered before the first
							// line goes out, so the first device answer reaches the handler.
							if (sendStatus == StateStatus.UNKNOWN)
							{
								FireUpdateEv("\r\nEnter state: Send seed\r\n**************************");

								_task_send_nmeaScriptRead = false;
								_task_send_count = 0;
								_task_send_error = false;
								_task_send_lastSendTimestamp = -1;
								_task_send_nmeaScript = null;
								_task_send_nmeaScriptLineTries = 0;
								_task_send_senderStatus = SenderStatus.IDLE;
								_task_send_locker = new System.Threading.Mutex();
                                
								((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).RegisterServiceDataEvent(SatSeedResponse);
							}

							currentTask = new Task<StateStatus>(Task_SendToDevice, TaskCreationOptions.LongRunning);
							currentTask.Start();

							sendStatus = await currentTask;
						}
						else
						{
							sendStatus = StateStatus.SUCCESS;
						}
						break;

					case EState.FINISH:
						FireUpdateEv("Predictive GPS worker finish.");
						break;

					case EState.ERROR:
						// _errors is filled by PushError in the steps; when it is empty, a made-up
						// error with continueWithState STOP ends the job.
						CYRIVEL_Task.Error err = null;
						if (_errors != null && _errors.Count > 0)
						{
							err = _errors.Peek();
						}
						else
						{
							err = new CYRIVEL_Task.Error() { state = State, message = "Unknown error", exception = null, continueWithState = (int)EState.STOP };
						}

						stateAfterLastError = (EState)err.continueWithState;


						FireErrorEv(err.exception, "Message: {0}, State: {1}.", err.message, ((EState)err.state).ToString());
						break;

					case EState.STOP:
					default:
						// Detaching is attempted only on cancellation; failures are logged and do
						// not interrupt the shutdown.
						if(_schedulerCancellation.IsCancellationRequested)
						{
							FireUpdateEv("Cancel Predictive GPS worker.");
						
							try
							{
								IGNSSStationRover hw = GSM.Manager.GetRoverInterface(_device);
								if(hw != null)
								{
									((IGNSSStation)hw).UnRegisterServiceDataEvent(SatSeedResponse);
								}
							}
							catch (Exception ex) { log.SetError(ex); }
						}
						break;
				}
				
				// The task was already awaited, so Wait returns at once; disposing it before the
				// next pass leaves one task per step.
				if(currentTask != null) { currentTask.Wait(); currentTask.Dispose(); currentTask = null; }
            } while (_state != EState.STOP);

            // Reports success only when no error was pushed during the run.
            FireFinishEv(_errors.Count == 0);
		}

        /// <summary>
        /// One step of the download stage, run repeatedly by Task_main while it returns WAITING. It
        /// skips everything if a non-empty seed file already exists. Otherwise it sends the
        /// password request once, then polls for the reply, failing after the 60-unit limit or on a
        /// generation error. Once a password is present it downloads the seed with the V7 or V8
        /// method.
        /// </summary>
        private StateStatus Task_Download()
		{
			// Look for a seed file on the local disk, if present prevent downloading a new one
			try
			{
				String filename = _getSeedFilename();
				if (File.Exists(filename) && new FileInfo(filename).Length > 0)
				{
					FireUpdateEv("Binary seed file {0} exists. Skip download.", filename);
					return StateStatus.SUCCESS;
				}

                // Request password for the service if it was not already done
                if (!_task_dl_passwordRequested)
                {
                    FireUpdateEv("Request password for download.");

                    // _requestPassword returns false only for a V8 product it does not recognise.
                    if (!_requestPassword())
                    {
                        base.PushError("Product type is unkwown !");
                        return StateStatus.ERROR;
                    }

                    _task_dl_passwordRequested = true;
                    _task_dl_passwordRequestTimestamp = DateTimeUtils.ToTimestamp(DateTime.Now);
                }

                // Wait for password, send a timeout error if not received
                if (_password == "")
                {
                    // Elapsed DateTimeUtils difference above 60 since the request ends the wait
                    // with an error.
                    if (_task_dl_passwordRequested && (DateTimeUtils.ToTimestamp(DateTime.Now) - _task_dl_passwordRequestTimestamp) > 60)
                    {
                        base.PushError("Timeout while requesting password from board");
                        return StateStatus.ERROR;
                    }

                    if (_task_dl_passwordGenError)
                    {
                        base.PushError("Error while generating password on board.");
                        return StateStatus.ERROR;
                    }

                    return StateStatus.WAITING;
                }

                // Download the seed file
                switch(_config.Version)
                {
                    case PredictiveConfig.ProcotolVersion.V7:
                        if (!this._downloadBinarySeed())
                        {
                            return StateStatus.ERROR;
                        }
                        FireUpdateEv("Binary seed downloaded.");
                        break;

                    case PredictiveConfig.ProcotolVersion.V8:
                        if (!this._downloadBinarySeedV8())
                        {
                            return StateStatus.ERROR;
                        }
                        FireUpdateEv("Binary seed downloaded.");
                        break;

                    default:
                        FireUpdateEv("Version of SPGPS not supported");
                        return StateStatus.ERROR;
                }
				
				return StateStatus.SUCCESS;
			}
			catch (Exception e)
			{
				// Any exception, including one thrown out of a blocking web task, becomes a pushed
				// error and an ERROR status.
				PushError("Error while downloading seed", e);
				return StateStatus.ERROR;
			}
		}

		/// <summary>
		/// Runs with the seed folder as working directory and restores the previous one in finally,
		/// which also runs on the early returns below. A failed directory change only marks ERROR,
		/// so the file checks still run but the conversion is skipped.
		/// </summary>
		private StateStatus Task_Convert()
		{
			string currentDir = "";
			StateStatus retStatus = StateStatus.SUCCESS;

			try
			{
				// backup current directory and get in seed directory for conversion
				currentDir = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(_config.SeedFolderPath);

			}
			catch (Exception e)
			{
				PushError("Error while moving to seed directory.", e);
				retStatus = StateStatus.ERROR;
			}

			// Convert and save to options folder to prevent file deletion.
			try
			{
				String seedFilename = _getSeedFilename();
				if (!File.Exists(seedFilename))
				{
					StringBuilder sb = new StringBuilder("Seed file not found: " + seedFilename);
					PushError(sb.ToString());
					return StateStatus.ERROR;
				}

				FileInfo f = new FileInfo(seedFilename);
				// An empty seed file is deleted and the stage fails.
				if (f.Length > 0)
				{
					FireUpdateEv("Seed file found.");
				}
				else
				{
					File.Delete(seedFilename);
					return StateStatus.ERROR;
				}

				// Only V7 with GLONASS needs the broadcast RINEX file; a failed download leaves
				// the path empty, which _extractRinexFile then reports as a missing file.
				if (this._config.Constellations.Contains(AGPSConverter.Constellation.GLONASS) &&
					this._config.Version == PredictiveConfig.ProcotolVersion.V7)
				{
					String rinexFilePath = "";

					if (retStatus == StateStatus.SUCCESS) rinexFilePath = this._downloadRinexFile();
					if (rinexFilePath == "" && retStatus == StateStatus.SUCCESS) retStatus = StateStatus.ERROR;

					if (!this._extractRinexFile(rinexFilePath) && retStatus == StateStatus.SUCCESS) retStatus = StateStatus.ERROR;
				}


				if (retStatus == StateStatus.SUCCESS)
				{
					FireUpdateEv("Start convertion from binary to NMEA.");

					// Converts from the seed folder into NmeaFolderPath, using the configured
					// constellations, the GPS timestamp of SeedTime and the protocol version.
					AGPSConverter.Convert(_config.SeedFolderPath, _config.NmeaFolderPath,
											_config.Constellations, this._config.SeedTime.ToGPSTimestamp(),
											_config.Version);

					FireUpdateEv("Binary seed converted to NMEA script with success.");
				}
			}
			catch (Exception e)
			{
				PushError("Error while converting seed", e);
				retStatus = StateStatus.ERROR;
			}
			finally
			{
				try
				{
					// If currentDir was never captured it is still empty, and
					// Directory.SetCurrentDirectory throws for an empty path, landing in this
					// catch.
					Directory.SetCurrentDirectory(currentDir);
				}
				catch (Exception e)
				{
					PushError("Error while moving to default execution directory.", e);
					retStatus = StateStatus.ERROR;
				}
			}

			return retStatus;
		}

		/// <summary>
		/// One step of the send stage: loads the NMEA script on the first call, then either waits
		/// for the answer to the line in flight or sends the head line. It returns WAITING while a
		/// line is unanswered or lines remain. It returns ERROR when the error flag is set, sending
		/// fails, or more than 120 timestamp units pass since the last send. It returns SUCCESS
		/// once the queue is empty and the sender is IDLE, so an empty script succeeds at once.
		/// </summary>
		private StateStatus Task_SendToDevice()
		{
			try
			{
				// Read NMEA stuff from disk if not already done.
				if(!_task_send_nmeaScriptRead)
				{
					if(!_readNmeaFile())
					{
						return StateStatus.ERROR;
					}
				}

				if (_task_send_senderStatus == SenderStatus.BUSY) // feebacks are send asynchronously to string transmission
				{
					// Timeout if nothing has been send for the last 2 minutes
					if (DateTimeUtils.ToTimestamp(DateTime.Now) - _task_send_lastSendTimestamp > 120)
					{
						this.PushError("Timeout while sending seed to device");
						return StateStatus.ERROR;
					}

					return StateStatus.WAITING;
				}
				else
				{
					// _sendNmeaFile is called only when lines remain; it may sleep before sending
					// a retry.
					if (_task_send_error || (_task_send_nmeaScript.Count > 0 && !_sendNmeaFile()))
					{
						return StateStatus.ERROR;
					}

					if (_task_send_senderStatus == SenderStatus.BUSY || _task_send_nmeaScript.Count > 0)
					{
						// Timeout if nothing has been send for the last 2 minutes
						if (DateTimeUtils.ToTimestamp(DateTime.Now) - _task_send_lastSendTimestamp > 120)
						{
							this.PushError("Timeout while sending seed to device");
							return StateStatus.ERROR;
						}

						return StateStatus.WAITING;
					}
					else
					{
						FireUpdateEv("Seed sent with success.");
						return StateStatus.SUCCESS;
					}
				}
			}
			catch (Exception e)
			{
				PushError("Error while sending seed to device.", e);
				return StateStatus.ERROR;
			}
		}

		private StateStatus Task_RestartAGNSS()
		{
			return StateStatus.SUCCESS;
		}

		/// <summary>
		/// Loads the NMEA file into the queue, keeping only lines that start with '$' and
		/// rebuilding each with a freshly computed checksum.
		/// </summary>
		private bool _readNmeaFile()
		{
			String filename = _getNmeaFilename();
			if (!File.Exists(filename))
			{
				this.PushError("NMEA Seed not found: {0}", filename);
				return false;
			}

			FireUpdateEv("Parse NMEA script file: {0}", filename);

			if (_task_send_nmeaScript == null)
			{
				_task_send_nmeaScript = new Queue<string>(60);
			}
			else
			{
				_task_send_nmeaScript.Clear();
			}

			using (TextReader r = IOService.OpenReadOnlyText(filename, false))
			{
				try
				{
					String line = "";
					while ((line = r.ReadLine()) != null)
					{
						if (line.StartsWith("$"))
						{
							// Example: $PABC,1,2*5F loses '*', the two checksum characters, any
							// trailing quote or line end and the leading '$', giving PABC,1,2, and
							// is rebuilt as $PABC,1,2* plus the TDecodeNmea.calcCrc result and
							// \r\n.
							int index = line.IndexOf("*");
							line = line.Remove(index, 3).TrimEnd('"', '\r', '\n');
							line = line.Remove(0, 1);
							line = String.Format("${0}*{1}\r\n", line, TDecodeNmea.calcCrc(line));
							_task_send_nmeaScript.Enqueue(line);
						}
					}
				}
				catch(Exception e)
				{
					PushError("Error", e);
				}
			}

			// Marked as read so later send steps reuse the queue instead of reloading the file.
			_task_send_nmeaScriptRead = true;

			FireUpdateEv("OK");
			return true;
		}

		/// <summary>
		/// Sends the head line without removing it; SatSeedResponse removes it on an OK answer, so
		/// a rejected line goes out again on the next idle step. Returns true both after sending
		/// and when a line is still in flight.
		/// </summary>
		private bool _sendNmeaFile()
		{
			if(_task_send_nmeaScript == null || _task_send_nmeaScript.Count < 1)
			{
				this.PushError("No NMEA sentences to send.");
				return false;
			}

			// Checking IDLE and setting BUSY under the mutex keeps the answer callback from
			// changing the status between the check and the set.
			_task_send_locker.WaitOne();

			if (_task_send_senderStatus == SenderStatus.IDLE)
			{
				String line = _task_send_nmeaScript.Peek();

				_task_send_senderStatus = SenderStatus.BUSY;
				// Restarts the 120-unit limit in Task_SendToDevice.
				_task_send_lastSendTimestamp = DateTimeUtils.ToTimestamp(DateTime.Now);

				// Released before sleeping so the answer callback is not held up during the delay.
				_task_send_locker.ReleaseMutex();
				
				// wait before resend...
				if (_task_send_count > 0)
				{
					// A new line waits 3 seconds and a retry waits RetryDelay seconds. From two
					// error answers on (MAX_RETRY - 1 with MAX_RETRY 3), the sent copy has its
					// seed field replaced by 00 through _CancelSeedString, while the queued line
					// stays unchanged.
					if (_task_send_nmeaScriptLineTries == 0)
					{
						FireUpdateEv("\r\nSend command in 3 seconds:\r\n{0}", line);
						Thread.Sleep(3000);
					}
					else
					{
						if(_task_send_nmeaScriptLineTries >= (MAX_RETRY - 1))
						{
							line = _CancelSeedString(line);
							FireUpdateEv("\r\nWARNING: resend command with seed string equal to 00:\r\n{0}", line);
						}
						else
						{
							FireUpdateEv("\r\nResend command in {0} seconds - retry {1}/{2} :\r\n{3}", _config.RetryDelay, _task_send_nmeaScriptLineTries, MAX_RETRY, line);
						}
						Thread.Sleep(_config.RetryDelay * 1000);
					}
				}
				else
				{
					FireUpdateEv("Start sending NMEA sentences.\r\nSend command:\r\n{0}", line);
				}
				// If cancellation arrived during the sleep, the line is not sent but the status
				// stays BUSY; the next Task_main pass switches to STOP.
				_task_send_count++;

				// send, unless the job was stopped while waiting
				if (!_schedulerCancellation.IsCancellationRequested)
					GSM.GetProduct(_device).SendCtrlCommand(line);

			}
			else
			{
				_task_send_locker.ReleaseMutex();
			}

			return true;
		}

		/// <summary>
		/// Device callback for seed answers. Only HANDSHAKE events are considered, and an event
		/// carrying neither SAT_SEED nor SAT_SEEDV8 data is ignored. An OK answer removes the head
		/// line and resets its retry count. An error answer sets the sender IDLE so the same line
		/// is sent again, and raises _task_send_error after more than MAX_RETRY errors.
		/// </summary>
		private void SatSeedResponse(object sender, GNSSStationDataEvent evt)
		{
            // Ignore events without service data
			if (!evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
				return;

			// Get server data response
			CYRIVEL_SatSeedEventArgs result = (CYRIVEL_SatSeedEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SAT_SEED);
			if (result == null)
			{
				result = (CYRIVEL_SatSeedEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.SAT_SEEDV8);
				if (result == null)
				{
					return;
				}
			}

			lock (_task_send_locker)
			{
				if (result.success)
				{
					FireUpdateEv("Board answers OK.");

					_task_send_locker.WaitOne();
					_task_send_nmeaScript.Dequeue();
					_task_send_senderStatus = SenderStatus.IDLE;
					_task_send_nmeaScriptLineTries = 0;
					_task_send_locker.ReleaseMutex();
				}
				else
				{
					_task_send_locker.WaitOne();
					_task_send_senderStatus = SenderStatus.IDLE;
					_task_send_nmeaScriptLineTries++;
					_task_send_locker.ReleaseMutex();
	
					// Trace: error answers take the count to 1, 2 and 3 and keep retrying; the
					// fourth makes it 4, above MAX_RETRY, and stops sending.
					if (_task_send_nmeaScriptLineTries > MAX_RETRY)
					{
						PushError("Too much failure, stop sending NMEA.");
						_task_send_error = true;
					}
					else
					{
						FireUpdateEv("Board answers an error, retry...");
					}
				}
			}
		}

		/// <summary>
		/// Returns the local path of the compressed RINEX file named from SeedTime, downloading it
		/// only if it is not already in the seed folder; an empty string means failure.
		/// </summary>
		private String _downloadRinexFile()
		{
			int year = _config.SeedTime.Year;
			int DOY = _config.SeedTime.DayOfYear - 1;

			// Example: DayOfYear 10 with a year ending in 24 gives DOY 9 and brdc0090.24g.Z; the
			// same two year digits form the folder in the remote path.
			String filename = String.Format("brdc{0,-3:D3}0.{1,2}g.Z", DOY, year % 100);
			String fileURI = String.Format("ftp://cddis.gsfc.nasa.gov/gnss/data/daily/20{0,2}/brdc/{1}", year % 100, filename);

			String local_filename = Path.Combine(_config.SeedFolderPath, filename);
			if (File.Exists(local_filename))
			{
				FireUpdateEv("RINEX File found.");
				return local_filename;
			}

			FireUpdateEv("Download RINEX File: {0} from {1}", filename, fileURI);

            Progress<string> progress = new Progress<string>(txt => { FireUpdateEv(txt); });
            var webReq = new TWebReq(_schedulerCancellation, progress);
            // task.Result blocks this step until the transfer ends; -1 or a faulted task is
            // reported as failure, and the job's cancellation source is passed to TWebReq.
            var task = webReq.StartTaskDownloadFileAsync(fileURI, local_filename);
			try
			{
				if (task.Result == -1)
				{
					this.PushError("Error while downloading the RINEX file.");
					return "";
				}
			}
			catch (AggregateException e)
			{
				this.PushError("Error while downloading the RINEX file.", e);
				return "";
			}

			return local_filename;
		}

		/// <summary>
		/// Decompresses the RINEX archive into the seed folder unless the file named like it
		/// without its last extension is already there; a missing archive, including the empty path
		/// after a failed download, returns false.
		/// </summary>
		private bool _extractRinexFile(String rinexPath)
		{
			if (File.Exists(rinexPath))
			{
				String outputFilename = Path.Combine(_config.SeedFolderPath, Path.GetFileNameWithoutExtension(rinexPath));
				if (File.Exists(outputFilename))
				{
					FireUpdateEv("Unpacked RINEX file found.");
					return true;
				}
				else
				{
					try
					{
						SevenZipArchiver.extract(rinexPath, _config.SeedFolderPath);
					}
					catch (Exception e)
					{
						this.PushError(e.Message, e);
						return false;
					}
					FireUpdateEv("RINEX File decompressed.");
				}
			}
			else
			{
				this.PushError("Cannot find file: " + rinexPath);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces the last field of an NMEA sentence with 00 and recomputes the checksum; strings
		/// not starting with '$' come back unchanged.
		/// </summary>
		private String _CancelSeedString(String s)
		{
			if (!s.StartsWith("$"))
				return s;

			int lastSepIndex = s.LastIndexOf(",");
			int indexCksSeperator = s.IndexOf("*");
			// A last field of two characters or fewer, such as ,00*, leaves the sentence
			// unchanged.
			if ((indexCksSeperator - lastSepIndex) <= 3)
				return s;

			s = s.Remove(indexCksSeperator, 3).TrimEnd('"', '\r', '\n');				// remove checksum
			s = s.Remove(0, 1);																// remove first $
			int seedStringEndIndex = s.LastIndexOf(",");
			// Example: $PABC,5,A1B2C3*4D\r\n becomes PABC,5, here and is rebuilt as $PABC,5,00*
			// plus the computed checksum and \r\n.
			s = s.Remove(seedStringEndIndex + 1, s.Length - 1 - seedStringEndIndex);		// remove seed string
			StringBuilder sb = new StringBuilder(s);
			sb.Insert(0, "$").Append("00*").Append(TDecodeNmea.calcCrc(s)).Append("\r\n");
			return sb.ToString();
		}

		/*
         * <scheme>://<user>:<password> @<host>:<port>/<path>;<params>?<query>#<fragment>
         */
		private String _buildDownloadURI()
		{
			// V7 seed URL: the fixed host, port and path plus a query carrying the received
			// password, so it is built only after the password arrives.
			UriBuilder uB = new UriBuilder();
			uB.Scheme = "http";
			uB.Host = Predictive.RXN_HOST;
			uB.Port = Predictive.RXN_PORT;
			uB.Path = Predictive.RXN_BASE_PATH;
			uB.Query = _buildDownloadQuery();

			return uB.ToString();
		}

        private String _buildDownloadURIV8()
        {
            // The V8 URL has no query; credentials travel in the Authorization header and
            // constellations in the JSON body.
            UriBuilder uB = new UriBuilder();
            uB.Scheme = "http";
            uB.Host = Predictive.RXN_RT_SERVER_URL;
            uB.Port = Predictive.RXN_RT_SERVER_PORT;
            uB.Path = Predictive.RXN_RT_SERVER_REQUEST;

            TSConsole.WriteLine("URI: {0}", uB.ToString());

            return uB.ToString();
        }


        /// <summary>
        /// The query holds fixed parameters, the vendor, model and device identifiers, and
        /// _password.
        /// </summary>
        private String _buildDownloadQuery()
		{
			StringBuilder sb = new StringBuilder();
			long seedTimestamp = _config.SeedTime.ToGPSTimestamp();

			sb.Append("seedAge=");
			sb.Append("0");
			sb.Append("&version=5");
			sb.Append("&mask=1073741824");
			sb.Append("&cId=");
			sb.Append(Predictive.RXN_VENDOR_ID);
			sb.Append("&mID=");
			sb.Append(Predictive.RXN_MODEL_ID);
			sb.Append("&un=");
			sb.Append(Predictive.RXN_DEVICE_ID);
			sb.Append("&pw=");
			sb.Append(_password);
			sb.Append("&seedType=");
			sb.Append(Predictive.RXN_SEED_TYPE);
			sb.Append("&constType=3");

			return sb.ToString();
		}

		/// <summary>
		/// Sends the password-generation command built from the GPS timestamp of SeedTime and
		/// registers the matching reply handler before sending, so the answer reaches it. V7 uses
		/// the vendor and device IDs; V8 picks the vendor ID from the product ID and returns false,
		/// sending nothing, for any other product.
		/// </summary>
		private bool _requestPassword()
		{
			long seedTimestamp = _config.SeedTime.ToGPSTimestamp();
            string cmd;

            if (_config.Version == PredictiveConfig.ProcotolVersion.V7)
            {
                cmd = String.Format("$PSTMSTAGPSPASSGEN,{0},{1},{2}", seedTimestamp, Predictive.RXN_VENDOR_ID, Predictive.RXN_DEVICE_ID);
                // The checksum is computed over the command without its leading '$', then appended
                // after '*' together with \r\n.
                cmd = String.Format("{0}*{1}\r\n", cmd, TDecodeNmea.calcCrc(cmd.Substring(1)));

                ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).RegisterServiceDataEvent(ReceivePasswordV7);
                GSM.GetProduct(_device).SendCtrlCommand(cmd);

                return true;
            }
            else
            {
                cmd = "";
                if (GSM.GetProduct(_device).GetProductID() == ST_Product.product.TESEO3_LIV)
                {
                    cmd = string.Format("$PSTMSTAGPS8PASSGEN,{0},{1},{2}", seedTimestamp, Predictive.RXN_VENDOR_ID_V8_LIV, Predictive.RXNV8_MODEL_ID);
                }
                else if (GSM.GetProduct(_device).GetProductID() == ST_Product.product.TESEO3_STA8090 || GSM.GetProduct(_device).GetProductID() == ST_Product.product.TESEO3_STA8089)
                {
                    cmd = String.Format("$PSTMSTAGPS8PASSGEN,{0},{1},{2}", seedTimestamp, Predictive.RXN_VENDOR_ID_V8_TESEOIII, Predictive.RXNV8_MODEL_ID);
                }
                else
                {
                    return false;
                }
                cmd = String.Format("{0}*{1}\r\n", cmd, TDecodeNmea.calcCrc(cmd.Substring(1)));
                
                ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).RegisterServiceDataEvent(ReceivePasswordV8);
                GSM.GetProduct(_device).SendCtrlCommand(cmd);

                return true;
            }
        }

        /// <summary>
        /// Ignores events without PASSWORD_STAPGSV8 data; otherwise routes the answer to the
        /// success or error handler, both of which detach the reply handlers.
        /// </summary>
        private void ReceivePasswordV8(object sender, GNSSStationDataEvent evt)
        {
            if (!evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
                return;

            CYRIVEL_RcvPasswordGen8EventArgs result = (CYRIVEL_RcvPasswordGen8EventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGSV8);
            if (result != null)
            {
                if (result.success)
                {
                    this.ReceivePasswordGen8(this, result);
                }
                else
                {
                    this.ReceivePasswordGenError(this, result);
                }
            }
        }

        /// <summary>
        /// V7 counterpart reading PASSWORD_STAPGS data; a null result means the event was not the
        /// password reply.
        /// </summary>
        private void ReceivePasswordV7(object sender, GNSSStationDataEvent evt)
		{
			if (!evt.EventList.Contains(GNSSStationDataEvent.DataEventType.HANDSHAKE))
				return;

			CYRIVEL_RcvPasswordGenEventArgs result = (CYRIVEL_RcvPasswordGenEventArgs)GSM.GetMD_Product(evt.DeviceName).GetData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGS);
			if (result != null)
			{
				if (result.success)
				{
					this.ReceivePasswordGen(this, result);
				}
				else
				{
					this.ReceivePasswordGenError(this, result);
				}
			}
		}

		/// <summary>
		/// Stores the password that ends the wait in Task_Download and detaches the V7 handler so
		/// later events are not parsed as replies.
		/// </summary>
		private void ReceivePasswordGen(object sender, CYRIVEL_RcvPasswordGenEventArgs e)
		{
			this._password = e.password;
			FireUpdateEv("Password received.");

			((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(ReceivePasswordV7);
		}

        /// <summary>
        /// Also stores the product ID that build_authorization_request sends as dId.
        /// </summary>
        private void ReceivePasswordGen8(object sender, CYRIVEL_RcvPasswordGen8EventArgs e)
        {
            this._password = e.password;
            this._productID = e.productID;
            FireUpdateEv("Password for RT GPS assistance received.");

            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(ReceivePasswordV8);
        }


        /// <summary>
        /// Detaches both handlers, since either version may have been registered.
        /// </summary>
        private void ReceivePasswordGenError(object sender, EventArgs e)
		{
			this._task_dl_passwordGenError = true;
			((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(ReceivePasswordV7);
            ((IGNSSStation)GSM.Manager.GetRoverInterface(_device))?.UnRegisterServiceDataEvent(ReceivePasswordV8);
        }

		/// <summary>
		/// Any version other than V7 uses the V8 naming; Task_Download, Task_Convert and both
		/// download methods rely on this same name.
		/// </summary>
		private String _getSeedFilename()
		{
            if (_config.Version == PredictiveConfig.ProcotolVersion.V7)
            {
                return AGPSConverter.GetSeedFilename(_config.SeedFolderPath, _config.Constellations, _config.SeedTime.ToGPSTimestamp());
            }
            else
            {
                return AGPSConverter.GetSeedFilenameV8(_config.SeedFolderPath, _config.Constellations, _config.SeedTime.ToGPSTimestamp());
            }
        }

		/// <summary>
		/// Path in NmeaFolderPath that _readNmeaFile loads, keyed by the configured constellations
		/// and the GPS timestamp of SeedTime.
		/// </summary>
		private String _getNmeaFilename()
		{
			return AGPSConverter.GetNMEASeedFilename(_config.NmeaFolderPath, _config.Constellations, _config.SeedTime.ToGPSTimestamp());
        }

        /// <summary>
        /// V8 seed request: builds the authorization header, which fails for unknown products, then
        /// hands TWebReq the URL, the JSON constellation body, the seed filename, the two extra
        /// headers and USER_AGENT, blocking on the result; -1 or an AggregateException is reported
        /// as failure.
        /// </summary>
        private bool _downloadBinarySeedV8()
        {
            String fileUri = _buildDownloadURIV8();
            String filename = _getSeedFilename();


            String strAuthentRequest = build_authorization_request();
            if (strAuthentRequest == null)
            {
                this.PushError("Product is unknown !");
                return false;
            }
            List<string> additionalHttpHeader = new List<string>()
            {
                strAuthentRequest,
                CONTENT_TYPE_HEADER
            };

            Progress<string> progress = new Progress<string>(txt => { FireUpdateEv(txt); });
            var webReq = new TWebReq(_schedulerCancellation, progress);

            FireUpdateEv("Server request in progress ......");

            var task = webReq.StartTaskUploadFileAsync(fileUri, build_constellation_param(), filename, additionalHttpHeader, USER_AGENT);

            try
            {
                if (task.Result == -1)
                {
                    this.PushError("Error while downloading the RT data");
                    return false;
                }
            }
            catch (AggregateException e)
            {
                this.PushError("Error while downloading the RT data.", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With DefaultConstellations set, the list is GPS then GLONASS, giving "gps", "glonass",
        /// between the fixed start and end; otherwise each configured constellation is labelled in
        /// list order.
        /// </summary>
        public string build_constellation_param()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(rt_req_msg_body_start);

            List<AGPSConverter.Constellation> constellationList;
            // Force constellation to GPS+GLONASS only for RT GPS service
            if (_config.DefaultConstellations)
            {
                constellationList = new List<AGPSConverter.Constellation>();
                constellationList.Add(AGPSConverter.Constellation.GPS);
                constellationList.Add(AGPSConverter.Constellation.GLONASS);
            }
            else
            {
                constellationList = this._config.Constellations;
            }

            foreach (var c in constellationList)
            {
                sb.Append(String.Format(rt_req_msg_separator, DConstellationLabelAGPS[c]));
            }

            sb.Append(rt_req_msg_body_end);
            log.SetInfo("RTAGPS JSON format payload: {0}", sb.ToString());

            return sb.ToString();
        }
        
        /*
        GET /rxn-api/locationApi HTTP/1.1
        Content-Type: application/json
        Authorization: RXN-SP cId=${cid},dId=${did},mId=${mid},pw=${passwd}
        */
        public string build_authorization_request()
        {
            // Picks the vendor ID from the device's product ID and returns null for other
            // products. The result has the form Authorization: RXN-SP
            // cId=<vendor>,dId=<productID>,mId=rxnrequest,pw=<password>, so it needs the V8
            // password reply first.
            System.Text.StringBuilder sb   = new System.Text.StringBuilder();
            
            string CID = "";
            if(((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetProductInterface().GetProductID() == ST_Product.product.TESEO3_LIV)
            {
                CID = Predictive.RXN_VENDOR_ID_V8_LIV;
            }
            else if (((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetProductInterface().GetProductID() == ST_Product.product.TESEO3_STA8089 || ((IGNSSStation)GSM.Manager.GetRoverInterface(_device)).GetProductInterface().GetProductID() == ST_Product.product.TESEO3_STA8090)
            {
                CID = Predictive.RXN_VENDOR_ID_V8_TESEOIII;
            }
            else
            {
                Predictive.log.SetError("Product is unknown");
                return null;
            }

            sb.Append(AUTHORIZATION_HEADER).Append(CID) 
                                            .Append(",dId="     ).Append(_productID) 
                                            .Append(",mId="     ).Append(Predictive.RXNV8_MODEL_ID)
                                            .Append(",pw="      ).Append(_password);

            TSConsole.WriteLine("SGPS authorization request ");

            return sb.ToString();
        }
        
        /// <summary>
        /// V7 seed download: a request on the query URL saved under the seed filename, blocking on
        /// the task; -1 or an AggregateException is reported as failure.
        /// </summary>
        private bool _downloadBinarySeed()
		{
			String fileUri = _buildDownloadURI();
			String filename = _getSeedFilename();

            Progress<string> progress = new Progress<string>(txt => { FireUpdateEv(txt); });
            var webReq = new TWebReq(_schedulerCancellation, progress);
            var task = webReq.StartTaskDownloadFileAsync(fileUri, filename);

			try
			{
				if (task.Result == -1)
				{
					this.PushError("Error while downloading the binary seed.");
					return false;
				}
			}
			catch (AggregateException e)
			{
				this.PushError("Error while downloading the binary seed.", e);
				return false;
			}

			return true;
		}
	}
}
