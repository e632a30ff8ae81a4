using System;

namespace Tools.Data
{
    /// <summary>
    /// Holds the display and error texts and the satellite number ranges. vecData is looked up by
    /// (int)EnumData, so the two must stay in the same order and have the same length; inserting an
    /// entry in one but not the other shifts every later text.
    /// </summary>
    public static class DataArray
    {
        /// <summary>
        /// enum containing indexes of text strings displayed in the viewer
        /// </summary>
        public enum EnumData
        {
            /// <summary>
            /// [0]
            /// Text: tool name
            /// </summary>
            E_TOOL_NAME,
            /// <summary>
            /// [1]
            /// Text: Tool type String Port.Open 
            /// </summary>
            E_CONTROL_PORT,
            /// <summary>
            /// [2]
            /// Text: Tool type Debug Port.Open 
            /// </summary>
            E_DEBUG_PORT,
            /// <summary>
            /// [3]
            /// Text: app config file, located in same dir of exe
            /// </summary>
            E_NAME_CONFIG_FILE,
            /// <summary>
            /// [4]
            /// Text: payload binary config file, located in same dir of exe
            /// </summary>
            E_NAME_CONFIG_BINARY_FILE,
            /// <summary>
            /// [5]
            /// Text: used to identify start of thenmea string
            /// </summary>
            E_STRING_DOLLAR,
            /// <summary>
            /// [6]
            /// Text: used to identify file part string
            /// </summary>
            E_STRING_ASTERISK,
            /// <summary>
            /// [7]
            /// Text: Text: used to identify end of thenmea string
            /// </summary>
            E_STRING_NEW_LINE,
            /// <summary>
            /// [8]
            /// Text: Text: used to identify end of thenmea string
            /// </summary>
            E_STRING_CAR_RETURN,
            /// <summary>
            /// [9]
            /// Text: used to find fields separator
            /// </summary>
            E_MES_FIELD_SEPARATOR,
            /// <summary>
            /// [10]
            /// Text: name of the NMEA Monitor form
            /// </summary>
            E_NMEA_MONITOR_NAME_FORM,
            /// <summary>
            /// [11]
            /// Text: name of the Debug Monitor form
            /// </summary>
            E_DEBUG_MONITOR_NAME_FORM,
            /// <summary>
            /// [12]
            /// Text: name of the Signal Level form
            /// </summary>
            E_SIGNAL_LEVEL_NAME_FORM,
            /// <summary>
            /// [13]
            /// Text: name of the Positioning Monitor form
            /// </summary>
            E_POSITIONING_NAME_FORM,
            /// <summary>
            /// [14]
            /// Text: name of the Position Chart View form
            /// </summary>
            E_POSITION_CHART_NAME_FORM,
            /// <summary>
            /// [15]
            /// Text: name of the Sky View Chart form
            /// </summary>
            E_SKY_VIEW_NAME_FORM,
            /// <summary>
            /// [16]
            /// Text: name of the Preferences form
            /// </summary>
            E_PREFERENCES_NAME_FORM,
            /// <summary>
            /// [17]
            /// Text: defines a format for the name of a logfile
            /// </summary>
            E_FORMAT_NAME_FILE_LOG,

            /// <summary>
            /// [18]
            /// Text: Warning new session message
            /// </summary>
            E_WARNING_NEW_SESSION,

            /// <summary>
            /// [19]
            /// Text: Info exit application message
            /// </summary>
            E_INFO_EXIT_APPLICATION,

            /// <summary>
            /// [20]
            /// Text: Info start recording file
            /// </summary>
            E_INFO_START_RECORDING,

            /// <summary>
            /// [21]
            /// Text: Info end recording file
            /// </summary>
            E_INFO_END_RECORDING,

            /// <summary>
            /// [22]
            /// Text: warning
            /// </summary>
            E_WARNING,

            /// <summary>
            /// [23]
            /// Text: warning set all values
            /// </summary>
            E_WARINING_SET_ALL_VALUES,

            /// <summary>
            /// [24]
            /// Text: warning device same name
            /// </summary>
            E_WARNING_DEVICE_SAME_NAME,

            /// <summary>
            /// [25]
            /// Text: warning load config file
            /// </summary>
            E_WARNING_LOAD_CONFIG_FILE,

            /// <summary>
            /// [26]
            /// Text: warning stop all running tests
            /// </summary>
            E_WARNING_STOP_RUNNING_TEST,

