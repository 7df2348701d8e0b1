/*
 * Supplies lists of fuel names for a device and classifies a fuel name as solid, gaseous or fluid.
 * GetAny picks the list: it reads a '$'-separated string from the config for the device keys in a
 * fixed order. If none of those keys gives a non-empty string, it falls back to the localized
 * default names from the resource manager. GetFuelType matches a name against the same localized
 * texts, so the result depends on the resource manager and current culture the caller passes.
 */
using System;

using Obbera;
using Obbera.Base;
using ElnoRex;

namespace ElnoRex
{
	/// <summary>
	/// Liefert Brennstoff Konfigurationen
	/// </summary>
	public class DefaultFuels
	{
		/// <summary>
		/// Liefert nur Default Brennstoffe
		/// </summary>
		public static string[] GetDefaultOnly(System.Resources.ResourceManager rm)
		{
			return new string[]
			{
				Localize.GetText(rm, "Fuel.BrownCoal"),
				Localize.GetText(rm, "Fuel.Briquet"),
				Localize.GetText(rm, "Fuel.HardCoal"),
				Localize.GetText(rm, "Fuel.CokeOvenGas"),
				Localize.GetText(rm, "Fuel.Coke"),
				Localize.GetText(rm, "Fuel.TownGas"),
				Localize.GetText(rm, "Fuel.TestGas"),
				Localize.GetText(rm, "Fuel.HeatingOil1"),
				Localize.GetText(rm, "Fuel.HeatingOil2"),
				Localize.GetText(rm, "Fuel.NaturalGas"), 
				Localize.GetText(rm, "Fuel.NaturalGasL"), 
				Localize.GetText(rm, "Fuel.NaturalGasH"), 
				Localize.GetText(rm, "Fuel.Diesel"), 
				Localize.GetText(rm, "Fuel.Gasoline"), 
				Localize.GetText(rm, "Fuel.LiquidGas"), 
				Localize.GetText(rm, "Fuel.ButaneGas"), 
				Localize.GetText(rm, "Fuel.PropaneGas"), 
				Localize.GetText(rm, "Fuel.Wood"), 
				Localize.GetText(rm, "Fuel.Pellets"), 
				Localize.GetText(rm, "Fuel.WoodPellets"), 
			};
		}

		/// <summary>
		/// Liefert Brennstoffe des T350
		/// </summary>
		public static string[] GetFuels350(DalmeRex.Config config)
		{
			// Unlike GetAny, this returns null when no fuels are configured for the key, with no
			// fallback to the defaults.
			return GetDeviceFuels(config, "Obbera350");
		}

		/// <summary>
		/// Reads the config value under "Fuels." plus the device key, with an empty default. An
		/// empty value gives null, which lets GetAny try the next key.
		/// </summary>
		private static string[] GetDeviceFuels(DalmeRex.Config config, string strDevice)
		{
			string[] arrFuels = null;
			string strFuels = config.getValueLongMachine("Fuels." + strDevice, string.Empty);
			if (strFuels.Length > 0)
			{
				// For example "A$B" gives {"A","B"}. Split keeps empty entries, so "A$$B" gives
				// three entries and a trailing '$' adds an empty last one.
				arrFuels = strFuels.Split('$');
			}
			return arrFuels;
		}

		/// <summary>
		/// Liefert Config abhängige Brennstoffe
		/// </summary>
		public static string[] GetAny(DalmeRex.Config config, System.Resources.ResourceManager rm)
		{
			// Stops on a null config before any config property is read. The resource manager is
			// not checked and is only used by the default fallback.
			NValidate.Framework.Demand.That(config, "config").IsNotNull();

			string[] arrFuels = null;

			// Keys are tried in order: the 2010 key first, then the plain 350 key. A config with
			// both flags set gets the 2010 list when that key holds a value.
			if (arrFuels == null && config.IsObbera350_2010)
			{
				arrFuels = GetDeviceFuels(config, "Obbera350_2010");
			}
			if (arrFuels == null && config.IsObbera350)
			{
				arrFuels = GetDeviceFuels(config, "Obbera350");
			}
			if (arrFuels == null)
			{
				// The 330, 320 and 300 devices all read the same Obbera330_2010 key.
				if (config.IsObbera330 || config.IsObbera320 || config.IsObbera300)
				{
					arrFuels = GetDeviceFuels(config, "Obbera330_2010");
				}
			}
			if(arrFuels== null)
			{
				// Reached when no device flag matched or every matching key was empty, so GetAny
				// never returns null from this point.
				arrFuels = GetDefaultOnly(rm);
			}
			return arrFuels;
		}

		/// <summary>
		/// Liefert die Bauart des Brennstoffes
		/// </summary>
		public static DalmeRex.FuelType GetFuelType(System.Resources.ResourceManager rm, string strFuelName)
		{

			// Each branch fetches its localized text again and compares ignoring case under the
			// current culture. The first match in this order decides the type.
			if (string.Equals(strFuelName, Localize.GetText(rm,"Fuel.BrownCoal"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Briquet"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.HardCoal"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Wood"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Pellets"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.WoodPellets"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Solid;
			}

			///
			///	GASES
			///

			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.CokeOvenGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				// Fuels matched from here on are reported as Gaseous, except Gasoline, which
				// returns Fluid.
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Coke"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.TownGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.TestGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.NaturalGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.NaturalGasL"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.NaturalGasH"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Gasoline"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Fluid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.LiquidGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.ButaneGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.PropaneGas"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Gaseous;
			}


			///
			///	FLUIDS
			///

			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.HeatingOil1"), StringComparison.CurrentCultureIgnoreCase))
			{
				// Heating oils and diesel return Fluid. A name that matches none of the texts
				// falls through to Invalid.
				return DalmeRex.FuelType.Fluid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.HeatingOil2"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Fluid;
			}
			else if (string.Equals(strFuelName, Localize.GetText(rm, "Fuel.Diesel"), StringComparison.CurrentCultureIgnoreCase))
			{
				return DalmeRex.FuelType.Fluid;
			}

			/// Default : INVALID
			return DalmeRex.FuelType.Invalid;
		}
	}
}
