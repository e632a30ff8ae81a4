/*
 * Holds per-device state for test-plan steps that wait on a GNSS receiver: time to first fix, an
 * almanac dump, an RTC read, a matching control frame, a frame field check, a quiet period, and a
 * count of satellites tracked long enough. The waits share a pattern. A Setup method stores the
 * timeout and criteria. A wait method creates a fresh result object and ManualResetEventSlim,
 * starts a timer and arms a trigger. Then either a condition method, called from outside with
 * incoming data, or the timer handler fills the result and sets the event. The TTFF, almanac and
 * RTC waits block the caller on that event, while the others return without waiting on it. The
 * class also builds checksummed binary frames, sends text, files and raw bytes to the device found
 * by DeviceName, and matches incoming NMEA commands and fields against the armed trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;

using Tools.DictionnaryUtils;
using Tools;
using Tools.GNSS;
using Tools.Data;
using System.Timers;

namespace GNSSStationCore
{
    public class MetaDataTriggers
    {
        /// <summary>
        /// Shared by every instance, so each log line carries DeviceName to tell devices apart.
        /// </summary>
        private static ErrorIO log = new ErrorIO(10, 10, Tools.Vortex.Collect);

        /// <summary>
        /// Key passed to GSM.Manager.GetRoverInterface and GSM.GetProduct to reach this device's
        /// ports; set once by the constructor.
        /// </summary>
        public string DeviceName {get; private set;}

        /// <summary>
        /// Set true by timeout handlers, failed pre-commands and too many fix timeouts, assigned
        /// from the flush result in the almanac paths, and cleared by stopAndSignalTimerWaiRTC.
        /// </summary>
        public bool TestPlanFailure { get; set; }
        public bool IsSelectedForTest { get; set; }

        /// <summary>
        /// Running number written after "%" on each fix log line; raised once per fix result or fix
        /// timeout and reset to 0 when a fix log file is added or removed.
        /// </summary>
        public int InstanceTTFF { get; set; }

        /// <summary>
        /// Only the almanac manager is created here; every other field is filled by the Setup and
        /// Arm methods.
        /// </summary>
        public MetaDataTriggers(string name)
        {
            DeviceName = name;
            AlmanachOnLive = new AlmanachMng();
        }

#region TTFF
        /// <summary>
        /// Fix wait timeout in ms; waitFixDevice hands it to the timer, and the timeout handler
        /// reports it as the result.
        /// </summary>
        private int nMsWaitFix;
        public int MsWaitFix { get { return nMsWaitFix; } set { nMsWaitFix = value; } }
        /// <summary>
        /// Set by waitFixDevice; stopAndSignalTimerWaitFixDevice acts only while it is non-null and
        /// then nulls it, so a second fix signal for the same wait is ignored.
        /// </summary>
        private TimerCancelator objTimerWaitFix;
        private ManualResetEventSlim objEventFixDevice;
        /// <summary>
        /// Result object shared by waitFixDevice and the two paths that complete it.
        /// </summary>
        private TWaitFixRet objRet;

        /// <summary>
        /// Count of consecutive fix timeouts. It is reset by a successful fix, by SetTTFFMargin and
        /// by ResetTTFFErrorCounter.
        /// </summary>
        private int FixFailureNumber;
        /// <summary>
        /// Number of timeouts tolerated; a failure is flagged only when FixFailureNumber goes above
        /// it.
        /// </summary>
        private int FixFailureMargin;

        /// <summary>
        /// True from StartTTFF until the fix is validated or the wait times out; StopTTFF calls
        /// made while it is false are ignored.
        /// </summary>
        [NonSerialized]
        public bool TTFF_Started;
        /// <summary>
        /// Set by the first fix frame; the next fix frame validates the fix unless TTFFNoFixInfo
        /// cleared this flag in between.
        /// </summary>
        [NonSerialized]
        private bool TTFF_StopPending;
        /// <summary>
        /// Gates GetTTFF; becomes true once a non-zero measure is taken, and TTFFNoFixInfo clears
        /// it again.
        /// </summary>
        [NonSerialized]
        private bool TTFF_Available;
        [NonSerialized]
        private DateTime TTFF_StartTime;
        [NonSerialized]
        private DateTime TTFF_StopTime;
        /// <summary>
        /// Receiver-reported TTFF in ms from StopTTFF(double). 0 means none was received; a
        /// non-zero value replaces the measured time and lets the first fix frame validate at once.
        /// </summary>
        [NonSerialized]
        private double TTFF_PSTM;
        /// <summary>
        /// Text of the last invalid-fix frame, written into the log line when the fix wait times
        /// out.
        /// </summary>
        [NonSerialized]
        private string TTFF_LastNoFix;
        [NonSerialized]
        private TimeSpan TTFF_Value;
        /// <summary>
        /// Rebuilt text of the fix frame, passed on as the triggering sentence when the fix is
        /// validated.
        /// </summary>
        [NonSerialized]
        private string TTFF_Command;
#endregion

#region WaitForControl
        [NonSerialized]
        private int nMsWaitForControl;
        /// <summary>
        /// Commands a control wait matches; waitForControl hands them to ArmTriggerCommand.
        /// </summary>
        [NonSerialized]
        public List<string> ControlIDs;
        /// <summary>
        /// Frame text given to ConditionWaitForControlReached; emptied at the start of each control
        /// wait.
        /// </summary>
        [NonSerialized]
        public string CommandCatched;
        [NonSerialized]
        public UInt16 ControlIDBin;
        [NonSerialized]
        private TimerCancelator objTimerWaitForControl;
        [NonSerialized]
        private Stopwatch objWatchWaitForControl;
        [NonSerialized]
        private ManualResetEventSlim objEventWaitForControl;
        [NonSerialized]
        private TWaitForControl objRetWaitForControl;
#endregion

#region WaitForImmobility
        [NonSerialized]
        private int nMsWaitForInactivity;
        [NonSerialized]
        private TimerCancelator objTimerWaitForInactivity;
        [NonSerialized]
        private Stopwatch objWatchWaitForInactivity;
        [NonSerialized]
        private ManualResetEventSlim objEventWaitForInactivity;
        [NonSerialized]
        private TWaitForInactivity objRetWaitForInactivity;
        /// <summary>
        /// Absolute deadline computed by SetupWaitForInactivity; ConditionForInactivityTest ends
        /// the wait as a failure once it has passed.
        /// </summary>
        [NonSerialized]
        private DateTime WaitForInactivityTimeout;
#endregion

#region WaitForParameter
        [NonSerialized]
        private int nMsWaitForParameter;
        [NonSerialized]
        public string ParaCommandID;
        [NonSerialized]
        public UInt16 ParaCommandIDBin;
        /// <summary>
        /// ParaIndex and ParaValue pair up by position: element i of ParaValue is checked against
        /// the field at ParaIndex[i].
        /// </summary>
        [NonSerialized]
        public List<int> ParaIndex;
        [NonSerialized]
        public List<string> ParaValue;
        /// <summary>
        /// Working lists built by ArmTriggerParameter and read by CheckParameter; GiveUp replaces
        /// them with new empty lists.
        /// </summary>
        public List<int> ParameterIndex = new List<int>();
        public List<object> ParameterValue = new List<object>();
        [NonSerialized]
        private TimerCancelator objTimerWaitForParameter;
        [NonSerialized]
        private Stopwatch objWatchWaitForParameter;
        [NonSerialized]
        private ManualResetEventSlim objEventWaitForParameter;
        [NonSerialized]
        private TWaitForParameter objRetWaitForParameter;

        private List<bool> RegExp = new List<bool>(); // true when the value is a regular expression (between 2 ")
#endregion

#region WaitForSatTracked
        [NonSerialized]
        private int nMsWaitForSatTracked;
        /// <summary>
        /// Number of satellites that must each have reached SatTrackedDuration in the same
        /// ComputeSatForTestPlan call.
        /// </summary>
        [NonSerialized]
        public int SatTrackedNumber;
        /// <summary>
        /// Counted in consecutive ComputeSatForTestPlan calls a satellite must stay qualified, not
        /// in time units.
        /// </summary>
        [NonSerialized]
        public int SatTrackedDuration;
        /// <summary>
        /// When true, ComputeSatForTestPlan counts the ghost satellite IDs instead of the
        /// satellites used for the fix.
        /// </summary>
        [NonSerialized]
        public bool Untracked;
        [NonSerialized]
        private TimerCancelator objTimerWaitForSatTracked;
        [NonSerialized]
        private Stopwatch objWatchWaitForSatTracked;
        [NonSerialized]
        private ManualResetEventSlim objEventWaitForSatTracked;
        [NonSerialized]
        private TWaitForSatTracked objRetWaitForSatTracked;
#endregion

#region WaitAlmanac
        /// <summary>
        /// Almanac cache for this device, created in the constructor. The almanac wait loads,
        /// flushes and queries it.
        /// </summary>
        [NonSerialized]
        public AlmanachMng AlmanachOnLive;
        /// <summary>
        /// Byte offsets of a binary command frame: two sync bytes, class ID, message ID and two
        /// length bytes. The payload starts at offset 6 and is followed by two checksum bytes.
        /// </summary>
        private const int STRUCT_COM_POS_SYNC_1 = 0;
        private const int STRUCT_COM_POS_SYNC_2 = 1;
        private const int STRUCT_COM_POS_CLASS_ID = 2;
        private const int STRUCT_COM_POS_MSG_ID = 3;
        private const int STRUCT_COM_POS_LENGTH_1 = 4;
        private const int STRUCT_COM_POS_LENGTH_2 = 5;
        private const int STRUCT_COM_POS_INIT_PAYLOAD = 6;


        [NonSerialized]
        private int MsWaitAlmanac;
        [NonSerialized]
        private System.Timers.Timer objTimerAlmanac;
        [NonSerialized]
        private ManualResetEventSlim objEventAlmanac;
        [NonSerialized]
        private TWaitForAlmanac objRetWaitForAlmanac;
        /// <summary>
        /// Constellation and FlushDBFile are set by SetupWaitForAlmanach and used when the almanac
        /// is flushed at completion or timeout.
        /// </summary>
        [NonSerialized]
        private GNSS.Constellation Constellation;
        [NonSerialized]
        private string FlushDBFile;
        #endregion

#region WaitRTC
        [NonSerialized]
        private int MsWaitRTC;
        [NonSerialized]
        public System.Timers.Timer objTimerRTC;
        [NonSerialized]
        private ManualResetEventSlim objEventRTC;
        [NonSerialized]
        private TWaitForRTC objRetWaitForRTC;
        /// <summary>
        /// True while waitForRTC is blocked; both RTC completion paths clear it.
        /// </summary>
        [NonSerialized]
        public bool WaitForRTCsem;
        [NonSerialized]
        public DateTime RTCTime;
#endregion

#region SendOnce
        /// <summary>
        /// One-shot flag: PreCommandManager sends the command chosen by PreCommandID, then clears
        /// this flag whether or not it was set.
        /// </summary>
        [NonSerialized]
        public bool PreCommand;
        [NonSerialized]
        public EVecCommandTest PreCommandID;
        /// <summary>
        /// TCS, TCSF, TCSCString and TCSCdelay feed PreCommandManager for E_COM_SEND,
        /// E_COM_SEND_FILE and E_COM_SENDCHRS, after pool variables are replaced in the text.
        /// </summary>
        [NonSerialized]
        public string TCS;
        [NonSerialized]
        public string TCSF;
        [NonSerialized]
        public int TCSCdelay;
        [NonSerialized]
        public string TCSCString;

        public enum EVecCommandTest
        {
            E_COM_SEND_FILE,
            E_COM_SENDCHRS,
            E_COM_SEND
        };
#endregion


#region LogFile
        [NonSerialized]
        private List<System.IO.FileStream> lstFileLogNmea = new List<System.IO.FileStream>();
        [NonSerialized]
        private List<System.IO.FileStream> lstFileLogDebug = new List<System.IO.FileStream>();
        [NonSerialized]
        private List<System.IO.FileStream> lstFileLogFix = new List<System.IO.FileStream>();
        /// <summary>
        /// The NMEA and debug lists are changed under these locks; the fix list is changed without
        /// one.
        /// </summary>
        [NonSerialized]
        private object lockLstFileLogNmea = new object(), lockLstFileLogDebug = new object();
        [NonSerialized]
        private bool GenerateNACKReport;
#endregion

#region send_command
        [NonSerialized]
        public Tools.GNSS.NMEAStandard.VERSION NMEASelectedFormat = Tools.GNSS.NMEAStandard.VERSION.VER_3X;

        #region send_command_CTRLChannel
        /// <summary>
        /// The four exact keywords toggle the RTS or DTR line. Any other text has pool variables
        /// replaced, gets CRLF appended and is followed by a 20 ms pause, which also spaces out the
        /// lines sent by CtrlSendFile. When no rover interface is found, the null-conditional calls
        /// do nothing and the method still returns true. Only an exception gives false, for example
        /// a null Command failing in CompareTo.
        /// </summary>
        public bool SendPortCtrl(string Command)
        {
            bool bSuccess = true;
            try
            {
                if (Command.CompareTo("RTSON") == 0)
                {
                    var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
                    i?.ResetRTS(true);
                }
                else if (Command.CompareTo("RTSOFF") == 0)
                {
                    var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
                    i?.ResetRTS(false);
                }
                else if (Command.CompareTo("DTRON") == 0)
                {
                    var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
                    i?.ResetDTR(true);
                }
                else if (Command.CompareTo("DTROFF") == 0)
                {
                    var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
                    i?.ResetDTR(false);
                }
                else
                {
                    TVariablePool.Inst().ReplaceVariable(ref Command);
                    var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
                    i?.SendCtrlCommand(Command + "\r\n");
                    System.Threading.Thread.Sleep(20);
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Sends the text unchanged, with no variable replacement and no pause, and logs it.
        /// </summary>
        private void SendNMEAPortCtrl(string Command)
        {
            var i = GSM.Manager.GetRoverInterface(DeviceName)?.GetProductInterface();
            i?.SendCtrlCommand(Command + "\r\n");
            log.SetInfo(" {0} SendNMEAPortCtrl : {1}",DeviceName, Command);
        }

        private bool SendBinaryPortCtrl(string Command)
        {
            return true;
        }
        #endregion

#region send_command_BinaryChannel
        /// <summary>
        /// Builds the frame as AA AA, then the class and message IDs parsed from hex text, then a
        /// length field. The length field holds the low ten bits of the payload size, with 0xE0 set
        /// in the top bits of the second byte. The payload follows, then a two-byte checksum over
        /// everything before it. Example: class "01", message "02" and an empty payload give AA AA
        /// 01 02 00 E0 37 38. A null payload throws before the try. A bad hex ID is caught and
        /// logged and returns false, leaving vecCommandToSend allocated but only partly filled.
        /// </summary>
        public bool buildCommandBinaryToSend(string strClassId,
                                   string strMsgId,
                                   byte[] vecPayloadEncoded,
                                   out byte[] vecCommandToSend)
        {
            UInt16 usPayloadSize = (UInt16)vecPayloadEncoded.Length;
            vecCommandToSend = null;
            byte[] vecChecksum = null;
            byte[] vecTemp;
            bool bSuccess = false;
            try
            {
                if (usPayloadSize > 0)
                {
                    vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + usPayloadSize + 2];


                    vecCommandToSend[STRUCT_COM_POS_SYNC_1] = 0xAA; //Sync 1

                    vecCommandToSend[STRUCT_COM_POS_SYNC_2] = 0xAA; //Sync 2

                    vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16); //Class ID
                    vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId, 16); //Message ID

                    // Example: a 300-byte payload (0x12C) gives 0x2C here and 0x01 in the next
                    // byte, which becomes 0xE1 after the OR below.
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte(usPayloadSize & 0x00FF); //Payload length
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte((usPayloadSize & 0x0300) >> 8); //Payload length

                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= 0xE0;

                    for (int i = 0; i < vecPayloadEncoded.Length; i++)
                    {
                        vecCommandToSend[i + STRUCT_COM_POS_INIT_PAYLOAD] = vecPayloadEncoded[i];
                    }






                    // Only the header and payload are checksummed; the two trailing slots stay
                    // zero until the checksum is copied into them.
                    vecTemp = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];

                    Array.Copy(vecCommandToSend, vecTemp, vecTemp.Length);
                    //------------


                    bool ret = calculateChecksumCommand(vecTemp, out vecChecksum);

                    if (ret)
                    {
                        // The checksum fills the last two bytes, directly after the payload.
                        vecChecksum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);

                        bSuccess = true;
                    }
                }
                else //the command have no payload
                {
                    // With no payload the masked size bits are all zero, so the length bytes come
                    // out as 00 and E0.
                    vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + 2];


                    vecCommandToSend[STRUCT_COM_POS_SYNC_1] = 0xAA; //Sync 1

                    vecCommandToSend[STRUCT_COM_POS_SYNC_2] = 0xAA; //Sync 2

                    vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16); //Class ID
                    vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId, 16); //Message ID

                    vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte(usPayloadSize & 0x00FF); //Payload length
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte(usPayloadSize & 0x0300); //Payload length

                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= 0xE0;

                    // vecPayloadEncoded.Length is 0 in this branch, so only the six header bytes
                    // are copied.
                    vecTemp = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];

                    Array.Copy(vecCommandToSend, vecTemp, vecTemp.Length);
                    //------------


                    bool ret = calculateChecksumCommand(vecTemp, out vecChecksum);

                    if (ret)
                    {
                        vecChecksum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);

                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.SetError(" {0} *** buildCommandBinaryToSend : {1}", DeviceName, ex.ToString());
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Keeps two running 8-bit sums in the style of the Fletcher checksum. Byte 0 adds each
        /// input byte, and byte 1 adds each new value of byte 0; both wrap at 256. Example: input
        /// 01 02 03 gives the pairs (1,1), (3,4) and (6,10), so the checksum is 06 0A. An empty
        /// input gives 00 00.
        /// </summary>
        private bool calculateChecksumCommand(byte[] vecToCalculateChecksum,
                                           out byte[] vecChecksum)
        {
            vecChecksum = new byte[2];
            bool bSuccess = true;
            try
            {
                for (int i = 0; i < vecToCalculateChecksum.Length; i++)
                {
                    vecChecksum[0] = (byte)(vecChecksum[0] + vecToCalculateChecksum[i]);
                    vecChecksum[1] = (byte)(vecChecksum[1] + vecChecksum[0]);
                }
            }
            catch (System.Exception ex)
            {
                log.SetError(" {0} *** calculateChecksumCommand : {1}", DeviceName, ex.ToString());
                bSuccess = false;
            }

            return bSuccess;
        }
        #endregion
#endregion

        /// <summary>
        /// Appends one line to the device's FIX record stream. An exception is logged through a
        /// format string from Tools.Data.DataArray.vecData, taking the device name and message, and
        /// is not passed on.
        /// </summary>
        public void writeLogFileFixTest(string TTFF)
        {
            try
            {
                GSM.IRover(DeviceName).FillRecord(StreamRouter.TYPE.FIX, TTFF + Environment.NewLine);
            }
            catch (System.Exception e)
            {
                var strLog = string.Format(Tools.Data.DataArray.vecData[43], DeviceName, e.Message);
                log.SetError(strLog);
            }
        }

        /// <summary>
        /// Starts a measurement only when none is running: it records the start time and clears the
        /// pending flag, the availability flag and the command text. Later calls return false until
        /// the fix is validated or the wait times out.
        /// </summary>
        public bool StartTTFF(string InitiateString) // Return true if the FIX is a success
        {
            if (!TTFF_Started)
            {
                TTFF_StartTime = DateTime.Now;
                TTFF_Started = true;
                TTFF_StopPending = false;
                TTFF_Available = false;
                TTFF_Command = "";

                log.SetInfo(" {0} *** Initiate TTFF after received  {1}", DeviceName, InitiateString);
            }
            else return false;

            return true;
        }

        /// <summary>
        /// Two fix frames are needed. The first records the elapsed time and frame text and marks
        /// the stop pending; the second validates and releases waitFixDevice. If a PSTMTTFF value
        /// was stored, the first frame goes straight to validation. A frame measured at 0 ms keeps
        /// its text but leaves the stop unarmed, so the next frame counts as the first again. An
        /// invalid-fix frame in between (TTFFNoFixInfo) also clears the pending stop.
        /// </summary>
        public bool StopTTFF(TDbinRecord rec) // Return true if the FIX is OK
        {
            if (TTFF_Started) // Avoid PSTM and GGA stand alone
            {
                log.SetInfo(" {0} Fix tracking by catcher ", DeviceName);

                if (!TTFF_StopPending && TTFF_PSTM == 0) // 1st catcher
                {
                    log.SetInfo(" {0} Fix available ", DeviceName);

                    TTFF_StopTime = DateTime.Now;
                    TTFF_Value = TTFF_StopTime - TTFF_StartTime;
                    if (TTFF_Value.TotalMilliseconds == 0)
                    {
                        TTFF_Command = RebuildGGACommand(rec);
                        log.SetInfo(" {0} Fix measure == 0, wait for next ", DeviceName);
                        return false;
                    }

                    TTFF_StopPending = true;
                    TTFF_StopTime = DateTime.Now;
                    TTFF_Value = TTFF_StopTime - TTFF_StartTime;
                    TTFF_Available = true;
                    TTFF_Command = RebuildGGACommand(rec);
                }
                else // 2nd catcher
                {
                    log.SetInfo(" {0} FIX validated ", DeviceName);
                    // The flag is cleared before signalling, so later fix frames are ignored until
                    // StartTTFF runs again.
                    TTFF_Started = false;
                    TTFF_StopPending = false;

                    stopAndSignalTimerWaitFixDevice(TTFF_Command);
                }
            }
            else return false;

            return true;
        }

        /// <summary>
        /// Builds "label,value1,value2,…". The label is what the device's NMEA configuration gives
        /// for rec.CompoundID, and the values are the record's "Nom" values in order. A record
        /// without a "Nom" entry throws KeyNotFoundException to the caller.
        /// </summary>
        public string RebuildGGACommand(TDbinRecord rec)
        {
            string strString = "";
            Dictionary<string, List<string>> DField = rec.Values;

            strString = GSM.Manager.GetRoverInterface(DeviceName).GetProductInterface().GetNmeaConfiguration().GetCommandLabel(rec.CompoundID);

            foreach (string Value in DField["Nom"])
            {
                strString += "," + Value;
            }

            return strString;
        }

        /// <summary>
        /// Stores the receiver-reported TTFF only while a measurement is running; a PSTMTTFF seen
        /// outside one is logged and dropped.
        /// </summary>
        public bool StopTTFF(double ttff_ms) // Return true if the FIX is OK
        {
            if (TTFF_Started) // avoid stand alone PSTM not GGA
            {
                TTFF_PSTM = ttff_ms;
                log.SetInfo(" {0} PSTMTTFF received :   {1}", DeviceName, ttff_ms.ToString());
            }
            else
            {
                log.SetInfo(" {0} PSTMTTFF received but ignored :   {1}", DeviceName, ttff_ms.ToString());
                return false; // Stand alone no useful
            }

            return true;
        }

        /// <summary>
        /// Cancels any pending stop, so the next valid frame is again the first of the two, and
        /// keeps this frame's text for the timeout log line. TTFF_Started stays set, so the running
        /// measurement still counts from its original start time.
        /// </summary>
        public void TTFFNoFixInfo(TDbinRecord rec) // In case of not valid fix but v390
        {
            Dictionary<string, List<string>> DField = rec.Values;

            if (TTFF_StopPending) // V8 Fix available was set
            {
                TTFF_StopPending = false; // Reset time pending
                TTFF_Available = false;
            }

            TTFF_LastNoFix = GSM.Manager.GetRoverInterface(DeviceName).GetProductInterface().GetNmeaConfiguration().GetCommandLabel(rec.CompoundID);

            foreach (string Value in DField["Nom"])
            {
                TTFF_LastNoFix += "," + Value;
            }
        }

        public void TTFFNoFixInfo()
        {
        }

        /// <summary>
        /// Writes the refs only when a measure is available; otherwise they keep the caller's
        /// values and false is returned.
        /// </summary>
        public bool GetTTFF(ref TimeSpan TTFF, ref string FixCommand)
        {
            if (TTFF_Available)
            {
                TTFF = TTFF_Value;
                FixCommand = TTFF_Command;
            }

            return TTFF_Available;
        }

        /// <summary>
        /// Fix timeout: resets the TTFF state and fills the result with the configured timeout and
        /// an empty sentence. It also counts the timeout and flags Failure and TestPlanFailure once
        /// the count exceeds FixFailureMargin. Example: with a margin of 2, the third consecutive
        /// timeout is the first one that fails. The sender is cast to System.Timers.Timer, so this
        /// handler must be raised by one.
        /// </summary>
        private void elapsedTimerWaitFix(object sender,
                                          ElapsedEventArgs e)
        {
            TTFF_Started = false;
            TTFF_PSTM = 0; // clear
            TTFF_StopPending = false;
            objRet.nMsWaitFix = nMsWaitFix;
            objRet.strDeviceName = DeviceName;
            objRet.strGPGGASentence = "";

            FixFailureNumber += 1;

            log.SetInfo(" {0} TTFF Time out, failure n° {1}  Max allowed : {2}",
                                DeviceName, FixFailureNumber.ToString(),
                                FixFailureMargin.ToString());

            objRet.TimeOutNumber = FixFailureNumber;

            if (FixFailureNumber > FixFailureMargin)
            {
                log.SetInfo(" {0} TTFF Time out exit ", DeviceName);

                objRet.Failure = true;
                TestPlanFailure = true;
            }

            // Because Ms are not displayed so make it.

            int Seconds, MiliSeconds;

            InstanceTTFF += 1;

            // Splits the ms value into seconds and a zero-padded millisecond part: 12045 ms is
            // logged as "12.045".
            Seconds = objRet.nMsWaitFix / 1000;
            MiliSeconds = objRet.nMsWaitFix - (Seconds * 1000);
            log.SetInfo(" {0} elapsedTimerWaitFix ->  {1} ", DeviceName, TTFF_LastNoFix);
            writeLogFileFixTest(Seconds + "." + MiliSeconds.ToString("D3") + "   % " + InstanceTTFF + " " + TTFF_LastNoFix);
            ((System.Timers.Timer)(sender)).Stop();
            ((System.Timers.Timer)(sender)).Enabled = false;
            // Releases the thread blocked in waitFixDevice.
            objEventFixDevice.Set();
        }

        /// <summary>
        /// Arms the fix timer and returns when the result object is filled in, by the timeout or
        /// by stopAndSignalTimerWaitFixDevice. TTFF_PSTM and the last no-fix text are
        /// cleared so values from an earlier attempt are not reused.
        /// </summary>
        public TWaitFixRet waitFixDevice()
        {
            log.SetInfo(" {0} Teseo-Suite: waitFixDevice ", DeviceName);
            objEventFixDevice = new ManualResetEventSlim(false);
            objRet = new TWaitFixRet();

            TTFF_PSTM = 0;
            TTFF_LastNoFix = "";

            objTimerWaitFix = new TimerCancelator();

            objTimerWaitFix.PlugAndPlayWait(MsWaitFix,
                                       new System.Timers.ElapsedEventHandler(elapsedTimerWaitFix),
                                       CancelatorManagerPool.Inst());
            // Blocks until elapsedTimerWaitFix or stopAndSignalTimerWaitFixDevice sets the event.
            objEventFixDevice.Wait();

            return objRet;
        }

        /// <summary>
        /// Completes a fix wait with success. The reported time is the stored PSTMTTFF value when
        /// one arrived, otherwise the measured TTFF_Value. A success also clears the consecutive
        /// timeout count.
        /// </summary>
        public void stopAndSignalTimerWaitFixDevice(string TriggerCommand)
        {
            if (!(objTimerWaitFix is null))
            {
                objTimerWaitFix.Cancel();
                objTimerWaitFix = null;
                objRet.strDeviceName = DeviceName;
                objRet.strGPGGASentence = TriggerCommand;

                int Seconds, MilliSeconds;

                InstanceTTFF += 1;

                // Example: with TTFF_PSTM at 0 and a TTFF_Value of 8.2 s, nMsWaitFix is 8200 and
                // the log text is "8.200". A PSTMTTFF of 7950.4 ms gives 7950 and "7.950".
                if (TTFF_PSTM == 0)
                {
                    objRet.nMsWaitFix = (int)TTFF_Value.TotalMilliseconds;
                    Seconds = objRet.nMsWaitFix / 1000;
                    MilliSeconds = objRet.nMsWaitFix - (Seconds * 1000);
                    log.SetInfo(" {0} Teseo-Suite: GGA use to compute fix ", DeviceName);
                }
                else
                {
                    Seconds = (int)TTFF_PSTM / 1000;
                    MilliSeconds = (int)TTFF_PSTM - (Seconds * 1000);
                    objRet.nMsWaitFix = (int)TTFF_PSTM;
                    log.SetInfo(" {0} Teseo-Suite: PSTMTTFF use to compute fix ", DeviceName);
                }

                writeLogFileFixTest(Seconds + "." + MilliSeconds.ToString("D3") + "   % " + InstanceTTFF + "  " + TriggerCommand);

                // I know sometimes when we have crap in the middle of the frame
                // we can have a frame not working, so don't recalculate the failure number
                // (another reason is to avoid to send POR if a time out occur after)
                if (FixFailureNumber != 0)
                {
                    log.SetInfo(" {0} Teseo-Suite: Max failure number has been reseted ", DeviceName);
                    FixFailureNumber = 0; // Reset
                }
                objEventFixDevice.Set();
            }
        }

#region Almanac part
        /// <summary>
        /// Loads the stored almanac for the constellation from FlushDBFile, falling back to an
        /// empty cache if that fails, then asks the receiver to dump its almanac. It must run
        /// before waitForAlmanac, which uses the timeout and constellation stored here.
        /// </summary>
        public void SetupWaitForAlmanach(int Timeout, GNSS.Constellation Constellation, string FlushDBFile)
        {
            log.SetInfo(" {0} SetupWaitForAlmanach",DeviceName);
            MsWaitAlmanac = Timeout;
            this.Constellation = Constellation;
            this.FlushDBFile = FlushDBFile;

            //Load existing Almanac if any
            if (!AlmanachOnLive.LoadAlmanacDB(Constellation, FlushDBFile))
                AlmanachOnLive.ClearAlmanacCache(Constellation);

            SendPortCtrl("$PSTMDUMPALMANAC");
        }

        /// <summary>
        /// Blocks the caller until stopAndSignalTimerWaitAlmanac or the timeout handler sets the
        /// event.
        /// </summary>
        public TWaitForAlmanac waitForAlmanac()
        {
            log.SetInfo(" {0} Teseo-Suite: waitForAlmanac",DeviceName);
            objEventAlmanac = new ManualResetEventSlim(false);
            objTimerAlmanac = new System.Timers.Timer(MsWaitAlmanac);
            objRetWaitForAlmanac = new TWaitForAlmanac();
            // One-shot, so the timeout handler runs at most once per wait.
            objTimerAlmanac.AutoReset = false;
            objTimerAlmanac.Elapsed += new System.Timers.ElapsedEventHandler(elapsedTimerWaitForAlmanac);
            objTimerAlmanac.Start();
            objEventAlmanac.Wait();

            return objRetWaitForAlmanac;
        }

        /// <summary>
        /// Completes the dump: stops the timer and writes the almanac to FlushDBFile.
        /// TestPlanFailure reflects only whether that write failed.
        /// </summary>
        public void stopAndSignalTimerWaitAlmanac()
        {
            log.SetInfo(" {0} stopAndSignalTimerWaitAlmanac", DeviceName);
            objTimerAlmanac.Stop();
            writeLogFileFixTest("Almanac dumped");

            TestPlanFailure = !AlmanachOnLive.FlushAlmanacDB(Constellation, FlushDBFile);

            objEventAlmanac.Set();
        }
	
        /// <summary>
        /// On timeout, a partial almanac is still saved when the cache holds any entry for the
        /// constellation, and the step fails only if that save fails. With no entry at all, the
        /// step fails.
        /// </summary>
        private void elapsedTimerWaitForAlmanac(object sender,
                                          ElapsedEventArgs e)
        {
            log.SetInfo(" {0} elapsedTimerWaitForAlmanac", DeviceName);
            writeLogFileFixTest("Almanac Time out");

            if (AlmanachOnLive.IsConstellationAvailable(Constellation) > 0)
            {

                TestPlanFailure = !AlmanachOnLive.FlushAlmanacDB(Constellation, FlushDBFile);
            }
            else
            {
                TestPlanFailure = true;
            }
            objEventAlmanac.Set();
        }
#endregion

#region RTC
        /// <summary>
        /// Stores the wait timeout and asks the receiver for its RTC time; call it before
        /// waitForRTC.
        /// </summary>
        public void SetupWaitForRTC(int Timeout)
        {
            MsWaitRTC = Timeout;
            SendPortCtrl("$PSTMGETRTCTIME");
        }

        /// <summary>
        /// Blocks on a one-shot timer. WaitForRTCsem is raised while waiting and lowered by
        /// whichever completion path runs.
        /// </summary>
        public TWaitForRTC waitForRTC()
        {
            log.SetInfo(" {0} Teseo-Suite: waitForRTC",DeviceName);
            objEventRTC = new ManualResetEventSlim(false);
            objTimerRTC = new System.Timers.Timer(MsWaitRTC);
            objRetWaitForRTC = new TWaitForRTC();
            objTimerRTC.AutoReset = false;
            objTimerRTC.Elapsed += new System.Timers.ElapsedEventHandler(elapsedTimerWaitForRTC);
            objTimerRTC.Enabled = true;
            objTimerRTC.Start();
            WaitForRTCsem = true;
            objEventRTC.Wait();

            return objRetWaitForRTC;
        }

        /// <summary>
        /// Completes the RTC wait with success and clears TestPlanFailure.
        /// </summary>
        public void stopAndSignalTimerWaiRTC()
        {
            objTimerRTC.Stop();
            writeLogFileFixTest("RTC dumped");

            TestPlanFailure = false; // optimistic not get RTC
            WaitForRTCsem = false;

            objEventRTC.Set();
        }

        /// <summary>
        /// RTC timeout marks the step as failed.
        /// </summary>
        private void elapsedTimerWaitForRTC(object sender,
                                          ElapsedEventArgs e)
        {
            writeLogFileFixTest("RTC request Time out");
            TestPlanFailure = true; // need to force power off

            WaitForRTCsem = false;
            objEventRTC.Set();
        }
#endregion

#region WaitForControl
        /// <summary>
        /// Wraps the single ID into a one-element list.
        /// </summary>
        public void SetupWaitForControl(string ControlID, int Timeout)
        {
            SetupWaitForControl(new List<string> { ControlID }, Timeout);
        }

        /// <summary>
        /// The list is kept by reference, not copied.
        /// </summary>
        public void SetupWaitForControl(List<string> ControlID, int Timeout)
        {
            nMsWaitForControl = Timeout;
            ControlIDs = ControlID;
        }

        /// <summary>
        /// Records the stopwatch time and the matching frame; unlike the timeout path, it does not
        /// call GiveUp.
        /// </summary>
        public void ConditionWaitForControlReached(string cmd = "")
        {
            objTimerWaitForControl.Cancel();
            objWatchWaitForControl.Stop();
            objRetWaitForControl.nMsWaitForControl = (int)objWatchWaitForControl.ElapsedMilliseconds;
            objRetWaitForControl.strDeviceName = DeviceName;
            objRetWaitForControl.TriggeredFrame = cmd;
            CommandCatched = cmd;
            objEventWaitForControl.Set();
        }

        /// <summary>
        /// Starts timing and arms the command trigger before any pre-command is sent, so a reply
        /// that arrives during the send can already match. If the pre-command fails, it returns at
        /// once without starting the timer, and PreCommandManager has already set TestPlanFailure.
        /// It does not wait on its event; ConditionWaitForControlReached or the timeout handler
        /// completes the result.
        /// </summary>
        public TWaitForControl waitForControl()
        {
            objTimerWaitForControl = new TimerCancelator();
            objWatchWaitForControl = new Stopwatch();
            objEventWaitForControl = new ManualResetEventSlim(false);
            objRetWaitForControl = new TWaitForControl();
            CommandCatched = "";

            objWatchWaitForControl.Start();
            ArmTriggerCommand(ControlIDs);

            if (!PreCommandManager())
            {
                return objRetWaitForControl;
            }

            objTimerWaitForControl.PlugAndPlayWait(nMsWaitForControl,
                                                   new System.Timers.ElapsedEventHandler(elapsedTimerWaitForControl),
                                                   CancelatorManagerPool.Inst());

            return objRetWaitForControl;
        }

        /// <summary>
        /// Timeout: disarms every trigger through GiveUp and reports the configured timeout instead
        /// of the stopwatch time.
        /// </summary>
        private void elapsedTimerWaitForControl(object sender,
                                          ElapsedEventArgs e)
        {
            objWatchWaitForControl.Stop();
            objTimerWaitForControl.Cancel();
            objTimerWaitForControl = null;
            GiveUp();
            objRetWaitForControl.nMsWaitForControl = nMsWaitForControl;
            objRetWaitForControl.strDeviceName = DeviceName;
            TestPlanFailure = true;
            objEventWaitForControl.Set();
        }
#endregion

#region WaitForImmobility
        /// <summary>
        /// IdlePeriod is in ms and Timeout in seconds. Example: IdlePeriod 2000 and Timeout 30 set
        /// a 2000 ms idle timer and a deadline 30 s after this call, not after waitForInactivity.
        /// </summary>
        public void SetupWaitForInactivity(int IdlePeriod, double Timeout)
        {
            nMsWaitForInactivity = IdlePeriod;
            WaitForInactivityTimeout = System.DateTime.Now + TimeSpan.FromSeconds(Timeout);
        }

        /// <summary>
        /// Before the deadline it calls Reload on the idle timer; after the deadline it ends the
        /// wait through ConditionWaitForInactivityReached, which marks the step as failed.
        /// </summary>
        public void ConditionForInactivityTest()
        {
            if (System.DateTime.Now > WaitForInactivityTimeout)
                ConditionWaitForInactivityReached();
            else
                objTimerWaitForInactivity.Reload();
        }

        /// <summary>
        /// Arms the inactivity flag and starts the idle timer; when that timer elapses,
        /// elapsedTimerWaitForInactivity completes the wait. It does not wait on its event.
        /// </summary>
        public TWaitForInactivity waitForInactivity()
        {
            objTimerWaitForInactivity = new TimerCancelator();
            objWatchWaitForInactivity = new Stopwatch();
            objEventWaitForInactivity = new ManualResetEventSlim(false);
            objRetWaitForInactivity = new TWaitForInactivity();
            objWatchWaitForInactivity.Start();
            ArmTriggerCommand();
            objTimerWaitForInactivity.PlugAndPlayWait(nMsWaitForInactivity,
                                                            new System.Timers.ElapsedEventHandler(elapsedTimerWaitForInactivity),
                                                            CancelatorManagerPool.Inst());

            return objRetWaitForInactivity;
        }

            /// <summary>
            /// Deadline passed: reports the idle period, disarms the triggers and marks the step as
            /// failed.
            /// </summary>
            private void ConditionWaitForInactivityReached()
            {
                objWatchWaitForInactivity.Stop();
                objTimerWaitForInactivity.Cancel();
                objTimerWaitForInactivity = null;
                GiveUp();
                objRetWaitForInactivity.nMsWaitForInactivity = nMsWaitForInactivity;
                objRetWaitForInactivity.strDeviceName = DeviceName;
                TestPlanFailure = true;
                objEventWaitForInactivity.Set();
            }

            /// <summary>
            /// Idle timer elapsed: records the stopwatch time and disarms the triggers without
            /// setting TestPlanFailure, making this the success path of the inactivity wait.
            /// </summary>
            public void elapsedTimerWaitForInactivity(object sender,
                                              ElapsedEventArgs e)
            {
                objTimerWaitForInactivity.Cancel();
                objWatchWaitForInactivity.Stop();
                objRetWaitForInactivity.nMsWaitForInactivity = (int)objWatchWaitForInactivity.ElapsedMilliseconds;
                objRetWaitForInactivity.strDeviceName = DeviceName;
                GiveUp();
                objEventWaitForInactivity.Set();
            }
#endregion

#region WaitForParameter
        /// <summary>
        /// The lists are stored by reference; ArmTriggerParameter parses the ParaValue elements
        /// later.
        /// </summary>
        public void SetupWaitForParameter(string ControlID, List<int> ParameterIndex, List<string> ParameterValue, int Timeout)
        {
            nMsWaitForParameter = Timeout;
            ParaCommandID = ControlID;
            ParaIndex = ParameterIndex;
            ParaValue = ParameterValue;
        }

        /// <summary>
        /// Records the elapsed time and frame but does not disarm; CheckParameter calls GiveUp
        /// itself before returning true.
        /// </summary>
        public void ConditionWaitForParameterReached(string TriggeredFrame = "")
        {
            objTimerWaitForParameter.Cancel();
            objWatchWaitForParameter.Stop();
            objRetWaitForParameter.nMsWaitForParameter = (int)objWatchWaitForParameter.ElapsedMilliseconds;
            objRetWaitForParameter.strDeviceName = DeviceName;
            objRetWaitForParameter.TriggeredFrame = TriggeredFrame;
            objEventWaitForParameter.Set();
        }

        /// <summary>
        /// Sends the pending one-shot pre-command chosen by PreCommandID through the device's
        /// product interface, after variable replacement. With no pre-command pending it returns
        /// true. A failed send, or an ID outside the enum, returns false and sets TestPlanFailure.
        /// </summary>
        public bool PreCommandManager()
        {

            bool Ret = true;
            if (PreCommand)
            {
                switch (PreCommandID)
                {
                    case EVecCommandTest.E_COM_SEND_FILE:
                        Ret = GSM.GetProduct(DeviceName).SendCtrlFile(TVariablePool.Inst().ReplaceVariable(TCSF));
                        break;
                    case EVecCommandTest.E_COM_SENDCHRS:
                        Ret = GSM.GetProduct(DeviceName).SendCtrlCaracter(TVariablePool.Inst().ReplaceVariable(TCSCString), (UInt64)TCSCdelay);
                        break;
                    case EVecCommandTest.E_COM_SEND:
                        Ret = GSM.GetProduct(DeviceName).SendCtrlCommand(TVariablePool.Inst().ReplaceVariable(TCS));
                        break;
                    default:
                        Ret = false;
                        break;
                }
            }

            PreCommand = false;

            if (!Ret)
            {
                TestPlanFailure = true;
            }

            return Ret;
        }

        /// <summary>
        /// Arms the parameter trigger before any pre-command goes out, then starts the timer; a
        /// failed pre-command returns without a timer. ConditionWaitForParameterReached or the
        /// timeout handler completes the result.
        /// </summary>
        public TWaitForParameter waitForParameter()
        {
            objTimerWaitForParameter = new TimerCancelator();
            objWatchWaitForParameter = new Stopwatch();
            objEventWaitForParameter = new ManualResetEventSlim(false);
            objRetWaitForParameter = new TWaitForParameter();
            objWatchWaitForParameter.Start();
            ArmTriggerParameter(ParaCommandID, ParaIndex, ParaValue); // FOR test NMEA useless for binary

            if (!PreCommandManager()) // Fast exit
            {
                return objRetWaitForParameter;
            }

            objTimerWaitForParameter.PlugAndPlayWait(nMsWaitForParameter,
                                                new System.Timers.ElapsedEventHandler(elapsedTimerWaitForParameter),
                                                        CancelatorManagerPool.Inst());

            return objRetWaitForParameter;
        }

            /// <summary>
            /// Timeout: disarms all triggers, reports the configured timeout and fails the step.
            /// </summary>
            private void elapsedTimerWaitForParameter(object sender,
                                              ElapsedEventArgs e)
            {
                objWatchWaitForParameter.Stop();
                objTimerWaitForParameter.Cancel();
                GiveUp();
                objRetWaitForParameter.nMsWaitForParameter = nMsWaitForParameter;
                objRetWaitForParameter.strDeviceName = DeviceName;
                TestPlanFailure = true;
                objEventWaitForParameter.Set();
            }
#endregion

#region WaitForSatTracked
        /// <summary>
        /// SatDuration counts ComputeSatForTestPlan calls; Untracked switches the counting to the
        /// ghost ID list.
        /// </summary>
        public void SetupWaitForSatTracked(int SatNumber, int SatDuration, int timeout, bool Untracked)
        {
            nMsWaitForSatTracked = timeout;
            SatTrackedNumber = SatNumber;
            SatTrackedDuration = SatDuration;
            this.Untracked = Untracked;
        }

        /// <summary>
        /// Fills the result with the elapsed time and the number of satellites that met the goal,
        /// then disarms sat counting before releasing the event.
        /// </summary>
        public void SatTrackedConditionReached(int NumberOfSatellites)
        {
            objTimerWaitForSatTracked.Cancel();
            objWatchWaitForSatTracked.Stop();
            objRetWaitForSatTracked.nMsWaitForSatTracked = (int)objWatchWaitForSatTracked.ElapsedMilliseconds;
            objRetWaitForSatTracked.strDeviceName = DeviceName;
            objRetWaitForSatTracked.NumberOfSatellites = NumberOfSatellites;
            GiveUpSatTracked();
            objEventWaitForSatTracked.Set();
        }

        /// <summary>
        /// Enables counting with empty counters before the timer starts.
        /// </summary>
        public TWaitForSatTracked waitForSatTracked()
        {
            objTimerWaitForSatTracked = new TimerCancelator();
            objWatchWaitForSatTracked = new Stopwatch();
            objEventWaitForSatTracked = new ManualResetEventSlim(false);
            objRetWaitForSatTracked = new TWaitForSatTracked();
            EnableSatTracked();
            objWatchWaitForSatTracked.Start();
            objTimerWaitForSatTracked.PlugAndPlayWait(nMsWaitForSatTracked,
                                                        new System.Timers.ElapsedEventHandler(elapsedTimerWaitForSatTracked),
                                                        CancelatorManagerPool.Inst());

            return objRetWaitForSatTracked;
        }

        /// <summary>
        /// Timeout reports zero satellites and fails the step.
        /// </summary>
        private void elapsedTimerWaitForSatTracked(object sender,
                                            ElapsedEventArgs e)
        {
            objWatchWaitForSatTracked.Stop();
            objTimerWaitForSatTracked.Cancel();
            objTimerWaitForSatTracked = null;
            GiveUpSatTracked();
            objRetWaitForSatTracked.nMsWaitForSatTracked = nMsWaitForSatTracked;
            objRetWaitForSatTracked.strDeviceName = DeviceName;
            objRetWaitForSatTracked.NumberOfSatellites = 0;
            TestPlanFailure = true;
            objEventWaitForSatTracked.Set();
        }
#endregion

#region SendCommands
        /// <summary>
        /// Sends the file line by line through SendPortCtrl. Keyword lines toggle RTS or DTR; other
        /// lines get variable replacement, CRLF and the 20 ms pause, plus 10 ms more here. Sending
        /// stops after the first line that returns false. A missing or unreadable file is logged
        /// and gives false.
        /// </summary>
        public bool CtrlSendFile(string FilePath)
        {
            StreamReader sr;
            bool Ret = true;

            try
            {
                sr = new StreamReader(FilePath);
                while (!sr.EndOfStream && Ret != false)
                {
                    string Line = sr.ReadLine();
                    Ret = SendPortCtrl(Line);

                    Thread.Sleep(10);
                }

                sr.Close();
            }
            catch (Exception e)
            {
                log.SetError(e);
                return false;
            }

            return Ret;
        }

        /// <summary>
        /// Text starting with "tohex" (any case) is sent as bytes parsed from hex pairs, with
        /// spaces removed. "tohexchksum" also appends the two Fletcher-style sums over every byte
        /// after the first two. Other text is sent as ASCII followed by CRLF. Bytes go out one at a
        /// time, with delay ms between them. Example: "tohexchksum AA AA 01 02" sends AA AA 01 02
        /// 03 04.
        /// </summary>
        public bool CtrlSendCharacters(string caracters, int delay)
        {
            // Sized from the whole input text, which is longer than the decoded bytes plus two
            // checksum bytes because the prefix alone is more than two characters.
            byte[] buf = new byte[caracters.Length];
            int i = caracters.Length;
            bool HexRec = false;

            try
            {
                // Parsing HEX
                if (caracters.StartsWith("tohex", StringComparison.OrdinalIgnoreCase))
                {
                    i = 0;
                    HexRec = true;
                    bool ChkSum = false;
                    byte ck_a = 0, ck_b = 0;
                    if (caracters.StartsWith("tohexchksum", StringComparison.OrdinalIgnoreCase))
                    {
                        ChkSum = true;
                        caracters = caracters.Remove(0, "tohexchksum".Length);
                    }
                    else
                    {
                        caracters = caracters.Remove(0, "tohex".Length);
                    }

                    caracters = caracters.Replace(" ", "");

                    // A trailing single hex digit is ignored.
                    while (caracters.Length >= 2)
                    {
                        string c = caracters.Substring(0, 2);

                        // An invalid pair aborts before anything is sent.
                        try
                        {
                            Byte b = Byte.Parse(c, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                            buf[i] = b;

                            // The first two bytes are left out of the checksum.
                            if ((ChkSum) && (i >= 2))
                            {
                                ck_a += b;
                                ck_b += ck_a;
                            }
                        }
                        catch (Exception e)
                        {
                            log.SetError(e.ToString());
                            return false;
                        }
                        caracters = caracters.Remove(0, 2);
                        i++;
                    }

                    if (ChkSum)
                    {
                        buf[i] = ck_a; i++;
                        buf[i] = ck_b; i++;
                    }
                }
                else // 2.0.12 By default ASCII Caracters
                {
                    //Sending ASCII caracters
                    buf = Encoding.ASCII.GetBytes(caracters);
                }

                // In ASCII mode, i still holds the text length, which equals the byte count for
                // plain ASCII text.
                for (UInt64 index = 0; index < (UInt64)i; index++)
                {
                    // Sending caracters
                    GSM.Manager?.GetRoverInterface(DeviceName).GetProductInterface()?.SendCtrlCaracter(buf, index, 1);

                    if (delay > 0)
                    {
                        Thread.Sleep(delay);
                    }
                }

                // Only ASCII text ends with CRLF; hex data is sent exactly as parsed.
                if (!HexRec)
                {
                    GSM.Manager?.GetRoverInterface(DeviceName).GetProductInterface()?.SendCtrlCommand("\r\n");
                }
            }
            catch (Exception ex)
            {
                log.SetError(ex);
                return false;
            }
            return true;
        }
#endregion

#region LogFile
        public void addFileLogNmea(FileStream fileLogIn)
        {
            lock (lockLstFileLogNmea)
            {
                lstFileLogNmea.Add(fileLogIn);
            }
        }
        public void addFileLogDebug(FileStream fileLogIn)
        {
            lock (lockLstFileLogDebug)
            {
                lstFileLogDebug.Add(fileLogIn);
            }
        }
        /// <summary>
        /// Resetting InstanceTTFF restarts the "%" numbering for each fix log file.
        /// </summary>
        public void addFileLogFix(FileStream fileLogIn)
        {
            InstanceTTFF = 0;
            lstFileLogFix.Add(fileLogIn);
        }

        public void removeFileLogNmea(FileStream fileLogIn)
        {
            lock (lockLstFileLogNmea)
            {
                lstFileLogNmea.Remove(fileLogIn);
            }
        }

        public void removeFileLogDebug(FileStream fileLogIn)
        {
            lock (lockLstFileLogDebug)
            {
                lstFileLogDebug.Remove(fileLogIn);
            }
        }

        public void removeFileLogFix(FileStream fileLogIn)
        {
            lstFileLogFix.Remove(fileLogIn);
            InstanceTTFF = 0;
        }
#endregion

        /// <summary>
        /// Example: with counter 2, two timeouts in a row are tolerated and the third fails the
        /// test plan.
        /// </summary>
        public void SetTTFFMargin(int counter) // Maximum number of TTFF for failure before abort works
        {
            log.SetInfo(" {0} TTFF Margin setup at {1}",DeviceName,counter.ToString());
            FixFailureMargin = counter;
            FixFailureNumber = 0; // Always erase the margin when setup TTFF for failure
        }

        /// <summary>
        /// Clears the consecutive-timeout count without changing the margin.
        /// </summary>
        public void ResetTTFFErrorCounter()
        {
            FixFailureNumber = 0;
        }

        public void SetAckErrorReportOption(bool option)
        {
            GenerateNACKReport = option; // Don't generate NULL or NACK error report overwise BINCATCH (Spirent=no => true, active yes => false)
        }

#region WaitForSatTracked
        /// <summary>
        /// Gate for ComputeSatForTestPlan; EnableSatTracked sets it and GiveUpSatTracked clears it.
        /// </summary>
        public bool TriggerSatTracked { get; set; }
        /// <summary>
        /// Maps a satellite ID to the number of consecutive qualifying calls after the call that
        /// added it.
        /// </summary>
        private SortedDictionary<int, int> _DWaitForSatTracked;

        /// <summary>
        /// Creates the counter map on first use.
        /// </summary>
        public void EnableSatTracked()
        {
            if (_DWaitForSatTracked == null)
            {
                _DWaitForSatTracked = new SortedDictionary<int, int>();
            }

            _DWaitForSatTracked.Clear(); // in case of not finished test plan
            TriggerSatTracked = true;
        }

        /// <summary>
        /// Clears the counters and stops counting; the command and parameter triggers are disarmed
        /// separately by GiveUp.
        /// </summary>
        public void GiveUpSatTracked()
        {
            if (_DWaitForSatTracked != null)
            {
                _DWaitForSatTracked.Clear();
            }

            TriggerSatTracked = false;
        }

        /// <summary>
        /// Number of calls made while counting is enabled, shown in the trace line; reset when a
        /// call arrives with counting off.
        /// </summary>
        int lCount;

        /// <summary>
        /// A satellite qualifies when it is not GLONASS and is flagged both IsUse4Fix and Used4Fix.
        /// In Untracked mode, a ghost ID qualifies when it maps to a non-GLONASS band. A counter
        /// starts at 0 and rises by one per qualifying call, and one miss removes it so it starts
        /// over. The condition is reached when at least SatTrackedNumber counters have reached
        /// SatTrackedDuration. Example: number 4 and duration 3 need four satellites qualifying in
        /// the same four consecutive calls; a number of 0 is met on the first call.
        /// </summary>
        public void ComputeSatForTestPlan(CloneableDictionary<int, SatInfo> _DSatInfo, List<int> _DSatInfoGhosts)
        {
            try
            {
                if (TriggerSatTracked)
                {
                    if (_DWaitForSatTracked == null)
                    {
                        _DWaitForSatTracked = new SortedDictionary<int, int>();
                    }

                    int CntSatinNMeaMsgCompleteAgain = 0;
                    // Removal is deferred because a SortedDictionary cannot be changed while it is
                    // being enumerated.
                    List<int> toRemove = new List<int>();

                    if (!Untracked) //Normal tracking
                    {
                        foreach (KeyValuePair<int, SatInfo> Item in _DSatInfo)
                        {
                            if (Item.Value.Sattype.Constellation != GNSS.Constellation.GLONASS && Item.Value.IsUse4Fix == true && Item.Value.Used4Fix == true)
                            {

                                if (_DWaitForSatTracked.ContainsKey(Item.Key))
                                {
                                    _DWaitForSatTracked[Item.Key]++;
                                }
                                else
                                {
                                    _DWaitForSatTracked.Add(Item.Key, 0);
                                }
                            }
                        }

                        //Scan for not tracked anymore
                        foreach (KeyValuePair<int, int> Item in _DWaitForSatTracked)
                        {
                            if (!_DSatInfo.ContainsKey(Item.Key))
                            {
                                toRemove.Add(Item.Key);
                            }
                            else if (_DSatInfo[Item.Key].Sattype.Constellation != GNSS.Constellation.GLONASS && _DSatInfo[Item.Key].IsUse4Fix == true && _DSatInfo[Item.Key].Used4Fix == true)
                            {
                                // Example: a satellite qualifying on calls 1 to 4 has the value 3
                                // on call 4, so with SatTrackedDuration 3 it counts from that
                                // call.
                                if (Item.Value >= SatTrackedDuration)
                                {
                                    ++CntSatinNMeaMsgCompleteAgain;
                                }
                            }
                            else
                            {
                                toRemove.Add(Item.Key);
                            }
                        }

                        foreach (int ToDel in toRemove)
                        {
                            _DWaitForSatTracked.Remove(ToDel);
                        }
                    }
                    else //Tracking without sat
                    {
                        foreach (int Item in _DSatInfoGhosts)
                        {
                            // Ghost entries carry only an ID, so SatIdToSatBand supplies the
                            // constellation.
                            if (SatTypeInfo.SatIdToSatBand(Item).Constellation != GNSS.Constellation.GLONASS)
                            {
                                if (_DWaitForSatTracked.ContainsKey(Item))
                                {
                                    _DWaitForSatTracked[Item]++;
                                }
                                else
                                {
                                    _DWaitForSatTracked.Add(Item, 0);
                                }
                            }
                        }

                        //Scan for not tracked anymore
                        foreach (KeyValuePair<int, int> Item in _DWaitForSatTracked)
                        {
                            if (!_DSatInfoGhosts.Contains(Item.Key))
                            {
                                toRemove.Add(Item.Key);
                            }
                            else if (SatTypeInfo.SatIdToSatBand(Item.Key).Constellation != GNSS.Constellation.GLONASS)
                            {
                                if (Item.Value >= SatTrackedDuration)
                                {
                                    ++CntSatinNMeaMsgCompleteAgain;
                                }
                            }
                            else
                            {
                                toRemove.Add(Item.Key);
                            }
                        }

                        foreach (int ToDel in toRemove)
                        {
                            _DWaitForSatTracked.Remove(ToDel);
                        }
                    }

                    String Traces = "Sat followed (" + lCount.ToString() + ")";

                    foreach (KeyValuePair<int, int> Item in _DWaitForSatTracked)
                    {
                        Traces += " " + Item.Key;
                    }

                    log.SetInfo(Traces);


                    // SatTrackedConditionReached also disarms counting, so later calls only reset
                    // lCount.
                    if (CntSatinNMeaMsgCompleteAgain >= SatTrackedNumber)
                    {
                        SatTrackedConditionReached(CntSatinNMeaMsgCompleteAgain);
                    }

                    ++lCount;
                }
                else
                {
                    lCount = 0;
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are logged and not passed on.
                log.SetError("Sat tracked : " + e.ToString());
            }
        }
#endregion

#region ACK_NMEA_ERROR

#region TriggerManager
        /// <summary>
        /// Set by the Arm methods; GiveUp clears all three.
        /// </summary>
        public bool TriggerRunningCommand;
        public bool TriggerRunningParameter;
        public bool TriggerInactivityCommand;

        /// <summary>
        /// Only raises the inactivity flag; the command list is left as it was.
        /// </summary>
        public void ArmTriggerCommand()
        {
            TriggerInactivityCommand = true;
        }

        private List<string> NMEA_Commands;
        /// <summary>
        /// Each overload replaces NMEA_Commands, which CheckCommand(string) matches against.
        /// </summary>
        public void ArmTriggerCommand(string Command)
        {
            NMEA_Commands = new List<string>() { Command };
            TriggerRunningCommand = true;
        }
        public void ArmTriggerCommand(List<string> Commands)
        {
            NMEA_Commands = Commands;
            TriggerRunningCommand = true;
        }

        List<string> VarName; // When the element is != "" this is variable

        /// <summary>
        /// Turns each value into one of three checks, kept by position in parallel lists. A value
        /// wrapped in double quotes becomes a case-insensitive regular expression with those quotes
        /// stripped. "@=&gt;{Name}" captures the field into the pool variable Name. Anything else
        /// is a literal, compared after variable replacement. Example: "\"^A\"" gives the pattern
        /// ^A, and "@=&gt;{Lat}" gives the variable Lat. ParaIndex is kept by reference as
        /// ParameterIndex.
        /// </summary>
        public void ArmTriggerParameter(string Command, List<int> ParaIndex, List<string> ParaValue)
        {
            NMEA_Commands = new List<string>() { Command };
            TriggerRunningParameter = true;
            ParameterIndex = ParaIndex;

            VarName = new List<string>();
            RegExp = new List<bool>();
            ParameterValue = new List<object>();

            foreach (string el in ParaValue)
            {
                string wel = el;

                if (wel.StartsWith("\"") && wel.EndsWith("\""))
                {
                    RegExp.Add(true);
                    wel = el.Remove(el.IndexOf("\""), 1);
                    wel = wel.Remove(wel.LastIndexOf("\""), 1);
                    ParameterValue.Add(wel);
                    VarName.Add("");
                }
                else
                {
                    RegExp.Add(false);

                    if(wel.StartsWith("@=>{") && wel.EndsWith("}"))
                    {
                        // Replace removes every "@=>{" and every "}" in the value, not only the
                        // outer ones.
                        VarName.Add(wel.Replace("@=>{","").Replace("}",""));
                        ParameterValue.Add("");
                    }
                    else
                    {
                        ParameterValue.Add(wel);
                        VarName.Add("");
                    }
                }
            }
        }

        /// <summary>
        /// Binary form: sets BIN_Command for CheckCommand(UInt16) and leaves NMEA_Commands
        /// unchanged.
        /// </summary>
        public void ArmTriggerCommand(UInt16 Command)
        {
            BIN_Command = Command;
            TriggerRunningCommand = true;
        }

        private UInt16 BIN_Command;

        /// <summary>
        /// A "*" entry matches every command. An entry starting or ending with "*" matches any
        /// command that contains the entry with all "*" removed, so "*GGA" matches "$GPGGA". Other
        /// entries need exact equality.
        /// </summary>
        public bool CheckCommand(string Command)
        {
            //Wilk Card
            if (NMEA_Commands.Contains("*")) return true;

            foreach (string NMEACmd in NMEA_Commands)
            {
                if (NMEACmd.StartsWith("*") || NMEACmd.EndsWith("*"))
                {
                    if (Command.Contains(NMEACmd.Replace("*", ""))) return true;
                }
                else
                {
                    if (NMEACmd == Command) return true;
                }
            }

            return false;
        }

        public bool CheckCommand(UInt16 Command)
        {
            return (BIN_Command == Command);
        }

        /// <summary>
        /// Needs more fields than the largest index. An empty ParameterIndex, as GiveUp leaves it,
        /// makes Max throw, which is logged and gives false. Every condition is evaluated even
        /// after one fails, so each is logged and every capture is stored; captures never fail a
        /// check. When all checks pass, the triggers are disarmed and true is returned. Example:
        /// indexes 3 and 5 with values "\"^1$\"" and "@=&gt;{Q}", against fields [3]="1" and
        /// [5]="08", set Q from "= 08" and return true.
        /// </summary>
        public bool CheckParameter(TMessage inMsg)
        {
            try
            {
            if (inMsg.LstFields.Count > ParameterIndex.Max())
            {
                bool GlobalEvaluation = true;

                int i = 0;
                foreach (bool el in RegExp)
                {
                    if (el == true)
                    {
                        try
                        {
                            if (!Regex.Match(inMsg.LstFields[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt<object>(i), RegexOptions.IgnoreCase).Success)
                            {
                                log.SetInfo("REGEXP *** FAILED  *** {0} Input {1} Compare to {2}", ParameterIndex.ElementAt(i).ToString(), inMsg.LstFields[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt<object>(i));
                                GlobalEvaluation = false;
                            }
                            else
                            {
                                log.SetInfo("REGEXP *** SUCCESS *** {0} Input {1} Compare to {2}", ParameterIndex.ElementAt(i).ToString(), inMsg.LstFields[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt<object>(i));
                            }
                        }
                        catch (Exception e)
                        {
                            log.SetError(e);
                            GlobalEvaluation = false;
                        }


                    }
                    else
                    {
                        if(VarName.ElementAt(i) != "")
                        {
                            TVariablePool.Inst().Operation(VarName.ElementAt(i), "= " + inMsg.LstFields[ParameterIndex.ElementAt(i)]);
                        }
                        else if (string.Compare(inMsg.LstFields[ParameterIndex.ElementAt(i)], TVariablePool.Inst().ReplaceVariable((string)ParameterValue.ElementAt(i))) == 0)
                        {
                            log.SetInfo("*** SUCCESS *** {0} Input {1} Compare to {2} or {3}", ParameterIndex.ElementAt(i).ToString(), inMsg.LstFields[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt(i), TVariablePool.Inst().ReplaceVariable((string)ParameterValue.ElementAt(i)));
                        }
                        else
                        {
                            log.SetInfo("*** FAILED  *** {0} Input {1} Compare to {2} or {3}", ParameterIndex.ElementAt(i).ToString(), inMsg.LstFields[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt(i), TVariablePool.Inst().ReplaceVariable((string)ParameterValue.ElementAt(i)));
                            GlobalEvaluation = false;
                        }
                    }
                    i++;
                }

                if (GlobalEvaluation)
                {
                    GiveUp();
                    return true;
                }
            }
            }
            catch (Exception ex)
            {
                log.SetError(ex);
            }
            return false;
        }

        /// <summary>
        /// Stores capture variables from BinMsg in the same way as the TMessage overload. It has no
        /// catch, so an empty ParameterIndex makes Max throw to the caller.
        /// </summary>
        public bool CheckParameter(List<string> BinMsg)
        {
            if (BinMsg.Count > ParameterIndex.Max())
            {
                int i = 0;
                foreach (bool el in RegExp)
                {
                    if (el == true)
                    {
                        if (!Regex.Match(BinMsg[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt(i), RegexOptions.IgnoreCase).Success)
                        {
                        }
                    }
                    else
                    {
                        if(VarName.ElementAt(i) != "")
                        {
                            TVariablePool.Inst().Operation(VarName.ElementAt(i), "= " + BinMsg[ParameterIndex.ElementAt(i)]);
                        }
                        else if (string.Compare(BinMsg[ParameterIndex.ElementAt(i)], (string)ParameterValue.ElementAt(i)) == 0)
                        {
                        }
                        else
                        {
                        }
                    }
                    i++;
                }
            }
            return false;
        }

        /// <summary>
        /// Disarms the command, parameter and inactivity triggers and replaces the parameter lists
        /// with new empty ones, leaving lists held by callers untouched. Sat counting is disarmed
        /// separately by GiveUpSatTracked.
        /// </summary>
        public void GiveUp()
        {
            TriggerRunningCommand = false;
            TriggerRunningParameter = false;
            TriggerInactivityCommand = false;
            RegExp = new List<bool>();
            VarName = new List<string>();
            ParameterIndex = new List<int>();
            ParameterValue = new List<object>();
        }
        #endregion
#endregion
    }
}
