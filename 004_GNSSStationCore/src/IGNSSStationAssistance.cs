using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to GNSS Station optics </summary>
    public interface IGNSSStationAssistance:IGNSSStation
    {
        /// <summary>
        /// Information about this station's correction data.
        /// </summary>
        GNSSStationAssistance.Information GetInformation();
        /// <summary>
        /// Subscribe and unsubscribe a rover's port to this station's correction stream.
        /// </summary>
        bool SubscribeAssistance(IStreamPort BaseStationRoverAssistancePort);
        bool UnsubscribeAssistance(IStreamPort BaseStationRoverAssistancePort);
    }
}
