/*
 * Queries and controls devices keyed by COM port name: open or close them, read baud rate as text
 * and device name, and test NMEA connection and device variants.
 */
namespace AlraLio.Utils
{
    public interface ITSession
    {
        bool IsPortComNMEA(string PortComName);
        string BaudRate(string PortComName);
        string GetDeviceName(string PortComName);
        bool CloseDevice(string PortComName);
        bool OpenDevice(string PortComName);
        bool IsPortComNMEAConnected(string PortComName);
        bool IsDeviceT3(string PortComName);
        bool IsDeviceT2(string PortComName);
        bool IsDeviceT5(string PortComName);
    }
}
