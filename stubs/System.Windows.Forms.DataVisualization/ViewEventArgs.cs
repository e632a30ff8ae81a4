// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The view of an axis changed (zoom or reset)
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(Axis axis, double newPosition, double newSize)
        {
            Axis = axis;
            NewPosition = newPosition;
            NewSize = newSize;
        }

        public Axis Axis { get; private set; }
        public double NewPosition { get; private set; }
        public double NewSize { get; private set; }
    }
}
