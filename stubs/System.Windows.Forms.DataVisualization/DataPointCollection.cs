// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Collections;
using System.Collections.ObjectModel;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The points of a series. Each change asks the chart to paint again.
    /// </summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        readonly Series series;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        /// <summary>
        /// Adds a point with X 0: a series whose X values are all 0 is drawn by point index
        /// </summary>
        public int AddY(double yValue)
        {
            Add(new DataPoint(0, yValue));
            return Count - 1;
        }

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        /// <summary>
        /// Replaces the points by the pairs of the two lists (dates as OLE automation dates)
        /// </summary>
        public void DataBindXY(IEnumerable xValue, IEnumerable yValue)
        {
            Items.Clear();
            IEnumerator x = xValue.GetEnumerator();
            IEnumerator y = yValue.GetEnumerator();
            while (x.MoveNext() && y.MoveNext())
                Items.Add(new DataPoint(ToDouble(x.Current), ToDouble(y.Current)) { Series = series });
            series.Changed();
        }

        /// <summary>
        /// The point of the smallest value ("X" or "Y", "Y1", "Y2"...), from startIndex on
        /// </summary>
        public DataPoint FindMinByValue(string valueName, int startIndex)
        {
            return Find(valueName, startIndex, -1);
        }

        public DataPoint FindMaxByValue(string valueName, int startIndex)
        {
            return Find(valueName, startIndex, 1);
        }

        DataPoint Find(string valueName, int startIndex, int sign)
        {
            DataPoint found = null;
            for (int i = startIndex; i < Count; i++)
            {
                double v = Value(this[i], valueName);
                if (found == null || sign * v > sign * Value(found, valueName))
                    found = this[i];
            }
            return found;
        }

        static double Value(DataPoint point, string valueName)
        {
            string name = valueName.ToUpperInvariant();
            if (name == "X")
                return point.XValue;
            int index = name == "Y" ? 0 : int.Parse(name.Substring(1)) - 1;
            return point.YValues[index];
        }

        static double ToDouble(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToOADate();
            return Convert.ToDouble(value);
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            item.Series = series;
            base.InsertItem(index, item);
            series.Changed();
        }

        protected override void SetItem(int index, DataPoint item)
        {
            item.Series = series;
            base.SetItem(index, item);
            series.Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            series.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Changed();
        }
    }
}
