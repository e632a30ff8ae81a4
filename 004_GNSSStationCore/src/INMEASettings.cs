using System;
using System.Collections.Generic;
using System.Text;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to NMEASettings optics </summary>
    /// <remarks> <see cref="GNSSStationCore.NMEASettings"/> </remarks>  
    public interface INMEASettings
    {
        /// <summary>
        /// The decoding standard these settings are built for.
        /// </summary>
        Decoder.DECODER_TYPE GetSelectedStandard();
        /// <summary> Get list of NMEACommands</summary>
        /// <returns> List of NMEA commands <see cref="NMEA.Command"/></returns>
        List<NMEA.Command> GetListCommand();
        List<String> LNMEAListofNMEALabel();
        /// <summary>
        /// Maps each NMEA label to its parameter labels.
        /// </summary>
        Dictionary<String, List<String>> DNMEAListofNMEALabelAndParameterLabel();
        /// <summary>
        /// The same parameter labels keyed by numeric command id.
        /// </summary>
        Dictionary<UInt32, List<String>> DNMEAListofNMEAIdAndParameterLabel();
        Dictionary<UInt32, NMEA.Command> DNMEAIdAndCommand();
        /// <summary>
        /// Parameter types, in the same id keying as the labels above.
        /// </summary>
        Dictionary<UInt32, List<NMEA.TYPE>> DNMEAListofNMEAIdAndParameterType();
        Dictionary<UInt32, String> DNMEAListofDRSENMSG();
        String CompoundIdDescription(UInt32 compoundid);
        /// <summary>
        /// Checks by label; GetCommandLabel does the lookup by id.
        /// </summary>
        bool NMEACmdExists(string CmdLabel);
        string GetCommandLabel(UInt32 id);

    }
}
