namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Describe class contained into a PSTMDRSENMSG
	/// protocol
	/// </summary>
	internal interface IPSTMDRSENMSG_Child
	{
		/// <summary>
		/// Links a child object to the PSTMDRSENMSG message that contains it.
		/// </summary>
		void SetParent(PSTMDRSENMSG parent);
	}
}
