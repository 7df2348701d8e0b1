namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// The compliance test method the calibration checks follow (Config.ComplianceTestingMethod).
	/// </summary>
	enum TestMethod
	{
		ASTM_D6522 = 0,
		CTM_030 = 1,
		CTM_034 = 2
	}
}
