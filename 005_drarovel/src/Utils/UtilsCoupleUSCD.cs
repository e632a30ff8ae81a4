/*
 * Pairs two numeric series under one title and derives their per-id difference into a third
 * series. SMax spans both series, and the CSV and legend text are produced by UtilCSDtoHTML.
 */
using System;
using System.Linq;

namespace drarovel.Utils
{
	class UtilsCoupleUSCD
    {
        public UtilsCoupleSeqDouble Serie1;
        public UtilsCoupleSeqDouble Serie2;
        public UtilsCoupleSeqDouble Residuals;
        public string Title { get; set; }
        public int SMax { get { return Math.Max(Serie1.Is?Serie1.SMax:0
                                              , Serie2.Is?Serie2.SMax:0); } }
        /// <summary>
        /// Is is true when either series has data, while IsResidual becomes true only after
        /// BuildResiduals finds an id present in both.
        /// </summary>
        public bool Is { get { return Serie1.Is || Serie2.Is; } }
        public bool IsResidual { get { return Residuals.Is; } }
        
        public UtilsCoupleUSCD (UtilsCoupleSeqDouble serie1, UtilsCoupleSeqDouble serie2, string title) 
		{
		    Serie1 = serie1;
		    Serie2 = serie2;
		    Title = title;
		    // Residuals take Serie1's unit, so both series are expected to share it.
		    Residuals = new UtilsCoupleSeqDouble("Residual "+Title,"Delta",Serie1.Unity);
		}
        public string ToCSV() {
            return UtilCSDtoHTML.ToCSV(this);
        }
        public string ToLegend() {
            return UtilCSDtoHTML.ToLegend(this);
        }
		/// <summary>
		/// Ids run from 0 up to SMax inclusive, so the largest id itself is compared; ids
		/// missing from either series are skipped. Calling twice appends a second copy.
		/// </summary>
		public void BuildResiduals() {
			for (int seq = 0; seq <= SMax ;seq++) {
				var v1 = Serie1.Val(seq);
				var v2 = Serie2.Val(seq);
				// The residual is Serie1 minus Serie2 at the same id; for example, 5.0 and 3.5
				// give 1.5.
				if (!double.IsNaN(v1) && !double.IsNaN(v2)) {
					Residuals.Add(seq, v1 - v2);
				}
			}
		}
        public string ResidualToCSV() {
            return UtilCSDtoHTML.ToCSV(Residuals);
        }
        public string ResidualToLegend() {
            return UtilCSDtoHTML.ToLegend(Residuals);
        }
	}
}
