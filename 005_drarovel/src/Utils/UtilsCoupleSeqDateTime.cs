/*
 * Stores DateTime values keyed by integer sequence id in two parallel lists that are appended
 * together, with lookups by id and by the id just before it. Enumeration yields the values in the
 * order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using drarovel.Utils;

namespace drarovel.Utils
{
	public class UtilsCoupleSeqDateTime: IEnumerable<DateTime>
	{
        public bool Is { get { return Seq.Count > 0; } }
		public bool IsSeq(int seq) { return Seq.Contains(seq);}
		public bool IsPreviousSeq(int seq) { return seq > 0 && IsSeq(seq - 1); }
        
        public int SMin { get { return Seq.Count == 0 ? 0 : Seq.Min(); } }
        public int SMax { get { return Seq.Count == 0 ? 0 : Seq.Max(); } }
        public List<int> SeqList { get { return Seq; } }

        private List<DateTime> Value;
        private List<int> Seq;

		public IEnumerator<DateTime> GetEnumerator()      { return Value.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator()         { return GetEnumerator(); }
        public List<Tuple<int, int, string>> BackgroundColorModel { get; set; }

        public UtilsCoupleSeqDateTime(string titleName, string legend, string unity)
        {
	        Value = new List<DateTime>();
	        Seq = new List<int>();
        }
        public void Add (int seq, DateTime value) {
            Value.Add(value);
            Seq.Add(seq);
        }

        /// <summary>
        /// The lookup uses the first position of the id, so with duplicate ids the earliest value
        /// wins. A missing id yields default(DateTime), not an error.
        /// </summary>
        public DateTime Val(int seq) { return IsSeq(seq)?Value[Seq.IndexOf(seq)]:new DateTime(); }
        public DateTime Val() { return Is? Value[Value.Count - 1] : new DateTime(); }
        public DateTime PreVal(int seq) { return IsPreviousSeq(seq)?Value[Seq.IndexOf(seq - 1)]:new DateTime(); }
        /// <summary>
        /// Returns the value stored for the id one below the last-added id, or default(DateTime)
        /// when that id is absent.
        /// </summary>
        public DateTime PreVal()  { return Is? PreVal(Seq[Seq.Count-1]):new DateTime(); }
        /// <summary>
        /// Time from id-1 to id; for example, 12:00:01 and 12:00:00 give one second. The result is
        /// a zero TimeSpan when either id is missing.
        /// </summary>
        public TimeSpan Delta (int seq) { return IsSeq(seq) && IsPreviousSeq(seq) ?Val(seq) - Val(seq-1) :new TimeSpan(); }
        public string ToString(int seq) {
	        var sb = new StringBuilder();
	        if (IsSeq(seq)) {
		        sb.Append(Val(seq).ToString(System.Globalization.CultureInfo.InvariantCulture));
	        }
	        return sb.ToString();
        }
    }
}