            /// <summary>
            /// [27]
            /// Text: description of device configuration info
            /// </summary>
            E_DEVICE_INFO,

            /// <summary>
            /// [28]
            /// Text: description of Nmea port info
            /// </summary>
            E_NMEA_PORT_INFO,

            /// <summary>
            /// [29]
            /// Text: description of Debug port info
            /// </summary>
            E_DEBUG_PORT_INFO,

            /// <summary>
            /// [30]
            /// Text: new dvice has been added
            /// </summary>
            E_ADD_DEVICE_INFO,

            /// <summary>
            /// [31]
            /// Text: device has been deleted
            /// </summary>
            E_DEL_DEVICE_INFO,

            /// <summary>
            /// [32]
            /// Text: open port info
            /// </summary>
            E_OPEN_PORT_INFO,

            /// <summary>
            /// [33]
            /// Text: close port info
            /// </summary>
            E_CLOSE_PORT_INFO,

            /// <summary>
            /// [34]
            /// Text: Start read nmea thread info
            /// </summary>
            E_START_NMEA_THREAD_INFO,

            /// <summary>
            /// [35]
            /// Text: Start read debug thread info
            /// </summary>
            E_START_DEBUG_THREAD_INFO,

            /// <summary>
            /// [36]
            /// Text: terminate read thread info
            /// </summary>
            E_TERMINATE_THREAD_INFO,

            /// <summary>
            /// [37]
            /// Text: read thread error
            /// </summary>
            E_READ_THREAD_ERROR,

            /// <summary>
            /// [38]
            /// Text: terminate read thread error
            /// </summary>
            E_TERMINATE_THREAD_ERROR,

            /// <summary>
            /// [39]
            /// Text: error on open port
            /// </summary>
            E_OPEN_PORT_ERROR,

            /// <summary>
            /// [40]
            /// Text: error on close port
            /// </summary>
            E_CLOSE_PORT_ERROR,

            /// <summary>
            /// [41]
            /// Text: error on open file
            /// </summary>
            E_OPEN_FILE_ERROR,

            /// <summary>
            /// [42]
            /// Text: error on close file
            /// </summary>
            E_CLOSE_FILE_ERROR,

            /// <summary>
            /// [43]
            /// Text: error writing on file
            /// </summary>
            E_WRITE_FILE_ERROR,

            /// <summary>
            /// [44]
            /// Text: build mess nmea error
            /// </summary>
            E_BUILD_MES_NMEA_ERROR,

            /// <summary>
            /// [45]
            /// Text: process mess nmea error
            /// </summary>
            E_PROCESS_MES_NMEA_ERROR,

            /// <summary>
            /// [46]
            /// Text: process mess gpgga error
            /// </summary>
            E_PROCESS_MES_GPGGA_ERROR,

            /// <summary>
            /// [47]
            /// Text: process mess gsv error
            /// </summary>
            E_PROCESS_MES_GSV_ERROR,

            /// <summary>
            /// [48]
            /// Text: process mess gsa error
            /// </summary>
            E_PROCESS_MES_GSA_ERROR,

            /// <summary>
            /// [49]
            /// Text: init vec rectangle error
            /// </summary>
            E_INIT_VEC_RECTANGLE_ERROR,

            /// <summary>
            /// [50]
            /// Text: draw rectangles error
            /// </summary>
            E_DRAW_RECTANGLES_ERROR,

            /// <summary>
            /// [51]
            /// Text: set rectangle error
            /// </summary>
            E_SET_RECTANGLE_ERROR,

            /// <summary>
            /// [52]
            /// Text: redraw form sl error
            /// </summary>
            E_REDRAW_FORM_SL_ERROR,

            /// <summary>
            /// [53]
            /// Text:reset rectangle error
            /// </summary>
            E_RESET_RECTANGLE_ERROR,

            /// <summary>
            /// [54]
            /// Text: set graphic pos gga error
            /// </summary>
            E_SET_GRAPHIC_POS_GGA_ERROR,

            /// <summary>
            /// [55]
            /// Text: set graphic pos rmc error
            /// </summary>
            E_SET_GRAPHIC_POS_RMC_ERROR,

            /// <summary>
            /// [56]
            /// Text: calc value for height chart error
            /// </summary>
            E_CALC_VALUE_HEIGHT_CHART_ERROR,

