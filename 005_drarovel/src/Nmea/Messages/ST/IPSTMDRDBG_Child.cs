namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Describe class contained into a IPSTMDRDBG
	/// protocol
	/// </summary>
	internal interface IPSTMDRDBG_Child
	{
		/// <summary>
		/// Links a child object to the PSTMDRDBG message that contains it.
		/// </summary>
		void SetParent(PSTMDRDBG parent);
	}
}
