using System;

namespace ElnoRex
{
	/// <summary>
	/// A location (measure place) as an instrument stores it: folder and name, the customer's
	/// address, the flow and ambient data, and the boiler and burner details.
	/// </summary>
	public class LocationDescr
	{
		#region folder and location
		public string strFolder = string.Empty;
		public string strLocation = string.Empty;
		public string strName = string.Empty;
		public string strLocationName = string.Empty;
		public string strLocationComment = string.Empty;
		public int CanID;
		public bool IsActiveMeasurePlace;
		/// <summary> Set by the driver when the folder did not exist in the program before. </summary>
		public bool FolderIsNew;
		/// <summary> Set by the driver when the location did not exist in the program before. </summary>
		public bool LocationIsNew;
		#endregion

		#region customer and address
		public string strCustomerOrCompanyName = string.Empty;
		public string strGivenName = string.Empty;
		public string strRoad = string.Empty;
		public string strZIP = string.Empty;
		public string strCity = string.Empty;
		public string strCountry = string.Empty;
		public string strPhoneNumber = string.Empty;
		public string strEmailAddress = string.Empty;
		#endregion

		#region flow and ambient data (ISO units)
		public string Fuel = string.Empty;
		public string Refrigerant = string.Empty;
		public string TelltaleNumber = string.Empty;
		public int CrossSectionType;
		public float CrossDimA;
		public float CrossDimB;
		public float PitotFactor;
		public float OffsetFactor;
		public float Altitude;
		public float TempAmbAir;
		public float HumAmbAir;
		public float DewpAmbAir;
		public float AbsPressure;
		#endregion

		#region boiler and burner
		public BoilerType BoilerType;
		public SmokeOutletType SmokeOutletType;
		public string BoilerPower = string.Empty;
		public string BoilerBrand = string.Empty;
		public string BoilerModel = string.Empty;
		public string BoilerSerialNo = string.Empty;
		public string BurnerBrand = string.Empty;
		public string BurnerModel = string.Empty;
		public string InjectorType = string.Empty;
		public DateTime StartUpBoiler;
		public DateTime StartUpBurner;
		public DateTime LastService;
		public DateTime LastChimneyVisit;
		public int AdditionalData1;
		public int AdditionalData2;
		public int AdditionalData3;
		public int AdditionalData4;
		public int AdditionalData5;
		public int AdditionalData6;
		#endregion
	}
}
