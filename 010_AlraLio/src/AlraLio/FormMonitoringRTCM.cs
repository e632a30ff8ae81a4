/*
 * Keeps a live table of RTCM message statistics for one named GNSS device, refreshed at most about
 * once a second. The constructor stores the device name, subscribes to station and data events,
 * and binds a six-column DataTable to the grid. DataEventHandler accepts only RTCM events for that
 * device and moves the work onto the UI thread. There it rebuilds every row from the product's
 * per-message statistics and colours each type cell by constellation, using TypeOfMsgId's table
 * lookup and cache. ShowPanel and HidePanel tie data-event registration to visibility, and the
 * serialization members save and restore the window's size, location, state and visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tools;
using GNSSStationCore;


using AlraLio.Utils;
using AlraLio.Serialization;

using System.Data;
using System.Drawing;
using static Tools.ApplicationSystem;


namespace AlraLio
{
    public partial class FormMonitoringRTCM : FormTeseoSuiteFactor, AlraLio.Serialization.ISerializable
    {
        /// <summary>
        /// Set once in the constructor and never changed afterwards. It is used three ways: to drop
        /// data events from other devices, to fetch this device's product statistics, and to build
        /// the window title.
        /// </summary>
        private string DeviceName = null;
        /// <summary>
        /// Collects any exception thrown while a data event is being handled, including exceptions
        /// raised inside the UI-thread delegate, so that none of them reaches the event source.
        /// </summary>
        private ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.DECODING, Vortex.Collect);
        /// <summary>
        /// Data source of the grid; it is emptied and fully refilled on every accepted refresh, so
        /// it never holds rows from an earlier refresh. Its column order must match the order of
        /// values in the row array built in DataEventHandler.
        /// </summary>
        private DataTable DT = null;

        /// <summary>
        /// Filled lazily by TypeOfMsgId and only with IDs that DMsgId knows. An ID missing from
        /// DMsgId is never cached, so every call for it searches both dictionaries and returns
        /// "---".
        /// </summary>
        private Dictionary<int, string> DMsgIdCache = new Dictionary<int, string>();
        /// <summary>
        /// Maps RTCM message numbers to descriptions, with 0 standing for unknown or invalid. The
        /// collection initializer calls Add, so a repeated key would throw when the form is
        /// constructed. Numbers with no entry, such as 1036 or 1040, are shown as "---". Row
        /// colouring relies on the substrings GPS, GLONASS, GALILEO and BEIDOU in these texts. For
        /// example, 1057 "SSR GPS Orbit Correction" is coloured as GPS, 1230 is coloured as
        /// GLONASS, and QZSS and proprietary entries keep the default colour.
        /// </summary>
        private Dictionary<int, string> DMsgId      = new Dictionary<int, string>(){ {   0,  "Unknown or invalid message"},
                                                                                     {1001,  "L1-Only GPS RTK Observables"                       },
                                                                                     {1002,  "Extended L1-Only GPS RTK Observables"              },
                                                                                     {1003,  "L1&L2 GPS RTK Observables"                         },
                                                                                     {1004,  "Extended L1&L2 GPS RTK Observables"                },
                                                                                     {1005,  "Stationary RTK Reference Station ARP"              },
                                                                                     {1006,  "Stationary RTK Reference Station ARP with Antenna Height"},
                                                                                     {1007,  "Antenna Descriptor"                                },
                                                                                     {1008,  "Antenna Descriptor & Serial Number"                },
                                                                                     {1009,  "L1-Only GLONASS RTK Observables"                   },
                                                                                     {1010,  "Extended L1-Only GLONASS RTK Observables"          },
                                                                                     {1011,  "L1&L2 GLONASS RTK Observables"                     },
                                                                                     {1012,  "Extended L1&L2 GLONASS RTK Observables"            },
                                                                                     {1013,  "System Parameters"                                 },
                                                                                     {1014,  "Network Auxiliary Station Data"                    },
                                                                                     {1015,  "GPS Ionospheric Correction Differences"            },
                                                                                     {1016,  "GPS Geometric Correction Differences"              },
                                                                                     {1017,  "GPS Combined Geometric and Ionospheric Correction Differences"},
                                                                                     {1018,  "RESERVED for Alternative Ionospheric Correction Difference Message"},
                                                                                     {1019,  "GPS Ephemerides 61 One message per satellite"},
                                                                                     {1020,  "GLONASS Ephemerides 45 One message per satellite"},
                                                                                     {1021,  "Helmert / Abridged Molodenski Transformation Parameters"},
                                                                                     {1022,  "Molodenski-Badekas Transformation Parameters"},
                                                                                     {1023,  "Residuals, Ellipsoidal Grid Representation"},
                                                                                     {1024,  "Residuals, Plane Grid Representation"},
                                                                                     {1025,  "Projection Parameters, Projection Types other than Lambert Conic Conformal (2 SP) and Oblique Mercator"},
                                                                                     {1026,  "Projection Parameters, Projection Type LCC2SP (Lambert Conic Conformal (2 SP))"},
                                                                                     {1027,  "Projection Parameters, Projection Type OM (Oblique Mercator)"},
                                                                                     {1028,  "(Reserved for Global to Plate-Fixed Transformation)"},
                                                                                     {1029,  "Unicode Text String 9+N N = Number of UTF-8 Code Units"},
                                                                                     {1030,  "GPS Network RTK Residual Message"                  },
                                                                                     {1031,  "GLONASS Network RTK Residual Message"              },
                                                                                     {1032,  "Physical Reference Station Position Message"       },
                                                                                     {1033,  "Receiver and Antenna Descriptors"},
                                                                                     {1034,  "GPS Network FKP Gradient"},
                                                                                     {1035,  "GLONASS Network FKP Gradient"},
                                                                                     {1037,  "GLONASS Ionospheric Correction Differences"},
                                                                                     {1038,  "GLONASS Geometric Correction Differences"},
                                                                                     {1039,  "GLONASS Combined Geometric and Ionospheric Correction Differences"},
                                                                                     {1042,  "BEIDOU Satellite Ephemeris Data"},
                                                                                     {1044,  "QZSS Ephemerides 60.625 One message per satellite"             },
                                                                                     {1045,  "GALILEO F/NAV Satellite Ephemeris Data"                        },
                                                                                     {1046,  "GALILEO I/NAV Satellite Ephemeris Data"                        },
                                                                                     
                                                                                     {1057,  "SSR GPS Orbit Correction" },
                                                                                     {1058,  "SSR GPS Clock Correction" },
                                                                                     {1059,  "SSR GPS Code Bias" },
                                                                                     {1060,  "SSR GPS Combined Orbit and Clock Corrections" },
                                                                                     {1061,  "SSR GPS URA" },
                                                                                     {1062,  "SSR GPS High Rate Clock Correction" },
                                                                                     {1063,  "SSR GLONASS Orbit Correction" },
                                                                                     {1064,  "SSR GLONASS Clock Correction" },
                                                                                     {1065,  "SSR GLONASS Code Bias" },
                                                                                     {1066,  "SSR GLONASS Combined Orbit and Clock Correction" },
                                                                                     {1067,  "SSR GLONASS URA" },
                                                                                     {1068,  "SSR GLONASS High Rate Clock Correction" },

                                                                                     {1070,  "Reserved MSM" },
                                                                                     {1071,  "GPS MSM1" },
                                                                                     {1072,  "GPS MSM2" },
                                                                                     {1073,  "GPS MSM3" },
                                                                                     {1074,  "GPS MSM4" },
                                                                                     {1075,  "GPS MSM5" },
                                                                                     {1076,  "GPS MSM6" },
                                                                                     {1077,  "GPS MSM7" },
                                                                                     {1078,  "Reserved MSM" },      
                                                                                     {1079,  "Reserved MSM" },  
                                                                                     {1080,  "Reserved MSM" },  
                                                                                     {1081,  "GLONASS MSM1" },
                                                                                     {1082,  "GLONASS MSM2" },  
                                                                                     {1083,  "GLONASS MSM3" },  
                                                                                     {1084,  "GLONASS MSM4" },  
                                                                                     {1085,  "GLONASS MSM5" },  
                                                                                     {1086,  "GLONASS MSM6" },  
                                                                                     {1087,  "GLONASS MSM7" },  
                                                                                     {1088,  "Reserved MSM" },      
                                                                                     {1089,  "Reserved MSM" },  
                                                                                     {1090,  "Reserved MSM" },  
                                                                                     {1091,  "GALILEO MSM1" },  
                                                                                     {1092,  "GALILEO MSM2" },  
                                                                                     {1093,  "GALILEO MSM3" },  
                                                                                     {1094,  "GALILEO MSM4" },  
                                                                                     {1095,  "GALILEO MSM5" },  
                                                                                     {1096,  "GALILEO MSM6" },  
                                                                                     {1097,  "GALILEO MSM7" },  
                                                                                     {1098,  "Reserved MSM" },  
                                                                                     {1099,  "Reserved MSM" },  
                                                                                     {1100,  "Reserved MSM" },  
                                                                                     {1101,  "Reserved MSM" },  
                                                                                     {1102,  "Reserved MSM" },  
                                                                                     {1103,  "Reserved MSM" },  
                                                                                     {1104,  "Reserved MSM" },  
                                                                                     {1105,  "Reserved MSM" },  
                                                                                     {1106,  "Reserved MSM" },  
                                                                                     {1107,  "Reserved MSM" },  
                                                                                     {1108,  "Reserved MSM" },  
                                                                                     {1109,  "Reserved MSM" },  
                                                                                     {1110,  "Reserved MSM" },  
                                                                                     {1111,  "QZSS MSM1" },  
                                                                                     {1112,  "QZSS MSM2" },  
                                                                                     {1113,  "QZSS MSM3" },  
                                                                                     {1114,  "QZSS MSM4" },  
                                                                                     {1115,  "QZSS MSM5" },  
                                                                                     {1116,  "QZSS MSM6" },  
                                                                                     {1117,  "QZSS MSM7" },  
                                                                                     {1118,  "Reserved MSM" },  
                                                                                     {1119,  "Reserved MSM" },  
                                                                                     {1120,  "Reserved MSM" },  
                                                                                     {1122,  "BEIDOU MSM2" },  
                                                                                     {1121,  "BEIDOU MSM1" },  
                                                                                     {1123,  "BEIDOU MSM3" },  
                                                                                     {1124,  "BEIDOU MSM4" },  
                                                                                     {1125,  "BEIDOU MSM5" },  
                                                                                     {1126,  "BEIDOU MSM6" },  
                                                                                     {1127,  "BEIDOU MSM7" },  
                                                                                     {1128,  "Reserved MSM" },  
                                                                                     {1129,  "Reserved MSM" },  
                                                                                     {1130,  "Reserved MSM" },  
                                                                                     {1131,  "Reserved MSM" },  
                                                                                     {1132,  "Reserved MSM" },  
                                                                                     {1133,  "Reserved MSM" },  
                                                                                     {1134,  "Reserved MSM" },  
                                                                                     {1135,  "Reserved MSM" },  
                                                                                     {1136,  "Reserved MSM" },  
                                                                                     {1137,  "Reserved MSM" },  
                                                                                     {1138,  "Reserved MSM" },  
                                                                                     {1139,  "Reserved MSM" },  
                                                                                     {1140,  "Reserved MSM" },  
                                                                                     {1141,  "Reserved MSM" },  
                                                                                     {1142,  "Reserved MSM" },  
                                                                                     {1143,  "Reserved MSM" },  
                                                                                     {1144,  "Reserved MSM" },  
                                                                                     {1145,  "Reserved MSM" },  
                                                                                     {1146,  "Reserved MSM" },  
                                                                                     {1147,  "Reserved MSM" },  
                                                                                     {1148,  "Reserved MSM" },  
                                                                                     {1149,  "Reserved MSM" },  
                                                                                     {1150,  "Reserved MSM" },  
                                                                                     {1151,  "Reserved MSM" },  
                                                                                     {1152,  "Reserved MSM" },  
                                                                                     {1153,  "Reserved MSM" },  
                                                                                     {1154,  "Reserved MSM" },  
                                                                                     {1155,  "Reserved MSM" },  
                                                                                     {1156,  "Reserved MSM" },  
                                                                                     {1157,  "Reserved MSM" },  
                                                                                     {1158,  "Reserved MSM" },  
                                                                                     {1159,  "Reserved MSM" },  
                                                                                     {1160,  "Reserved MSM" },  
                                                                                     {1161,  "Reserved MSM" },  
                                                                                     {1162,  "Reserved MSM" },  
                                                                                     {1163,  "Reserved MSM" },  
                                                                                     {1164,  "Reserved MSM" },  
                                                                                     {1165,  "Reserved MSM" },  
                                                                                     {1166,  "Reserved MSM" },  
                                                                                     {1167,  "Reserved MSM" },  
                                                                                     {1168,  "Reserved MSM" },  
                                                                                     {1169,  "Reserved MSM" },  
                                                                                     {1170,  "Reserved MSM" },  
                                                                                     {1171,  "Reserved MSM" },  
                                                                                     {1172,  "Reserved MSM" },  
                                                                                     {1173,  "Reserved MSM" },  
                                                                                     {1174,  "Reserved MSM" },  
                                                                                     {1175,  "Reserved MSM" },  
                                                                                     {1176,  "Reserved MSM" },  
                                                                                     {1177,  "Reserved MSM" },  
                                                                                     {1178,  "Reserved MSM" },  
                                                                                     {1179,  "Reserved MSM" },  
                                                                                     {1180,  "Reserved MSM" },  
                                                                                     {1181,  "Reserved MSM" },  
                                                                                     {1182,  "Reserved MSM" },  
                                                                                     {1183,  "Reserved MSM" },  
                                                                                     {1184,  "Reserved MSM" },  
                                                                                     {1185,  "Reserved MSM" },  
                                                                                     {1186,  "Reserved MSM" },  
                                                                                     {1187,  "Reserved MSM" },  
                                                                                     {1188,  "Reserved MSM" },  
                                                                                     {1189,  "Reserved MSM" },  
                                                                                     {1190,  "Reserved MSM" },  
                                                                                     {1191,  "Reserved MSM" },  
                                                                                     {1192,  "Reserved MSM" },  
                                                                                     {1193,  "Reserved MSM" },  
                                                                                     {1194,  "Reserved MSM" },  
                                                                                     {1195,  "Reserved MSM" },  
                                                                                     {1196,  "Reserved MSM" },  
                                                                                     {1197,  "Reserved MSM" },  
                                                                                     {1198,  "Reserved MSM" },  
                                                                                     {1199,  "Reserved MSM" },  
                                                                                     {1200,  "Reserved MSM" },  
                                                                                     {1201,  "Reserved MSM" },  
                                                                                     {1202,  "Reserved MSM" },  
                                                                                     {1203,  "Reserved MSM" },  
                                                                                     {1204,  "Reserved MSM" },  
                                                                                     {1205,  "Reserved MSM" },  
                                                                                     {1206,  "Reserved MSM" },  
                                                                                     {1207,  "Reserved MSM" },  
                                                                                     {1208,  "Reserved MSM" },  
                                                                                     {1209,  "Reserved MSM" },  
                                                                                     {1210,  "Reserved MSM" },  
                                                                                     {1211,  "Reserved MSM" },  
                                                                                     {1212,  "Reserved MSM" },  
                                                                                     {1213,  "Reserved MSM" },  
                                                                                     {1214,  "Reserved MSM" },  
                                                                                     {1215,  "Reserved MSM" },  
                                                                                     {1216,  "Reserved MSM" },  
                                                                                     {1217,  "Reserved MSM" },  
                                                                                     {1218,  "Reserved MSM" },  
                                                                                     {1219,  "Reserved MSM" },  
                                                                                     {1220,  "Reserved MSM" },  
                                                                                     {1221,  "Reserved MSM" },  
                                                                                     {1222,  "Reserved MSM" },  
                                                                                     {1223,  "Reserved MSM" },  
                                                                                     {1224,  "Reserved MSM" },  
                                                                                     {1225,  "Reserved MSM" },  
                                                                                     {1226,  "Reserved MSM" },  
                                                                                     {1227,  "Reserved MSM" },  
                                                                                     {1228,  "Reserved MSM" },  
                                                                                     {1229,  "Reserved MSM" },  

                                                                                     {1230,  "GLONASS L1 and L2 Code-Phase Biases" },


                                                                                     {4001,  "Proprietary message"},
                                                                                     {4077,  "Proprietary: Hemisphere GNSS Inc."},
                                                                                     {4078,  "Proprietary: ComNav Technology Ltd."},
                                                                                     {4079,  "Proprietary: SubCarrier Systems Corp. (SCSC)"},
                                                                                     {4080,  "Proprietary: NavCom Technology, Inc."},
                                                                                     {4081,  "Proprietary: Seoul National University GNSS Lab"},
                                                                                     {4082,  "Proprietary: Cooperative Research Centre for Spatial Information"},
                                                                                     {4083,  "Proprietary: German Aerospace Center, Institute of Communications and Navigation (DLR)"},
                                                                                     {4084,  "Proprietary: Geodetics, Inc."},
                                                                                     {4085,  "Proprietary: European GNSS Supervisory Authority"},
                                                                                     {4086,  "Proprietary: inPosition GmbH"},
                                                                                     {4087,  "Proprietary: Fugro"},
                                                                                     {4088,  "Proprietary: IfEN GmbH"},
                                                                                     {4089,  "Proprietary: Septentrio Satellite Navigation"},
                                                                                     {4090,  "Proprietary: Geo++"},
                                                                                     {4091,  "Proprietary: Topcon Positioning Systems"},
                                                                                     {4092,  "Proprietary: Leica Geosystems"},
                                                                                     {4093,  "Proprietary: NovAtel Inc."},
                                                                                     {4094,  "Proprietary: Trimble Navigation Ltd."},
                                                                                     {4095,  "Proprietary: Ashtech"}
                                                                                   };

        /// <summary>
        /// Signature for a parameterless notification that asks the form to hide itself.
        /// </summary>
        public delegate void DelHideFormEventHandler();

        /// <summary>
        /// Private, so only this class can raise it. The constructor attaches
        /// FormMonitoringRTCM__eventHideForm, which hides the window by clearing Visible.
        /// </summary>
        private event DelHideFormEventHandler _eventHideForm;

        /// <summary>
        /// The order of steps matters: the name must be stored before the title is built and before
        /// registration, so events are filtered against the right device. InitializeComponent must
        /// run before the grid is bound.
        /// </summary>
        public FormMonitoringRTCM(string devicename)
        {
            DeviceName = devicename;
            InitializeComponent();

            // When the event is raised, the window is hidden through Visible. Unlike HidePanel,
            // this handler leaves data-event registration in place.
            _eventHideForm += new DelHideFormEventHandler(FormMonitoringRTCM__eventHideForm);

            // Initial title. StatusEventHandler later rewrites it to add or drop a "Disconnected"
            // suffix.
            this.Text = String.Format("RTCM monitoring {0}", DeviceName);

            // Subscribes to station status events, which reach StatusEventHandler and update the
            // title.
            RegisterStationEvent(devicename);
            // Subscribes to data events. DataEventHandler returns at once whenever
            // DataEventRegistered is false, and ShowPanel and HidePanel toggle this registration.
            RegisterDataEvent(devicename);
            DT = new DataTable();
            // The six columns, in this order, match by position the values added in
            // DataEventHandler: type, msg id, counter, period, last time and previous time.
            // Reordering them here means reordering that array too.
            DT.Columns.Add("type");
            DT.Columns.Add("msg id");
            DT.Columns.Add("Counter");
            DT.Columns.Add("Period");
            DT.Columns.Add("Time");
            DT.Columns.Add("Previous Time");

            // Binding makes the grid generate one column per DataTable column. The sizing loop
            // below therefore only has columns to size because it runs after this line.
            DGV_RTCM_FRAMES.DataSource = DT;

            foreach (DataGridViewColumn dgvc in DGV_RTCM_FRAMES.Columns)
            {
                // AllCells fits each column to the widest of its header and all its cells. Because
                // rows are rebuilt each second, column widths can change as the values change.
                dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;                
            }
        }

        /// <summary>
        /// Any connection state other than OFF restores the plain title, so a reconnect clears the
        /// "Disconnected" suffix. The base handler runs after the title is updated.
        /// </summary>
        public override void StatusEventHandler(Object sender, GNSSStationStatusEvent evt)
        {
            if (evt.connection == GNSSStationStatusEvent.CONNECTED.OFF)
            {
                this.Text = String.Format("RTCM monitoring {0} Disconnected", DeviceName);
            }
            else
            {
                this.Text = String.Format("RTCM monitoring {0}", DeviceName);
            }
            base.StatusEventHandler(sender, evt);
        }

        /// <summary>
        /// Time of the last table rebuild. It starts at construction, so the first rebuild can only
        /// happen about a second after the form is created. It is read and written only inside the
        /// UI-thread delegate.
        /// </summary>
        DateTime DTRefresh = DateTime.Now;
        /// <summary>
        /// Runs on whatever thread raises the data event. It filters the event, then runs the table
        /// rebuild on the UI thread, because the DataTable and the grid are UI-bound.
        /// </summary>
        public override void DataEventHandler(Object sender, GNSSStationDataEvent evt)
        {
            // Registration can be dropped by HidePanel while events are still being delivered, so
            // this check stops updates while the panel is hidden.
            if (!DataEventRegistered)
                return;

            try
            {
                // All three conditions must hold: the event is for this device, it carries request
                // types, and RTCM messages are among them. The null check comes first so that
                // Contains is never called on a missing list.
                if ((evt.DeviceName == DeviceName) && (evt.ProductRequestType != null) && evt.ProductRequestType.Contains(MD_Product.REQUEST_TYPE.RTCM_MSG))
                {
                    // Everything that touches DT or the grid lives in this delegate, so it runs on
                    // the thread that owns the form.
                    Action dlg = delegate() {
                        // The statistics are fetched on every accepted event, even when the
                        // throttle below then skips the rebuild. The dictionary is keyed by
                        // message ID.
                        Dictionary<int, MD_Product.RTCMStatistics> rtcm_msg = GSM.GetMD_Product(DeviceName).GetRtcmMsg();
                        // Throttle. With events at 0, 400 and 1000 ms after the last rebuild, the
                        // first two return here and the third rebuilds, because 1000 is not below
                        // 999.
                        if ((DateTime.Now - DTRefresh).TotalMilliseconds < 999)
                            return;
                        DTRefresh = DateTime.Now;
                        // Clearing and then re-adding means the table always shows the current set
                        // of IDs. An ID that drops out of the statistics disappears at the next
                        // refresh.
                        DT.Rows.Clear();
                        foreach (int msg_id in rtcm_msg.Keys)
                        {
                            // The period is the gap between the two most recent arrivals of this
                            // message. It is not measured against the current time.
                            TimeSpan ts_period = rtcm_msg[msg_id].TimeStamp - rtcm_msg[msg_id].PreviousTimeStamp;
                            // For the period column, 1500 ms gives "1.5 s", 500 ms gives "500 ms",
                            // and exactly 800 ms still gives "800 ms" because the test is strictly
                            // greater than 800. The N1 and N0 formats use the current culture's
                            // separators. The two time columns keep only hours, minutes and
                            // seconds, dropping the date and fractions of a second.
                            DT.Rows.Add(new Object[] { TypeOfMsgId(msg_id),
                                                       msg_id.ToString(),
                                                       rtcm_msg[msg_id].FreeCounter.ToString(),
                                                       (ts_period.TotalMilliseconds > 800) ? ts_period.TotalSeconds.ToString("N1") + " s" : ts_period.TotalMilliseconds.ToString("N0") +" ms",                                                       
                                                       rtcm_msg[msg_id].TimeStamp.ToString("HH:mm:ss"),
                                                       rtcm_msg[msg_id].PreviousTimeStamp.ToString("HH:mm:ss")});
                            // Each row gets its own style object. The first matching constellation
                            // substring wins, and a row matching none keeps the grid's default
                            // colours, as "---" rows do.
                            DataGridViewCellStyle dgvcs = new DataGridViewCellStyle();
                            if (TypeOfMsgId(msg_id).Contains("GPS"))                        
                                dgvcs.ForeColor = Color.DarkBlue;
                            else if (TypeOfMsgId(msg_id).Contains("GLONASS"))
                                dgvcs.ForeColor = Color.Green;
                            else if (TypeOfMsgId(msg_id).Contains("GALILEO"))
                                dgvcs.ForeColor = Color.Blue;
                            else if (TypeOfMsgId(msg_id).Contains("BEIDOU"))
                                dgvcs.ForeColor = Color.Red;
                            // This assumes the row just added to DT is the grid's last row.
                            // AllowUserToAddRows is false, so there is no trailing placeholder
                            // row. Cells are indexed by column index rather than display position,
                            // so the colour stays on the type cell even if the user drags the
                            // columns into another order.
                            this.DGV_RTCM_FRAMES.Rows[DGV_RTCM_FRAMES.Rows.Count - 1].Cells[0].Style = dgvcs;
                        }
                        // Forces an immediate repaint after the rows have been rebuilt and
                        // restyled.
                        DGV_RTCM_FRAMES.Refresh();
                    };
                    // Control.Invoke is synchronous, so the thread raising the event waits until
                    // the UI thread has run the delegate. Any exception inside the delegate is
                    // rethrown here and ends up in the catch below.
                    if (InvokeRequired)
                        this.Invoke(dlg);
                    else
                        dlg();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so one failed refresh does not stop later
                // events. The table then keeps whatever state the failed rebuild left it in.
                log.SetError(e);
            }
        }

        /// <summary>
        /// Looks in the cache first, then in the full table, and adds table hits to the cache. For
        /// example, 1074 on its first call misses the cache, is found as "GPS MSM4", is cached and
        /// returned, and later calls return it from the cache. Unlisted IDs return "---" every
        /// time. DataEventHandler may call this up to five times per row, once for the cell value
        /// and then for each colour test.
        /// </summary>
        private string TypeOfMsgId(int msg_id)
        {
            string TypeMsg = null;
            if (DMsgIdCache.TryGetValue(msg_id, out TypeMsg))
                return TypeMsg;

            if (DMsgId.TryGetValue(msg_id, out TypeMsg))
            {
                // Add cannot hit a duplicate key here, because this line is reached only after the
                // cache lookup failed. All callers run on the UI thread.
                DMsgIdCache.Add(msg_id, TypeMsg);
                return TypeMsg;
            }
            return "---";
        }

        /// <summary>
        /// Registration is restored before the window is shown, so updates resume as soon as it is
        /// visible.
        /// </summary>
        public override void ShowPanel()        
        {
            RegisterDataEvent(DeviceName);
            base.Show();
        }        

        /// <summary>
        /// Unregistering first makes DataEventHandler return early while the window is hidden. The
        /// grid keeps its last content until the panel is shown again.
        /// </summary>
        public override void HidePanel()        
        {
            UnRegisterDataEvent(DeviceName);
            
            this.Hide();
        }

        /// <summary>
        /// Clears Visible only and leaves data-event registration unchanged, unlike HidePanel.
        /// </summary>
        private void FormMonitoringRTCM__eventHideForm()
        {
            this.Visible = false;
        }

        #region Serialization

        /// <summary>
        /// Restores the saved window only when the saved visible flag is true and the session
        /// reports a device with a connected control port. The parent is set before Show, so the
        /// window opens inside the MDI parent. Parent drawing is suspended while the state, size
        /// and location are applied. The same steps run once for each non-null device in the list,
        /// and the main session view is then refreshed.
        /// </summary>
        public void onAfterDeserialize(FormSessionSetup formSessionSetup, TFormMonitoringRTCMSer formMonitoringNMEALayout)
        {
            List<String> deviceListTemp = new List<String>();
            //get the list of Devices with physical port connected
            formSessionSetup.objSession.getListDeviceWithControlPortConnected(ref deviceListTemp);
            foreach (String device in deviceListTemp)
            {
                if (device != null && formMonitoringNMEALayout.visible)
                {

                    this.MdiParent = formSessionSetup.MdiParent;
                    WinFormComponentUtils.SuspendDrawing(this.MdiParent);
                    base.Show();
                    // These three values are those stored by saveDataToBeSerialized. The window is
                    // first shown and then moved to the saved state and bounds.
                    this.WindowState = formMonitoringNMEALayout.windowState;
                    this.Size = formMonitoringNMEALayout.size;
                    this.Location = formMonitoringNMEALayout.location;
                    WinFormComponentUtils.ResumeDrawing(this.MdiParent);
                    formSessionSetup.RefreshMainGuiSession();
                }
            }
        }

        /// <summary>
        /// Copies the four values that onAfterDeserialize reads back: size, location, window state
        /// and visibility. Visible is saved as it is at call time, so a hidden panel stays hidden
        /// on restore.
        /// </summary>
        public void saveDataToBeSerialized(TFormMonitoringRTCMSer objFormMonitoringNMEASerIn)
        {
            objFormMonitoringNMEASerIn.size = this.Size;
            objFormMonitoringNMEASerIn.location = this.Location;
            objFormMonitoringNMEASerIn.windowState = this.WindowState;
            objFormMonitoringNMEASerIn.visible = this.Visible;
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// The input must be a TFormMonitoringRTCMSer, otherwise the cast throws
        /// InvalidCastException. Only its Layout member is applied here, through the shared layout
        /// helper.
        /// </summary>
        public void Deserialize(object input)
        {
            TFormMonitoringRTCMSer objCast = (TFormMonitoringRTCMSer)input;
            WinFormComponentUtils.DeserializeLayout(this, objCast.Layout);
        }

        /// <summary>
        /// Serialize all the parameters for the FormMonitoring
        /// </summary>
        /// <returns>object to ser</returns>
        public object Serialize()
        {
            // Builds the serializable object from this form; what it captures is decided by the
            // TFormMonitoringRTCMSer constructor.
            return new TFormMonitoringRTCMSer(this);
        }
        #endregion
    }
}
