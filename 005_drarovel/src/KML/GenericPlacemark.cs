/*
 * Turns one sequence of NMEA sentences into a KML placemark that shows a position and, optionally,
 * a motion arrow. GetKMLPlacemark is the entry point. It checks that the sequence holds the
 * required sentences and a usable fix, then runs ComputeAll, which fills PStart, Speed,
 * TrueHeading, PEnd and the arrow-tip vectors through the abstract hooks. It then asks the
 * subclass for style, geometry and description. Subclasses decide where the data comes from, while
 * this class handles naming, time, snippet text, arrow-tip math and the icons shared by style
 * definitions.
 */
using System;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Gnss;

using SharpKml.Dom;
using SharpKml.Base;
using drarovel.Utils;

namespace drarovel.KML
{
	internal abstract class GenericPlacemark
	{
		#region CONST
		/// <summary>
		/// Speeds at or below this, in metres per second, count as stopped, and subclasses use it
		/// to pick a stop style.
		/// </summary>
		protected const double MAXIMUM_SPEED_FOR_STOPPED_STATE_MPS = 0.1; // m/s

		/// <summary>
		/// Multiplied by a north offset in metres to give a latitude offset in degrees, as the
		/// subclasses' ComputeEndPoint does.
		/// </summary>
		protected const double M_TO_LAT = 0.000008994423457456377;

		/// <summary>
		/// Angle between the arrow shaft and each barb, in radians, added to and subtracted from
		/// TrueHeading.
		/// </summary>
		protected readonly double ARROW_TIP_ANGLE = MathHelpers.DegreesToRadians(30);

		#endregion

		#region Param {get;set;}
		protected double Speed { get; set; }

		/// <summary>
		/// Speed is in metres per second, so 10 m/s gives 36 km/h.
		/// </summary>
		protected double SpeedKmH { get { return (double)this.Speed * 3.6; } }

		/// <summary>
		/// Heading in radians, clockwise from north as the arrow-tip math uses it; subclasses
		/// convert from degrees.
		/// </summary>
		protected double TrueHeading { get; set; }

		/// <summary>
		/// Longitude degrees per metre at the current latitude, set by ComputeMToLon before
		/// ComputeEndPoint reads it.
		/// </summary>
		protected double M_to_lon { get; set; }

		protected Vector PStart { get; set; }

		/// <summary>
		/// Stays null when IncludeArrow is false, which makes the arrow-tip methods return null.
		/// </summary>
		protected Vector PEnd { get; set; }

		protected Vector PArrowTipMinus { get; set; }

		protected Vector PArrowTipPlus { get; set; }

		protected Sequence Seq { get; private set; }
		/// <summary>
		/// Null when the single-sequence constructor is used.
		/// </summary>
		protected Sequence NextSeq { get; private set; }

		protected int FixId { get; private set; }

		/// <summary>
		/// When true, a sequence with a bad fix still produces a placemark, drawn with colour
		/// scheme index 8.
		/// </summary>
		protected bool NoFixPrintOut { get; private set; }

		protected AltitudeMode PmAltitudeMode { get; set; }

		protected bool Tessellate { get; set; }
		#endregion

		protected UtilsSatReport USR { get; set; }

		#region abstract methods
		protected abstract void ComputeMToLon();
		protected abstract void ComputeStartPoint();
		protected abstract void ComputeEndPoint();
		protected abstract void ComputeSpeedAndHeading();

		protected abstract MultipleGeometry GetPlacemarkGeometry();
		protected abstract object GetDescriptionTemplateScope();
		protected abstract string GetDescriptionTemplate();

		protected abstract bool IsFixQualityOk();
		protected abstract Uri GetPlacemarkStyleUri();

		protected abstract void SetColorSchemeIndex(int ColorSchemeIndex);

		#endregion abstract methods

		/// <summary>
		/// When false, ComputeAll skips speed, heading, end point and arrow tips.
		/// </summary>
		protected virtual bool IncludeArrow { get { return true; } }

		#region "STATIC COMMON ICONS"
		/// <summary>
		/// Runs before any static member is read, so subclasses' style setup can use SquareIcon and
		/// CircleIcon.
		/// </summary>
		static GenericPlacemark()
		{
			InitIcons();
		}

