/*
 * Connects to a TCP server, reads from it on a BackgroundWorker and reports through three events:
 * _CnxChanged for each connection state change, _DataEvent for each chunk received and _News for
 * error text. SocketConnect moves the state to CONNECTING, then to CONNECTED, or to ERROR when a
 * step fails, and starts bw_DoWork, which reads until the peer ends the stream or a read fails;
 * bw_RunWorkerCompleted then reports DISCONNECTED. SocketClose closes the client and reports
 * DISCONNECTED itself. SimulatorSendData writes on the stream that SocketConnect obtained, so a
 * connection must be completed first.
 */
using System;
using System.Net.Sockets;
using System.ComponentModel;



namespace GNSSStationCore.Communication.ETHERNET
{
    using UI = System.Collections.Generic.Dictionary<Tools.Ethernet.Ethernet.CnxSte, string>;

    public class Eth_TCPClient
    {
        /// <summary>
        /// Maps each connection state to a display text. GetCnxLabel reads it, so the owner must
        /// assign it with the current state as a key, or the lookup throws.
        /// </summary>
        public UI CnxSteLabel;
        private TcpClient _TCPClient;
        /// <summary>
        /// Written by SocketConnect, SocketClose and bw_RunWorkerCompleted; the last runs once the
        /// reader has finished.
        /// </summary>
        private Tools.Ethernet.Ethernet.CnxSte _CnxSte;
        private NetworkStream _stream;
        private BackgroundWorker _BWTCPread;
        public delegate void SocketEventHandler(object sender, Tools.Ethernet.Ethernet.CnxSte e);
        public delegate void SocketEventData(object sender, byte[] data, int dataLength);
        public delegate void SocketNews(object sender, string News);
        public event SocketEventHandler _CnxChanged;
        public event SocketEventData _DataEvent;
        public event SocketNews _News;

        public Eth_TCPClient()
        {
            _TCPClient = new TcpClient();
            _CnxSte = Tools.Ethernet.Ethernet.CnxSte.IDLE;
        }

        public Tools.Ethernet.Ethernet.CnxSte GetCnxSte
        {
            get { return (_CnxSte); }
        }
        public bool GetCnxSteDis
        {
            get
            {
                // ERROR and CONNECTING count as neither disconnected here nor connected in
                // GetCnxSteCnx.
                if (_CnxSte == Tools.Ethernet.Ethernet.CnxSte.IDLE || _CnxSte == Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED)
                    return (true);
                else
                    return (false);
            }
        }
        public bool GetCnxSteCnx
        {
            get
            {
                if (_CnxSte == Tools.Ethernet.Ethernet.CnxSte.CONNECTED)
                    return (true);
                else
                    return (false);
            }
        }

        public string GetCnxLabel
        {
            get
            {
                return (CnxSteLabel[_CnxSte]);
            }
        }

        public bool SocketConnect(EthernetSettings eth_credentials)
        {



            // A connection closed or ended leaves a client that cannot connect again.
            if (_CnxSte == Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED)
                _TCPClient = new TcpClient();
            _CnxSte = Tools.Ethernet.Ethernet.CnxSte.CONNECTING;
            _CnxChanged(this, _CnxSte);
            // Retry starts at 3 and the loop runs while retry >= 0, so Connect is tried up to four
            // times. The pause after each failure is 250*(4-retry) ms: 250, 500, 750, then 1000
            // ms, the last one coming after the final attempt.
            Int32 retry = 3;
            bool connect_OK = false;
            for (; (retry >= 0) && !connect_OK; retry--)
            {
                try
                {
                    // PortName must hold the port number as decimal text for Int32.Parse.
                    _TCPClient.Connect(eth_credentials.ServerAddress, Int32.Parse(eth_credentials.PortName));
                    connect_OK = true;
                }
                catch (SocketException e)
                {
                    _CnxSte = Tools.Ethernet.Ethernet.CnxSte.ERROR;
                    _CnxChanged?.Invoke(this, _CnxSte);
                    _News?.Invoke(this, "SimSocket.cs : " + e.ToString());
                    System.Threading.Thread.Sleep(250 * (4 - retry));
                }
            }
            if (connect_OK == false)
            {
                return false;
            }
            // Obtaining the stream follows the same four-attempt pattern, with pauses of 1000,
            // 2000, 3000 and 4000 ms.
            retry = 3;
            connect_OK = false;
            for (; (retry >= 0) && !connect_OK; retry--)
            {
                try
                {
                    _stream = _TCPClient.GetStream();
                    connect_OK = true;
                } 
                catch (InvalidOperationException e)
                {
                    _CnxSte = Tools.Ethernet.Ethernet.CnxSte.ERROR;
                    _CnxChanged(this, _CnxSte);
                    _News(this, "SimSocket.cs : " + e.ToString());
                    System.Threading.Thread.Sleep(1000 * (4 - retry));
                }
            }
            if (connect_OK == false)
            {
                return false;
            }
            // A new worker is made for each connection. bw_RunWorkerCompleted compares its sender
            // with this field, so only the current worker reports.
            _BWTCPread = new BackgroundWorker();
            _BWTCPread.WorkerReportsProgress = true;
            _BWTCPread.WorkerSupportsCancellation = true;
            _BWTCPread.DoWork += new DoWorkEventHandler(bw_DoWork);
            _BWTCPread.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _BWTCPread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _BWTCPread.RunWorkerAsync();

            // CONNECTED is raised after the reader has started, so a chunk can reach _DataEvent
            // before this state change is reported.
            _CnxSte = Tools.Ethernet.Ethernet.CnxSte.CONNECTED;
            _CnxChanged(this, _CnxSte);

            return (true);
        }

        /// <summary>
        /// SocketConnect makes a new TcpClient to connect again. The DISCONNECTED state is reported
        /// here, on the caller's thread.
        /// </summary>
        public void SocketClose()
        {
            _TCPClient.Close();
            _CnxSte = Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED;
            _CnxChanged?.Invoke(this, _CnxSte);
        }




        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // One 8192-byte buffer is reused for every read. A _DataEvent handler must use or copy
            // the first dataLength bytes before it returns, because the next read overwrites them.
            Byte[] bytes = new Byte[8192];
            try
            {
                while (!worker.CancellationPending)
                {
                    // Read blocks until data arrives. It returns 0 when the peer closes, which
                    // ends the loop; closing the client makes it throw, which lands in the catch
                    // below.
                    Int32 num = _stream.Read(bytes, 0, bytes.Length);
                    if (num > 0)
                    {
                        _DataEvent?.Invoke(this, bytes, (num));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A read failure is reported as text and ends the worker, after which
                // bw_RunWorkerCompleted reports DISCONNECTED.
                _News?.Invoke(this, "SimSocket.cs : " + ex.ToString());
            }
        }
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The reader of a connection closed since reports nothing over the current one.
            if (sender != _BWTCPread)
                return;
            _CnxSte = Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED;
            _CnxChanged(this, _CnxSte);
        }
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// The string is encoded as ASCII, with characters outside it becoming '?'. DL bytes of the
        /// result are written, so DL must not exceed the encoded length.
        /// </summary>
        public void SimulatorSendData(string data, int DL)
        {
            Byte[] lbyte = System.Text.Encoding.ASCII.GetBytes(data);
            _stream.Write(lbyte, 0, DL);
        }
    }
}