            /// <summary>
            /// [57]
            /// Text: calc value in gga for pos chart error
            /// </summary>
            E_CALC_VALUE_POS_CHART_GGA_ERROR,

            /// <summary>
            /// [58]
            /// Text: calc value in rmc for pos chart error
            /// </summary>
            E_CALC_VALUE_POS_CHART_RMC_ERROR,

            /// <summary>
            /// [59]
            /// Text: enable disable btn main tool bar error
            /// </summary>
            E_ENABLE_DISABLE_BRN_TOOLBAR_ERROR,

            /// <summary>
            /// [60]
            /// Text: Unable to decode the direction of latitude in GGA sentence
            /// </summary>
            E_CALC_VALUE_POS_CHART_LAT_GGA_ERROR,

            /// <summary>
            /// [61]
            /// Text: Unable to decode the direction of longitude in GGA sentence
            /// </summary>
            E_CALC_VALUE_POS_CHART_LON_GGA_ERROR,

            /// <summary>
            /// [62]
            /// Text: Unable to decode the direction of latitude in RMC sentence
            /// </summary>
            E_CALC_VALUE_POS_CHART_LAT_RMC_ERROR,

            /// <summary>
            /// [63]
            /// Text: Unable to decode the direction of longitude in RMC sentence
            /// </summary>
            E_CALC_VALUE_POS_CHART_LON_RMC_ERROR,

            /// <summary>
            /// [64]
            /// Text: process mess vtg error
            /// </summary>
            E_PROCESS_MES_VTG_ERROR,

            /// <summary>
            /// [65]
            /// Text: process mess rmc error
            /// </summary>
            E_PROCESS_MES_RMC_ERROR,

            /// <summary>
            /// [66]
            /// Text: setTextBox error
            /// </summary>
            E_SETTEXTBOX_ERROR,

            /// <summary>
            /// [67]
            /// Text: numero massimo di satelliti disegnabili superato
            /// </summary>
            E_NUM_SATELLITES_PLOTTED_ERROR,

            /// <summary>
            /// [68]
            /// Text: add point height error
            /// </summary>
            E_ADD_POINT_HEIGHT_ERROR,

            /// <summary>
            /// [69]
            /// Text: add point pos error
            /// </summary>
            E_ADD_POINT_POS_ERROR,

            /// <summary>
            /// [70]
            /// Text: redraw form linea altezza view error
            /// </summary>
            E_REDRAW_HEIGHT_CHART_ERROR,

            /// <summary>
            /// [71]
            /// Text: redraw form posizione planare error
            /// </summary>
            E_REDRAW_POS_CHART_ERROR,

            /// <summary>
            /// [72]
            /// Text: tooltip chart height error
            /// </summary>
            E_TOOLTIP_CHART_HEIGHT_ERROR,

            /// <summary>
            /// [73]
            /// Text: tooltip chart err height error
            /// </summary>
            E_TOOLTIP_CHART_ERR_HEIGHT_ERROR,

            /// <summary>
            /// [74]
            /// Text: tooltip chart pos error
            /// </summary>
            E_TOOLTIP_CHART_POS_ERROR,

            /// <summary>
            /// [75]
            /// Text: tooltip chart Err pos error
            /// </summary>
            E_TOOLTIP_CHART_ERR_POS_ERROR,

            /// <summary>
            /// [76]
            /// Text: btn set ref error
            /// </summary>
            E_BTN_SET_REF_ERROR,

            /// <summary>
            /// [77]
            /// Text: form pos chart error
            /// </summary>
            E_FORM_POS_CHART_ERROR,

            /// <summary>
            /// [78]
            /// Text: formPosChart load error
            /// </summary>
            E_FORM_POS_CHART_LOAD_ERROR,

            /// <summary>
            /// [79]
            /// Text: init chart height ref view error
            /// </summary>
            E_INIT_CHART_HEIGHT_REF_VIEW_ERROR,

            /// <summary>
            /// [80]
            /// Text: init chart height err error
            /// </summary>
            E_INIT_CHART_HEIGHT_ERR_ERROR,

            /// <summary>
            /// [81]
            /// Text: init chart pos ref view error
            /// </summary>
            E_INIT_CHART_POS_REF_VIEW_ERROR,

            /// <summary>
            /// [82]
            /// Text: init chart pos error
            /// </summary>
            E_INIT_CHART_POS_ERROR_VIEW_ERROR,

            /// <summary>
            /// [83]
            /// Text: tooltip chart sky error
            /// </summary>
            E_TOOLTIP_CHART_SKY_ERROR,

