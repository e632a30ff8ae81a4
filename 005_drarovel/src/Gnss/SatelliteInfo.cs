using System;
using Tools.GNSS;
using System.Globalization;

namespace drarovel.Gnss
{
	/// <summary>
	/// This class contains general information about satellite visible in the sky
	/// at the same time as the cartography map. It is usg with the gui
	/// </summary>
	public class SatelliteInfo
	{
		public int PRN { get; set; }

		public int Elevation { get; set; }

		public int Azimuth { get; set; }

		public int SNR { get; set; }

		public int satid { get;set;}

		public bool NMEA_4_10 {get;set;}

		public GNSS.BandDefinition Band { get; set; }

		public bool Tracked { get;set;}

		/// <summary>
		/// HTML attribute for the row background, white when tracked, grey otherwise.
		/// </summary>
		public string istracked
		{
			get
			{
				if (Tracked)
					return "bgcolor=\"#FFFFFF\"";
				return "bgcolor=\"#adad85\"";
			}

		}

		public double Pres {get;set;}
		public double Vres {get;set;}


		public SatelliteInfo() {
			this.PRN = 0;
			this.satid = 0;
			this.NMEA_4_10 = false;
			// -1 cast to the constellation marks it as not yet known.
			this.Band = new GNSS.BandDefinition();
			this.Band.Constellation = unchecked((GNSS.Constellation)(-1));
			this.Tracked = false;
		}

		/// <summary>
		/// Order matches ToString: PRN, elevation, azimuth, SNR.
		/// </summary>
		public object[] GetParameters()
		{
			return new Object[] {PRN, Elevation, Azimuth, SNR};
		}

		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", PRN, Elevation, Azimuth, SNR);
		}
	}
}
