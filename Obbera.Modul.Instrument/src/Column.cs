namespace Obbera.Modul.Instrument
{
	/// <summary>
	/// columns of the read module's protocol list (the order of ReadDevice's Column* constants)
	/// </summary>
	public enum Column
	{
		CustomerIDShownDevice = 5,
		Plant = 5,
		SystemIDDevice = 7
	}
}
