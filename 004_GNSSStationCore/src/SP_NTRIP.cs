/*
 * Receives a stream over TCP or UDP, chosen by the protocol in the settings. Write and Read do
 * nothing: data arrives only through the client's data event and is forwarded to the registered
 * read handler. StreamOpen creates a client, subscribes to its connection-state and data events,
 * connects, then waits until the state callback leaves CONNECTING, and reports success or failure
 * through ServiceEvent. StreamClose closes the socket, waits in the same way and reports the
 * outcome. StreamResume and StreamSuspend simply open and close, ignoring the tag.
 */
using System;
using Tools;
using Tools.Ethernet;
using GNSSStationCore.Communication;
using GNSSStationCore.Communication.ETHERNET;

namespace GNSSStationCore
{
	class SP_NTRIP : StreamPort
	{
		private Eth_TCPClient tcp_client;
		private Eth_UDPClient udp_client;
		private EthernetSettings eth_credentials;
		/// <summary>
		/// Written only by Eth_CnxChanged, on whatever thread the client raises its event; read by
		/// the waits in StreamOpen and StreamClose and by IsStreamOpen.
		/// </summary>
		private Ethernet.CnxSte ConnectionState;

		public SP_NTRIP(EthernetSettings Eth_Credential) : base("") { eth_credentials = Eth_Credential; }

		public override ulong Write(string data) { return 0; }
		public override ulong Write(byte[] byteArray, ulong length) { return 0; }

		public override ulong Read(ref string data, ulong Maxlength) { return 0; }
		public override ulong Read(ref byte[] byteArray, ulong Maxlength) { return 0; }

		public override bool RegisterReadEvent(Action<byte[], ulong> handler)
		{
			// Replaces any previously registered handler.
			InDataEvent = handler;
			return true;
		}

		public override bool StreamOpen()
		{
			System.Threading.Tasks.Task task;

			if (eth_credentials.Protocol == EthernetSettings.PROTOCOL.TCPIP)
			{
				tcp_client = new Eth_TCPClient();
				tcp_client._CnxChanged += new Eth_TCPClient.SocketEventHandler(Eth_CnxChanged);
				tcp_client._DataEvent += new Eth_TCPClient.SocketEventData(ETh_DataEvent);

				// A refused connect returns false at once, without sending a service event.
				if (tcp_client.SocketConnect(eth_credentials)==false)
				{
					return false;
				}
				task = new System.Threading.Tasks.Task(() => {
					// Busy-waits on the calling thread until the connection callback moves the
					// state out of CONNECTING; there is no timeout.
					while (ConnectionState == Ethernet.CnxSte.CONNECTING)
					{
					}
				});
				task.RunSynchronously();

				try
				{
					// Wait only rethrows a fault from the loop, wrapped in AggregateException,
					// which is caught here so StreamOpen continues to the state check.
					task.Wait();
				}
				catch (AggregateException ae)
				{
					foreach (Exception ie in ae.InnerExceptions)
					{
					}
				}
				finally
				{
					task.Dispose();
				}
			}
			else
			{
				udp_client = new Eth_UDPClient();
				udp_client._CnxChanged += new Eth_UDPClient.SocketEventHandler(Eth_CnxChanged);
				udp_client._DataEvent += new Eth_UDPClient.SocketEventData(ETh_DataEvent);

				if (udp_client.SocketConnect(eth_credentials)==false) 
				{
					return false;
				}

				// Same wait as the TCP branch, on the state reported by the UDP client.
				task = new System.Threading.Tasks.Task(() => {
					while (ConnectionState == Ethernet.CnxSte.CONNECTING)
					{

					}
				});
				task.RunSynchronously();

				try
				{
					task.Wait();
				}
				catch (AggregateException ae)
				{
					foreach (Exception ie in ae.InnerExceptions)
					{
					}
				}
				finally
				{
					task.Dispose();
				}

			}
			// The result depends only on the state the callback last set: CONNECTED gives an INFO
			// event and true; anything else gives an ERROR event and false.
			if (ConnectionState == Ethernet.CnxSte.CONNECTED)
				ServiceEvent(this, new StreamPortEvent(media(), eth_credentials.ServerAddress, "NTRIP connection", "connected", true, GNSSStation.EventCategory.INFO));
			else
				ServiceEvent(this, new StreamPortEvent(media(), eth_credentials.ServerAddress, "NTRIP connection", "failure", true, GNSSStation.EventCategory.ERROR));
			return (ConnectionState == Ethernet.CnxSte.CONNECTED);
		}

		/// <summary>
		/// Converts the client's int length to ulong; data is dropped when no read handler is
		/// registered.
		/// </summary>
		private void ETh_DataEvent(object sender, byte[] data, int dataLength)
		{
			if (InDataEvent != null)
				InDataEvent(data, (ulong)dataLength);
		}

		private void Eth_CnxChanged(object sender, Ethernet.CnxSte e)
		{
			ConnectionState = e;
		}

		public override bool StreamClose()
		{
			System.Threading.Tasks.Task task;

			// Uses the client created by the last StreamOpen for the configured protocol, so
			// StreamOpen must have run first.
			if (eth_credentials.Protocol == EthernetSettings.PROTOCOL.TCPIP)
				tcp_client.SocketClose();
			else
				udp_client.SocketClose();

			task = new System.Threading.Tasks.Task(() => {
				// SocketClose has already reported DISCONNECTED, so this wait ends at once and does
				// not reach tcp_client, which is only assigned under the TCP protocol.
				while ((ConnectionState==Ethernet.CnxSte.CONNECTED)&&(tcp_client.GetCnxSte==Ethernet.CnxSte.CONNECTED))
				{
				}
			});
			task.RunSynchronously();
			try
			{
				task.Wait();
			}
			catch (AggregateException ae)
			{
				foreach (Exception ie in ae.InnerExceptions)
				{
				}
			}
			finally
			{
				task.Dispose();
			}
			// Success means the callback has reported DISCONNECTED; otherwise an ERROR event is
			// sent and false returned.
			if (ConnectionState == Ethernet.CnxSte.DISCONNECTED)
				ServiceEvent(this, new StreamPortEvent(media(), eth_credentials.ServerAddress, "NTRIP disconnection", "disconnected", false, GNSSStation.EventCategory.INFO));
			else
				ServiceEvent(this, new StreamPortEvent(media(), eth_credentials.ServerAddress, "NTRIP disconnection", "failure", true, GNSSStation.EventCategory.ERROR));
			return (ConnectionState == Ethernet.CnxSte.DISCONNECTED);
		}

		public override bool IsStreamOpen()
		{
			return ((ConnectionState == Ethernet.CnxSte.CONNECTED) ? true : false);
		}

		/// <summary>
		/// Each resume builds a new client and subscribes to its events again.
		/// </summary>
		public override bool StreamResume(GNSSTag TAG) { return StreamOpen(); }
		public override bool StreamSuspend(GNSSTag TAG) { return StreamClose(); }
		public override bool RegisterServiceEvent(Action act) { return true; }
		/// <summary>
		/// Provides the hardware name of the stream media
		/// </summary>
		/// <returns></returns>
		public override string media() { return "ETH"; }
	}
}
