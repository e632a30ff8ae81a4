//
// https://github.com/mapsui/sharpkml
// https://www.codeproject.com/Articles/1009052/An-Introduction-to-SharpKml#RelatedKmlClasses
// https://developers.google.com/kml/documentation/kmlreference#placemark
//

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SharpKml.Base;
using SharpKml.Dom;

namespace drarovel.KML
{
	/// <summary>
	/// Turns a list of GNSS fixes into a KML file: each fix becomes a placemark with a point,
	/// optional direction lines and text, styled through one of twelve color schemes. All document
	/// state is static, so building a new instance replaces the document, folder and file name left
	/// by the previous one.
	/// </summary>
	public class KMLGeneratorInLine
	{

		/// <summary>
		/// One fix as fed to the generator: id becomes the placemark name and appears in the
		/// snippet and description, colorscheme picks the style map, and speed and heading drive
		/// the optional arrow.
		/// </summary>
		public class GNSS_Feeding
		{
			public string id;
			public int colorscheme;
			public DateTime DT;
			public uint fix_status;
			public double latitude, longitude, altitude, speed, heading;
		}

		/// <summary>
		/// Root KML object; KGIL_CreateFolder sets its feature to KGIL_Doc, and KGIL_Close
		/// serializes it.
		/// </summary>
		private static Kml KGIL_File;
		/// <summary>
		/// Holds every style and the root folder; AddStylesToKml needs it to exist, so
		/// KGIL_CreateKMLFile creates it before calling that method.
		/// </summary>
		private static Document KGIL_Doc;
		private static Folder KGIL_RootFolder;
		/// <summary>
		/// Output path kept from KGIL_CreateKMLFile until KGIL_Close opens it.
		/// </summary>
		private static String KGIL_FileName;

		#region common_elements

		public static SharpKml.Dom.IconStyle.IconLink GnssStartIcon { get; set; }
		public static SharpKml.Dom.IconStyle.IconLink GnssEndIcon { get; set; }
		public static SharpKml.Dom.IconStyle.IconLink GnssPmIcon { get; set; }
		/// <summary>
		/// Both color getters index by the wrapped ColorSchemeIndex, while the style getters below
		/// read _ColorSchemeIndex directly.
		/// </summary>
		public static SharpKml.Base.Color32 GnssNormalColor { get { return _GnssNormalColor[ColorSchemeIndex]; } }
		public static SharpKml.Base.Color32 GnssHighlightColor { get { return _GnssHighlightColor[ColorSchemeIndex]; } }

		public static int ColorSchemeIndex
		{
			get { return _ColorSchemeIndex; }
			// The remainder wraps into 0..8, for example 10 becomes 1; a negative value stays
			// negative because the C# remainder keeps the sign of the dividend.
			set { _ColorSchemeIndex = value % COLOR_SCHEME_COLLECTION_CLASSIC; }
		}
		static int SlopeColorSchemeIndex
		{
			set { _ColorSchemeIndex = value; }
		}

