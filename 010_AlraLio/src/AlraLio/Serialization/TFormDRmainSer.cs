/*
 * Stores the selected series names of two charts alongside the base layout. They are empty strings
 * by default and copied from the form otherwise.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormDRmainSer : TLayoutFormSer
    {
        public String SelectedSerieChart1;

        public String SelectedSerieChart2;

        public TFormDRmainSer() : base()
        {
            SelectedSerieChart1 = "";
            SelectedSerieChart2 = "";
        }

         public TFormDRmainSer(FormDRmain form)
            : base(form)
        {
            SelectedSerieChart1 = form.SelectedSerieChart1;
            SelectedSerieChart2 = form.SelectedSerieChart2;
        }
    }
}