		private static void InitIcons()
		{
			SquareIcon = new SharpKml.Dom.IconStyle.IconLink(new Uri("http://maps.google.com/mapfiles/kml/shapes/placemark_square.png"));
			CircleIcon = new SharpKml.Dom.IconStyle.IconLink(new Uri("http://maps.google.com/mapfiles/kml/shapes/road_shield3.png"));
		}

		public static SharpKml.Dom.IconStyle.IconLink SquareIcon
		{
			get;
			private set;
		}
		public static SharpKml.Dom.IconStyle.IconLink CircleIcon
		{
			get;
			private set;
		}
		#endregion

		public GenericPlacemark(Sequence inSeq, Sequence inNextSeq, int fixId, bool nofixprintout = false)
		{
			Seq = inSeq;
			NextSeq = inNextSeq;
			FixId = fixId;
			
			// Defaults that subclasses may change before geometry is built.
			PmAltitudeMode = AltitudeMode.ClampToGround;
			Tessellate = false;

			USR = new UtilsSatReport(inSeq);

			NoFixPrintOut = nofixprintout;
		}

		public GenericPlacemark(Sequence inSeq, int fixId, bool nofixprintout=false)
		{
			Seq = inSeq;
			NextSeq = null;
			FixId = fixId;

			PmAltitudeMode = AltitudeMode.ClampToGround;
			Tessellate = false;

			USR = new UtilsSatReport(inSeq);
		
			NoFixPrintOut = nofixprintout;
		}

		protected string GetPlacemarkName()
		{
			// The D2 specifiers pad each time field to two digits, for example fix 12 at 9:05:03
			// gives "Fix 12 - 09:05:03".
			return Template.Format("Fix {0} - {1:D2}:{2:D2}:{3:D2}",
				FixId, Seq.Timestamp.Hour, Seq.Timestamp.Minute, Seq.Timestamp.Second);
		}

		protected Snippet GetPlacemarkSnippet()
		{
			Snippet pSnippet = new Snippet();
			// Matches the two lines of text below.
			pSnippet.MaximumLines = 2;
			pSnippet.Text = Template.Format("Fix n°{0}\nGPS Time {1:D2}:{2:D2}:{3:D2}",
				FixId, Seq.Timestamp.Hour, Seq.Timestamp.Minute, Seq.Timestamp.Second);

			return pSnippet;
		}

		protected TimePrimitive GetPlacemarkTime()
		{
			return Seq.GetKmlTimestamp();
		}

		protected void ComputeArrowTipVectors()
		{
			if (this.PEnd == null)
				return;

			// Barb length is a quarter of the start-to-end distance, measured directly on the
			// degree values, so a zero-length arrow gives zero-length barbs.
			double _tipsize = Math.Sqrt(Math.Pow(this.PEnd.Latitude - this.PStart.Latitude, 2) + Math.Pow(this.PEnd.Longitude - this.PStart.Longitude, 2)) / 4;
			this.PArrowTipPlus = this.GetArrowTipPlusVector(_tipsize);
			this.PArrowTipMinus = this.GetArrowTipMinusVector(_tipsize);
		}

		/// <summary>
		/// Turns the barb 30 degrees one way from the reversed heading: for heading 0 (north) the
		/// tip lies behind PEnd and west of it by tipSize times sin 30.
		/// </summary>
		private Vector GetArrowTipPlusVector(double tipSize)
		{
			if (this.PEnd == null)
				return null;

			double ArrowTipdeltaLatitudeMeter = tipSize * Math.Cos(this.ARROW_TIP_ANGLE + this.TrueHeading);
			double ArrowTipdeltaLongitudeMeter = tipSize * Math.Sin(this.ARROW_TIP_ANGLE + this.TrueHeading);

			return new Vector(
				this.PEnd.Latitude - ArrowTipdeltaLatitudeMeter,
				this.PEnd.Longitude - ArrowTipdeltaLongitudeMeter);
		}

