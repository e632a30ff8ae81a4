/*
 * Carries only the base form layout for the RTCM monitor form and adds no fields.
 */
using System;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormMonitoringRTCMSer : TLayoutFormSer
    {
        public TFormMonitoringRTCMSer()
            : base()
        { }

        public TFormMonitoringRTCMSer(FormMonitoringRTCM form)
            : base(form)
        {
        }
    }
}
