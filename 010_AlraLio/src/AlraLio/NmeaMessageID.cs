namespace AlraLio
{
    /// <summary>
    /// Ids of the standard NMEA sentences the data supervisor decodes (command type NMEA, bits 0-7
    /// of a compound id). NMEAID_MAX is the constellation part of a compound id, which the
    /// supervisor masks out before looking a sentence up.
    /// </summary>
    public enum NmeaMessageID : ushort
    {
        NMEAID_RMC = 0,
        NMEAID_GGA = 1,
        NMEAID_GSA = 2,
        NMEAID_GSV = 3,
        NMEAID_GLL = 4,
        NMEAID_GNS = 5,
        NMEAID_ZDA = 6,
        NMEAID_GST = 7,
        NMEAID_MAX = 0xFC00
    }
}
