/*
 * Builds a placemark from the PSTMPVRAW sentence, which carries a position plus north, east and
 * vertical velocity. Speed and heading come from the horizontal velocity parts, and the arrow
 * spans one second of travel at that speed. The static constructor builds one shared set of
 * styles: a moving style map with a circle icon and a stop style map with a square icon. Each map
 * pairs a normal and a highlight style by id. AddStylesToKml must put these in the document so
 * that the "#id" links returned by GetPlacemarkStyleUri resolve.
 */
using System;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Gnss;

using SharpKml.Dom;
using SharpKml.Base;

using drarovel.Logging;
using drarovel.Properties;


namespace drarovel.KML
{
	internal class PlacemarkLMS : GenericPlacemark
	{
		#region STATIC STYLE
		/// <summary>
		/// The label and line style objects are shared by the moving and stop styles; normal labels
		/// have scale 0, so names show only on highlight.
		/// </summary>
		private static void InitStyle()
		{
			Color32 normalColor = new Color32(255, 0, 255, 170);
			Color32 highlightColor = new Color32(255, 127, 255, 255);

			var normalLabelStyle = new LabelStyle { Color = normalColor, Scale = 0 };
			var highlightLabelStyle = new LabelStyle { Color = highlightColor, Scale = 0.8 };

			var normalLineStyle = new LineStyle { Color = normalColor, Width = 4 };
			var highlightLineStyle = new LineStyle { Color = highlightColor, Width = 8 };

			// NORMAL
			NormalStyle = new SharpKml.Dom.Style();
			NormalStyle.Id = "STYLE_LMS_NORMAL_0";
			NormalStyle.Label = normalLabelStyle;
			NormalStyle.Line = normalLineStyle;
			NormalStyle.Icon = new SharpKml.Dom.IconStyle();
			NormalStyle.Icon.Icon = GenericPlacemark.CircleIcon;
			NormalStyle.Icon.Scale = 0.2;
			NormalStyle.Icon.Color = normalColor;

			// HIGHLIGHT
			HighlightStyle = new SharpKml.Dom.Style();
			HighlightStyle.Id = "STYLE_LMS_HIGHLIGHT_0";
			HighlightStyle.Label = highlightLabelStyle;
			HighlightStyle.Line = highlightLineStyle;
			HighlightStyle.Icon = new SharpKml.Dom.IconStyle();
			HighlightStyle.Icon.Icon = GenericPlacemark.CircleIcon;
			HighlightStyle.Icon.Scale = 0.7;
			HighlightStyle.Icon.Color = highlightColor;

			// STYLEMAP
			StyleMap = new StyleMapCollection();
			StyleMap.Id = "STYLE_LMS_0";
			// Style maps link to styles by relative "#Id" URIs, so the Ids must be set before
			// these lines.
			StyleMap.Add(new Pair { State = StyleState.Normal, StyleUrl = NormalStyle.GetIdUri() });
			StyleMap.Add(new Pair { State = StyleState.Highlight, StyleUrl = HighlightStyle.GetIdUri() });

			// STOP - NORMAL
			StopNormalStyle = new SharpKml.Dom.Style();
			StopNormalStyle.Id = "STYLE_LMS_STOP_NORMAL_0";
			StopNormalStyle.Label = normalLabelStyle;
			StopNormalStyle.Line = normalLineStyle;
			StopNormalStyle.Icon = new SharpKml.Dom.IconStyle();
			// The square icon marks a stopped fix; the moving styles use the circle icon.
			StopNormalStyle.Icon.Icon = GenericPlacemark.SquareIcon;
			StopNormalStyle.Icon.Scale = 0.5;
			StopNormalStyle.Icon.Color = normalColor;

			// STOP - HIGHLIGHT
			StopHighlightStyle = new SharpKml.Dom.Style();
			StopHighlightStyle.Id = "STYLE_LMS_STOP_HIGHLIGHT_0";
			StopHighlightStyle.Label = highlightLabelStyle;
			StopHighlightStyle.Line = highlightLineStyle;
			StopHighlightStyle.Icon = new SharpKml.Dom.IconStyle();
			StopHighlightStyle.Icon.Icon = GenericPlacemark.SquareIcon;
			StopHighlightStyle.Icon.Scale = 1.0;
			StopHighlightStyle.Icon.Color = highlightColor;

			// STOP - STYLEMAP
			StopStyleMap = new StyleMapCollection();
			StopStyleMap.Id = "STYLE_LMS_STOP_0";
			StopStyleMap.Add(new Pair { State = StyleState.Normal, StyleUrl = StopNormalStyle.GetIdUri() });
			StopStyleMap.Add(new Pair { State = StyleState.Highlight, StyleUrl = StopHighlightStyle.GetIdUri() });

		}

