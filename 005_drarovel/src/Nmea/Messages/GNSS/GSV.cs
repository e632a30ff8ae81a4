using drarovel.Gnss;
using System.Collections.Generic;
using System.Globalization;
using Tools.GNSS;
using Constellations = Tools.GNSS.GNSS;

namespace drarovel.Nmea.Messages.GNSS
{
    public class GSV : Message
    {
        public int NumberOfSentences { get; set; }
        public int SentenceNumber { get; set; }
        public int SatellitesInView { get; set; }
        /// <summary>
        /// Up to four satellites per sentence.
        /// </summary>
        public IList<SatelliteInfo> Satellites { get; set; }
        /// <summary>
        /// NMEA 4.10 adds a signal id after the satellite blocks.
        /// </summary>
        public int SignalId { get; set; }
        public NMEAStandard.VERSION NMEA_version { get; set; }
        /// <summary>
        /// The group of sentences this one belongs to, set when the sequence's GSVMetaGroup takes
        /// it.
        /// </summary>
        public GSVGroup Group { get; set; }

        #region implemented abstract members of Message

        /// <summary>
        /// Header fields are at 1 to 3, then blocks of PRN, elevation, azimuth and SNR; one field
        /// left over after the blocks is the NMEA 4.10 signal id.
        /// </summary>
        public override void Parse(string[] pieces)
        {
            NMEA_version = NMEAStandard.NMEAStandardDetection_GSV(pieces.Length);
            NumberOfSentences = ParserUtils.ParseInt(pieces[1]);
            SentenceNumber = ParserUtils.ParseInt(pieces[2]);
            SatellitesInView = ParserUtils.ParseInt(pieces[3]);
            bool nmea410 = (pieces.Length - 4) % 4 == 1;
            if (nmea410)
                SignalId = ParserUtils.ParseInt(pieces[pieces.Length - 1]);
            Constellations.Constellation talker;
            if (!Constellations.DTalkerID.TryGetValue(TalkerId.ToString(), out talker))
                talker = Constellations.Constellation.UNKNOWN;
            Satellites = new List<SatelliteInfo>();
            for (int i = 4; i + 3 < pieces.Length; i += 4)
            {
                if (pieces[i].Length == 0)
                    continue;
                SatelliteInfo si = new SatelliteInfo();
                si.PRN = ParserUtils.ParseInt(pieces[i]);
                si.satid = si.PRN;
                si.Elevation = ParserUtils.ParseInt(pieces[i + 1]);
                si.Azimuth = ParserUtils.ParseInt(pieces[i + 2]);
                si.SNR = ParserUtils.ParseInt(pieces[i + 3]);
                si.NMEA_4_10 = nmea410;
                si.Band.Constellation = nmea410 ? talker : Constellations.ConstellationID(SatTypeInfo.SatIdToSatTypeString(si.PRN));
                Satellites.Add(si);
            }
        }

        public override object[] GetParameters()
        {
            List<object> parameters = new List<object>();
            parameters.Add(NumberOfSentences.ToString(CultureInfo.InvariantCulture));
            parameters.Add(SentenceNumber.ToString(CultureInfo.InvariantCulture));
            parameters.Add(SatellitesInView.ToString("D2", CultureInfo.InvariantCulture));
            foreach (SatelliteInfo si in Satellites)
                parameters.AddRange(si.GetParameters());
            if (NMEA_version == NMEAStandard.VERSION.VER_410)
                parameters.Add(SignalId.ToString(CultureInfo.InvariantCulture));
            return parameters.ToArray();
        }

        #endregion
    }
}
