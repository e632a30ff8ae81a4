using System;

namespace SolbeRen
{
    [Serializable]
    public class ServerConfig
    {
        /// <summary>
        /// Host name and port of the server to connect to.
        /// </summary>
        public string HostName;
        /// <summary>
        /// Int16 limits ports to 32767; higher port numbers cannot be held.
        /// </summary>
        public Int16 HostPort;    // Default Port number for Server
    }
}
