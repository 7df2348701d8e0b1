/*
 * Converts TMEASVALUE readings from the unit the device reports in wUnit into one base unit per
 * quantity (square metres, hPa, seconds, metres, degrees Celsius), and back into the unit of a
 * template value. The Get...Value readers switch on wUnit cast to Einheit, using fixed factors or
 * UnitConv.UserToISO; an unknown unit yields a per-quantity default and a warning through
 * DefaultValueUsed. The GetCustom... writers copy unit and exponent from the template and apply
 * UnitConv.ISOToUser. An unknown template unit falls back to the base unit, except for pressure,
 * which throws.
 */
using Infra = Infragistics.Documents.Excel;
using ElnoRex.UnitConversion;
using System;
using UnitConv = ElnoRex.UnitConversion.UnitConv;
using ConverterUnits = ElnoRex.UnitConversion.Units;

namespace ElnoRex.Obbera350_2010
{
    #region UnitConverter3502010
	/// <summary>
	/// Holds only Settings, which it uses to log warnings and to resolve unit names; each
	/// conversion depends on its arguments alone.
	/// </summary>
	internal class UnitConverter3502010
	{
		private Settings m_settings;

		public UnitConverter3502010(Settings settings)
		{
			m_settings = settings;
		}

		/// <summary>
		/// Square metres pass through unchanged; the other four area units go through UnitConv. Any
		/// other unit gives 0 and a warning.
		/// </summary>
		public float GetSquareMeterValue(TMEASVALUE value)
		{
			float fValueISO = 0.0f;
			switch ((Einheit)value.wUnit)
			{
				case Einheit.g14BI_U_Area_cm2:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.areaCentimeterSquare);
					break;

				case Einheit.g14BI_U_Area_qm:
					fValueISO = value.Value.fValue;
					break;

				case Einheit.g14BI_U_Area_kcmil:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.areaKCirMil);
					break;

				case Einheit.g14BI_U_Area_sqin:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.areaInchSquare);
					break;

