/*
 * Buffers binary messages whose key passes an acceptance list, caps the buffer at 1000 entries and
 * tells a monitor form, through one delegate, which index ranges to draw. RefreshFormBinMonitor
 * appends under thisLock, and a 500 ms timer wired up by Run reports the range added since the
 * last report. An overflow while running trims the oldest 10 and asks for a redraw; while paused,
 * a full buffer freezes and later messages are dropped until Resume empties it. After Stop, the
 * getters read through an index list built by UpdateMsgViewFilter, so their indexes then refer to
 * the filtered view rather than the buffer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tools;
 
namespace AlraLio
{
    public class Filter : IDisposable
    {
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.FILTER, new Action<ApplicationSystem.Information>(Vortex.Collect));

        /// <summary>
        /// Device identifier kept from the constructor; nothing else in this class reads it.
        /// </summary>
        string objDevice;
        /// <summary>
        /// Acceptance list of message keys: null means no filter exists and no message is stored,
        /// and empty means nothing is accepted until keys are added.
        /// </summary>
        List<UInt16> BinKeyMessageList;
        /// <summary>
        /// Keys of the view filter, held by reference to the list last passed to
        /// UpdateMsgViewFilter.
        /// </summary>
        List<UInt16> DisplayBinKeyMsgList;
        /// <summary>
        /// Buffer positions of the messages that match the view filter; getters use it only after
        /// Stop and only when it is not empty.
        /// </summary>
        List<int> DisplayBinMsgIndexList;
        /// <summary>
        /// Stored messages, oldest first, never holding more than NB_MESSAGE_TO_TRIG_OVERFLOW
        /// entries.
        /// </summary>
        List<TBinaryMessage> BinMsgList;
        




        /// <summary>
        /// Kind of refresh passed as the first argument of the monitor delegate; the next two
        /// arguments are the first and last index to draw.
        /// </summary>
        public enum EnumEvent
        {
            E_EVT_REFRESH_BIN_MONITOR = 0,
            E_EVT_OVERFLOW_REDRAW_BIN_MONITOR = 1,
            E_EVT_REFRESH_FILTERED_BIN_MONITOR = 2,
        }

        enum EnumMessage
        {
            E_ERR_GET_BIN_MSG = 0,
            E_ERR_DEL_MSG_IN_BUFF,
            E_ERR_GET_BIN_MSG_LIST,
            E_ERR_OVERFLOW_IN_PAUSE
        }

        /// <summary>
        /// Log texts indexed by EnumMessage, so both must keep the same order.
        /// </summary>
        static string[] vecMessages =
		{
            "TStreamFilter: Exception in GetBinaryMessage function:{0}",
			"TStreamFilter: Exception in DeleteMsgInBuffer function:{0}",
            "TStreamFilter: Exception in GetBinaryMessageList function:{0}",
            "TStreamFilter: Overflow during pause, incoming messages are lost"
		};

        /// <summary>
        /// _Run is true while capturing (Run, Resume) and _Stop is true only after Stop; Suspend
        /// clears _Run and leaves _Stop as it is.
        /// </summary>
        bool _Run;
        bool _Stop;

        /// <summary>
        /// First buffer index not yet reported to the monitor; every report moves it to the buffer
        /// count.
        /// </summary>
        int LatestDisplayRefreshIndex = 0;

        /// <summary>
        /// Counts overflow trims made while running; it only grows.
        /// </summary>
        int nbOflw;
        const int NB_MESSAGE_TO_TRIG_OVERFLOW = 1000;
        const int TIMER_REFRESH_PERIOD = 500;
        System.Timers.Timer TmRefresh;
        /// <summary>
        /// Incremented on each timer report and passed as the delegate's last argument, so
        /// successive reports can be told apart.
        /// </summary>
        int timer_id = 0;
        /// <summary>
        /// Guards BinMsgList, the index lists and LatestDisplayRefreshIndex between the capture
        /// caller and the timer thread.
        /// </summary>
        object thisLock = new object();

        /// <summary>
        /// Gets the filter generale object's lock (object filter)
        /// </summary>
        /// <returns></returns>
        public object GetFilterLock
        {
            // The getters below take no lock themselves, so a caller that reads while capture goes
            // on can hold this lock around its reads.
            get { return thisLock; }
        }



        /// <summary>
        /// Set when the buffer is full while not running; it blocks every further add until Resume
        /// or Run clears it.
        /// </summary>
        bool OverflowDuringPause = false;

        const int NB_MESSAGE_TO_DELETE = 10;

        private event DelRefreshFormBinMonitorEventHandler eventRefreshFormBinMonitor;
        public DelRefreshFormBinMonitorEventHandler EventRefreshFormBinMonitor
        {
            get { return eventRefreshFormBinMonitor; }
            set { eventRefreshFormBinMonitor = value; }
        }

        public bool IsOverflowHappened
        {
            get { return OverflowDuringPause; }
        }

        /// <summary>
        /// Reports how many of the oldest messages one overflow trim removes.
        /// </summary>
        public int GetNbMsgDelete
        {
            get { return NB_MESSAGE_TO_DELETE; }
        }

        public Filter(string objDeviceIn)
        {
            objDevice = objDeviceIn;

            BinMsgList = new List<TBinaryMessage>();
            DisplayBinMsgIndexList = new List<int>();
            DisplayBinKeyMsgList = new List<UInt16>();

            // A no-op default means the delegate can be invoked before any form sets it, without a
            // null check.
            eventRefreshFormBinMonitor = delegate(EnumEvent a, int e, int f, int h){return;};

            OverflowDuringPause = false;

            // The timer is only created here; Run attaches the Elapsed handler and starts it.
            TmRefresh = new System.Timers.Timer();
        }

        //Toutes les variables et méthodes concernant la partie BIN
        //////////////////////////////////////////////////////////


        public void RefreshFormBinMonitor(TBinaryMessage objMsgIn)
        {
            // Trims, the overflow flag and the append happen under one lock, so the timer never
            // sees a half-updated buffer or index.
            lock (thisLock)
            {
                // Overflow is checked before the append: a buffer at 1000 is either cut back to
                // 990 while running, or frozen while paused.
                if (BinMsgList.Count == NB_MESSAGE_TO_TRIG_OVERFLOW)
                {
                    if (_Run)
                    {
                        nbOflw++;
                        BinMsgList.RemoveRange(0, NB_MESSAGE_TO_DELETE);
                        // Trace: with 1000 messages and LatestDisplayRefreshIndex at 995, removing
                        // 10 leaves 990 and moves the index to 985; the redraw covers 985..989 and
                        // the index then becomes 990, so the timer will not report those rows
                        // again.
                        LatestDisplayRefreshIndex = Math.Max(0, LatestDisplayRefreshIndex - NB_MESSAGE_TO_DELETE);
                        eventRefreshFormBinMonitor(EnumEvent.E_EVT_OVERFLOW_REDRAW_BIN_MONITOR, LatestDisplayRefreshIndex, BinMsgList.Count - 1, 0);
                        LatestDisplayRefreshIndex = BinMsgList.Count;
                    }
                    else
                    {
                        // The flag and the log entry happen only once per pause; later calls just
                        // skip the add below.
                        if(!OverflowDuringPause)
                        {
                            OverflowDuringPause = true;
                            log.SetInfo(vecMessages[(int)EnumMessage.E_ERR_OVERFLOW_IN_PAUSE]);
                        }
                    }
                }

                // Messages are stored only if a bin filter exists, no pause overflow is pending
                // and the key is in the acceptance list.
                if (BinKeyMessageList != null)
                {
                    if (!OverflowDuringPause)
                    {
                        if (BinKeyMessageList.Contains(objMsgIn.Key))
                        {
                            BinMsgList.Add(objMsgIn);
                        }
                    }
                }
            
            }
        }    

    /// <summary>
    /// Runs on a timer thread every 500 ms once Run has started it, and reports only the messages
    /// added since the previous report.
    /// </summary>
    private void TmRefresh_Elapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            lock (thisLock)
            {
                int nbMsg = BinMsgList.Count;
                if (LatestDisplayRefreshIndex < nbMsg)
                {
                    timer_id++;
                    // Example: with LatestDisplayRefreshIndex 990 and 1000 messages, the monitor
                    // is told to draw 990..999 and the index moves to 1000.
                    int LastUpDateIndex = nbMsg - 1;
                    eventRefreshFormBinMonitor(EnumEvent.E_EVT_REFRESH_BIN_MONITOR, LatestDisplayRefreshIndex, LastUpDateIndex, timer_id);
                    LatestDisplayRefreshIndex = nbMsg;
                }
            }
        }

        /// <summary>
        /// Empties the buffer and resets the report index, so the next timer tick reports from
        /// index 0.
        /// </summary>
        public void ClearMsgBuffer()
        {
            
            if (BinMsgList.Count != 0)
            {
                BinMsgList.Clear();
            }

            LatestDisplayRefreshIndex = 0;

        }

        /// <summary>
        /// Gets a binary message object according to its index position in the buffer. 
        /// </summary>
        /// <param name="index">index of Bin message to get. </param>
        /// <returns>a TBinaryMessage object.</returns>
        public TBinaryMessage GetBinaryMessage(int index)
        {
            try
            {
                // After Stop with a view filter applied, index counts positions in the filtered
                // view and is mapped to the buffer position; otherwise it is a plain buffer index.
                if (_Stop && DisplayBinMsgIndexList.Count != 0)
                {
                    return BinMsgList[DisplayBinMsgIndexList[index]];
                }
                else
                {
                    return BinMsgList[index];
                }                
            }
            catch (Exception e)
            {
                string err = String.Format(vecMessages[(int)EnumMessage.E_ERR_GET_BIN_MSG], e.Message);
                log.SetError(err);
                return null;
            }
         }

        /// <summary>
        /// Appends to list the messages from idx_min to idx_max inclusive; a null list is ignored.
        /// </summary>
        public void GetBinaryMessagesInRange(int idx_min, int idx_max, ref List<TBinaryMessage> list)
        {
            if (list != null)
            {
                // The upper bound is clamped to the buffer: with 10 messages, idx_min 5 and
                // idx_max 20 give idx_max 9 and count 5, and a count of zero or less adds nothing.
                if (idx_max > (BinMsgList.Count - 1))
                {
                    idx_max = BinMsgList.Count - 1;
                }

                int count = idx_max - idx_min + 1;

                try
                {
                    // In view mode the same positions are read through DisplayBinMsgIndexList.
                    if (_Stop && DisplayBinMsgIndexList.Count != 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            list.Add(BinMsgList[DisplayBinMsgIndexList[idx_min + i]]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            list.Add(BinMsgList[idx_min + i]);
                        }

                    }
                                     
                }
                catch (Exception e)
                {
                    string err = String.Format(vecMessages[(int)EnumMessage.E_ERR_GET_BIN_MSG_LIST], e.Message);
                    log.SetError(err);
                }
            }

            
        }

        /// <summary>
        /// Appends every message from idx_min to the end of the filtered view after Stop, or of the
        /// buffer otherwise; a failure is logged and keeps what was appended before it.
        /// </summary>
        public void GetAllBinaryMessagesFrom(int idx_min, ref List<TBinaryMessage> list)
        {
            if (list != null)
            {
                try
                {
                    if (_Stop && DisplayBinMsgIndexList.Count!=0)
                    {
                        for (int i = idx_min; i < DisplayBinMsgIndexList.Count; i++)
                        {
                            list.Add(BinMsgList[DisplayBinMsgIndexList[i]]);
                        }
                    }
                    else
                    {
                        for (int i = idx_min; i < BinMsgList.Count; i++)
                        {
                            list.Add(BinMsgList[i]);
                        }
                        
                    }
                }
                catch (Exception e)
                {
                    string err = String.Format(vecMessages[(int)EnumMessage.E_ERR_GET_BIN_MSG_LIST], e.Message);
                    log.SetError(err);
                }
            }
        }       

        /// <summary>
        /// Creates or empties the acceptance list; until AddElemToBinFilter adds keys, no incoming
        /// message is stored.
        /// </summary>
        public void CreateBinFilter ()
        {
            if (BinKeyMessageList == null)
            {
                BinKeyMessageList = new List<UInt16>();
            }
            else
            {
                BinKeyMessageList.Clear();
            }
        }

        /// <summary>
        /// Has no effect before CreateBinFilter; the same key can be added more than once.
        /// </summary>
        public void AddElemToBinFilter(UInt16 keyMessage)
        {
            if(BinKeyMessageList!=null)
            {
                BinKeyMessageList.Add(keyMessage);
            }            
        }

        /// <summary>
        /// Dropping the list to null makes RefreshFormBinMonitor store nothing from now on.
        /// </summary>
        public void RemoveBinFilter()
        {
            lock (thisLock)
            {
                if (BinKeyMessageList != null)
                {
                    BinKeyMessageList.Clear();
                    BinKeyMessageList = null;
                }
            }
        }

        /// <summary>
        /// Only the key list is emptied; DisplayBinMsgIndexList keeps its positions until
        /// UpdateMsgViewFilter rebuilds it.
        /// </summary>
        public void ClearMsgViewFilter()
        {
            lock (thisLock)
            {
                if (DisplayBinKeyMsgList.Count != 0)
                {
                    DisplayBinKeyMsgList.Clear();
                }
            }    
        }

        /// <summary>
        /// Adopts KeyFilter by reference, emptying the previous key list first unless it is the
        /// same object, then rebuilds the view indexes and asks the monitor to redraw the whole
        /// filtered range.
        /// </summary>
        public void UpdateMsgViewFilter(List<UInt16> KeyFilter)
        {
            lock (thisLock)
            {
                if (DisplayBinMsgIndexList != null)
                {
                    if (DisplayBinKeyMsgList.Count != 0 && !Object.ReferenceEquals(DisplayBinKeyMsgList, KeyFilter))
                    {
                        DisplayBinKeyMsgList.Clear();
                    }
                }

                DisplayBinKeyMsgList = KeyFilter;

                UpdateDisplayMsgIndexList(true);
                // The range runs from 0 to the last filtered position; with no match the last
                // index is -1.
                eventRefreshFormBinMonitor(EnumEvent.E_EVT_REFRESH_FILTERED_BIN_MONITOR, 0, DisplayBinMsgIndexList.Count - 1, 0);
                
            }
        }

        
        /// <summary>
        /// Rebuilds the view from scratch: with filter true it keeps the positions of messages
        /// whose key is in DisplayBinKeyMsgList, otherwise every position.
        /// </summary>
        private void UpdateDisplayMsgIndexList(bool filter)
        {
            DisplayBinMsgIndexList.Clear();

            foreach (TBinaryMessage msg in BinMsgList)
            {
                if (filter)
                {
                    if (DisplayBinKeyMsgList.Contains(msg.Key))
                    {
                        // The position comes from IndexOf, which searches from the start of the
                        // buffer.
                        DisplayBinMsgIndexList.Add(BinMsgList.IndexOf(msg));
                    }
                }
                else
                {
                    DisplayBinMsgIndexList.Add(BinMsgList.IndexOf(msg));
                }
            }
        }        

        /// <summary>
        /// Starts a fresh capture: clears the pause overflow, starts the 500 ms timer and empties
        /// the view index list, so the getters use plain buffer indexes again.
        /// </summary>
        public void Run()
        {
            _Run = true;
            _Stop = false;
            OverflowDuringPause = false;
            TmRefresh.Elapsed += new System.Timers.ElapsedEventHandler(TmRefresh_Elapsed);
            TmRefresh.Interval = TIMER_REFRESH_PERIOD;
            TmRefresh.Enabled = true;
            DisplayBinMsgIndexList.Clear();
        }

        /// <summary>
        /// A buffer frozen by a pause overflow is thrown away, so capture restarts from empty;
        /// otherwise capture continues on the kept buffer. _Stop is not changed here.
        /// </summary>
        public void Resume()
        {
            if(OverflowDuringPause)
            {
                ClearMsgBuffer();
                _Run = true;
                OverflowDuringPause = false;
                TmRefresh.Enabled = true;                
            }
            else
            {
                _Run = true;
                TmRefresh.Enabled = true; 
            }
            
        }
        /// <summary>
        /// Besides pausing, setting _Stop switches the getters to the filtered view.
        /// </summary>
        public void Stop()
        {
            _Run = false;
            _Stop = true;
            TmRefresh.Enabled = false;
        }

        /// <summary>
        /// Pauses capture and refresh without switching the getters to the filtered view.
        /// </summary>
        public void Suspend()
        {
            _Run = false;
            TmRefresh.Enabled = false;
        }

        #region IDisposable Members

        /// <summary>
        /// Only the timer is released; it is set to null so a second Dispose skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.TmRefresh != null)
                {
                    this.TmRefresh.Dispose();
                    this.TmRefresh = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
