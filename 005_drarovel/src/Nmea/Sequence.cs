using System;
using System.Collections.Generic;
using System.Globalization;

using drarovel.Gnss;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Nmea {
    /// <summary>
    /// Each setting writes through to a static flag on another class, so a change applies
    /// process-wide to every parser.
    /// </summary>
    public static class ParserConfig {
        public static bool ThrowErrorOnUnknownMessage {
            get { return ESentenceIDUtils.ThrowErrorOnUnknownMessage; }
            set { ESentenceIDUtils.ThrowErrorOnUnknownMessage = value; }
        }

        public static bool ThrowErrorOnNotImplementedMessageID {
            get { return MessageFactory.ThrowErrorOnNotImplementedMessageID; }
            set { MessageFactory.ThrowErrorOnNotImplementedMessageID = value; }
        }

        public static bool IgnoreNotImplementedMessage {
            get { return Message.IgnoreNotImplementedMessage; }
            set { Message.IgnoreNotImplementedMessage = value; }
        }

        public static bool IgnoreMissingChecksum {
            get { return Message.IgnoreMissingChecksum; }
            set { Message.IgnoreMissingChecksum = value; }
        }

        public static bool IgnoreInvalidChecksum {
            get { return Message.IgnoreInvalidChecksum; }
            set { Message.IgnoreInvalidChecksum = value; }
        }

        public static bool PSTMSWCONFIGBadDataBlockSize {
            get { return PSTMSWCONFIG.ThrowErrorWhenDataDoesntContains64Bytes; }
            set { PSTMSWCONFIG.ThrowErrorWhenDataDoesntContains64Bytes = value; }
        }
    }

    internal static class ParserUtils {
        /// <summary>
        /// Checks if a string is null or its length is equal to 0.
        /// </summary>
        /// <param name="str">String to check</param>
        /// <returns>True if str is null or str.Length == 0 </returns>
        public static bool IsNullOrEmpty(string str) {
            return string.IsNullOrEmpty(str);
        }
        /// <summary>
        /// Converts a String to an Int. Return 0 if the string is null or empty.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <returns>An int</returns>
        public static int ParseInt(string str) {
            // Keeps only the text before the first '.', so "12.7" gives 12 and is truncated, not
            // rounded.
            return IsNullOrEmpty(str) ? 0 : int.Parse(str.Split('.')[0], CultureInfo.InvariantCulture);
        }

        public static uint ParseUInt(string str) {
            return IsNullOrEmpty(str) ? 0 : uint.Parse(str, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a String to a Double. Return NaN if the string is null or empty.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <returns>A double</returns>
        public static double ParseDouble(string str) {
            // NaN rather than 0 marks a missing field, so callers can tell empty apart from a real
            // zero.
            return IsNullOrEmpty(str) ? double.NaN : double.Parse(str, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a String to a Long. Return 0L if the string is null or empty.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <param name="isHexadecimal">is string in hexadecimal format?</param>
        /// <returns>A long</returns>
        public static long ParseLong(string str, bool isHexadecimal) {
            return isHexadecimal ? (IsNullOrEmpty(str) ? 0L : long.Parse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture)) : (IsNullOrEmpty(str) ? 0L : long.Parse(str, CultureInfo.InvariantCulture));
        }

        public static ulong ParseULong(string str, bool isHexadecimal) {
            return isHexadecimal ? (IsNullOrEmpty(str) ? 0L : ulong.Parse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture)) : (IsNullOrEmpty(str) ? 0L : ulong.Parse(str, CultureInfo.InvariantCulture));
        }

        public static long ParseLong(string str) {
            return ParseLong(str, false);
        }

        public static ulong ParseULong(string str) {
            // A negative decimal is parsed as long and reinterpreted bit for bit, so "-1" gives
            // ulong.MaxValue. A null str throws here, before the empty check.
            if (str.StartsWith("-")) return unchecked((ulong)ParseLong(str, false));
            return ParseULong(str, false);
        }

        /// <summary>
        /// Converts a String to a Bool. Return false if the string is null or empty.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <returns>A bool</returns>
        public static bool ParseBool(string str) {
            // Any non-zero integer part counts as true, e.g. "2" or "1.5"; "0.9" is false because
            // the fraction is dropped.
            return ParseInt(str) != 0 ? true : false;
        }

        public static short ParseShort(string str) {
            return IsNullOrEmpty(str) ? (short)0 : short.Parse(str, CultureInfo.InvariantCulture);
        }

        public static short ParseShortHexa(string str) {
            try {
                // Any parse failure, including null, empty or out-of-range text, gives 0. Values
                // from 8000 to FFFF come back negative as short.
                return short.Parse(str, NumberStyles.HexNumber);
            }
            catch (Exception) {
                return 0;
            }
        }

        public static bool ParseShortHexaBit(string str, int bitn) {
            short num = ParseShortHexa(str);
            // bitn counts from 0 at the least significant bit; e.g. "0A" with bitn 1 is true.
            return (num & (1 << bitn)) != 0;
        }

        public static ushort ParseUShort(string str) {
            return IsNullOrEmpty(str) ? (ushort)0 : ushort.Parse(str, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A Sequence is a set of messages indexed by their ESentenceID.
    /// A Sequence will un-sort messages, and give you quick access between any messages of the Sequence.
    /// </summary>
    public class Sequence {
        /// <summary>
        /// Shared by every Sequence in the process, so ids rise across all logs and are not reset
        /// per log.
        /// </summary>
        private static long _NextSequenceId = 0;

        private readonly long _Id;

        /// <summary>
        /// Insertion counter used as the key, so SortedMessagesList keeps arrival order and
        /// Get(long) takes this position, starting at 0.
        /// </summary>
        private long _NextMessageId = 0;

        private SortedList<long, IMessage> SortedMessagesList;
        private Dictionary<ESentenceID, IGroup> Messages;

        private IMessage _TimestampSource;
        private IMessage _DateSource;

        public long Id { get { return _Id; } }
        /// <summary>
        /// UTC Timestamp for this sequence
        /// </summary>
        public GnssTimestamp Timestamp { get; private set; }

        /// <summary>
        /// Date for this sequence
        /// </summary>
        public GnssDate Date { get; private set; }

        /// <summary>
        /// Number of messages in this sequence
        /// </summary>
        public long MessageCount { get { return SortedMessagesList.Count; } }

        /// <summary>
        /// First line number in parsed NMEA 0183 file
        /// </summary>
        public uint StartLine { get { return SortedMessagesList[0].Line; } }

        /// <summary>
        /// Last line number in parsed NMEA 0183 file
        /// </summary>
        public uint EndLine { get { return SortedMessagesList[SortedMessagesList.Count - 1].Line; } }

        /// <summary>
        /// Is the date received from messages valid?
        /// </summary>
        public bool IsDateValid { get { return Date != null; } }

        /// <summary>
        /// Is the time received from messages valid?
        /// </summary>
        public bool IsTimeValid { get { return Timestamp != null; } }

        /// <summary>
        /// Is the date and the time received from messages valid?
        /// </summary>
        public bool IsDateTimeValid { get { return IsDateValid && IsTimeValid; } }

        public Sequence() {
            this._Id = _NextSequenceId++;
            SortedMessagesList = new SortedList<long, IMessage>();
            Messages = new Dictionary<ESentenceID, IGroup>();
            Timestamp = null;
            Date = null;
        }

        public void Add(IMessage message) {
            if (message == null) throw new ArgumentNullException("message", "Message is null");

            // Only the first message carrying a timestamp or date sets it; later ones are ignored,
            // and the source is kept for GetTimeSourceLineNumber.
            if (Timestamp == null && message.ContainsTimestamp) {
                Timestamp = message.Timestamp;
                _TimestampSource = message;
            }
            if (Date == null && message.ContainsDate) {
                Date = message.Date;
                _DateSource = message;
            }

            // Each sentence type gets its own group on first use; every later message of that type
            // is appended to it.
            if (!Messages.ContainsKey(message.SentenceId) || Messages[message.SentenceId] == null) {
                Messages.Add(message.SentenceId, GroupFactory.Create(message.SentenceId));
            }
            Messages[message.SentenceId].Add(message);
            SortedMessagesList.Add(_NextMessageId++, message);
        }

        public IMessage Get(ESentenceID sentenceId) {
            // Throws KeyNotFoundException when the type is absent; check ContainsMessageID first.
            return Messages[sentenceId][0];
        }

        public bool ContainsMessageID(ESentenceID sentenceId) {
            return Messages.ContainsKey(sentenceId) && Messages[sentenceId].Count > 0;
        }

        public IGroup GetMultiple(ESentenceID sentenceId) {
            return Messages[sentenceId];
        }

        public IMessage Get(long messageId) {
            return SortedMessagesList[messageId];
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "Sequence #{0}, MessageCount = {1}", _Id, MessageCount);
        }

        public SharpKml.Dom.Timestamp GetKmlTimestamp()
        {
            // A missing date is filled with a default GnssDate by GetDateTime, without changing
            // the Date property.
            return new SharpKml.Dom.Timestamp
            {
                When = GetDateTime()
            };
        }

        /// <summary>
        /// Return a valid EFixQuality
        /// It uses rule of precedence for the message containing a fix quality information.
        /// </summary>
        /// <returns>a valid EFixQuality</returns>
        public EFixQuality FixQuality
        {
            get
            {
                //Prefered message is GGA
                if (ContainsMessageID(ESentenceID.GGA))
                    return Get(ESentenceID.GGA).As<GGA>().FixQuality;
                //second try is the GSA message     
                if (ContainsMessageID(ESentenceID.GSA))
                    {
                        IGroup group = GetMultiple(ESentenceID.GSA);
                        if (group.Count > 0)
                        {
                            // Only the first GSA in the sequence is checked.
                            switch (group[0].As<GSA>().Mode)
                            {
                                case EGSAMode.Fix2D:
                                case EGSAMode.Fix3D:
                                    return EFixQuality.GPS;
                                default:
                                    return EFixQuality.Invalid;
                            }
                        }
                    }
                return EFixQuality.Invalid;
            }
        }

        /// <summary>
        /// Same as fixQuality, return a valid string for the fix quality.
        /// </summary>
        /// <returns>a valid string of fix quality</returns>
        public string FixQualityLabel
        {
            get
            {
                //Prefered message is GGA
                if (ContainsMessageID(ESentenceID.GGA))
                    return Get(ESentenceID.GGA).As<GGA>().FixQualityLabel;
                //second try is the GSA message     
                if (ContainsMessageID(ESentenceID.GSA))
                    {
                        IGroup group = GetMultiple(ESentenceID.GSA);
                        if (group.Count > 0)
                        {
                            switch (group[0].As<GSA>().Mode)
                            {
                                case EGSAMode.Fix2D:
                                    // Here a 3D fix is labelled DGPS, unlike FixQuality, which
                                    // returns GPS for both modes.
                                    return EFixQualityUtils.ToLabel(EFixQuality.GPS);
                                case EGSAMode.Fix3D:
                                    return EFixQualityUtils.ToLabel(EFixQuality.DGPS);
                                default:
                                    return EFixQualityUtils.ToLabel(EFixQuality.Invalid);
                            }
                        }
                    }
                // Returns an empty label, not the Invalid label, when neither GGA nor GSA is
                // present.
                return "";
            }
        }

        public DateTime GetDateTime()
        {
			// Timestamp is not defaulted, so a sequence without a timestamp throws here.
			GnssDate date = Date ?? new GnssDate();
            return new DateTime(date.Year, date.Month, date.Day,
                                Timestamp.Hour, Timestamp.Minute, Timestamp.Second, Timestamp.Millisecond,
                                DateTimeKind.Utc);
        }

        public uint GetTimeSourceLineNumber() {
            if (_TimestampSource != null && _DateSource != null) {
                // With both sources present the earlier line wins, e.g. lines 12 and 15 give 12.
                return Math.Min(_TimestampSource.Line, _DateSource.Line);
            }
            else if (_TimestampSource != null && _DateSource == null) {
                return _TimestampSource.Line;
            }
            else if (_TimestampSource == null && _DateSource != null) {
                return _DateSource.Line;
            }
            throw new NullReferenceException("Both time and date were not set");
        }

        /// <summary>
        /// Query a latitude for the sequence (if available)
        /// Rule or precedence is : GGA, RMC
        /// </summary>
        /// <param name="latitude">Storage location for latitude</param>
        /// <returns>True if latitude available and could be parsed</returns>
        public bool IsLatitude(ref double latitude)
        {
            try
            {
                // GGA is preferred even when RMC is also present. Any exception during lookup or
                // conversion is treated as "no latitude".
                if (ContainsMessageID(ESentenceID.GGA))
                    latitude = Get(ESentenceID.GGA).As<Messages.GNSS.GGA>().Latitude.AsDecimalDegree().Value;
                else if (ContainsMessageID(ESentenceID.RMC))
                    latitude = Get(ESentenceID.RMC).As<Messages.GNSS.RMC>().Latitude.AsDecimalDegree().Value;
                else
                    return false;
            } catch (Exception e) { return false; }
            return true;
        }

        /// <summary>
        /// Query a longitude for the sequence (if available)
        /// Rule or precedence is : GGA, RMC
        /// </summary>
        /// <param name="longitude">Storage location for longitude</param>
        /// <returns>True if longitude available and could be parsed</returns>
        public bool IsLongitude(ref double longitude)
        {
            try
            {
                // Same precedence and failure rule as IsLatitude.
                if (ContainsMessageID(ESentenceID.GGA))
                     longitude = Get(ESentenceID.GGA).As<Messages.GNSS.GGA>().Longitude.AsDecimalDegree().Value;
                else if (ContainsMessageID(ESentenceID.RMC))
                     longitude = Get(ESentenceID.RMC).As<Messages.GNSS.RMC>().Longitude.AsDecimalDegree().Value;
                else
                    return false;
            } catch (Exception e) { return false; }
            return true;
        }

        /// <summary>
        /// Query an altitude for the sequence (if available)
        /// Rule or precedence is : GGA
        /// </summary>
        /// <param name="altitude">Storage location for altitude</param>
        /// <returns>True if altitude available and could be parsed</returns>
        public bool IsAltitude(ref double altitude)
        {
            try
            {
                if (ContainsMessageID(ESentenceID.GGA))
                    altitude = Get(ESentenceID.GGA).As<Messages.GNSS.GGA>().Altitude;
                else
                    return false;
            } catch (Exception e) { return false; }
            return true;
        }

        /// <summary>
        /// Query a position (latitude and longitude) for this sequence (if available)
        /// Rule or precedence is : GGA, RMC
        /// </summary>
        /// <param name="longitude">Storage location for longitude</param>
        /// <param name="latitude">Storage location for latitude</param>
        /// <returns>True if position available and could be parsed</returns>
        public bool TryPosition(ref double longitude, ref double latitude)
        {
            // Latitude is written before longitude is tried, so on a false result latitude may
            // already be changed.
            if (IsLatitude(ref latitude) && IsLongitude(ref longitude))
                return true;
            return false;
        }

        /// <summary>
        /// Query an altitude for the sequence (if available)
        /// Rule or precedence is : GGA
        /// </summary>
        /// <param name="altitude">Storage location for altitude</param>
        /// <returns>True if altitude available and could be parsed</returns>
        public bool TryAltitude(ref double altitude)
        {
            if (IsAltitude(ref altitude))
                return true;
            return false;
        }
    }
}
