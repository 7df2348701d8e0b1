namespace ElnoRex
{
	/// <summary>
	/// Constants of the obbera350 family (so far those the recalibration wizards use).
	/// </summary>
	public static class Constants350
	{
		/// <summary> What the instrument stores as its password when none is set. </summary>
		public const string PWD_EMPTY = "0000";

		/// <summary>
		/// The service master password. None is known to this program, so only the instrument's
		/// own password opens the recalibration.
		/// </summary>
		public const string PWD_MASTER = null;
	}
}