            /// <summary>
            /// [84]
            /// Text: add point sky chat error
            /// </summary>
            E_ADD_POINT_SKY_CHART_ERROR,

            /// <summary>
            /// [85]
            /// Text: refresh sky view error
            /// </summary>
            E_REFRESH_SKY_VIEW_ERROR,

            /// <summary>
            /// [86]
            /// Text: init sky chart View error
            /// </summary>
            E_INIT_SKY_CHART_ERROR,

            /// <summary>
            /// [87]
            /// Text: btn view pos chart error
            /// </summary>
            E_BTN_VIEW_POS_CHART_ERROR,

            /// <summary>
            /// [88]
            /// Text: btn view sky view error
            /// </summary>
            E_BTN_VIEW_SKY_VIEW_ERROR,

            /// <summary>
            /// [89]
            /// Text: btn delete device error
            /// </summary>
            E_BTN_DELETE_DEVICE_ERROR,

            /// <summary>
            /// [90]
            /// Text: btn view/pvt view error
            /// </summary>
            E_BTN_VIEW_PVT_VIEW_ERROR,

            /// <summary>
            /// [91]
            /// Text: btn change chart view error
            /// </summary>
            E_BTN_VIEW_CHART_ERROR,
        }

        /// <summary>
        /// The order matches arrayViewMode: E_VIEW_TEXT is index 0, "Text", and E_VIEW_HEX is index
        /// 1, "Hexadecimal".
        /// </summary>
        public enum EnumViewMode
        {
            /// <summary>
            /// text view mode
            /// </summary>
            E_VIEW_TEXT,

            /// <summary>
            /// hex view mode
            /// </summary>
            E_VIEW_HEX
        }

        /// <summary>
        /// Names that callers use for entries of vecData. Each member has the index of the text it
        /// stands for, so (int)member picks the same entry as the matching EnumData member.
        /// </summary>
        public enum EnumMessage
        {
            E_INFO_END_RECORDING_FILE = (int)EnumData.E_INFO_END_RECORDING,
            E_WARNING_MESSAGEBOX_TITLE = (int)EnumData.E_WARNING,
            E_WARNING_DEVICE_TYPE_SETTINGS = (int)EnumData.E_WARNING,
            E_INFO_OPEN_PORT = (int)EnumData.E_OPEN_PORT_INFO,
            E_INFO_CLOSE_PORT = (int)EnumData.E_CLOSE_PORT_INFO,
            E_INFO_START_THREAD_READ_NMEA = (int)EnumData.E_START_NMEA_THREAD_INFO,
            E_INFO_START_THREAD_READ_DEBUG = (int)EnumData.E_START_DEBUG_THREAD_INFO,
            E_WARNING_OPEN_PORT = (int)EnumData.E_OPEN_PORT_ERROR,
            E_WARNING_CLOSE_PORT = (int)EnumData.E_CLOSE_PORT_ERROR,
            E_ERROR_WRITE_FILE = (int)EnumData.E_WRITE_FILE_ERROR
        }

        /// <summary>
        /// Texts of the main window dialogs and of its view errors.
        /// </summary>
        public enum Msg
        {
            E_WARNING_ALREADY_EXIST = (int)EnumData.E_WARNING_NEW_SESSION,
            E_EXIT_APPLICATION = (int)EnumData.E_INFO_EXIT_APPLICATION,
            E_FILE_DOES_NOT_EXIST = (int)EnumData.E_WARNING_LOAD_CONFIG_FILE,
            E_CANNOT_CLOSE_APPLICATION = (int)EnumData.E_WARNING_STOP_RUNNING_TEST,
            E_MISSED_CONFIG = (int)EnumData.E_BTN_VIEW_POS_CHART_ERROR,
            E_MISSED_SKYVIEW_CONFIG = (int)EnumData.E_BTN_VIEW_SKY_VIEW_ERROR,
            E_MISSED_PVT_CONFIG = (int)EnumData.E_BTN_VIEW_PVT_VIEW_ERROR,
            E_MISSED_CHART_INFORMATION = (int)EnumData.E_BTN_VIEW_CHART_ERROR
        }

