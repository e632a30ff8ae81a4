// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
using System.Drawing;

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>
    /// A coloured pin or dot, drawn in the colour its type names.
    /// </summary>
    public class GMarkerGoogle : GMapMarker
    {
        public GMarkerGoogle(PointLatLng p, GMarkerGoogleType type)
            : base(p)
        {
            Type = type;
        }

        public GMarkerGoogleType Type { get; private set; }

        public Color Color
        {
            get
            {
                string name = Type.ToString();
                int cut = name.IndexOf('_');
                if (cut > 0)
                    name = name.Substring(0, cut);
                if (name == "lightblue")
                    return Color.LightBlue;
                return Color.FromName(name);
            }
        }

        public override void OnRender(Graphics g, Point local)
        {
            string name = Type.ToString();
            using (SolidBrush brush = new SolidBrush(Color))
            {
                if (name.EndsWith("_dot"))
                {
                    g.FillEllipse(brush, local.X - 3, local.Y - 3, 6, 6);
                    return;
                }
                int r = name.EndsWith("_small") ? 4 : 7;
                // A pin: a round head above the point and a stem down to it.
                g.FillEllipse(brush, local.X - r, local.Y - 3 * r, 2 * r, 2 * r);
                g.DrawLine(Pens.Black, local.X, local.Y - r, local.X, local.Y);
                g.DrawEllipse(Pens.Black, local.X - r, local.Y - 3 * r, 2 * r, 2 * r);
            }
        }
    }
}
