/*
 * Keeps a chart form's selected series and chart type as strings, plus whether its axis panel and
 * legend are hidden, on top of the base layout. The parameterless constructor gives empty
 * selections with both shown; the form constructor copies the form's current values.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormChartViewSer : TLayoutFormSer
    {
        public String SelectedSerie;
        public String SelectedChartType;
        public Boolean AxisPanelHidden;
        public Boolean ChartLegendHidden;

        public TFormChartViewSer()
            : base()
        {
            SelectedSerie = "";
            SelectedChartType = "";
            AxisPanelHidden = false;
            ChartLegendHidden = false;
        }

        public TFormChartViewSer(FormChartView form)
            : base(form)
        {
            SelectedSerie = form.SelectedSerie;
            SelectedChartType = form.SelectedChartType;
            AxisPanelHidden = form.IsAxisPanelHidden;
            ChartLegendHidden = form.IsChartLegendHidden;
        }
    }
}
