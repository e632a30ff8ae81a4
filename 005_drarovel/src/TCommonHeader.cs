namespace drarovel
{
    /// <summary>
    /// Header shared by the decoded message ids: the high byte of a 16-bit compound id names the
    /// protocol family, the low byte the message within it (the families of Tools.GNSS.NMEA.CMD_ID).
    /// </summary>
    public class TCommonHeader
    {
        public enum EProtocol_BaseObj
        {
            PROTOCOL_OBJECT_ST_NMEA = 0x0000,
            PROTOCOL_OBJECT_ST_PSTM = 0x0100,
            PROTOCOL_OBJECT_ST_DR = 0x0200
        }
    }
}
