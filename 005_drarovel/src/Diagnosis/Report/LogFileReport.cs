/*
 * Shows the input log's file name in a paragraph, inside the generic report template.
 */
using drarovel.Nmea;

namespace drarovel.Diagnosis.Report
{
    class LogFileReport : GenericReport
    {
        public string Filename { get; private set; }

        public LogFileReport(DiagnosisGenerator generator)
            : base("log-file","Log file",generator.OutputFile)
        {
            Filename = generator.InputFile;
            Content = new GenericHTMLRenderer("<p>{Filename}</p>", this);
        }
    }
}
