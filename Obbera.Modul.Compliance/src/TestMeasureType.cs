namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// The measurement types of compliance testing (the ids of ElnoRex.MeasureTypes): the tested
	/// measurement and the measurements that hold its checks.
	/// </summary>
	enum TestMeasureType
	{
		NOxMeasurement = 3030,
		PrePostCheckCompliance = ElnoRex.MeasureTypes.PRE_POST_CHECK,
		RepeatabilityCheckCompliance = ElnoRex.MeasureTypes.REPEATABILITY_CHECK,
		StabilityCheckCompliance = ElnoRex.MeasureTypes.STABILITY_CHECK
	}
}
