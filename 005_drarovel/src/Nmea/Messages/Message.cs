using System;
using System.Linq;
using System.Text;
using drarovel.Gnss;

namespace drarovel.Nmea.Messages
{
    /// <summary>
    /// Base Nmea sentence
    /// </summary>
    public abstract class Message : IMessage
    {
        #region Public methods

        /// <summary>
        /// Get addtional information (about the sentence) on a line
        /// </summary>
        public uint Line
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the id talker
        /// </summary>
        public ETalkerID TalkerId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the sentence ID (GSA, GGA, etc...)
        /// </summary>
        public ESentenceID SentenceId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Parse a raw line of a NMEA file and create a NmeaFrame object
        /// </summary>
        public static IMessage Parse(uint line, string raw)
        {
            //line is empty or null
            if (raw == null || raw.Length == 0)
            {
                // An empty or null line returns null rather than throwing, so callers must check
                // the result before use.
                return null;
            }

            //missing $ symbol
            if (raw[0] != '$')
            {
                throw new NmeaException(NmeaException.ErrorCode.MISSING_DOLLAR);
            }

            //extract and check checksum if parsing is in strict mode
            string Checksum;
            // The checksum has to be stripped first. Otherwise the '*hh' tail would become part of
            // the last field after the split.
            raw = ExtractChecksum(raw, out Checksum);
            // The CRC is checked over the text between '$' and '*'. Any bad or missing checksum
            // throws here, before any field parsing.
            CheckCRC(raw, Checksum);

            //split the sentence
            string[] pieces = raw.Split
                (
                    new char[]
            {
                ','
            }
                );

            //detect the talker id
            ETalkerID talker_id = ETalkerIDUtils.Parse(pieces[0].Substring(1, 2), pieces[0].Substring(1));
            //detect the sentence
            ESentenceID sentence_id = ESentenceIDUtils.Parse(talker_id, pieces[0].Substring(3), pieces[0].Substring(1));

            //create an empty parser
            Message message = (Message)MessageFactory.Create(sentence_id);
            // These header fields are set before Parse is called, so a subclass's Parse can read
            // them.
            message.TalkerId = talker_id;
            message.SentenceId = sentence_id;
            message.Line = line;

            //request it to parse the message
            try
            {
                message.Parse(pieces);
            }
            catch (NotImplementedException)
            {
                // NotImplementedException is swallowed by default, since
                // IgnoreNotImplementedMessage starts true. The message is then returned with only
                // its header fields set.
                if (!IgnoreNotImplementedMessage)
                {
                    throw;
                }
                Logging.Logger.Instance.WarningFormat("Parsing not implemented for message {0}", sentence_id.ToString());
            }
            return message;
        }

        public virtual void Parse(string[] pieces) { throw new NotImplementedException(); }

        /// <summary>
        /// XOR of every character after an optional leading '$'. For example, "AB" gives 0x41 ^
        /// 0x42 = 0x03. Null or empty input gives 0.
        /// </summary>
        public static byte CalculateCRC(string raw)
        {
            byte crc = 0;
            int i = 0;
            if (raw == null || raw.Length == 0)
            {
                return crc;
            }

            if (raw[0] == '$')
            {
                i = 1;
            }

            while (i < raw.Length)
            {
                // Convert.ToByte throws OverflowException for any character above 255.
                crc ^= Convert.ToByte(raw[i++]);
            }

            return crc;
        }

        /// <summary>
        /// Convert this object to a nmea trame
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // An UnknownMessage writes back the id text it was read with, because the enum value
            // UNKNOWN carries no name to print.
            if ((SentenceId == ESentenceID.UNKNOWN) && (this is UnknownMessage))
            {              
                builder.AppendFormat("{0}", ((UnknownMessage)this).SentenceIDStr);
            }
            else if (TalkerId == ETalkerID.PSTM)
            {
                // The PSTM enum names already include the "PSTM" prefix, so writing the talker too
                // would double it.
                builder.AppendFormat("{0}", this.SentenceId.ToString());
            }
            else
            {
                builder.AppendFormat("{0}{1}", this.TalkerId.ToString(), this.SentenceId.ToString());
            }

