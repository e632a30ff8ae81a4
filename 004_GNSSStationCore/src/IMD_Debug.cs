namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to MD_Debug element </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for metadata Debug management </remarks>
    public interface IMD_Debug
    {
        /// <summary>
        /// length gives how many bytes of data are written.
        /// </summary>
        void Write(byte[] data,ulong length);
        string ReadDebugStack();
        void Flush();
    }
}
