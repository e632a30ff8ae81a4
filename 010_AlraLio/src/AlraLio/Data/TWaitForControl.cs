/*
 * Pairs a device name and a control name with a wait value, starting as empty strings and zero.
 */
namespace AlraLio.Data
{
    public class TWaitForControl
    {
        public TWaitForControl()
        {
            strDeviceName = "";
            nMsWaitForControl = 0;
            ControlName ="";
        }

        public string    strDeviceName;
        public int       nMsWaitForControl;
        public string    ControlName;
    }
}
