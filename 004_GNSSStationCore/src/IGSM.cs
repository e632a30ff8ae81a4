/*
 * Describes a registry of rover and assistance stations: stations are added by identity, by serial
 * settings with per-port decoder lists, or as file replays, then looked up by name or as lists for
 * interfaces, information and identities, and removed singly or all together.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tools;

namespace GNSSStationCore
{
    /// <summary>
    /// With no access modifier, this interface is internal to its assembly.
    /// </summary>
    interface IGSM
    {
        bool AddRover(RoverStationIdentity RSI);
        /// <summary>
        /// Assistance defaults to false, with the assistance station name defaulting to empty and
        /// its serial settings to null; each serial port gets its own decoder list.
        /// </summary>
        Boolean AddRover(string RoverName,
            TeseoInfo Product,
            TSerialSettings MainserialSettings,
            List<Decoder.DECODER_TYPE> lMainSerialdecoders,
            TSerialSettings SecondserialSettings,
            List<Decoder.DECODER_TYPE> lSecondSerialdecoders,
            Boolean assistance = false,
            String GNSSBaseStationAssistanceName = "",
            TSerialSettings AssistanceSerialSettings = null);
        Boolean AddReplay(string Filename,
            TeseoInfo Product,
            List<Decoder.DECODER_TYPE> lMainSerialdecoders);
        IGNSSStationRover GetRoverInterface(String RoverName);
        List<IGNSSStationRover> GetRoverInterfaces();
        IGNSSStationAssistance GetAssistanceInterface(String AssistanceName);
        List<IGNSSStationAssistance> GetAssistanceInterfaces();
        Boolean RemoveRover(string StationName);
        Boolean RemoveRovers();
        Boolean RemoveAssistance(string AssistanceName);
        Boolean RemoveAssistances();
        GNSSStationRover.Information GetRoverInformation(string RoverName);
        List<GNSSStationRover.Information> GetRoverInformations();
        GNSSStationAssistance.Information GetAssistanceInformation(string AssistanceName);
        List<GNSSStationAssistance.Information> GetAssistanceInformations();
        AssistanceStationIdentity GetAssistanceID(string AssistanceName);
        RoverStationIdentity GetRoverID(string RoverName);
        List<AssistanceStationIdentity> GetAssistanceIDs();
        List<RoverStationIdentity> GetRoverIDs();
    }
}
