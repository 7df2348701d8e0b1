namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// The expected/actual value pairs of the manual calibration dialog: test and gas.
	/// </summary>
	enum ExpAct
	{
		ZeroO2,
		ZeroCO,
		ZeroNO,
		ZeroNO2,
		SpanO2,
		SpanCO,
		SpanNO,
		SpanNO2,
		InterferenceO2,
		InterferenceCO,
		InterferenceNO,
		InterferenceNO2
	}
}
