using System;
using System.Threading;
using System.IO;
using System.IO.Ports;
using Tools;

namespace GNSSStationCore
{
	[Serializable]
	public class TPort : TSerialSettings, IDisposable
	{
		public enum EnumData
		{
			E_CTRL_PORT = 0,
			E_DEBUG_PORT,
			E_OPEN_PORT_INFO,
			E_CLOSE_PORT_INFO,
			E_OPEN_PORT_ERROR,
			E_CLOSE_PORT_ERROR,
		};
		/// <summary>
		/// Indexed by EnumData, so entries must stay in the same order as the enum members.
		/// </summary>
		public static string[] vecData =
		{
			"Control",
			"Debug",
			"Open Port:[{0}] ",
			"Close Port:[{0}] ",
			"Exception on open port [{0}]: {1}",
			"Exception on close port [{0}]: {1}",
		};
		[NonSerialized]
		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.DRIVER, (int)ApplicationSystem.ID.SERIAL_PORT, new Action<ApplicationSystem.Information>(Vortex.Collect));
		private Action<byte[], ulong> Streamout;
		// Attempt to close only when this "global" variable is true.
		[NonSerialized]
		private bool AttemptClose;
		// Objects locks are normally used in multithreaded environment
		// to synchronize access to a given object. This prevents the comm
		// event handler from closing the serial port while bytes from a
		// received message are being processed.
		private object thislock;			//thread synchronization object
		private bool disposed;
		[NonSerialized]
		private SerialPort _serialPort;

		public TPort(string strPortName): base(strPortName)
		{
			thislock = new object();
			_serialPort = new SerialPort();
		}
		public TPort(string strNameComIn, string strBaudRateIn, string strDataBitsIn, string strParityIn, string strStopBitsIn, string strReadTimeoutIn, bool DTRIn) : base (strNameComIn,  strBaudRateIn,  strDataBitsIn,  strParityIn,  strStopBitsIn,  strReadTimeoutIn,  DTRIn)
		{
			thislock = new object();
			_serialPort = new SerialPort();
		}

		public SerialPort SerialPortInstance
		{
			get { return _serialPort; }
			set { _serialPort = value; }
		}

		public string InfoSerial
		{
			get { return string.Format("{0} br:{1} Py:{2} Databits:{3} Stop:{4} rt:{5} wt:{6} hs:{7} dtr:{8} op:{9}",
			   _serialPort.PortName,
			   _serialPort.BaudRate,
			   _serialPort.Parity,
			   _serialPort.DataBits,
			   _serialPort.StopBits,
			   _serialPort.ReadTimeout,
			   _serialPort.WriteTimeout,
			   _serialPort.Handshake,
			   _serialPort.DtrEnable,
			   _serialPort.IsOpen); }
		}

		public TSerialSettings GetSettings
		{
			get
			{
				// Built from the live port, so after a stop it shows ReadTimeout as 20000, not the
				// configured value.
				return new TSerialSettings(
				_serialPort.PortName,
				_serialPort.BaudRate.ToString(),
				_serialPort.DataBits.ToString(),
				_serialPort.Parity.ToString(),
				_serialPort.StopBits.ToString(),
				_serialPort.ReadTimeout.ToString(),
				_serialPort.DtrEnable);
			}
		}

		private bool StartListeningForData()
		{
			bool bRes = true;

			_serialPort.PortName = StrNameCom;
			// A non-numeric baud rate or timeout throws here, before Open; StartReadPort's
			// catch-all turns that into false.
			_serialPort.BaudRate = Int32.Parse(StrBaudRate);
			_serialPort.Parity = Parity;
			_serialPort.DataBits = DataBits;
			_serialPort.StopBits = StopBits;
			_serialPort.ReadTimeout = Int32.Parse(StrReadTimeout);
			_serialPort.WriteTimeout = WriteTimeout;
			_serialPort.Handshake = Handshake;
			_serialPort.DtrEnable = bDTR;

			// Zero keeps the SerialPort's own threshold rather than setting it (Mono's setter throws).
			if (ReceivedByteThreshold != 0 && Type.GetType("Mono.Runtime") == null)
			{
				_serialPort.ReceivedBytesThreshold = ReceivedByteThreshold;
			}
			try
			{
				_serialPort.Open();
				// The stamp is seconds, seven fraction digits and offset, e.g. "07.1234567+02:00".
				log.SetInfo("{0} Open {1}", DateTime.Now.ToString("ss.fffffffK"), InfoSerial);
				// Mono's SerialPort never raises DataReceived: a thread polls the port instead
				if (Type.GetType("Mono.Runtime") != null)
					new Thread(pollDataReceived) { IsBackground = true }.Start();
			}
			catch (IOException ex)
			{
				log.SetError(ex);
				bRes = false;
			}
			return bRes;
		}

		private void CloseSerialOnExit()
		{
			try
			{
				_serialPort.Close();
			}
			catch (Exception)
			{
			}
		}

