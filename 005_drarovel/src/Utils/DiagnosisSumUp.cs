/*
 * Builds the diagnosis report for the generator's output file: an HTML template renderer is given
 * this object, which exposes the topic-to-event dictionary kept by UtilsDiagnosisEvents.
 */
using System.Collections.Generic;

namespace drarovel.Utils
{
	using Diagnosis.Report;
	using Diagnosis;
	using Properties;

	internal class DiagnosisSumUp : GenericReport
	{
        public Dictionary<string, List<DiagEvent>> DDiagnosisEvent { get { return UtilsDiagnosisEvents.DDiagnosisEvent; } }

        public DiagnosisSumUp(DiagnosisGenerator generator)
			: base("Diagnosis", "Diagnosis", generator.OutputFile)
		{
			Content = new GenericHTMLRenderer(Resources.Diagnosis_html_template, this);
		}
	}
}
