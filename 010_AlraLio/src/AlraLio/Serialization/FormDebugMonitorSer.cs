/*
 * Adds the log view's filter settings to the base form layout, taken from the form's
 * SerializelogViewBox. The parameterless constructor uses the FiltrableTextBoxSer defaults
 * instead.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class FormDebugMonitorSer : TLayoutFormSer
    {
        public FiltrableTextBoxSer FilteringSer;

        public FormDebugMonitorSer()
            : base()
        {
            FilteringSer = new FiltrableTextBoxSer();
        }

        public FormDebugMonitorSer(FormDebugMonitor form)
            : base(form)
        {
            FilteringSer = form.SerializelogViewBox();
        }
    }
}
