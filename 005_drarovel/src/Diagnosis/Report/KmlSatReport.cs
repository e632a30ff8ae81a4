/*
 * Holds one constellation's satellite report: its name, rendered HTML content and a list of
 * per-satellite PRN, CN0 and tracking entries.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using System.Collections.Generic;

namespace drarovel.Diagnosis.Report
{
	class KmlSatReport
	{
		public string Constellation;

		public GenericHTMLRenderer Content;

		public List<SatReport> SatList;

		public class SatReport
		{
			public int PRN;
			public int CN0;
			public string tracked;
		};

		public KmlSatReport(UtilsSatReport USR)
		{
		}

		void BuildReport()
		{
		}
	}
}
