using System;
using System.Collections.Generic;
using System.Linq;
using drarovel.Nmea.Messages.GNSS;

namespace drarovel.Nmea.Messages
{
    /// <summary>
    /// Static class describing the ESentenceID
    /// </summary>
    public static class ESentenceIDUtils {
        /// <summary>
        /// Parse the sentence id transmit by IXVIRO
        /// </summary>
        public static ESentenceID Parse(
            ETalkerID talker, string id, string full)
        {
            // Proprietary talkers skip the standard table entirely. Their id is resolved from the
            // full header text.
            if (ETalkerIDUtils.IsProprietary(talker))
            {
                return ParseProprietary(talker, id, full);
            }

            // First try with the full ids
            switch (id)
            {
                case "DTM":
                    return ESentenceID.DTM;
                case "RMC":
                    return ESentenceID.RMC;
                case "VTG":
                    return ESentenceID.VTG;
                case "ZDA":
                    return ESentenceID.ZDA;
                case "TXT":
                    return ESentenceID.TXT;
            }

            // Next on 2 first letters
            if (id[0] == 'G')
            {
                // The second-letter tests run before the third-letter ones. This order lets GGA,
                // GLL and GNS win over the GSA, GST and GSV tests.
                if (id[1] == 'G')
                {
                    return ESentenceID.GGA;
                }

                if (id[1] == 'L')
                {
                    return ESentenceID.GLL;
                }

                if (id[1] == 'N')
                {
                    return ESentenceID.GNS;
                }

                // Any G?A id not caught above is taken as GSA, not only "GSA" itself.
                if (id[2] == 'A')
                {
                    return ESentenceID.GSA;
                }

                if (id[2] == 'T')
                {
                    return ESentenceID.GST;
                }

                if (id[2] == 'V')
                {
                    return ESentenceID.GSV;
                }

                // This is reached only when the third letter is not A, T or V.
                if (id[1] == 'B' && id[2] == 'S')
                {
                    return ESentenceID.GBS;
                }

                return ReturnUnknown(full);
            }

            return ReturnUnknown(full);
        }

        #region Proprietary

        /// <summary>
        /// Return sentence id corresponding to proprietary sentence id
        /// </summary>
        private static ESentenceID ParseProprietary(ETalkerID talker, string id, string full)
        {
            if (talker == ETalkerID.PSTM)
            {
                // The id is resolved from the full header text, not the part after the talker
                // characters.
                return ParseProprietary_IXVIRO(full);
            }

            return ReturnUnknown(full);
        }

        /// <summary>
        /// Return sentence id corresponding to proprietary ST message id
        /// </summary>
        private static ESentenceID ParseProprietary_IXVIRO(string id)
        {
            Init_String2SentenceID_IXVIRO();
            // Three spellings are accepted: the full enum name, a name missing "PS", or a name
            // missing "PSTM". For example, "TS" resolves to PSTMTS.
            if (String2SentenceID_IXVIRO.ContainsKey(id))
            {
                return String2SentenceID_IXVIRO[id];
            }

            if (String2SentenceID_IXVIRO.ContainsKey("PS" + id))
            {
                return String2SentenceID_IXVIRO["PS" + id];
            }

            if (String2SentenceID_IXVIRO.ContainsKey("PSTM" + id))
            {
                return String2SentenceID_IXVIRO["PSTM" + id];
            }

            return ReturnUnknown(id);
        }

        /// <summary>
        /// Initialize the conversion between string and SentenceID for proprietary message made by IXVIRO
        /// </summary>
        private static void Init_String2SentenceID_IXVIRO()
        {
            // The table is filled once, on first use, from every enum name starting with PSTM. Its
            // keys are the exact enum names, so lookups are case-sensitive.
            if (String2SentenceID_IXVIRO.Count > 0)
                return;

            foreach (ESentenceID idd in System.Enum.GetValues(typeof(ESentenceID)).Cast<ESentenceID>())
            {
                string str = idd.ToString();
                //if message id is like PSTM{...}
                if (str.StartsWith("PSTM", StringComparison.OrdinalIgnoreCase))
                {
                    String2SentenceID_IXVIRO.Add(str, idd);
                }
            }
        }

