/*
 * Configuration module for the 330/380 device pair, derived from ConfigureObbera330. It is offered
 * only in the Connect program, and only when the configuration both allows and selects 330/380, on
 * top of the parent's check. It reports particle measurement support. It leaves the connection
 * rule and the module name to the base class.
 */
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;
using ElnoRex.Obbera330Factory;
using ElnoRex.Obbera330General;

namespace Obbera.Modul.Obbera330 {
    //************************************************************

    public class ConfigureObbera330380 : ConfigureObbera330 {

        //------------------------------------------------------------
        
        public ConfigureObbera330380 ()
            : base() {
        }

        //------------------------------------------------------------
        
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config) {
            // The && chain stops at the first false term, so ShowModulParent is reached only after
            // the program type and both config flags pass.
            return 
                   programType == ProgramType.Connect
                && config.IsObbera330_380_Allowed
                && config.IsObbera330_380
                && ShowModulParent(programType, userRights, config);
        }

        //------------------------------------------------------------
        
        public override string GetCategory() {
            return Localize.GetText(m_rm, "CategoryObbera330380");
        }

        //------------------------------------------------------------

        public override int GetIndex() {
            return (int)ModulIndex.EasyHeat_Config_330_380; // The position in the list of modules
        }

        //------------------------------------------------------------

        public override Bitmap GetBitmap() {
            return (Bitmap)m_rm.GetObject("Obbera330380Configure");
        }


        //------------------------------------------------------------

        public override bool UsesParticleMeasurement{
            get {
                // This is fixed at true for this module, whatever device is connected.
                return true;
            }
        }

		//------------------------------------------------------------

		protected override bool IsConnectionAllowed()
		{
			// This keeps the base rule unchanged, unlike ConfigureObbera320 and
			// ConfigureObbera300_2018, which each demand their own device type.
			return base.IsConnectionAllowed();
		}
    }
}
