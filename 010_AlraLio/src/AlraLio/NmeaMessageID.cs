namespace AlraLio
{
    /// <summary>
    /// Ids of the standard NMEA sentences the data supervisor decodes (command type NMEA, the ids of
    /// CMD_ID). NMEAID_MAX is the constellation part of a compound id (CMD_ID.CONST_MASK_CONST), which
    /// the supervisor masks out before looking a sentence up.
    /// </summary>
    public enum NmeaMessageID : ushort
    {
        NMEAID_GGA = CMD_ID.GGA,
        NMEAID_GLL = CMD_ID.GLL,
        NMEAID_GSA = CMD_ID.GSA,
        NMEAID_GSV = CMD_ID.GSV,
        NMEAID_RMC = CMD_ID.RMC,
        NMEAID_ZDA = CMD_ID.ZDA,
        NMEAID_GNS = CMD_ID.GNS,
        NMEAID_GST = CMD_ID.GST,
        NMEAID_MAX = CMD_ID.CONST_MASK_CONST
    }
}
