/*
 * Captures a station's layout: whether its NMEA and debug ports are connected, and the saved state
 * of its debug monitor, position chart, NMEA monitor and RTCM monitor forms. The device
 * constructor reads these from the running application session. Which of them it fills depends on
 * whether GNSSStationCore.GSM.IAssistance returns an object for the device.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TStationLayoutSer
    {

        public bool bIsNmeaPortOpened;

        public bool bIsDebugPortOpened;

        public TLayoutFormSer formNmeaMonitorLayout;

        public FormDebugMonitorSer formDebugMonitorLayout;

        public TFormPositionChartSer formPositionChartLayout;

        public TFormMonitoringNMEASer formMonitoringNMEASer;

        public TFormMonitoringRTCMSer formMonitoringRTCMSer;

        /// <summary>
        /// Leaves formMonitoringNMEASer and formMonitoringRTCMSer null, while the other three form
        /// layouts get default instances.
        /// </summary>
        public TStationLayoutSer()
        {
            bIsNmeaPortOpened = false;
            bIsDebugPortOpened = false;
            formNmeaMonitorLayout = new TLayoutFormSer();
            formDebugMonitorLayout = new FormDebugMonitorSer();
            formPositionChartLayout = new TFormPositionChartSer();
        }

        /// <summary>
        /// formNmeaMonitorLayout and formPositionChartLayout are not assigned by this constructor
        /// and stay null.
        /// </summary>
        public TStationLayoutSer(String device)
        {
            // When IAssistance returns an object, only the RTCM monitor is saved. The port flags
            // stay false and the other form layouts stay null.
            if (GNSSStationCore.GSM.IAssistance(device) != null)
            {
                if (AppSession.GetApplicationSession().TSL[device].formMonitoringRTCM != null)
                    formMonitoringRTCMSer = (TFormMonitoringRTCMSer)AppSession.GetApplicationSession().TSL[device].formMonitoringRTCM.Serialize();
            }
            else
            {
                bIsNmeaPortOpened = GNSSStationCore.GSM.Manager.GetRoverInformation(device).Connected_control;
                bIsDebugPortOpened = GNSSStationCore.GSM.Manager.GetRoverInformation(device).Connected_debug;
                // There is no null check on formDebugMonitor here, and the cast requires its
                // Serialize to return a FormDebugMonitorSer. The NMEA and RTCM monitors are
                // optional and are saved only when present.
                formDebugMonitorLayout = (FormDebugMonitorSer)AppSession.GetApplicationSession().TSL[device].formDebugMonitor.Serialize();
                if (AppSession.GetApplicationSession().TSL[device].formMonitoringNMEA != null)
                {
                    formMonitoringNMEASer = (TFormMonitoringNMEASer)AppSession.GetApplicationSession().TSL[device].formMonitoringNMEA.Serialize();
                }
                if (AppSession.GetApplicationSession().TSL[device].formMonitoringRTCM != null)
                {
                    formMonitoringRTCMSer = (TFormMonitoringRTCMSer)AppSession.GetApplicationSession().TSL[device].formMonitoringRTCM.Serialize();
                }
            }
        }
    }
}