		// NORMAL
		public static Style NormalStyle
		{
			get;
			private set;
		}
		public static Style HighlightStyle
		{
			get;
			private set;
		}
		public static StyleMapCollection StyleMap
		{
			get;
			private set;
		}
		// STOP
		public static Style StopNormalStyle
		{
			get;
			private set;
		}
		public static Style StopHighlightStyle
		{
			get;
			private set;
		}
		public static StyleMapCollection StopStyleMap
		{
			get;
			private set;
		}
		#endregion STATIC STYLE

		/// <summary>
		/// Runs InitStyle once, before any static style property is read; reading
		/// GenericPlacemark's icons inside it runs the base static constructor first.
		/// </summary>
		static PlacemarkLMS()
		{
			PlacemarkLMS.InitStyle();
		}

		/// <summary>
		/// Adds every style map and every style they reference, so each "#id" in a placemark's
		/// StyleUrl points to a definition in this document.
		/// </summary>
		public static void AddStylesToKml(Document kmlDoc)
		{
			kmlDoc.AddStyle(StyleMap);
			kmlDoc.AddStyle(NormalStyle);
			kmlDoc.AddStyle(HighlightStyle);
			kmlDoc.AddStyle(StopStyleMap);
			kmlDoc.AddStyle(StopNormalStyle);
			kmlDoc.AddStyle(StopHighlightStyle);
		}

		#region Placemark parameters
		int ColorSchemeIndex;

		double Heading { get; set; }

		PSTMPVRAW _pvraw = null;
		/// <summary>
		/// Read from the sequence on first use and then cached.
		/// </summary>
		private PSTMPVRAW pvraw
		{
			get
			{
				if (this._pvraw == null)
				{
					this._pvraw = Seq.Get(ESentenceID.PSTMPVRAW).As<PSTMPVRAW>();
				}
				return this._pvraw;
			}
		}
		#endregion
		
		/// <summary>
		/// No next sequence and no-fix output is off, so an invalid fix gives no placemark.
		/// </summary>
		public PlacemarkLMS(Sequence seq, int fixId)
			: base(seq, null, fixId)
		{
		}

		protected override void ComputeMToLon()
		{
			// Same conversion as the GNSS placemark, using the PSTMPVRAW latitude.
			M_to_lon = M_TO_LAT / Math.Cos(MathHelpers.DegreesToRadians(pvraw.Latitude.AsDecimalDegree().Value));
		}

		protected override void ComputeStartPoint()
		{
			PStart = new Vector(
				pvraw.Latitude.AsDecimalDegree().Value,
				pvraw.Longitude.AsDecimalDegree().Value,
				pvraw.Altitude);
		}

		protected override void ComputeEndPoint()
		{
			// There is no time factor: the speed value is used as metres, so the arrow shows one
			// second of travel; for example 1 m/s due north adds 1 * M_TO_LAT to the latitude.
			PEnd = new Vector(
				PStart.Latitude + (Speed * Math.Cos(MathHelpers.DegreesToRadians(Heading)) * M_TO_LAT),
				PStart.Longitude + (Speed * Math.Sin(MathHelpers.DegreesToRadians(Heading)) * M_to_lon),
				pvraw.Altitude);
		}

