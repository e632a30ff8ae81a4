/*
 * Holds one GSA sentence: selection mode, fix mode, up to 12 satellite PRNs and the three dilution
 * values. Parse picks the NMEA version from the field count. In version 4.10 the system id field
 * sets the constellation of every satellite; in earlier versions each constellation comes from its
 * PRN. GetParameters writes the fields back in the same order.
 */
using drarovel.Gnss;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tools.GNSS;
using Constellations = Tools.GNSS.GNSS;

namespace drarovel.Nmea.Messages.GNSS
{
    public class GSA : Message
    {
        public EGSASelectionMode SelectionMode { get; set; }
        public EGSAMode Mode { get; set; }
        /// <summary>
        /// The non-empty PRN slots, in sentence order.
        /// </summary>
        public List<int> SatPRNs { get; set; }
        /// <summary>
        /// One entry per PRN; in NMEA 4.10 the constellation comes from the system id field, before
        /// that from the PRN range.
        /// </summary>
        public List<SatelliteInfo> SatInfos { get; set; }
        public double PDOP { get; set; }
        public double HDOP { get; set; }
        public double VDOP { get; set; }
        public int SystemId { get; set; }
        public NMEAStandard.VERSION NMEA_version { get; set; }

        #region implemented abstract members of Message

        /// <summary>
        /// 12 PRN slots follow the two mode fields, then PDOP, HDOP, VDOP and, in NMEA 4.10, the
        /// system id.
        /// </summary>
        public override void Parse(string[] pieces)
        {
            // The version depends only on how many fields the sentence split into.
            NMEA_version = NMEAStandard.NMEAStandardDetection_GSA(pieces.Length);
            SelectionMode = pieces[1] == "M" ? EGSASelectionMode.Manual : EGSASelectionMode.Auto;
            Mode = EGSAModeUtils.Parse(pieces[2]);
            bool nmea410 = NMEA_version == NMEAStandard.VERSION.VER_410;
            Constellations.Constellation system = Constellations.Constellation.UNKNOWN;
            if (nmea410)
            {
                // In 4.10 the system id sits at index 18, after PDOP, HDOP and VDOP.
                SystemId = ParserUtils.ParseInt(pieces[18]);
                Constellations.TryParseSystemID4NMEA410(SystemId, out system);
            }
            SatPRNs = new List<int>();
            SatInfos = new List<SatelliteInfo>();
            // Indexes 3 to 14 are the 12 PRN slots. Empty slots are skipped, so SatPRNs and
            // SatInfos keep sentence order without gaps, and satid is set equal to the PRN.
            for (int i = 3; i < 15; i++)
            {
                if (pieces[i].Length == 0)
                    continue;
                int prn = ParserUtils.ParseInt(pieces[i]);
                SatPRNs.Add(prn);
                SatelliteInfo si = new SatelliteInfo();
                si.PRN = prn;
                si.satid = prn;
                si.NMEA_4_10 = nmea410;
                si.Band.Constellation = nmea410 ? system : Constellations.ConstellationID(SatTypeInfo.SatIdToSatTypeString(prn));
                SatInfos.Add(si);
            }
            PDOP = ParserUtils.ParseDouble(pieces[15]);
            HDOP = ParserUtils.ParseDouble(pieces[16]);
            VDOP = ParserUtils.ParseDouble(pieces[17]);
        }

        public override object[] GetParameters()
        {
            List<object> parameters = new List<object>();
            parameters.Add(SelectionMode == EGSASelectionMode.Manual ? "M" : "A");
            parameters.Add(EGSAModeUtils.ToChar(Mode).ToString());
            // Exactly 12 slots are written, PRNs first and empty fields after, each zero-padded to
            // two digits, so 5 becomes "05". A PRN that had empty slots before it moves forward.
            for (int i = 0; i < 12; i++)
                parameters.Add(i < SatPRNs.Count ? SatPRNs[i].ToString("D2", CultureInfo.InvariantCulture) : "");
            parameters.Add(PDOP.ToString(CultureInfo.InvariantCulture));
            parameters.Add(HDOP.ToString(CultureInfo.InvariantCulture));
            parameters.Add(VDOP.ToString(CultureInfo.InvariantCulture));
            // The system id is appended only for 4.10, matching the field count Parse expects.
            if (NMEA_version == NMEAStandard.VERSION.VER_410)
                parameters.Add(SystemId.ToString(CultureInfo.InvariantCulture));
            return parameters.ToArray();
        }

        #endregion
    }
}
