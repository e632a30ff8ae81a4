/*
 * Holds a numeric series keyed by integer sequence id as two parallel lists appended in step, plus
 * the title, legend and unit used for CSV and legend output. Lookups by id return NaN when the id
 * is absent. The analysis helpers walk the ids in insertion order to count runs above a limit, the
 * share of ids above it, and the points where the value changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using drarovel.Utils;

namespace drarovel.Utils
{
    public class UtilsCoupleSeqDouble : IEnumerable<double>
    {
        public bool Is { get { return Seq.Count > 0; } }
        public bool IsSeq(int seq) { return Seq.Contains(seq); }
        public bool IsPreviousSeq(int seq) { return seq > 0 && IsSeq(seq-1);             }

        /// <summary>
        /// Min, Max and Average come from LINQ and throw InvalidOperationException when the series
        /// is empty, so check Is first.
        /// </summary>
        public double Min { get { return Value.Min(); } }
        public double Max { get { return Value.Max(); } }
        public double Average { get { return Value.Average(); } }
        public int SMin { get { return  Seq.Count == 0?0:Seq.Min(); } }
        public int SMax { get { return  Seq.Count == 0?0:Seq.Max(); } }

        public string TitleName { get; set; }
        public string Legend { get; set; }
        public string Unity { get; set; }
        public string ToCSV{get { return UtilCSDtoHTML.ToCSV(this);}}
        public string ToLegend{get { return UtilCSDtoHTML.ToLegend(this);}}
        public List<int> SeqList { get { return Seq; } }

        private List<double> Value;
        private List<int> Seq;
        public IEnumerator<double> GetEnumerator()      { return Value.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator()         { return GetEnumerator(); }
        public List<Tuple<int, int, string>> BackgroundColorModel { get; set; }

        public UtilsCoupleSeqDouble(string titleName, string legend, string unity)
        {
            Value = new List<double>();
            Seq = new List<int>();
            TitleName = titleName;
            Legend = legend;
            Unity = unity;
        }
        /// <summary>
        /// NaN is never stored, so a NaN from Val always means the id has no entry.
        /// </summary>
        public void Add (int seq,double value) {
            if (!double.IsNaN(value)) {
                Value.Add(value);
                Seq.Add(seq);
            }
        }
        public void Add(int seq, bool value)
        {
            Value.Add(value?1:0);
            Seq.Add(seq);
        }
        /// <summary>
        /// IndexOf finds the first occurrence, so a repeated id reads its earliest value.
        /// </summary>
        public double Val(int seq)          { return IsSeq(seq)?Value[Seq.IndexOf(seq)]:double.NaN; }
        public double Val()                 { return Is?Value[Value.Count - 1]:double.NaN; }
        public double PreVal(int seq)       { return IsPreviousSeq(seq)?Value[Seq.IndexOf(seq - 1)]:double.NaN; }
        /// <summary>
        /// Returns the value at the id one below the last-added id, not the second-to-last entry;
        /// NaN if that id is absent.
        /// </summary>
        public double PreVal()              { return Is?PreVal(Seq[Seq.Count - 1]):double.NaN; }
        public double Delta(int seq)        { return IsSeq(seq) && IsPreviousSeq(seq) ?(Val(seq) - Val(seq - 1)):double.NaN; }
        public string ToString(int seq)     {
            var sb = new StringBuilder();
            if (IsSeq(seq)) {
                sb.Append(Val(seq).ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the lengths of consecutive runs above the limit, in insertion order; for
        /// example, values 1, 5, 6, 2, 7 with limit 4 give [2, 1]. A value equal to the limit
        /// counts as not above.
        /// </summary>
        public List<int> MathHistoSup(double limit)  {
            List<int> ListSeqs = new List<int>();
            bool seqToEvaluate = false;
            int instant = 0;
            foreach (int seq in Seq) {
                if (Val(seq) > limit) {
                    instant ++;
                    seqToEvaluate = true;
                } else if (seqToEvaluate) {
                    ListSeqs.Add(instant);
                    instant = 0;
                    seqToEvaluate = false;
                }
            }
            if (seqToEvaluate)
                ListSeqs.Add(instant);
            return ListSeqs;
        }
        /// <summary>
        /// Percentage is taken against the id range 0..largest id, not the sample count, so missing
        /// ids lower the result; ids 0..9 all present with 3 above the limit give 30.
        /// </summary>
        public double MathHistoSupPercent(double limit)  {
            int countTrue = 0;
            double Percent = 0.0;
            foreach (int seq in Seq) {
                if (Val(seq) > limit) {
                    countTrue++;
                }
            }
            if (SMax >= 0)
                Percent = (100.0 / (SMax + 1) * countTrue);
            return Percent;
        }
        /// <summary>
        /// Keeps the first sample and each sample whose value differs from the one before, then
        /// always appends the last sample, which may repeat it. For example, values 3, 3, 4, 4 at
        /// ids 0..3 give (0,3), (2,4), (3,4). Needs at least one sample, since Last throws on an
        /// empty series.
        /// </summary>
        public List<Tuple<int, double>> BuildDifferentialList() {
                var LResult = new List<Tuple<int, double>>();
                double ValueA = double.NaN;
            foreach (int seq in Seq) {
                if (double.IsNaN(ValueA) || Val(seq) != ValueA) {
                    LResult.Add(new Tuple<int, double>(seq, Val(seq)));
                    ValueA = Val(seq);
                }
            }
            LResult.Add(new Tuple<int, double>(Seq.Last(), Val(Seq.Last())));
            return LResult;
        }
    }
}
