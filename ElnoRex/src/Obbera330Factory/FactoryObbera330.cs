using System.Collections.Generic;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera350_2010;
using Obbera.Base;
using Obbera.Communication;

namespace ElnoRex.Obbera330Factory
{
	/// <summary>
	/// Creates the driver of the 330 family for the instrument that answers on a connection: the
	/// 330-2010 or the 300-2018 (native 2010 libraries) or the 330 of the first generation.
	/// Over USB without a 2010-family analyser it is the first generation's driver, whose Connect tells whether one answers.
	/// </summary>
	public static class FactoryObbera330
	{
		public static Obbera330General.Obbera330General CreateInstance(ProgramType programType, Obbera330Connection connection, bool bLogCommunication, int iSerialNumber)
		{
			switch (connection)
			{
				case Obbera330Connection.BLUETOOTHEMULATION:
				case Obbera330Connection.BT300:
					// the 300-2018 is reached through its phone app only
					return new Obbera300_2018(connection, bLogCommunication, iSerialNumber);
				case Obbera330Connection.USB:
				case Obbera330Connection.CRADLE:
					foreach (ProductID productID in AttachedProductIDs())
					{
						switch (productID)
						{
							case ProductID.OBBERA330_PC_1:
							case ProductID.OBBERA330_PC_2:
							case ProductID.OBBERA330_CU_1:
							case ProductID.OBBERA330_CU_2:
								return new Obbera330_2010(Obbera330Connection.USB, bLogCommunication, iSerialNumber);
							case ProductID.OBBERA310_CU:
							case ProductID.OBBERA310_Messbox:
								return new Obbera300_2018(Obbera330Connection.USB, bLogCommunication, iSerialNumber);
						}
					}
					return CreateFirstGeneration(connection, bLogCommunication, iSerialNumber);
				default:
					// Bluetooth and serial: the first generation where it answers, else the 330-2010;
					// IrDA: only the first generation
					Obbera330General.Obbera330General device = CreateFirstGeneration(connection, bLogCommunication, iSerialNumber);
					if (connection == Obbera330Connection.IrDA || Answers(device))
						return device;
					return new Obbera330_2010(connection, bLogCommunication, iSerialNumber);
			}
		}

		/// <summary> The product ids of the 2010-family analysers attached to USB. </summary>
		internal static IEnumerable<ProductID> AttachedProductIDs()
		{
			foreach (Analyzer analyzer in USBDetector.USBAnalyzers())
				yield return analyzer.ProductID;
		}

		/// <summary> The 330 of the first generation (folder 014, byte protocol) on that connection. </summary>
		private static Obbera330General.Obbera330General CreateFirstGeneration(Obbera330Connection connection, bool bLogCommunication, int iSerialNumber)
		{
			return new ElnoRex.Obbera330.Obbera330((int)connection, bLogCommunication, iSerialNumber);
		}

		/// <summary> Whether the instrument of that driver answers on its connection. </summary>
		private static bool Answers(Obbera330General.Obbera330General device)
		{
			try
			{
				device.Connect();
				device.Disconnect();
				return true;
			}
			catch (DeviceException)
			{
				return false;
			}
		}
	}
}
