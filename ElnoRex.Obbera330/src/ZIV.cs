/*
 * Turns device unit codes and view identifiers into text names used with the ZIV2013 methods.
 * GetUnitNameZIV2013 maps an Einheit value to a unit string. GetIdentNameZIV2013 maps a ViewIdent
 * value to a value name, and through its ref parameters it may overwrite the unit string and set
 * an averaging tag. The O2 and CO2 branches of the second method compare the incoming unit with
 * the "UNIT_PERCENT" text the first method returns, so that rewrite only takes effect when strUnit
 * already holds such a name. Both methods are static and keep no state, and codes without a case
 * give an empty string.
 */
using ElnoRex.Obbera330General;

namespace ElnoRex.Obbera330
{
    /// <summary>
    /// Both methods are plain switch tables. A new Einheit or ViewIdent needs its own case here;
    /// without one it maps to an empty name and nothing signals the gap.
    /// </summary>
    internal class ZIV
    {
        /// <summary>
        /// For most cases the returned text is the Einheit member name with a leading "e" dropped
        /// and the letters upper-cased, so eUNIT_MVolt gives UNIT_MVOLT and eUNIT_mA gives UNIT_MA.
        /// A few codes share one result: UNIT_NONE and UNIT_DIMENSIONLESS both give UNIT_NONE, and
        /// UNIT_PERCENT and UNIT_VMW_PERCENT both give UNIT_PERCENT. The text therefore cannot
        /// always be turned back into a single code.
        /// </summary>
        public static string GetUnitNameZIV2013(ushort uUnit)
        {
            // uUnit is cast without a range check. Any value without a case, including one that is
            // not an Einheit member at all, reaches default.
            switch ((Einheit)uUnit)
            {
                case Einheit.UNIT_DEG_C: return "UNIT_DEG_C"; // ZIV: UNIT_DEGREE_CELSIUS
                case Einheit.UNIT_DEG_F: return "UNIT_DEG_F"; // ZIV: UNIT_DEGREE_FAHRENHEIT
                case Einheit.UNIT_NONE: return "UNIT_NONE"; // ZIV: UNIT_DIMLESS
                // Both dimensionless codes return the same name, so the output does not tell them
                // apart.
                case Einheit.UNIT_DIMENSIONLESS: return "UNIT_NONE"; // ZIV: UNIT_DIMLESS
                case Einheit.UNIT_PPM: return "UNIT_PPM"; // ZIV: UNIT_PPM
                case Einheit.UNIT_PERCENT: return "UNIT_PERCENT"; // ZIV: UNIT_PERCENT
                // The remark after each case names a different identifier. The method returns the
                // local name on the left, not that remark.
                case Einheit.eUNIT_MG_M3: return "UNIT_MG_M3"; // ZIV: UNIT_DUSTMASS
                case Einheit.UNIT_G_M3: return "UNIT_G_M3"; // ZIV: UNIT_MOISTURE_CONTENT
                case Einheit.UNIT_MG_KWH: return "UNIT_MG_KWH"; // ZIV: UNIT_DUSTMASS_PWR               
                // Pa, hPa and mbar each keep their own name here, even though the remarks after
                // hPa and mbar point to the same target.
                case Einheit.eUNIT_PA: return "UNIT_PA"; // ZIV: UNIT_KPASCAL_E0
                case Einheit.UNIT_HPA: return "UNIT_HPA"; // ZIV: UNIT_PHYS_PRESSURE_MBAR
                case Einheit.UNIT_MBAR: return "UNIT_MBAR"; // ZIV: UNIT_PHYS_PRESSURE_MBAR
                case Einheit.UNIT_BAR: return "UNIT_BAR"; // ZIV: UNIT_PHYS_PRESSURE_BAR               
                case Einheit.UNIT_CM: return "UNIT_CM"; // ZIV: UNIT_PHYS_LENGTH_CM
                case Einheit.UNIT_M2: return "UNIT_M2";  // ZIV: UNIT_PHYS_AREA_M2
                case (Einheit.UNIT_CM2): return "UNIT_CM2";  // ZIV: UNIT_PHYS_AREA_DM2
                case Einheit.UNIT_S_LITER: return "UNIT_S_LITER"; // ZIV: UNIT_PHYS_VOLUME_LITER
                case Einheit.UNIT_MPS: return "UNIT_MPS"; // ZIV: UNIT_SPEED_METER_PER_SECOND_E0
                // Volume percent is passed through under its own name, as the O2, CO2 and humidity
                // identifiers in GetIdentNameZIV2013 also use it.
                case Einheit.UNIT_VOL_PERCENT: return "UNIT_VOL_PERCENT"; // ZIV: unbekannt
                // This is a second source of "UNIT_PERCENT". If a caller passes this text into
                // GetIdentNameZIV2013 for O2, O2 ring or CO2, it is rewritten to UNIT_VOL_PERCENT,
                // so a UNIT_VMW_PERCENT reading ends up as volume percent there.
                case Einheit.UNIT_VMW_PERCENT: return "UNIT_PERCENT"; // ZIV: UNIT_FRACTION_PERCENT
                case Einheit.eUNIT_G: return "UNIT_G"; // ZIV: UNIT_PHYS_MASS_GRAM, 124
                case Einheit.UNIT_METER: return "UNIT_METER"; // ZIV: UNIT_PHYS_LENGTH_METER
                case Einheit.UNIT_KW: return "UNIT_KW"; // ZIV: UNIT_POWER_KILOWATT
                case Einheit.eUNIT_W_M2_K: return "UNIT_W_M2_K"; // ZIV: UNIT_HEAT_TRANSFER_COEFF_E1

                // From here on most remarks mark units without a known counterpart, yet each case
                // still returns a name. Only codes with no case at all come back empty.
                case Einheit.eUNIT_RELFEUCHTE: return "UNIT_RELFEUCHTE"; // ZIV: unbekannt
                case Einheit.UNIT_RELHUMIDITY: return "UNIT_RELHUMIDITY"; // ZIV: unbekannt
                case Einheit.UNIT_VELOCITYE: return "UNIT_VELOCITYE"; // ZIV: unbekannt
                case Einheit.UNIT_DPTEMPERATURE: return "UNIT_DPTEMPERATURE"; // ZIV: unbekannt
                case Einheit.UNIT_DPETEMPERATURE: return "UNIT_DPETEMPERATURE"; // ZIV: unbekannt
                case Einheit.UNIT_DIFF_DEGC: return "UNIT_DIFF_DEGC"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLT: return "UNIT_VOLT"; // ZIV: unbekannt
                case Einheit.eUNIT_MVolt: return "UNIT_MVOLT"; // ZIV: unbekannt
                case Einheit.UNIT_MICVOLT: return "UNIT_MICVOLT"; // ZIV: unbekannt
                case Einheit.UNIT_SECONDS: return "UNIT_SECONDS"; // ZIV: unbekannt
                case Einheit.UNIT_COUNT: return "UNIT_COUNT"; // ZIV: unbekannt
                case Einheit.eUNIT_A: return "UNIT_A"; // ZIV: unbekannt
                case Einheit.eUNIT_mA: return "UNIT_MA"; // ZIV: unbekannt
                case Einheit.UNIT_MICA: return "UNIT_MICA"; // ZIV: unbekannt                
                case Einheit.eUNIT_OHM: return "UNIT_OHM"; // ZIV: unbekannt
                case Einheit.UNIT_MOHM: return "UNIT_MOHM"; // ZIV: unbekannt
                case Einheit.UNIT_MICOHM: return "UNIT_MICOHM"; // ZIV: unbekannt
                // These cases only label the unit the value already has; no conversion happens
                // here, unlike in UnitConverter330.
                case Einheit.UNIT_PSI: return "UNIT_PSI";  // ZIV: UNIT_PHYS_PRESSURE_PSI
                case Einheit.UNIT_INCH: return "UNIT_INCH"; // ZIV: UNIT_PHYS_LENGTH_INCH
                case Einheit.UNIT_QAPOLYNOM: return "UNIT_QAPOLYNOM"; // ZIV: unbekannt
                case Einheit.UNIT_QASIEGERT: return "UNIT_QASIEGERT"; // ZIV: unbekannt
                case Einheit.UNIT_VOLSTROM: return "UNIT_VOLSTROM"; // ZIV: unbekannt
                case Einheit.UNIT_CFM: return "UNIT_CFM"; // ZIV: unbekannt
                case Einheit.eUNIT_PH: return "UNIT_PH"; // ZIV: unbekannt
                case Einheit.UNIT_MM2: return "UNIT_MM2"; // ZIV: unbekannt
                case Einheit.eUNIT_PHDT: return "UNIT_PHDT"; // ZIV: unbekannt
                case Einheit.UNIT_MSIEMENS: return "UNIT_MSIEMENS"; // ZIV: unbekannt
                case Einheit.UNIT_MICSIEMENS: return "UNIT_MICSIEMENS"; // ZIV: unbekannt
                case Einheit.UNIT_MGPERLITERO2: return "UNIT_MGPERLITERO2"; // ZIV: unbekannt
                case Einheit.UNIT_SATURATION: return "UNIT_SATURATION"; //  ZIV: unbekannt
                case Einheit.UNIT_MGPERLITER: return "UNIT_MGPERLITER"; // ZIV: unbekannt
                case Einheit.eUNIT_MMETER: return "UNIT_MMETER"; // ZIV: UNIT_PHYS_LENGTH_MM
                case Einheit.UNIT_LENGTHINMICRON: return "UNIT_LENGTHINMICRON"; // ZIV: unbekannt
                case Einheit.eUNIT_MINUTES: return "UNIT_MINUTES"; // ZIV: unbekannt
                case Einheit.UNIT_HOURS: return "UNIT_HOURS"; // ZIV unbekannt
                case Einheit.eUNIT_LITERPERMIN: return "UNIT_LITERPERMIN"; // ZIV: UNIT_PHYS_VOLUMEFLOW_LITER_PER_MIN
                case Einheit.UNIT_TONSPERDAY: return "UNIT_TONSPERDAY"; // ZIV unbekannt
                case Einheit.UNIT_TONSPERYEAR: return "UNIT_TONSPERYEAR"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLSTROM3PERMIN: return "UNIT_VOLSTROM3PERMIN"; // ZIV: unbekannt
                case Einheit.eUNIT_TORR: return "UNIT_TORR"; // ZIV: unbekannt
                case Einheit.eUNIT_PRESSUREH2O: return "UNIT_PRESSUREH2O"; // ZIV: unbekannt
                case Einheit.UNIT_FOOT: return "UNIT_FOOT"; // ZIV: unbekannt
                case Einheit.eUNIT_PRESSUREMMH2O: return "UNIT_PRESSUREMMH2O"; // ZIV: unbekannt
                case Einheit.eUNIT_DAY: return "UNIT_DAY"; // ZIV: unbekannt
                case Einheit.UNIT_DIFFTIME: return "UNIT_DIFFTIME"; // ZIV: unbekannt
                case Einheit.UNIT_KG: return "UNIT_KG"; // ZIV: unbekannt
                case Einheit.UNIT_VOLUMEM3: return "UNIT_VOLUMEM3"; // ZIV: unbekannt
                case Einheit.UNIT_LTPERY: return "UNIT_LTPERY"; // ZIV: unbekannt
                case Einheit.UNIT_LBPERHOUR: return "UNIT_LBPERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_JPERG: return "UNIT_JPERG"; // ZIV: unbekannt
                case Einheit.UNIT_VOLFLOW3PERSEC: return "UNIT_VOLFLOW3PERSEC"; // ZIV: unbekannt
                case Einheit.UNIT_VOLSFLOWDM3PERSEC: return "UNIT_VOLSFLOWDM3PERSEC"; // ZIV: unbekannt
                case Einheit.UNIT_PRESSUREHG: return "UNIT_PRESSUREHG"; // ZIV: unbekannt
                case Einheit.UNIT_PRESSUREKPA: return "UNIT_PRESSUREKPA"; // ZIV: unbekannt
                case Einheit.eUNIT_RPM: return "UNIT_RPM"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLFLOWNORM: return "UNIT_VOLFLOWNORM"; // ZIV: unbekannt
                case Einheit.UNIT_VOLFLOWNORME: return "UNIT_VOLFLOWNORME"; // ZIV unbekannt
                case Einheit.eUNIT_VOLFLOWJNORM: return "UNIT_VOLFLOWJNORM"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLFLOWRM3PERSECNORM: return "UNIT_VOLFLOWRM3PERSECNORM"; // ZIV: unbekannt
                case Einheit.UNIT_VOLFLOWDM3PERSECNORM: return "UNIT_VOLFLOWDM3PERSECNORM"; // ZIV: unbekannt
                case Einheit.UNIT_LUX: return "UNIT_LUX"; // ZIV: unbekannt
                case Einheit.UNIT_FCANDELA: return "UNIT_FCANDELA"; // ZIV: unbekannt
                case Einheit.eUNIT_AW: return "UNIT_AW"; // ZIV: UNIT_WORKING_MEASUREMENTS
                case Einheit.eUNIT_ABSPRESSUREHPA: return "UNIT_ABSPRESSUREHPA"; // ZIV unbekannt
                case Einheit.UNIT_FT3PERSEC: return "UNIT_FT3PERSEC"; // ZIV: unbekannt
                case Einheit.eUNIT_FT3PERHOUR: return "UNIT_FT3PERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_FT3PERDAY: return "UNIT_FT3PERDAY"; // ZIV: unbekannt
                case Einheit.UNIT_FT3PERYEAR: return "UNIT_FT3PERYEAR"; // ZIV: unbekannt
                case Einheit.UNIT_GRAMMPERHORSEPOWER: return "UNIT_GRAMMPERHORSEPOWER"; // ZIV: unbekannt
                case Einheit.UNIT_SQUAREFOOT: return "UNIT_SQUAREFOOT"; // ZIV: unbekannt
                case Einheit.UNIT_SQUAREINCH: return "UNIT_SQUAREINCH"; // ZIV: unbekannt
                case Einheit.UNIT_GCM3: return "UNIT_GCM3"; // ZIV: unbekannt
                case Einheit.eUNIT_GRFEET3: return "UNIT_GRFEET3"; // ZIV: unbekannt
                case Einheit.UNIT_POUNDFT3: return "UNIT_POUNDFT3"; // ZIV: unbekannt
                case Einheit.UNIT_HP: return "UNIT_HP"; // ZIV: unbekannt
                case Einheit.eUNIT_HZ: return "UNIT_HZ"; // ZIV: unbekannt
                case Einheit.eUNIT_KHZ: return "UNIT_KHZ"; // ZIV: unbekannt
                case Einheit.UNIT_ABSHUMIDITY: return "UNIT_ABSHUMIDITY"; // ZIV: unbekannt
                case Einheit.UNIT_MG: return "UNIT_MG"; // ZIV: unbekannt
                case Einheit.UNIT_DRYHUMIDITY: return "UNIT_DRYHUMIDITY"; // ZIV: unbekannt
                case Einheit.UNIT_GPERGJ: return "UNIT_GPERGJ"; // ZIV: unbekannt
                case Einheit.UNIT_BTUPERHOUR: return "UNIT_BTUPERHOUR"; // ZIV: unbekannt
                case Einheit.eUNIT_KELVIN: return "UNIT_KELVIN"; // ZIV: unbekannt
                case Einheit.eUNIT_BTUPERFEET3: return "UNIT_BTUPERFEET3"; // ZIV: unbekannt
                case Einheit.eUNIT_LBSPERMBTU: return "UNIT_LBSPERMBTU"; // ZIV: unbekannt
                case Einheit.UNIT_RPPM: return "UNIT_RPPM"; // ZIV: unbekannt
                case Einheit.UNIT_MGPERCUBICMETER: return "UNIT_MGPERCUBICMETER"; // ZIV: unbekannt
                case Einheit.UNIT_RLBSPERMBTU: return "UNIT_RLBSPERMBTU"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLSTROMM3PERDAY: return "UNIT_VOLSTROMM3PERDAY"; // ZIV: unbekannt
                case Einheit.eUNIT_VOLSTROMM3PERHOUR: return "UNIT_VOLSTROMM3PERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_VOLSTROMM3PERMIN: return "UNIT_VOLSTROMM3PERMIN"; // ZIV: unbekannt
                case Einheit.UNIT_VOLSTROMM3PERYEAR: return "UNIT_VOLSTROMM3PERYEAR"; // ZIV: unbekannt
                case Einheit.UNIT_TONSPERHOUR: return "UNIT_TONSPERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_KGPERHOUR: return "UNIT_KGPERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_KGPERDAY: return "UNIT_KGPERDAY"; // ZIV: unbekannt
                case Einheit.UNIT_KOHM: return "UNIT_KOHM"; // ZIV: unbekannt
                case Einheit.eUNIT_OILDERIVAT: return "UNIT_OILDERIVAT"; // ZIV unbekannt
                case Einheit.UNIT_KGM3: return "UNIT_KGM3"; // ZIV: unbekannt
                case Einheit.UNIT_MONTH: return "UNIT_MONTH"; // ZIV: unbekannt
                case Einheit.UNIT_YEAR: return "UNIT_YEAR"; // ZIV: unbekannt
                case Einheit.UNIT_GALPERHOUR: return "UNIT_GALPERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_GALONE: return "UNIT_GALONE"; // ZIV: unbekannt
                case Einheit.UNIT_LITERPERHOUR: return "UNIT_LITERPERHOUR"; // ZIV: unbekannt
                case Einheit.UNIT_CUBICFEET: return "UNIT_CUBICFEET"; // ZIV unbekannt
                case Einheit.UNIT_USFLUIDOUNCE: return "UNIT_USFLUIDOUNCE"; // ZIV: unbekannt
                case Einheit.eUNIT_FOZPERH: return "UNIT_FOZPERH"; // ZIV: unbekannt
                case Einheit.UNIT_CAV: return "UNIT_CAV"; // ZIV: unbekannt
                case Einheit.UNIT_KWHPERM3: return "UNIT_KWHPERM3"; // ZIV: unbekannt
                case Einheit.UNIT_KWHPERL: return "UNIT_KWHPERL"; // ZIV: unbekannt
                case Einheit.UNIT_MJPERL: return "UNIT_MJPERL"; // ZIV unbekannt
                case Einheit.UNIT_BTUPERFLOZ: return "UNIT_BTUPERFLOZ"; // ZIV: unbekannt
                case Einheit.UNIT_BTUPERBHPHR: return "UNIT_BTUPERBHPHR"; // ZIV: unbekannt
                case Einheit.UNIT_BTUPERGAL: return "UNIT_BTUPERGAL"; // ZIV: unbekannt
                case Einheit.UNIT_BTUPERSCF: return "UNIT_BTUPERSCF"; // ZIV: unbekannt
                case Einheit.eUNIT_FUEL: return "UNIT_FUEL"; // ZIV: unbekannt
                case Einheit.eUNIT_LB: return "UNIT_LB"; // ZIV: unbekannt
                case Einheit.eUNIT_LBPERHR: return "UNIT_LBPERHR"; // ZIV: unbekannt
                case Einheit.eUNIT_MASSFLOW: return "UNIT_MASSFLOW"; // ZIV: unbekannt
                case Einheit.eUNIT_PRESSUREINMICRON: return "UNIT_PRESSUREINMICRON"; // ZIV: unbekannt
                case Einheit.eUNIT_OZ: return "UNIT_OZ"; // ZIV unbekannt
                case Einheit.eUNIT_PPMH: return "UNIT_PPMH"; // ZIV: unbekannt
                case Einheit.UNIT_SOOTNO: return "UNIT_SOOTNO"; // ZIV: unbekannt
                case Einheit.eUNIT_SCFPERHR: return "UNIT_SCFPERHR"; // ZIV: unbekannt
                case Einheit.UNIT_SCFPERMMBTU: return "UNIT_SCFPERMMBTU"; // ZIV: unbekannt
                // Unknown codes return string.Empty, not null. Callers can use the result without
                // a null check, but must test for empty to detect a code without a mapping.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the value name for a view identifier and may change both ref strings. strUnit is
        /// overwritten only for the points idents, the loss idents, humidity and, when it equals
        /// "UNIT_PERCENT", the O2 and CO2 idents. strAverage is set only to "AVG_30", and only for
        /// the averaged idents. Every other case leaves both refs as passed, so values left from an
        /// earlier call stay if the caller reuses the variables.
        /// </summary>
        public static string GetIdentNameZIV2013(int iIdent, ref string strUnit, ref string strAverage)
        {
            // Starts empty, so an ident without a case returns an empty name, just as
            // GetUnitNameZIV2013 does for unknown units.
            string strValue = string.Empty;

            // iIdent is cast to ViewIdent without a range check, and values without a case fall
            // through to default.
            switch ((ViewIdent)iIdent)
            {
                // The points idents set "UNIT_POINTS", a text GetUnitNameZIV2013 never returns, so
                // that unit only ever comes from this override.
                case ViewIdent.ePOINTS: strUnit = "UNIT_POINTS"; strValue = "FlueLossPoints"; break;            
                // Loss values are forced to "UNIT_PERCENT" whatever unit text came in.
                case ViewIdent.eLOSS: strUnit = "UNIT_PERCENT"; strValue = "VentilationLoss"; break;
                case ViewIdent.eLOSSPOINTS: strUnit = "UNIT_POINTS"; strValue = "VentilationLossPoints"; break;
                // Cases that do not assign strUnit keep whatever unit text the caller passed in.
                case ViewIdent.eROHR: strValue = "ExhaustCrossDiameter"; break;
                case ViewIdent.eTAUSSEN: strValue = "T_Out"; break;
                case ViewIdent.eS_LOSS: strUnit = "UNIT_PERCENT"; strValue = "SurfaceLoss"; break;
                case ViewIdent.eS_LOSSPOINTS: strUnit = "UNIT_POINTS"; strValue = "SurfaceLossPoints"; break;
                case ViewIdent.eSTAUBNORM: strValue = "Dust_Norm"; break;
                // The surface idents come in pairs: "..._Area" for a face's area and "..._Temp_1"
                // for the same face's temperature. Renaming a face means changing both of its
                // cases.
                case ViewIdent.eS_LAA: strValue = "LeftSideArea_Area"; break;
                case ViewIdent.eS_OVFA: strValue = "UpperFrontArea_Area"; break;
                case ViewIdent.eS_UVFA: strValue = "LowerFrontArea_Area"; break;
                case ViewIdent.eS_RSA: strValue = "RightSideArea_Area"; break;
                case ViewIdent.eS_OVBA: strValue = "UpperBackArea_Area"; break;
                case ViewIdent.eS_UVBA: strValue = "LowerBackArea_Area"; break;
                case ViewIdent.eS_VA: strValue = "CoverArea_Area"; break;                
                case ViewIdent.eS_LAT: strValue = "LeftSideArea_Temp_1"; break;
                case ViewIdent.eS_OVFT: strValue = "UpperFrontArea_Temp_1"; break;
                case ViewIdent.eS_UVFT: strValue = "LowerFrontArea_Temp_1"; break;
                case ViewIdent.eS_RST: strValue = "RightSideArea_Temp_1"; break;
                case ViewIdent.eS_OVBT: strValue = "UpperBackArea_Temp_1"; break;
                case ViewIdent.eS_UVBT: strValue = "LowerBackArea_Temp_1"; break;
                case ViewIdent.eS_VT: strValue = "CoverArea_Temp_1"; break;
                case ViewIdent.eHOEHE: strValue = "Height"; break;
                case ViewIdent.eBREITE: strValue = "Width"; break;
                case ViewIdent.eTIEFE: strValue = "Depth"; break;
                case ViewIdent.eTRAUM: strValue = "T_Room"; break;
                case ViewIdent.eT_FLUE: strValue = "T_Flue"; break;
                // The averaged and plain flue temperatures share the name "T_Flue", and only
                // strAverage = "AVG_30" tells them apart. A caller that ignores strAverage writes
                // both under one name.
                case ViewIdent.eT_FLUE_AVG: strAverage = "AVG_30"; strValue = "T_Flue"; break;            
                case ViewIdent.eT_LUFT: strValue = "T_Air"; break;
                case ViewIdent.eT_LUFT_AVG: strAverage = "AVG_30"; strValue = "T_Air"; break;
                case ViewIdent.eTDEW: strValue = "T_Dew"; break;
                // Percent units on gas idents become volume percent, and other texts such as
                // "UNIT_PPM" stay. For example, eO2 with "UNIT_PERCENT" sets strUnit to
                // "UNIT_VOL_PERCENT" and returns "O2". Equals is called on strUnit, so a null
                // strUnit throws NullReferenceException here. The compare is ordinal and
                // case-sensitive.
                case ViewIdent.eO2: if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT"; strValue = "O2"; break;
                // This case applies both overrides: the percent rewrite above and the AVG_30 tag.
                case ViewIdent.eO2_AVG30: if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT"; strAverage = "AVG_30"; strValue = "O2"; break;
                case ViewIdent.eO2_RING: if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT"; strValue = "O2_Ring"; break;
                case ViewIdent.eCO2: if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT"; strValue = "CO2"; break;
                // Gas readings map to "..._Dil" names, the norm-referenced CO to "CO_Norm_Exh",
                // and the ambient readings to "..._Ambient".
                case ViewIdent.eCO: strValue = "CO_Dil"; break;
                case ViewIdent.eCONORM: strValue = "CO_Norm_Exh"; break;
                case ViewIdent.eCOAMBIENT: strValue = "CO_Ambient"; break;
                case ViewIdent.eCO2_AMBIENT: strValue = "CO2_Ambient"; break;
                case ViewIdent.eNO: strValue = "NO_Dil"; break;
                case ViewIdent.eNO2: strValue = "NO2_Dil"; break;
                case ViewIdent.eSO2: strValue = "SO2_Dil"; break;
                case ViewIdent.eNOX: strValue = "NOx_Dil"; break;
                case ViewIdent.ePDRAFT: strValue = "P_Draft"; break;
                case ViewIdent.eP4PA: strValue = "P_Delta4Pa"; break;
                case ViewIdent.eQ: strValue = "Q_Flue"; break;
                // Q_Flue, like the temperatures and O2, has a plain and an averaged variant that
                // differ only in strAverage.
                case ViewIdent.eQ_AVG30: strAverage = "AVG_30"; strValue = "Q_Flue"; break;
                case ViewIdent.eLAMBDA_RL: strValue = "Lambda"; break;
                case ViewIdent.eETA: strValue = "Efficiency"; break;
                case ViewIdent.eGAS_SPEED: strValue = "GasSpeed"; break;
                // Humidity always gets "UNIT_VOL_PERCENT", without checking the incoming unit as
                // the O2 and CO2 cases do.
                case ViewIdent.eHUMIDITY: strUnit = "UNIT_VOL_PERCENT"; strValue = "Hum_Flue"; break;
                case ViewIdent.ePDIFF_TERMINAL2630: strValue = "PDiff"; break;
                // Idents without a case return an empty name and leave both refs unchanged. An
                // empty result is the only sign that no mapping exists.
                default:
                    break;
            }

            return strValue;
        }
    }
}
