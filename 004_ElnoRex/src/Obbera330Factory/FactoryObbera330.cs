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
	/// Returns null when no instrument of the family answers.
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
					// Bluetooth, serial and IrDA: the first generation, else the 330-2010
					Obbera330General.Obbera330General device = CreateFirstGeneration(connection, bLogCommunication, iSerialNumber);
					if (device != null || connection == Obbera330Connection.IrDA)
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

		/// <summary>
		/// The 330 of the first generation (folder 014, byte protocol) on that connection, which
		/// the factory hands out when no 2010-family analyser answers. Folder 014 is not in this
		/// branch's build yet: when it joins, this method's body becomes
		///     return new ElnoRex.Obbera330.Obbera330((int)connection, bLogCommunication, iSerialNumber);
		/// (the one place to change); until then no first-generation driver is offered.
		/// </summary>
		private static Obbera330General.Obbera330General CreateFirstGeneration(Obbera330Connection connection, bool bLogCommunication, int iSerialNumber)
		{
			return null;
		}
	}
}
