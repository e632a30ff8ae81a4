// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The plotting areas of a chart, laid out one under the other.
    /// </summary>
    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        internal ChartAreaCollection(Chart owner) : base(owner)
        {
        }

        protected override string NameOf(ChartArea item) { return item.Name; }

        protected override void SetName(ChartArea item, string name) { item.Name = name; }

        protected override string Prefix { get { return "ChartArea"; } }

        protected override void Attach(ChartArea item)
        {
            item.Chart = Owner;
        }

        public ChartArea Add(string name)
        {
            ChartArea area = new ChartArea(name);
            Add(area);
            return area;
        }
    }
}
