namespace ElnoRex.Obbera350
{
	/// <summary>
	/// country version of a first-generation 350 (only its value is handed on; no driver of that
	/// instrument is in the build)
	/// </summary>
	public enum Country350
	{
		Default = 0
	}
}
