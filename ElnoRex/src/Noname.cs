/*
 * Creates or finds a placeholder customer, and a heating system tied to it, under the localized
 * name from "Label.Noname.Text". Service stores that name as the customer's ids, while other
 * program types use customer id "0" and put the name in LastName. CreateBothAndGetLocation inserts
 * the customer and then the system. SearchOrCreateAndReturnIdShown reuses an existing placeholder
 * before creating one.
 */
using Obbera;
using Obbera.Base;
using DalmeRex;

namespace ElnoRex
{
	public class Noname
	{
		/// <summary>
		/// Written with format F4 under the current culture, so 920 becomes "920.0000" or
		/// "920,0000" depending on its decimal separator.
		/// </summary>
		public const float DEFAULT_ABS_PRESSURE = 920f;

		private const string CUSTOMER_ID_SHOWN_EASY_HEAT = "0";

		private ProgramType m_programType;
		private Database m_database;
		private System.Resources.ResourceManager m_rm;

		public Noname(Database database, ProgramType programType)
		{
			m_database = database;
			m_programType = programType;
			m_rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", this.GetType().Assembly);
		}
		/// <summary>
		/// The customer is inserted first because the system fields carry its id. SystemID and
		/// Identifier both get the dummy name, and the method returns the SystemID field as it
		/// stands after Insert.
		/// </summary>
		public string CreateBothAndGetLocation(DalmeRex.HeatingSystem heatingSystem)
		{
			string strDummyName = this.LocalizedDummyName;
			string strCustomerId = CreateCustomerAndGetId();
			FieldList systemFields = new Obbera.Base.FieldList();
			systemFields.AddField("CustomerID", strCustomerId);
			systemFields.AddField("SystemID", strDummyName);
			systemFields.AddField("Identifier", strDummyName);
			systemFields.AddField("AbsPressure", DEFAULT_ABS_PRESSURE.ToString("F4"));
			systemFields.AddField("OwnerAddress", "1");

			heatingSystem.Insert(systemFields);

			return systemFields.GetField("SystemID");
		}

		private string CreateCustomerAndGetId()
		{
			string strDummyName = this.LocalizedDummyName;
			FieldList fields = new Obbera.Base.FieldList();
			Customer customer = new DalmeRex.Customer(m_database);
			// Service keeps the dummy name as both the shown and the internal customer id. Other
			// types use "0" as CustomerID and the name as LastName, which matches
			// NoNameCustomerIdShown.
			if (m_programType == ProgramType.Service)
			{
				fields.AddField("CustomerIDShown", strDummyName);
				fields.AddField("CustomerID", strDummyName);
			}
			else
			{
				fields.AddField("CustomerID", CUSTOMER_ID_SHOWN_EASY_HEAT);
				fields.AddField("LastName", strDummyName);
			}
			customer.Insert(m_programType, fields);

			return fields.GetField("CustomerID");
		}

		/// <summary>
		/// Returns the shown id of the first customer whose LastName is the literal "NONAME" or
		/// else the localized name, or else the placeholder's shown id when a customer has it (Service
		/// stores it under that alone). Only when none exists is a new one created, so repeated
		/// calls do not pile up duplicates.
		/// </summary>
		public string SearchOrCreateAndReturnIdShown()
		{
			Customer customer = new Customer(m_database);
			FieldList fields = new Obbera.Base.FieldList();
			fields.AddField("LastName", "NONAME");
			string strReturn = string.Empty;

			strReturn = customer.GetFirstCustomerIDShown(fields);
			if (strReturn == string.Empty)
			{
				fields.SetField("LastName", LocalizedDummyName);
				strReturn = customer.GetFirstCustomerIDShown(fields);
				if (strReturn == string.Empty && customer.IsCustomerIDUsed(NoNameCustomerIdShown))
					strReturn = NoNameCustomerIdShown;
				if (strReturn == string.Empty)
				{
					string strCustomerId = CreateCustomerAndGetId();
					// For non-Service types the fields carry no CustomerIDShown, so it is read
					// back from the stored customer.
					fields = customer.GetCustomerDetails(strCustomerId, false);
					strReturn = fields.GetField("CustomerIDShown");
				}
			}
			return strReturn;
		}

		public string LocalizedDummyName
		{
			get
			{
				return Obbera.Base.Localize.GetText(m_rm, "Label.Noname.Text");
			}
		}

		public string NoNameCustomerIdShown
		{
			get
			{
				if (m_programType == ProgramType.Service)
				{
					return this.LocalizedDummyName;
				}
				return CUSTOMER_ID_SHOWN_EASY_HEAT;
			}
		}
	}
}
