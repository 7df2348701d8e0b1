/*
 * Configuration module for the Obbera320 device type, derived from ConfigureObbera330. ShowModul
 * decides visibility on its own, without the parent check. It also stores the program type for
 * GetName, so the name is only filled after ShowModul has been called with Connect. CreateDevice
 * parses the connection from configuration and builds the device through the Obbera320 factory.
 */
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System;
using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330Factory;
using ElnoRex.Obbera330General;

namespace Obbera.Modul.Obbera330 {
	//**********************************************************************

	/// <summary>
	/// Summary description for Configure320.
	/// </summary>
	public class ConfigureObbera320 : ConfigureObbera330 {

		//------------------------------------------------------------
		
		ProgramType _programType;


		//------------------------------------------------------------

		public ConfigureObbera320() : base() {
		}


		//------------------------------------------------------------

		public override bool ShowModul(ProgramType programType, UserRights userRights, Config config) {
			// This is stored before the test, so GetName can pick its text even when the module
			// ends up hidden.
			_programType = programType;
			// UserRights is used as bit flags: only the CanIndirectlyGetMinMax bit matters here,
			// and any other bits set alongside it make no difference.
			return (programType == ProgramType.Connect)
				   && config.IsObbera320
				   && (userRights & UserRights.CanIndirectlyGetMinMax) != 0;
		}

		//------------------------------------------------------------
		
		public override string GetCategory() {
			return Localize.GetText(m_rm, "CategoryObbera320");
		}

		//------------------------------------------------------------

		public override string GetName() {
			string Name = string.Empty;
			// Only Connect has a case, so for any other stored program type, or before ShowModul
			// has run, the name stays empty.
			switch(_programType) {
				case ProgramType.Connect: Name = Localize.GetText(m_rm, "NameConfigure320");  break;
			}
			return Name;
		}

		//------------------------------------------------------------

		public override int GetIndex() {
			return (int)ModulIndex.instrument320Configure; // The position in the list of modules
		}

		//------------------------------------------------------------

		public override Bitmap GetBitmap() {
			return (Bitmap)m_rm.GetObject("Obbera320Configure");
		}

		//------------------------------------------------------------

		protected override bool IsConnectionAllowed() {
			return this.m_device.DeviceType == DeviceType.Obbera320;
		}

		//------------------------------------------------------------

		protected override ElnoRex.Obbera330General.Obbera330General CreateDevice(Config config) {
			// The setting is read as text, with "0" if it is missing: the connection's name, as the
			// configuration (013) stores it, or its number; for example "USB" or "0".
			ElnoRex.Obbera330General.Obbera320Connection communication = (ElnoRex.Obbera330General.Obbera320Connection)Enum.Parse(typeof(ElnoRex.Obbera330General.Obbera320Connection), config.getValue("Obbera320.Connection", "0"), true);
			// Enum.Parse above ignores case, so "usb" matches USB. A text that is neither a member
			// name nor a number makes it throw before the factory is reached.
			return FactoryObbera320.CreateInstance(m_programType, communication, config.LogCommunication, 0);
		}
		
		//------------------------------------------------------------

		protected override string GetHeaderLine() {
			return Localize.GetText(m_rm, "HeaderConfigure320");
		}
	}
}