		public bool StopListeningForData()
		{
			lock (thislock)
			{
				// Remove the event handler for SerialPort.Received
				_serialPort.DataReceived -= new SerialDataReceivedEventHandler(objSerialPortCtrl_DataReceived);
			}
			// Reached after the handler is removed, so no new batch is delivered while the buffers
			// are discarded.
			if (_serialPort.IsOpen) // not already closed.
			{
				try
				{
					log.SetInfo("{0} Stop {1}", DateTime.Now.ToString("ss.fffffffK"), InfoSerial);
					_serialPort.DiscardInBuffer();
					_serialPort.DiscardOutBuffer();

					// The next lines set the port to close quickly
					// if it is busy with messages. This burns any messages.
					// This merely allows the port to close quickly to be
					// ready for the next comm session.
					if (Type.GetType("Mono.Runtime") == null)
						_serialPort.ReceivedBytesThreshold = 40000;
					_serialPort.ReadTimeout = 20000;

					// Close in separate thread
					ThreadStart threadstart = new ThreadStart(CloseSerialOnExit);
					Thread thread = new Thread(threadstart);
					thread.Start();
					// Returns before the close thread finishes, so IsOpen can still be true just
					// after this call.
					return true;
				}
				catch (IOException ex)
				{
					log.SetError(ex.ToString());
					return false;
				}
			}
			else
				return true;
		}

		public bool StartReadPort(Action<byte[], ulong> streamout)
		{
			try
			{
				Streamout = streamout;
				// Set event handlers
				_serialPort.DataReceived += new SerialDataReceivedEventHandler(objSerialPortCtrl_DataReceived);
				// Start read bits in serial port
			 	return StartListeningForData();
			}
			catch (Exception ex)
			{
				log.SetError(ex);
				return false;
			}				
		}

		public bool StopReadPort()
		{
			try
			{
				log.SetInfo("Stop {0}", InfoSerial);
				return StopListeningForData();

			}
			catch (Exception ex)
			{
				log.SetError(ex);
				return false;
			}

		}

		public bool OpenPort()
		{
			bool bRes = true;
			// An already open port is left with its current settings and reported as false.
			if (_serialPort.IsOpen)
			{
				return false;
			}

			_serialPort.PortName = StrNameCom;
			// Unlike the Open call below, a parse failure here is not caught and reaches the
			// caller.
			_serialPort.BaudRate = Int32.Parse(StrBaudRate);
			_serialPort.Parity = Parity;
			_serialPort.DataBits = DataBits;
			_serialPort.StopBits = StopBits;
			_serialPort.ReadTimeout = Int32.Parse(StrReadTimeout);
			_serialPort.WriteTimeout = WriteTimeout;
			_serialPort.Handshake = Handshake;
			_serialPort.DtrEnable = bDTR;

			if (ReceivedByteThreshold != 0 && Type.GetType("Mono.Runtime") == null)
			{
				_serialPort.ReceivedBytesThreshold = ReceivedByteThreshold;
			}

			// Zero keeps the SerialPort's default input buffer size.
			if (ReadBufferSize != 0)
			{
				_serialPort.ReadBufferSize = ReadBufferSize;
			}

			log.SetInfo("Serial port {0} input buffer size: {1} bytes", _serialPort.PortName, _serialPort.ReadBufferSize);

			try
			{
				_serialPort.Open();
			}
			catch (UnauthorizedAccessException ex)
			{
				log.SetError(ex.ToString());
				bRes = false;
			}
			catch (IOException ex)
			{
				log.SetError(ex);
				bRes = false;
			}
			catch (InvalidOperationException ex)
			{
				log.SetError(ex);
				bRes = false;
			}
			return bRes;
		}

		/// <summary>
		/// Closes on the calling thread, unlike StopListeningForData.
		/// </summary>
		public bool closePort()
		{
			bool bRes = true;
			try
			{
				if (_serialPort.IsOpen)
				{
					_serialPort.DiscardOutBuffer();
					_serialPort.DiscardInBuffer();
					_serialPort.ReadTimeout = 20000;
					_serialPort.Close();
				}
			}
			catch (Exception ex)
			{
				log.SetError(ex.ToString());
				bRes = false;
			}
			return bRes;
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls harmless; after disposal _serialPort is null.
			if (!this.disposed)
			{
				if (disposing)
				{
					if (_serialPort != null)
					{
						_serialPort.Dispose();
						_serialPort = null;
					}
				}
				disposed = true;
			}

		}

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable Members

		/// <summary>
		/// Calls objSerialPortCtrl_DataReceived while bytes wait in the port, until the port is closed.
		/// </summary>
		private void pollDataReceived()
		{
			try
			{
				while (_serialPort.IsOpen)
				{
					if (_serialPort.BytesToRead > 0)
						objSerialPortCtrl_DataReceived(_serialPort, null);
					else
						Thread.Sleep(10);
				}
			}
			catch (Exception)
			{
			}
		}

		private void objSerialPortCtrl_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			int iDataInBuffer = 0;
			int bytes = 1;
			try
			{
				AttemptClose = true;
				// Do not process if the port is closed.
				if (!_serialPort.IsOpen || Streamout == null) return;
				// Can be zero, giving an empty buffer; Read then returns zero and the callback is
				// skipped.
				bytes = _serialPort.BytesToRead;
				// Create temporary buffer to hold message.
				byte[] c = new byte[bytes];
				try
				{
					iDataInBuffer = _serialPort.Read(c, 0, bytes);
				}
				catch (IOException)
				{
				}

				// No bytes read? done.
				if (iDataInBuffer == 0)
				{
					AttemptClose = false;
					return;
				}

				// Put message into datastream.
				Streamout(c, (ulong)iDataInBuffer);

				AttemptClose = false;
			}
			catch (Exception)
			{
				AttemptClose = false;
			}
		}

	}
}
