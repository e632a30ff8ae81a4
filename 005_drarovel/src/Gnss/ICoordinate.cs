namespace drarovel.Gnss
{
	/// <summary>
	/// Interface providing method to rerieve some information
	/// about a latitude or longitude GPS coordinate
	/// </summary>
	public interface ICoordinate
	{
		/// <summary>
		/// Parse the passed text and set this coordinate state
		/// depending on the text type
		/// </summary>
		void Parse(string coordinate);

		/// <summary>
		/// Convert this coordinate to its [Degree/Minute].[Decimal Minute] form
		/// </summary>
		DegreeMinuteCoordinate AsDegreeMinute();

		/// <summary>
		/// Convert this coordinate to its Decimal Degree form
		/// </summary>
		DecimalDegreeCoordinate AsDecimalDegree();
	}
}
