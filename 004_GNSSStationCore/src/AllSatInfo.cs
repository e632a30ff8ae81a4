using System.Xml.Serialization;

namespace GNSSStationCore
{
    /// <summary>
    /// Container for per-satellite summaries, keyed by an int.
    /// </summary>
    public class AllSatInfo
    {
        public AllSatInfo() { }

        public int sats;
        public Tools.DictionnaryUtils.CloneableDictionary<int, SatInfo> allSatInfo { get; set; }

        /// <summary>
        /// PChdev3, PChdev2, PChdev1, null, PCAPInt, PCAP
        /// None, GPS, GLONASS, COMBINED
        /// </summary>
        public string device { get; set; }
    }
}
