/*
 * Defines the codes that classify an Information message: a group, an id and a level. Label arrays
 * for group and id are meant to be indexed by the enum values. Information stores group and id as
 * plain integers, so senders cast the enums, as AppSettings does with GroupID.SYSTEM and
 * ID.MEMORY.
 */
using System;

namespace Tools
{
    public class ApplicationSystem
    {
        /// <summary>
        /// Twenty labels, one per GroupID value in the same order, so labelGroup[(int)GroupID.DR],
        /// index 8, is "DR". A new group has to be added at the same position in both lists.
        /// </summary>
        public static readonly string[] labelGroup = {
            "SYSTEM",
			"FORM",
			"GRAPHICS",
			"DATABASE",
			"DECODER",
			"ASSISTED",
            "KML",
			"DIAGNOSIS",
            "DR",
            "PROGRAMMER",
            "TESTPLAN",
            "MANAGER",
            "SCHEDULER",
            "GNSS",
            "APPLICATION",
            "TOOLS",
            "WIZARD",
            "STREAMPORT",
            "DRIVER",
            "PARSER"
        };
        

        public enum GroupID
        {
            /// <summary>
            /// Values are implicit and sequential from 0, so inserting a name mid-list renumbers
            /// every later group and misaligns labelGroup.
            /// </summary>
            SYSTEM = 0, FORM, GRAPHICS, DATABASE, DECODER, ASSISTED, KML, DIAGNOSIS, DR, PROGRAMMER, TESTPLAN, MANAGER, SCHEDULER, GNSS, APPLICATION, TOOLS, WIZARD, STREAMPORT, DRIVER, PARSER
        
        }

        /// <summary>
        /// 74 labels paired with ID by position; for example, ID.MEMORY is 2 and its label is
        /// "MEMORY". The text does not always copy the enum name: ID.COMMAND_NMEA (50) is labeled
        /// "NMEA COMMAND" and ID.GNSSCORE (71) "GNSS_CORE".
        /// </summary>
        public static readonly string[] labelID = {
                                                      "SYSTEM "
,
                                                      "MAIN"
,
                                                      "MEMORY"
,
                                                      "DATABASE"
,
                                                      "DECODER"
,
                                                      "ASSISTED"
,   
                                                      "KML"
,
                                                      "DIAGNOSIS"
,
                                                      "DR"
,
                                                      "PROGRAMMER"
,
                                                      "TESTPLAN"
,
                                                      "WIDGET_CONTROL"
,
                                                      "PREFERENCE"
,
                                                      "REPLAY"
,
                                                      "APPENDRECEIVER"
,
                                                      "STRINGAPPENDRECEIVER"
,
                                                      "DATABUFFER"
,
                                                      "LASTRECEIVER"
,
                                                      "SYNCHORNOUSRECEIVER"
,
                                                      "NMEA_GENERATION"
,
                                                      "ALMANACH"
,
                                                      "SUPERVISOR"
,
                                                      "AGPS"
,
                                                      "BINRECORD"
,
                                                      "BINSEQRECORD"
,
                                                      "DBBINARY"
,
                                                      "CHART_VIEW"
,
                                                      "DBVIEWER"
,
                                                      "CONSTELLATION_SETTINGS"
,
                                                      "NMEA"
,
                                                      "NMEA_SETTINGS"
,
                                                      "PREDICTIVE"
,
                                                      "SIGNAL_VIEW"
,
                                                      "TASK_SERVICE"
,
                                                      "SERIAL_PORT"
,
                                                      "REAL_TIME"
,
                                                      "CYRIVEL"
,
                                                      "SKY_VIEW"
,
                                                      "RECORDER"
,
                                                      "DEVICE"
,
                                                      "LOWLAYER"
,
                                                      "ZIP"
,
                                                      "USER_SETTINGS"
,
                                                      "BIN_PROTOCOL"
,
                                                      "STATISTIC"
,
                                                      "PVT"
,
                                                      "ENVIRONNEMENT"
,
                                                      "FWCONFIG"
,
                                                      "POSITION"
,
                                                      "DEBUG"
,
                                                      "NMEA COMMAND"
,
                                                      "GNSS_CONFIG"
,
                                                      "STREAM_FILTER"
,
                                                      "EPHEMERIS"
,
                                                      "MAP"
,
                                                      "SESSION"
,
                                                      "WIZARD"
,
                                                      "SKYVIEW"
,
                                                      "FILTER"
,
                                                      "FAVORY"
,
                                                      "TOOLS"
,
                                                      "DECODING"
,
                                                      "REPORT"
,
                                                      "API"
,
                                                      "WEB"
,
                                                      "VERSION"
,
                                                      "MANIFEST"
,
                                                      "ROVER"
,
                                                      "ASSISTANCE"
,
                                                      "IOFILE"
,
                                                      "MD_PRODUCT"
,
                                                      "GNSS_CORE"
,
                                                      "UART"
,
                                                      "BRIDGE"
         };
        /// <summary>
        /// Numbered separately from GroupID, also implicitly from 0. Any insertion shifts the later
        /// values and their labels in labelID.
        /// </summary>
        public enum ID
        {
            SYSTEM = 0, MAIN, MEMORY, DATABASE, DECODER, ASSISTED, KML, DIAGNOSIS, DR, PROGRAMMER, TESTPLAN, WIDGET_CONTROL, PREFERENCE, REPLAY, APPENDRECEIVER, STRINGAPPENDRECEIVER, DATABUFFER, LASTRECEIVER, SYNCHORNOUSRECEIVER, NMEA_GENERATION, ALMANACH, SUPERVISOR,
            AGPS, BINRECORD, BINSEQRECORD, DBBINARY, CHART_VIEW, DBVIEWER, CONSTELLATION_SETTINGS, NMEA, NMEA_SETTINGS, PREDICTIVE, SIGNAL_VIEW, TASK_SERVICE, SERIAL_PORT, REAL_TIME, CYRIVEL, SKY_VIEW, RECORDER, DEVICE, LOWLAYER, ZIP, USER_SETTINGS, BIN_PROTOCOL, STATISTIC, PVT, ENVIRONNEMENT, FWCONFIG, POSITION, DEBUG, COMMAND_NMEA, GNSS_CONFIG, STREAM_FILTER,
            EPHEMERIS, MAP, SESSION, WIZARD, SKYVIEW, FILTER, FAVORY
            , TOOLS, DECODING, REPORT, API, WEB, VERSION, MANIFEST, ROVER, ASSISTANCE, IOFILE, MD_PRODUCT, GNSSCORE, UART, BRIDGE

        }

        /// <summary>
        /// Implicit values run from INFO 0 to FATAL 5; INFO is the constructor default.
        /// </summary>
        public enum InformationLevel { INFO, ERROR, WARNING, BEGIN, END, FATAL }
        /// <summary>
        /// One message record. The constructor sets only the two codes, the level and the comment;
        /// FROM, TO and Data stay null until a sender assigns them. Group and ID accept any
        /// integer, including values outside the label arrays.
        /// </summary>
        public class Information
        {
            public String Comment = "";
            public Object FROM, TO;
            public Int32 Group;
            public Int32 ID;
            public InformationLevel InfLevel;
            public Object Data;
            /// <summary>
            /// Example: new Information((int)GroupID.SYSTEM, (int)ID.MEMORY) gives Group 0, ID 2,
            /// level INFO and an empty Comment.
            /// </summary>
            public Information(Int32 group , Int32 id , InformationLevel level = InformationLevel.INFO , String comment = "")
            {
                ID = id;
                Group = group;
                InfLevel = level;
                Comment = comment;
            }
        }
    }
}
