// Stand-in for the wcl Bluetooth library (not served): its error codes and their texts.
namespace wcl
{
	public static class wclErrors
	{
		public const int WCL_E_SUCCESS = 0;
		public const int WCL_E_INVALID_ARGUMENT = 1;
		public const int WCL_E_ACCESS_DENIED = 2;
		public const int WCL_E_RADIO_NOT_FOUND = 3;
		public const int WCL_E_DEVICE_NOT_FOUND = 4;
		public const int WCL_E_AUTHENTICATION_FAILED = 5;
		public const int WCL_E_CONNECTION_FAILED = 6;
		public const int WCL_E_NOT_CONNECTED = 7;

		public static string wclGetErrorMessage(int iError)
		{
			switch (iError)
			{
				case WCL_E_SUCCESS: return "Success";
				case WCL_E_INVALID_ARGUMENT: return "Invalid argument";
				case WCL_E_ACCESS_DENIED: return "Access denied";
				case WCL_E_RADIO_NOT_FOUND: return "Bluetooth radio not found";
				case WCL_E_DEVICE_NOT_FOUND: return "Device not found or not in range";
				case WCL_E_AUTHENTICATION_FAILED: return "Authentication failed (wrong PIN)";
				case WCL_E_CONNECTION_FAILED: return "Connection failed";
				case WCL_E_NOT_CONNECTED: return "Not connected";
				default: return "Unknown error " + iError;
			}
		}
	}
}