				case Einheit.g14BI_U_Area_sqft:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.areaFootSquare);
					break;

				default:
					fValueISO = 0;
					DefaultValueUsed(value, 0, "GetSquareMeter");
					break;
			}

			return fValueISO;
		}

		/// <summary>
		/// Converts a pressure to hPa. Unknown units fall back to 920 mbar instead of 0, with a
		/// warning.
		/// </summary>
		public float GetHectoPascalValue(TMEASVALUE tmeasValue)
		{
			float fValueISO = 0.0f;
			switch ((Einheit)tmeasValue.wUnit)
			{
				case Einheit.g14BI_U_mbar:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_MBar);
					break;

				case Einheit.g14BI_U_psi:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_PSI);
					break;

				case Einheit.g14BI_U_hPa:
					fValueISO = tmeasValue.Value.fValue;
					break;

				case Einheit.g14BI_U_kPa:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_kPa);
					break;

				case Einheit.g14BI_U_PaG:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_Pa);
					break;

				case Einheit.g14BI_U_inH20:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_InchWater);
					break;

				case Einheit.g14BI_U_mmH20:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_MillimiterWater);
					break;

				case Einheit.g14BI_U_inHg:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_InchMercury);
					break;

				case Einheit.g14BI_U_kgcm2:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_KgcSquare);
					break;

				case Einheit.g14BI_U_mmHg:
					fValueISO = UnitConv.UserToISO(tmeasValue.Value.fValue, ConverterUnits.Pressure_Millimeter_Mercury);
					break;

				default:
					// The default goes through the mbar conversion, and that converted value, not
					// 0, is passed on, so the warning shows the substituted number.
					fValueISO = UnitConv.UserToISO((float)920, ConverterUnits.Pressure_MBar);
					DefaultValueUsed(tmeasValue, fValueISO, "GetHectoPascalValue");
					break;
			}

			return fValueISO;
		}

		public float GetSecondsValue(TMEASVALUE value)
		{
			float fValueISO;
			switch ((Einheit)value.wUnit)
			{
				case Einheit.g14BI_U_sec:
					fValueISO = (float)value.Value.fValue;
					break;

				case Einheit.g14BI_U_min:
					// For example, 2.5 min becomes 150 s.
					fValueISO = (float)value.Value.fValue * 60;
					break;

				case Einheit.g14BI_U_h:
					// For example, 1.5 h becomes 1.5 × 3600 = 5400 s.
					fValueISO = (float)value.Value.fValue * 60 * 60;
					break;

				default:
					fValueISO = 0;
					DefaultValueUsed(value, 0, "GetSecondsValue");
					break;
			}

			return fValueISO;
		}

		public float GetMeterValue(TMEASVALUE value)
		{
			float fValueISO;
			switch ((Einheit)value.wUnit)
			{
				case Einheit.g14BI_U_m:
					fValueISO = value.Value.fValue;
					break;

				case Einheit.g14BI_U_cm:
					// For example, 250 cm becomes 2.5 m, and 1200 mm in the next case becomes 1.2
					// m.
					fValueISO = (float)value.Value.fValue / 100;
					break;

				case Einheit.g14BI_U_mm:
					fValueISO = (float)value.Value.fValue / 1000;
					break;

				case Einheit.g14BI_U_in:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.Inch);
					break;

				case Einheit.g14BI_U_ft:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.Foot);
					break;

				default:
					fValueISO = 0;
					DefaultValueUsed(value, 0, "GetMeterValue");
					break;
			}

			return fValueISO;
		}

		/// <summary>
		/// Only logs a warning with the original value, the unit name resolved for this device
		/// type, the substitute and the caller's label; the caller sets the returned value itself.
		/// </summary>
		private void DefaultValueUsed(TMEASVALUE value, float fDefaultValue, string what)
		{
			m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.Warning, 0, "Length of " + value.Value.fValue + " in unknown unit " +
				IdToString.GetUnit(m_settings.DeviceType, value.wUnit) + " was replaced by default value " + fDefaultValue + " for " + what);
		}

		public float GetCelsiusValue(TMEASVALUE value)
		{
			float fValueISO;
			switch ((Einheit)value.wUnit)
			{
				case Einheit.g14BI_U_DegC:
					fValueISO = value.Value.fValue;
					break;
				case Einheit.g14BI_U_DegF:
					fValueISO = UnitConv.UserToISO(value.Value.fValue, ConverterUnits.Temperature_Fahrenheit);
					break;
				default:
					// An unknown temperature unit is read as 20 °C rather than 0.
					fValueISO = 20;
					DefaultValueUsed(value, 20, "GetCelsiusValue");
					break;
			}

			return fValueISO;
		}

		/// <summary>
		/// Accepts the same ten units GetHectoPascalValue reads, so any pressure that method
		/// accepts can be written back in its original unit. Unlike the other writers, an unknown
		/// template unit throws instead of falling back to hPa, so callers must pass a template
		/// with a supported pressure unit.
		/// </summary>
		public TMEASVALUE GetCustomPressure(float fValueISO, TMEASVALUE defaultMeasValue)
		{
			TMEASVALUE tmeasValue;
			tmeasValue = new TMEASVALUE();
			tmeasValue.wUnit = defaultMeasValue.wUnit;
			tmeasValue.byExp = defaultMeasValue.byExp;
			switch ((Einheit)defaultMeasValue.wUnit)
			{
				case Einheit.g14BI_U_mbar:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_MBar);
					break;

				case Einheit.g14BI_U_psi:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_PSI);
					break;

				case Einheit.g14BI_U_kPa:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_kPa);
					break;

				case Einheit.g14BI_U_PaG:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_Pa);
					break;

				case Einheit.g14BI_U_kgcm2:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_KgcSquare);
					break;

				case Einheit.g14BI_U_inH20:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_InchWater);
					break;

				case Einheit.g14BI_U_mmH20:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_MillimiterWater);
					break;

				case Einheit.g14BI_U_inHg:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_InchMercury);
					break;

				case Einheit.g14BI_U_mmHg:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Pressure_Millimeter_Mercury);
					break;

				case Einheit.g14BI_U_hPa:
					tmeasValue.Value.fValue = fValueISO;
					// Result keeps the hPa unit of the template, and the value passes through
					// unchanged.
					tmeasValue.wUnit = (UInt16)Einheit.g14BI_U_hPa;
					break;

				default:
					throw new Exception("unknown pressure unit: " + defaultMeasValue.wUnit);
			}

			return tmeasValue;
		}

		public TMEASVALUE GetCustomTemperature(float fValueISO, TMEASVALUE defaultMeasValue)
		{
			TMEASVALUE tmeasValue;
			tmeasValue = new TMEASVALUE();
			tmeasValue.wUnit = defaultMeasValue.wUnit;
			tmeasValue.byExp = defaultMeasValue.byExp;
			// Only Fahrenheit is converted; any other template unit, Celsius included, yields the
			// value in °C, with wUnit overwritten to DegC.
			switch ((Einheit)defaultMeasValue.wUnit)
			{
				case Einheit.g14BI_U_DegF:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Temperature_Fahrenheit);
					break;
				default:
					tmeasValue.Value.fValue = fValueISO;
					tmeasValue.wUnit = (UInt16)Einheit.g14BI_U_DegC;
					break;
			}

			return tmeasValue;
		}

		#region area

		public TMEASVALUE GetCustomArea(float fValueISO, TMEASVALUE defaultMeasValue)
		{
			TMEASVALUE tmeasValue;
			tmeasValue = new TMEASVALUE();
			tmeasValue.wUnit = defaultMeasValue.wUnit;
			tmeasValue.byExp = defaultMeasValue.byExp;
			// Square metres have no case of their own, so they reach the default together with
			// unknown units and come back in square metres unchanged.
			switch ((Einheit)defaultMeasValue.wUnit)
			{
				// The value in square metres is converted to kcmil, matching the reader.
				case Einheit.g14BI_U_Area_kcmil:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.areaKCirMil);
					break;

				case Einheit.g14BI_U_Area_cm2:
					// For example, 0.02 m² becomes 0.02 × 100 × 100 = 200 cm².
					tmeasValue.Value.fValue = fValueISO * 100 * 100;
					break;

				case Einheit.g14BI_U_Area_sqin:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.areaInchSquare);
					break;

				case Einheit.g14BI_U_Area_sqft:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.areaFootSquare);
					break;

				default:
					tmeasValue.Value.fValue = fValueISO;
					// The unit is overwritten, so an unknown template unit is reported as square
					// metres rather than kept.
					tmeasValue.wUnit = (UInt16)Einheit.g14BI_U_Area_qm;
					break;
			}

			return tmeasValue;
		}

		#endregion area

		#region length

		public TMEASVALUE GetCustomLength(float fValueISO, TMEASVALUE defaultMeasValue)
		{
			TMEASVALUE tmeasValue;
			tmeasValue = new TMEASVALUE();
			tmeasValue.wUnit = defaultMeasValue.wUnit;
			tmeasValue.byExp = defaultMeasValue.byExp;
			// Metres, like unknown units, reach the default and are returned in metres with the
			// unit overwritten.
			switch ((Einheit)defaultMeasValue.wUnit)
			{
				case Einheit.g14BI_U_mm:
					// For example, 0.75 m becomes 750 mm, and in the next case 0.75 m becomes 75
					// cm.
					tmeasValue.Value.fValue = fValueISO * 1000;
					break;

				case Einheit.g14BI_U_cm:
					tmeasValue.Value.fValue = fValueISO * 100;
					break;

				case Einheit.g14BI_U_ft:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Foot);
					break;

				case Einheit.g14BI_U_in:
					tmeasValue.Value.fValue = UnitConv.ISOToUser(fValueISO, ConverterUnits.Inch);
					break;

				default:
					tmeasValue.Value.fValue = fValueISO;
					tmeasValue.wUnit = (UInt16)Einheit.g14BI_U_m;
					break;
			}

			return tmeasValue;
		}

		#endregion length
	}
    #endregion UnitConverter3502010
}
