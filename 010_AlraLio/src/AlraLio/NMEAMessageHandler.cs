/*
 * Filters the NMEA messages of one device by header and forwards the selected ones as NMEA_Msg
 * events. StreamFilter keeps a sorted map from each known header to an on/off flag, kept in step
 * with the list of active headers, plus a record of every header actually received. Run registers
 * StreamInput with the rover interface; while running, matching messages are raised at once, while
 * suspended they are buffered until Replay raises them in arrival order, and Stop unregisters and
 * discards the buffer. Headers announced later by the configuration are added and switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlraLio;
using AlraLio.Data;
using GNSSStationCore;
using Tools;
using TMessage = GNSSStationCore.TMessage;

namespace AlraLio
{
    /// <summary>
    /// Event payload carrying one NMEA message.
    /// </summary>
    public class NMEAMsgEventArgs : EventArgs
    {
        public TMessage objMessageIn { get; set; }

        // Class constructor, do nothing at plateform level.
        public NMEAMsgEventArgs()
        {

        }
    }

    public class StreamFilter
    {
        /// <summary>
        /// Logger shared by every StreamFilter instance.
        /// </summary>
        protected static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.STREAM_FILTER, new Action<ApplicationSystem.Information>(Vortex.Collect));

        string DeviceName;
        TConfiguration _ConfigurationIn;
        /// <summary>
        /// Chooses whether GetListOfheaderVisible lists only received headers or every known one.
        /// </summary>
        public bool RECEIVED_enable { get; set; }

        /// <summary>
        /// Sorted map from header to whether it is shown; UpdateOnOff makes each flag match
        /// _ActivFilter.
        /// </summary>
        SortedDictionary<string, bool> _NMEAHeaderFilter;
        /// <summary>
        /// Every distinct header seen in incoming data, whatever the filter, plus headers added
        /// through AddNMEA.
        /// </summary>
        List<string> NMEAMessageReceivedWithoutFilter = new List<string>();
        bool _Run;

        /// <summary>
        /// Headers whose messages are forwarded; after UpdateFilter this is the caller's own list.
        /// </summary>
        List<string> _ActivFilter;
        /// <summary>
        /// Messages held while suspended, waiting for Replay or discarded by Stop.
        /// </summary>
        List<TMessage> _BufferMsg;
        /// Type of message filter
        public enum Protocol
        {
            NMEA,
            BINARY,
            DEBUG
        }

        public delegate void EvtNewNMEAString(string NewMessage);
        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event NMEAMsg NMEA_Msg = delegate(Object a, NMEAMsgEventArgs e) { };
        public event EvtNewNMEAString NewNMEACommands = delegate(string a) { };

        /// <summary>
        /// Case-insensitive substring used by GetListOfheaderVisible; an empty string shows every
        /// header.
        /// </summary>
        public string FilterView
        {
            get;
            set;
        }

        public StreamFilter(string Device, TConfiguration Config)
        {
            _Run = false;
            DeviceName = Device;
            _ConfigurationIn = Config;
            _NMEAHeaderFilter = new SortedDictionary<string, bool>();
            _ActivFilter = new List<string>();
            _BufferMsg = new List<TMessage>();
            FilterView = "";
             // New headers announced by the device's NMEA configuration reach AddNMEA, and every
             // header already known starts switched off.
             GSM.GetProduct(DeviceName).GetNmeaConfiguration().eventRefreshNMEADataBase += AddNMEA;

            foreach (string NMEAHeader in GSM.GetProduct(DeviceName).GetNmeaConfiguration().LNMEAListofNMEALabel())
            {

                _NMEAHeaderFilter.Add(NMEAHeader, false);
            }
            

        }

        /// <summary>
        /// With RECEIVED_enable set, this lists only headers actually received; otherwise it lists
        /// every known header. Received headers that are not keys of _NMEAHeaderFilter are left out.
        /// </summary>
        public SortedDictionary<string, bool> GetListOfheaderVisible
        {
            get
            {
                
                List<string> snmea = new List<string>();
                if (RECEIVED_enable)
                {
                    
                    IEnumerable<string> _nmea = from NMEAHeader in NMEAMessageReceivedWithoutFilter
                        where _NMEAHeaderFilter.ContainsKey(NMEAHeader)
                        select NMEAHeader;
                    if (_nmea != null)
                        snmea = _nmea.ToList();
                }
                else
                {
                    IEnumerable<string> _nmea = from NMEAHeader in _NMEAHeaderFilter.Keys
                                                select NMEAHeader;
                    if (_nmea != null)
                        snmea = _nmea.ToList();
                }

                //recopiance des message du filtre
                SortedDictionary <string, bool> _copy = new SortedDictionary<string, bool>();

                foreach (String s in snmea)
                {
                    // Example: a FilterView of "gga" keeps "GPGGA" because both sides are
                    // upper-cased before the Contains test.
                    if (FilterView == "")
                    {
                        _copy.Add(s, _NMEAHeaderFilter[s]);

                    }
                    else
                    {
                        if (s.ToUpper().Contains(FilterView.ToUpper()))
                        {
                            _copy.Add(s, _NMEAHeaderFilter[s]);
                        }
                    }
                }

                return _copy;
            }
        }

        /// <summary>
        /// Only an unknown label is handled: it is added switched on, made active and marked as
        /// received, then NewNMEACommands announces it; a known label is ignored.
        /// </summary>
        public void AddNMEA(string  NMEALabel)
        {
            if (!(_NMEAHeaderFilter.ContainsKey(NMEALabel)))
            {
                // le nouveau message est inconnu il faut le rajouter et le rendre visible:
                _NMEAHeaderFilter.Add(NMEALabel, true);
                _ActivFilter.Add(NMEALabel);
                NMEAMessageReceivedWithoutFilter.Add(NMEALabel);
                UpdateOnOff();
                NewNMEACommands(NMEALabel);


            }
           
        }

        /// <summary>
        /// Hands out the live map itself, so a caller's changes act directly on this filter.
        /// </summary>
        public SortedDictionary<string, bool> NMEAFilter
        {
            get { return _NMEAHeaderFilter; }
            set { _NMEAHeaderFilter = value; }
        }

        /// <summary>
        /// Starts forwarding and subscribes StreamInput to the device's data events.
        /// </summary>
        public void Run()
        {
            _Run = true;
            //register the event
            ((IGNSSStation)GSM.Manager.GetRoverInterface(DeviceName)).RegisterServiceDataEvent(new GNSSStation.DataEvent(StreamInput));
        }

        /// <summary>
        /// Raises each buffered message in arrival order and empties the buffer, with running
        /// switched back on.
        /// </summary>
        public void Replay()
        {
            _Run = true;
            foreach (TMessage MsgIn in _BufferMsg)
            {
                NMEAMsgEventArgs _NMEAMsgEventArgs = new NMEAMsgEventArgs();
                _NMEAMsgEventArgs.objMessageIn = MsgIn;
                NMEA_Msg(this, _NMEAMsgEventArgs);
            }
            _BufferMsg.Clear();
        }
        /// <summary>
        /// Unregisters from the device when its interface is still found, and drops any buffered
        /// messages.
        /// </summary>
        public void Stop()
        {
            _Run = false;
            //unregister the event 
            IGNSSStation _GNSSStation = (IGNSSStation)GSM.Manager.GetRoverInterface(DeviceName);
            if (_GNSSStation != null)
                _GNSSStation.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(StreamInput));

            _BufferMsg.Clear();

        }

        /// <summary>
        /// Keeps the subscription, so matching messages are buffered for Replay instead of raised.
        /// </summary>
        public void Suspend()
        {
            _Run = false;
        }

        /// <summary>
        /// Acts only on events that include NMEA data, reading every NMEA message currently held
        /// for the device.
        /// </summary>
        private void StreamInput(Object Sender, GNSSStationCore.GNSSStationDataEvent evt)
        {
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.NMEA))
            {
                List<TMessage> listMsgIn = GSM.GetMD_Product(DeviceName).GetAllNMEAmsg();

                // Received headers are recorded before filtering, so they show up even while
                // nothing is active.
                ListMessageReceivedWithoutFilter(listMsgIn);

                // With no active header nothing is forwarded or buffered.
                if (_ActivFilter.Count != 0)
                {
                    foreach (TMessage msg in listMsgIn)
                    {

                        if (_ActivFilter.Contains(msg.MessageId))
                        {
                            if (!_Run)
                            {
                                //si je suis en pause, je bufferise
                                _BufferMsg.Add(msg);
                            }
                            else
                            {
                                if (NMEA_Msg != null)
                                {
                                    NMEAMsgEventArgs _NMEAMsgEventArgs = new NMEAMsgEventArgs();
                                    _NMEAMsgEventArgs.objMessageIn = msg;
                                    NMEA_Msg(this, _NMEAMsgEventArgs);
                                }
                            }
                        }
                    }
                }


            }

        }

        /// <summary>
        /// Adds each message id not seen before, keeping the received list free of repeats from
        /// incoming data.
        /// </summary>
        private void ListMessageReceivedWithoutFilter(List<TMessage> LTM)
        {
            foreach (TMessage _Tm in LTM)
            {
                if (!(NMEAMessageReceivedWithoutFilter.Contains(_Tm.MessageId)))
                    NMEAMessageReceivedWithoutFilter.Add(_Tm.MessageId);
            }

        }

        /// <summary>
        /// Takes FilterIndex by reference as the new active list, emptying the old list first
        /// unless it is the same object, then refreshes the flags.
        /// </summary>
        public void UpdateFilter(List<string> FilterIndex)
        {
            if (!ReferenceEquals(_ActivFilter, FilterIndex))
                _ActivFilter.Clear();
            _ActivFilter = FilterIndex;
            UpdateOnOff();

        }
        //compare the list of ACTIV NMEA header with 
        //the NMEA header list in order to set the boolean value
        ///NMEA header available list
        private void UpdateOnOff()
        {
            List<string> _ListHeader = _NMEAHeaderFilter.Keys.ToList();
            
            foreach (String s in _ListHeader)
            {
                if (_ActivFilter.Contains(s))
                    _NMEAHeaderFilter[s] = true;
                else
                    _NMEAHeaderFilter[s] = false;
            }
        }
    }
}
