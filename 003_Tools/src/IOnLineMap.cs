using System;
using System.Collections.Generic;
using System.Drawing;

namespace Tools
{
    /// <summary>
    /// The on-line map as its users see it: per-client GNSS and DR tracks, clearing, view and
    /// legend.
    /// </summary>
    public interface IOnLineMap
    {
        bool AddGnssPoint(string Client, OnLineMap.Point point, bool replace = false);
        bool AddDRPoint(string Client, OnLineMap.Point point, bool replace = false);
        void ClearAll(string Client);
        void ClearAll();
        void ClearAllDR();
        void ClearDR(string Client);
        void View(bool centered, bool zoom2track);
        bool GetLegend(string client, ref Color GNSS, ref Color DR);
        List<string> GetClient();
    }
}
