using System;
using System.Windows.Forms;

using AlraLio.Serialization;
using GNSSStationCore;

namespace AlraLio.Data
{
    /// <summary>
    /// The windows of one station of the session (rover or assistance): docked status panel,
    /// debug monitor, NMEA and RTCM monitors, and their layout saved with the session.
    /// </summary>
    public class TStationLayout
    {
        private string _Device;

        /// <summary> Layout saved with the session </summary>
        public TStationLayoutSer objDeviceSer;

        public FormDataDock formDataDocking = null;
        public FormDebugMonitor formDebugMonitor = null;
        public FormMonitoringNMEA formMonitoringNMEA = null;
        public FormMonitoringRTCM formMonitoringRTCM = null;

        /// <summary> Raised when the session panel has to be refreshed </summary>
        public event DelRefreshGuiSession eventRefreshGuiSession;

        public TStationLayout(string Device)
        {
            _Device = Device;
            objDeviceSer = new TStationLayoutSer();
            eventRefreshGuiSession = new DelRefreshGuiSession(() => { return; });

            // Assistances get no docked panel and no debug monitor, unlike rovers.
            if (GSM.IRover(Device) != null)
            {
                formDataDocking = new FormDataDock(Device);
                formDebugMonitor = new FormDebugMonitor(Device);
            }
        }

        /// <summary>
        /// Creates the NMEA monitor of a rover that decodes NMEA; false when there is none
        /// </summary>
        public bool LoadFormDecodingNmea()
        {
            if (GSM.IRover(_Device) == null || !GSM.Manager.GetRoverInformation(_Device).DecoderNMEA)
                return false;
            if (formMonitoringNMEA == null || formMonitoringNMEA.IsDisposed)
                formMonitoringNMEA = new FormMonitoringNMEA(_Device);
            return true;
        }

        /// <summary>
        /// Creates the RTCM monitor of a rover that decodes RTCM (rover true) or of an assistance
        /// station (rover false); false when there is none
        /// </summary>
        public bool LoadFormDecodingRTCM(bool rover)
        {
            if (rover)
            {
                if (GSM.IRover(_Device) == null || !GSM.Manager.GetRoverInformation(_Device).DecoderRTCM)
                    return false;
            }
            else if (GSM.IAssistance(_Device) == null)
            {
                return false;
            }
            if (formMonitoringRTCM == null || formMonitoringRTCM.IsDisposed)
                formMonitoringRTCM = new FormMonitoringRTCM(_Device);
            return true;
        }

        /// <summary>
        /// Closes the windows of the station
        /// </summary>
        public void closeDevice()
        {
            if (formMonitoringNMEA != null)
            {
                formMonitoringNMEA.Close();
                formMonitoringNMEA.Dispose();
                formMonitoringNMEA = null;
            }
            if (formMonitoringRTCM != null)
            {
                formMonitoringRTCM.Close();
                formMonitoringRTCM.Dispose();
                formMonitoringRTCM = null;
            }
            if (formDebugMonitor != null)
            {
                formDebugMonitor.Close();
                formDebugMonitor.Dispose();
                formDebugMonitor = null;
            }
        }

        /// <summary>
        /// Takes the layout of the windows before the session is saved
        /// </summary>
        public void saveDataToBeSerialized()
        {
            objDeviceSer = new TStationLayoutSer(_Device);
        }

        /// <summary>
        /// Gives the windows back their saved layout after the session is loaded
        /// </summary>
        public void initializeAfterDeserialize()
        {
            if (objDeviceSer == null)
                return;
            if (formDebugMonitor != null && objDeviceSer.formDebugMonitorLayout != null)
                formDebugMonitor.Deserialize(objDeviceSer.formDebugMonitorLayout);
            if (objDeviceSer.formMonitoringNMEASer != null && LoadFormDecodingNmea())
                formMonitoringNMEA.Deserialize(objDeviceSer.formMonitoringNMEASer);
            if (objDeviceSer.formMonitoringRTCMSer != null && LoadFormDecodingRTCM(GSM.IRover(_Device) != null))
                formMonitoringRTCM.Deserialize(objDeviceSer.formMonitoringRTCMSer);
            eventRefreshGuiSession();
        }
    }
}
