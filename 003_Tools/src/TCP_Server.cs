/*
 * Runs a single-client TCP listener on a BackgroundWorker and reports connection state and the
 * text received from the client through events. There are two ways to start it. TCP_Server_Load
 * starts listening at once on a given address and port. The config-file constructor reads the
 * address and port from an XML ServerConfig, and StartServer then runs the worker. Each run of the
 * worker accepts one client and reads until it is cancelled or the client closes, and
 * RunWorkerCompleted then starts it again unless Dispose has set _LeaveBw. Answer writes a reply
 * and arms a 500 ms timer whose tick calls Abort, so each answered client is dropped and the
 * server goes back to accepting the next one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Timers;

namespace Tools
{
    /// <summary>
    /// Holds one listener, one worker and at most one client stream at a time. _stream is set by
    /// the worker thread and written by Answer from the caller's thread.
    /// </summary>
    public class TCP_Server : IDisposable
          {
              #region Props & Vars

              /// <summary>
              /// Empty when setup succeeded. The config-file constructor stores a message here when
              /// the file is missing or cannot be deserialized, and in those cases it does not
              /// create the worker, so check this before calling StartServer.
              /// </summary>
              public string Error
              {
                  get;
                  set;
              }

              // Port
              private short _Port;

              // Host Name
              private string _HostName;

              // Server Configuration
              private ServerConfig _ServerConfig;

              // Background Worker
              private BackgroundWorker _BWTCPListen;

              /// <summary>
              /// Disconnect timer set to 500 ms, created by the parameterless constructor and armed
              /// by Answer.
              /// </summary>
              private System.Timers.Timer _DisTimer;

              /// <summary>
              /// Stream of the current client. The worker sets it after accepting a client, and the
              /// completion handler sets it back to null, so Answer writes only while a client is
              /// attached.
              /// </summary>
              private NetworkStream _stream;

              // Listener of the running worker
              private TcpListener _Listener;
              /// <summary>
              /// States carried by EvtTCPServerCnx. The worker raises CONNECTING and CONNECTED, and
              /// the completion handler raises DISCONNECTED.
              /// </summary>
              public enum CnxSte { IDLE, CONNECTING, CONNECTED, ERROR, DISCONNECTED };

              #endregion
              #region Setup - Shutdown

              /// <summary>
              /// While this is false, a worker that ends without an error is restarted. Abort keeps
              /// it false, so cancelling only drops the current client, while Dispose sets it true
              /// so the worker stays stopped.
              /// </summary>
              private bool _LeaveBw;

              public TCP_Server()
              {
                  Error = "";
                  _Port = 0;
                  _HostName = "";
                  _LeaveBw = false;
                  // AutoReset keeps its default of true, so _DisTimer_Elapsed has to stop the
                  // timer itself for each arming to fire only once.
                  _DisTimer = new System.Timers.Timer(500);
                  _DisTimer.Elapsed += new ElapsedEventHandler(_DisTimer_Elapsed);

              }

              private void _DisTimer_Elapsed(object obj, EventArgs e)
              {
                  _DisTimer.Stop();
                  _DisTimer.Enabled = false;
                  // Because _LeaveBw is false here, bw_RunWorkerCompleted restarts the cancelled
                  // worker and the server waits for the next client.
                  Abort();
              }

              public void TCP_Server_Load(string HostName, short Port)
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
              /// Reads the host and port from an XML file but does not start listening; call
              /// StartServer afterwards.
              /// </summary>
              public TCP_Server(string ConfigFileName)
              {
                  Error = "";
                  if (!File.Exists(ConfigFileName))
                  {
                      Error = ConfigFileName + " cannot does not exist";
                      return;
                  }
                  // Any News raised by LoadServerConfig from here reaches no handler, since none
                  // can be attached before the constructor returns.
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
              /// Deserializes the file into _ServerConfig and returns true. XmlSerializer reports
              /// bad XML as InvalidOperationException, which becomes a News event with the
              /// exception text and a false result.
              /// </summary>
              public bool LoadServerConfig(string cfgfilename)
              {
                  XmlSerializer ser = new XmlSerializer(typeof(ServerConfig));
                  StreamReader reader = new StreamReader(cfgfilename);
                  try
                  {
                      _ServerConfig = (ServerConfig)ser.Deserialize(reader);
                  }
                  catch (InvalidOperationException e)
                  {
                      TCPServerEventArgs newevent = new TCPServerEventArgs();
                      newevent.News = e.ToString();
                      if (News != null)
                          News(this, newevent);
                      return false;
                  }
                  finally
                  {
                      // Closing in finally releases the file whether or not deserialization
                      // succeeded.
                      reader.Close();
                  }
                  return true;
              }

              /// <summary>
              /// Only requests cancellation. The worker checks for it between reads, so a worker
              /// blocked in AcceptTcpClient keeps waiting until a client connects and then leaves
              /// its loop at once.
              /// </summary>
              public void Abort()
              {
                  _LeaveBw = false;
                  _BWTCPListen.CancelAsync();
              }

              /// <summary>
              /// Raises CONNECTING here, and the worker raises CONNECTING again after the listener
              /// starts, so on this path subscribers see it twice.
              /// </summary>
              public void StartServer()
              {
                  TCPSocketEventArgs newevent = new TCPSocketEventArgs();
                  newevent.HostName = _HostName;
                  newevent.Port = _Port;
                  newevent.e = CnxSte.CONNECTING;
                  if (EvtTCPServerCnx != null)
                      EvtTCPServerCnx(this, newevent);
                  _BWTCPListen.RunWorkerAsync();
              }

              public event TCPServerNews News;
              public delegate void TCPServerNews(object sender, TCPServerEventArgs e);
              /// <summary>
              /// Raised on the worker's thread for each decoded chunk, so handlers that touch a UI
              /// must marshal to it themselves.
              /// </summary>
              public event TCPServerData EvtTCPServerData;
              public event TCPSocketEventHandler EvtTCPServerCnx;
              public delegate void TCPServerData(object sender, TCPServerEventArgs e);
              public delegate void TCPSocketEventHandler(object sender, TCPSocketEventArgs e);

              /// <summary>
              /// TCPListen
              /// </summary>
              /// <param name="sender"></param>
              /// <param name="e">Ignore</param>
              private void bw_DoWork(object sender, DoWorkEventArgs e)
              {
                  BackgroundWorker worker = sender as BackgroundWorker;
                  TcpListener server = null;

                  try
                  {
                      server = new TcpListener(IPAddress.Parse(_HostName), _Port);
                      // The listener is kept in _Listener so that Dispose can stop it, which is
                      // what ends a blocking AcceptTcpClient.
                      _Listener = server;
                      server.Start();

                      TCPSocketEventArgs gevent = new TCPSocketEventArgs();
                      gevent.HostName = _HostName;
                      gevent.Port = _Port;
                      gevent.e = CnxSte.CONNECTING;
                      if (EvtTCPServerCnx != null)
                          EvtTCPServerCnx(this, gevent);

                      // Buffer for reading data
                      byte[] bytes = new byte[256];
                      string data = null;
                      TCPServerEventArgs newevent = new TCPServerEventArgs();
                      newevent.News = string.Format("Waiting for a connection on IP " + _HostName + " Port " + _Port.ToString());
                      News(this, newevent);
                      // Perform a blocking call to accept requests.
                      // You could also user server.AcceptSocket() here.
                      TcpClient client = server.AcceptTcpClient();
                      // Reuses the CONNECTING event object and changes only its state.
                      gevent.e = CnxSte.CONNECTED;
                      if (EvtTCPServerCnx != null)
                          EvtTCPServerCnx(this, gevent);

                      data = null;

                      // Get a stream object for reading and writing
                      _stream = client.GetStream();
                      int i;

                      while (!worker.CancellationPending)
                      {
                          if (_stream.DataAvailable)
                          {
                              // Reads at most 256 bytes, so message boundaries are not kept: a
                              // 300-byte message can arrive as one chunk of 256 characters and one
                              // of 44.
                              i = _stream.Read(bytes, 0, bytes.Length);
                              // ASCII decoding turns any byte above 127 into '?'.
                              data = System.Text.Encoding.ASCII.GetString(bytes, 0, i);

                              // Process the data sent by the client.
                              newevent = new TCPServerEventArgs();
                              newevent.News = data.ToString();
                              // EvtTCPServerData is raised for every chunk read.
                              if (EvtTCPServerData != null)
                                  EvtTCPServerData(this, newevent);
                              News(this, newevent);

                              TSConsole.WriteLine(data.ToString());
                          }
                          else if (client.Client.Poll(0, SelectMode.SelectRead) && !_stream.DataAvailable)
                          {
                              // The client closed the connection.
                              break;
                          }
                      }

                      // The listener is stopped in finally, and the restarted run creates a new
                      // one.
                      client.Close();
                  }
                  catch (SocketException g)
                  {
                      TCPServerEventArgs newevent = new TCPServerEventArgs();
                      newevent.News = string.Format("Error :" + g);
                      News(this, newevent);
                      // A listener that could not bind (a port already in use) ends the worker on
                      // the error, so it is not restarted.
                      if (!server.Server.IsBound)
                          throw;
                  }
                  catch (IOException g)
                  {
                      // Read failures on a NetworkStream arrive as IOException. They are reported
                      // as news, and the run ends without an error, so the worker is restarted.
                      TCPServerEventArgs newevent = new TCPServerEventArgs();
                      newevent.News = string.Format("Error :" + g);
                      News(this, newevent);
                  }
                  finally
                  {
                      // Stop listening for new clients.
                      if (server != null)
                          server.Stop();
                  }
              }


              /// <summary>
              /// Process when thread is closed
              /// </summary>
              /// <param name="sender"></param>
              /// <param name="e"></param>
              private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
              {
                  // Cleared first so that an Answer arriving after the client is gone skips the
                  // write.
                  _stream = null;

                  TCPSocketEventArgs gevent = new TCPSocketEventArgs();
                  TCPServerEventArgs newevent = new TCPServerEventArgs();
                  gevent.HostName = _HostName;
                  gevent.Port = _Port;

                  // While _LeaveBw is false, a worker that finished without an error is restarted
                  // at once, so the server goes back to accepting the next client. The "Close
                  // connection" news and DISCONNECTED state are only raised otherwise.
                  if (!_LeaveBw && e.Error == null)
                  {
                      // The worker is no longer busy when this handler runs, so RunWorkerAsync can
                      // be called on it again.
                      _BWTCPListen.RunWorkerAsync();
                      return;
                  }

                  // All three branches raise the same news text. e.Cancelled is set only when
                  // DoWork sets e.Cancel, so a run stopped by cancellation after Dispose ends up
                  // in the last branch.
                  if (e.Cancelled)
                  {
                      newevent.News = "Close connection";
                      News(this, newevent);
                  }
                  else if (e.Error != null)
                  {
                      newevent.News = "Close connection";
                      News(this, newevent);
                  }
                  else
                  {
                      newevent.News = "Close connection";
                      News(this, newevent);
                  }
                  gevent.e = CnxSte.DISCONNECTED;
                  if (EvtTCPServerCnx != null)
                      EvtTCPServerCnx(this, gevent);
              }

              /// <summary>
              /// Process of the BackgroundWwoker
              /// </summary>
              /// <param name="sender"></param>
              /// <param name="e"></param>
              private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
              {
              }

              #endregion
              #region Server Actions
              /// <summary>
              /// Sends the reply and then arms the timer, which gives the client about 500 ms
              /// before Abort drops it. The timer is armed even when no client is attached. Passing
              /// Answer.Length as the count works because ASCII encodes each character as one byte.
              /// </summary>
              public void Answer(string Answer)
              {
                  if (_stream != null)
                  {
                      _stream.Write(System.Text.Encoding.ASCII.GetBytes(Answer), 0, Answer.Length);
                  }
                  _DisTimer.Enabled = true;
                  _DisTimer.Start();
              }
              #endregion
              #region IDisposable Interface

              /// <summary>
              /// Dispose the object (for IDisposable)
              /// </summary>
              protected virtual void Dispose(bool disposing)
              {
                  if (disposing)
                  {
                      if (_BWTCPListen != null)
                      {
                          // Set before cancelling so that the completion handler does not restart
                          // the worker.
                          _LeaveBw = true;
                          _BWTCPListen.CancelAsync();
                          if (_Listener != null)
                              _Listener.Stop();
                          // The worker is released right after cancelling, without waiting for
                          // bw_DoWork to return.
                          _BWTCPListen.Dispose();
                          _BWTCPListen = null;
                      }

                      if (_DisTimer != null)
                      {
                          _DisTimer.Dispose();
                          _DisTimer = null;
                      }
                  }
              }

              /// <summary>
              /// Dispose the object (for IDisposable)
              /// </summary>
              public void Dispose()
              {
                  Dispose(true);
                  GC.SuppressFinalize(this);
              }

              #endregion
    }
}