        #endregion


        /// <summary>
        /// Mapping between string and ESentenceiD
        /// </summary>
        private static Dictionary<string, ESentenceID>
            String2SentenceID_IXVIRO = new Dictionary<string, ESentenceID>();

        /// <summary>
        /// Return unknown sentence id
        /// </summary>
        private static ESentenceID ReturnUnknown(string full)
        {
            // The text argument is not used. Unknown ids always map to UNKNOWN, and nothing here
            // reads ThrowErrorOnUnknownMessage.
            return ESentenceID.UNKNOWN;
        }

        /// <summary>
        /// Throw an exception if a message unknown is detected?
        /// </summary>
        public static bool ThrowErrorOnUnknownMessage
        {
            get;
            set;
        }


        #region Group of sentence
        // key the the sentence id
        // value is a label to be read by the user
        static Dictionary<ESentenceID, string> _SentenceIdNames = new Dictionary<ESentenceID, string>();

        /// <summary>
        /// The name is cached per id on first request, so later calls return the same string
        /// instance.
        /// </summary>
        public static string ToString(ESentenceID id)
        {
            string name = null;

            if (_SentenceIdNames.ContainsKey(id))
            {
                name = _SentenceIdNames[id];
            }
            else
            {
                name = id.ToString();
                _SentenceIdNames.Add(id, name);
            }

            return name;
        }

        // Take a list of labels such as PSTMTS etc... and return a list containing Element with the right attributes
        public static System.Collections.Generic.List<ESentenceID> StringstoIds(System.Collections.Generic.List<string> labels)
        {
            {
                System.Collections.Generic.List<ESentenceID> ids = new System.Collections.Generic.List<ESentenceID>();

                if (labels != null)
                {
                    foreach (string label in labels)
                    {
                        foreach (ESentenceID idd in System.Enum.GetValues(typeof(ESentenceID)).Cast<ESentenceID>())
                        {
                            // A label must equal an enum name exactly. Labels with no match are
                            // dropped silently, and duplicate labels give duplicate ids.
                            if (idd.ToString().CompareTo(label) == 0)
                            {
                                ids.Add(idd);
                            }
                        }
                    }
                }

                return ids;
            }
        }

        // Get all the existing labels
        public static System.Collections.Generic.List<ESentenceID> MsgIdInvolved()
        {
            // This includes every enum value, UNKNOWN among them, in declaration order.
            System.Collections.Generic.List<ESentenceID> AllIds = new System.Collections.Generic.List<ESentenceID>();

            foreach (ESentenceID idd in System.Enum.GetValues(typeof(ESentenceID)).Cast<ESentenceID>())
            {
                AllIds.Add(idd);
            }

            return AllIds;
        }

        // Enum fot the kind of filter available 
        public enum FilterType
        {
            NONMEA, // Take only NMEA frame into account
            NOPSTM, // Take everything into account but PSTM* (PSTMDR* kept)
            NODR,  // Take everything into account but PSTMDR*
            NOSAT, // Take everything into account but GSV, GSA & PSTMTS
            NOSPEED, // Take everything into account but VTG
            Satellites = NOSAT
        }

