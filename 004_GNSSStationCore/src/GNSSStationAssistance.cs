using GNSSStationCore;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Tools;
using static Tools.ApplicationSystem;
using System.IO;

namespace GNSSStationCore
{
    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handlers of an assistance GNSSStation
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    public class GNSSStationAssistance : GNSSStation, IGNSSStationAssistance
    {
        /// Assistance information
        public class Information
        {
            /// <summary>
            /// Set once when constructed; the other two fields are refreshed only by
            /// GetInformation.
            /// </summary>
            public String StationName { get; set; }
            public bool Connected { get; set; }
            public bool Record_Assistance { get; set; }

        }

        /// Pointer to the corresponding information
        public GNSSStationAssistance.Information information { get; private set; }

        /// <summary>
        /// Static, so one logger is shared by every assistance station.
        /// </summary>
        static ErrorIO log = new ErrorIO((int)GroupID.MANAGER, (int)ID.ASSISTANCE, Vortex.Collect);

        ///<remarks>
        /// Constructor
        ///<remarks>
        ///<param name="AssistanceName">
        /// The name you want to give to the 'GNSSStationAssistance'
        ///<param>
        ///<param name="eth_settings">
        /// The ethernet settings you want to use for this 'GNSSStationAssistance'
        ///<param>
        ///<param name="lMainSerialdecoders">
        /// The list of serial decoders you want to attach to this 'GNSSStationAssistance'
        ///<param>
        public GNSSStationAssistance(string AssistanceName, 
                                     EthernetSettings eth_settings, 
                                     List<Decoder.DECODER_TYPE> lMainSerialdecoders) : base(AssistanceName)
        {
            /// Clear the event collection
            PrepareEventCollection();

            information = new Information()
            {
                StationName = AssistanceName
            };

            // The check guards ldecoders[0] in CreateRouter, which names the log file and tag
            // after the first decoder.
            if (lMainSerialdecoders != null && lMainSerialdecoders.Count() != 0)
            {
                CreateRouter(eth_settings, lMainSerialdecoders);
            }

            /// Broadcast the event collection
            BroadCastEventCollected();
        }

        ///<remarks>
        /// Constructor
        ///<remarks>
        ///<param name="AssistanceName">
        /// The name you want to give to the 'GNSSStationAssistance'
        ///<param>
        ///<param name="SerialSettings">
        /// The serial settings you want to use for this 'GNSSStationAssistance'
        ///<param>
        ///<param name="lMainSerialdecoders">
        /// The list of serial decoders you want to attach to this 'GNSSStationAssistance'
        ///<param>
        public GNSSStationAssistance(string AssistanceName, 
                                     TSerialSettings SerialSettings,
                                     List<Decoder.DECODER_TYPE> lMainSerialdecoders)
            : base(AssistanceName)
        {
            /// Clear the event collection
            PrepareEventCollection();

            information = new Information()
            {
                StationName = AssistanceName
            };

            if (lMainSerialdecoders != null && lMainSerialdecoders.Count() != 0)
            {
                CreateRouter(SerialSettings, lMainSerialdecoders);
            }

            /// Broadcast the event collection
            BroadCastEventCollected();
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Create the assistance I/O port and the streamrouter to connect them
        /// </summary>
        /// <param name="eth_settings"></param>
        /// <param name="ldecoders"></param>
        /////////////////////////////////////////////////////////////////////////
        private void CreateRouter(EthernetSettings eth_settings, List<Decoder.DECODER_TYPE> ldecoders)
        {
            SP_NTRIP SPS = new SP_NTRIP(eth_settings);

            List<IStreamPort> pOutputStream = new List<IStreamPort>();
            // The log file name is the first decoder's prefix plus "_" and the station name, under
            // the StreamLog setting; OpenOrCreate with append set true keeps earlier content.
            SP_IOFile SPF = new SP_IOFile(Path.Combine(GNSSStationCore.Properties.Settings.Default.StreamLog, 
                                                       Decoder.DDECODER_PREFIX[ldecoders[0]]+"_"+StationName),
                                          true, false,
                                          FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read,
                                          GNSSTag.Factory(null, "CTRL", Decoder.DDECODER_PREFIX[ldecoders[0]])
                                          );
            pOutputStream.Add(SPF);
            // To attach the first decoder to the port and fill the streamrouterport list
            StreamPort ResC = null;
            foreach (Decoder.DECODER_TYPE maindecoder in ldecoders)
            {
                StreamPort ResB = Decoder.FactoryDecoder(StationName, maindecoder, GetMetaData());
                // Chains the decoders: data rejected by one decoder is handed on to the next one
                // through AlternateWrite, so the order of the list sets the fallback order.
                if (ResC != null)
                {
                    ResC.RegisterTrashDataEvent(ResB.AlternateWrite);
                }
                pOutputStream.Add(ResB);
                ResC = ResB;
            }

            // Create the route "assistance"
            var SRR = StreamRouter.Factory(StreamRouter.TYPE.ASSISTANCE, SPS, pOutputStream);
            SRR.RegisterServiceEvent(RouterEvents);
            Add(SRR);
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Create the assistance I/O port
        /// </summary>
        /// <param name="serialSettings"></param>
        /// <param name="ldecoders"></param>
        /////////////////////////////////////////////////////////////////////////
        private void CreateRouter(TSerialSettings serialSettings, List<Decoder.DECODER_TYPE> ldecoders)
        {
            SP_UART SPS = new SP_UART(serialSettings);

            List<IStreamPort> pOutputStream = new List<IStreamPort>();
            SP_IOFile SPF = new SP_IOFile(Path.Combine(AppSettings.Settings.User.LogPath, 
                                                       Decoder.DDECODER_PREFIX[ldecoders[0]]+"_"+StationName),
                                          true, false, FileMode.OpenOrCreate, 
                                          FileAccess.Write, FileShare.Read,
                                          GNSSTag.Factory(null, "CTRL", Decoder.DDECODER_PREFIX[ldecoders[0]])
                                          );
            pOutputStream.Add(SPF);
            // To attach the first decoder to the port and fill the streamrouterport list
            StreamPort ResC = null;
            foreach (Decoder.DECODER_TYPE maindecoder in ldecoders)
            {
                StreamPort ResB = Decoder.FactoryDecoder(StationName, maindecoder, GetMetaData());
                if (ResC != null)
                {
                    ResC.RegisterTrashDataEvent(ResB.AlternateWrite);
                }
                pOutputStream.Add(ResB);
                ResC = ResB;
            }

            // Create the route "assistance"
            var SRR = StreamRouter.Factory(StreamRouter.TYPE.ASSISTANCE, SPS, pOutputStream);
            SRR.RegisterServiceEvent(RouterEvents);
            Add(SRR);
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Returns information on the assistance port
        /// </summary>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public Information GetInformation()
        {
            var ls = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
            if (ls.Count() == 1)
            {
                information.Connected = ls.ElementAt(0).IsConnected();
                information.Record_Assistance = ls.ElementAt(0).IsRecord();
            }
            else
            {
                information.Connected = false;
                information.Record_Assistance = false;
            }
            return information;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To subscribe the output I/O port to the assistance I/O port
        /// </summary>
        /// <param name="BaseStationRoverAssistancePort"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public bool SubscribeAssistance(IStreamPort BaseStationRoverAssistancePort)
        {
            var ls = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
            if (ls.Count() == 1)
            {
                log.SetInfo("Subscribe assistance {0}", BaseStationRoverAssistancePort.GetName());
                return ls.ElementAt(0).Add(BaseStationRoverAssistancePort);
            }
            return false;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// To unsubscribe the output I/O port to the assistance I/O port
        /// </summary>
        /// <param name="BaseStationRoverAssistancePort"></param>
        /// <returns></returns>
        /////////////////////////////////////////////////////////////////////////
        public bool UnsubscribeAssistance(IStreamPort BaseStationRoverAssistancePort)
        {
            var ls = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
            if (ls.Count() == 1)
            {
                log.SetInfo("Unsubscribe assistance {0}", BaseStationRoverAssistancePort.GetName());
                return ls.ElementAt(0).Remove(BaseStationRoverAssistancePort);
            }
            return false;
        }
    }

}
