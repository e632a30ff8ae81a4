/*
 * Converts fix quality between EFixQuality and its integer code and gives a readable label for
 * each value. Parse accepts a number, ToString returns the number as invariant-culture text, and
 * ToLabel looks the value up in a table.
 */
using System;
using System.Collections.Generic;

namespace drarovel.Gnss
{
	public static class EFixQualityUtils
	{
		public static EFixQuality Parse(int qual)
		{
			// Only codes 0 to 8 are cast to the enum. Negative values and values above 8 become
			// Invalid.
			if (qual < 0 || 8 < qual) {
				return EFixQuality.Invalid;
			}
			return (EFixQuality)qual;
		}

		public static String ToString(EFixQuality qual)
		{
			return ((int)qual).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static String ToLabel(EFixQuality qual)
		{
			Dictionary<EFixQuality, String> fixQual;
			// The label table is built again on every call.
			fixQual = new Dictionary<EFixQuality, string>();
			fixQual.Add(EFixQuality.Invalid, "no fix");
			fixQual.Add(EFixQuality.GPS, "GPS") ;
			fixQual.Add(EFixQuality.DGPS, "DGPS");
			fixQual.Add(EFixQuality.PPS, "PPS");
			fixQual.Add(EFixQuality.RealTimeKinematic, "RealTimeKinematic");
			fixQual.Add(EFixQuality.FloatRTK, "FloatRTK");
			fixQual.Add(EFixQuality.DeadReckoning, "DeadReckoning");
			fixQual.Add(EFixQuality.ManualInputMode, "ManualInputMode");
			fixQual.Add(EFixQuality.SimulationMode, "SimulationMode");

			// A value with no entry in the table, such as one cast from an unlisted code, gives an
			// empty string.
			if (fixQual.ContainsKey(qual)) {
				return fixQual[qual];
			}
			return "";
		}
	}
}
