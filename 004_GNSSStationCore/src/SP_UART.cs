/*
 * Wraps a serial port, held as a TPort that is built from the stored string settings each time the
 * port opens. StreamOpen passes the current read handler to TPort.StartReadPort, so incoming data
 * reaches consumers only through that callback, and the Read methods return 0. Because the
 * delegate value is passed at open time, RegisterReadEvent must be called before StreamOpen for
 * its handler to receive data. Writes go straight to the underlying SerialPort, and Hook switches
 * the RTS or DTR line. Open and close results are reported through ServiceEvent.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Tools;
using static Tools.ApplicationSystem;

namespace GNSSStationCore
{
	class SP_UART : StreamPort
	{
		private static ErrorIO log = new ErrorIO((int)GroupID.STREAMPORT, (int)ID.UART, Vortex.Collect);
		/// <summary>
		/// Null until the first StreamOpen; Hook does not check for null and relies on its catch to
		/// return false before then.
		/// </summary>
		private TPort UART;

		public string cfg_strNameComIn { get; private set; }
		public string cfg_strBaudRateIn { get; private set; }
		public string cfg_strDataBitsIn { get; private set; }
		public string cfg_strParityIn { get; private set; }
		public string cfg_strStopBitsIn { get; private set; }
		public string cfg_strReadTimeoutIn { get; private set; }
		public bool cfg_DTRIn { get; private set; }

		/// <summary>
		/// Builds the base with an empty name, while the settings constructor below names the port,
		/// and so its tag, after the COM port.
		/// </summary>
		public SP_UART(string strNameComIn, string strBaudRateIn, string strDataBitsIn, string strParityIn, string strStopBitsIn, string strReadTimeoutIn, bool DTRIn) : base("")
		{
			cfg_strNameComIn = strNameComIn;
			cfg_strBaudRateIn = strBaudRateIn;
			cfg_strDataBitsIn = strDataBitsIn;
			cfg_strParityIn = strParityIn;
			cfg_strStopBitsIn = strStopBitsIn;
			cfg_strReadTimeoutIn = strReadTimeoutIn;
			cfg_DTRIn = DTRIn;
		}

		public SP_UART(TSerialSettings SerialSettings) : base(SerialSettings.StrNameCom)
		{
			cfg_strNameComIn = SerialSettings.StrNameCom;
			cfg_strBaudRateIn = SerialSettings.StrBaudRate;
			cfg_strDataBitsIn = SerialSettings.StrDataBits;
			cfg_strParityIn = SerialSettings.StrParity;
			cfg_strStopBitsIn = SerialSettings.StrStopBits;
			cfg_strReadTimeoutIn = SerialSettings.StrReadTimeout;
			cfg_DTRIn = SerialSettings.bDTR;
		}

		public override bool StreamOpen()
		{
			bool result = false;
			try
			{
				// A new TPort is built on every open, replacing any previous one.
				UART = new TPort(cfg_strNameComIn, cfg_strBaudRateIn, cfg_strDataBitsIn, cfg_strParityIn, cfg_strStopBitsIn, cfg_strReadTimeoutIn, cfg_DTRIn);
				// The handler is captured here; a later RegisterReadEvent changes the field but
				// not the handler TPort already holds.
				result = UART.StartReadPort(InDataEvent);
				log.SetInfo("Open Stream port uart : {0}", UART.StrNameCom);
			}
			catch (Exception e)
			{
				// Construction or start failures, such as bad settings or a busy port, are
				// reported as an ERROR event and return false.
				ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Connection", "Cannot open port", false, GNSSStation.EventCategory.ERROR));
				return (false);
			}
			if (result)
				ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Connection", "port opened", true, GNSSStation.EventCategory.INFO));
			else
				ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Connection", "Cannot open port", false, GNSSStation.EventCategory.ERROR));
			return (result);
		}

		public override bool StreamClose()
		{
			try
			{
				if (UART != null)
				{
					log.SetInfo("Close Stream port uart : {0}", UART.StrNameCom);
					// A false result from StopListeningForData is reported as an ERROR event, yet
					// the method still returns true; only an exception returns false.
					if (UART.StopListeningForData() == true)
						ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Disconnection", "port closed", true, GNSSStation.EventCategory.INFO));
					else
						ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Disconnection", "port opened", true, GNSSStation.EventCategory.ERROR));
				}
			}
			catch (Exception e)
			{
				ServiceEvent(this, new StreamPortEvent(media(), cfg_strNameComIn, "Disconnection", "port opened", true, GNSSStation.EventCategory.ERROR));
				return false;
			}
			// Also true when the port was never opened.
			return true;
		}


		public override ulong Write(string data)
		{
			try
			{
				// SerialPort.Write encodes the string with the port's Encoding; errors such as a
				// closed port or a write timeout are caught and return 0.
				if (UART != null) UART.SerialPortInstance.Write(data);
			}
			catch (Exception e)
			{
				return 0;
			}
			return (ulong)data.Count();
		}

		public override ulong Write(byte[] byteArray, ulong length)
		{
			try
			{
				// length is cast to int and must fit within byteArray; otherwise the exception is
				// caught and 0 returned.
				if (UART != null) UART.SerialPortInstance.Write(byteArray, 0, (int)length);
			}
			catch (Exception e)
			{
				return 0;
			}
			return (length);
		}

		/// <summary>
		/// Serial data is delivered only through the read callback registered at open.
		/// </summary>
		public override ulong Read(ref string data, ulong Maxlength)
		{
			return 0;
		}

		public override ulong Read(ref byte[] byteArray, ulong Maxlength)
		{
			return 0;
		}

		public override bool IsStreamOpen()
		{
			if (UART == null) return (false);
			return (UART.SerialPortInstance.IsOpen);
		}

		public override bool StreamResume(GNSSTag TAG) { return true; }
		public override bool StreamSuspend(GNSSTag TAG) { return true; }
		public override bool RegisterServiceEvent(Action act) {	return true; }
		public override bool RegisterReadEvent(Action<byte[], ulong> handler)
		{
			InDataEvent = handler;
			return true;
		}

		/// <summary>
		/// Provides the hardware name of the stream media
		/// </summary>
		/// <returns></returns>
		public override string media() { return "UART"; }

		public override bool Hook(string Hardware, bool state)
		{
			try
			{
				// Matching ignores case, so "rts" and "Dtr" both work; any other name returns
				// false and changes nothing.
				switch (Hardware.ToUpper())
				{
					case "RTS":
						UART.SerialPortInstance.RtsEnable = state;
						break;
					case "DTR":
						UART.SerialPortInstance.DtrEnable = state;
						break;
					default:
						return false;
				}
			}
			catch (Exception e)
			{
				return false;
			}
			return true;
		}
	}
}