        /// <summary>
        /// Texts of the device setup form and the date format of the test logs.
        /// </summary>
        public enum EVecData
        {
            E_DataTime = (int)EnumData.E_FORMAT_NAME_FILE_LOG,
            E1_NICK_ERROR_MESSAGE_BOX = (int)EnumData.E_WARNING,
            E1_NICK_COM_DATA = (int)EnumData.E_WARINING_SET_ALL_VALUES,
            E1_SAME_STATION_NAME = (int)EnumData.E_WARNING_DEVICE_SAME_NAME
        }

        /// <summary>
        /// Date format used in the test-plan log file names.
        /// </summary>
        public enum EData
        {
            E_DATA_FORMATDATETIMECREATEPATHFILETAGSTARBOARD = (int)EnumData.E_FORMAT_NAME_FILE_LOG
        }

        /// <summary>
        /// Start and end marks of NMEA sentences in a receive buffer.
        /// </summary>
        public enum E_INDEX_BUFFER
        {
            STR_START_DOLLAR = EnumData.E_STRING_DOLLAR,
            STR_LN = EnumData.E_STRING_NEW_LINE
        }

        /// <summary>
        /// Start and end marks of the useful part of a receive buffer.
        /// </summary>
        public enum E_MAGIC
        {
            E_MAGIC_MESSAGE_VALUABLE_START = (int)EnumData.E_STRING_DOLLAR,
            E_MAGIC_MESSAGE_VALUABLE_END = (int)EnumData.E_STRING_NEW_LINE
        }

        /// <summary>
        /// search SBAS GSV string translations on PVT message
        /// </summary>
        public const int SBAS_GSV_TRANSLATION = 87;

        /// <summary>
        /// PRN min range Gps
        /// valid range[0,32]
        /// </summary>
        public const int MIN_PNR_GPS = 0;
        /// <summary>
        /// PRN max range Gps
        /// valid range[0,32]
        /// </summary>
        public const int MAX_PNR_GPS = 32;

        /// <summary>
        /// PRN min range GSV Sbas
        /// valid range[33,51]
        /// </summary>
        public const int MIN_PNR_GSV_SBAS = 33;
        /// <summary>
        /// PRN max range GSV Sbas
        /// valid range[33,51]
        /// </summary>
        public const int MAX_PNR_GSV_SBAS = 51;

        /// <summary>
        /// PRN min range Glonass
        /// valid range[65,98]
        /// </summary>
        public const int MIN_PNR_GLONASS = 65;

        /// <summary>
        /// PRN max range Glonass
        /// valid range[65,98]
        /// </summary>
        public const int MAX_PNR_GLONASS = 98;

        /// <summary>
        /// PRN min range SBAS
        /// valid range[120,138]
        /// </summary>
        public const int MIN_PNR_SBAS = 120;
        /// <summary>
        /// PRN max range SBAS
        /// valid range[120,138]
        /// </summary>
        public const int MAX_PNR_SBAS = 138;

        /// <summary>
        /// PRN min range Compass
        /// valid range[141,170]
        /// </summary>
        public const int MIN_PNR_COMPASS = 141;
        /// <summary>
        /// PRN max range Compass
        /// valid range[141,170]
        /// </summary>
        public const int MAX_PNR_COMPASS = 170;

        /// <summary>
        /// PRN min range QZSS_L1-SAIF
        /// valid range[183,192]
        /// </summary>
        public const int MIN_PNR_QZSS_L1_SAIF = 183;
        /// <summary>
        /// PRN max range QZSS_L1-SAIF
        /// valid range[183,192]
        /// </summary>
        public const int MAX_PNR_QZSS_L1_SAIF = 192;

        /// <summary>
        /// PRN min range QZSS_L1-CA
        /// valid range[193,197]
        /// </summary>
        public const int MIN_PNR_QZSS_L1_CA = 193;
        /// <summary>
        /// PRN max range QZSS_L1-CA
        /// valid range[193,197]
        /// </summary>
        public const int MAX_PNR_QZSS_L1_CA = 197;

        /// <summary>
        /// PRN min range QZSS_L1C
        /// valid range[293,297]
        /// </summary>
        public const int MIN_PNR_QZSS_L1C = 293;
        /// <summary>
        /// PRN max range QZSS_L1C
        /// valid range[293,297]
        /// </summary>
        public const int MAX_PNR_QZSS_L1C = 297;

        /// <summary>
        /// PRN min range Galileo
        /// valid range[301,330]
        /// </summary>
        public const int MIN_PNR_GALILEO = 301;
        /// <summary>
        /// PRN max range Galileo
        /// valid range[301,330]
        /// </summary>
        public const int MAX_PNR_GALILEO = 330;

