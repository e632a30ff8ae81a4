/*
 * Builds a placemark from a GGA position and a VTG speed and true track, and draws an arrow whose
 * length scales with DeltaTime. Data flows from the sequence's GGA (through the base's gga) and
 * the lazily cached VTG into the start point, speed, heading and end point. The base then turns
 * these into the arrow and the placemark.
 */
using System;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Gnss;

using SharpKml.Dom;
using SharpKml.Base;

using drarovel.Logging;
using drarovel.Utils;

namespace drarovel.KML
{
	internal class PlacemarkGNSS_GGA_VTG : PlacemarkGNSS
	{
		#region Placemark parameters
		VTG _vtg = null;
		/// <summary>
		/// Looked up from the sequence on first access and then cached; a sequence without VTG is
		/// rejected earlier by SequenceContainsRequiredMessages.
		/// </summary>
		protected VTG vtg
		{
			get
			{
				if (this._vtg == null)
				{
					this._vtg = this.Seq.Get(ESentenceID.VTG).As<VTG>();
				}
				return this._vtg;
			}
		}
		#endregion

		#region CONSTRUCTOR
		public PlacemarkGNSS_GGA_VTG(Sequence seq, Sequence nextseq, int fixId, bool NoFixPrintOut = false, bool SlopeGNSS = false, double SlopeTrigger = 0.0d)
			: base(seq, nextseq, fixId, NoFixPrintOut, SlopeGNSS, SlopeTrigger)
		{
		}
		#endregion CONSTRUCTOR

		#region METHODS Override
		protected override bool SequenceContainsRequiredMessages()
		{
			if (!this.Seq.ContainsMessageID(ESentenceID.VTG))
			{
				Logger.Instance.WarningFormat("Required message VTG not found in sequence #{0}.", this.Seq.Id);
				return false;
			}
			
			// VTG is checked first, then the base adds its GGA check.
			return base.SequenceContainsRequiredMessages();
		}

		protected override object GetDescriptionTemplateScope()
		{
			// Both branches use the same property names so one template fits both; only Slope
			// differs.
			if (this.SlopeGNSS != null)	
			{


				return new
				{
					FixId = this.FixId,
					FixQualityLabel = this.Seq.FixQualityLabel,
					Date = this.Seq.Date,
					Timestamp = this.Seq.Timestamp,
					Latitude = this.gga.Latitude.AsDecimalDegree().Value,
					Longitude = this.gga.Longitude.AsDecimalDegree().Value,
					Altitude = this.gga.Altitude,
					Speed = this.Speed,
					SpeedKmH = this.SpeedKmH,
					Heading = this.vtg.TMGT,
					Slope = Math.Round((double)this.SlopeGNSS, 2).ToString(),

					Sats = this.USR.Sats,
					Constellation = this.USR.Constellation,
					SatsInView = this.USR.CSO.SatNb,
					AvgTrk = this.USR.CSO.CN0_Average,
					TrackedNb = this.USR.CSO.SatTracked,
					AvgTracked = this.USR.CSO.CN0_AVerage_tracked,

					VRes = this.USR.CSO.Vres,
					PRes = this.USR.CSO.Pres

				};
			
			} 
			else 
			{ 

				return new
				{
					FixId = this.FixId,
					FixQualityLabel = this.Seq.FixQualityLabel,
					Date = this.Seq.Date,
					Timestamp = this.Seq.Timestamp,
					Latitude = this.gga.Latitude.AsDecimalDegree().Value,
					Longitude = this.gga.Longitude.AsDecimalDegree().Value,
					Altitude = this.gga.Altitude,
					Speed = this.Speed,
					SpeedKmH = this.SpeedKmH,
					Heading = this.vtg.TMGT,
					Slope = "-",

					Sats = this.USR.Sats,
					Constellation = this.USR.Constellation,
					SatsInView = this.USR.CSO.SatNb,
					AvgTrk = this.USR.CSO.CN0_Average,
					TrackedNb = this.USR.CSO.SatTracked,
					AvgTracked = this.USR.CSO.CN0_AVerage_tracked,

					VRes = this.USR.CSO.Vres,
					PRes = this.USR.CSO.Pres
				};
			}
		}

		protected override void ComputeMToLon()
		{
			// Longitude degrees shrink with cos(latitude), so each metre spans more of them: at
			// 60° latitude this doubles M_TO_LAT.
			M_to_lon = M_TO_LAT / Math.Cos(MathHelpers.DegreesToRadians(gga.Latitude.AsDecimalDegree().Value));
		}

		protected override void ComputeStartPoint()
		{
			 PStart = new Vector(
				gga.Latitude.AsDecimalDegree().Value,
				gga.Longitude.AsDecimalDegree().Value,
                gga.Altitude
			);
		}

		protected override void ComputeEndPoint()
		{
			double _dtms = this.DeltaTime();

			// A negative interval falls back to 1000 ms, so the arrow shows one second of travel.
			if (_dtms < 0)
				_dtms = 1000;

			// Speed in m/s times seconds gives metres, split into north (cos) and east (sin) of
			// the track; for example 2 m/s, 500 ms and track 90° give about 0 m north and 1 m
			// east.
			PEnd = new Vector(
				PStart.Latitude + (vtg.SoGMPS * (_dtms/1000) * Math.Cos(MathHelpers.DegreesToRadians(vtg.TMGT)) * M_TO_LAT),
				PStart.Longitude + (vtg.SoGMPS * (_dtms/1000) * Math.Sin(MathHelpers.DegreesToRadians(vtg.TMGT)) * M_to_lon),
				gga.Altitude);
		}

		protected override void ComputeSpeedAndHeading()
		{
			this.Speed = vtg.SoGMPS;
			// Radians, for the arrow-tip math in the base.
			TrueHeading = MathHelpers.DegreesToRadians(vtg.TMGT);
		}

		protected override void SetColorSchemeIndex(int ColorScheme)
		{
			// Writes a static shared by all PlacemarkGNSS instances, so each call replaces the
			// value for every instance.
			PlacemarkGNSS.ColorSchemeIndex = ColorScheme;
		}
		#endregion METHODS Override

	}
}
