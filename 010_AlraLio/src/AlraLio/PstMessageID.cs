namespace AlraLio
{
    /// <summary>
    /// Ids of the $PSTM sentences the data supervisor decodes (command type PSTM: 0x0100 plus the
    /// id in bits 0-7).
    /// </summary>
    public enum PstMessageID : ushort
    {
        PSTMVER = 0x0100,
        PSTMTTFF,
        PSTMTG,
        PSTMTS,
        PSTMSAT,
        PSTMRF,
        PSTMA_POS,
        PSTMAGLO,
        PSTMAGPS,
        PSTMSBAS,
        PSTMCPU,
        PSTMRTCTIME,
        PSTMALM,
        PSTMCFG,
        PSTMCFGPAR,
        PSTMCFGACK,
        PSTMCFGNACK,
        PSTMPSAT_DR,
        PSTMPSAT_DR_RECV,
        PSTMPSAT_DR_SEND,
        PSTMPSWDGEN,
        PSTMPSWDGENRTN,
        PSTMSATSEEDOK,
        PSTMSATSEEDERROR,
        PSTMSTAGPS
    }
}
