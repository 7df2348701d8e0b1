namespace Obbera.Modul.Instrument
{
	/// <summary>
	/// numbered messages of the read and load modules (resource keys "Error.&lt;number&gt;"); the
	/// numbers that the modules write as literals are left free
	/// </summary>
	public enum ErrorTable
	{
		ERR_INTERN = 17001,
		ERR_INSERT_DB = 17002,
		INF_NO_MEMORY = 17004,
		ERR_MISC_SYSTEM = 17005,
		QUEST_UPDATE_LOCATION = 17006,
		QUEST_SEARCH_REF = 17007,
		QUEST_SAVE_FOLDER_CREATE = 17008,
		QUEST_SAVE_FOLDER_CREATE_TG = 17009,
		QUEST_COMBINE_PROTOCOL = 17010,
		QUEST_DEVICE_DATA_DELETE = 17011,
		ERR_CANNOT_DELETE_FROM_INSTRUMENT = 17013,
		INF_MSD_REQUESTED = 17014
	}
}
