/*
 * Holds a device name, a control wait value, a control name and a triggered frame, all starting
 * empty or zero.
 */
namespace GNSSStationCore
{
    public class TWaitForControl
    {
        public string strDeviceName;
        public int nMsWaitForControl;
        public string ControlName;
        public string TriggeredFrame;

        public TWaitForControl()
        {
            strDeviceName = "";
            nMsWaitForControl = 0;
            ControlName = "";
            TriggeredFrame = "";
        }
    }
}
