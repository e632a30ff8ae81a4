namespace drarovel.Gnss
{
	/// <summary>
	/// Values are fixed explicitly so that stored or compared integers keep their meaning.
	/// </summary>
	public enum EFAAMode
	{
		/// <summary>
		/// A = Autonomous mode, enum=0
		/// </summary>
		Autonomous = 0,

		/// <summary>
		/// D = Differential mode, enum=1
		/// </summary>
		Differential = 1,

		/// <summary>
		/// E = Estimated (dead reckoning) mode, enum=2
		/// </summary>
		Estimated = 2,

		/// <summary>
		/// M = Manual input mode, enum=3
		/// </summary>
		Manual = 3,

		/// <summary>
		/// S = Simulated mode, enum=4
		/// </summary>
		Simulated = 4,

		/// <summary>
		/// N = Data not valid, enum=5
		/// </summary>
		Invalid = 5,

		/// <summary>
		/// P = Precise， enum=6
		/// </summary>
		Precise = 6,

		/// <summary>
		/// unknown data, enum=7
		/// </summary>
		Unknown = 7
	}
}
