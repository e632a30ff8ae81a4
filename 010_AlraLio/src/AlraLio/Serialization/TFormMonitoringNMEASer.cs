/*
 * Stores the NMEA monitor's selected message type and its filter text with the base layout.
 * filteringText is taken from the form's PatternString.
 */
using System;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormMonitoringNMEASer : TLayoutFormSer
    {
        public String strcbTypeNmeaMes;

        public String filteringText;

        public TFormMonitoringNMEASer()
            : base()
        {
            strcbTypeNmeaMes = "";
            filteringText = "";
        }

        public TFormMonitoringNMEASer(FormMonitoringNMEA form)
            : base(form)
        {
            strcbTypeNmeaMes = form.StrCbTypeNmeaMes;
            filteringText = form.PatternString;
        }
    }
}
