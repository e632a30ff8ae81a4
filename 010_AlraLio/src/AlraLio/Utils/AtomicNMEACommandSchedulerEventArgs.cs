/*
 * Carries the outcome and the exact command text to _Status subscribers.
 */
using System;

namespace AlraLio.Utils
{
    /// <summary>
    /// Outcome of one NMEA command sent by AtomicNMEACommandScheduler
    /// </summary>
    public class AtomicNMEACommandSchedulerEventArgs : EventArgs
    {
        /// <summary>
        /// TIMEOUT when the deadline passes unanswered, ABORT on cancellation, INTERNAL_ERROR when
        /// sending fails or throws.
        /// </summary>
        public enum Result { OK, ERROR, INTERNAL_ERROR, ABORT, TIMEOUT }

        public Result status { get; private set; }

        public string Command { get; private set; }

        public AtomicNMEACommandSchedulerEventArgs(Result status, string Command)
        {
            this.status = status;
            this.Command = Command;
        }
    }
}