        /// <summary>
        /// PRN min range GPS L2C
        /// valid range[401,432]
        /// </summary>
        public const int MIN_PNR_GPS_L2C = 401;
        /// <summary>
        /// PRN max range GPS L2C
        /// valid range[401,432]
        /// </summary>
        public const int MAX_PNR_GPS_L2C = 432;

        /// <summary>
        /// PRN min range GPS L5
        /// valid range[501,532]
        /// </summary>
        public const int MIN_PNR_GPS_L5 = 501;
        /// <summary>
        /// PRN max range GPS L5
        /// valid range[501,532]
        /// </summary>
        public const int MAX_PNR_GPS_L5 = 532;

        /// <summary>
        /// PRN min range Galileo_E5a
        /// valid range[601,651]
        /// </summary>
        public const int MIN_PNR_GALILEO_E5a = 601;
        /// <summary>
        /// PRN max range Galileo_E5a
        /// valid range[601,651]
        /// </summary>
        public const int MAX_PNR_GALILEO_E5a = 651;

        /// <summary>
        /// PRN min range Galileo_E6c
        /// valid range[701,751]
        /// </summary>
        public const int MIN_PNR_GALILEO_E6c = 701;
        /// <summary>
        /// PRN max range Galileo_E6c
        /// valid range[701,751]
        /// </summary>
        public const int MAX_PNR_GALILEO_E6c = 751;

        /// <summary>
        /// array containing the two display modes
        /// </summary>
        public static string[] arrayViewMode = new string[] { "Text", "Hexadecimal" };