            object[] parameters = GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                // Invariant culture keeps decimal points as '.' whatever the machine locale is.
                builder.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, ",{0}", parameters[i]));
            }
            
            string str_to_send = builder.ToString();
            // The CRC is computed without the '$', matching what CheckCRC verifies on input. The
            // result looks like "$GPGGA,...*hh" with two upper-case hex digits.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "${0}*{1:X2}", str_to_send, CalculateCRC(str_to_send));
        }


        public abstract object[] GetParameters();
        #endregion

        #region Public Parsing setting
        /// <summary>
        /// Ignored message which have no implemented parsing method
        /// </summary>
        public static bool IgnoreNotImplementedMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Do not throw exception if no CRC found
        /// </summary>
        public static bool IgnoreMissingChecksum
        {
            get;
            set;
        }

        /// <summary>
        /// Do not throw exception if bad CRC validation
        /// </summary>
        public static bool IgnoreInvalidChecksum
        {
            get;
            set;
        }

        static Message()
        {
            // These defaults mean parsing is strict about checksums but tolerant of message types
            // whose parsing is not written.
            IgnoreNotImplementedMessage = true;
            IgnoreMissingChecksum = false;
            IgnoreInvalidChecksum = false;
        }
        #endregion

        #region Public Casting method
        /// <summary>
        /// Down cast this message to the appropriate message
        /// </summary>
        public virtual MessageClass As<MessageClass>()
            where MessageClass : class, IMessage, new()
        {
            // This is a plain type test. It fails when the message is an UnknownMessage produced
            // because its id had no class.
            if (this is MessageClass)
            {
                return (this as MessageClass);
            }

            throw new InvalidCastException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Message is not a {0} message but a {1}.",
                typeof(MessageClass).Name,
                GetType().Name));
        }

        /// <summary>
        /// Does the sentence has a timestamp
        /// </summary>
        public virtual bool ContainsTimestamp
        {
            get
            {
                // Subclasses that carry a time override this and Timestamp together. The base
                // getter and setter throw.
                return false;
            }
        }

        /// <summary>
        /// Get the timestamp of the sentence
        /// </summary>
        public virtual GnssTimestamp Timestamp
        {
            get
            {
                throw new InvalidOperationException("Message doesn't contains Timestamp.");
            }
            set
            {
                throw new InvalidOperationException("Message doesn't contains Timestamp.");
            }
        }

        /// <summary>
        /// Does the sentence has a GPS date.
        /// Only GPS date are supported (no GLONAS, Galileo, ...)
        /// </summary>
        public virtual bool ContainsDate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Get the GPS date of the sentence.
        /// Only GPS date are supported (no GLONAS, Galileo, ...)
        /// </summary>
        public virtual GnssDate Date
        {
            get
            {
                throw new InvalidOperationException("Message doesn't contains Date.");
            }
            set
            {
                throw new InvalidOperationException("Message doesn't contains Date.");
            }
        }
        #endregion

        #region Private data & methods
        // Auto incremental id for each nmea message
        private static ulong _NextMessageId = 0;

        // Auto incremental id for each nmea message
        private readonly ulong _MsgId;

        /// <summary>
        /// Auto incremental id for each nmea message
        /// Simplify message comparison when custom comparison operator == is used
        /// </summary>
        public ulong MsgId
        {
            get
            {
                return _MsgId;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected Message()
            : base()
        {
            // ensure we can have multiple instance of a sentence
            _MsgId = _NextMessageId++;

            this.TalkerId = ETalkerID.UNKNOWN;
            this.SentenceId = ESentenceID.UNKNOWN;
            this.Line = 0;
        }



        /// <summary>
        /// Extract, check if exists and decode the checksum at the end of the frame
        /// </summary>
        /// <param name="raw">Raw sentence</param>
        /// <param name="checksum">Checksum</param>
        private static string ExtractChecksum(string raw, out string checksum)
        {
            //split the raw string to extract contents and checksum
            string[] tt = raw.Split(new char[] { '*' });
            // Only the part right after the first '*' is taken as the checksum. Anything after a
            // second '*' is dropped.
            if (tt.Length > 1)
            {
                checksum = tt[1];
                return tt[0];
            }
            else
            {
                if (!IgnoreMissingChecksum)
                {
                    throw new NmeaException(NmeaException.ErrorCode.MISSING_CHECKSUM);
                }
                else
                {
                    // we didn't find a checksum in message, 
                    // return the computed checksum of the sentence
                    // so the check below accepts it
                    // whatever the invalid checksum setting
                    checksum = CalculateCRC(raw).ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
                    return raw;
                }
            }
        }

        /// <summary>
        /// Check the CRC of the nmea frame
        /// </summary>
        /// <param name="raw">Nmea frame</param>
        /// <param name="checksum">CRC in hexadecimal format</param>
        private static void CheckCRC(string raw, string checksum)
        {
            byte crc_decoded;
            // HexNumber allows leading and trailing white space, so a trailing "\r\n" after the
            // two digits still parses.
            if (Byte.TryParse(checksum, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out crc_decoded))
            {
                //calcul checksum
                byte crc = CalculateCRC(raw);

                //if not ignored, check
                if (!IgnoreInvalidChecksum)
                {
                    if (crc != crc_decoded)
                    {
                        throw new NmeaException(NmeaException.ErrorCode.CHECKSUM_MISMATCH);
                    }
                }
            }
            else
            {
                if (!IgnoreInvalidChecksum)
                {
                    // A checksum that is not hex, or is longer than one byte (such as "1FF"), is
                    // reported as a format error rather than a mismatch.
                    throw new NmeaException(NmeaException.ErrorCode.CHECKSUM_BAD_FORMAT);
                }
            }
        }
        #endregion
    }
}
