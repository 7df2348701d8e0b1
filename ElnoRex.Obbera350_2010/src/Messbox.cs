namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// One box on the bus of a control unit (or the instrument itself when it has no bus): its CAN
    /// id, type, serial number and name.
    /// </summary>
    public class Messbox
    {
        public int CanID;
        public DeviceType DeviceType;
        public string SerialNumber;
        public string DeviceName;

        public Messbox(int iCanID, DeviceType deviceType, string strSerialNumber, string strDeviceName)
        {
            CanID = iCanID;
            DeviceType = deviceType;
            SerialNumber = strSerialNumber;
            DeviceName = strDeviceName;
        }
    }
}
