namespace drarovel
{
	/// <summary>
	/// Implemented by objects that render themselves as HTML.
	/// </summary>
	public interface IHTMLRenderer
	{
		// Render the object in HTML (return a full report for eg)
		string ToHTML();
	}
}
