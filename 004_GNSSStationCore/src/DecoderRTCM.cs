/*
 * Decodes an RTCM byte stream through a parser that exists only between StreamOpen and
 * StreamClose. While open, each Write feeds the parser and runs its monitor. Until a trigger is
 * found, Write tries to detect the message sequence to trigger on and stores the result in the
 * product metadata. It also publishes new satellite information to the GNSS metadata and sends
 * bytes the parser rejected to the trash event. Writes made while the stream is closed are dropped
 * and return 0.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Tools;

namespace GNSSStationCore
{
    class DecoderRTCM : Decoder
    {
        private RTCMParser _rtcmparser;

        private ErrorIO log = new ErrorIO(0, 30, message => {
            Vortex.Collect(message);
        });

        /// <summary>
        /// Updated to the current time on every Write, whether or not the stream is open.
        /// </summary>
        private DateTime dt = DateTime.Now;

        public DecoderRTCM(string devicename) : base(devicename, "RTCM",MODE.NORMAL)
        {
            // A missing library is only logged; construction still succeeds.
            if (!RTCMParser.CheckLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTCMLight.dll")))
            {
                log.SetError($"The system is not able to locate library {System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTCMLight.dll")}");
            }
        }

        public override ulong Write(string data)
        {
            return 0;
        }

        public override ulong Write(byte[] byteArray, ulong length)
        {
            ulong result = 0;
            dt = DateTime.Now;
            if (IsStreamOpen())
            {
                // The result is the count the parser reports for this block, not the input length.
                result = (ulong)_rtcmparser.Feed(byteArray, length, Mode);
                _rtcmparser.Monitor();
                // A Trigger of 0 means no sequence has been found yet, so detection is retried on
                // each write. Every attempt, including one that returns 0, is stored in the
                // product metadata.
                if (Trigger == 0)
                {
                    Trigger = _rtcmparser.DetectSequence();
                    GSM.GetMD_Product(DeviceName).AddSequenceTrigger(Trigger);
                    if (Trigger != 0)
                    {
                        log.SetInfo($"RTCM will trig on {Trigger}");
                    }
                }
                if (_rtcmparser.NewSatInfo)
                {
                    AllSatInfo bottom = new AllSatInfo();
                    // The published snapshot holds a clone of the parser's satellite table, with
                    // its entry count and the device name.
                    bottom.allSatInfo = _rtcmparser.DSatInfoRtcm.Clone();
                    bottom.sats = bottom.allSatInfo.Count();
                    bottom.device = DeviceName;
                    GSM.GetMD_GNSS(DeviceName).SetAllSatInfo(bottom);
                    // Clearing the flag makes each batch of satellite info published once.
                    _rtcmparser.NewSatInfo = false;
                }
                if (_rtcmparser.Waste != null && _rtcmparser.Waste.Length != 0)
                {
                    if (OutTrashDataEvent != null)
                    {
                        OutTrashDataEvent(_rtcmparser.Waste, (ulong)_rtcmparser.Waste.Length);
                    }
                    // Waste is cleared even when nobody listens, so the same bytes are never
                    // forwarded twice.
                    _rtcmparser.Waste = null;
                }
            }
            return result;
        }

        public override bool RegisterServiceEvent(Action act)
        {
            return true;
        }

        /// <summary>
        /// A parser that still exists is reloaded with the current Trigger. Otherwise a new parser
        /// is created, and the result reports that it is not null.
        /// </summary>
        public override bool StreamOpen()
        {
            if (_rtcmparser != null)
            {
                Connected = true;
                return _rtcmparser.ReloadParser(Trigger);
            }
            else
            {
                _rtcmparser = new RTCMParser(DeviceName, MODE.NORMAL);
                Connected = true;
                return _rtcmparser != null;
            }
        }

        public override bool StreamClose()
        {
            if (_rtcmparser != null)
            {
                _rtcmparser.Close();
            }
            Connected = false;
            // Dropping the parser makes the next StreamOpen build a new one; Trigger is kept
            // across close and reopen.
            _rtcmparser = null;
            return true;
        }
    }
}
