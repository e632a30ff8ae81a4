/*
 * Builds a rover station from a product description and its input sources, one StreamRouter per
 * input. The product interface is selected first, because the router builders use it to register
 * NMEA settings and the control UART. The serial constructor can add a control router, a debug
 * router and an assistance router. The replay constructor adds only a control router that reads a
 * file. In each router the first decoder gets data from the pipeline, and every later decoder gets
 * the previous decoder's rejected bytes through its trash event. GetInformation reports the
 * routers as a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Tools;

namespace GNSSStationCore
{
    public class GNSSStationRover : GNSSStation, IGNSSStationRover
    {
        /// <summary>
        /// Set from the constructor argument, then overwritten by GetInformation according to
        /// whether exactly one assistance router exists.
        /// </summary>
        private bool Assistance;
        private string AssistanceName;
        /// <summary>
        /// The PortBridge built for the assistance router; it stays null when assistance is off.
        /// </summary>
        private IStreamPort AssistancePort;
        public TeseoInfo ProductInfo { get; private set; }

        public GNSSStationRover(string RoverName, TeseoInfo Teseoinfo, TSerialSettings MainserialSettings,
            List<Decoder.DECODER_TYPE> lMainSerialdecoders, TSerialSettings SecondserialSettings,
            List<Decoder.DECODER_TYPE> lSecondSerialdecoders, bool assistance = false, string GNSSBaseStationAssistanceName = "", TSerialSettings AssistanceSerialSettings = null) : base(RoverName)
        {
            PrepareEventCollection();
            Assistance = assistance;
            AssistanceName = GNSSBaseStationAssistanceName;
            ProductInfo = Teseoinfo;
            // This must come before any CreateRouter call, since those use InterfaceProduct.
            LoadProductInterface(Teseoinfo.GetProductID);

            // A router is created only with settings and at least one decoder; otherwise that
            // input is simply absent.
            if ((MainserialSettings != null) && (lMainSerialdecoders != null) && (lMainSerialdecoders.Count() != 0))
            {
                CreateRouter(StreamRouter.TYPE.CONTROL, MainserialSettings, lMainSerialdecoders);
            }
            if ((SecondserialSettings != null) && (lSecondSerialdecoders != null) && (lSecondSerialdecoders.Count() != 0))
            {
                CreateRouter(StreamRouter.TYPE.DEBUG, SecondserialSettings, lSecondSerialdecoders);
            }
            if (Assistance)
            {
                // The assistance input always uses a single RTCM_3_5 decoder.
                // AssistanceSerialSettings must be supplied when assistance is on, because the
                // bridge reads its port name.
                CreateRouterBridge(StreamRouter.TYPE.ASSISTANCE, AssistanceSerialSettings, new List<Decoder.DECODER_TYPE>() { Decoder.DECODER_TYPE.RTCM_3_5 });
            }

            BroadCastEventCollected();
        }


        //FOR REPLAY
        public GNSSStationRover(string RoverName, string Filename, TeseoInfo Teseoinfo,
            List<Decoder.DECODER_TYPE> lMainSerialdecoders) : base(RoverName)
        {
            PrepareEventCollection();
            Assistance = false;
            ProductInfo = Teseoinfo;
            LoadProductInterface(Teseoinfo.GetProductID);
            if ((lMainSerialdecoders != null) && (lMainSerialdecoders.Count() != 0))
            {
                CreateRouter(StreamRouter.TYPE.CONTROL, Filename, lMainSerialdecoders);
            }
            BroadCastEventCollected();
        }

        //SUBCOMPONENT CREATION
        private void CreateRouter(StreamRouter.TYPE rtype, TSerialSettings serialSettings, List<Decoder.DECODER_TYPE> ldecoders)
        {
            SP_UART sp = new SP_UART(serialSettings);

            List<IStreamPort> pipeline = new List<IStreamPort>();
            // The recording file is named from the first decoder's prefix, an underscore and the
            // station name, inside the user log path. FileMode.Create replaces any earlier file
            // with that name.
            SP_IOFile ioFile = new SP_IOFile(Path.Combine(AppSettings.Settings.User.LogPath, (Decoder.DDECODER_PREFIX[ldecoders[0]]) + "_" + StationName), true, false, FileMode.Create, FileAccess.Write, FileShare.Read, 
                GNSSTag.Factory(null, type : StreamRouter.DTYPE[rtype], subtype : Decoder.DDECODER_PREFIX[ldecoders[0]]));
            pipeline.Add(ioFile);

            StreamPort mediumDecoder = null;
            foreach (var decoder in ldecoders)
            {
                StreamPort currentDecoder = Decoder.FactoryDecoder(StationName, decoder, GetMetaData(), ProductInfo);
                if (mediumDecoder != null)
                {
                    // currentDecoder is declared inside the loop, so each handler captures its own
                    // next decoder.
                    mediumDecoder.RegisterTrashDataEvent((array, length) => currentDecoder.AlternateWrite(array, length));
                }
                else
                {
                    pipeline.Add(currentDecoder);
                }
                if (rtype == StreamRouter.TYPE.CONTROL)
                {
                    // NMEA settings are registered with the product only for the control router,
                    // and the cast relies on GetDescriptor returning NMEASettings.
                    if ((decoder == Decoder.DECODER_TYPE.NMEA_3_X) || (decoder == Decoder.DECODER_TYPE.NMEA_4_10))
                    {
                        InterfaceProduct.registerNMEAConfiguration((NMEASettings)currentDecoder.GetDescriptor());
                    } 
                }
                mediumDecoder = currentDecoder;
            }
            StreamRouter sr = StreamRouter.Factory(rtype, sp, pipeline);
            if (rtype == StreamRouter.TYPE.CONTROL)
            {
                // Only the control router hands its UART to the product interface.
                InterfaceProduct.LoadControleInterface(sp);
            }
            
            // Service events from every router go to RouterEvents.
            sr.RegisterServiceEvent((sender, et) => RouterEvents(sender, et));
            Add(sr);
        }

        /// <summary>
        /// The source is the replay file opened read-only, and no recording file is added. NMEA
        /// settings are registered whatever the router type.
        /// </summary>
        private void CreateRouter(StreamRouter.TYPE rtype, string Filename, List<Decoder.DECODER_TYPE> ldecoders)
        {
            SP_IOFile sp = new SP_IOFile(Filename, false, false, FileMode.Open, FileAccess.Read, FileShare.Read,
                GNSSTag.Factory(null, type : "REPLAY"));

            List<IStreamPort> pipeline = new List<IStreamPort>();

            StreamPort mediumDecoder = null;
            foreach (var decoder in ldecoders)
            {
                StreamPort currentDecoder = Decoder.FactoryDecoder(StationName, decoder, GetMetaData(), ProductInfo);
                if (mediumDecoder != null)
                {
                    mediumDecoder.RegisterTrashDataEvent((array, length) => currentDecoder.AlternateWrite(array, length));
                }
                else
                {
                    pipeline.Add(currentDecoder);
                }
                if ((decoder == Decoder.DECODER_TYPE.NMEA_3_X) || (decoder == Decoder.DECODER_TYPE.NMEA_4_10))
                {
                    InterfaceProduct.registerNMEAConfiguration((NMEASettings)currentDecoder.GetDescriptor());
                }
                mediumDecoder = currentDecoder;
            }
            StreamRouter sr = StreamRouter.Factory(rtype, sp, pipeline);            
            sr.RegisterServiceEvent((sender, et) => RouterEvents(sender, et));
            Add(sr);
        }


        //Simulated as a normal port together with a rtkcm decoding
        //Services such as recording can be apply 
        //Then the inner format of a StreamRouterBridge is static with RTCM as decoding service
        private void CreateRouterBridge(StreamRouter.TYPE rtype, TSerialSettings serialSettings, List<Decoder.DECODER_TYPE> ldecoders)
        {
            PortBridge pb = new PortBridge($"{rtype.ToString()} with port {serialSettings.StrNameCom}");
            AssistancePort = pb;

            SP_UART sp = new SP_UART(serialSettings);

            List<IStreamPort> pipeline = new List<IStreamPort>();
            // The assistance recording name includes "_Assistance_" so it does not clash with the
            // control file, which has the same prefix.
            SP_IOFile ioFile = new SP_IOFile(Path.Combine(AppSettings.Settings.User.LogPath, (Decoder.DDECODER_PREFIX[ldecoders[0]] + "_Assistance_" + StationName)), true, false, FileMode.Create, FileAccess.Write, FileShare.Read,
                GNSSTag.Factory(null, type: StreamRouter.DTYPE[rtype], subtype: Decoder.DDECODER_PREFIX[ldecoders[0]]));
            pipeline.Add(ioFile);       

            StreamPort mediumDecoder = null;
            foreach (var decoder in ldecoders)
            {
                StreamPort currentDecoder = Decoder.FactoryDecoder(StationName, decoder, GetMetaData(), ProductInfo);
                if (mediumDecoder != null)
                {
                    mediumDecoder.RegisterTrashDataEvent((array, length) => currentDecoder.AlternateWrite(array, length));
                }
                pipeline.Add(currentDecoder);
                mediumDecoder = currentDecoder;
            }
            pipeline.Add(sp); 

            StreamRouter sr = StreamRouter.Factory(rtype, pb, pipeline);
            sr.RegisterServiceEvent((sender, et) => RouterEvents(sender, et));
            Add(sr);
        }

        /// <summary>
        /// Any product value not listed falls back to ST_Product, the same as GENERIC. Both Teseo3
        /// chips share one class and pass their own identifier.
        /// </summary>
        private void LoadProductInterface(ST_Product.product Product = ST_Product.product.GENERIC)
        {
            switch (Product)
            {
                case ST_Product.product.GENERIC:
                    InterfaceProduct = new ST_Product(StationName, ProductInfo);
                    break;

                case ST_Product.product.TESEO2_STA8088:
                    InterfaceProduct = new Teseo2(StationName, ProductInfo);
                    break;

                case ST_Product.product.TESEO3_STA8089:
                    InterfaceProduct = new Teseo3(StationName, ST_Product.product.TESEO3_STA8089, ProductInfo);
                    break;

                case ST_Product.product.TESEO3_STA8090:
                    InterfaceProduct = new Teseo3(StationName, ST_Product.product.TESEO3_STA8090, ProductInfo);
                    break;

                case ST_Product.product.TESEO3_LIV:
                    InterfaceProduct = new Teseo3_LIV(StationName, ProductInfo);
                    break;

                case ST_Product.product.TESEO5:
                    InterfaceProduct = new Teseo5(StationName, ProductInfo);
                    break;

                default:
                    InterfaceProduct = new ST_Product(StationName, ProductInfo);
                    break;
            }
        }

        /// <summary>
        /// A router type counts as present only when exactly one router of that type exists. Zero
        /// or duplicate routers are reported as not connected and not recording.
        /// </summary>
        public Information GetInformation()
        {
            Information result = new Information() { StationName = StationName, Assistance = Assistance, AssistanceInput = AssistancePort, AssistanceName = AssistanceName };

            var lrc = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.CONTROL);
            if (lrc.Count() == 1)
            {
                result.Control = true;
                result.Connected_control = (lrc.ElementAt(0)).IsConnected();
                result.Record_control = (lrc.ElementAt(0)).IsRecord();
                result.Connected_control_PortName = (lrc.ElementAt(0)).GetInName();
                // The decoder list comes from the rover's entry in the GSM manager, not from the
                // constructor lists. It is set only when a control router exists.
                result.Decoders = GSM.Manager.GetRoverID(StationName).MainDecoders;
                result.Replay = (lrc.ElementAt(0)).IsReplay();
            } 
            else 
            {
                result.Connected_control = false;
                result.Record_control = false;
            }

            var ldb = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.DEBUG);
            if (ldb.Count() == 1)
            {
                result.Debug = true;
                result.Connected_debug = ldb.ElementAt(0).IsConnected();
                result.Record_debug = ldb.ElementAt(0).IsRecord();
                result.Connected_debug_PortName = ldb.ElementAt(0).GetInName();
            } 
            else 
            {
                result.Connected_debug = false;
                result.Record_debug = false;
                result.Debug = false;
            }

            var lass = LStreamRouter.Where(StreamRouter => StreamRouter.GetRouterType() == GNSSStationCore.StreamRouter.TYPE.ASSISTANCE);
            if (lass.Count() == 1)
            {
                // This call also updates the station's own Assistance field.
                Assistance = true;
                result.Connected_Assistance = (lass.ElementAt(0)).IsConnected();
                result.Record_assistance = (lass.ElementAt(0)).IsRecord();
            }
            else
            {
                Assistance = false;
                result.Connected_Assistance = false;
                result.Record_assistance = false;
            }
            return result;
        }

        /// <summary>
        /// A plain snapshot filled by GetInformation; its flags do not follow later router changes.
        /// </summary>
        public class Information
        {
            public string StationName { get; set; }
            public bool Control {get; set; }
            public bool Debug { get; set; }
            public bool Connected_control { get; set; }
            public string Connected_control_PortName { get; set; }
            public bool Connected_debug { get; set; }
            public string Connected_debug_PortName { get; set; }
            public bool Connected_Assistance { get; set; }
            public bool Record_control { get; set; }
            public bool Record_debug { get; set; }
            public bool Record_assistance { get; set; }
            public bool Assistance { get; set; }
            public string AssistanceName { get; set; }
            public IStreamPort AssistanceInput { get; set; }
            public List<Decoder.DECODER_TYPE> Decoders { get; set; }
            public bool Replay { get; set; }
            public bool DecoderNMEA
            {
                get
                {
                    // True when either NMEA version is among the listed decoders.
                    return (Decoders.Contains(Decoder.DECODER_TYPE.NMEA_3_X) || Decoders.Contains(Decoder.DECODER_TYPE.NMEA_4_10));
                }
            }
            public bool DecoderRTCM
            {
                get
                {
                    return Decoders.Contains(Decoder.DECODER_TYPE.RTCM_3_5);
                }
            }
            public bool DecoderDEBUG
            {
                get
                {
                    return Decoders.Contains(Decoder.DECODER_TYPE.DEBUG);
                }
            }
            /// <summary>
            /// Gives "DEBUG" when Debug is set and no decoders are listed. Otherwise it gives the
            /// enum names each followed by a space; for [NMEA_4_10, RTCM_3_5] that is "NMEA_4_10
            /// RTCM_3_5 ".
            /// </summary>
            public string DecoderToString
            {
                get
                {
                    if (Debug)
                    {
                        // A null Decoders list gives an empty string when Debug is false.
                        if ((Decoders == null) || (Decoders.Count == 0))
                        {
                            return "DEBUG";
                        }
                    }
                    string DTS = "";
                    foreach (var item in Decoders ?? new List<Decoder.DECODER_TYPE>())
                    {
                        DTS += item + " ";
                    }
                    return DTS;
                }
            }
        }
    }
}
