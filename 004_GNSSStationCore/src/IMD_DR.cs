namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to MD_DR element </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for metadata dr management </remarks>  
    public interface IMD_DR
    {
        /// <summary>
        /// Returns the dead-reckoning metadata last stored with SetDR.
        /// </summary>
        TDRData GetDR();
        void SetDR(TDRData tDRData);        
    }
}
