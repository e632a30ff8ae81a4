namespace AlraLio
{
    /// <summary>
    /// Software-version ids of the binary version request; they follow the $PSTMGETSWVER ids
    /// (6: the binary image).
    /// </summary>
    public enum TBASE_SWVER_ID : ushort
    {
        eSOFT_VERSION_BIN_IMG = 6
    }
}
