/*
 * Builds an empty message object for a sentence id, one new instance per call, which Message.Parse
 * then fills from the split fields of a raw line. Message.Parse sets TalkerId, SentenceId and Line
 * on the returned object first, and only then calls its Parse(pieces), so every class here is
 * created with no arguments. Ids without a case become an UnknownMessage or an NmeaException,
 * depending on ThrowErrorOnNotImplementedMessageID. That is a process-wide static flag that
 * GroupFactory also reads. The switch matches GroupFactory.Create case for case, and the two must
 * change together.
 */
using drarovel.Logging;

namespace drarovel.Nmea.Messages
{
    /// <summary>
    /// Factory of sentence of type SENTENCE
    /// </summary>
    public static class MessageFactory
    {
        /// <summary>
        /// Static and settable, so a change applies to every later Create call in the process and
        /// to GroupFactory.Create as well.
        /// </summary>
        public static bool ThrowErrorOnNotImplementedMessageID
        {
            get;
            set;
        }

        /// <summary>
        /// Runs once before MessageFactory is first used. Setting the flag to false means unmatched
        /// ids are tolerated by default, so a file with unrecognised sentences yields
        /// UnknownMessage objects rather than stopping at the first one.
        /// </summary>
        static MessageFactory()
        {
            ThrowErrorOnNotImplementedMessageID = false;
        }

