/*
 * Maps numeric measurement type ids to localized display names and sorts ids into groups.
 * TranslateNames builds a FieldList keyed by the id as text. It picks a fixed set of ids per
 * ProgramType, narrows it by config flags, an online-only switch and the current locale's LCID,
 * then appends user-defined types stored in machine config from 10000 up. ChangeToString uses that
 * list to rename a field list whose names are ids, with or without a "MeasureData." prefix.
 * IsHeatingCheckType and IsParticleType parse an id string and test it against the constants;
 * every method is static and keeps no state between calls.
 */
namespace ElnoRex
{
	public class MeasureTypes
	{
		#region const MeasureIds

		/// <summary>
		/// Ids are plain ints, but the lists in TranslateNames use their text form: 346 is stored
		/// under the key "346" and its name is read from "Translate.MeasType.346".
		/// </summary>
		public const int COMBINED_MEASUREMENT = 346;
		public const int LEAKAGE_MEASUREMENT = 120;
		public const int PRE_POST_CHECK = 3041;
		public const int SOURCE_CHECK = 3040;
		public const int REPEATABILITY_CHECK = 3045;
		public const int LINEARITY_CHECK = 3046;
		public const int STABILITY_CHECK = 3047;
		public const int BIAS_CHECK = 3048;

		/// <summary>
		/// FIRST and LAST bound an inclusive range, so any id placed between them is reported as a
		/// heating check by IsHeatingCheckType.
		/// </summary>
		public const int FIRST_HEATING_CHECK_TYPE = 3010; // 3010, 3011, 3012, 3013 muss immer zusammen sein

		public const int LAST_HEATING_CHECK_TYPE = 3013;

		/// <summary>
		/// The three particle ids (3019, 3025, 3054) are not contiguous, so IsParticleType compares
		/// against each one instead of testing a range.
		/// </summary>
		public const int PARTICLE_COMPLIANCE = 3025;
		public const int PARTICLE_ADJUSTMENT = 3019;
		public const int PARTICLE_APPROVAL = 3054;

		/// <summary>
		/// First id for user-defined types. TranslateNames scans machine config from here up to
		/// UserMeasType.NextNumber, and ChangeToString keeps any id at or above it even when no
		/// name is configured.
		/// </summary>
		private const int USER_TYPE_NEW_NR_START = 10000;

		/// <summary>
		/// Returns true only for a numeric string within 3010..3013 inclusive: "3012" gives true,
		/// while "3014" and "abc" give false. int.TryParse returns false for null or empty input,
		/// so no exception escapes. The check ignores HasHeizungscheck, so 3010 counts here even
		/// where TranslateNames leaves it out.
		/// </summary>
		public static bool IsHeatingCheckType(string strTypeIndex)
		{
			bool bReturn = false;
			int iValue;
			if (int.TryParse(strTypeIndex, out iValue))
			{
				if ((iValue >= FIRST_HEATING_CHECK_TYPE) && (iValue <= LAST_HEATING_CHECK_TYPE))
				{
					bReturn = true;
				}
			}
			return bReturn;
		}

		/// <summary>
		/// True only for "3019", "3025" or "3054"; anything that does not parse, null included,
		/// yields false. int.TryParse accepts leading and trailing whitespace, so " 3025" also
		/// gives true.
		/// </summary>
		public static bool IsParticleType(string strTypeIndex)
		{
			bool bReturn = false;
			int iValue;
			if (int.TryParse(strTypeIndex, out iValue))
			{
				if ((iValue == PARTICLE_COMPLIANCE) || (iValue == PARTICLE_ADJUSTMENT) || (iValue == PARTICLE_APPROVAL))
				{
					bReturn = true;
				}
			}
			return bReturn;
		}
		#endregion

		#region public static Obbera.Base.FieldList TranslateNames(...)
		/// <summary>
		/// Builds the id-to-name list for one program type. Usually the name key is
		/// "Translate.MeasType." plus the same id; Handheld 350 and the default list's 101, 111 and
		/// 121 use another key. With bIgnoreNonOnlineTypes true, 346 is left out, and so are the
		/// Service entries guarded by bDoShowAllOnlineTypes or the compliance test. The Handheld,
		/// Easy, Basic and default lists do not depend on it. Each call creates a new
		/// ResourceManager and Config.
		/// </summary>
		public static Obbera.Base.FieldList TranslateNames(DalmeRex.Database database, Obbera.Base.ProgramType programType, bool bIgnoreNonOnlineTypes)
		{
			bool bDoShowAllOnlineTypes = !bIgnoreNonOnlineTypes;
			// Names come from the ElnoRex.ElnoRex resources, looked up as "Translate.MeasType."
			// plus the id.
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", System.Reflection.Assembly.GetAssembly(System.Type.GetType("ElnoRex.MeasureTypes")));
			// Config supplies the HasComplianceTest and HasHeizungscheck flags and the user type
			// entries read after the switch.
			DalmeRex.Config config = new DalmeRex.Config(database);

			Obbera.Base.FieldList fields = new Obbera.Base.FieldList();

			// Added ahead of the switch, so when online types are shown, 346 is the first entry
			// for every program type.
			if (bDoShowAllOnlineTypes)
			{
				fields.AddField(COMBINED_MEASUREMENT.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + COMBINED_MEASUREMENT.ToString()));
			}

