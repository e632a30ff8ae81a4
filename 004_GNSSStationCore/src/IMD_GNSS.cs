namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to MD_GNSS element </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for metadata GNSS management </remarks>
    public interface IMD_GNSS
    {
        /// <summary>
        /// The getters return what the matching setters stored.
        /// </summary>
        TPVT GetPVT();
        AllSatInfo GetAllInfoSat();
        void SetPVT(TPVT tpvt);
        void SetAllSatInfo(AllSatInfo allsatinfo);
        /// <summary>
        /// The reference position the device's 2D and 3D accuracy are measured against
        /// </summary>
        Tools.TPositionAccuracy PositionAccuracy { get; }
    }
}
