namespace Obbera.Modul.Instrument
{
	/// <summary>
	/// the folder and location names that an instrument showed before the program renamed them
	/// </summary>
	public class FolderAndLocation
	{
		public string Folder { get; set; }
		public string Location { get; set; }
	}
}
