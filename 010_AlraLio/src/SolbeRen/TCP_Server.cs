/*
 * Runs a TCP command server on a BackgroundWorker. It listens on a host and port set by
 * TCP_Server_Load or read from an XML ServerConfig file, reads one ASCII message from each
 * accepted client, and raises it through EvtTCPServerData and News. Each client stays on a stack
 * until Answer replies to it and closes it; the worker and Answer share that stack under a lock.
 * Connection states go out through EvtTCPServerCnx. When the worker ends, bw_RunWorkerCompleted
 * starts it again unless _LeaveBw is set or the work ended with an error.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Timers;

namespace SolbeRen
{
    public class TCP_Server:IDisposable
    {

        private short _Port;
        private string _HostName;
        private ServerConfig _ServerConfig;
        private BackgroundWorker _BWTCPListen;
        private Stack<TcpClient> _Clients = new Stack<TcpClient>();     // connections waiting for their answer, the latest on top
        /// <summary>
        /// Read by bw_RunWorkerCompleted: when true, a finished worker is not restarted and
        /// DISCONNECTED is reported instead.
        /// </summary>
        private bool _LeaveBw;

        /// <summary>
        /// Empty after a successful construction; holds the reason when the config-file constructor
        /// gives up before creating the worker.
        /// </summary>
        public string Error { get; set; }

        public event TCPServerNews News;

        public event TCPServerData EvtTCPServerData;

        public event TCPSocketEventHandler EvtTCPServerCnx;

        public TCP_Server()
        {
            Error = "";
            _Port=0;
            _HostName="";
            _LeaveBw = false;
        }



        /// <summary>
        /// Sets address and port and starts listening at once, so StartServer is not needed after
        /// it; HostName must be a literal IP address because bw_DoWork passes it to
        /// IPAddress.Parse.
        /// </summary>
        public void TCP_Server_Load(string HostName,Int16 Port)
        {
            Error = "";
            _Port = Port;
            _HostName = HostName;
            _BWTCPListen = new BackgroundWorker();
            _BWTCPListen.WorkerReportsProgress = false;
            _BWTCPListen.WorkerSupportsCancellation = true;
            _BWTCPListen.DoWork += new DoWorkEventHandler(bw_DoWork);
            _BWTCPListen.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _BWTCPListen.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _BWTCPListen.RunWorkerAsync();
        }

        /// <summary>
        /// Prepares the worker without starting it; StartServer begins listening.
        /// </summary>
        public TCP_Server(string ConfigFileName)
        {
            Error = "";
            // On a missing file or rejected content the constructor returns early, leaving Error
            // set and _BWTCPListen null.
            if (!File.Exists(ConfigFileName))
            {
                Error = ConfigFileName+ " cannot does not exist";
                return;
            }
            if (!LoadServerConfig(ConfigFileName))
            {
                Error = ConfigFileName + " content is not relevant";
                return;
            }
            _Port = _ServerConfig.HostPort;
            _HostName = _ServerConfig.HostName;
            _BWTCPListen = new BackgroundWorker();
            _BWTCPListen.WorkerReportsProgress = false;
            _BWTCPListen.WorkerSupportsCancellation = true;
            _BWTCPListen.DoWork += new DoWorkEventHandler(bw_DoWork);
            _BWTCPListen.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _BWTCPListen.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }

        /// <summary>
        /// Returns false when XmlSerializer rejects the content with an InvalidOperationException,
        /// whose text goes to News if anyone subscribes; the reader is closed in the finally block
        /// on both paths.
        /// </summary>
        public bool LoadServerConfig(string cfgfilename)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfig));
            // Opened outside the try, so a missing file throws here instead of returning false;
            // the constructor checks File.Exists first for that reason.
            StreamReader r = new StreamReader(cfgfilename);
            try
            {
                _ServerConfig = (ServerConfig)ser.Deserialize(r);
            }
            catch (InvalidOperationException er)
            {
                TCPServerEventArgs e = new TCPServerEventArgs();
                e.News = er.ToString();
                if (News != null)
                    News(this, e);
                return false;
            }
            finally
            {
                r.Close();
            }
            return true;


        }

        public void Abort()
        {
            // With _LeaveBw false, bw_RunWorkerCompleted starts the worker again, so the server
            // listens anew once the next client is served.
            _LeaveBw = false;
            _BWTCPListen.CancelAsync(); 
        }

        /// <summary>
        /// Solution to open a TCPServer 
        /// </summary>
        public void StartServer()
        {
            // CONNECTING is reported before the worker starts, and again by bw_DoWork once the
            // listener is running.
            TCPSocketEventArgs etcp = new TCPSocketEventArgs();
            etcp.HostName = _HostName;
            etcp.Port = _Port;
            etcp.e = CnxSte.CONNECTING;
            EvtTCPServerCnx.Invoke(this, etcp);
            _BWTCPListen.RunWorkerAsync();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            TcpListener server = null;
            try
            {
                // A host name such as localhost makes IPAddress.Parse throw FormatException, which
                // no catch here handles, so the worker ends with an error and is not restarted.
                server = new TcpListener(IPAddress.Parse(_HostName), _Port);
                server.Start();
                //Info sur l'état de la connexion pour le form principal
                TCPSocketEventArgs etcp = new TCPSocketEventArgs();
                etcp.HostName = _HostName;
                etcp.Port = _Port;
                etcp.e = CnxSte.CONNECTING;
                EvtTCPServerCnx.Invoke(this, etcp);
                Byte[] bytes = new Byte[256];
                String data = null;
                TCPServerEventArgs es = new TCPServerEventArgs();
                es.News = String.Format("Waiting for a connection on IP " + _HostName + " Port " + _Port.ToString());
                News(this, es);
                // One command a connection: each client is read once and then waits for its answer
                // while the next clients are served (an INTERRUPT_TEST while a PLAY_TEST waits for
                // the end of its plan). Cancellation is checked between two clients.
                while (!worker.CancellationPending)
                {
                    TcpClient client = server.AcceptTcpClient();
                    // etcp is reused for every client, so each accepted connection raises
                    // CONNECTED with the same host and port.
                    etcp.e = CnxSte.CONNECTED;
                    EvtTCPServerCnx.Invoke(this, etcp);
                    // The read takes at most 256 bytes and is raised as one message.
                    int i = client.GetStream().Read(bytes, 0, bytes.Length);
                    // Pushed before the message is raised, so a handler that calls Answer straight
                    // away finds this client on top.
                    lock (_Clients)
                        _Clients.Push(client);
                    // A client that closes without sending gives i = 0: the message is empty, yet
                    // it is still raised and the client still waits on the stack.
                    data = System.Text.Encoding.ASCII.GetString(bytes, 0, i);
                    es = new TCPServerEventArgs();
                    es.News = data.ToString();
                    EvtTCPServerData.Invoke(this, es);
                    News(this, es);
                    Console.WriteLine(data.ToString());
                }
            }
            catch (SocketException er)
            {
                TCPServerEventArgs es = new TCPServerEventArgs();
                es.News = String.Format("Error :" + er);
                News(this, es);
                // A listener that could not bind (a port already in use) ends the worker on the
                // error, so it is not restarted.
                if (!server.Server.IsBound)
                    throw;
            }
            catch (IOException er)
            {
                TCPServerEventArgs es = new TCPServerEventArgs();
                es.News = String.Format("Error :" + er);
                News(this, es);
            }
            finally
            {
                if (server != null)
                    server.Stop();
            }
        }

        /// <summary>
        /// e.Error is set only when bw_DoWork lets an exception out. A SocketException from a bound
        /// listener or an IOException is swallowed, so the worker completes normally and starts
        /// again with a fresh listener.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TCPSocketEventArgs etcp = new TCPSocketEventArgs();
            TCPServerEventArgs es = new TCPServerEventArgs();
            etcp.HostName = _HostName;
            etcp.Port = _Port;
            if (_LeaveBw || e.Error != null)
            {
                // Each outcome sends the same Close connection news before DISCONNECTED.
                if (e.Cancelled)
                {
                    es.News = String.Format("Close connection");
                    News(this, es);
                }
                else if (e.Error != null)
                {
                    es.News = String.Format("Close connection");
                    News(this, es);
                }
                else
                {
                    es.News = String.Format("Close connection");
                    News(this, es);
                }
                etcp.e = CnxSte.DISCONNECTED;
                EvtTCPServerCnx.Invoke(this, etcp);
            }
            else
            {
                _BWTCPListen.RunWorkerAsync();
            }
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        public void Answer(string Answer)
        {
            // The answer goes to the latest connection still waiting for one, which it then closes;
            // with none waiting it is not sent.
            TcpClient client = null;
            lock (_Clients)
                if (_Clients.Count != 0)
                    client = _Clients.Pop();
            if (client != null)
            {
                // ASCII gives one byte per character, so Answer.Length equals the byte count;
                // non-ASCII characters are sent as '?'.
                client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes(Answer), 0, Answer.Length);
                client.Close();
            }
        }


        /// <summary>
        /// Only the worker is released; with disposing false nothing is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_BWTCPListen != null)
                {
                    _BWTCPListen.Dispose();
                    _BWTCPListen = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
















        public delegate void TCPSocketEventHandler(object sender, TCPSocketEventArgs e);
        /// <summary>
        /// This class raises CONNECTING, CONNECTED and DISCONNECTED through EvtTCPServerCnx.
        /// </summary>
        public enum CnxSte
        {
            IDLE = 0, CONNECTING = 1, CONNECTED = 2, ERROR = 3, DISCONNECTED = 4
        }


        /// <summary>
        /// News carries status and error text, EvtTCPServerData only received messages; both put
        /// their text in TCPServerEventArgs.News.
        /// </summary>
        public delegate void TCPServerNews(object sender, TCPServerEventArgs e);

        public delegate void TCPServerData(object sender, TCPServerEventArgs e);

    }
}
