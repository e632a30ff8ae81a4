namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to metadata object </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for metadata management </remarks>
    public interface IMetaData
    {
        ///<summary> Create a new Sequence in database</summary>
        ///<param name="Tag"> Metadada are recorded with one Tag 
        /// (see <seealso cref="GNSSStationCore.GNSSTag"/>)</param>
        void CreateNewSequence(string Tag);
        ///<summary> Get GNSS MetaData GNSS manager</summary>
        ///<returns> <see cref="IMD_GNSS"/></returns>
        IMD_GNSS GetGNSS();
        ///<summary> Get DEBUG MetaData DEBUG manager</summary>
        ///<returns> <see cref="IMD_Debug"/></returns>
        IMD_Debug GetDebug();
        ///<summary> Get Product MetaData Product manager</summary>
        ///<returns> <see cref="IMD_Product"/></returns>
        IMD_Product GetProduct();
        ///<summary> Get GetDR MetaData DR manager</summary>
        ///<returns> <see cref="IMD_DR"/></returns>
        IMD_DR GetDR();
    }
}
