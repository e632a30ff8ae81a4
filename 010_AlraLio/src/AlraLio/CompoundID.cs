namespace AlraLio
{
    /// <summary>
    /// Compound ids the data supervisor decodes: binary messages carry the class id in the high
    /// byte and the message id in the low byte; the dead-reckoning NMEA sentences carry the DR
    /// command type (0x0200) plus their id.
    /// </summary>
    public enum CompoundID : ushort
    {
        NAV_POSLLH = 0x0102,
        NAV_STATUS = 0x0103,
        NAV_DOP = 0x0104,
        NAV_VELNED = 0x0112,
        NAV_TIMEGPS = 0x0120,
        NAV_TIMEUTC = 0x0121,
        NAV_SV_INFO = 0x0130,
        MON_VER = 0x0A04,
        MON_ALLVER = 0x0A05,

        NMEA_3D_GYRO = 0x0200,
        NMEA_3D_ACC,
        NMEA_STATE,
        NMEA_SEN_MSG1,
        NMEA_SEN_MSG2,
        NMEA_SEN_MSG3,
        NMEA_SEN_MSG4,
        NMEA_SEN_MSG5,
        NMEA_SEN_MSG9,
        NMEA_SEN_MSG10,
        NMEA_SEN_MSG11,
        NMEA_SEN_MSG12,
        NMEA_SEN_MSG14,
        NMEA_SEN_MSG18,
        NMEA_SEN_MSG19,
        NMEA_SEN_MSG21,
        NMEA_SEN_MSG22,
        NMEA_SEN_MSG24,
        NMEA_SEN_MSG30,
        NMEA_SEN_MSG31,
        NMEA_DEBUG,
        NMEA_TYPE,
        NMEA_SAM,
        NMEA_STEP,
        NMEA_CAL,

        /// <summary>
        /// First id past the standard binary messages; the configuration and CYRIVEL answers are
        /// numbered from it.
        /// </summary>
        CYRIVEL_MAX_BIN = 0xC000
    }
}
