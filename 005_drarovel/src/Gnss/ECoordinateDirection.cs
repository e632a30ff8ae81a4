namespace drarovel.Gnss
{
	/// <summary>
	/// Represent for coordinate:
	/// WEST for longitude
	/// EAST for longitude
	/// NORTH for latitude
	/// SOUTH for latitude
	/// </summary>
	public enum ECoordinateDirection
	{
		/// <summary>
		/// UNKNOWN is 0 so an unset direction defaults to it.
		/// </summary>
		UNKNOWN = 0,
		NORTH = 1, 
		SOUTH = 2,
		EAST = 3,
		WEST = 4
	}
}