        /// <summary>
        /// Create a new sentence associated to the specified sentence id
        /// </summary>
        public static IMessage Create(ESentenceID id)
        {
            // Message.Parse casts the result to Message with a direct cast. Any class returned
            // here must derive from Message, or that call throws InvalidCastException before
            // TalkerId, SentenceId or Line is set.
            switch (id)
            {
                #region ESentenceID.DTM
                case ESentenceID.DTM:
                    return new Nmea.Messages.GNSS.DTM();
                #endregion

                #region ESentenceID.GGA
                // For "$GPGGA,...", the first field gives talker GP from "GP" and id GGA from
                // "GGA". Message.Parse gets a new GGA here, tags it with the line number and
                // talker, then calls its Parse with all comma-separated fields, the first one
                // included and the checksum already stripped.
                case ESentenceID.GGA:
                    return new Nmea.Messages.GNSS.GGA();
                #endregion

                #region ESentenceID.GLL
                case ESentenceID.GLL:
                    return new Nmea.Messages.GNSS.GLL();
                #endregion

                #region ESentenceID.GNS
                case ESentenceID.GNS:
                    return new Nmea.Messages.GNSS.GNS();
                #endregion

                #region ESentenceID.GSA
                case ESentenceID.GSA:
                    return new Nmea.Messages.GNSS.GSA();
                #endregion

                #region ESentenceID.GST
                case ESentenceID.GST:
                    return new Nmea.Messages.GNSS.GST();
                #endregion

                #region ESentenceID.GSV
                case ESentenceID.GSV:
                    // GSV returns a single GSV message here. GroupFactory pairs this id with
                    // GSVMetaGroup instead of Group<GSV>.
                    return new Nmea.Messages.GNSS.GSV();
                #endregion

                #region ESentenceID.RMC
                case ESentenceID.RMC:
                    return new Nmea.Messages.GNSS.RMC();
                #endregion

                #region ESentenceID.VTG
                case ESentenceID.VTG:
                    return new Nmea.Messages.GNSS.VTG();
                #endregion

                #region ESentenceID.ZDA
                case ESentenceID.ZDA:
                    return new Nmea.Messages.GNSS.ZDA();
                #endregion

                #region ESentenceID.PSTM_KALMAN_INIT
                case ESentenceID.PSTM_KALMAN_INIT:
                    // This id keeps its underscore because the proprietary lookup uses the enum
                    // member name as written, so a sentence must spell "PSTM_KALMAN_INIT" the same
                    // way to reach this case.
                    return new Nmea.Messages.ST.PSTM_KALMAN_INIT();
                #endregion

                #region ESentenceID.PSTM3DACC
                case ESentenceID.PSTM3DACC:
                    return new Nmea.Messages.ST.PSTM3DACC();
                #endregion

                #region ESentenceID.PSTM3DGYRO
                case ESentenceID.PSTM3DGYRO:
                    return new Nmea.Messages.ST.PSTM3DGYRO();
                #endregion

                #region ESentenceID.PSTMADCDATA
                case ESentenceID.PSTMADCDATA:
                    return new Nmea.Messages.ST.PSTMADCDATA();
                #endregion

                #region ESentenceID.PSTMAGLO
                case ESentenceID.PSTMAGLO:
                    return new Nmea.Messages.ST.PSTMAGLO();
                #endregion

                #region ESentenceID.PSTMAGPS
                case ESentenceID.PSTMAGPS:
                    return new Nmea.Messages.ST.PSTMAGPS();
                #endregion

                #region ESentenceID.PSTMALMANAC
                case ESentenceID.PSTMALMANAC:
                    return new Nmea.Messages.ST.PSTMALMANAC();
                #endregion

                #region ESentenceID.PSTMANTENNASTATUS
                case ESentenceID.PSTMANTENNASTATUS:
                    return new Nmea.Messages.ST.PSTMANTENNASTATUS();
                #endregion

                #region ESentenceID.PSTMBIASDATA
                case ESentenceID.PSTMBIASDATA:
                    return new Nmea.Messages.ST.PSTMBIASDATA();
                #endregion

                #region ESentenceID.PSTMCPU
                case ESentenceID.PSTMCPU:
                    return new Nmea.Messages.ST.PSTMCPU();
                #endregion

                #region ESentenceID.PSTMDIFF
                case ESentenceID.PSTMDIFF:
                    return new Nmea.Messages.ST.PSTMDIFF();
                #endregion

                #region ESentenceID.PSTMDRAHRS
                case ESentenceID.PSTMDRAHRS:
                    return new Nmea.Messages.ST.PSTMDRAHRS();
                #endregion

                #region ESentenceID.PSTMDRCAL
                case ESentenceID.PSTMDRCAL:
                    return new Nmea.Messages.ST.PSTMDRCAL();
                #endregion

                #region ESentenceID.PSTMDRCAN
                case ESentenceID.PSTMDRCAN:
                    // PSTMDRCAN creates a plain message, while GroupFactory uses a dedicated
                    // PSTMDRCANGroup for this id. GroupFactory does the same for PSTMDRSENMSG,
                    // PSTMSWCONFIG and PSTMDRDBG.
                    return new Nmea.Messages.ST.PSTMDRCAN();
                #endregion

                #region ESentenceID.PSTMDRCOV
                case ESentenceID.PSTMDRCOV:
                    return new Nmea.Messages.ST.PSTMDRCOV();
                #endregion

                #region ESentenceID.PSTMDRDEBUG
                case ESentenceID.PSTMDRDEBUG:
                    return new Nmea.Messages.ST.PSTMDRDEBUG();
                #endregion

                #region ESentenceID.PSTMDRGPS
                case ESentenceID.PSTMDRGPS:
                    return new Nmea.Messages.ST.PSTMDRGPS();
                #endregion

                #region ESentenceID.PSTMDRMMFB
                case ESentenceID.PSTMDRMMFB:
                    return new Nmea.Messages.ST.PSTMDRMMFB();
                #endregion

                #region ESentenceID.PSTMDRNVM_READ
                case ESentenceID.PSTMDRNVM_READ:
                    return new Nmea.Messages.ST.PSTMDRNVM_READ();
                #endregion

                #region ESentenceID.PSTMDRNVM_WRITE
                case ESentenceID.PSTMDRNVM_WRITE:
                    return new Nmea.Messages.ST.PSTMDRNVM_WRITE();
                #endregion

                #region ESentenceID.PSTMDROFFSET
                case ESentenceID.PSTMDROFFSET:
                    return new Nmea.Messages.ST.PSTMDROFFSET();
                #endregion

                #region ESentenceID.PSTMDRSAM
                case ESentenceID.PSTMDRSAM:
                    return new Nmea.Messages.ST.PSTMDRSAM();
                #endregion

                #region ESentenceID.PSTMDRSENMSG
                case ESentenceID.PSTMDRSENMSG:
                    return new Nmea.Messages.ST.PSTMDRSENMSG();
                #endregion

                #region ESentenceID.PSTMDRSTATE
                case ESentenceID.PSTMDRSTATE:
                    return new Nmea.Messages.ST.PSTMDRSTATE();
                #endregion

                #region ESentenceID.PSTMDRSTEP
                case ESentenceID.PSTMDRSTEP:
                    return new Nmea.Messages.ST.PSTMDRSTEP();
                #endregion

                #region ESentenceID.PSTMDRSTYPE
                case ESentenceID.PSTMDRSTYPE:
                    return new Nmea.Messages.ST.PSTMDRSTYPE();
                #endregion

                #region ESentenceID.PSTMDRTUNNEL
                case ESentenceID.PSTMDRTUNNEL:
                    return new Nmea.Messages.ST.PSTMDRTUNNEL();
                #endregion

                #region ESentenceID.PSTMDRUPD
                case ESentenceID.PSTMDRUPD:
                    return new Nmea.Messages.ST.PSTMDRUPD();
                #endregion

                #region ESentenceID.PSTMEPHEM
                case ESentenceID.PSTMEPHEM:
                    return new Nmea.Messages.ST.PSTMEPHEM();
                #endregion

                #region ESentenceID.PSTMKFCOV
                case ESentenceID.PSTMKFCOV:
                    return new Nmea.Messages.ST.PSTMKFCOV();
                #endregion

                #region ESentenceID.PSTMLOWPOWERDATA
                case ESentenceID.PSTMLOWPOWERDATA:
                    return new Nmea.Messages.ST.PSTMLOWPOWERDATA();
                #endregion

                #region ESentenceID.PSTMNOISE
                case ESentenceID.PSTMNOISE:
                    return new Nmea.Messages.ST.PSTMNOISE();
                #endregion

                #region ESentenceID.PSTMNOTCHSTATUS
                case ESentenceID.PSTMNOTCHSTATUS:
                    return new Nmea.Messages.ST.PSTMNOTCHSTATUS();
                #endregion

                #region ESentenceID.PSTMODO
                case ESentenceID.PSTMODO:
                    return new Nmea.Messages.ST.PSTMODO();
                #endregion

                #region ESentenceID.PSTMPA
                case ESentenceID.PSTMPA:
                    return new Nmea.Messages.ST.PSTMPA();
                #endregion

                #region ESentenceID.PSTMPOSHOLD
                case ESentenceID.PSTMPOSHOLD:
                    return new Nmea.Messages.ST.PSTMPOSHOLD();
                #endregion

                #region ESentenceID.PSTMPPSDATA
                case ESentenceID.PSTMPPSDATA:
                    return new Nmea.Messages.ST.PSTMPPSDATA();
                #endregion

                #region ESentenceID.PSTMPRES
                case ESentenceID.PSTMPRES:
                    return new Nmea.Messages.ST.PSTMPRES();
                #endregion

                #region ESentenceID.PSTMPV
                case ESentenceID.PSTMPV:
                    return new Nmea.Messages.ST.PSTMPV();
                #endregion

                #region ESentenceID.PSTMPVQ
                case ESentenceID.PSTMPVQ:
                    return new Nmea.Messages.ST.PSTMPVQ();
                #endregion

                #region ESentenceID.PSTMPVRAW
                case ESentenceID.PSTMPVRAW:
                    return new Nmea.Messages.ST.PSTMPVRAW();
                #endregion

                #region ESentenceID.PSTMRF
                case ESentenceID.PSTMRF:
                    return new Nmea.Messages.ST.PSTMRF();
                #endregion

                #region ESentenceID.PSTMSAT
                case ESentenceID.PSTMSAT:
                    return new Nmea.Messages.ST.PSTMSAT();
                #endregion

                #region ESentenceID.PSTMSBAS
                case ESentenceID.PSTMSBAS:
                    return new Nmea.Messages.ST.PSTMSBAS();
                #endregion

                #region ESentenceID.PSTMSBASMCH
                case ESentenceID.PSTMSBASMCH:
                    return new Nmea.Messages.ST.PSTMSBASMCH();
                #endregion

                #region ESentenceID.PSTMSWCONFIG
                case ESentenceID.PSTMSWCONFIG:
                    return new Nmea.Messages.ST.PSTMSWCONFIG();
                #endregion

                #region ESentenceID.PSTMTESTRF
                case ESentenceID.PSTMTESTRF:
                    return new Nmea.Messages.ST.PSTMTESTRF();
                #endregion

                #region ESentenceID.PSTMTG
                case ESentenceID.PSTMTG:
                    return new Nmea.Messages.ST.PSTMTG();
                #endregion

                #region ESentenceID.PSTMTIM
                case ESentenceID.PSTMTIM:
                    return new Nmea.Messages.ST.PSTMTIM();
                #endregion

                #region ESentenceID.PSTMTRAIMREMOVED
                case ESentenceID.PSTMTRAIMREMOVED:
                    return new Nmea.Messages.ST.PSTMTRAIMREMOVED();
                #endregion

                #region ESentenceID.PSTMTRAIMRES
                case ESentenceID.PSTMTRAIMRES:
                    return new Nmea.Messages.ST.PSTMTRAIMRES();
                #endregion

                #region ESentenceID.PSTMTRAIMSTATUS
                case ESentenceID.PSTMTRAIMSTATUS:
                    return new Nmea.Messages.ST.PSTMTRAIMSTATUS();
                #endregion

                #region ESentenceID.PSTMTRAIMUSED
                case ESentenceID.PSTMTRAIMUSED:
                    return new Nmea.Messages.ST.PSTMTRAIMUSED();
                #endregion

                #region ESentenceID.PSTMTS
                case ESentenceID.PSTMTS:
                    // For "$PSTMTS,...", the talker is PSTM because the first four characters
                    // after '$' are "PSTM". The full text "PSTMTS" is then found directly in the
                    // table of PSTM enum names, giving this id and a new PSTMTS.
                    return new Nmea.Messages.ST.PSTMTS();
                #endregion

                #region ESentenceID.PSTMUTC
                case ESentenceID.PSTMUTC:
                    return new Nmea.Messages.ST.PSTMUTC();
                #endregion

                #region ESentenceID.PSTMVER
                case ESentenceID.PSTMVER:
                    return new Nmea.Messages.ST.PSTMVER();
                #endregion

                #region ESentenceID.PSTMVRES
                case ESentenceID.PSTMVRES:
                    return new Nmea.Messages.ST.PSTMVRES();
                #endregion

                #region ESentenceID.PSTMDRDBG
                case ESentenceID.PSTMDRDBG:
                    // PSTMDRDBG is listed last, after PSTMVRES, but case order has no effect on
                    // which branch runs.
                    return new Nmea.Messages.ST.PSTMDRDBG();
                #endregion

                // Reached for UNKNOWN and for parsed ids with no class here, such as TXT and GBS.
                // ESentenceIDUtils.Parse returns TXT for the id "TXT", and GBS for a G id whose
                // second and third letters are B and S.
                default:
                    if (ThrowErrorOnNotImplementedMessageID)
                    {
                        // The exception carries the id, so the caller can tell which sentence type
                        // had no class. It leaves Message.Parse before any field is parsed,
                        // because Create runs before Parse(pieces) and outside the try block that
                        // handles NotImplementedException.
                        throw new NmeaException(NmeaException.ErrorCode.NOT_IMPLEMENT_MSG, id);
                    }
                    else
                    {
                        // Message.Parse then sets SentenceId on this object to the parsed id,
                        // UNKNOWN for an unrecognised name, and still calls its Parse(pieces). A
                        // NotImplementedException from that call is logged and swallowed while
                        // Message.IgnoreNotImplementedMessage keeps its default of true.
                        return new UnknownMessage();
                    }
            }
        }
    }
}
