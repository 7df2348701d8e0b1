/*
 * Configuration module for the Obbera300_2018 device type, built on ConfigureObbera330. The
 * overrides take its category, name, list index and icon from the resource manager, and restrict
 * which devices may connect and which base features are offered. ShowModul puts a configuration
 * flag in front of the parent's own visibility check. CreateDevice builds the device object
 * through the Obbera330 factory.
 */
using ElnoRex.Obbera330Factory;
using System.Windows.Forms;
using ElnoRex;
using System.Resources;
using System.Drawing;
using Obbera.Base;
using DalmeRex;
using Infragistics.Win.UltraWinTabControl;
using Obbera.UI.Controls;

namespace Obbera.Modul.Obbera330 {
    public class ConfigureObbera300_2018 : ConfigureObbera330 {

        public ConfigureObbera300_2018()
            : base() {
        }

        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config) {
            // The config flag is tested first, so ShowModulParent only runs when the configuration
            // enables this device type.
            return
              config.IsObbera300_2018 &&
              ShowModulParent(programType, userRights, config);
        }

        public override string GetCategory() {
            return Localize.GetText(m_rm, "CategoryObbera300_2018");
        }

        public override string GetName() {
            return Localize.GetText(m_rm, "NameConfigure300_2018");
        }

        public override int GetIndex() {
            return (int)ModulIndex.ConfigureObbera300_2018;
        }

        public override Bitmap GetBitmap() {
            return (Bitmap)m_rm.GetObject("Obbera300_2018Configure");
        }

        //------------------------------------------------------------

        protected override bool IsConnectionAllowed() {
            // A connected device of any other type is refused, even one that the same base module
            // could handle.
            return this.m_device.DeviceType == DeviceType.Obbera300_2018;
        }

        protected override ElnoRex.Obbera330General.Obbera330General CreateDevice(Config config) {
            // No setting is read here: the factory receives the default value of the connection
            // enum.
            ElnoRex.Obbera330General.Obbera330Connection communication = default(ElnoRex.Obbera330General.Obbera330Connection);
            return FactoryObbera330.CreateInstance(m_programType, communication, config.LogCommunication, 0);
        }

        //------------------------------------------------------------

        protected override bool DeviceHasPrintTexts() {
            // Returning false switches off print texts for this device type, and the overrides
            // below likewise disable time changes and Bluetooth/IrDA.
            return false;
        }

        //------------------------------------------------------------

        protected override bool UserIsAllowedToChangeTime() {
            return false;
        }

        protected override bool HasBluetoothAndIrDA() {
            return false;
        }

        protected override string GetHeaderLine() {
            return Localize.GetText(m_rm, "HeaderConfigure300");
        }
    }
}
