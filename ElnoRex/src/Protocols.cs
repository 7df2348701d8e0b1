/*
 * A list of Protocol objects for one device, built on ArrayList. Add creates each Protocol, sets
 * its fields and appends it, and the typed indexer casts items back.
 */
namespace ElnoRex
{
	/// <summary>
	/// Summary description for Protocols.
	/// </summary>
	public class Protocols : System.Collections.ArrayList
	{
		#region private fields

		private Device m_device;
		#endregion

		#region public Protocols(Device device)
		/// <param name="device">Device</param>
		public Protocols(Device device)
		{
			m_device = device;
		}
		#endregion

		#region public Protocol Add(LocationDescr locationDescr, System.DateTime timeStart, System.DateTime timeEnd, DeviceType deviceType, int iCanID, object id, int iType, string strLoggerPgm)
		/// <summary>
		/// MeasurementTypeId, SystemType and the pressure values are not among the parameters, so
		/// they keep the constructor defaults.
		/// </summary>
		public Protocol Add(LocationDescr locationDescr, System.DateTime timeStart, System.DateTime timeEnd, DeviceType deviceType, int iCanID, object id, int iType, string strLoggerPgm)
		{
			Protocol protocol = new Protocol(locationDescr, timeStart, timeEnd);
			protocol.DeviceType = deviceType;
			protocol.CanID = iCanID;
			protocol.ID = id;
			protocol.Type = iType;
			protocol.LoggerPgm = strLoggerPgm;

			base.Add(protocol);
			return protocol;
		}
		#endregion

		#region public Protocol this[int iIndex]
		/// <summary>
		/// Hides the ArrayList indexer and offers only a getter; an item of another type added
		/// through ArrayList.Add(object) throws InvalidCastException here.
		/// </summary>
		public new Protocol this[int iIndex]
		{
			get
			{
				return (Protocol)base[iIndex];
			}
		}
		#endregion
	}
}
