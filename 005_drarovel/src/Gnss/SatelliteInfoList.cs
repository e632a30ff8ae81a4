/*
 * Wraps a list of SatelliteInfo entries with linear lookups by satellite id and constellation, or
 * by PRN.
 */
using System.Collections.Generic;
using Tools.GNSS;

namespace drarovel.Gnss
{
	public class SatelliteInfoList
	{
		public List<SatelliteInfo> SIL{get;set;}


		public SatelliteInfoList()
		{
			this.SIL = new List<SatelliteInfo>();
		}



		public SatelliteInfo IsSatId(int satid, GNSS.Constellation constellation)
		{
			foreach (SatelliteInfo si in SIL)
			{
				// Both the satid and the constellation must match. The first matching entry is
				// returned, so later duplicates are never found.
				if ( (si.satid == satid)
				&& (si.Band.Constellation == constellation) )
					return si;
			}
			// Returns null when no entry matches, so callers must check the result.
			return null;
		}

		public SatelliteInfo IsSatId(int prn)
		{
			foreach (SatelliteInfo si in SIL)
			{
				// Returns the first entry with this PRN, or null if there is none.
				if ( si.PRN == prn )
					return si;
			}
			return null;
		}
	}



}
