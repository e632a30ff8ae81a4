using System;
using System.Net.Sockets;

using AlraLio;


namespace SolbeRen
{
    public class TCPSocketEventArgs : EventArgs
    {
         /// <summary>
         /// Connection target and state carried with socket events.
         /// </summary>
         public string HostName;       // Default HostName for the Server
         public Int16 Port;          // Default Port number for Server       
         public TCP_Server.CnxSte e;
    }

    public class TCPServerEventArgs : EventArgs
    {
        /// <summary>
        /// Text message raised by the server side.
        /// </summary>
        public string News;
    }
    
    
    
}
