// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The series of a chart. Between SuspendUpdates and as many ResumeUpdates the chart does not
    /// paint again.
    /// </summary>
    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection(Chart owner) : base(owner)
        {
        }

        protected override string NameOf(Series item) { return item.Name; }

        protected override void SetName(Series item, string name) { item.Name = name; }

        protected override string Prefix { get { return "Series"; } }

        protected override void Attach(Series item)
        {
            item.Chart = Owner;
            if (string.IsNullOrEmpty(item.ChartArea) && Owner.ChartAreas.Count > 0)
                item.ChartArea = Owner.ChartAreas[0].Name;
            if (string.IsNullOrEmpty(item.Legend) && Owner.Legends.Count > 0)
                item.Legend = Owner.Legends[0].Name;
        }

        public Series Add(string name)
        {
            Series series = new Series(name);
            Add(series);
            return series;
        }

        public void SuspendUpdates()
        {
            Owner.SuspendCount++;
        }

        public void ResumeUpdates()
        {
            if (Owner.SuspendCount > 0)
                Owner.SuspendCount--;
            Changed();
        }

        public void Invalidate()
        {
            Changed();
        }
    }
}
