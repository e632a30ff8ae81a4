/*
 * Holds serializable snapshots: whether a device's ports are open and the layout of its windows,
 * plus the port settings of a test plan device kept as text.
 */
using System;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TDeviceSer
    {
        public bool bIsNmeaPortOpened;
        public bool bIsDebugPortOpened;
        public TLayoutFormSer formNmeaMonitorLayout;
        public FormDebugMonitorSer formDebugMonitorLayout;
        public TFormPositionChartSer formPositionChartLayout;

        public TFormMonitoringNMEASer formMonitoringNMEASer;
        /// <summary>
        /// Starts with both ports closed and fresh layout objects, while formMonitoringNMEASer
        /// stays null.
        /// </summary>
        public TDeviceSer()
        {
            this.bIsNmeaPortOpened = false;
            this.bIsDebugPortOpened = false;

            this.formNmeaMonitorLayout = new TLayoutFormSer();
            this.formDebugMonitorLayout = new FormDebugMonitorSer();
            this.formPositionChartLayout = new TFormPositionChartSer();
        }
        /// <summary>
        /// Each port flag is read only when the matching port field is set, and otherwise stays
        /// false. The NMEA monitor and position chart layouts stay null here, and the NMEA
        /// monitoring snapshot exists only when that form does.
        /// </summary>
        public TDeviceSer(Data.TDevice device)
        {
            if(device.portCtrl != null)
                this.bIsNmeaPortOpened = device.SerialPortNmea.IsOpen;
            if(device.portDebug != null)
                this.bIsDebugPortOpened = device.SerialPortDebug.IsOpen;

            this.formDebugMonitorLayout = (FormDebugMonitorSer)device.formDebugMonitor.Serialize();

            if (device.formMonitoringNMEA != null)
                this.formMonitoringNMEASer = (TFormMonitoringNMEASer)device.formMonitoringNMEA.Serialize();
        }

    }

    [Serializable]
    public class TTestPlanDevices
    {
        #region Variables
        /// <summary>
        /// Every setting, numeric ones included, is stored as a string, so anything that uses these
        /// values must parse them itself.
        /// </summary>
        public string DeviceName;
        public string ControlPortProtocol;
        public string ControlPortCOM;
        public string ControlPortBaudRate;
        public string ControlPortDataBits;
        public string ControlPortParity;
        public string ControlPortStopBits;
        public string ControlPortReadTimeOut;
        public string DebugPortCOM;
        public string DebugPortBaudRate;
        public string DebugPortDataBits;
        public string DebugPortParity;
        public string DebugPortStopBits;
        public string DebugPortReadTimeOut;

        #endregion
    }
}
