/*
 * Keeps a position chart's point count, view-mode index and the strings from the form's LonAnt,
 * LatAnt and HeightAnt next to the base layout.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormPositionChartSer : TLayoutFormSer
    {

        public int nudNumPoints;

        public int nIndexViewMode;

        public string strLonAnt;

        public string strLatAnt;

        public string strHeightAnt;

        /// <summary>
        /// Defaults are zero for both counts and empty strings for the three texts.
        /// </summary>
        public TFormPositionChartSer()
            : base()
        {
            nudNumPoints = 0;
            nIndexViewMode = 0;
            strLonAnt = "";
            strLatAnt = "";
            strHeightAnt = "";
        }

        public TFormPositionChartSer(FormPositionChart form)
            : base(form)
        {
            nudNumPoints = form.NudNumPoints;
            nIndexViewMode = form.IndexViewMode;
            strLonAnt = form.LonAnt;
            strLatAnt = form.LatAnt;
            strHeightAnt = form.HeightAnt;
        }
    }
}
