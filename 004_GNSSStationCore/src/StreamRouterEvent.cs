/*
 * Carries one router-level notification: its category, item and message texts, a connected flag,
 * and the port events gathered under it.
 */
using System.Collections.Generic;

namespace GNSSStationCore
{
    public class StreamRouterEvent
    {
        public GNSSStation.EventCategory Category;
        public string Item;
        public string Message;
        public bool Connected;
        public List<StreamPortEvent> lportevents;
        public StreamRouterEvent(string item, string message, bool connected, GNSSStation.EventCategory category)
        {
            Category = category;
            Item = item;
            Message = message;
            Connected = connected;
            lportevents = new List<StreamPortEvent>();
        }

        public void Add(StreamPortEvent port_event)
        {
            lportevents.Add(port_event);
        }
        /// <summary>
        /// This overload replaces the list rather than appending to it, so port events added
        /// earlier are dropped.
        /// </summary>
        public void Add(List<StreamPortEvent> lport_event)
        {
            lportevents = lport_event;
        }
    }
}
