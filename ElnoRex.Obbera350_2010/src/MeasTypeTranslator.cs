/*
 * Maps measurement types to global identifiers used to translate messages and to a flag saying
 * whether the type carries a fuel, and lists the types that are not supported. The constructor
 * fills a static list of MeasTypeFuelRelation entries. The E_MEAS_TYPE overloads of HasFuel and
 * GetGlobalMeasTypeId scan that list, so a MeasTypeTranslator must have been constructed before
 * they run, because the list is only created there. The overloads for FuelType, NoFloat and
 * E_MEASPROG_PRINT_ID use fixed switch tables that ignore the list and give 0 for unmatched
 * values. IsSupported and NotSupportedTypes are static and do not use the list either.
 */
using System.Collections.Generic;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Struct that saves the relation between the eMeasType and
    /// the fuel. In the old NewFormat the measurementtype saved
    /// in the mst-file is the eMeasType for each fuel. Since fw 3.10	
    /// the type is the iMeasType, which is same for all fuel types.
    /// 
    /// </summary>
    internal struct MeasTypeFuelRelation
    {
        /// <summary>
        /// The per-fuel type code that lookups compare against the argument.
        /// </summary>
        public E_MEAS_TYPE eMeasType;
        /// <summary>
        /// Global identifier returned by GetGlobalMeasTypeId. Several entries share one value, for
        /// example the five GASTEST types all map to 5010, so the identifier cannot be mapped back
        /// to a single eMeasType.
        /// </summary>
        public int iMeasType;
        /// <summary>
        /// Returned by HasFuel for the matching type.
        /// </summary>
        public bool HasFuel;

        /// <summary>
        /// Copies the three values unchanged, with no check that the pair is consistent.
        /// </summary>
        internal MeasTypeFuelRelation(E_MEAS_TYPE eType, int iType, bool bHasFuel)
        {
            this.eMeasType = eType;
            this.iMeasType = iType;
            this.HasFuel = bHasFuel;
        }
    }

    /// <summary>
    /// Translator to convert a measurement type from an old format (before 3.10
    /// to an new format. The difference is that the global type of an measurementtype
    /// is the same for all fuel types. The iMeasType is used in 3.10 an newer fw's.
    /// </summary>
    internal class MeasTypeTranslator
    {
        //Liste mit der Relation der eMeasType zu den Globalen Werten und ihren Fueltyp
        private static List<MeasTypeFuelRelation> m_relations;

        /// <summary>
        /// Scans the whole list and returns the HasFuel flag of the last entry whose eMeasType
        /// equals type, since the loop has no break. For example, MEAS_FLUEGAS_CAT gives true and
        /// MEAS_DRAUGHT gives false.
        /// </summary>
        public bool HasFuel(E_MEAS_TYPE type)
        {
            // Result for a type the constructor did not add, so an unlisted type such as
            // MEAS_UNKNOWN is reported as having a fuel.
            bool returnValue = true;

            // Reads the static list, which throws a NullReferenceException if no instance has been
            // constructed yet.
            foreach (MeasTypeFuelRelation actRelationElememt in m_relations)
            {
                if (actRelationElememt.eMeasType == type)
                    returnValue = actRelationElememt.HasFuel;
            }//foreach

            return returnValue;
        }

        /// <summary>
        /// Returns the global identifier ot a measurementtype. With th global identifier the
        /// messages can be translated.
        /// </summary>
        public int GetGlobalMeasTypeId(E_MEAS_TYPE type)
        {
            // Result for a type with no relation, the same 0 the other overloads return for
            // unmatched input. For example, MEAS_PROG_LOADTEST gives 100 and MEAS_UNKNOWN gives 0.
            int retValue = 0;

            // Like HasFuel, this has no break, so the last matching entry decides the result.
            foreach (MeasTypeFuelRelation actMeasTypeRelation in m_relations)
            {
                if (actMeasTypeRelation.eMeasType == type)
                    retValue = actMeasTypeRelation.iMeasType;
            }//foreach

            return retValue;
        }

        /// <summary>
        /// Returns the global id of a normal measurement with fuels
        /// </summary>
        /// <param name="fuelType">type of the fuel</param>
        /// <returns>global identifier</returns>
        public int GetGlobalMeasTypeId(FuelType fuelType)
        {
            // Depends only on the fuel, not on the list. For example, Gas gives 3056, and any
            // FuelType other than Oil, Gas or Solid gives 0.
            int retValue = 0;

            switch (fuelType)
            {
                case FuelType.Oil:
                    retValue = 3055;
                    break;
                case FuelType.Gas:
                    retValue = 3056;
                    break;
                case FuelType.Solid:
                    retValue = 3057;
                    break;
                default:
                    retValue = 0;
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Returns the global id of a normal measurement without fuels
        /// </summary>
        /// <returns>global identifier</returns>
        public int GetGlobalMeasTypeId(NoFloat noFloat)
        {
            int retValue = 0;

            // Selects only on AssociateText. The codes 3054, 3019 and 3025 are the same values the
            // relation table gives MEAS_PROG_PARTICLE_EN303_5, MEAS_PROG_PARTICLE_TEST and
            // MEAS_PROG_PARTICLE, so two different inputs can lead to one identifier.
            switch (noFloat.AssociateText)
            {
                case E_ASSOCIATE_TXT.APPROVAL_TEST:
                    retValue = 3054;
                    break;

                case E_ASSOCIATE_TXT.EINSTELL:
                    retValue = 3019;
                    break;

                case E_ASSOCIATE_TXT.ABNAHME:
                    retValue = 3025;
                    break;
                default:
                    retValue = 0;
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Returns the global id of a measurement from the new PROG type
        /// </summary>
        /// <param name="progPrintId">the new PROG id</param>
        /// <returns>global identifier</returns>
        public int GetGlobalMeasTypeId(E_MEASPROG_PRINT_ID progPrintId)
        {
            int retValue = 0;

            // The eight named print ids map to codes in the range 159 to 166, for example
            // REGULATOR_FLOW gives 164. Any other id gives 0.
            switch (progPrintId)
            {
                case E_MEASPROG_PRINT_ID.LIQUIDGAS_MORE_05:
                    retValue = 160;

                    break;
                case E_MEASPROG_PRINT_ID.LIQUIDGAS_LESS_05:
                    retValue = 162;

                    break;
                case E_MEASPROG_PRINT_ID.LIQUIDGAS_TIGHTNESS:
                    retValue = 161;

                    break;
                case E_MEASPROG_PRINT_ID.LIQUIDGAS_PRESS:
                    retValue = 159;

                    break;
                case E_MEASPROG_PRINT_ID.REGULATOR_IDLE:
                    retValue = 163;

                    break;
                case E_MEASPROG_PRINT_ID.REGULATOR_FLOW:
                    retValue = 164;

                    break;
                case E_MEASPROG_PRINT_ID.REGULATOR_SAV:
                    retValue = 165;

                    break;
                case E_MEASPROG_PRINT_ID.REGULATOR_SBV:
                    retValue = 166;

                    break;
                default:
                    retValue = 0;
                    break;
            }

            return retValue;
        }

        public MeasTypeTranslator()
        {
            // The list is static, so each construction replaces the list that earlier instances
            // use. The content is the same each time, so lookups through an older instance give
            // the same answers.
            m_relations = new List<MeasTypeFuelRelation>();
            //Liste füllen
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_E_DRAUGHT, 134, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_E_DP, 135, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_E_DP, 136, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_SMOKE_NR, 137, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_4PA, 3016, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_DRAUGHT, 138, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_CO_UND, 3004, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LEAKAGE_RATE, 140, false));
            // MEAS_PROG_MAINTEST, MEAS_PROG_LEAKVOLUME, MEAS_PROG_LIQUIDGAS_LEAKVOLUME and
            // MEAS_PROG_LEAKCALCULATION all map to 120, so these types share one translated text.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_MAINTEST, 120, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_PRETEST, 142, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_CO2_AMB, 143, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_OIL_FLOW, 145, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_GAS_FLOW, 146, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_O2_ADD, 147, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_DELTA_T, 148, false));
            // MEAS_PROG_LOADTEST and MEAS_PROG_LIQUIDGAS_PRESS both map to 100, and the two
            // TIGHTNESS entries share 110.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LOADTEST, 100, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LEAKVOLUME, 120, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_TIGHTNESS, 110, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_PRESS, 100, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_LEAKVOLUME, 120, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LEAKCALCULATION, 120, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LIQUIDGAS_TIGHTNESS, 110, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_COMB_LOADTEST, 149, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_WATER_AIR_TIGHTNESS, 154, false));
            // The air and water load programs share 150, unlike the air tightness program with
            // 154.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_WATER_AIR_LOAD, 150, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_WATER_WATER_LOAD, 150, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_UNI_35KW, 155, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_WASTEWATER, 156, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_REGULATOR, 157, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_UNI7129, 158, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_DELTAP, 170, false));
            // MeasType.IsBeforeAfterCat tests for this type, which here carries a fuel and maps to
            // 349.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_FLUEGAS_CAT, 349, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_FLUEGAS_MS, 347, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_FLUEGAS_DP, 348, true));
            // The flue gas entry maps to 3000 with a fuel, while the fuel-specific overload
            // returns 3055 to 3057 for a plain measurement.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_FLUEGAS, 3000, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_LOSS, 3001, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_QUALIGAZ, 3002, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_MIDVAL_ITALY, 3003, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_CO_AMB, 3005, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_SOLID_FUEL, 3006, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_WALLHEATER_STANDARD, 3007, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_WALLHEATER_OIL, 3008, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_WALLHEATER_QULAICERT, 3009, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS, 3011, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_HZG_CHK_SURFACE, 3012, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_HZG_CHK_VENTILATION, 3013, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_HZG_CHK_FRANCE, 3014, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_AIRNR, 3017, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_PARTICLE_TEST, 3019, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_SOLID_FUEL_MS, 3020, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_PARTICLE, 3025, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_PARTICLE_EN303_5, 3054, true));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_CTM_034, 3021, true));
            // All five GASTEST entries share 5010 and have no fuel, so GetGlobalMeasTypeId cannot
            // tell them apart.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_GASTEST_1, 5010, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_GASTEST_2, 5010, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_GASTEST_3, 5010, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_GASTEST_4, 5010, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_GASTEST_5, 5010, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_CARAVAN_CHECK, 167, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_BURNER, 3023, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_CXHY_AMB, 3024, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_3_DELTAP, 3063, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_4_DELTAP, 3064, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_5_DELTAP, 3065, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_CYCLE_MEAN, 3066, false));
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_OENORM_AUSTRIA_OR_HOTSPOT_BIMSCHV_OLD, 3058, true));
            // The final entry. A type added after it is found by the same scans with no other
            // change, unless it duplicates an earlier eMeasType, in which case the later entry
            // wins.
            m_relations.Add(new MeasTypeFuelRelation(E_MEAS_TYPE.MEAS_PROG_BIMSCHV44, 3026, true));
        }

        /// <summary>
        /// Builds a new array on every read, so a caller can keep or change the result without
        /// affecting later reads, but IsSupported allocates once per call.
        /// </summary>
        public static IEnumerable<E_MEAS_TYPE> NotSupportedTypes
        {
            get
            {
                // default(E_MEAS_TYPE) is the enum's zero value, so 0 counts as unsupported
                // whether or not a member is named for it.
                return new[]{ default(E_MEAS_TYPE),
                              E_MEAS_TYPE.MEAS_LEAKAGETEST,
                              E_MEAS_TYPE.MEAS_DEV_OP_VALUES  ,
                              E_MEAS_TYPE.MEAS_FLUEGAS_ZEROING  ,
                              E_MEAS_TYPE.MEAS_CO_FLUEGAS  ,
                              E_MEAS_TYPE.MEAS_HOTSPOT  ,
                              E_MEAS_TYPE.MEAS_LEAKAGE  ,
                              E_MEAS_TYPE.MEAS_WATERTEMP  ,
                              E_MEAS_TYPE.MEAS_2_DELTAP  ,
                              E_MEAS_TYPE.MEAS_DIAGIMMO_CO_AMB,
                              E_MEAS_TYPE.MEAS_DIAGIMMO_CO_FLUEGAS,
                              E_MEAS_TYPE.MEAS_LETBYTEST ,
                              E_MEAS_TYPE.MEAS_MIDVAL_ITALY_VALIDATION ,
                              E_MEAS_TYPE.MEAS_DIAGLMMO_WITH_PIPE ,
                              E_MEAS_TYPE.MEAS_DIAGLMMO_WITHOUT_PIPE ,
                              E_MEAS_TYPE.MEAS_DIAGLMMO_GAS_FLOW ,
                              E_MEAS_TYPE.MEAS_HCT ,
                              E_MEAS_TYPE.MEAS_SANITARY_POWER ,
                              E_MEAS_TYPE.MEAS_MEASCACHE ,
                              E_MEAS_TYPE.MEAS_VT_EQ_AT_AUSTRIA ,
                              E_MEAS_TYPE.MEAS_HOTSPOT_BIMSCHV ,
                              E_MEAS_TYPE.MEAS_PARTICLE ,
                              E_MEAS_TYPE.MEAS_PARTICLE_PARAMETER ,
                              E_MEAS_TYPE.MEAS_PARTICLE_PARAMETER_EN303_5 ,
                              E_MEAS_TYPE.MEAS_PARTICLE_DRAUGHT ,
                              E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE_GAS ,
                              E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE_AIR ,
                              E_MEAS_TYPE.MEAS_LEAKAGETEST_PARTICLE ,
                              E_MEAS_TYPE.MEAS_PARTICLE_FUNCTIONALTEST ,
                              E_MEAS_TYPE.MEAS_FLUEGAS_FEKO ,
                              E_MEAS_TYPE.MEAS_FEKO_PARAMETER ,
                              E_MEAS_TYPE.MEAS_FEKO_SMOKE_NR ,
                              E_MEAS_TYPE.MEAS_MEASCACHES_FEKO ,
                              E_MEAS_TYPE.MEAS_PIPE_VOLUME ,
                              E_MEAS_TYPE.MEAS_PARTICLE_QUARTZ_TEST ,
                              E_MEAS_TYPE.MEAS_BIMSCHV_FINISHED ,
                              E_MEAS_TYPE.MEAS_PROG_AIRNUMBER ,
                              E_MEAS_TYPE.MEAS_PROG_EMS_EMDS ,
                              E_MEAS_TYPE.MEAS_PROG_PARTICLE_EASYHEAT ,
                              E_MEAS_TYPE.MEAS_HZG_CHK_VENTILATION_INPU ,
                              E_MEAS_TYPE.MEAS_PROG_HEATING_TIGHTNESS ,
                              E_MEAS_TYPE.MEAS_PROG_HEATING_LOAD ,
                              E_MEAS_TYPE.MEAS_SOLID_FUEL_ITALY_CONFIG ,
                              E_MEAS_TYPE.MEAS_PROG_ENERGIEMONITOR ,
                              E_MEAS_TYPE.MEAS_PROG_ENERGIEMONITOR_1H ,
                              E_MEAS_TYPE.MEAS_PROG_ENERGIEMONITOR_24H ,
                              E_MEAS_TYPE.MEAS_PROG_FLUEGAS_DONT_SAVE ,
                              E_MEAS_TYPE.MEAS_PROG_LAST ,
                              E_MEAS_TYPE.MEAS_UNKNOWN
                            };
            }
        }

        /// <summary>
        /// Linear search of NotSupportedTypes. Any value not in that array counts as supported,
        /// including values not defined in E_MEAS_TYPE. For example, MEAS_FLUEGAS gives true and
        /// MEAS_UNKNOWN gives false. Nothing links this list to the relation table, so a supported
        /// type can still get 0 from GetGlobalMeasTypeId.
        /// </summary>
        public static bool IsSupported(E_MEAS_TYPE measType)
        {
            bool result = true;

            foreach (E_MEAS_TYPE actMeasType in NotSupportedTypes)
            {
                if (actMeasType == measType)
                {
                    result = false;
                    // Stops at the first match, since one match is enough to decide the result.
                    break;
                }
            }//foreach

            return result;
        }
    }//class
}//namespace
