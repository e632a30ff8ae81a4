/*
 * Wraps one handle into a native RTCM decoding library; the constructor, ReloadParser, Monitor,
 * IsRTCM and DetectSequence make their native calls under one static lock shared by every
 * instance. The constructor registers a handle, Feed pushes raw bytes into it, and Monitor then
 * pulls three things back. Per-message counts go to the device's product data, per-satellite C/N0
 * records are merged into DSatInfoRtcm, and undecoded bytes are copied into Waste. DSatInfoRtcm is
 * keyed by PRN and pruned whenever a newer receive time arrives, with a snapshot kept in
 * DSatInfoRtcmCache. Close unregisters the handle after any decoding task has stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Tools;
using Tools.DictionnaryUtils;
using Tools.GNSS;

namespace GNSSStationCore
{
    public class RTCMParser
    {
        /// <summary>
        /// max number of satellites from RTCM messages
        /// </summary>
        private const int MAX_SAT = 400;
        private const int MAX_FREQ = 3;

        /// <summary>
        /// Object locker to ensure only 1 call is done at the time to RTCM decoder DLL
        /// </summary>
        private static volatile object LockBusy = new object();

        /// <summary>
        /// Used only by CheckLibrary to test whether a DLL can be loaded by name; a zero handle
        /// means loading failed.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        private string DeviceName;
        private List<SatInfo> LSatInfo = new List<SatInfo>(MAX_SAT);
        /// <summary>
        /// Native decoder handle. -1 means registration failed, and that value is still passed to
        /// later native calls.
        /// </summary>
        private int PoolHandler = -1;
        private System.Timers.Timer Tim;
        private Task DecodingTask;
        private CancellationToken CancelTokenFlash;
        private CancellationTokenSource cts;
        private ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.DECODER, Vortex.Collect);

        /// <summary>
        /// Highest TimeReceived value seen so far in satellite records. It starts at 0, only grows,
        /// and drives both the pruning and the cache snapshot in Monitor.
        /// </summary>
        public int localtime;

        /// <summary>
        /// RTCM Decoding Commands
        /// </summary>
        public enum CMD
        {
            /// <summary>
            /// These values are passed as the DataType argument of rtcm_MonitorDecoding. MSG_NAME
            /// and MSG_CNT take a message index below the MSG_RECORDED count, and SEQ_IDX takes an
            /// index below the SEQ_DEPTH count.
            /// </summary>
            SOMETHING_NEW = 0,
            MSG_RECORDED = 1,
            MSG_NAME = 2,
            MSG_CNT = 3,
            SEQ_DEPTH = 4,
            SEQ_IDX = 5
        }

        public enum CMD_UNDECODED
        {
            /// <summary>
            /// READ returns the number of pending undecoded bytes; Monitor sends RESET only after
            /// those bytes have been copied out.
            /// </summary>
            READ = 0,
            RESET = 1,
        }

        public event EventLoadProgress LoadProgress = delegate { };

        private enum DECODER_INFO_CATEGORY
        {
            TIME_RTCM,
            TIME_OBS,
            TIME_OBS_UNDER_SECOND
        }

        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_register@@YAHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_register(Int32 Trigger);

        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_unregister@@YAHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_unregister(Int32 PoolHandler);

        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_MonitorDecoding@@YAHHHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_MonitorDecoding(Int32 PoolHandler, Int32 DataType, Int32 DataIndex);

        /// <summary>
        /// mode is passed through from Feed as the integer value of Decoder.MODE.
        /// </summary>
        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_StreamFeed@@YAHHPAEHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_StreamFeed(Int32 PoolHandler, Byte[] buffer, Int32 length, Int32 mode);
        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_UndecodedCnt@@YAHHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_UndecodedCnt(Int32 PoolHandler, Int32 UndecodedOperation);
        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_Undecoded@@YAPAEHPAEH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_Undecoded(Int32 PoolHandler, [Out]IntPtr bf, Int32 Size);
        /// <summary>
        /// Fills the buffer with records of seven doubles each and returns the number of records,
        /// as Monitor reads them.
        /// </summary>
        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_SatInfo@@YAHHPAN@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_SatInfo(Int32 PoolHandler, [Out]IntPtr SatInfoCollection);
        [DllImport("RTCMLight.dll", EntryPoint = "?rtcm_GetDecoderInfo@@YAHHH@Z", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 rtcm_GetDecoderInfo(Int32 PoolHandler, Int32 Category);

        /// <summary>
        /// Undecoded bytes from the last Monitor call that found any; the property keeps its
        /// previous content when none are pending.
        /// </summary>
        public byte[] Waste { get; set; }

        private Decoder.MODE DecodingMode { get; set; }

        #region Public Methods

        /// <summary>
        /// A failed registration is only logged. The object is still built, with PoolHandler at -1.
        /// </summary>
        public RTCMParser(string devicename, Decoder.MODE mode = Decoder.MODE.NORMAL)
        {
            DeviceName = devicename;
            DecodingMode = mode;
            DSatInfoRtcm = new CloneableDictionary<int,SatInfo>();
            DSatInfoRtcmCache = new CloneableDictionary<int, SatInfo>();

            lock (LockBusy)
            {
                PoolHandler = rtcm_register(0); //Indice de decodagees
            }

            log.SetInfo("Create RTCM parser (handle = {0})", PoolHandler);

            if (-1 == PoolHandler)
                log.SetError("Cannot register RTCM decoder for {0}", DeviceName);
        }

        /// <summary>
        /// Check if the rtcm decoder library exists and can be opensd
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckLibrary(string fileName)
        {
            // True when the OS loader returns a non-zero module handle.
            return LoadLibrary(fileName) != IntPtr.Zero;
        }

        /// <summary>
        /// Swaps the handle for a new one registered with the given trigger. If unregister does not
        /// return exactly 1, it returns false without re-registering and the old handle stays in
        /// place. If re-registration fails, it returns false and leaves PoolHandler at -1.
        /// </summary>
        public bool ReloadParser(int Trigger)
        {
            lock (LockBusy)
            {
                if (rtcm_unregister(PoolHandler) == 1)
                {
                    PoolHandler = rtcm_register(Trigger); //Indice de decodagees

                    if (-1 == PoolHandler)
                    {
                        log.SetError("Cannot register RTCM decoder for {0}", DeviceName);
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Copy of DSatInfoRtcm taken in Monitor whenever localtime advances, just before old
        /// entries are removed, so it holds the set as it stood before the newer time.
        /// </summary>
        public CloneableDictionary<int,SatInfo> DSatInfoRtcmCache
        {
            get; private set;
        }

        public CloneableDictionary<int, SatInfo> DSatInfoRtcm { get; private set; }

        /// <summary>
        /// Monitor only ever sets this to true, when localtime advances; clearing it is left to
        /// whoever reads it.
        /// </summary>
        public bool NewSatInfo { get; set; }

        /// <summary>
        /// Results come out through side effects: the product's RTCM message counters,
        /// DSatInfoRtcm, DSatInfoRtcmCache, NewSatInfo and Waste.
        /// </summary>
        public int Monitor()
        {
            int ret = 0;
            try
            {
                lock (LockBusy)
                {
                    {
                        
                        // Get elements from DLL
                        int msgcount = rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_RECORDED, 0);
                        // Each recorded message index yields a message type and a count, which are
                        // added to the device's RTCM message statistics.
                        for (int index = 0; index < msgcount; index++)
                        {
                            int msgtype = rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_NAME, index);
                            int msgsize = rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_CNT, index);
                            GSM.GetMD_Product(DeviceName).AddRtcmMsg(msgtype, msgsize);
                        }
                    }

                    #region SatInfos

                        // 8000 bytes leaves room for 142 records of seven 8-byte doubles (56 bytes
                        // per record).
                        IntPtr structure = Marshal.AllocHGlobal(8000);
                        int size = rtcm_SatInfo(PoolHandler, structure);

                        if (size > 0)
                        {
                            // Record layout as read below: [0] satellite id, [1] second argument
                            // to SatRTCM2SatPRN, [2] receive time, [3] fractional receive time,
                            // [4..6] C/N0 for bands 0 to 2.
                            double[] Tab = new double[size * 7];
                            Marshal.Copy(structure, Tab, 0, size * 7);

                            for (int i = 0; i < (size * 7); i += 7)
                            {
                                for (int band = 0; band < 3; ++band)
                                {
                                    // Bands with a zero C/N0 are skipped, so one record can
                                    // produce zero to three SatInfo objects.
                                    if ((int)Tab[i + 4 + band] != 0)
                                    {
                                        // The lookup key puts the band number plus one above the
                                        // low eight bits of the id. Id 12 on band 0 gives 12 | 256
                                        // = 268, and on band 2 it gives 12 | 768 = 780.
                                        SatInfo satInfo = new SatInfo(SatTypeInfo.SatRTCM2SatPRN(GNSS.DSatConvRTCM[((int)Tab[i] | ((band+1)<<8))], (int)Tab[i + 1]));
                                        satInfo.Cno = (int)Tab[i + 4 + band];
                                        satInfo.IsCNO = true;
                                        satInfo.TimeReceived = (int)Tab[i+2];
                                        satInfo.TimeFracReceived = (int)Tab[i+3];

                                        // A newer receive time starts a new epoch. The current set
                                        // is snapshotted first, then entries with TimeReceived
                                        // below localtime - 2 are dropped; for example, localtime
                                        // 100 keeps times 98, 99 and 100.
                                        if (satInfo.TimeReceived > localtime)
                                        {
                                            localtime = satInfo.TimeReceived;

                                            // set flag to indicate there are new satinfo
                                            NewSatInfo = true;

                                            // make a copy
                                            DSatInfoRtcmCache = DSatInfoRtcm.Clone();

                                            // Remove old values
                                            foreach (int delkey in DSatInfoRtcm.Values.Where(Si => Si.TimeReceived < localtime - 2).Select(Si=> Si.PRN).ToList())
                                                DSatInfoRtcm.Remove(delkey);
                                        }

                                        

                                        
                                        // New PRNs are added. A known PRN is replaced only when
                                        // its receive time differs, so a second record with the
                                        // same PRN and time leaves the first one stored. PRN 0 is
                                        // never added.
                                        if ((satInfo.PRN != 0) && (DSatInfoRtcm.ContainsKey(satInfo.PRN) == false))
                                        {
                                            DSatInfoRtcm.Add(satInfo.PRN, satInfo);
                                        }
                                        else if ((DSatInfoRtcm.ContainsKey(satInfo.PRN) == true) &&  (DSatInfoRtcm[satInfo.PRN].TimeReceived != satInfo.TimeReceived))
                                        {
                                            DSatInfoRtcm[satInfo.PRN] = satInfo;
                                        }
                                    }
                                }
                            }
                        }

                        Marshal.FreeHGlobal(structure);

                    #endregion

                    #region Waste

                    {
                        // When zero bytes are pending, Waste is left untouched.
                        int WasteSize = rtcm_UndecodedCnt(PoolHandler, (int)CMD_UNDECODED.READ);

                        if (0 != WasteSize)
                        {
                            Waste = new byte[WasteSize];
                            IntPtr UndecodedData = Marshal.AllocHGlobal(Waste.Length * sizeof(int));

                            // When this read returns 0, the undecoded counter is not reset.
                            if (0 != rtcm_Undecoded(PoolHandler, UndecodedData, WasteSize))
                            {

                                Marshal.Copy(UndecodedData, Waste, 0, Waste.Length);
                                rtcm_UndecodedCnt(PoolHandler, (int)CMD_UNDECODED.RESET);

                            };
                            Marshal.FreeHGlobal(UndecodedData);
                        };

                    }
                    #endregion

                };
            }
            catch (Exception e)
            {
                // Errors are only printed, and the method returns 0 just as it does on success.
                TSConsole.WriteLine(e.ToString());
                return 0;
            }
            return ret;
        }

        /// <summary>
        /// True when the decoder has recorded at least one message on this handle, and in that case
        /// the device is logged as RTCM. Errors are logged and return false.
        /// </summary>
        public bool IsRTCM()
        {
            try
            {
                lock (LockBusy)
                {
                    int msgcount = rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_RECORDED, 0);
                    for (int index = 0; index < msgcount; index++)
                    {
                        rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_NAME, index);
                        rtcm_MonitorDecoding(PoolHandler, (int)CMD.MSG_CNT, index);
                    }
                    if (msgcount != 0)
                        log.SetInfo("Device {0} is RTCM", DeviceName);
                    return msgcount != 0;
                }
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
            return false;
        }

        /// <summary>
        /// Finds a repeating pattern in the decoder's sequence list. The first value that recurs
        /// starts a run whose period is the distance to its repeat, and the run grows while each
        /// following value recurs exactly that period later. The run stops when the first value
        /// comes round again. Example: [5,7,9,5,7,9] gives period 3, runs through 5, 7, 9, stops at
        /// the second 5 and returns 5 + 1000 = 1005.
        /// </summary>
        public int DetectSequence()
        {
            int best_cnt = 0, best_depth = 0, best_prn = 0, cur_cnt = 0;
            bool sequence_started = false;

            try
            {
                int seq_cnt;
                List<int> lstPrn = new List<int>();
                lock (LockBusy)
                {
                    seq_cnt = rtcm_MonitorDecoding(PoolHandler, (int)CMD.SEQ_DEPTH, 0);
                    for (int index = 0; index < seq_cnt; index++)
                    {
                        lstPrn.Add(rtcm_MonitorDecoding(PoolHandler, (int)CMD.SEQ_IDX, index));
                    }
                    // cur_cnt is the index of prev in lstPrn; it is advanced at the end of every
                    // pass.
                    foreach (int prev in lstPrn)
                    {
                        if (sequence_started)
                        {
                            if (prev == best_prn)
                                break;

                            int next = lstPrn.IndexOf(prev, cur_cnt + 1);
                            if ((next > cur_cnt) && ((next - cur_cnt) == best_depth))
                            {
                                best_cnt++;
                            }
                            else
                            {
                                // A broken period clears the started flag but keeps best_prn, so
                                // the next value that recurs starts a new run and overwrites it.
                                sequence_started = false;
                            }
                        }
                        else
                        {
                            int next = lstPrn.IndexOf(prev, cur_cnt + 1);
                            if (next > cur_cnt)
                            {
                                best_depth = next - cur_cnt;
                                sequence_started = true;
                                best_cnt = 1;
                                best_prn = prev;
                            }
                        }
                        cur_cnt++;
                    }
                }
            }
            catch (Exception e)
            {
                log.SetError(e);
                return 0;
            }

            // A zero best_prn, from no recurring value or an error, is returned as 0 without
            // mapping. Values up to 298 gain 1000 and the rest gain 1700; for example, 5 gives
            // 1005 and 300 gives 2000.
            if (best_prn != 0)
            {
                // Then return the correct value (0000 for GPS, 1000 for GLO, 1200 differential, ...)
                if (best_prn < 299)
                {
                    best_prn += 1000;
                }
                else
                {
                    best_prn += 1700; // 299 -> 1999 for Galileo
                }
            }
        
            return best_prn;
        }

        /// <summary>
        /// A running decoding task is cancelled and awaited before the handle is unregistered, so
        /// the handle is not released while the task still uses it. Returns true when unregister
        /// returns a non-zero value.
        /// </summary>
        public bool Close()
        {
            //Verify here if decoding Task id finished
            if (cts != null && !DecodingTask.IsCompleted)
            {
                cts.Cancel();
                Task.WaitAll(DecodingTask);
                DecodingTask = null;
            }

            return rtcm_unregister(PoolHandler) != 0; //Liberer la memoire
        }

        /// <summary>
        /// Passes the bytes straight to the native stream and returns the native result unchanged;
        /// Monitor reads the decoded output back later.
        /// </summary>
        public Int32 Feed(Byte[] data, UInt64 size, Decoder.MODE mode)
        {
            return rtcm_StreamFeed(PoolHandler, data, (Int32)size, (Int32)mode);
        }

        #endregion
    }
}