			// Each case appends its own fixed list, and a ProgramType not named here falls to
			// default.
			switch (programType)
			{
				case Obbera.Base.ProgramType.Service:
					fields.AddField("0", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.0"));
					if (bDoShowAllOnlineTypes)
					{
						fields.AddField("349", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.349"));
						fields.AddField("348", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.348"));
						fields.AddField("347", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.347"));
					}
					fields.AddField("99", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.99"));
					fields.AddField("138", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.138"));
					fields.AddField("3000", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3000"));

					if (bDoShowAllOnlineTypes)
					{
						fields.AddField("137", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.137"));
						fields.AddField("145", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.145"));
						fields.AddField("146", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.146"));
						fields.AddField("3003", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3003"));
						fields.AddField("3006", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3006"));
						fields.AddField("3020", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3020"));
						fields.AddField("3021", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3021"));
					}
					// The condition also requires online types to be shown, so
					// bIgnoreNonOnlineTypes hides this block just as it hides the blocks around
					// it.
					if (config.HasComplianceTest && !bIgnoreNonOnlineTypes)  // nur sichtbar bei CS200, da noch keine Datenbanken für CS100 oder CS50 zum Test existieren
					{
						fields.AddField("3030", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3030"));
						fields.AddField("3031", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3031"));
						fields.AddField("3032", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3032"));
						fields.AddField("3033", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3033"));
						fields.AddField("3034", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3034"));
						fields.AddField(SOURCE_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + SOURCE_CHECK.ToString()));
						fields.AddField(PRE_POST_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + PRE_POST_CHECK.ToString()));
						fields.AddField("3042", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3042"));
						fields.AddField(REPEATABILITY_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + REPEATABILITY_CHECK.ToString()));
						fields.AddField(LINEARITY_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + LINEARITY_CHECK.ToString()));
						fields.AddField(STABILITY_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + STABILITY_CHECK.ToString()));
						fields.AddField(BIAS_CHECK.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + BIAS_CHECK.ToString()));
					}

					if (bDoShowAllOnlineTypes)
					{
						fields.AddField("3063", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3063"));
						fields.AddField("3064", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3064"));
						fields.AddField("3065", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3065"));
						fields.AddField("3066", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3066"));
					}

					// Adds at most one locale-dependent entry: 3001 for LCIDs 1029, 1031, 3079 and
					// 5127, 3002 for 1036, and neither for any other LCID.
					switch (Obbera.Base.Localize.Location.LCID)
					{
						case 1029:
						case 1031:
						case 3079:
						case 5127:
							fields.AddField("3001", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3001"));
							break;
						case 1036:
							fields.AddField("3002", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3002"));
							break;
					}
					break;

				case Obbera.Base.ProgramType.Handheld:
					fields.AddField("0", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.0"));
					fields.AddField("175", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.175"));
					fields.AddField("199", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.199"));  // Türkei
					// The name for 350 comes from the "Translate.MeasType.350EMon" key rather than
					// the "350" key that Basic and default use, so the same id can read
					// differently in Handheld.
					fields.AddField("350", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.350EMon"));
					fields.AddField("351", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.351"));
					fields.AddField("910", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.910"));
					fields.AddField("920", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.920"));
					fields.AddField("921", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.921"));
					fields.AddField("922", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.922"));
					fields.AddField("923", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.923"));
					fields.AddField("931", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.931"));
					fields.AddField("932", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.932"));
					break;

				// Easy is the only case that adds no "0" entry; all of its ids lie in the 5000
				// range.
				case Obbera.Base.ProgramType.Easy:
					fields.AddField("5000", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5000"));
					fields.AddField("5005", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5005"));
					fields.AddField("5006", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5006"));
					fields.AddField("5007", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5007"));
					fields.AddField("5008", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5008"));
					fields.AddField("5009", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5009"));
					fields.AddField("5010", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5010"));
					fields.AddField("5011", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5011"));
					fields.AddField("5998", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5998"));
					fields.AddField("5999", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5999"));
					break;

				// Basic holds the longest list and includes every heating check and particle id.
				case Obbera.Base.ProgramType.Basic:
					fields.AddField("0", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.0"));
					fields.AddField("99", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.99"));
					fields.AddField("100", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.100"));
					fields.AddField("101", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.101"));
					fields.AddField("110", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.110"));
					fields.AddField("111", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.111"));
					fields.AddField(LEAKAGE_MEASUREMENT.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + LEAKAGE_MEASUREMENT.ToString()));
					fields.AddField("121", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.121"));
					fields.AddField("130", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.130"));
					fields.AddField("131", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.131"));
					fields.AddField("134", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.134"));
					fields.AddField("135", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.135"));
					fields.AddField("136", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.136"));
					fields.AddField("137", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.137"));
					fields.AddField("138", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.138"));
					fields.AddField("140", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.140"));
					fields.AddField("141", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.141"));
					fields.AddField("142", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.142"));
					fields.AddField("143", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.143"));
					fields.AddField("145", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.145"));
					fields.AddField("146", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.146"));
					fields.AddField("147", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.147"));
					fields.AddField("148", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.148"));
					fields.AddField("149", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.149"));
					fields.AddField("150", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.150"));
					fields.AddField("154", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.154"));
					fields.AddField("155", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.155"));
					fields.AddField("156", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.156"));
					fields.AddField("157", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.157"));
					fields.AddField("158", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.158"));
					fields.AddField("159", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.159"));
					fields.AddField("160", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.160"));
					fields.AddField("161", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.161"));
					fields.AddField("162", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.162"));
					fields.AddField("163", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.163"));
					fields.AddField("164", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.164"));
					fields.AddField("165", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.165"));
					fields.AddField("166", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.166"));
					fields.AddField("167", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.167"));
					fields.AddField("170", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.170"));
					fields.AddField("175", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.175"));
					fields.AddField("350", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.350"));
					fields.AddField("351", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.351"));
					fields.AddField("900", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.900"));
					fields.AddField("910", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.910"));
					fields.AddField("3000", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3000"));
					fields.AddField("3001", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3001"));
					fields.AddField("3002", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3002"));
					fields.AddField("3003", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3003"));
					fields.AddField("3004", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3004"));
					fields.AddField("3005", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3005"));
					fields.AddField("3006", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3006"));
					fields.AddField("3007", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3007"));
					fields.AddField("3008", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3008"));
					fields.AddField("3009", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3009"));
					// Only 3010 depends on HasHeizungscheck; 3011 to 3013 follow in every Basic
					// list, so without the flag the heating range is listed from 3011.
					if (config.HasHeizungscheck)
					{
						fields.AddField(FIRST_HEATING_CHECK_TYPE.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + FIRST_HEATING_CHECK_TYPE.ToString()));
					}
					fields.AddField("3011", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3011"));
					fields.AddField("3012", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3012"));
					fields.AddField(LAST_HEATING_CHECK_TYPE.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + LAST_HEATING_CHECK_TYPE.ToString()));
					fields.AddField("3014", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3014"));
					fields.AddField("3015", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3015"));
					fields.AddField("3016", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3016"));
					fields.AddField("3017", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3017"));
					fields.AddField(PARTICLE_ADJUSTMENT.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + PARTICLE_ADJUSTMENT.ToString()));
					fields.AddField("3022", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3022"));
					fields.AddField("3023", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3023"));
					fields.AddField("3024", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3024"));
					fields.AddField(PARTICLE_COMPLIANCE.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + PARTICLE_COMPLIANCE.ToString()));
					fields.AddField("3026", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3026"));
					// 3050 to 3053 appear only when the current LCID is 3079; they sit between
					// 3026 and 3054, which keeps the Basic ids ascending.
					if (Obbera.Base.Localize.Location.LCID == 3079)
					{
						fields.AddField("3050", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3050"));
						fields.AddField("3051", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3051"));
						fields.AddField("3052", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3052"));
						fields.AddField("3053", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3053"));
					}
					fields.AddField(PARTICLE_APPROVAL.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType." + PARTICLE_APPROVAL.ToString()));
					fields.AddField("3055", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3055"));
					fields.AddField("3056", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3056"));
					fields.AddField("3057", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3057"));
					fields.AddField("3058", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3058"));
					fields.AddField("3063", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3063"));
					fields.AddField("3064", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3064"));
					fields.AddField("3065", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3065"));
					fields.AddField("3066", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3066"));

					fields.AddField("5010", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.5010"));
					break;

				// The default list reuses names: 101, 111 and 121 are shown with the texts of 100,
				// 110 and 120, so each pair reads alike.
				default:
					fields.AddField("0", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.0"));
					fields.AddField("99", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.99"));
					fields.AddField("100", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.100"));
					fields.AddField("101", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.100"));
					fields.AddField("110", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.110"));
					fields.AddField("111", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.110"));
					fields.AddField(LEAKAGE_MEASUREMENT.ToString(), Obbera.Base.Localize.GetText(rm, "Translate.MeasType.120"));
					fields.AddField("121", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.120"));
					fields.AddField("130", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.130"));
					fields.AddField("150", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.150"));
					fields.AddField("170", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.170"));
					fields.AddField("175", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.175"));
					fields.AddField("350", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.350"));
					fields.AddField("351", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.351"));
					fields.AddField("900", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.900"));
					fields.AddField("910", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.910"));
					fields.AddField("3000", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3000"));
					fields.AddField("3001", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3001"));
					fields.AddField("3002", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3002"));
					fields.AddField("3003", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3003"));
					fields.AddField("3006", Obbera.Base.Localize.GetText(rm, "Translate.MeasType.3006"));
					break;
			}

			// neue überschreibbare Measuretypes
			string strNextUserMeasType = config.getValueMachine("UserMeasType.NextNumber", "10000");
			// NextNumber acts as an exclusive upper bound and defaults to "10000", which leaves
			// the loop empty; "10003" checks 10000, 10001 and 10002. Convert.ToInt32 throws
			// FormatException when the setting is not numeric.
			int iMax = System.Convert.ToInt32(strNextUserMeasType);
			for (int i = USER_TYPE_NEW_NR_START; i < iMax; i++)
			{
				// Ids with an empty name are skipped, so gaps in the numbering are allowed; a
				// configured name is added as stored, without a resource lookup.
				string strName = config.getValueMachine("UserMeasType." + i.ToString(), string.Empty);
				if (strName.Length > 0)
				{
					fields.AddField(i.ToString(), strName);
				}
			}

			return fields;
		}

		/// <summary>
		/// Shorthand that keeps online types in the list.
		/// </summary>
		public static Obbera.Base.FieldList TranslateNames(DalmeRex.Database database, Obbera.Base.ProgramType programType)
		{
			return TranslateNames(database, programType, false);
		}

		/// <summary>
		/// Renames the fields of fieldsOrg whose names are measurement type ids. "MeasureData." is
		/// removed from each name for the lookup, but the output keeps the original name. A name
		/// found in TranslateNames gets the translated text. A numeric name of 10000 or more that
		/// is not found keeps its original value, and every other field is dropped. When a name
		/// repeats, the first occurrence wins.
		/// </summary>
		public static Obbera.Base.FieldList ChangeToString(Obbera.Base.FieldList fieldsOrg, DalmeRex.Database database, Obbera.Base.ProgramType programType)
		{
			Obbera.Base.FieldList fields = new Obbera.Base.FieldList();
			// Built once with online types included, so every id TranslateNames can return for
			// this program type is recognized.
			Obbera.Base.FieldList types = TranslateNames(database, programType);

			for (int i = 0; i < fieldsOrg.Count; i++)
			{
				string strFieldName = fieldsOrg.GetFieldName(i);
				// Replace removes every occurrence of the prefix, not only a leading one;
				// "MeasureData.120" becomes "120".
				string strFieldNameTest = strFieldName.Replace("MeasureData.", string.Empty);

				// int.MinValue marks a name that is not numeric. It is below
				// USER_TYPE_NEW_NR_START, so such a name fails the user type test below and
				// is dropped.
				int typeId = int.MinValue;
				try
				{
					// Convert.ToInt32 throws for text that is not a whole number, such as "Temp"
					// or "1.5"; the empty catch then leaves the marker in place.
					typeId = System.Convert.ToInt32(strFieldNameTest);
				}
				catch { }


				string strFieldValue = fieldsOrg.GetField(i);

				// known types from MeasureTypes
				if (types.IsAvailable(strFieldNameTest))
				{
					// The lookup uses the stripped name, but storage uses the full one. In Basic,
					// "MeasureData.120" is stored under that name with the localized text of 120,
					// and a configured user type 10001 gets its config name.
					strFieldValue = types.GetField(strFieldNameTest);
					// Checked before adding, so a name repeated in fieldsOrg keeps its first
					// value.
					if (!fields.IsAvailable(strFieldName))
					{
						fields.AddField(strFieldName, strFieldValue);
					}
					continue;
				}
				else if (typeId >= USER_TYPE_NEW_NR_START)
				{
					// Reached for ids of 10000 or more with no configured name, which are absent
					// from types; these keep the value from fieldsOrg. Unlisted names below 10000,
					// such as "MeasureData.55", and non-numeric names match neither branch and are
					// left out.
					if (!fields.IsAvailable(strFieldName))
					{
						fields.AddField(strFieldName, strFieldValue);
					}
					continue;
				}
			}

			return fields;
		}
		#endregion
	}
}
