/*
 * Builds the version report from PSTMVER messages across the whole log. Each message is stored
 * under its Components string, so the map ends with the last message seen for every component. The
 * HTML template is rendered only after that map is filled.
 */
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;

using System.Collections.Generic;

namespace drarovel.Diagnosis.Report
{
	class VersionReport : GenericReport
	{
		public Dictionary<string, PSTMVER> Versions { get; set; }

		public VersionReport(DiagnosisGenerator generator) : 
			base("version", "Version", generator.OutputFile)
		{
			BuildReport(generator.Log);
			Content = new GenericHTMLRenderer(drarovel.Properties.Resources.VersionReport_html_template, this);
		}

		private void BuildReport(NmeaLog log)
		{
			Versions = new Dictionary<string, PSTMVER>();

			for (int i = 0; i < log.CountSequence; i++)
			{
				Sequence cur = log[i];

				if (cur.ContainsMessageID(ESentenceID.PSTMVER))
				{
					foreach (IMessage msg in cur.GetMultiple(ESentenceID.PSTMVER))
					{
						PSTMVER pstmver = msg.As<PSTMVER>();

						// A later message for the same component replaces the earlier one.
						if(Versions.ContainsKey(pstmver.Components) == false)
						{
							Versions.Add(pstmver.Components, pstmver);
						}
						else
						{
							Versions[pstmver.Components] = pstmver;
						}
					}
				}
			}
		}
	}
}
