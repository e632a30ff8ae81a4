namespace AlraLio
{
    /// <summary>
    /// Members mix message IDs, constellation values and bit masks, so the values are not
    /// exclusive; message IDs stay in the low five bits.
    /// </summary>
    public enum CMD_ID
    {
        GGA = 1,           //$GNGGA
        GLL = 2,           //$GNGLL
        GSA = 3,           //$GNGSA ($GPGSA, $GLGSA & $GBGSA; $GNGSA)
        GSV = 4,           //$GNGSV ($GPGSV, $GLGSV & $GBGSV; $GNGSV)
        RMC = 5,           //$GNRMC
        VTG = 6,           //$GNVTG
        ZDA = 7,           //$GNZDA
        GNS = 8,           //$GNGNS
        GST = 9,           //$GNGST
        TXT = 10,          //$GNTXT
        GGA5 = 31,         //$GNGGA5
        /// <summary>
        /// Constellations occupy the top three bits of the low byte, so a value masked with 224
        /// gives 0, 32, 64, 96, 128 or 160.
        /// </summary>
        CONST_GPS = 0,      //GPS
        CONST_GLO = 32,     //GLONASS
        CONST_BD = 96,      //Beidou
        CONST_GB = 64,      //GlobalBeidou
        CONST_GAL = 128,    //Galileo
        CONST_GNS = 160,    //GPS+GLONASS (GNSS)
        CONST_MASK_CONST = 224,     //Castomize source 11100000 (FF-1F)
        /// <summary>
        /// Masking with 255 keeps message plus constellation, always below 256.
        /// </summary>
        CONST_MASK_NMEA_STANDARD = 255,     //Castomize source 11111111(FF)
        LIMIT_NMEA_STANDARD = 256,

        /// <summary>
        /// The high byte selects the command family: 0 for standard, 768 and 1024 for the other two
        /// types.
        /// </summary>
        CONST_MASK_CMD_TYPE = 65280, // Castomize source 1111111100000000 (FF00)
        CONST_DR_TYPE = 1024,
        CONST_PSTM_TYPE = 768,
        CONST_NMEA_TYPE = 0,
    }
}
