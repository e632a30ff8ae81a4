/*
 * Builds a GNSS placemark whose position and velocity come from the PSTMDRGPS message of the
 * sequence rather than from GGA. It checks that this message is present before the base checks
 * run, takes the start point from its latitude and longitude, and shifts it by the north and east
 * velocities to get the end point. Speed and heading come from the same velocities, while the
 * altitude in the description still comes from GGA.
 */
using drarovel.Gnss;
using drarovel.Logging;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using SharpKml.Base;
using System;

namespace drarovel.KML
{
    internal class PlacemarkGNSS_DRGPS : PlacemarkGNSS
    {
        private PSTMDRGPS _drgps;

        /// <summary>
        /// Parsed PSTMDRGPS message of this sequence, fetched on first use and then cached.
        /// </summary>
        protected PSTMDRGPS drgps
        {
            get
            {
                if (_drgps == null)
                {
                    _drgps = Seq.Get(ESentenceID.PSTMDRGPS).As<PSTMDRGPS>();
                }
                return _drgps;
            }
        }

        public PlacemarkGNSS_DRGPS(Nmea.Sequence seq, Nmea.Sequence nextseq, int fixId, bool nofixprintout = false, bool SlopeGNSS = false, double SlopeTrigger = 0d)
            : base(seq, nextseq, fixId, nofixprintout, SlopeGNSS, SlopeTrigger)
        {
        }

        /// <summary>
        /// Logs a warning and rejects the sequence when PSTMDRGPS is missing, so the base checks
        /// run only when it is present.
        /// </summary>
        protected override bool SequenceContainsRequiredMessages()
        {
            if (!Seq.ContainsMessageID(ESentenceID.PSTMDRGPS))
            {
                Logger.Instance.WarningFormat("Required message PSTMDRGPS not found in sequence #{0}.", Seq.Id);
                return false;
            }
            return base.SequenceContainsRequiredMessages();
        }
        protected override void ComputeStartPoint()
        {
            PStart = new Vector(drgps.Latitude.AsDecimalDegree().Value, drgps.Longitude.AsDecimalDegree().Value);
        }

        /// <summary>
        /// The end point is the start shifted by the north velocity times the latitude factor and
        /// the east velocity times the longitude factor, so the drawn line points along the
        /// direction of travel.
        /// </summary>
        protected override void ComputeEndPoint()
        {
            PEnd = new Vector(PStart.Latitude + drgps.NorthVelocity * M_TO_LAT,
                              PStart.Longitude + drgps.EastVelocity * M_to_lon);
        }

        /// <summary>
        /// Degrees of longitude per metre grow with latitude: the latitude factor divided by
        /// cos(latitude), so at 60 degrees, where cos is 0.5, it is twice the latitude factor.
        /// </summary>
        protected override void ComputeMToLon()
        {
            M_to_lon = M_TO_LAT / Math.Cos(SharpKml.Base.MathHelpers.DegreesToRadians(drgps.Latitude.AsDecimalDegree().Value));
        }

        /// <summary>
        /// Heading is atan2(east, north) in radians, measured from north toward east; speed is the
        /// vector length, so for example north 3 and east 4 give a speed of 5 and a heading of
        /// about 0.93 rad.
        /// </summary>
        protected override void ComputeSpeedAndHeading()
        {
            TrueHeading = Math.Atan2(drgps.EastVelocity, drgps.NorthVelocity);
            Speed = Math.Sqrt(Math.Pow(drgps.NorthVelocity, 2) + Math.Pow(drgps.EastVelocity, 2));
        }

        /// <summary>
        /// The two scopes differ only in Slope: the angle rounded to two decimals as text when the
        /// base has computed one, otherwise a dash; heading is recomputed in degrees from the same
        /// velocities.
        /// </summary>
        protected override object GetDescriptionTemplateScope()
        {
            if (SlopeGNSS != null)
            {
                return new
                {
                    FixId = FixId,
                    FixQuality = Seq.FixQualityLabel,

                    SeqDate = Seq.Date,
                    SeqTime = Seq.Timestamp,

                    Latitude = drgps.Latitude.AsDecimalDegree().Value,
                    Longitude = drgps.Longitude.AsDecimalDegree().Value,
                    Altitude = gga.Altitude,

                    Speed = Speed,
                    SpeedKmH = SpeedKmH,
                    Heading = SharpKml.Base.MathHelpers.RadiansToDegrees(Math.Atan2(drgps.EastVelocity, drgps.NorthVelocity)),

                    Slope = Math.Round((double)SlopeGNSS, 2).ToString(),

                    Satellites = USR.Sats,
                    Constellations = USR.Constellation,
                    CSO_SatNb = USR.CSO.SatNb,
                    CSO_CN0_Average = USR.CSO.CN0_Average,
                    CSO_SatTracked = USR.CSO.SatTracked,
                    CSO_CN0_AVerage_tracked = USR.CSO.CN0_AVerage_tracked,
                    CSO_Vres = USR.CSO.Vres,
                    CSO_Pres = USR.CSO.Pres
                };
            }
            else
            {
                return new
                {
                    FixId = FixId,
                    FixQuality = Seq.FixQualityLabel,

                    SeqDate = Seq.Date,
                    SeqTime = Seq.Timestamp,

                    Latitude = drgps.Latitude.AsDecimalDegree().Value,
                    Longitude = drgps.Longitude.AsDecimalDegree().Value,
                    Altitude = gga.Altitude,

                    Speed = Speed,
                    SpeedKmH = SpeedKmH,
                    Heading = SharpKml.Base.MathHelpers.RadiansToDegrees(Math.Atan2(drgps.EastVelocity, drgps.NorthVelocity)),

                    Slope = "-",

                    Satellites = USR.Sats,
                    Constellations = USR.Constellation,
                    CSO_SatNb = USR.CSO.SatNb,
                    CSO_CN0_Average = USR.CSO.CN0_Average,
                    CSO_SatTracked = USR.CSO.SatTracked,
                    CSO_CN0_AVerage_tracked = USR.CSO.CN0_AVerage_tracked,
                    CSO_Vres = USR.CSO.Vres,
                    CSO_Pres = USR.CSO.Pres
                };
            }
        }
    }
}
