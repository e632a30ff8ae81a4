using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using Tools.Ethernet;

namespace GNSSStationCore.Communication.ETHERNET
{
    /// <summary>
    /// Wraps a connected UdpClient: SocketConnect fixes the remote end point, a BackgroundWorker
    /// then receives datagrams and raises _DataEvent for each non-empty one.
    /// </summary>
    public class Eth_UDPClient
    {
        UdpClient _UdpClient;
        IPEndPoint ep;
        Ethernet.CnxSte _CnxSte;
        NetworkStream _stream;

        BackgroundWorker _BWUdpread;

        /// <summary>
        /// The state goes CONNECTING, then ERROR on each failed attempt, then CONNECTED on success;
        /// DISCONNECTED is set and reported by SocketClose, and again when the read loop ends.
        /// </summary>
        public delegate void SocketEventHandler(object sender, Ethernet.CnxSte e);
        public event SocketEventHandler _CnxChanged;
        public delegate void SocketEventData(object sender, byte[] data, int dataLength);
        public event SocketEventData _DataEvent;
        public delegate void SocketNews(object sender, string News);
        public event SocketNews _News;

        public Eth_UDPClient()
        {
            _UdpClient = new UdpClient();
            _CnxSte = Ethernet.CnxSte.IDLE;
        }

        public Ethernet.CnxSte GetCnxSte { get { return _CnxSte; } }
        /// <summary>
        /// True for both the never-connected state and the closed state, so callers can treat
        /// either as disconnected.
        /// </summary>
        public bool GetCnxSteDis
        {
            get
            {
                if (_CnxSte == Ethernet.CnxSte.IDLE || _CnxSte == Ethernet.CnxSte.DISCONNECTED)
                {
                    return true;
                }
                return false;
            }
        }
        public bool GetCnxSteCnx
        {
            get
            {
                if (_CnxSte == Ethernet.CnxSte.CONNECTED)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Throws if CnxSteLabel has no entry for the current state.
        /// </summary>
        public string GetCnxLabel { get { return Ethernet.CnxSteLabel[_CnxSte]; } }

        /// <summary>
        /// Makes up to four attempts; a parse or non-socket exception is not caught and leaves the
        /// state at CONNECTING.
        /// </summary>
        public Boolean SocketConnect(EthernetSettings eth_credentials)
        {
            // SocketClose disposed the client: connecting again needs a new one.
            if (_UdpClient.Client == null)
            {
                _UdpClient = new UdpClient();
            }
            _CnxSte = Ethernet.CnxSte.CONNECTING;
            // Invoked without a null check, so a _CnxChanged handler must be registered before
            // connecting.
            _CnxChanged(this, _CnxSte);
            Boolean ok = false;

            // i runs 3, 2, 1, 0, giving at most four attempts.
            for (int i = 3; i >= 0 && !ok; i--)
            {
                try
                {
                    // The server is named by address or by host name, as for TCP.
                    _UdpClient.Connect(eth_credentials.ServerAddress, Int32.Parse(eth_credentials.PortName));
                    ep = (IPEndPoint)_UdpClient.Client.RemoteEndPoint;
                    // A first datagram makes the client known to the server, which sends to it
                    // from then on (one byte: Mono sends no empty datagram).
                    _UdpClient.Send(new byte[1], 1);
                    ok = true;
                }
                catch (SocketException ex)
                {
                    _CnxSte = Ethernet.CnxSte.ERROR;
                    _CnxChanged?.Invoke(this, _CnxSte);
                    _News?.Invoke(this, "SimSocket.cs : " + ex.ToString());
                    // Waits 250 ms after the first failure, then 500, 750 and 1000 ms, so four
                    // failures cost 2.5 s in total.
                    Thread.Sleep(250 * (4 - i));
                }
            }
            if (!ok)
            {
                return false;
            }
            // A new worker is created on every successful connect; it is only started once the
            // socket is connected.
            _BWUdpread = new BackgroundWorker();
            _BWUdpread.WorkerReportsProgress = true;
            _BWUdpread.WorkerSupportsCancellation = true;
            _BWUdpread.DoWork += new DoWorkEventHandler(bw_DoWork);
            _BWUdpread.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _BWUdpread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _BWUdpread.RunWorkerAsync();

            _CnxSte = Ethernet.CnxSte.CONNECTED;
            _CnxChanged(this, _CnxSte);
            return true;
        }
        public void SocketClose()
        {
            _UdpClient.Close();
            _CnxSte = Ethernet.CnxSte.DISCONNECTED;
            _CnxChanged?.Invoke(this, _CnxSte);
        }
        /// <summary>
        /// Receive blocks, so the loop only sees CancellationPending between datagrams; closing the
        /// client makes Receive throw, which ends the loop through the catch.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            byte[] Data = new byte[1024 * 8];
            try
            {
                while (!worker.CancellationPending)
                {
                    // Receive overwrites ep with the sender's address.
                    byte[] receiveBytes = _UdpClient.Receive(ref ep);
                    if (receiveBytes.Length != 0)
                    {
                        // The received array is passed as is, so the length argument always equals
                        // its Length.
                        _DataEvent?.Invoke(this, receiveBytes, receiveBytes.Length);                        
                    }
                }
            }
            catch (Exception ex)
            {
                _News?.Invoke(this, "UDP Socket : " + ex.ToString());
            }
        }
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error != null)
            {
            }
            // The reader of a connection closed since reports nothing over the current one.
            if (sender != _BWUdpread)
            {
                return;
            }
            // Whatever ended the loop, error or not, the client is disconnected.
            _CnxSte = Ethernet.CnxSte.DISCONNECTED;
            _CnxChanged(this, _CnxSte);
        }
        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Non-ASCII characters become '?'; DL is not used, the whole string is sent.
        /// </summary>
        public void SendData(string data,int DL)
        {
            Byte[] sendBytes = Encoding.ASCII.GetBytes(data);
            _UdpClient.Send(sendBytes, sendBytes.Length);
            return;            
        }
    }
}
