// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The titles of a chart, drawn at its top one under the other.
    /// </summary>
    public class TitleCollection : ChartNamedElementCollection<Title>
    {
        internal TitleCollection(Chart owner) : base(owner)
        {
        }

        protected override string NameOf(Title item) { return item.Name; }

        protected override void SetName(Title item, string name) { item.Name = name; }

        protected override string Prefix { get { return "Title"; } }
    }
}
