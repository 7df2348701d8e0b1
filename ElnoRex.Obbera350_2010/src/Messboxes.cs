using System.Collections.Generic;
using Obbera.Base.Log;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The boxes found at connect, in the order the bus lists them; indexed by CAN id.
    /// </summary>
    public class Messboxes
    {
        private readonly Device m_device;
        private readonly List<Messbox> m_boxes = new List<Messbox>();

        public Messboxes(Device device)
        {
            m_device = device;
        }

        public void Add(uint iCanID, DeviceType deviceType, string strSerialNumber, string strDeviceName)
        {
            m_device.OnLogMessage(LogType.Protocol, 0, "box " + iCanID + " " + deviceType + " " + strSerialNumber + " added");
            m_boxes.Add(new Messbox((int)iCanID, deviceType, strSerialNumber, strDeviceName));
        }

        public void Clear()
        {
            m_boxes.Clear();
        }

        public int Count
        {
            get { return m_boxes.Count; }
        }

        /// <summary> The boxes in the order they were added. </summary>
        public IList<Messbox> Values
        {
            get { return m_boxes; }
        }

        /// <summary> The box with that CAN id; null if there is none. </summary>
        public Messbox this[int iCanID]
        {
            get { return m_boxes.Find(box => box.CanID == iCanID); }
        }
    }
}
