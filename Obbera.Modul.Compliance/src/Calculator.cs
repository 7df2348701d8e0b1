using System;
using ElnoRex;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// The results of a compliance measurement. Each measured mean (C_A) is corrected against the
	/// calibration: C_GAS = (C_A - C_0) * C_S / (C_M - C_0), where C_0 and C_M are the analyser's
	/// zero and span readings averaged over the pre- and post-check (C_P0, C_PS) and C_S is the
	/// span gas's concentration. NOx is NO + NO2. Emission rates follow from the F factor (dscf
	/// per MMBtu) at the corrected O2: lb/MMBtu = ppm * K * F * 20.9 / (20.9 - O2), with K in lb/scf
	/// per ppm (NOx as NO2, CO); lb/hr = lb/MMBtu * heat input (MMBtu/hr); engines give g/hp-hr
	/// from their heat input, horsepower * specific fuel consumption (Btu/hp-hr). A result that
	/// lacks one of its inputs reads "-".
	/// </summary>
	class Calculator
	{
		#region Constants
		private const float LB_PER_SCF_PPM_NOX = 1.194e-7f;
		private const float LB_PER_SCF_PPM_CO = 7.268e-8f;
		private const float GRAMS_PER_LB = 453.592f;
		private const float O2_AIR = 20.9f;
		#endregion

		private float? _nox, _noxLbMMBtu, _coLbMMBtu, _noxLbHr, _coLbHr, _noxGmHpHr, _coGmHpHr;
		private float? _o2, _co, _no, _no2;

		#region inputs
		public float C_A_O2 { get; set; }
		public float? C_P0_O2 { get; set; }
		public float? C_PS_O2 { get; set; }
		public float? C_S_O2 { get; set; }
		public float C_A_CO { get; set; }
		public float? C_P0_CO { get; set; }
		public float? C_PS_CO { get; set; }
		public float? C_S_CO { get; set; }
		public float C_A_NO { get; set; }
		public float? C_P0_NO { get; set; }
		public float? C_PS_NO { get; set; }
		public float? C_S_NO { get; set; }
		public float C_A_NO2 { get; set; }
		public float? C_P0_NO2 { get; set; }
		public float? C_PS_NO2 { get; set; }
		public float? C_S_NO2 { get; set; }

		public float F { get; set; }
		public float HeatInput { get; set; }
		public float EngineHorsepower { get; set; }
		public float SpecificFuelConsumption { get; set; }
		public EquipmentType EquipmentType { get; set; }
		#endregion

		public void DoCalculations()
		{
			_o2 = Corrected(C_A_O2, C_P0_O2, C_PS_O2, C_S_O2);
			_co = Corrected(C_A_CO, C_P0_CO, C_PS_CO, C_S_CO);
			_no = Corrected(C_A_NO, C_P0_NO, C_PS_NO, C_S_NO);
			_no2 = Corrected(C_A_NO2, C_P0_NO2, C_PS_NO2, C_S_NO2);
			_nox = _no + _no2;

			_noxLbMMBtu = LbPerMMBtu(_nox, LB_PER_SCF_PPM_NOX);
			_coLbMMBtu = LbPerMMBtu(_co, LB_PER_SCF_PPM_CO);
			_noxLbHr = Positive(HeatInput) * _noxLbMMBtu;
			_coLbHr = Positive(HeatInput) * _coLbMMBtu;

			bool engine = EquipmentType >= EquipmentType.EngineBelow500HPWithoutFuelMeter && EquipmentType <= EquipmentType.EngineAbove500HPWithFuelMeter;
			float? engineHeatInput = engine ? Positive(EngineHorsepower) * Positive(SpecificFuelConsumption) / 1e6f : null;
			_noxGmHpHr = engineHeatInput * _noxLbMMBtu * GRAMS_PER_LB / EngineHorsepower;
			_coGmHpHr = engineHeatInput * _coLbMMBtu * GRAMS_PER_LB / EngineHorsepower;
		}

		private static float? Corrected(float measured, float? zero, float? span, float? spanGas)
		{
			if (float.IsNaN(measured) || null == zero || null == span || null == spanGas || span == zero)
				return null;
			return (measured - zero) * spanGas / (span - zero);
		}

		private float? LbPerMMBtu(float? ppm, float lbPerScfPpm)
		{
			if (null == _o2 || _o2 >= O2_AIR)
				return null;
			return ppm * lbPerScfPpm * Positive(F) * O2_AIR / (O2_AIR - _o2);
		}

		private static float? Positive(float value)
		{
			return value > 0 ? value : (float?)null;
		}

		/// <summary>
		/// The limit of repeatability and stability: a deviation from the reference under 1 unit
		/// (ppm) or within 3 % of it; with relativeOnly (O2) only the 3 %.
		/// </summary>
		public static bool IsWithinLimit(float maxDeviation, float reference, bool relativeOnly)
		{
			return (!relativeOnly && maxDeviation < 1.0f) || (reference > 0 && maxDeviation / reference <= 0.03f);
		}

		private static string Format(float? value, string format)
		{
			return null == value ? "-" : value.Value.ToString(format);
		}

		#region results
		public string C_GAS_O2_String { get { return Format(_o2, "F2"); } }
		public string C_GAS_CO_String { get { return Format(_co, "F1"); } }
		public string C_GAS_NO_String { get { return Format(_no, "F1"); } }
		public string C_GAS_NO2_String { get { return Format(_no2, "F1"); } }
		public string C_GAS_NOX_String { get { return Format(_nox, "F1"); } }
		public string NOX_LB_MMBTU_String { get { return Format(_noxLbMMBtu, "F4"); } }
		public string CO_LB_MMBTU_String { get { return Format(_coLbMMBtu, "F4"); } }
		public string NOX_LB_HR_String { get { return Format(_noxLbHr, "F3"); } }
		public string CO_LB_HR_String { get { return Format(_coLbHr, "F3"); } }
		public string NOX_GM_HP_HRS_String { get { return Format(_noxGmHpHr, "F3"); } }
		public string CO_GM_HP_HRS_String { get { return Format(_coGmHpHr, "F3"); } }
		#endregion
	}
}
