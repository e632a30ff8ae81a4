/*
 * Maps a sentence id to a new, empty IGroup whose type pairs with the message class that
 * MessageFactory.Create builds for the same id. Most ids get the generic Group<T>, with T set to
 * that message class. GSV, PSTMDRCAN, PSTMDRSENMSG, PSTMSWCONFIG and PSTMDRDBG get dedicated group
 * classes instead. The cases run in the same order and cover the same ids as
 * MessageFactory.Create, so a new sentence type needs a case in both switches. Ids with no case
 * follow MessageFactory.ThrowErrorOnNotImplementedMessageID, a static flag shared with that
 * factory, which chooses between an exception and a Group<UnknownMessage>.
 */
using System;
using drarovel.Logging;

namespace drarovel.Nmea.Messages
{
    /// <summary>
    /// Factory of sentence group of type GROUP
    /// </summary>
    internal static class GroupFactory
    {
        /// <summary>
        /// Factory of sentence group of type GROUP
        /// </summary>
        public static IGroup Create(ESentenceID id)
        {
            // Each call builds a new group, so two calls with the same id return two independent
            // objects and nothing is cached. There is no case for UNKNOWN, TXT or GBS, which
            // ESentenceIDUtils.Parse can return, so those ids always reach the default branch.
            switch (id)
            {
                #region ESentenceID.DTM
                // GNSS ids come from ESentenceIDUtils.Parse for non-proprietary talkers. For
                // example, the first field of "$GPDTM,..." splits into talker "GP" and id "DTM",
                // which matches the exact-name check there and lands here.
                case ESentenceID.DTM:
                    return new Group<Nmea.Messages.GNSS.DTM>();
                #endregion

                #region ESentenceID.GGA
                case ESentenceID.GGA:
                    // ESentenceIDUtils.Parse recognises GGA, GLL and GNS from the second letter of
                    // the id alone, so any three-letter id starting "GG" maps to GGA and reaches
                    // this case.
                    return new Group<Nmea.Messages.GNSS.GGA>();
                #endregion

                #region ESentenceID.GLL
                case ESentenceID.GLL:
                    return new Group<Nmea.Messages.GNSS.GLL>();
                #endregion

                #region ESentenceID.GNS
                case ESentenceID.GNS:
                    return new Group<Nmea.Messages.GNSS.GNS>();
                #endregion

                #region ESentenceID.GSA
                case ESentenceID.GSA:
                    // GSA, GST and GSV are told apart by the third letter only, after the
                    // second-letter tests for G, L and N have failed. For example, "GSA" has S as
                    // its second letter, fails those tests, and its third letter A selects this
                    // case.
                    return new Group<Nmea.Messages.GNSS.GSA>();
                #endregion

                #region ESentenceID.GST
                case ESentenceID.GST:
                    return new Group<Nmea.Messages.GNSS.GST>();
                #endregion

                #region ESentenceID.GSV
                case ESentenceID.GSV:
                    // Unlike the other GNSS ids, GSV gets GSVMetaGroup rather than Group<GSV>,
                    // even though MessageFactory.Create returns a plain GSV message for this id.
                    // Code that casts the returned IGroup to a specific Group<T> must handle this
                    // type separately.
                    return new Nmea.Messages.GNSS.GSVMetaGroup();
                #endregion

                #region ESentenceID.RMC
                case ESentenceID.RMC:
                    return new Group<Nmea.Messages.GNSS.RMC>();
                #endregion

                #region ESentenceID.VTG
                case ESentenceID.VTG:
                    return new Group<Nmea.Messages.GNSS.VTG>();
                #endregion

                #region ESentenceID.ZDA
                case ESentenceID.ZDA:
                    return new Group<Nmea.Messages.GNSS.ZDA>();
                #endregion

                #region ESentenceID.PSTM_KALMAN_INIT
                case ESentenceID.PSTM_KALMAN_INIT:
                    // The proprietary ids from here on are reached only when the talker parses as
                    // PSTM. ESentenceIDUtils looks up the whole first field, for example
                    // "PSTM_KALMAN_INIT", in a dictionary built from the enum member names that
                    // start with PSTM. Each sentence must therefore spell the enum member name
                    // exactly to land on its case.
                    return new Group<Nmea.Messages.ST.PSTM_KALMAN_INIT>();
                #endregion

                #region ESentenceID.PSTM3DACC
                case ESentenceID.PSTM3DACC:
                    return new Group<Nmea.Messages.ST.PSTM3DACC>();
                #endregion

                #region ESentenceID.PSTM3DGYRO
                case ESentenceID.PSTM3DGYRO:
                    return new Group<Nmea.Messages.ST.PSTM3DGYRO>();
                #endregion

                #region ESentenceID.PSTMADCDATA
                case ESentenceID.PSTMADCDATA:
                    return new Group<Nmea.Messages.ST.PSTMADCDATA>();
                #endregion

                #region ESentenceID.PSTMAGLO
                case ESentenceID.PSTMAGLO:
                    return new Group<Nmea.Messages.ST.PSTMAGLO>();
                #endregion

                #region ESentenceID.PSTMAGPS
                case ESentenceID.PSTMAGPS:
                    return new Group<Nmea.Messages.ST.PSTMAGPS>();
                #endregion

                #region ESentenceID.PSTMALMANAC
                case ESentenceID.PSTMALMANAC:
                    return new Group<Nmea.Messages.ST.PSTMALMANAC>();
                #endregion

                #region ESentenceID.PSTMANTENNASTATUS
                case ESentenceID.PSTMANTENNASTATUS:
                    return new Group<Nmea.Messages.ST.PSTMANTENNASTATUS>();
                #endregion

                #region ESentenceID.PSTMBIASDATA
                case ESentenceID.PSTMBIASDATA:
                    return new Group<Nmea.Messages.ST.PSTMBIASDATA>();
                #endregion

                #region ESentenceID.PSTMCPU
                case ESentenceID.PSTMCPU:
                    return new Group<Nmea.Messages.ST.PSTMCPU>();
                #endregion

                #region ESentenceID.PSTMDIFF
                case ESentenceID.PSTMDIFF:
                    return new Group<Nmea.Messages.ST.PSTMDIFF>();
                #endregion

                #region ESentenceID.PSTMDRAHRS
                case ESentenceID.PSTMDRAHRS:
                    // Ids whose names start with PSTMDR, from here through PSTMDRUPD plus
                    // PSTMDRDBG at the end, are the ones ESentenceIDUtils.Filter drops under NODR
                    // and keeps under NOPSTM. Renaming one of these enum members therefore changes
                    // how it is filtered.
                    return new Group<Nmea.Messages.ST.PSTMDRAHRS>();
                #endregion

                #region ESentenceID.PSTMDRCAL
                case ESentenceID.PSTMDRCAL:
                    return new Group<Nmea.Messages.ST.PSTMDRCAL>();
                #endregion

                #region ESentenceID.PSTMDRCAN
                case ESentenceID.PSTMDRCAN:
                    // PSTMDRCAN gets its own PSTMDRCANGroup rather than Group<PSTMDRCAN>. The same
                    // holds below for PSTMDRSENMSG, PSTMSWCONFIG and PSTMDRDBG, whose group class
                    // names do not follow one pattern.
                    return new Nmea.Messages.ST.PSTMDRCANGroup();
                #endregion

                #region ESentenceID.PSTMDRCOV
                case ESentenceID.PSTMDRCOV:
                    return new Group<Nmea.Messages.ST.PSTMDRCOV>();
                #endregion

                #region ESentenceID.PSTMDRDEBUG
                case ESentenceID.PSTMDRDEBUG:
                    return new Group<Nmea.Messages.ST.PSTMDRDEBUG>();
                #endregion

                #region ESentenceID.PSTMDRGPS
                case ESentenceID.PSTMDRGPS:
                    return new Group<Nmea.Messages.ST.PSTMDRGPS>();
                #endregion

                #region ESentenceID.PSTMDRMMFB
                case ESentenceID.PSTMDRMMFB:
                    return new Group<Nmea.Messages.ST.PSTMDRMMFB>();
                #endregion

                #region ESentenceID.PSTMDRNVM_READ
                case ESentenceID.PSTMDRNVM_READ:
                    return new Group<Nmea.Messages.ST.PSTMDRNVM_READ>();
                #endregion

                #region ESentenceID.PSTMDRNVM_WRITE
                case ESentenceID.PSTMDRNVM_WRITE:
                    return new Group<Nmea.Messages.ST.PSTMDRNVM_WRITE>();
                #endregion

                #region ESentenceID.PSTMDROFFSET
                case ESentenceID.PSTMDROFFSET:
                    return new Group<Nmea.Messages.ST.PSTMDROFFSET>();
                #endregion

                #region ESentenceID.PSTMDRSAM
                case ESentenceID.PSTMDRSAM:
                    return new Group<Nmea.Messages.ST.PSTMDRSAM>();
                #endregion

                #region ESentenceID.PSTMDRSENMSG
                case ESentenceID.PSTMDRSENMSG:
                    // The group class here is PSTMDRSENMSG_Group, with an underscore, unlike
                    // PSTMDRCANGroup and PSTMSWCONFIGGroup.
                    return new Nmea.Messages.ST.PSTMDRSENMSG_Group();
                #endregion

                #region ESentenceID.PSTMDRSTATE
                case ESentenceID.PSTMDRSTATE:
                    return new Group<Nmea.Messages.ST.PSTMDRSTATE>();
                #endregion

                #region ESentenceID.PSTMDRSTEP
                case ESentenceID.PSTMDRSTEP:
                    return new Group<Nmea.Messages.ST.PSTMDRSTEP>();
                #endregion

                #region ESentenceID.PSTMDRSTYPE
                case ESentenceID.PSTMDRSTYPE:
                    return new Group<Nmea.Messages.ST.PSTMDRSTYPE>();
                #endregion

                #region ESentenceID.PSTMDRTUNNEL
                case ESentenceID.PSTMDRTUNNEL:
                    return new Group<Nmea.Messages.ST.PSTMDRTUNNEL>();
                #endregion

                #region ESentenceID.PSTMDRUPD
                case ESentenceID.PSTMDRUPD:
                    return new Group<Nmea.Messages.ST.PSTMDRUPD>();
                #endregion

                #region ESentenceID.PSTMEPHEM
                case ESentenceID.PSTMEPHEM:
                    return new Group<Nmea.Messages.ST.PSTMEPHEM>();
                #endregion

                #region ESentenceID.PSTMKFCOV
                case ESentenceID.PSTMKFCOV:
                    return new Group<Nmea.Messages.ST.PSTMKFCOV>();
                #endregion

                #region ESentenceID.PSTMLOWPOWERDATA
                case ESentenceID.PSTMLOWPOWERDATA:
                    return new Group<Nmea.Messages.ST.PSTMLOWPOWERDATA>();
                #endregion

                #region ESentenceID.PSTMNOISE
                case ESentenceID.PSTMNOISE:
                    return new Group<Nmea.Messages.ST.PSTMNOISE>();
                #endregion

                #region ESentenceID.PSTMNOTCHSTATUS
                case ESentenceID.PSTMNOTCHSTATUS:
                    return new Group<Nmea.Messages.ST.PSTMNOTCHSTATUS>();
                #endregion

                #region ESentenceID.PSTMODO
                case ESentenceID.PSTMODO:
                    return new Group<Nmea.Messages.ST.PSTMODO>();
                #endregion

                #region ESentenceID.PSTMPA
                case ESentenceID.PSTMPA:
                    return new Group<Nmea.Messages.ST.PSTMPA>();
                #endregion

                #region ESentenceID.PSTMPOSHOLD
                case ESentenceID.PSTMPOSHOLD:
                    return new Group<Nmea.Messages.ST.PSTMPOSHOLD>();
                #endregion

                #region ESentenceID.PSTMPPSDATA
                case ESentenceID.PSTMPPSDATA:
                    return new Group<Nmea.Messages.ST.PSTMPPSDATA>();
                #endregion

                #region ESentenceID.PSTMPRES
                case ESentenceID.PSTMPRES:
                    return new Group<Nmea.Messages.ST.PSTMPRES>();
                #endregion

                #region ESentenceID.PSTMPV
                case ESentenceID.PSTMPV:
                    return new Group<Nmea.Messages.ST.PSTMPV>();
                #endregion

                #region ESentenceID.PSTMPVQ
                case ESentenceID.PSTMPVQ:
                    return new Group<Nmea.Messages.ST.PSTMPVQ>();
                #endregion

                #region ESentenceID.PSTMPVRAW
                case ESentenceID.PSTMPVRAW:
                    return new Group<Nmea.Messages.ST.PSTMPVRAW>();
                #endregion

                #region ESentenceID.PSTMRF
                case ESentenceID.PSTMRF:
                    return new Group<Nmea.Messages.ST.PSTMRF>();
                #endregion

                #region ESentenceID.PSTMSAT
                case ESentenceID.PSTMSAT:
                    return new Group<Nmea.Messages.ST.PSTMSAT>();
                #endregion

                #region ESentenceID.PSTMSBAS
                case ESentenceID.PSTMSBAS:
                    return new Group<Nmea.Messages.ST.PSTMSBAS>();
                #endregion

                #region ESentenceID.PSTMSBASMCH
                case ESentenceID.PSTMSBASMCH:
                    return new Group<Nmea.Messages.ST.PSTMSBASMCH>();
                #endregion

                #region ESentenceID.PSTMSWCONFIG
                case ESentenceID.PSTMSWCONFIG:
                    return new Nmea.Messages.ST.PSTMSWCONFIGGroup();
                #endregion

                #region ESentenceID.PSTMTESTRF
                case ESentenceID.PSTMTESTRF:
                    return new Group<Nmea.Messages.ST.PSTMTESTRF>();
                #endregion

                #region ESentenceID.PSTMTG
                case ESentenceID.PSTMTG:
                    return new Group<Nmea.Messages.ST.PSTMTG>();
                #endregion

                #region ESentenceID.PSTMTIM
                case ESentenceID.PSTMTIM:
                    return new Group<Nmea.Messages.ST.PSTMTIM>();
                #endregion

                #region ESentenceID.PSTMTRAIMREMOVED
                case ESentenceID.PSTMTRAIMREMOVED:
                    return new Group<Nmea.Messages.ST.PSTMTRAIMREMOVED>();
                #endregion

                #region ESentenceID.PSTMTRAIMRES
                case ESentenceID.PSTMTRAIMRES:
                    return new Group<Nmea.Messages.ST.PSTMTRAIMRES>();
                #endregion

                #region ESentenceID.PSTMTRAIMSTATUS
                case ESentenceID.PSTMTRAIMSTATUS:
                    return new Group<Nmea.Messages.ST.PSTMTRAIMSTATUS>();
                #endregion

                #region ESentenceID.PSTMTRAIMUSED
                case ESentenceID.PSTMTRAIMUSED:
                    return new Group<Nmea.Messages.ST.PSTMTRAIMUSED>();
                #endregion

                #region ESentenceID.PSTMTS
                case ESentenceID.PSTMTS:
                    // PSTMTS is one of the three ids, together with GSV and GSA, that
                    // ESentenceIDUtils.Filter removes under NOSAT.
                    return new Group<Nmea.Messages.ST.PSTMTS>();
                #endregion

                #region ESentenceID.PSTMUTC
                case ESentenceID.PSTMUTC:
                    return new Group<Nmea.Messages.ST.PSTMUTC>();
                #endregion

                #region ESentenceID.PSTMVER
                case ESentenceID.PSTMVER:
                    return new Group<Nmea.Messages.ST.PSTMVER>();
                #endregion

                #region ESentenceID.PSTMVRES
                case ESentenceID.PSTMVRES:
                    return new Group<Nmea.Messages.ST.PSTMVRES>();
                #endregion

                #region ESentenceID.PSTMDRDBG
                case ESentenceID.PSTMDRDBG:
                    // PSTMDRDBG sits after PSTMVRES rather than among the other PSTMDR cases,
                    // which has no effect on which branch runs. It also gets a dedicated
                    // PSTMDRDBG_Group.
                    return new Nmea.Messages.ST.PSTMDRDBG_Group();
                #endregion
               
                // Reached for any id without a case, including UNKNOWN. ESentenceIDUtils returns
                // UNKNOWN for unrecognised ids, for example "XYZ" in a "$GPXYZ" sentence, which
                // fails every exact-name and first-letter test.
                default:
                    // The flag lives on MessageFactory, so one setting controls both factories. It
                    // starts as false, set in MessageFactory's static constructor.
                    if (MessageFactory.ThrowErrorOnNotImplementedMessageID)
                    {
                        // This throws a plain Exception, whereas MessageFactory.Create throws
                        // NmeaException with NOT_IMPLEMENT_MSG for the same condition. A caller
                        // that catches only NmeaException will not catch this one.
                        throw new Exception("No class corresponding to this type of message");
                    }
                    else
                    {
                        // With the flag false, an id such as TXT yields a Group<UnknownMessage>.
                        // This matches the UnknownMessage that MessageFactory.Create returns for
                        // the same id.
                        return new Group<UnknownMessage>();
                    }
            }
        }
    }
}
