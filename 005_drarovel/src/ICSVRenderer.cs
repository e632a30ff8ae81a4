/*
 * Contract for CSV export: plain text, a template-embedded form, and the file name to use.
 */
namespace drarovel
{
    interface ICSVRenderer
    {
		string ToCSV();
		string ToCSVInTemplate();
		string GetCSVName();
	}
}
