/*
 * Routes data from one input IStreamPort to a list of output ports and reports the ports' events
 * to one registered handler. Factory creates the router, subscribes it to the service events of
 * the input and the outputs, and through InterConnect registers InDataTransfer as the input's read
 * callback, so each chunk the input reads is written to every output. Start, Stop, Add, Remove,
 * Play and the other port operations open a collection with PrepareEventCollection, let PortEvents
 * gather what the ports raise, and then call BroadCastEventCollected. That method turns the
 * gathered ERROR and INFO events into at most one StreamRouterEvent each. Lockoutlist guards the
 * output list while data is forwarded or played.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GNSSStationCore
{

    public class StreamRouter : IStreamRouter
    {
        public enum TYPE { CONTROL, DEBUG, ASSISTANCE, FIX, ALL };
        public static Dictionary<TYPE, string> DTYPE = new Dictionary<TYPE, string>
        {
            { TYPE.CONTROL,     "CTRL"},
            { TYPE.DEBUG,       "DEBUG" },
            { TYPE.ASSISTANCE,  "ASSISTANCE" },
            { TYPE.FIX,         "FIX" },
            { TYPE.ALL,         "ALL" }
        };

        /// <summary>
        /// The single source: outputs receive what it reads or plays.
        /// </summary>
        private IStreamPort In;
        private List<IStreamPort> Outs = new List<IStreamPort>();
        /// <summary>
        /// Held while Outs is changed, while InDataTransfer takes its snapshot and for the whole of
        /// Play.
        /// </summary>
        private Object Lockoutlist = new object();

        public TYPE RouterType { get; private set; }

        public StreamRouter(TYPE type, IStreamPort in_sp)
        {
            RouterType = type;
            In = in_sp;

        }

        /// <summary>
        /// Outputs are added before InterConnect, so InDataTransfer is registered only after every
        /// initial output is in the list.
        /// </summary>
        public static StreamRouter Factory(StreamRouter.TYPE type, IStreamPort in_sp, List<IStreamPort> outs)
        {
            StreamRouter sr = new StreamRouter(type, in_sp);
            sr.In.RegisterServiceEvent(sr.PortEvents);
            foreach (IStreamPort sp in outs)
            {
                sr.Add(sp);
                sp.RegisterServiceEvent(sr.PortEvents);
            }
            sr.InterConnect();
            return sr;
        }
        /// <summary>
        /// Returns false when the input refuses the callback or throws while it is being
        /// registered.
        /// </summary>
        private bool InterConnect()
        {
            try
            {
                Action<byte[], ulong> action = InDataTransfer;
                return In.RegisterReadEvent(action);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Called by the input port for each chunk read. The outputs are walked in a copy taken
        /// under the lock, so Add and Remove do not change the list being walked; the writes run
        /// outside it, as a decoder's write takes the station manager's lock, which is held while
        /// the manager adds or removes an output (a rover subscribing to an assistance).
        /// </summary>
        public void InDataTransfer(byte[] ByteArray, ulong length)
        {
            IStreamPort[] outs;
            lock (Lockoutlist)
            {
                outs = Outs.ToArray();
            }
            foreach (IStreamPort isp in outs)
            {
                isp.Write(ByteArray, length);
            }
        }

        /// <summary>
        /// Outputs open before the input, so they are ready when the input starts producing. Every
        /// port is tried, and the result is false if any of them fails to open.
        /// </summary>
        public bool Start()
        {
            bool ret = true;
            PrepareEventCollection();
            foreach (StreamPort sp in Outs)
            {
                ret &= sp.StreamOpen();
            }
            ret &= In.StreamOpen();
            BroadCastEventCollected();
            return ret;
        }
        /// <summary>
        /// The reverse order of Start: the input closes first, so nothing more is forwarded while
        /// the outputs close.
        /// </summary>
        public bool Stop()
        {
            bool ret = true;
            PrepareEventCollection();
            ret &= In.StreamClose();
            foreach (StreamPort sp in Outs)
            {
                ret &= sp.StreamClose();
            }
            BroadCastEventCollected();
            return ret;
        }
        public bool Add(IStreamPort streamPort)
        {
            PrepareEventCollection();
            lock (Lockoutlist)
            {
                Outs.Add(streamPort);
                streamPort.RegisterServiceEvent(PortEvents);
            }
            BroadCastEventCollected();
            return true;
        }
        public bool Remove(IStreamPort streamPort)
        {
            PrepareEventCollection();
            lock (Lockoutlist)
            {
                // Removing a port that is not in the list does nothing and still returns true.
                if (Outs.Contains(streamPort))
                    Outs.Remove(streamPort);
            }
            BroadCastEventCollected();
            return true;
        }
        public bool Remove(GNSSTag Tag)
        {
            PrepareEventCollection();
            lock (Lockoutlist)
            {
                // The query is lazy and is re-run each time it is enumerated. Matches are
                // therefore copied into pick_list before they are removed from Outs, since
                // removing while enumerating the query would break the enumeration.
                var pick = from o in Outs
                           where o.Tag().Compare(Tag)
                           select o;
                if (pick.Count() > 0)
                {
                    List<IStreamPort> pick_list = new List<IStreamPort>();
                    foreach (IStreamPort isp in pick)
                    {
                        // Each matching output is suspended for the tag before it leaves the
                        // router.
                        isp.StreamSuspend(Tag);
                        pick_list.Add(isp);
                    }
                    foreach (StreamPort sp in pick_list)
                    {
                        Outs.Remove(sp);
                    }
                }
            }
            BroadCastEventCollected();
            return true;
        }
        public bool Resume(GNSSTag TAG)
        {
            bool ret = true;
            PrepareEventCollection();
            foreach (StreamPort sp in Outs)
            {
                ret |= sp.StreamResume(TAG);
            }
            BroadCastEventCollected();
            return ret;
        }
        public bool Suspend(GNSSTag TAG)
        {
            bool ret = true;
            PrepareEventCollection();
            foreach (StreamPort sp in Outs)
            {
                ret |= sp.StreamSuspend(TAG);
            }
            BroadCastEventCollected();
            return ret;
        }
        /// <summary>
        /// The whole playback runs under Lockoutlist, so Add, Remove and InDataTransfer wait until
        /// it ends. There are four cases: read to the end, read until a label, read one chunk of
        /// ChunckMax, or hand the request to the input's StreamPlay.
        /// </summary>
        public bool Play(StreamPort.Request request)
        {

            bool ret = false;
            TSConsole.WriteLine("req mode " + request.DecoderMode + " position " + request.ToPosition + " label " + (((request.UntilLabels != null) && (request.UntilLabels.Count() != 0)) ? request.UntilLabels[0] : "rien"));
            PrepareEventCollection();
            lock (Lockoutlist)
            {
                if (In.IsStreamOpen())
                {
                    if (request.ToEnd)
                    {
                        // A ChunckMax of 0 means 1024-byte chunks. A 2500-byte input is read as
                        // 1024, 1024 and 452 bytes, and the short read ends the loop.
                        ulong playl = (request.ChunckMax > 0 ? request.ChunckMax : 1024);
                        byte[] playdata = new byte[playl];
                        ulong tot_plRead = 0;
                        do
                        {
                            tot_plRead = In.Read(ref playdata, playl);
                            foreach (IStreamPort isp in Outs)
                            {
                                isp.SetMode(request.DecoderMode);
                                isp.Write(playdata, tot_plRead);
                            }
                        } while (tot_plRead == playl);
                        ret = true;
                    }
                    else
                        if ((request.UntilLabels != null) && (request.UntilLabels.Count() != 0))
                        {
                            ulong playl = (request.ChunckMax > 0 ? request.ChunckMax : 1024);
                            byte[] playdata = new byte[playl];
                            ulong tot_plRead = 0;
                            string val;
                            bool val_found = false;
                            do
                            {
                                val_found = false;
                                tot_plRead = In.Read(ref playdata, playl);
                                val = System.Text.Encoding.ASCII.GetString(playdata, 0, (int)tot_plRead);
                                foreach (IStreamPort isp in Outs)
                                {
                                    isp.Write(playdata, tot_plRead);
                                }
                                foreach (string label in request.UntilLabels)
                                {

                                    // Each chunk is decoded and searched on its own, so a label
                                    // split across two chunks is not found. The chunk is forwarded
                                    // before the search, so the chunk that contains the label is
                                    // still delivered.
                                    val_found = val.Contains(label);
                                    if (val_found)
                                        break;
                                }
                            } while (!val_found && (tot_plRead == playl));
                            // True only when the last read was a full chunk; stopping on a short
                            // read gives false even if that chunk held a label.
                            if (tot_plRead == playl)
                                ret = true;
                            else
                                ret = false;
                        }
                        else
                        {
                            if (request.ChunckMax > 0)
                            {
                                byte[] playdata = new byte[request.ChunckMax];
                                ulong tot_plRead = In.Read(ref playdata, request.ChunckMax);
                                foreach (IStreamPort isp in Outs)
                                {
                                    isp.SetMode(request.DecoderMode);
                                    isp.Write(playdata, tot_plRead);
                                }
                                // True when a full chunk was read.
                                if (tot_plRead >= request.ChunckMax)
                                    ret = true;
                                else
                                    ret = false;
                            }
                            else
                            {
                                // With no chunk size and neither ToEnd nor labels set, the input
                                // plays the request itself, and ret is left false.
                                In.StreamPlay(request);
                            }
                        }
                }
                else
                    ret = false;
            }
            BroadCastEventCollected();
            return ret;
        }
        public StreamPort.Info GetStreamInfo()
        {
            StreamPort.Info info = null;
            PrepareEventCollection();
            // A closed input gives an Info built as (false, 0, 0) without querying the port.
            if (In.IsStreamOpen())
            {
                info = In.StreamGetInfo();
                TSConsole.WriteLine(info.Size + " " + info.ReadIndex);
            }
            else
            {
                info = new StreamPort.Info(false, 0, 0);
            }
            BroadCastEventCollected();
            return info;
        }

        public StreamRouter.TYPE GetRouterType()
        {
            return RouterType;

        }
        public bool IsRouterOutless()
        {
            return (Outs.Count() == 0);
        }

        public bool IsConnected()
        {
            return In.IsStreamOpen();
        }
        public bool IsRecord()
        {
            // True only when exactly one output records; none or several give false.
            return (from IStreamPort in Outs where IStreamPort.IsRecord() select IStreamPort).Count() == 1;
        }
        public bool IsReplay()
        {
            // The router counts as replaying when the input's media name is "IOFILE".
            return In.media() == "IOFILE";
        }
        public string GetInName()
        {
            if (In != null)
            {
                return In.GetName();
            }
            return "";
        }
        /// <summary>
        /// Only the first handler is kept. Later registrations return false and are ignored.
        /// </summary>
        public bool RegisterServiceEvent(Action<Object, StreamRouterEvent> act)
        {
            if (StreamRouterEventHandler == null)
                StreamRouterEventHandler = act;
            else
                return false;
            return true;
        }
        public bool ServiceEvent(Object sender, StreamRouterEvent evt)
        {
            if (StreamRouterEventHandler == null)
                return false;
            // The router itself is passed as sender, whatever sender was given.
            StreamRouterEventHandler(this, evt);
            return true;
        }
        public IStreamPort GetISPInput()
        {
            return In;
        }
        protected Action<Object, StreamRouterEvent> StreamRouterEventHandler = null;

        private List <StreamPortEvent> lSPE = null;
        private Object LockEvents = new object();
        /// <summary>
        /// Events raised before the first PrepareEventCollection are dropped. After that the list
        /// stays in place, so events raised between operations pile up until the next Prepare
        /// replaces the list.
        /// </summary>
        public void PortEvents(Object sender, StreamPortEvent evt)
        {
            lock (LockEvents)
            {
                if (lSPE != null) lSPE.Add(evt);
            }
        }

        private void PrepareEventCollection()
        {
            lock (LockEvents)
            {
                lSPE = new List<StreamPortEvent>();
            }
        }
        /// <summary>
        /// The list is copied under the lock, so ports can keep adding events while the copy is
        /// filtered. Events in categories other than ERROR and INFO are not forwarded. An operation
        /// with both kinds yields the error event first, then the info event.
        /// </summary>
        private void BroadCastEventCollected()
        {
            List<StreamPortEvent> collected;
            lock (LockEvents)
            {
                collected = new List<StreamPortEvent>(lSPE);
            }
            var list_err = from StreamPortEvent in collected
                           where StreamPortEvent.Category == GNSSStation.EventCategory.ERROR
                           select StreamPortEvent;
            if (list_err.Count() != 0)
            {
                StreamRouterEvent sre = new StreamRouterEvent("Port error", "Operation failed", false, GNSSStation.EventCategory.ERROR);
                // This Add replaces the event's list with the filtered one.
                sre.Add(list_err.ToList());
                ServiceEvent(this, sre);
            }
            var list_info = from StreamPortEvent in collected
                            where StreamPortEvent.Category == GNSSStation.EventCategory.INFO
                            select StreamPortEvent;
            if (list_info.Count() != 0)
            {
                StreamRouterEvent sre = new StreamRouterEvent("Port", "Operation ok", true, GNSSStation.EventCategory.INFO);
                sre.Add(list_info.ToList());
                ServiceEvent(this, sre);
            }


        }
    }


}