        // Take a list of sentenceId in parameter and return a filtered list regarding FilterType
        public static System.Collections.Generic.List<ESentenceID> Filter(System.Collections.Generic.List<ESentenceID> FilteredIn, FilterType typef)
        {
            // Input order is kept and the input list is not modified. An empty input gives an
            // empty list.
            System.Collections.Generic.List<ESentenceID> FilteredOut = new System.Collections.Generic.List<ESentenceID>();

            foreach (ESentenceID id in FilteredIn)
            {
                switch (typef)
                {
                    case FilterType.NODR:
                        if (!(id.ToString().StartsWith("PSTMDR")))
                        {
                            FilteredOut.Add(id);
                        }
                        break;
                    case FilterType.NONMEA:
                        // Only PSTM* ids plus GGA and RMC are kept. Every other standard id is
                        // dropped.
                        if (id.ToString().StartsWith("PSTM") || id == ESentenceID.GGA || id == ESentenceID.RMC)
                        {
                            FilteredOut.Add(id);
                        }
                        break;
                    case FilterType.NOSAT:
                        if (id != ESentenceID.GSV && id != ESentenceID.GSA && id != ESentenceID.PSTMTS)
                        {
                            FilteredOut.Add(id);
                        }
                        break;
                    case FilterType.NOSPEED:
                        if (id != ESentenceID.VTG)
                        {
                            FilteredOut.Add(id);
                        }
                        break;
                    case FilterType.NOPSTM:
                        // PSTMDR* ids survive even though they start with PSTM, because the second
                        // test lets them through.
                        if ((!id.ToString().StartsWith("PSTM")) || id.ToString().StartsWith("PSTMDR"))
                        {
                            FilteredOut.Add(id);
                        }
                        break;
                    default:
                        // A FilterType value outside the enum filters nothing.
                        FilteredOut.Add(id);
                        break;
                }
            }

            return FilteredOut;
        }


        #endregion

    }

    /// <summary>
    /// Provide utility functions for ETalkerID
    /// </summary>
    static class ETalkerIDUtils
    {
        /// <summary>
        /// Should we throw if unknown talker are found?
        /// </summary>
        public static bool ThrowErrorOnUnknownTalker
        {
            get;
            set;
        }

        static ETalkerIDUtils()
        {
            ThrowErrorOnUnknownTalker = false;
        }

        /// <summary>
        /// Parse a raw string to fint the corresponding ETalkerID
        /// </summary>
        public static ETalkerID Parse(string id, string full)
        {
            // Message.Parse passes the two characters after '$'. If a '$' is present, both
            // positions are shifted by one.
            short nchar_skipped = 0;
            short nchar_talker = 1;
            if (id[0] == '$')
            {
                nchar_skipped += 1;
                nchar_talker += 1;
            }
            // Proprietary talkers are identified by the first four characters of the full header,
            // so "PSTMTS" is checked as "PSTM".
            if (id[nchar_skipped] == 'P') return ParseProprietary(full.Length > 4 ? full.Remove(4) : full);
            if (id[nchar_skipped] == 'G')
            {
                if (id[nchar_talker] == 'P') return ETalkerID.GP;
                if (id[nchar_talker] == 'A') return ETalkerID.GA;
                if (id[nchar_talker] == 'L') return ETalkerID.GL;
                if (id[nchar_talker] == 'N') return ETalkerID.GN;
                if (id[nchar_talker] == 'B') return ETalkerID.GB;
            }
            // These exact two-letter matches compare the whole id. An id still carrying a '$'
            // never matches them.
            switch (id)
            {
                case "LC": return ETalkerID.LC;
                case "II": return ETalkerID.II;
                case "IN": return ETalkerID.IN;
                case "EC": return ETalkerID.EC;
                case "CD": return ETalkerID.CD;
                // "BD" is folded into the same talker value as "GB".
                case "BD": return ETalkerID.GB;
                case "QZ": return ETalkerID.QZ;
            }
            return ReturnUnknown(id);
        }

        private static ETalkerID ParseProprietary(string id)
        {
            if (id == "PSTM")
            {
                return ETalkerID.PSTM;
            }
            return ReturnUnknown(id);
        }

        public static bool IsProprietary(ETalkerID id)
        {
            return id == ETalkerID.PSTM;
        }

        private static ETalkerID ReturnUnknown(string id)
        {
            // Unknown talkers are tolerated by default and map to UNKNOWN. Their sentence id can
            // still be resolved.
            if (ThrowErrorOnUnknownTalker)
            {
                throw new NmeaException(NmeaException.ErrorCode.UNKNOWN_TALKER_ID, id);
            }
            return ETalkerID.UNKNOWN;
        }
    }
}
