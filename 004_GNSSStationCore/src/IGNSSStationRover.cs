using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to GNSS Station optics </summary>
    public interface IGNSSStationRover : IGNSSStation
    {
        /// <summary>
        /// Information about this rover station.
        /// </summary>
        GNSSStationRover.Information GetInformation();
    }
}
