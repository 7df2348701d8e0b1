namespace ElnoRex
{
	/// <summary>
	/// the number by which the read and load modules tell their instrument apart (m_iDevice);
	/// the same numbers as their switches use
	/// </summary>
	public enum DeviceSurface
	{
		OBBERA320 = 320,
		OBBERA324 = 324,
		OBBERA330 = 330,
		OBBERA300_2018 = 3002018
	}
}