		protected override void ComputeSpeedAndHeading()
		{
			// Atan2(east, north) gives degrees clockwise from north, from -180 to 180; north 1 and
			// east 1 give 45 degrees and a speed of about 1.414. Zero velocity gives heading 0 and
			// speed 0, so PEnd equals PStart.
			this.Heading = Math.Atan2(pvraw.EastVelocity, pvraw.NorthVelocity) * 180 / Math.PI;
			this.Speed = Math.Sqrt(Math.Pow(pvraw.NorthVelocity, 2) + Math.Pow(pvraw.EastVelocity, 2));
			// Radians for the base arrow-tip math; Heading stays in degrees for ComputeEndPoint.
			this.TrueHeading = System.Math.PI / 180 * this.Heading;
		}

		protected override MultipleGeometry GetPlacemarkGeometry()
		{
			// Container
			MultipleGeometry geo = new MultipleGeometry();
			// Start Point Geometry
			SharpKml.Dom.Point pPointStart = new SharpKml.Dom.Point();
			pPointStart.AltitudeMode = this.PmAltitudeMode;
			pPointStart.Coordinate = this.PStart;
			geo.AddGeometry(pPointStart);
			// Line Geometry
			LineString lsLine = new LineString();
			lsLine.Tessellate = this.Tessellate;
			lsLine.AltitudeMode = this.PmAltitudeMode;
			lsLine.Coordinates = new CoordinateCollection();
			lsLine.Coordinates.Add(this.PStart);
			lsLine.Coordinates.Add(this.PEnd);
			geo.AddGeometry(lsLine);

			// Arrow Tip Geometry
			LineString[] lsArrow = this.GetArrowTipGeometry();
			for (int i = 0; i < lsArrow.Length; i++)
			{
				geo.AddGeometry(lsArrow[i]);
			}

			return geo;
		}

		protected override object GetDescriptionTemplateScope()
		{
			// Latitude and longitude go to the template as the raw message values, not as decimal
			// degrees.
			return new
			{
				FixId = this.FixId,
				Timestamp = pvraw.Timestamp,
				Latitude = pvraw.Latitude,
				Longitude = pvraw.Longitude,
				Altitude = pvraw.Altitude,
				NorthVelocity = pvraw.NorthVelocity,
				EastVelocity = pvraw.EastVelocity,
				VerticalVelocity = pvraw.VerticalVelocity,
				GpsQualityLabel = pvraw.GPSQuality.ToString(),               
				GpsQuality = (int)pvraw.GPSQuality,
				SatellitesInUse = pvraw.SatellitesInUse,
				HDOP = pvraw.HDOP,
				GeoSep = pvraw.GeoSep,
				GeoSepUnit = pvraw.GeoSepUnit
			};
		}

		protected override string GetDescriptionTemplate()
		{
			return drarovel.Properties.Resources.PlacemarkLMS_HTML_Description;
		}

		protected override bool IsFixQualityOk()
		{
			// Any quality other than Invalid is accepted.
			return pvraw.GPSQuality != EFixQuality.Invalid;
		}

		protected override Uri GetPlacemarkStyleUri()
		{
			// Speed was set by ComputeAll; at or below 0.1 m/s the square stop icon is used.
			if (this.Speed <= MAXIMUM_SPEED_FOR_STOPPED_STATE_MPS)
			{
				return PlacemarkLMS.StopStyleMap.GetIdUri();
			}
			else
			{
				return PlacemarkLMS.StyleMap.GetIdUri();
			}

		}

		protected override bool SequenceContainsRequiredMessages()
		{
			// PSTMPVRAW is checked first, then the base's GGA check runs.
			if (!this.Seq.ContainsMessageID(ESentenceID.PSTMPVRAW))
			{
				return false;
			}
			return base.SequenceContainsRequiredMessages();
		}

		protected override void SetColorSchemeIndex(int ColorScheme)
		{
			// Stored per instance, unlike the static used by the GNSS placemarks.
			this.ColorSchemeIndex = ColorScheme;
		}
	}
}