        /// <summary>
        /// constant string array for the following modules:
        /// nmeaMonitor
        /// debugMonitor
        /// </summary>
        public static string[] vecData = new string[]
        {
            /*[0]*/ AppInfo.NameUpperSpaced,
            /*[1]*/ "Nmea",
            /*[2]*/ "Debug",
             /*[3]*/ @"ConfigGnssViewer.xml",
             /*[4]*/ @"ConfigPayloadBinary.xml",
            //viewer
            /*[5]*/ "$",
            /*[6]*/ "*",
            /*[7]*/ "\n",
            /*[8]*/ "\r",
            /*[9]*/ ",",
            /*[10]*/ "Nmea Monitor - {0}",
            /*[11]*/ "Debug Monitor - {0}",
            /*[12]*/ "Signal Level - {0}",
            /*[13]*/ "Positioning - {0}",
            /*[14]*/ "Position Chart - {0}",
            /*[15]*/ "Sky View - {0}",
            /*[16]*/ "Preferences",
            /*[17]*/ "dd.MM.yy_HH.mm.ss",
            /*[18]*/ "There is an open session.\nDo you want to create a new session?\n",
            /*[19]*/ "Do you want to exit the application?",
            /*[20]*/ "Starting recording on [{0}] file",
            /*[21]*/ "Ending recording on [{0}] file",
            /*[22]*/ "Warning",
            /*[23]*/ "Sets all values",
            /*[24]*/ "Found two devices with the same name",
            /*[25]*/ "Loading the configuration file [{0}] failed; for details, view log.",
            /*[26]*/ "Unable to close the application ... Stop running tests",
            /*[27]*/ "Device Name:{0}; Com:{1}; Bd:{2}; DataB:{3}; Parity:{4}; StopB:{5}; ReadTm:{6}",
            /*[28]*/ "NmeaPort:[{0},{1},{2},{3},{4},{5}],",
            /*[29]*/ "DebugPort:[{0},{1},{2},{3},{4},{5}]",
            /*[30]*/ "Session Name:[{0}], Add Device:[{1}], {2} {3}",
            /*[31]*/ "Session Name:[{0}], Delete Device:[{1}], {2} {3}",
            /*[32]*/ "Open Port:[{0}] on device [{1}]",
            /*[33]*/ "Close Port:[{0}] on device [{1}]",
            /*[34]*/ "Start read nmea thread on device [{0}]",
            /*[35]*/ "Start read debug thread on device [{0}]",
            /*[36]*/ "Terminate read [{0}] thread on device [{1}]",
            /*[37]*/ "Exception on read [{0}] thread on device [{1}]: {2}.The thread will be terminated",
            /*[38]*/ "Exception on terminate read [{0}] thread on device [{1}]: {2}",
            /*[39]*/ "Exception on open port [{0}] on device [{1}]: {2}",
            /*[40]*/ "Exception on close port [{0}] on device [{1}]: {2}",
            /*[41]*/ "Exception on open file [{0}]: {1}",
            /*[42]*/ "Exception on close file [{0}]: {1}",
            /*[43]*/ "Exception on write file [{0}]: {1}",
            /*[44]*/ "Exception in buildMessageNmea function:{0}",
            /*[45]*/ "Exception in processMessage function:{0}",
            /*[46]*/ "Exception in processMessageGPGGA function:{0}",
            /*[47]*/ "Exception in processMessageGSV function:{0}",
            /*[48]*/ "Exception in processMessageGSA function:{0}",
            /*[49]*/ "Exception in initVecRectangle function:{0}",
            /*[50]*/ "Exception in drawRectangles function:{0}",
            /*[51]*/ "Exception in setRectangle function:{0}",
            /*[52]*/ "Exception in redrawFormSignalLevel function:{0}",
            /*[53]*/ "Exception in resetRectangle function:{0}",
            /*[54]*/ "Exception in setObjGraphicPosWithGGA function:{0}",
            /*[55]*/ "Exception in setObjGraphicPosWithRMC function:{0}",
            /*[56]*/ "Exception in calcValueForHeightChartInFormPositionChart function:{0}",
            /*[57]*/ "Exception in calcValueInGGAForPosChartInFormPositionChart function:{0}",
            /*[58]*/ "Exception in calcValueInRMCForPosChartInFormPositionChart function:{0}",
            /*[59]*/ "Exception in enableDisableBtnMainToolBar function:{0}",
            /*[60]*/ "[GGA]: unable to decode the direction of latitude; expected values[N,S], value \u200B\u200Bfound[{0}]",
            /*[61]*/ "[GGA]: unable to decode the direction of longitude; expected values[W,E], value \u200B\u200Bfound[{0}]",
            /*[62]*/ "[RMC]: unable to decode the direction of latitude; expected values[N,S], value \u200B\u200Bfound[{0}]",
            /*[63]*/ "[RMC]: unable to decode the direction of longitude; expected values[W,E], value \u200B\u200Bfound[{0}]",
            /*[64]*/ "Exception in processMessageVTG function:{0}",
            /*[65]*/ "Exception in processMessageRMC function:{0}",
            /*[66]*/ "Exception in setTextBox function:{0}",
            /*[67]*/ "The number of satellites to be plotted " + " exceeds the maximum number",
            /*[68]*/ "Exception in addPointChartHeight function:{0}",
            /*[69]*/ "Exception in addPointChartPos function:{0}",
            /*[70]*/ "Exception in redrawFormInHeightChart function:{0}",
            /*[71]*/ "Exception in redrawFormInPosChart function:{0}",
            //chart
            /*[72]*/ "Exception in onGetToolTipTextChartHeight function:{0}",
            /*[73]*/ "Exception in onGetToolTipTextChartHeightErr function:{0}",
            /*[74]*/ "Exception in onGetToolTipTextChartPos function:{0}",
            /*[75]*/ "Exception in onGetToolTipTextChartPosErr function:{0}",
            /*[76]*/ "Exception in btnRefPos_Click function:{0}",
             /*[77]*/ "Exception in FormPositionChart function:{0}",
            /*[78]*/ "Exception in FormPositionChart-onLoadForm function:{0}",
            /*[79]*/ "Exception in initializeChartHeight function:{0}",
            /*[80]*/ "Exception in initializeChartHeightErr function:{0}",
            /*[81]*/ "Exception in initializeChartPos function:{0}",
            /*[82]*/ "Exception in initializeChartPosErr function:{0}",
            /*[83]*/ "Exception in onGetToolTipTextChartSky function:{0}",
            /*[84]*/ "Exception in addPointSkyChart function:{0}",
            /*[85]*/ "Exception in refreshFormSkyView function:{0}",
            /*[86]*/ "Exception in initializeChartSky function:{0}",
            /*[87]*/ "Exception in btnViewPosChart_Click function:{0}",
            /*[88]*/ "Exception in btnViewSkyView_Click function:{0}",
            /*[89]*/ "Exception in btnDeleteDevice_Click function:{0}",
            /*[90]*/ "Exception in tsMainViewPositioning_Click function:{0}",
            /*[91]*/ "Exception in tsMainChartView_Click function:{0}"
        };
    }
}
