using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using Obbera.Base;

namespace ElnoRex.Obbera330Factory
{
	/// <summary>
	/// Creates the driver of the 320 for its connection (USB, Bluetooth, serial, cradle). Returns
	/// null when no 320 is attached to USB or the cradle.
	/// </summary>
	public static class FactoryObbera320
	{
		public static Obbera330General.Obbera330General CreateInstance(ProgramType programType, Obbera320Connection connection, bool bLogCommunication, int iSerialNumber)
		{
			switch (connection)
			{
				case Obbera320Connection.Bluetooth:
					return new Obbera320(Obbera330Connection.Bluetooth, bLogCommunication, iSerialNumber);
				case Obbera320Connection.Serial:
					return new Obbera320(Obbera330Connection.Serial, bLogCommunication, iSerialNumber);
				default:
					foreach (ProductID productID in FactoryObbera330.AttachedProductIDs())
					{
						if (productID == ProductID.OBBERA320_CU_1 || productID == ProductID.OBBERA320_CU_2)
							return new Obbera320(Obbera330Connection.USB, bLogCommunication, iSerialNumber);
					}
					return null;
			}
		}
	}
}
