// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
using System.Collections.ObjectModel;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A named layer of markers. When it belongs to a control, any change of its markers redraws
    /// the control.
    /// </summary>
    public class GMapOverlay
    {
        public GMapOverlay()
            : this(null)
        {
        }

        public GMapOverlay(string id)
        {
            Id = id;
            Markers = new MarkerCollection(this);
        }

        public string Id { get; private set; }

        public ObservableCollection<GMapMarker> Markers { get; private set; }

        /// <summary>
        /// The control showing this overlay, or null.
        /// </summary>
        public GMapControl Control { get; internal set; }

        /// <summary>
        /// Removes every marker of the overlay.
        /// </summary>
        public void Clear()
        {
            Markers.Clear();
        }

        internal void Changed()
        {
            if (Control != null)
                Control.Invalidate();
        }

        private class MarkerCollection : ObservableCollection<GMapMarker>
        {
            private GMapOverlay Owner;

            public MarkerCollection(GMapOverlay owner)
            {
                Owner = owner;
                CollectionChanged += (s, e) => Owner.Changed();
            }
        }
    }
}
