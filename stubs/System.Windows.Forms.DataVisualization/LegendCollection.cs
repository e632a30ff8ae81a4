// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The legends of a chart.
    /// </summary>
    public class LegendCollection : ChartNamedElementCollection<Legend>
    {
        internal LegendCollection(Chart owner) : base(owner)
        {
        }

        protected override string NameOf(Legend item) { return item.Name; }

        protected override void SetName(Legend item, string name) { item.Name = name; }

        protected override string Prefix { get { return "Legend"; } }

        protected override void Attach(Legend item)
        {
            item.Chart = Owner;
        }
    }
}
