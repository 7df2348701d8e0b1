/*
 * Maps each instrument unit to the short text shown beside its values, using one fixed lookup
 * table with a fallback for units that are not in it.
 */
using System;
using System.Collections.Generic;

namespace ElnoRex
{
	/// <summary>
	/// The text shown for an instrument unit (Einheit). A unit without a text here shows its name.
	/// </summary>
	public static class Unit
	{
		/// <summary>
		/// Several units share a text: Kelvin and TempDiff both show "K", and ppm and rppm both
		/// show "ppm". Count and Absolut map to an empty string, so they show no unit rather than
		/// their names.
		/// </summary>
		private static readonly Dictionary<Einheit, string> s_names = new Dictionary<Einheit, string>
		{
			{ Einheit.GradC, "°C" }, { Einheit.GradF, "°F" }, { Einheit.Kelvin, "K" }, { Einheit.TempDiff, "K" },
			{ Einheit.Taupunkt, "°C td" }, { Einheit.TaupunktE, "°F td" },
			{ Einheit.RelFeuchte, "%rF" }, { Einheit.RelHumidity, "%RH" }, { Einheit.AbsHumidity, "g/m³" },
			{ Einheit.Velocity, "m/s" }, { Einheit.VelocityE, "fpm" },
			{ Einheit.mbar, "mbar" }, { Einheit.hPa, "hPa" }, { Einheit.AbsPressureHpa, "hPa" }, { Einheit.psi, "psi" },
			{ Einheit.bar, "bar" }, { Einheit.Pa, "Pa" }, { Einheit.DruckKPa, "kPa" }, { Einheit.MPa, "MPa" },
			{ Einheit.DruckInW, "inH2O" }, { Einheit.DruckmmW, "mmH2O" }, { Einheit.DruckInHG, "inHg" }, { Einheit.PressureTorr, "Torr" },
			{ Einheit.inch, "in" }, { Einheit.Meter, "m" }, { Einheit.Millimeter, "mm" }, { Einheit.Zentimeter, "cm" },
			{ Einheit.Foot, "ft" }, { Einheit.Micron, "µm" }, { Einheit.micron, "micron" },
			{ Einheit.SquareMeter, "m²" }, { Einheit.SquareCentiMeter, "cm²" }, { Einheit.SquareMilliMeter, "mm²" },
			{ Einheit.SquareFoot, "ft²" }, { Einheit.SquareInch, "in²" },
			{ Einheit.VolProz, "%" }, { Einheit.ppm, "ppm" }, { Einheit.rppm, "ppm" }, { Einheit.ppmH, "ppmh" },
			{ Einheit.mgperm3, "mg/m³" }, { Einheit.MgPerCubicMeter, "mg/m³" }, { Einheit.mgperkWh, "mg/kWh" }, { Einheit.gperGJ, "g/GJ" },
			{ Einheit.Kg, "kg" }, { Einheit.Gramm, "g" }, { Einheit.Mg, "mg" }, { Einheit.Lb, "lb" }, { Einheit.Oz, "oz" },
			{ Einheit.Liter, "l" }, { Einheit.VolumeM3, "m³" }, { Einheit.CubicFeet, "ft³" }, { Einheit.Galone, "gal" }, { Einheit.USFluidOunce, "fl oz" },
			{ Einheit.Seconds, "s" }, { Einheit.minutes, "min" }, { Einheit.hours, "h" }, { Einheit.Day, "d" },
			{ Einheit.PowerkW, "kW" }, { Einheit.PowerW, "W" }, { Einheit.Horsepower, "hp" },
			{ Einheit.SpannungV, "V" }, { Einheit.SpannungmV, "mV" }, { Einheit.StromA, "A" }, { Einheit.StrommA, "mA" },
			{ Einheit.ResOhm, "Ohm" }, { Einheit.ReskOhm, "kOhm" }, { Einheit.FreqHz, "Hz" }, { Einheit.Rpm, "rpm" }, { Einheit.Lux, "lx" },
			{ Einheit.lambda, "λ" }, { Einheit.Count, "" }, { Einheit.Absolut, "" },
			{ Einheit.VolStromm3PerHour, "m³/h" }, { Einheit.LiterPerMin, "l/min" }, { Einheit.LiterPerHour, "l/h" }, { Einheit.KgPerHour, "kg/h" },
			{ Einheit.Kgm3, "kg/m³" }, { Einheit.gPerM3, "g/m³" },
		};

		/// <summary>
		/// Returns the table text when there is one. Otherwise a defined enum member shows its
		/// member name, and any other value shows its number.
		/// </summary>
		public static string GetUnitName(Einheit einheit)
		{
			string strName;
			// An entry with an empty text still counts as found and is returned as it is.
			if (s_names.TryGetValue(einheit, out strName))
				return strName;
			// An undefined value is written as uint, so a value cast from an integer that names no
			// member, such as 300, shows as "300".
			return Enum.IsDefined(typeof(Einheit), einheit) ? einheit.ToString() : ((uint)einheit).ToString();
		}
	}
}
