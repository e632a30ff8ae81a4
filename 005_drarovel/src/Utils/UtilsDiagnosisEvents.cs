/*
 * Collects diagnosis messages in a process-wide dictionary grouped by topic, which is created on
 * first use. Clear empties it, and Add appends each message under its topic in arrival order.
 */
using System.Collections.Generic;
using System.Linq;

namespace drarovel.Utils
{
    internal static class UtilsDiagnosisEvents
    {
        static public Dictionary<string, List<DiagEvent>> DDiagnosisEvent;

        static public void Clear() {
			if (DDiagnosisEvent == null) 
				DDiagnosisEvent = new Dictionary<string, List<DiagEvent>>();
			DDiagnosisEvent.Clear();
		}
        static public void Add(string Topic, string Event)
        {
            if (DDiagnosisEvent == null) DDiagnosisEvent = new Dictionary<string, List<DiagEvent>>();

            if (DDiagnosisEvent.Keys.Contains(Topic))
                DDiagnosisEvent[Topic].Add(new DiagEvent(Event));
            else
            {
                var l = new List<DiagEvent>();
                l.Add(new DiagEvent(Event));
                DDiagnosisEvent.Add(Topic, l);
            }

        }
    }

    internal class DiagEvent
    {
        public bool Severity { get; set; }
        public string Message { get; set; }

        public DiagEvent(string message)
        {
            // Severity starts false for every event created through this constructor.
            Severity = false;
            Message = message;
        }
    }
}
