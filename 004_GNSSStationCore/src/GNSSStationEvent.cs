using System;
using System.Collections.Generic;

namespace GNSSStationCore
{
    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// To manage incoming GNSSStation events, comming from 'GNSSStationXXX'
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    public class GNSSStationEvent : EventArgs
    {
        public String BaseName { get; private set; }                                /// To keep the station name
        public String Item { get; private set; }                                    /// To keep the event source
        public String Message { get; private set; }                                 /// To keep the message event
        public GNSSStation.EventCategory Category { get; private set; }             /// To keep the event criticity 
        /// <summary>
        /// Null unless sub-events were passed; BroadCastEventCollected always passes a non-empty
        /// list filtered to the event's own category.
        /// </summary>
        public List<StreamRouterEvent> lSRE { get; private set; }                   /// To keep a list of route event attached to this station

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="basename"></param>
        /// <param name="item"></param>
        /// <param name="message"></param>
        /// <param name="cat"></param>
        /// <param name="lsubevent"></param>
        /////////////////////////////////////////////////////////////////////////
        public GNSSStationEvent(string basename, string item, string message,
            GNSSStation.EventCategory cat = GNSSStation.EventCategory.INFO, List<StreamRouterEvent> lsubevent = null)
        {
            BaseName = basename;
            Item = item;
            Message = message;
            Category = cat;
            lSRE = lsubevent;
        }
    }
}
