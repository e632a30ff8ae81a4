/*
 * Runs one GNSS station: it owns a list of stream routers and a metadata object, and turns
 * metadata callbacks into DelegateDataEvent calls tagged with the station name. Every command
 * method (start, stop, suspend, resume, play, stream info, recording) wraps its work between
 * PrepareEventCollection and BroadCastEventCollected. Events the routers report to RouterEvents
 * during the call go into a shared list, then ERROR and INFO entries go out as grouped events to
 * the single handler set by RegisterServiceEvent. Control and assistance recording adds a file
 * output to the one existing router of that type. FIX recording creates a bridge router on first
 * use and drops it once it has no outputs left.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Tools;
using System.IO;
using static Tools.ApplicationSystem;

namespace GNSSStationCore
{
    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Abstract Handler of a GNSSStation
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    public abstract class GNSSStation
    {
        /// <summary>
        /// Category of both StreamRouterEvent and GNSSStationEvent; BroadCastEventCollected only
        /// forwards ERROR and INFO entries, so collected DEBUG, WARNING and CRITICAL router events
        /// are not broadcast from this class.
        /// </summary>
        public enum EventCategory : int
        {
            INFO,
            DEBUG,
            WARNING,
            ERROR,
            CRITICAL
        };

        /// <summary>
        /// Holds the MetaData built in the constructor; GetMetaData returns it and EmptyDataBase
        /// reaches the product store through it.
        /// </summary>
        private IMetaData IMtD { get; set; }
        /// <summary>
        /// Built in the constructor from the station name and only handed out by
        /// GetMetaDataTriggers; nothing else in this class reads it.
        /// </summary>
        private MetaDataTriggers IMDt { get; set; }

        public delegate void GNSSStationEvt(Object sender, GNSSStationEvent evt);
        public delegate void DataEvent(Object sender, GNSSStationDataEvent evt);
        public delegate void StatusEvent(Object sender, GNSSStationStatusEvent evt);

        public GNSSStationEvt Event = delegate { return; };                     /// Prototype for the GNSSStation Event Handler
        /// <summary>
        /// Starts as a no-op delegate so the dispatchers and Start/Stop can invoke it without a
        /// null check; removing every added handler through UnRegisterServiceDataEvent still leaves
        /// the no-op in place.
        /// </summary>
        public DataEvent DelegateDataEvent = delegate { return; };              /// Prototype for the GNSSStation DataEvent Handler
        /// <summary>
        /// Same no-op start as DelegateDataEvent; Start and Stop raise connection status through
        /// it, managed by the Register/UnRegisterServiceStatusEvent pair.
        /// </summary>
        public StatusEvent DelegateStatusEvent = delegate { return; };          /// Prototype for the GNSSStation StatusEvent Handler

        public string StationName { get; private set; }                         /// Name given to the current station
        /// <summary>
        /// Only derived classes can assign it; until they do, GetProductInterface returns null.
        /// </summary>
        public IProduct InterfaceProduct { get; protected set; }                /// To get the GNSS product interface

        /// <summary>
        /// Filled by Add; command methods filter it by router type, and the recording methods
        /// append and remove FIX bridge routers at run time.
        /// </summary>
        protected List<IStreamRouter> LStreamRouter;                            /// Handles the I/O connections of the current station
        /// <summary>
        /// A single handler, not a multicast chain; RegisterServiceEvent controls when it may
        /// change and ServiceEvent returns false while it is null.
        /// </summary>
        protected Action<Object, GNSSStationEvent> GNSSStationEventHandler;     /// Prototype to broadcast GNSS stations events

        /// <summary>
        /// Null until the first PrepareEventCollection, so BroadCastEventCollected needs that call
        /// to have happened first; each Prepare replaces the list.
        /// </summary>
        private List<StreamRouterEvent> lSRE;                                   /// Storage of current GNSSStation event to broadcast them after that

        /// <summary>
        /// Used by StartRecord to log its parameters before any check is made.
        /// </summary>
        ErrorIO log = new ErrorIO((int)GroupID.MANAGER, (int)ID.ROVER, Vortex.Collect);

        ///<summary>
        /// Constructor
        ///</summary>
        ///<remarks>
        ///</remarks>
        ///<param name="station_name">Station name</param>
        public GNSSStation(string station_name)
        {
            StationName = station_name;
            LStreamRouter = new List<IStreamRouter>();

            // The concrete MetaData is kept in a local so its four event hooks can be subscribed;
            // afterwards the station reaches it only through the IMetaData property.
            MetaData _IMD = new MetaData(station_name);
            IMtD = _IMD;

            // These subscriptions are what link metadata updates to DelegateDataEvent; a new
            // metadata event kind needs its own hook and dispatcher here.
            _IMD.CALL_METADATA_EVT_DEBUG += new MetaData.METADATA_EVT_DEBUG(MtD_CALL_METADATA_EVT_DEBUG);
            _IMD.CALL_METADATA_EVT_DR += new MetaData.METADATA_EVT_DR(MtD_CALL_METADATA_EVT_DR);
            _IMD.CALL_METADATA_EVT_GNSS += new MetaData.METADATA_EVT_GNSS(MtD_CALL_METADATA_EVT_GNSS);
            _IMD.CALL_METADATA_EVT_PRODUCT += new MetaData.METADATA_EVT_PRODUCT(MtD_CALL_METADATA_EVT_PRODUCT);

            IMDt = new MetaDataTriggers(station_name);
        }

       

        #region Event Metadatadispatchers
        //////////////////////////////////////////////
        /// <summary>
        /// Product event dispatcher
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        //////////////////////////////////////////////
        private void MtD_CALL_METADATA_EVT_PRODUCT(object sender, MD_EVT_Product evt)
        {
            // NMEA_STREAM is reported as NMEA, and every other product request is reported as
            // HANDSHAKE carrying the original request type. Subscribers must read
            // ProductRequestType to tell handshakes apart. Example: NMEA_STREAM gives EventList
            // [NMEA] and ProductRequestType [NMEA_STREAM].
            switch (evt.ReqType)
            {
                case MD_Product.REQUEST_TYPE.NMEA_STREAM:
                    DelegateDataEvent(this, new GNSSStationDataEvent(StationName,
                                                                     GNSSStationDataEvent.DataEventType.NMEA,
                                                                     MD_Product.REQUEST_TYPE.NMEA_STREAM
                                                                    )
                                      );
                    break;
                default:
                    DelegateDataEvent(this, new GNSSStationDataEvent(StationName,
                                                                     GNSSStationDataEvent.DataEventType.HANDSHAKE,
                                                                     evt.ReqType
                                                                    )
                                      );
                    break;
            }
        }

        //////////////////////////////////////////////
        /// <summary>
        /// GNSS event dispatcher
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        //////////////////////////////////////////////
        private void MtD_CALL_METADATA_EVT_GNSS(object sender, MD_EVT_GNSS evt)
        {
            // Only PVT and SAT_INFO raise an event, with SAT_INFO reported as the GNSS type; any
            // other GNSS request type is dropped. These events use the two-argument constructor,
            // so ProductRequestType stays null.
            switch (evt.ReqType)
            {
                case MD_GNSS.REQUEST_TYPE.PVT:
                    DelegateDataEvent(this, new GNSSStationDataEvent(StationName, GNSSStationDataEvent.DataEventType.PVT));
                    break;
                case MD_GNSS.REQUEST_TYPE.SAT_INFO:
                    DelegateDataEvent(this, new GNSSStationDataEvent(StationName, GNSSStationDataEvent.DataEventType.GNSS));
                    break;
            }
        }

        //////////////////////////////////////////////
        /// <summary>
        /// DR event dispatcher
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        //////////////////////////////////////////////
        private void MtD_CALL_METADATA_EVT_DR(object sender, MD_EVT_DR evt)
        {
            // Forwarded without reading evt, so every DR metadata update yields one DR data event.
            DelegateDataEvent(this, new GNSSStationDataEvent(StationName, GNSSStationDataEvent.DataEventType.DR));
        }

        //////////////////////////////////////////////
        /// <summary>
        /// Debug event dispatcher
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        //////////////////////////////////////////////
        private void MtD_CALL_METADATA_EVT_DEBUG(object sender, MD_EVT_Debug evt)
        {
            // Like the DR dispatcher, evt is not inspected; subscribers get only the DEBUG type
            // and station name.
            DelegateDataEvent(this, new GNSSStationDataEvent(StationName, GNSSStationDataEvent.DataEventType.DEBUG));
        }
        #endregion

        #region Command and Control
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Add a streamrouter
        /// </summary>
        /// <param name="router"></param>
        /////////////////////////////////////////////////////////////////////////
        public virtual void Add(IStreamRouter router)
        {
            // No duplicate check: adding the same router twice makes Start, Stop and the other
            // loops act on it twice.
            LStreamRouter.Add(router);
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Starting the service
        /// </summary>
        /// <remarks>
        /// if StreamRouterType is omitted, then all streamrouter will be started
        /// </remarks>
        /// <param name="SRType"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool Start(StreamRouter.TYPE SRType = StreamRouter.TYPE.ALL)
        {
            // Results are combined with &=, which still evaluates each isr.Start(), so one failing
            // router makes the result false without skipping the rest. With no matching router the
            // result stays true.
            bool res = true;
            PrepareEventCollection();
            // ALL selects every router and any other value selects routers of that exact type. A
            // value numerically equal to 0 also selects ASSISTANCE routers.
            foreach (IStreamRouter isr in LStreamRouter.Where(isr => (SRType == StreamRouter.TYPE.ALL) ||
                                                                     (isr.GetRouterType() == SRType) ||
                                                                     ((SRType == 0) && (isr.GetRouterType() == StreamRouter.TYPE.ASSISTANCE))))
            {
                res &= isr.Start();
            }
            // The ON status is raised whatever res is and whichever type was started. It is raised
            // before the collected router events are broadcast.
            DelegateStatusEvent(this, new GNSSStationStatusEvent(StationName, GNSSStationStatusEvent.CONNECTED.ON));
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Stopping the service
        /// </summary>
        /// <remarks>
        /// if StreamRouterType is omitted, then all streamrouter will be stopped
        /// </remarks>
        /// <param name="SRType"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool Stop(StreamRouter.TYPE SRType = StreamRouter.TYPE.ALL)
        {
            bool res = true;
            PrepareEventCollection();
            // Same selection as Start minus the extra ASSISTANCE clause for the value 0.
            foreach (IStreamRouter isr in LStreamRouter.Where(isr => (SRType == StreamRouter.TYPE.ALL) ||
                                                                     (isr.GetRouterType() == SRType)))
            {
                res &= isr.Stop();
            }
            // OFF is raised only for ALL or ASSISTANCE; stopping only CONTROL or FIX routers
            // raises no status event.
            if (SRType == StreamRouter.TYPE.ALL || SRType == StreamRouter.TYPE.ASSISTANCE)
            {
                DelegateStatusEvent(this, new GNSSStationStatusEvent(StationName, GNSSStationStatusEvent.CONNECTED.OFF));
            }
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Suspend data stream
        /// </summary>
        /// <param name="TAG"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool Suspend(GNSSTag TAG)
        {
            bool res = true;
            PrepareEventCollection();
            // The tag goes to every router regardless of type; results are combined with &= as in
            // Start, so all routers are asked even after one fails.
            foreach (IStreamRouter lxr in LStreamRouter)
            {
                res &= lxr.Suspend(TAG);
            }
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Resume data stream
        /// </summary>
        /// <param name="TAG"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool Resume(GNSSTag TAG)
        {
            bool res = true;
            PrepareEventCollection();
            // Mirrors Suspend: each router is asked to resume the tag and the result is false if
            // any of them refuses.
            foreach (IStreamRouter lxr in LStreamRouter)
            {
                res &= lxr.Resume(TAG);
            }
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Speed up or Slow down the input stream port data by mean of a Request parameter ratio
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public bool Play(StreamPort.Request request)
        {
            bool res = true;
            PrepareEventCollection();
            // The request is passed unchanged to every router; the routers decide what the ratio
            // means for their input port.
            foreach (IStreamRouter lxr in LStreamRouter)
            {
                res &= lxr.Play(request);
            }
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Get statistic info on the inputstream port
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public StreamPort.Info GetStreamInfo()
        {
            PrepareEventCollection();
            StreamPort.Info infores;
            // Picks routers whose input port reports media "IOFILE". Info is returned only when
            // exactly one matches; with none or several the result is null.
            var ListInputSR = LStreamRouter.Where(isr => isr.GetISPInput().media() == "IOFILE");
            if (ListInputSR.Count() == 1)
            {
                infores = ListInputSR.ElementAt(0).GetStreamInfo();
            } else {
               infores = null;
            }
            BroadCastEventCollected();
            return infores;
        }
        #endregion

        #region Recording Service 
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Start a recording port by routertype
        /// </summary>
        /// <param name="Location"></param>
        /// <param name="Tag"></param>
        /// <param name="StreamType"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool StartRecord(string Location, GNSSTag Tag, 
                                        StreamRouter.TYPE StreamType = StreamRouter.TYPE.CONTROL)
        {
            bool res = false;
            log.SetInfo("{0},{1},{2}", Location, Tag, StreamType.ToString());
            PrepareEventCollection();
            switch (StreamType)
            {
                // Needs exactly one router of the requested type. A new file output in
                // OpenOrCreate mode carrying the caller's tag is added to it, then that tag is
                // resumed. With zero or two routers nothing is added and the result is false.
                case StreamRouter.TYPE.ASSISTANCE: case StreamRouter.TYPE.CONTROL:
                    var lsr = LStreamRouter.Cast<IStreamRouter>()
                                           .Where(ISR => ISR.GetRouterType() == StreamType);
                    if (lsr.Count() == 1)
                    {
                        /// Add the port output to the streamrouter
                        SP_IOFile SPF = new SP_IOFile(Location, true, false, FileMode.OpenOrCreate,
                                                      FileAccess.Write, FileShare.Read, Tag);
                        lsr.ElementAt(0).Add(SPF);
                        lsr.ElementAt(0).Resume(Tag);
                    }
                    res = lsr.Count() == 1;
                    break;
                // The FIX bridge is created on first use, then started and resumed with the tag.
                // When a FIX router already exists, Location is not used and recording continues
                // into the bridge's original file.
                case StreamRouter.TYPE.FIX:
                    var lsrF = LStreamRouter.Cast<IStreamRouter>()
                                           .Where(ISR => ISR.GetRouterType() == StreamType);
                    /// First creation of the bridge recorder
                    if (lsrF.Count() == 0)
                    {
                        CreateRouterBridgeRecorder(StreamRouter.TYPE.FIX, Location);
                    }
                    lsrF = LStreamRouter.Cast<IStreamRouter>()
                                        .Where(ISR => ISR.GetRouterType() == StreamType);
                    if (lsrF.Count() == 1)
                    {
                        lsrF.ElementAt(0).Start();
                        lsrF.ElementAt(0).Resume(Tag);
                    }
                    // The result only reports that one FIX router exists; the return values of
                    // Start and Resume above are not checked.
                    res = lsrF.Count() == 1;
                    break;
            }
            // Types not handled by the switch, such as ALL, fall through with res false, but
            // collected events are still broadcast.
            BroadCastEventCollected();
            return res;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Stop a recording port by routertype and tag
        /// </summary>
        /// <param name="Tag"></param>
        /// <param name="StreamType"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool StopRecord(GNSSTag Tag, StreamRouter.TYPE StreamType = StreamRouter.TYPE.CONTROL)
        {
            PrepareEventCollection();
            var lsr = LStreamRouter.Cast<IStreamRouter>()
                                   .Where(ISR => ISR.GetRouterType() == StreamType)
                                   .ToList();
            if (lsr.Count() == 1)
            {
                // The router is taken before Remove because it is removed from LStreamRouter
                // below; lsr is a snapshot taken before that.
                IStreamRouter ISR = lsr.ElementAt(0);
                // The return value of Remove is not used; the method's result depends only on
                // finding one router of the type.
                lsr.ElementAt(0).Remove(Tag);
                // A FIX bridge left without outputs is stopped and dropped from the list, so the
                // next FIX StartRecord builds a fresh bridge with a new file.
                if (ISR.IsRouterOutless() && ISR.GetRouterType() == StreamRouter.TYPE.FIX)
                {
                    ISR.Stop();
                    LStreamRouter.Remove(ISR);
                }
            }
            BroadCastEventCollected();
            // lsr is a snapshot, so this count still reflects the router found before a FIX
            // router is removed.
            return lsr.Count() == 1;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Stop a recording port by tag
        /// </summary>
        /// <param name="Tag"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool StopRecord(GNSSTag Tag)
        {
            bool res = true;
            PrepareEventCollection();
            /// Detach all record with Tag from router(s)
            List<IStreamRouter> ldlt = new List<IStreamRouter>();
            // Detaches the tag from every router and collects FIX bridges left without outputs.
            // They are removed after the loop, because removing from LStreamRouter while the
            // foreach is enumerating it would throw InvalidOperationException.
            foreach (IStreamRouter isr in LStreamRouter)
            {
                res |= isr.Remove(Tag);
                if (isr.IsRouterOutless() && isr.GetRouterType() == StreamRouter.TYPE.FIX)
                {
                    isr.Stop();
                    ldlt.Add(isr);
                }
            }
            foreach (IStreamRouter dead in ldlt)
            {
                LStreamRouter.Remove(dead);
            }

            BroadCastEventCollected();
            return res;
        }
        #endregion

        #region GNSSStationservice
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Register a generic event generator
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool RegisterServiceEvent(Action<Object, GNSSStationEvent> act)
        {
            // Only two transitions are accepted: null to a handler (register) and a handler to
            // null (unregister). Replacing one handler with another, or passing null when none is
            // set, returns false and leaves the handler unchanged.
            if ((GNSSStationEventHandler == null && act != null) ||
                (GNSSStationEventHandler != null && act == null))
            {
                GNSSStationEventHandler = act;
            }
            else
            {
                return false;
            }
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Register Deviceevent/Data evt, overload of data delegate
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool RegisterServiceDataEvent(GNSSStation.DataEvent act)
        {
            // Multicast add: the same handler registered twice is invoked twice per event. The
            // call cannot fail, so it returns true.
            DelegateDataEvent += act;
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Unregister to Deviceevent/Data evt, overload of data delegate
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool UnRegisterServiceDataEvent(GNSSStation.DataEvent act)
        {
            // Removes one registration of act; removing a handler that was never added leaves the
            // chain unchanged and still returns true.
            DelegateDataEvent -= act;
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Register DeviceStatusEvt event, overload of status delegate
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool RegisterServiceStatusEvent(GNSSStation.StatusEvent act)
        {
            DelegateStatusEvent += act;
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Unregister to DeviceStatusEvt event, overload of status delegate
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool UnRegisterServiceStatusEvent(GNSSStation.StatusEvent act)
        {
            DelegateStatusEvent -= act;
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Forward a GNSSStation event to the registered event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool ServiceEvent(Object sender, GNSSStationEvent evt)
        {
            // The sender argument is not forwarded; the handler always receives this station as
            // sender.
            if (GNSSStationEventHandler == null)
            {
                return false;
            }
            GNSSStationEventHandler(this, evt);
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To retreive Product 
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual IProduct GetProductInterface()
        {
            return InterfaceProduct;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To retreive Metadata 
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual IMetaData GetMetaData()
        {
            return IMtD;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To retreive MetadataTriggers 
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual MetaDataTriggers GetMetaDataTriggers()
        {
            return IMDt;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To clear dataruntime 
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public virtual bool EmptyDataBase()
        {
            // Clearing goes through the metadata's product object and returns its result.
            return IMtD.GetProduct().EmptyDataBase();
        }
        #endregion

        #region GNSSStationevent_system
        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Collect StreamRouterEvent Start
        /// </summary>
        ///////////////////////////////////////////////////////////////////////
        public virtual void PrepareEventCollection()
        {
            // A fresh list each call discards events collected but not yet broadcast. Router
            // events raised between two commands are therefore lost when the next command starts.
            lSRE = new List<StreamRouterEvent>();
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Broadcast streamrouter event end
        /// </summary>
        ///////////////////////////////////////////////////////////////////////
        public virtual void BroadCastEventCollected()
        {
            // ERRORS
            var errors = lSRE.Where(StreamRouterEvent => StreamRouterEvent.Category == EventCategory.ERROR);
            // Errors are sent before infos, each as one event whose item is "Ko" or "Ok", carrying
            // all router events of that category. The list is not cleared here, so a second
            // broadcast without a new Prepare resends the same entries.
            if(errors.Count() > 0)
                ServiceEvent(this, new GNSSStationEvent(StationName, "Ko", "", EventCategory.ERROR, errors.ToList()));
            // INFOS
            var infos = lSRE.Where(StreamRouterEvent => StreamRouterEvent.Category == EventCategory.INFO);
            if (infos.Count() > 0)
                ServiceEvent(this, new GNSSStationEvent(StationName, "Ok", "", EventCategory.INFO, infos.ToList()));
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Callback for streamrouter events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        /////////////////////////////////////////////////////////////////////////
        public virtual void RouterEvents(Object sender, StreamRouterEvent evt)
        {
            // Registered as the service event of routers built here; events arriving before the
            // first PrepareEventCollection are dropped.
            if (lSRE != null)
            {
                lSRE.Add(evt);
            }
        }

        #region Tools 
        //////////////////////////////////////////////
        /// <summary>
        /// FillRecord, push data into an existing recording streamrouter by type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        //////////////////////////////////////////////
        public virtual bool FillRecord(StreamRouter.TYPE type, String content)
        {
            // Looks at the input port of each router of the given type and writes to the first
            // open one, returning true when Write gives a non-negative count. If no router matches
            // or none is open, the result is false.
            foreach (var ISP in LStreamRouter.Where(sr => sr.GetRouterType() == type).Select(sr => sr.GetISPInput()))
            {
                if (ISP.IsStreamOpen())
                    return((IStreamPortWrite)ISP).Write(content) >= 0;
            }
            return false;
        }

        //////////////////////////////////////////////
        /// <summary>
        /// CreateRouterBridgeRecorder,  to create a streamrouter port bridge
        /// </summary>
        /// <param name="rtype"></param>
        /// <param name="RecordingLocation"></param>
        //////////////////////////////////////////////
        private void CreateRouterBridgeRecorder(StreamRouter.TYPE rtype, string RecordingLocation)
        {
            // The bridge serves as the router's input, so FillRecord with TYPE.FIX writes content
            // into it; its name is built from the type and location, e.g. "FIX with port "
            // followed by the location.
            var PR = new PortBridge(string.Format("{0} with port {1}", rtype.ToString(), RecordingLocation));
            List<IStreamPort> lspo = new List<IStreamPort>();
            // FileMode.Create truncates any existing file at the location, unlike the OpenOrCreate
            // outputs added by StartRecord; the port is tagged "FIX".
            var spf = new SP_IOFile(RecordingLocation, false, false, FileMode.Create, 
                                    FileAccess.Write, FileShare.Read, 
                                    GNSSTag.Factory(null, "FIX", null));

            lspo.Add(spf);
            var LRT = StreamRouter.Factory(rtype, PR, lspo);
            // Hooks the new router into the event collection so its errors and infos reach the
            // station handler during the current command.
            LRT.RegisterServiceEvent(RouterEvents);
            // Goes through the virtual Add, so a derived override also sees bridge routers.
            Add(LRT);
        }
        #endregion
        #endregion

        
    }

}
