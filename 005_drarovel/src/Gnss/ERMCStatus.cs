namespace drarovel.Gnss
{
	/// <summary>
	/// Valid is 0, so an unset status defaults to Valid.
	/// </summary>
	public enum ERMCStatus
	{
		/// <summary>
		/// A ==> valid
		/// </summary>
		Valid		= 0,

		/// <summary>
		/// V = Navigation receiver warning
		/// </summary>
		Warning		= 1,
	}
}
