namespace drarovel.Nmea.Messages
{
	public enum ETalkerID
	{
		UNKNOWN = 0,

		/// <summary>
		/// GP = NMEA defined GPS, enum=1
		/// </summary>
		GP,

		/// <summary>
		/// LC = Loran-C, enum=2
		/// </summary>
		LC,

		/// <summary>
		/// II = Integrated Instrumentation, enum=3
		/// </summary>
		II,

		/// <summary>
		/// IN = Integrated Navigation, enum=4
		/// </summary>
		IN,

		/// <summary>
		/// EC = Electronic Chart Display/Info System, enum=5
		/// </summary>
		EC,

		/// <summary>
		/// CD = Communications Digital Selective Calling, enum=6
		/// </summary>
		CD,

		/// <summary>
		/// GA = Galileo Positioning System，enum=7
		/// </summary>
		GA,

		/// <summary>
		/// GL = GLONASS Positioning System，enum=8
		/// </summary>
		GL,

		/// <summary>
		/// GN = mixed GNSS system，enum=9
		/// </summary>
		GN,

		/// <summary>
		/// GB = BD or GB = Beidou Navigation Satellite System，enum=10
		/// </summary>
		GB,
		/// <summary>
		/// BD is an alias of GB, so both names share the value 10.
		/// </summary>
		BD = GB,

		/// <summary>
		/// QZ = Japan QZSS Positioning System，enum=11
		/// </summary>
		QZ,

		/// <summary>
		/// IR = Indian IRNSS Positioning System，enum=12
		/// </summary>
		IR,

		/// <summary>
		/// Proprietary talker set apart at 101, away from the standard sequence.
		/// </summary>
		PSTM = 101,
	}
}