		public static SharpKml.Dom.Style StartNormalStyle { get { return _StartNormalStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.Style StartHighlightStyle { get { return _StartHighlightStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.StyleMapCollection StartStyleMap { get { return _StartStyleMap[_ColorSchemeIndex]; } }

		public static SharpKml.Dom.Style EndNormalStyle { get { return _EndNormalStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.Style EndHighlightStyle { get { return _EndHighlightStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.StyleMapCollection EndStyleMap { get { return _EndStyleMap[_ColorSchemeIndex]; } }

		public static SharpKml.Dom.Style PmNormalStyle { get { return _PmNormalStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.Style PmHighlightStyle { get { return _PmHighlightStyle[_ColorSchemeIndex]; } }
		public static SharpKml.Dom.StyleMapCollection PmStyleMap { get { return _PmStyleMap[_ColorSchemeIndex]; } }
		
		#endregion
		#region classic

		/// <summary>
		/// Number of schemes built by every Init loop; each color table must hold at least this
		/// many entries, and it holds exactly twelve.
		/// </summary>
		const int COLOR_SCHEME_COLLECTION = 12;
		const int COLOR_SCHEME_COLLECTION_CLASSIC = 9;
		/// <summary>
		/// Per-scheme colors read by index in InitGnssNormalStyle and InitGnssHighlightStyle; the
		/// highlight table has the same length and order.
		/// </summary>
		static List<SharpKml.Base.Color32> COLOR_SCHEME_COLLECTION_TABLE_NORMAL;
		static List<SharpKml.Base.Color32> COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT;

		/*
		 *  Palette de 12 couleurs
		 * */
		static SharpKml.Base.Color32[] _GnssNormalColor;
		static SharpKml.Base.Color32[] _GnssHighlightColor;
		static int _ColorSchemeIndex = 0;

		static SharpKml.Dom.Style[] _StartNormalStyle;
		static SharpKml.Dom.Style[] _StartHighlightStyle;
		static SharpKml.Dom.StyleMapCollection[] _StartStyleMap;

		static SharpKml.Dom.Style[] _EndNormalStyle;
		static SharpKml.Dom.Style[] _EndHighlightStyle;
		static SharpKml.Dom.StyleMapCollection[] _EndStyleMap;

		static SharpKml.Dom.Style[] _PmNormalStyle;
		static SharpKml.Dom.Style[] _PmHighlightStyle;
		static SharpKml.Dom.StyleMapCollection[] _PmStyleMap;

		/// <summary>
		/// Must run before the style builders, since they copy these icon links into each
		/// IconStyle.
		/// </summary>
		static void InitGnssIcons()
		{
			GnssStartIcon = GenericPlacemark.SquareIcon;
			GnssEndIcon = GenericPlacemark.CircleIcon;
			GnssPmIcon = GenericPlacemark.CircleIcon;

			// bidouille...
			ColorSchemeIndex = 0;

			COLOR_SCHEME_COLLECTION_TABLE_NORMAL = new List<SharpKml.Base.Color32>();
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 000, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 080, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 100, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 120, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 140, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 160, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 180, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 200, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 255, 255)); // blanc
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 000, 255, 000)); // vert
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 255, 000));
			COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 000, 165, 255)); // orange



			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT = new List<SharpKml.Base.Color32>();
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 000, 000));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 080, 080));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 100, 100));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 120, 120));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 140, 140));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 160, 160));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 180, 180));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 200, 200));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 255, 255)); // blanc
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 000, 255, 000)); // green
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 255, 000));
			COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 000, 165, 255)); // orange
		}

		/// <summary>
		/// Builds one normal-state start, end and Pm style per scheme; the three styles of a scheme
		/// share the same LabelStyle and LineStyle objects.
		/// </summary>
		static void InitGnssNormalStyle()
		{
			_GnssNormalColor = new Color32[COLOR_SCHEME_COLLECTION];
			_StartNormalStyle = new Style[COLOR_SCHEME_COLLECTION];
			_EndNormalStyle = new Style[COLOR_SCHEME_COLLECTION];
			_PmNormalStyle = new Style[COLOR_SCHEME_COLLECTION];

			// Reads COLOR_SCHEME_COLLECTION_TABLE_NORMAL, so InitGnssIcons has to have filled it
			// first.
			for (int s=0; s<COLOR_SCHEME_COLLECTION; s++)
			{
				_GnssNormalColor[s] = COLOR_SCHEME_COLLECTION_TABLE_NORMAL[s];

				// A- etiquette
				LabelStyle bool_s = new LabelStyle();
				// A label scale of 0 keeps placemark names hidden in the normal state; the
				// highlight state shows them at 0.8.
				bool_s.Scale = 0.0;
				bool_s.Color = _GnssNormalColor[s];

				// B- Trace
				LineStyle track_s = new LineStyle();
				track_s.Width = 4;
				track_s.Color = _GnssNormalColor[s];

				_StartNormalStyle[s] = new Style();
				_StartNormalStyle[s].Id = "STYLE_GNSS_START_NORMAL_" + s.ToString();
				_StartNormalStyle[s].Label = bool_s;
				_StartNormalStyle[s].Line = track_s;
				_StartNormalStyle[s].Icon = new IconStyle();
				_StartNormalStyle[s].Icon.Icon = GnssStartIcon;
				_StartNormalStyle[s].Icon.Scale = 0.5;
				_StartNormalStyle[s].Icon.Color = _GnssNormalColor[s];

				_EndNormalStyle[s] = new Style();
				_EndNormalStyle[s].Id = "STYLE_GNSS_END_NORMAL_" + s.ToString();
				_EndNormalStyle[s].Label = bool_s;
				_EndNormalStyle[s].Line = track_s;
				_EndNormalStyle[s].Icon = new IconStyle();
				_EndNormalStyle[s].Icon.Icon = GnssEndIcon;
				_EndNormalStyle[s].Icon.Scale = 0.2;
				// The end icon uses a fixed color here rather than the scheme color.
				_EndNormalStyle[s].Icon.Color = new Color32(255, 255, 255, 255);

				_PmNormalStyle[s] = new Style();
				_PmNormalStyle[s].Id = "STYLE_GNSS_PM_NORMAL_" + s.ToString();
				_PmNormalStyle[s].Label = bool_s;
				_PmNormalStyle[s].Line = track_s;
				_PmNormalStyle[s].Icon = new IconStyle();
				_PmNormalStyle[s].Icon.Icon = GnssPmIcon;
				_PmNormalStyle[s].Icon.Scale = 0.2;
				_PmNormalStyle[s].Icon.Color = _GnssNormalColor[s];
			}
		}

		/// <summary>
		/// Mirrors InitGnssNormalStyle with a wider line (8 instead of 4), visible labels and
		/// larger icons, so the highlight state stands out when the pointer is over a placemark.
		/// </summary>
		static void InitGnssHighlightStyle()
		{

			_GnssHighlightColor = new Color32[COLOR_SCHEME_COLLECTION];
			_StartHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];
			_EndHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];
			_PmHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];


			for (int s=0; s<COLOR_SCHEME_COLLECTION; s++)
			{
				_GnssHighlightColor[s] = COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT[s];

				// A- etiquette
				LabelStyle bool_s = new LabelStyle();
				bool_s.Scale = 0.8;
				bool_s.Color = _GnssHighlightColor[s];

				// B- Trace
				LineStyle track_s = new LineStyle();
				track_s.Width = 8;
				track_s.Color = _GnssHighlightColor[s];

				_StartHighlightStyle[s] = new Style();
				_StartHighlightStyle[s].Id = "STYLE_GNSS_START_HIGHLIGHT_" + s.ToString();
				_StartHighlightStyle[s].Label = bool_s;
				_StartHighlightStyle[s].Line = track_s;
				_StartHighlightStyle[s].Icon = new IconStyle();
				_StartHighlightStyle[s].Icon.Icon = GnssStartIcon;
				_StartHighlightStyle[s].Icon.Scale = 1.0;
				_StartHighlightStyle[s].Icon.Color = _GnssHighlightColor[s];

				_EndHighlightStyle[s] = new Style();
				_EndHighlightStyle[s].Id = "STYLE_GNSS_END_HIGHLIGHT_" + s.ToString();
				_EndHighlightStyle[s].Label = bool_s;
				_EndHighlightStyle[s].Line = track_s;
				_EndHighlightStyle[s].Icon = new IconStyle();
				_EndHighlightStyle[s].Icon.Icon = GnssEndIcon;
				_EndHighlightStyle[s].Icon.Scale = 0.7;
				_EndHighlightStyle[s].Icon.Color = new Color32(255, 240, 248, 255);

				_PmHighlightStyle[s] = new Style();
				_PmHighlightStyle[s].Id = "STYLE_GNSS_PM_HIGHLIGHT_" + s.ToString();
				_PmHighlightStyle[s].Label = bool_s;
				_PmHighlightStyle[s].Line = track_s;
				_PmHighlightStyle[s].Icon = new IconStyle();
				_PmHighlightStyle[s].Icon.Icon = GnssPmIcon;
				_PmHighlightStyle[s].Icon.Scale = 0.7;
				_PmHighlightStyle[s].Icon.Color = _GnssHighlightColor[s];

			}
		}

		/// <summary>
		/// Needs both style builders done first, because each pair points at a style through its Id
		/// via GetIdUri.
		/// </summary>
		static void InitGnssStyleMap()
		{
			_StartStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
			_EndStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
			_PmStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

			for (int s=0; s<COLOR_SCHEME_COLLECTION; s++)
			{
				_StartStyleMap[s] = new StyleMapCollection();
				// This Id is the target of the relative style URL set in KGIL_AddPlacemark, e.g.
				// scheme 1 gives STYLE_GNSS_START_1.
				_StartStyleMap[s].Id = "STYLE_GNSS_START_" + s.ToString();
				_StartStyleMap[s].Add(new Pair()
				{
					State = StyleState.Normal,
					StyleUrl = _StartNormalStyle[s].GetIdUri(),
				});
				_StartStyleMap[s].Add(new Pair()
				{
					State = StyleState.Highlight,
					StyleUrl = _StartHighlightStyle[s].GetIdUri(),
				});

				_EndStyleMap[s] = new StyleMapCollection();
				_EndStyleMap[s].Id = "STYLE_GNSS_END_" + s.ToString();
				_EndStyleMap[s].Add(new Pair()
				{
					State = StyleState.Normal,
					StyleUrl = _EndNormalStyle[s].GetIdUri(),
				});
				_EndStyleMap[s].Add(new Pair()
				{
					State = StyleState.Highlight,
					StyleUrl = _EndHighlightStyle[s].GetIdUri(),
				});

				_PmStyleMap[s] = new StyleMapCollection();
				_PmStyleMap[s].Id = "STYLE_GNSS_PM_" + s.ToString();
				_PmStyleMap[s].Add(new Pair()
				{
					State = StyleState.Normal,
					StyleUrl = _PmNormalStyle[s].GetIdUri(),
				});
				_PmStyleMap[s].Add(new Pair()
				{
					State = StyleState.Highlight,
					StyleUrl = _PmHighlightStyle[s].GetIdUri(),
				});
			}
		}

		/// <summary>
		/// Puts all 108 style objects (12 schemes, 3 maps and 6 styles each) into the document, so
		/// that every style URL used by a placemark resolves inside the file.
		/// </summary>
		public static void AddStylesToKml()
		{
			for (int s = 0; s < COLOR_SCHEME_COLLECTION; s++)
			{
				KGIL_Doc.AddStyle(_StartStyleMap[s]);
				KGIL_Doc.AddStyle(_StartNormalStyle[s]);
				KGIL_Doc.AddStyle(_StartHighlightStyle[s]);

				KGIL_Doc.AddStyle(_EndStyleMap[s]);
				KGIL_Doc.AddStyle(_EndNormalStyle[s]);
				KGIL_Doc.AddStyle(_EndHighlightStyle[s]);

				KGIL_Doc.AddStyle(_PmStyleMap[s]);
				KGIL_Doc.AddStyle(_PmNormalStyle[s]);
				KGIL_Doc.AddStyle(_PmHighlightStyle[s]);
			}
		}
		#endregion

		/// <summary>
		/// Constructor of KML
		/// </summary>
		public KMLGeneratorInLine(List<GNSS_Feeding> Inputs, string pf_KML)
		{
			// Creation du fichier KML2
			KGIL_CreateKMLFile(pf_KML);
			// Has to follow KGIL_CreateKMLFile, which creates KGIL_Doc and KGIL_File.
			KGIL_CreateFolder();

			// Every fix goes into this child folder, which is attached to the root folder only
			// after the loop.
			Folder folder = new Folder();
			folder.Name = "GNSS";

			foreach (GNSS_Feeding feed in Inputs)
			{
				Placemark placemark = new Placemark();
				// The placemark is filled in place; the ref is not used to swap in another object.
				KGIL_AddPlacemark(feed, ref placemark);	
				folder.AddFeature(placemark);

			}

			KGIL_RootFolder.AddFeature(folder);
			// Writes the file at once, so the output is complete when the constructor returns.
			KGIL_Close();
		}

		/// <summary>
		/// Creation du fichie KML avec le nom f_KML
		/// </summary>
		public void KGIL_CreateKMLFile(String pf_KML)
		{
			KGIL_FileName = pf_KML;
			KGIL_Doc = new Document();
			KGIL_File = new Kml();

			// The document name is the file name without directory or extension, e.g.
			// c:\temp\a.kml gives a.
			KGIL_Doc.Name = Path.GetFileNameWithoutExtension(pf_KML);
			// Mes styles d'icones
			InitGnssIcons();
			InitGnssNormalStyle();
			InitGnssHighlightStyle();
			InitGnssStyleMap();
			AddStylesToKml(); // Ajout de tous les styles a KML_Doc
		}

		/// <summary>
		/// Ouvre un dossier dans le fichier KML
		/// </summary>
		public void KGIL_CreateFolder()
		{
			KGIL_RootFolder = new Folder();

			KGIL_RootFolder.Name = "InLine KML";
			// Per its own note, the id is needed for gx extensions.
			KGIL_RootFolder.Id = "id";              // Identifiant facultatif mais necessaire pour gx

			KGIL_Doc.AddFeature(KGIL_RootFolder);
			KGIL_File.Feature = KGIL_Doc;
		}
			
		/// <summary>
		/// Builds a MultipleGeometry holding the fix point and, when speed is not zero, one
		/// two-point line per segment returned by ComputeArrow.
		/// </summary>
		public void KGIL_AddPlacemark(GNSS_Feeding feed, ref Placemark placemark)
		{

			Point pt = new SharpKml.Dom.Point();
			pt.Coordinate = new Vector();
			pt.Coordinate.Altitude = feed.altitude;
			pt.Coordinate.Longitude = feed.longitude;
			pt.Coordinate.Latitude = feed.latitude;
			MultipleGeometry multi = new MultipleGeometry();
			multi.AddGeometry(pt);

			// At zero speed no arrow is computed and the geometry holds only the point.
			if (feed.speed != 0.0)
			{
				//  calcul des flèches
				Tools.GNSS.Geometry tools = new Tools.GNSS.Geometry();
				List<Tools.GNSS.Geometry.Line> arrow = tools.ComputeArrow(feed.speed, feed.heading, new Tools.GNSS.Geometry.Position(feed.latitude, feed.longitude));
				foreach(Tools.GNSS.Geometry.Line line in arrow)
				{
					LineString lineString = new LineString();								// Creating a linestring
					lineString.Coordinates = new CoordinateCollection();					
					// Arrow lines are built from latitude and longitude only, with no altitude,
					// unlike the point above.
					lineString.Coordinates.Add(new Vector(line.Start.latitude, line.Start.longitude));
					lineString.Coordinates.Add(new Vector(line.Stop.latitude, line.Stop.longitude));
					multi.AddGeometry(lineString);
				}
			}

			// Every placemark uses the start style map of its scheme; colorscheme must be 0..11
			// for a matching Id to exist in the document.
			placemark.StyleUrl = new Uri("#STYLE_GNSS_START_" + feed.colorscheme.ToString(), UriKind.Relative);

			placemark.Name = feed.id;

			placemark.Snippet = new Snippet();
			placemark.Snippet.MaximumLines = 2;
			// The format string asks for two-digit hour, minute and second, so 9:05:03 shows as
			// 09:05:03, and MaximumLines 2 fits its two lines.
			placemark.Snippet.Text = Template.Format("Fix n°{0}\nGPS Time {1:D2}:{2:D2}:{3:D2}", feed.id, feed.DT.Hour, feed.DT.Minute, feed.DT.Second);

			placemark.Description = new Description();

			// description ?
			StringBuilder text = new StringBuilder();
			// The description repeats id, position, speed and heading as plain lines, one value
			// per line.
			text.AppendLine(String.Format("Position {0}:", feed.id));
			text.AppendLine(String.Format("lat : {0}", feed.latitude));
			text.AppendLine(String.Format("lon : {0}", feed.longitude));
			text.AppendLine(String.Format("speed m/s : {0}", feed.speed));
			text.AppendLine(String.Format("heading ° : {0}", feed.heading));
			placemark.Description.Text = text.ToString(); 

			placemark.Geometry = multi;
		}

		/// <summary>
		/// Fermeture du fichier KML
		/// </summary>
		public void KGIL_Close()
		{
			// Ecriture du fichier KML 
			SharpKml.Base.Serializer serializer = new SharpKml.Base.Serializer();

			// The stream comes from the Tools.IOService helper; it is closed right after
			// serialization so the file is flushed.
			FileStream kmlFile1 =
				Tools.IOService.OpenCreateOnly(KGIL_FileName, true, true, false);

			serializer.Serialize(KGIL_File, kmlFile1);

			kmlFile1.Close();
		}

		#region tests

		/// <summary>
		/// Builds two tracks of 20 fixes each, the second shifted by 0.1 degree of longitude and
		/// drawn with scheme 1 instead of 0, then writes the file and opens it.
		/// </summary>
		public static void Test()
		{
			double lat = 47.915822;
			double lon = +00.155636;
			double alt = 70;
			List<GNSS_Feeding> data = new List<GNSS_Feeding>();
			for (int i = 0; i < 20; i++)
			{

				GNSS_Feeding line = new GNSS_Feeding();
				line.DT = new DateTime(2018, 2, 22, 11, 00, i);
				// Each step moves 0.001 degree east and 0.01 degree north; for i = 5 the latitude
				// is 47.965822 and the longitude 0.160636.
				line.longitude = lon + i / 1000.0;
				line.latitude = lat + i / 100.0;
				line.altitude = alt + i * 2;
				// Speed grows by 2 per fix from 10, so it is never zero and each fix gets an
				// arrow; heading grows by 20 degrees, reaching 380 at i = 19.
				line.speed = 10 + 2 * i;
				line.heading = i * 20;
				line.colorscheme = 0;
				line.id = i.ToString();
				data.Add(line);
			}

			// Offsets the second track so it does not overlap the first.
			lon = lon + 0.1;
			for (int i = 0; i < 20; i++)
			{
				GNSS_Feeding line = new GNSS_Feeding();
				line.DT = new DateTime(2018, 2, 22, 11, 00, i);
				line.longitude = lon + i / 1000.0;
				line.latitude = lat + i / 100.0;
				line.altitude = alt + i * 2;
				line.speed = 10 + 2 * i;
				line.heading = i * 20;
				line.colorscheme = 1;
				line.id = i.ToString();
				data.Add(line);
			}

			kml K = new kml(@"c:\temp\monkml.kml", data);

			// Opens the generated file with the program the system associates with .kml files.
			System.Diagnostics.Process.Start(@"c:\temp\monkml.kml");
		}
		#endregion

	}

}
