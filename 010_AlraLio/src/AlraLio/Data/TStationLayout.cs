using System;
using System.Windows.Forms;

using AlraLio.Serialization;
using GNSSStationCore;

namespace AlraLio.Data
{
    /// <summary>
    /// The window set of one station of the session (rover or assistance): NMEA monitor, RTCM
    /// monitor, debug monitor and the docked status panel. Its saved fields are kept in
    /// objDeviceSer (TStationLayoutSer).
    /// </summary>
    public class TStationLayout
    {
        #region Fields
        /// <summary>
        /// Saved layout of the station, refreshed by saveDataToBeSerialized and read back by
        /// initializeAfterDeserialize.
        /// </summary>
        public TStationLayoutSer objDeviceSer;

        public FormMonitoringNMEA formMonitoringNMEA = null;

        public FormMonitoringRTCM formMonitoringRTCM = null;

        public FormDebugMonitor formDebugMonitor = null;

        public FormDataDock formDataDocking = null;

        /// <summary>
        /// Raised when a window of the station changes what the main tool bar shows.
        /// </summary>
        public event DelRefreshGuiSession eventRefreshGuiSession = delegate { };
        #endregion Fields

        #region Constructors
        public TStationLayout(string StationName)
        {
            this.StationName = StationName;
            objDeviceSer = new TStationLayoutSer();

            // Assistances get no docked panel and no debug monitor, unlike rovers.
            if (GSM.IRover(StationName) != null)
            {
                formDebugMonitor = new FormDebugMonitor(StationName);
                formDataDocking = new FormDataDock(StationName);
            }
        }
        #endregion Constructors

        #region Properties
        public string StationName { get; private set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Builds the NMEA monitor of a rover that decodes NMEA.
        /// </summary>
        /// <returns>true when the monitor can be shown</returns>
        public bool LoadFormDecodingNmea()
        {
            if (GSM.IRover(StationName) == null || !GSM.Manager.GetRoverInformation(StationName).DecoderNMEA)
                return false;

            if (formMonitoringNMEA == null || formMonitoringNMEA.IsDisposed)
                formMonitoringNMEA = new FormMonitoringNMEA(StationName);
            return true;
        }

        /// <summary>
        /// Builds the RTCM monitor of a rover that decodes RTCM (Rover true) or of an assistance
        /// (Rover false).
        /// </summary>
        /// <returns>true when the monitor can be shown</returns>
        public bool LoadFormDecodingRTCM(bool Rover)
        {
            if (Rover)
            {
                if (GSM.IRover(StationName) == null || !GSM.Manager.GetRoverInformation(StationName).DecoderRTCM)
                    return false;
            }
            else if (GSM.IAssistance(StationName) == null)
            {
                return false;
            }

            if (formMonitoringRTCM == null || formMonitoringRTCM.IsDisposed)
                formMonitoringRTCM = new FormMonitoringRTCM(StationName);
            return true;
        }

        /// <summary>
        /// Closes the monitor windows of the station (the session removes its docked panel).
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
        /// Refreshes objDeviceSer from the windows of the station before the session is saved.
        /// </summary>
        public void saveDataToBeSerialized()
        {
            objDeviceSer = new TStationLayoutSer(StationName);
        }

        /// <summary>
        /// Gives back the windows of the station the layout read from the saved session.
        /// </summary>
        public void initializeAfterDeserialize()
        {
            if (objDeviceSer == null)
                return;

            Form parent = (AppSession.GetApplicationSession().formSessionSetup != null) ? AppSession.GetApplicationSession().formSessionSetup.MdiParent : null;

            if (formDebugMonitor != null && objDeviceSer.formDebugMonitorLayout != null)
            {
                formDebugMonitor.MdiParent = parent;
                formDebugMonitor.Deserialize(objDeviceSer.formDebugMonitorLayout);
            }

            if (objDeviceSer.formMonitoringNMEASer != null)
            {
                if (formMonitoringNMEA == null)
                    formMonitoringNMEA = new FormMonitoringNMEA(StationName);
                formMonitoringNMEA.MdiParent = parent;
                formMonitoringNMEA.Deserialize(objDeviceSer.formMonitoringNMEASer);
            }

            if (objDeviceSer.formMonitoringRTCMSer != null)
            {
                if (formMonitoringRTCM == null)
                    formMonitoringRTCM = new FormMonitoringRTCM(StationName);
                formMonitoringRTCM.MdiParent = parent;
                formMonitoringRTCM.Deserialize(objDeviceSer.formMonitoringRTCMSer);
            }

            eventRefreshGuiSession();
        }
        #endregion Methods
    }
}