		/// <summary>
		/// Mirror of the plus barb: the longitude offset is added, so for heading 0 the tip lies
		/// behind PEnd and to the east.
		/// </summary>
		private Vector GetArrowTipMinusVector(double tipSize)
		{
			if (this.PEnd == null)
				return null;

			double ArrowTipdeltaLatitudeMeter = tipSize * Math.Cos(this.ARROW_TIP_ANGLE - this.TrueHeading);
			double ArrowTipdeltaLongitudeMeter = tipSize * Math.Sin(this.ARROW_TIP_ANGLE - this.TrueHeading);

			return new Vector(
				this.PEnd.Latitude - ArrowTipdeltaLatitudeMeter,
				this.PEnd.Longitude + ArrowTipdeltaLongitudeMeter);
		}

		protected virtual bool SequenceContainsRequiredMessages()
		{
			if (!this.Seq.ContainsMessageID(Nmea.Messages.ESentenceID.GGA))
			{
				drarovel.Logging.Logger.Instance.WarningFormat("Required message GGA not found in sequence #{0}.", this.Seq.Id);
				return false;
			}
			return true;
		}

		protected LineString[] GetArrowTipGeometry()
		{
			// All three points exist only after ComputeAll ran with IncludeArrow true; otherwise
			// this returns null.
			if (this.PEnd != null && this.PArrowTipPlus != null && this.PArrowTipMinus != null)
			{
				LineString lsArrowTipMinus = new LineString();
				lsArrowTipMinus.Tessellate = this.Tessellate;
				lsArrowTipMinus.AltitudeMode = this.PmAltitudeMode;
				lsArrowTipMinus.Coordinates = new CoordinateCollection();
				lsArrowTipMinus.Coordinates.Add(this.PEnd);
				lsArrowTipMinus.Coordinates.Add(this.PArrowTipMinus);

				LineString lsArrowTipPlus = new LineString();
				lsArrowTipPlus.Tessellate = this.Tessellate;
				lsArrowTipPlus.AltitudeMode = this.PmAltitudeMode;
				lsArrowTipPlus.Coordinates = new CoordinateCollection();
				lsArrowTipPlus.Coordinates.Add(this.PEnd);
				lsArrowTipPlus.Coordinates.Add(this.PArrowTipPlus);

				// Both barbs start at PEnd, so together with the shaft they draw an arrowhead.
				LineString[] lines = { lsArrowTipPlus, lsArrowTipMinus };
				return lines;

			}
			return null;
		}

		/// <summary>
		/// Order matters: the end point reads the speed and heading set just before it and the
		/// M_to_lon set first, and the arrow tips need PEnd and TrueHeading.
		/// </summary>
		protected virtual void ComputeAll()
		{
			this.ComputeMToLon();
			this.ComputeStartPoint();
			if (this.IncludeArrow)
			{
				this.ComputeSpeedAndHeading();
				this.ComputeEndPoint();

				this.ComputeArrowTipVectors();	
			}
						
		}

		public SharpKml.Dom.Placemark GetKMLPlacemark(int ColorSchemeIndex)
		{
			// Returns null instead of a placemark when required sentences are missing.
			if (SequenceContainsRequiredMessages() == false)
				return null;

			
			if (this.IsFixQualityOk() == false)
			{
				if (this.NoFixPrintOut)
				{
					// Forces colour scheme index 8 for no-fix output, overriding the caller's
					// value.
					ColorSchemeIndex = 8;
				}
				else
				{
					return null;
				}
			}
			
			// Must run before the style lookup below, because subclasses choose the style from the
			// Speed this computes.
			this.ComputeAll();
			this.SetColorSchemeIndex(ColorSchemeIndex);

			Placemark placemark = new Placemark();
			placemark.StyleUrl = this.GetPlacemarkStyleUri();
			placemark.Name = this.GetPlacemarkName();
			placemark.Snippet = this.GetPlacemarkSnippet();
			placemark.Time = this.GetPlacemarkTime();
			placemark.Description = this.GetPlacemarkDescription();
			placemark.Geometry = this.GetPlacemarkGeometry();

			return placemark;
		}

		protected virtual SharpKml.Dom.Description GetPlacemarkDescription()
		{
			SharpKml.Dom.Description desc = new Description();
			// The subclass supplies the template text and an object whose properties fill it.
			desc.Text = Template.RenderTemplate(
				this.GetDescriptionTemplate(),
				this.GetDescriptionTemplateScope()
				);

			return desc;
		}

		
	}
}
