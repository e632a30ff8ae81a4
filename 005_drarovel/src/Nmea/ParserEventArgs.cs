using System;
using System.Runtime;

using drarovel.Nmea.Messages;
using drarovel.IO;

namespace drarovel.Nmea {
    /// <summary>
    /// Used as a standard empty argument for class ParserProgressEvents
    /// </summary>
    public class ParserEventArgs : EventArgs {
        /// <summary>
        /// Carries no data; Empty below gives a shared instance.
        /// </summary>
        public ParserEventArgs() {
        }

        /// <summary>
        /// Provide an empty argument for event definition
        /// </summary>
        public static new ParserEventArgs Empty = new ParserEventArgs();
    }
}
