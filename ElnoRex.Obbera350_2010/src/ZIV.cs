/*
 * Turns Ident350_2010 identifiers and Einheit unit codes into the text names returned by the
 * ZIV2013 methods. GetZIV2013MeasValue copies a raw value and its exponent and names the numeric
 * unit through GetUnitNameZIV2013. GetIdentNameZIV2013 names a 2010 identifier and, through its
 * ref parameters, may rewrite the unit name and set an averaging tag. Identifiers it does not list
 * go through ConvertIdent2010to2004 and are looked up again under the Ident350_2004 numbering.
 * GetMeasurmentTypeZIV2013 names a measurement-type code. Every method is static and no state is
 * shared, so the calls need no particular order.
 */
using System;
using System.Linq;
using Obbera.Base;
using ElnoRex;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over between calls. With no
    /// access modifier, this top-level class is internal to its assembly.
    /// </summary>
    class ZIV
    {

        /// <summary>
        /// Maps a numeric unit code to its text name by casting it to Einheit and matching it
        /// against a fixed list. The cast does not check that the number is a defined Einheit
        /// member, so every ushort reaches the switch and anything unmatched falls to the default.
        /// Several members share one name, so a result cannot be turned back into a single Einheit
        /// value.
        /// </summary>
        public static string GetUnitNameZIV2013(ushort uUnit)
        {
            // Each case label must be a distinct constant, so two Einheit members holding the same
            // number would stop this switch from compiling instead of one silently shadowing the
            // other.
            switch ((Einheit)uUnit)
            {    
                case Einheit.UNIT_DEG_C:             return "UNIT_DEG_C";
                case Einheit.UNIT_DEG_F:             return "UNIT_DEG_F";
                // Absolute and relative humidity both come out as UNIT_HUMIDITY, so the returned
                // name does not tell them apart.
                case Einheit.UNIT_HUMIDITY_A:        return "UNIT_HUMIDITY";
                case Einheit.UNIT_HUMIDITY_R:        return "UNIT_HUMIDITY";
                case Einheit.UNIT_MPS:               return "UNIT_MPS";
                // From here on the returned string, not the member name, is the result. For many
                // members the two match, but for others, such as UNIT_FTPM or UNIT_V, the text
                // differs.
                case Einheit.UNIT_FTPM:              return "UNIT_ANGLO_FT_PER_MIN";
                case Einheit.UNIT_V:                 return "UNIT_VOLTAGE_V";
                case Einheit.UNIT_CM2:               return "UNIT_AREA_CM2";
                // UNIT_0_PURE is one of several members that give UNIT_NONE. UNIT_OPT_DENSITY,
                // UNIT_ABSORPTION_METER and NONE further down do the same.
                case Einheit.UNIT_0_PURE:            return "UNIT_NONE";
                case Einheit.UNIT_MBAR:              return "UNIT_MBAR";
                case Einheit.UNIT_COUNT:             return "UNIT_COUNT";
                case Einheit.UNIT_HPA:               return "UNIT_HPA";
                case Einheit.UNIT_PSI:               return "UNIT_PSI";
                case Einheit.UNIT_INHG:              return "UNIT_ANGLO_PRESSURE_INHG";
                case Einheit.UNIT_KPA:               return "UNIT_PRESSURE_KPA";
                case Einheit.UNIT_INW:               return "UNIT_ANGLO_PRESSURE_INW";
                case Einheit.UNIT_MMW:               return "UNIT_PRESSURE_MMW";
                case Einheit.UNIT_CAVITY:            return "UNIT_CAVITY";
                case Einheit.UNIT_INCH:              return "UNIT_ANGLO_LENGHT_INCH";
                case Einheit.UNIT_M3H:               return "UNIT_VOLFLOW_M3_PER_HOUR";
                case Einheit.UNIT_FT3MIN:            return "UNIT_ANGLO_VOLFLOW_FT3_PER_MIN";
                case Einheit.UNIT_FT3_PER_S:         return "UNIT_ANGLO_VOLFLOW_FT3_PER_SEC";
                case Einheit.UNIT_FT3_PER_H:         return "UNIT_ANGLO_VOLFLOW_FT3_PER_HOUR";
                case Einheit.UNIT_FT3_PER_D:         return "UNIT_ANGLO_VOLFLOW_FT3_PER_DAY";
                case Einheit.UNIT_FT3_PER_Y:         return "UNIT_ANGLO_VOLFLOW_FT3_PER_YEAR";
                case Einheit.UNIT_M3MIN:             return "UNIT_VOLFLOW_M3_PER_MIN";
                case Einheit.UNIT_M3S:               return "UNIT_VOLFLOW_M3_PER_SEC";
                case Einheit.UNIT_LITER_SEC:         return "UNIT_VOLFLOW_LITER_PER_SEC";
                case Einheit.UNIT_M3HN:              return "UNIT_VOLFLOW_M3_PER_SEC_NORM";            
                case Einheit.UNIT_FT3MINN:           return "UNIT_ANGLO_VOLFLOW_FT3_PER_MIN_NORM";
                case Einheit.UNIT_M3MINN:            return "UNIT_VOLFLOW_M3_PER_MIN_NORM";                 
                case Einheit.UNIT_RM3HN:             return "UNIT_VOLFLOW_RM3_PER_SEC_NORM";
                case Einheit.UNIT_LITER_SECN:        return "UNIT_VOLFLOW_LITER_PER_SEC_NORM";
                // Plain percent and every volume-percent member, whatever the gas, collapse to
                // UNIT_PERCENT. GetIdentNameZIV2013 sets UNIT_VOL_PERCENT again for some
                // identifiers, either by rewriting an incoming UNIT_PERCENT or by assigning it
                // outright.
                case Einheit.UNIT_PERCENT:           return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT:       return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT_N:     return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT_O3:    return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT_O2:    return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT_CO:    return "UNIT_PERCENT";
	            case Einheit.UNIT_VOL_PERCENT_CO2:   return "UNIT_PERCENT";
	            // All volume-ppm members, NH3 included, give UNIT_PPM. The weight-ppm member
	            // further down does the same, so UNIT_PPM can come from any of eight members.
	            case Einheit.UNIT_VOL_PPM:           return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_N:         return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_O3:        return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_O2:        return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_CO:        return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_CO2:       return "UNIT_PPM";
	            case Einheit.UNIT_VOL_PPM_NH3:       return "UNIT_PPM";
	            // The two mg-per-liter members share one name as well.
	            case Einheit.UNIT_MG_PER_LITER_N:    return "UNIT_GAS_MG_PER_LITER";
	            case Einheit.UNIT_MG_PER_LITER_CO:   return "UNIT_GAS_MG_PER_LITER";
                case Einheit.UNIT_METER:             return "UNIT_METER";
                case Einheit.UNIT_MM:                return "UNIT_LENGHT_MM";
	            case Einheit.UNIT_UM:                return "UNIT_LENGHT_MIC";
	            case Einheit.UNIT_CM:                return "UNIT_LENGHT_CM";
	            case Einheit.UNIT_FT:                return "UNIT_ANGLO_LENGHT_FT";
	            case Einheit.UNIT_OPT_DENSITY:       return "UNIT_NONE";
	            case Einheit.UNIT_ABSORPTION_METER:  return "UNIT_NONE";
	            case Einheit.UNIT_flu_h_Z:           return "UNIT_FREQENZ_KHZ";
	            case Einheit.UNIT_RPM:               return "UNIT_RPM";
	            case Einheit.UNIT_ABSHUMIDITY:       return "UNIT_ABSHUMIDITY";
	            case Einheit.UNIT_DewPointC:         return "UNIT_DRYHUMIDITY";
	            // Weight percent and, further down, mass-flow percent also end up as UNIT_PERCENT,
	            // so that name can come from any of nine members.
	            case Einheit.UNIT_WEIGHT_PERCENT:    return "UNIT_PERCENT";
	            case Einheit.UNIT_WEIGHT_PPM:        return "UNIT_PPM";
	            case Einheit.UNIT_WEIGHT_MG:         return "UNIT_WEIGHT_MG";
	            case Einheit.UNIT_BAR:               return "UNIT_BAR";
	            case Einheit.UNIT_MASSFLOW_PERCENT:  return "UNIT_PERCENT";
	            case Einheit.UNIT_MG_KWH:            return "UNIT_MG_KWH";
	            case Einheit.UNIT_FM3_H:             return "UNIT_MG_M3";
	            case Einheit.UNIT_PA:                return "UNIT_PA";
	            case Einheit.UNIT_BTU_PER_HOUR:      return "UNIT_BTU_PER_HOUR";
                case Einheit.UNIT_TEMP_KELVIN:       return "UNIT_TEMP_KELVIN";
                case Einheit.UNIT_BTU_PERLB:         return "UNIT_ANGLO_BTU_PER_LB";
                case Einheit.UNIT_BTU_PERFT3:        return "UNIT_ANGLO_BTU_PER_FT3";
                case Einheit.UNIT_KWH_PER_M3:        return "UNIT_KWH_PER_M3";
                case Einheit.UNIT_KWH_PER_L:         return "UNIT_KWH_PER_L";
                case Einheit.UNIT_MJ_PER_L:          return "UNIT_MJ_PER_L";
	            case Einheit.UNIT_BTU_PERFLOZ:       return "UNIT_ANGLO_BTU_PER_FLOZ";                		   
                case Einheit.UNIT_LBS_PER_MBTU:      return "UNIT_ANGLO_GAS_LBS_PER_MBTU";
	            case Einheit.UNIT_RPPM:              return "UNIT_GAS_RPPM";
                case Einheit.UNIT_RMG_PER_M3:        return "UNIT_GAS_RMG_PER_M3";
                case Einheit.UNIT_RLBS_PER_MBTU:     return "UNIT_ANGLO_GAS_RLBS_PER_MBTU";
                case Einheit.UNIT_VOLFLOW_M3_PER_MIN:return "UNIT_VOLFLOW_M3_PER_MIN";
                case Einheit.UNIT_VOLFLOW_M3_PER_DAY:return "UNIT_VOLFLOW_M3_PER_DAY";
                case Einheit.UNIT_VOLFLOW_M3_PER_YEAR:   return "UNIT_VOLFLOW_M3_PER_YEAR";
	            case Einheit.UNIT_TONS_PER_HOUR:     return "UNIT_MASFLOW_TONS_PER_HOUR";
	            case Einheit.UNIT_KG_PER_HOUR:       return "UNIT_MASFLOW_KG_PER_HOUR";
	            case Einheit.UNIT_KG_PER_DAY:        return "UNIT_MASFLOW_KG_PER_DAY";
	            case Einheit.UNIT_ohm:               return "UNIT_RESISTANT_KOHM";
	            case Einheit.UNIT_OIL_PERCENT:       return "UNIT_OILDERIVAT";
	            case Einheit.UNIT_MASFLOW_KG_PER_M3: return "UNIT_MASFLOW_KG_PER_M3";
	            case Einheit.UNIT_g_M3:              return "UNIT_G_M3";
	            case Einheit.UNIT_LITER_PER_MIN:     return "UNIT_VOLFLOW_LITER_PER_MIN";
	            case Einheit.UNIT_LITER_PER_Hour:    return "UNIT_VOLFLOW_LITER_PER_HOUR";
	            case Einheit.UNIT_TONS_PER_DAY:      return "UNIT_MASFLOW_TONS_PER_DAY";
	            case Einheit.UNIT_TONS_PER_YEAR:     return "UNIT_MASFLOW_TONS_PER_YEAR";
	            case Einheit.UNIT_GAL_PER_H:         return "UNIT_ANGLO_GAL_PER_HOUR";
	            case Einheit.UNIT_KG:                return "UNIT_WEIGHT_KG";
	            case Einheit.UNIT_KUBIC_METER:       return "UNIT_VOLUME_M3";
	            case Einheit.UNIT_FT3:               return "UNIT_ANGLO_FT3";
	            case Einheit.UNIT_USFLOZ:            return "UNIT_ANGLO_VOLUME_US_FLOZ";
	            case Einheit.UNIT_M2:                return "UNIT_M2";
	            case Einheit.UNIT_LONGTONS_PER_YEAR: return "UNIT_ANGLO_MASFLOW_LONGTONS_PER_YEAR";   
                case Einheit.UNIT_POUND_PER_H:       return "UNIT_ANGLO_MASFLOW_POUND_PER_H";
                case Einheit.UNIT_KJ_PER_KG:         return "UNIT_KJ_PER_KG";
	            case Einheit.UNIT_LUX:               return "UNIT_LIGHT_LUX";
	            case Einheit.UNIT_CANDELA:           return "UNIT_LIGHT_CANDELA";	            
	            case Einheit.UNIT_ABS_HPA:           return "UNIT_ABS_PRESSURE_HPA";
	            case Einheit.UNIT_WEIGHT_PER_HORSEPOWER_HOUR: return "UNIT_ANGLO_GAS_GRAM_PER_HORSEPOWER_HOUR";	            
	            case Einheit.UNIT_MM2:               return "UNIT_AREA_MM2";
	            case Einheit.UNIT_FT2:               return "UNIT_ANGLO_AREA_FT2";
	            case Einheit.UNIT_INCH2:             return "UNIT_ANGLO_AREA_INCH2";
                case Einheit.UNIT_MASFLOW_G_PER_CM3: return "UNIT_MASFLOW_G_PER_CM3";
                case Einheit.UNIT_GR_PERFT3:         return "UNIT_ANGLO_MASFLOW_GR_PER_FT3";
                case Einheit.UNIT_POUND_PERFT3:      return "UNIT_ANGLO_MASFLOW_POUND_PER_FT3";
	            case Einheit.UNIT_HORSEPOWER:        return "UNIT_ANGLO_HORSEPOWER";
	            case Einheit.UNIT_KW:                return "UNIT_KW";
	            case Einheit.UNIT_POWER_W:           return "UNIT_POWER_W";
	            case Einheit.UNIT_l_s:               return "UNIT_S_LITER";
	            case Einheit.UNIT_vol_h_Z:           return "UNIT_FREQENZ_HZ";
                case Einheit.UNIT_PPMH:              return "UNIT_PPMH";		
	            // The time members share this enum with the physical units and are returned under
	            // their own names, without a UNIT_ prefix.
	            case Einheit.TIME_HOUR:              return "TIME_HOUR";   
	            case Einheit.TIME_SEC:                    return "TIME_SEC";
	            case Einheit.TIME_MIN:               return "TIME_MIN";
	            // Einheit.NONE and UNIT_0_PURE are separate case labels, so they must hold
	            // different numbers, yet both give UNIT_NONE.
	            case Einheit.NONE:                   return "UNIT_NONE";
	            case Einheit.UNIT_GRAMM:             return "UNIT_G";
	            case Einheit.UNIT_W_PER_M2_K:        return "UNIT_W_M2_K";                               
	            
                // Any code not listed, including numbers that match no Einheit member, yields an
                // empty string rather than an exception. GetZIV2013MeasValue stores that empty
                // name as the unit.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Returns the output name for a 2010 identifier and may adjust the two ref strings on the
        /// way. strUnit is both read and written: some cases overwrite it, some rewrite
        /// UNIT_PERCENT to UNIT_VOL_PERCENT, and the rest leave the caller's value. strAverage is
        /// only ever written, with AVG_30, AVG_180 or AVG_900, and otherwise keeps what the caller
        /// passed. measType chooses a variant name for a few identifiers, and unlisted identifiers
        /// fall back to the 2004 numbering.
        /// </summary>
        public static string GetIdentNameZIV2013(uint uIdent2010, ref string strUnit, ref string strAverage, E_MEAS_TYPE measType)
        {
            // Assigned and read only in the default branch, after the 2010 lookup has found no
            // case.
            uint uIdent2004;
            // The cast from uint does not validate the number. Values that match no 2010 case go
            // to the default branch below.
            switch ((Ident350_2010)uIdent2010)
            {
                case Ident350_2010.CO2Amb                      : return "CO2Amb";
                // strUnit.Equals is called on the caller's string, so a null strUnit throws
                // NullReferenceException here and in every case that tests it. Example: O2 with
                // strUnit UNIT_PERCENT and measType MEAS_CO_UND changes strUnit to
                // UNIT_VOL_PERCENT and returns O2_Exh. With any other unit string, strUnit is left
                // alone.
                case Ident350_2010.O2                          : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";
                                                                    // The inner switch returns on every path, including
                                                                    // its default, so control never falls out of this
                                                                    // case.
                                                                    switch(measType)
                                                                   {
                                                                        case E_MEAS_TYPE.MEAS_PROG_BIMSCHV44 : return "O2_44B";
                                                                        case E_MEAS_TYPE.MEAS_CO_UND         : return "O2_Exh";
                                                                        // The MEAS_HZG_CHK_FLUEGAS variant uses a Flue_
                                                                        // prefix instead of a suffix, as TAir and TFlue do
                                                                        // further down.
                                                                        case E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS: return "Flue_O2";
                                                                        default: return "O2";
                                                                   }
                                                                  }
                // O2Ring always forces UNIT_PERCENT, unlike O2, which only promotes an incoming
                // UNIT_PERCENT to the volume form.
                case Ident350_2010.O2Ring                      : strUnit = "UNIT_PERCENT"; return "O2_Ring";
                // Lambda forces UNIT_NONE whatever unit came in. Only measType MEAS_PROG_BIMSCHV44
                // adds the _44B suffix.
                case Ident350_2010.Lambda                      : strUnit = "UNIT_NONE";
                                                                  if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                     return "Lambda_44B";
                                                                  else
                                                                     return "Lambda";
                
                // Applies the same UNIT_PERCENT rewrite as O2. The suffix depends only on
                // MEAS_PROG_BIMSCHV44, and MEAS_CO_UND gets no variant here.
                case Ident350_2010.CO2                         : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";
                                                                    if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                       return "CO2_44B";
                                                                    else
                                                                       return "CO2";
                                                                  }                                                                 
                // CODil has three names: _44B for MEAS_PROG_BIMSCHV44, _Exh for MEAS_CO_UND, and
                // the plain name for any other type, MEAS_HZG_CHK_FLUEGAS included.
                case Ident350_2010.CODil                       : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";                                                                    
                                                                    switch(measType)
                                                                   {
                                                                        case E_MEAS_TYPE.MEAS_PROG_BIMSCHV44  : return "CO_Dil_44B";
                                                                        case E_MEAS_TYPE.MEAS_CO_UND          : return "CO_Dil_Exh";
                                                                        default: return "CO_Dil";
                                                                   }
                                                                  }
                // CONorm returns the _Exh name for every measurement type. Only the unit rewrite
                // is conditional.
                case Ident350_2010.CONorm                      : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";                                                                   
                                                                   return "CO_Norm_Exh";
                                                                  }
                // NODil does not touch strUnit at all, unlike the neighbouring dilution cases, so
                // its unit stays whatever the caller supplied.
                case Ident350_2010.NODil                       : { if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                       return "NO_Dil_44B";
                                                                    else
                                                                       return "NO_Dil";
                                                                  }
                // NOxDil and SO2Dil apply the percent rewrite but have no measType variants.
                case Ident350_2010.NOxDil                      : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";                                                                   
                                                                   return "NOx_Dil";
                                                                  }
                case Ident350_2010.SO2Dil                      : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";                                                                   
                                                                   return "SO2_Dil";
                                                                  }
                // Example: TAir with measType MEAS_HZG_CHK_FLUEGAS returns Flue_T_Air, and any
                // other type returns T_Air. Neither branch changes strUnit or strAverage.
                case Ident350_2010.TAir                        : { if (measType == E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS)
                                                                       return "Flue_T_Air";
                                                                   else
                                                                       return "T_Air";}
                case Ident350_2010.TFlue                       : { if (measType == E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS)
                                                                       return "Flue_T_Flue";
                                                                   else
                                                                       return "T_Flue";}
                // Qf overwrites strUnit with UNIT_PERCENT before it chooses the name, so the unit
                // is percent in both branches.
                case Ident350_2010.Qf                          : { strUnit = "UNIT_PERCENT";
                                                                   if (measType == E_MEAS_TYPE.MEAS_HZG_CHK_FLUEGAS)
                                                                       return "FlueLoss";
                                                                   else
                                                                       return "Q_Flue";}
                case Ident350_2010.TAmbient                    : return "T_Dew";
                case Ident350_2010.pFlue                       : return "P_Draft";
                // The three smoke numbers, their average and the oil value each force UNIT_NONE,
                // regardless of the incoming unit.
                case Ident350_2010.SmokeNo1                    : { strUnit = "UNIT_NONE";
                                                                   return "Soot_1";}
                case Ident350_2010.SmokeNo2                    : { strUnit = "UNIT_NONE";
                                                                   return "Soot_2";}
                case Ident350_2010.SmokeNo3                    : { strUnit = "UNIT_NONE";
                                                                   return "Soot_3";}
                case Ident350_2010.SootAV                      : { strUnit = "UNIT_NONE";
                                                                   return "SootAvg";}
                case Ident350_2010.Oil                         : { strUnit = "UNIT_NONE";
                                                                   return "OilDeriv";}
                case Ident350_2010.QFL                         : { return "T_Boiler"; }
                case Ident350_2010.eH                          : { strUnit = "UNIT_PERCENT";
                                                                   if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                       return "Efficiency_44B";
                                                                   else
                                                                       return "Efficiency";}
                // PumpFlow pins the unit to the same liters-per-minute name that
                // GetUnitNameZIV2013 returns for UNIT_LITER_PER_MIN.
                case Ident350_2010.PumpFlow                :     { strUnit = "UNIT_VOLFLOW_LITER_PER_MIN";
                                                                   return "PumpFlow"; }
                case Ident350_2010.qnet                        : { strUnit = "UNIT_PERCENT";
                                                                   return "QAgr"; }
                case Ident350_2010.etaG                        : { strUnit = "UNIT_PERCENT";
                                                                   return "Effg"; }
                case Ident350_2010.Lambda_min                  : { strUnit = "UNIT_NONE";
                                                                   return "LambdaMin"; }
                case Ident350_2010.AmbCO                       : { strUnit = "UNIT_PPM";
                                                                   return "Co_Amb"; }
                case Ident350_2010.AmCO2                       : { return "CO2_Amb"; }
                case Ident350_2010.ExtPresDiff                 : { strUnit = "UNIT_PA";
                                                                   return "ExtDeltaP"; }
                case Ident350_2010.ExtPressure                 : { strUnit = "UNIT_PA";
                                                                   return "ExtDraught"; }
                // First of the averaged identifiers: strAverage is set here as well as the unit.
                // Other averaged cases use AVG_180 or AVG_900. Which tag is written depends on the
                // identifier and, for a few, on measType.
                case Ident350_2010.COAirAveraged               : { strAverage = "AVG_30";
                                                                   strUnit = "UNIT_PPM";
                                                                   return "COAverage"; }
                case Ident350_2010.AmbientCxHy                : { strUnit = "UNIT_PPM";
                                                                  return "AmbientCxHy"; }
                // NOAveraged sets the averaging tag but leaves strUnit as it was passed in.
                case Ident350_2010.NOAveraged                 : { strAverage = "AVG_30";
                                                                   return "NOAverage";}
                // From here down to ExAir, each case returns a fixed name and leaves strUnit as it
                // came in unless the case assigns it.
                case Ident350_2010.pAbs                       : return "Pabs";
                case Ident350_2010.COred                      : return "COred";
                case Ident350_2010.H2                         : { strUnit = "UNIT_PPM";
                                                                  return "H2"; }
                case Ident350_2010.COFlueGas                  : { strUnit = "UNIT_PPM";
                                                                  return "COFlueGas"; }
                case Ident350_2010.eDelT                      : return "Delta_t";
                case Ident350_2010.Tboiler                    : return "T1";
                case Ident350_2010.T2                         : return "T2";
                case Ident350_2010.ExAir                      : { strUnit = "UNIT_PERCENT";
                                                                  return "ExAir";}
                case Ident350_2010.qA25                       : { strUnit = "UNIT_PERCENT";
                                                                  return "QA25";}
                case Ident350_2010.qA25gross                  : { strUnit = "UNIT_PERCENT";
                                                                  return "QA25gross";}
                case Ident350_2010.qAnet                      : { strUnit = "UNIT_PERCENT";
                                                                  return "QAnet";}
                case Ident350_2010.Ratio                      : { strUnit = "UNIT_NONE";
                                                                  return "Ratio";}
                case Ident350_2010.GI                         : { strUnit = "UNIT_NONE";
                                                                  return "GI";}
                case Ident350_2010.CO2Max                     : { strUnit = "UNIT_PERCENT";
                                                                  return "CO2max"; }
                case Ident350_2010.PDiff2                     : return "PDiff2";
                case Ident350_2010.NOxRed                     : return "NOxRed";
                case Ident350_2010.Dilution                   : { strUnit = "UNIT_NONE";
                                                                  return "Dilution"; }
                case Ident350_2010.AmCO                       : { strUnit = "UNIT_PPM";
                                                                  return "AmCO2"; }
                case Ident350_2010.COmax                      : { strUnit = "UNIT_PPM";
                                                                  return "COmax"; }
                case Ident350_2010.CO2IR                      : { strUnit = "UNIT_PERCENT";
                                                                  return "CO2IR"; }
                case Ident350_2010.O2Supply                   : { strUnit = "UNIT_PERCENT";
                                                                  return "O2Suppply"; }
                case Ident350_2010.FDraft                     : { strUnit = "UNIT_PA";
                                                                  return "FDrgt"; }
                // Example: AmbientTemp with MEAS_PROG_BIMSCHV44 sets strAverage to AVG_180 and
                // returns T_Air_44B. Otherwise it sets AVG_30 and returns T_Air, the same name
                // TAir gives, so two identifiers can yield T_Air.
                case Ident350_2010.AmbientTemp                : { if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                   {
                                                                        strAverage = "AVG_180";
                                                                        return "T_Air_44B";
                                                                   }
                                                                    else
                                                                   {
                                                                        strAverage = "AVG_30";
                                                                        return "T_Air";
                                                                   }
                                                                }
                // FlueGasTemp mirrors AmbientTemp with T_Flue names. T_Flue is also what TFlue
                // returns for every type except MEAS_HZG_CHK_FLUEGAS.
                case Ident350_2010.FlueGasTemp                : { if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                   {
                                                                        strAverage = "AVG_180";
                                                                        return "T_Flue_44B";
                                                                   }
                                                                    else
                                                                   {
                                                                        strAverage = "AVG_30";
                                                                        return "T_Flue";
                                                                   }
                                                                }
                // qAmean has no body and falls into qAAveraged, so the two identifiers return the
                // same names and set the same tags.
                case Ident350_2010.qAmean                     :
                // Both branches set strUnit to UNIT_PERCENT. Only the averaging window (AVG_180 or
                // AVG_30) and the name change with measType.
                case Ident350_2010.qAAveraged                 : { if (measType == E_MEAS_TYPE.MEAS_PROG_BIMSCHV44)
                                                                   {
                                                                        strAverage = "AVG_180";
                                                                        strUnit = "UNIT_PERCENT";
                                                                        return "Q_Flue_44B";
                                                                   }
                                                                    else
                                                                   {
                                                                        strAverage = "AVG_30";
                                                                        strUnit = "UNIT_PERCENT";
                                                                        return "QAAverage";
                                                                   }
                                                                }
                case Ident350_2010.NOxAveraged                : return "NOxAverage";   
                case Ident350_2010.ETemperature               : return "E_Temp";
                case Ident350_2010.ExtDraft                   : { strUnit = "UNIT_PA";
                                                                  return "Ext4Pa"; }
                case Ident350_2010.Pressure                   : return "Press";
                case Ident350_2010.DPMax                      : return "DeltaPmax";
                case Ident350_2010.Points                     : return "QA_Points";
                case Ident350_2010.ATfix                      : return "ATfix";
                case Ident350_2010.ATfixS                     : { strUnit = "UNIT_PERCENT";
                                                                  return "QA_ATfix"; }
                case Ident350_2010.eTn                        : { strUnit = "UNIT_PERCENT";
                                                                  return "ET"; }
                case Ident350_2010.OT1Flow                    : return "OilFl";
                case Ident350_2010.GsFlow                     : { return "GasFlow"; }
                case Ident350_2010.O2Ext                      : { strUnit = "UNIT_PERCENT";
                                                                  return "O2Sup"; }
                case Ident350_2010.O2ref                      : { strUnit = "UNIT_PERCENT";
                                                                  return "O2ref"; }
                case Ident350_2010.NO2Adj                     : { strUnit = "UNIT_PERCENT";
                                                                  return "NO2Ad"; }
                // OpHours and Ophsls use TIME_HOUR, the same name GetUnitNameZIV2013 returns for
                // Einheit.TIME_HOUR.
                case Ident350_2010.OpHours                    : { strUnit = "TIME_HOUR";
                                                                  return "Ophr"; }
                case Ident350_2010.Ophsls                     : { strUnit = "TIME_HOUR";
                                                                  return "Ophrsls"; }
                case Ident350_2010.OPres                      : { return "P_Oil"; }
                case Ident350_2010.GasPower                   : { return "Gas_Power"; }
                case Ident350_2010.v_Gas                      : { return "Gasamount"; }
                case Ident350_2010.OilPower                   : { return "Oil_Power"; }
                case Ident350_2010.BarPress                   : { return "BarPressure"; }
                case Ident350_2010.DPstat                     : { return "DeltaP_Static";}
                case Ident350_2010.PresDyn                    : { return "P_Dynamic"; }
                case Ident350_2010.HeatVal                    : { return "Heatingvalue";}
                // The three stability times all set TIME_SEC, again matching a name
                // GetUnitNameZIV2013 can return.
                case Ident350_2010.StabilityTime              : { strUnit = "TIME_SEC";
                                                                  return "StabilityTime";}
                case Ident350_2010.StabilityTime2             : { strUnit = "TIME_SEC";
                                                                  return "StabilityTime2";}
                case Ident350_2010.StabilityTime3             : { strUnit = "TIME_SEC";
                                                                  return "StabilityTime3";}
                case Ident350_2010.FlueGasVolume              : { return "Volume";}
                case Ident350_2010.ResultLetByTest           :  { strUnit = "UNIT_NONE";
                                                                  return "ResultLetByTest"; }
                case Ident350_2010.Testgas                    : { strUnit = "UNIT_NONE";
                                                                  return "Testgas"; }
                // Testgas2 returns the same name as Testgas, so the result cannot tell the two
                // identifiers apart.
                case Ident350_2010.Testgas2                   : { strUnit = "UNIT_NONE";
                                                                  return "Testgas"; }
                // UNIT_POINTS is not among the names GetUnitNameZIV2013 returns, so strUnit can
                // carry names that only this method writes. The same holds for UNIT_VOL_PERCENT
                // and UNIT_POWER_KW.
                case Ident350_2010.FlueLossPoints             : { strUnit = "UNIT_POINTS";
                                                                  return "FlueLossPoints"; }
                case Ident350_2010.SurfaceDivision            : { strUnit = "UNIT_NONE";
                                                                  return "Surf_Points"; }
                case Ident350_2010.FlowVelocity               : { strUnit = "UNIT_MPS";
                                                                  return "GasSpeed"; }
                case Ident350_2010.Rating                     : { strUnit = "UNIT_NONE";
                                                                  return "Rating"; }
                case Ident350_2010.COppm                      : { strUnit = "UNIT_NONE";
                                                                  return "COppm"; }
                case Ident350_2010.NCBiggerDPR                : { strUnit = "UNIT_NONE";
                                                                  return "NCBiggerDPR"; }
                case Ident350_2010.Isolation                  : { strUnit = "UNIT_NONE";
                                                                  return "Isolation"; }
                case Ident350_2010.RegelDevices               : { strUnit = "UNIT_NONE";
                                                                  return "RegDevices"; }
                case Ident350_2010.VentilationTyp             : { strUnit = "UNIT_NONE";
                                                                  return "RoomVentil"; }
                // UNIT_HUMIDITY is the name GetUnitNameZIV2013 gives both humidity members, so
                // these cases agree with that mapping.
                case Ident350_2010.H_Dewpoint                 : { strUnit = "UNIT_HUMIDITY";
                                                                  return "H_Dewpoint"; }
                case Ident350_2010.AmbientTemp1               : { return "T_Ambient"; }
                case Ident350_2010.KFactor                    : { strUnit = "UNIT_NONE";
                                                                  return"KFactor"; }
                case Ident350_2010.MeasurementType:             { strUnit = "UNIT_NONE";
                                                                  return "ParticleMode"; }

                case Ident350_2010.MeasDuration               : { strUnit = "TIME_MIN";
                                                                  return "MeasDuration"; }
                case Ident350_2010.CarryOverError             : { strUnit = "UNIT_CAVITY";
                                                                  return "CarryError"; }
                case Ident350_2010.ZeroPointDrift             : { strUnit = "UNIT_FREQENZ_HZ";
                                                                  return "ZeroPointDrift"; }
                case Ident350_2010.DiluterRpm                 : { strUnit = "UNIT_RPM";
                                                                  return "DiluterRpm"; }
                case Ident350_2010.UpstreamPressure           : { strUnit = "UNIT_MBAR";
                                                                  return "UpstreamPressure"; }
                case Ident350_2010.UpstreamPressureAct        : { strUnit = "UNIT_MBAR";
                                                                  return "UpstreamPressureAct"; }
                case Ident350_2010.DeltaPNozzleAct            : { strUnit = "UNIT_MBAR";
                                                                  return "DeltaPNozzleAct"; }
                case Ident350_2010.RelHumidityTestingAir      : { strUnit = "UNIT_HUMIDITY";
                                                                  return "RelHumidityTestingAir"; }
                case Ident350_2010.RelHumidityTestingAirAct   : { strUnit = "UNIT_HUMIDITY";
                                                                  return "RelHumidityTestingAirAct"; }
                case Ident350_2010.FTest                      : { strUnit = "UNIT_FREQENZ_HZ";
                                                                  return "F_Test"; }
                case Ident350_2010.TestresultRating           : { strUnit = "UNIT_NONE";
                                                                  return "TestResultRating"; }
                case Ident350_2010.ModelType                  : { strUnit = "UNIT_NONE";
                                                                  return "ModelType"; }
                case Ident350_2010.UserFuel                   : { strUnit = "UNIT_NONE";
                                                                  return "UserFuel"; }
                case Ident350_2010.UserFuelSmokeout           : { strUnit = "UNIT_NONE";
                                                                  return "UserFuelSmokeout"; }
                case Ident350_2010.ActTime                    : { return "ActTime"; }
                case Ident350_2010.OutdoorTemp                : { strUnit = "UNIT_DEG_C";
                                                                  return "Ambient_Ventilationlost"; }
                case Ident350_2010.Humid                      : { strUnit = "UNIT_HUMIDITY";
                                                                  return "Humid"; }
                case Ident350_2010.RatedOutput                : { strUnit = "UNIT_POWER_KW";
                                                                  return "RatedOutput"; }
                // PumpPerformance and UserParticleTestresult set strUnit to an empty string
                // instead of leaving it or naming a unit.
                case Ident350_2010.PumpPerformance            : { strUnit = "";
                                                                  return "PumpPerformance"; }
                case Ident350_2010.UserParticleTestresult        : { strUnit = "";
                                                                  return "UserParticleTestresult"; }
                // From GasTemp through NOXHs, the cases only return a name. strUnit and strAverage
                // stay as the caller passed them.
                case Ident350_2010.GasTemp                    : { return "GT"; }
                case Ident350_2010.PDiff                      : { return "PDiff"; }
	            case Ident350_2010.NO2                        : { return "NO2"; } 
                case Ident350_2010.PAtm                       : { return "P_abs"; }
                case Ident350_2010.Points_UsersLimit          : { return "UserLimit"; }
	            case Ident350_2010.Pstat                      : { return "PStat"; }
                case Ident350_2010.PDyn                       : { return "PDyn"; }
                			 
	            case Ident350_2010.Deltap3                    : { return "DeltaP3"; }
                case Ident350_2010.etaHS                      : { return "etaHS"; }
                case Ident350_2010.etaPlusHS                  : { return "etaPlusHS"; }

                case Ident350_2010.COHs                       : { return "COHs"; }
                case Ident350_2010.NOHs                       : { return "NOHs"; }
                case Ident350_2010.NOXHs                      : { return "NOxHs"; }

                // The _44B average identifiers always set AVG_180 and return the _44B name,
                // without checking measType. Their names match what O2, CODil and NODil return
                // under MEAS_PROG_BIMSCHV44, but those cases set no averaging tag.
                case Ident350_2010.O2Average                  : { strAverage = "AVG_180";
                                                                  return "O2_44B"; }

                // None of the AVG_180 cases from here to NODilAverage touch strUnit.
                case Ident350_2010.CONormAverage              : { strAverage = "AVG_180";
                                                                  return "CO_Norm_44B"; }
                case Ident350_2010.CONormUndilutedAverage     : { strAverage = "AVG_180";
                                                                  return "CO_Norm_44B_U"; }
                case Ident350_2010.NOxNormAverage             : { strAverage = "AVG_180";
                                                                  return "NOx_Norm_44B"; }
                case Ident350_2010.NOxNormUndilutedAverage    : { strAverage = "AVG_180";
                                                                  return "NOx_Norm_44B_U"; }
                case Ident350_2010.CODilAverage               : { strAverage = "AVG_180";
                                                                  return "CO_Dil_44B"; }
                case Ident350_2010.NODilAverage               : { strAverage = "AVG_180";
                                                                  return "NO_Dil_44B"; }


                case Ident350_2010.MeasPumpFlow               : { return "ParticlePumpFlow";}
                case Ident350_2010.TransVol                   : { return "ParticleTransVol"; }
                // The particle and flue-gas humidity averages use the AVG_900 window, again
                // without a measType check.
                case Ident350_2010.ParticleUAverage            : { strAverage = "AVG_900";
                                                                   return "ParticleU"; }
                case Ident350_2010.PMRawCh                    : { return "ParticleRawCh"; }
                case Ident350_2010.PmAct                      : { return "ParticleAct"; }
                case Ident350_2010.ParticleAverage             : { strAverage = "AVG_900";
                                                                   return "ParticleCh"; }
                case Ident350_2010.HumidityInFluegas          : { return "HumidityFluegas"; }
                case Ident350_2010.HumidityInFluegasAverage   : { strAverage = "AVG_900";
                                                                  return "HumidityFluegasMean"; }

                // O2New returns the plain O2 name but skips both the unit rewrite and the measType
                // variants that the O2 case applies.
                case Ident350_2010.O2New                      : { return "O2"; }
                case Ident350_2010.PMUAbs                     : { return "ParticleUAbs"; }
                case Ident350_2010.PMCOCurrent                : { return "ParticleActWoO2Current"; }
                case Ident350_2010.PMCONew                    : { return "ParticleActWoO2"; }
                case Ident350_2010.COUAbs                     : { return "COUAbs"; }
                // COUAverage pairs with COUAbs: the averaged form sets AVG_900, while the absolute
                // form sets nothing.
                case Ident350_2010.COUAverage                 : { strAverage = "AVG_900";
                                                                  return "COU"; }

                // These remaining names come with no unit or averaging changes.
                case Ident350_2010.Altitude                   : { return "Alt"; }
                case Ident350_2010.p1                         : { return "P1"; }
                case Ident350_2010.p2                         : { return "P2"; }
                case Ident350_2010.DeltaPLeak                 : { return "DeltaPLeak";}
                case Ident350_2010.LeakageRate                : { return "LeakageRate"; }
                case Ident350_2010.Nett                       : { return "NettoT"; }
                case Ident350_2010.Time3                      : { return "SecondCounter"; }
                case Ident350_2010.HeatingPower               : { return "HeatingPower"; }
                case Ident350_2010.T2_AuN                     : { return "OutdoorTemp_AuN"; }
                case Ident350_2010.HeightHNorm                : { return "HeightHNorm"; }

                // eTe is the only case that can leave the switch by break. Outside
                // MEAS_HZG_CHK_VENTILATION it skips the default branch entirely, so it never
                // reaches the 2004 fallback, and the method returns an empty name from its final
                // line.
                case Ident350_2010.eTe                        : { if (measType == E_MEAS_TYPE.MEAS_HZG_CHK_VENTILATION)
                                                                       return "T_Flue";
                                                                 else
                                                                       break; }
                // Reached for every 2010 number not listed above. The number is translated to the
                // 2004 numbering and looked up again, with the ref strings handled per case as in
                // the outer switch.
                default:
                    {
                        // Most numbers pass through ConvertIdent2010to2004 unchanged, so the inner
                        // switch then reads the 2010 number as if it were a 2004 number.
                        uIdent2004 = ConvertIdent2010to2004(uIdent2010);

                        // Every path of this inner switch returns, so control never leaves the
                        // default branch.
                        switch ((Ident350_2004)uIdent2004)
                        {
                            // Unlike the 2010 O2 case, this one assigns UNIT_VOL_PERCENT outright,
                            // whatever unit came in, and also sets AVG_30.
                            case Ident350_2004.O2                         : { strUnit = "UNIT_VOL_PERCENT";
                                                                              strAverage = "AVG_30";
                                                                              return "O2"; }
                            // The 2004 temperature cases and eFl set AVG_30 but keep the caller's
                            // unit.
                            case Ident350_2004.TFlue                      : { strAverage = "AVG_30";
                                                                              return "T_Flue"; }
                            case Ident350_2004.TAir                       : { strAverage = "AVG_30";
                                                                              return "T_Air"; }
                            // eFl returns Q_Flue with AVG_30. The 2004 Qf case below returns the
                            // same name with UNIT_PERCENT and no tag.
                            case Ident350_2004.eFl                        : { strAverage = "AVG_30";
                                                                              return "Q_Flue"; }
                            // ConvertIdent2010to2004 maps 2010 NOxDil onto this 2004 slot, and the
                            // case returns the matching NOx_Dil name with the same percent rewrite
                            // as the 2010 dilution cases.
                            case Ident350_2004.CODil                      : { if (strUnit.Equals("UNIT_PERCENT")) strUnit = "UNIT_VOL_PERCENT";
                                                                              return "NOx_Dil"; }
                            case Ident350_2004.SmokeNo1                   : { strUnit = "UNIT_NONE";
                                                                              return "Soot_1"; }
                            case Ident350_2004.SmokeNo2                   : { strUnit = "UNIT_NONE";
                                                                              return "Soot_2"; }
                            case Ident350_2004.SmokeNo3                   : { strUnit = "UNIT_NONE";
                                                                              return "Soot_3"; }
                            case Ident350_2004.SootAV                     : { strUnit = "UNIT_NONE";
                                                                              return "SootAvg"; }
                            case Ident350_2004.QFL                        : { return "T_Boiler"; }
                            case Ident350_2004.Oil                        : { strUnit = "UNIT_NONE";
                                                                              return "OilDeriv"; }
                            case Ident350_2004.Qf                         : { strUnit = "UNIT_PERCENT";
                                                                              return "Q_Flue"; }
                            case Ident350_2004.Lambda                     : { strUnit = "UNIT_NONE";
                                                                              return "Lambda"; }
                            case Ident350_2004.eH                         : { strUnit = "UNIT_PERCENT";
                                                                              return "Efficiency"; }
                            case Ident350_2004.Dschornstein               : { return "P_Delta4Pa"; }
                            // YL and SurfaceLoss are reached through explicit entries in
                            // ConvertIdent2010to2004, and each sets its unit outright.
                            case Ident350_2004.YL                         : { strUnit = "UNIT_PERCENT";
                                                                              return "VentilationLoss"; }
                            // In the 2004 numbering, FlueLossPoints returns VentilationLossPoints
                            // and FlueLossPoints2 returns FlueLossPoints. A 2010 FlueLossPoints
                            // never gets here, because the outer switch returns FlueLossPoints
                            // first.
                            case Ident350_2004.FlueLossPoints             : { strUnit = "UNIT_POINTS";
                                                                              return "VentilationLossPoints"; }
                            case Ident350_2004.FlueLossPoints2            : { strUnit = "UNIT_POINTS";
                                                                              return "FlueLossPoints"; }
                            case Ident350_2004.SurfaceLoss                : { strUnit = "UNIT_PERCENT";
                                                                              return "SurfaceLoss"; }
                            case Ident350_2004.SurfaceLossPoints          : { strUnit = "UNIT_POINTS";
                                                                              return "SurfaceLossPoints"; }
                            // PWG also assigns UNIT_VOL_PERCENT outright, with no check of the
                            // incoming unit.
                            case Ident350_2004.PWG                        : { strUnit = "UNIT_VOL_PERCENT";
                                                                              return "Hum_Flue"; }
                            case Ident350_2004.v_Dust                     : { return "Dust_Norm"; }
                            // The area items A to G and temperature items A to G are reached
                            // through the renumbering in ConvertIdent2010to2004. They return names
                            // only and leave strUnit untouched.
                            case Ident350_2004.itemAAreaI         		  : { return "LeftSideArea_Area"; }
                            case Ident350_2004.itemBAreaI					 : { return "UpperFrontArea_Area"; }
                            case Ident350_2004.itemCAreaI				 : { return "LowerFrontArea_Area"; }
                            case Ident350_2004.itemDAreaI			 : { return "RightSideArea_Area"; }
                            case Ident350_2004.itemEAreaI					 : { return "UpperBackArea_Area"; }
                            case Ident350_2004.itemFAreaI			 : { return "LowerBackArea_Area"; }
                            case Ident350_2004.itemGAreaI				 : { return "CoverArea_Area"; }
                            case Ident350_2004.itemATempI1        		 : { return "LeftSideArea_Temp_1"; }
                            case Ident350_2004.itemBTempI1					 : { return "UpperFrontArea_Temp_1"; }
                            case Ident350_2004.itemCTempI1				 : { return "LowerFrontArea_Temp_1"; }
                            case Ident350_2004.itemDTempI1			 : { return "RightSideArea_Temp_1"; }
                            case Ident350_2004.itemETempI1					 : { return "UpperBackArea_Temp_1"; }
                            case Ident350_2004.itemFTempI1			 : { return "LowerBackArea_Temp_1"; }
                            case Ident350_2004.itemGTempI1				 : { return "CoverArea_Temp_1"; }
                            // The dimension items give Height, Width and Depth, and itemRAreaI
                            // returns T_Room, all without unit changes.
                            case Ident350_2004.itemHI             		 : { return "Height"; }
                            case Ident350_2004.itemBI				     : { return "Width"; }
                            case Ident350_2004.itemTI1                   : { return "Depth"; }
                            case Ident350_2004.itemRAreaI                : { return "T_Room"; }
                            // Any 2004 number without a case here returns an empty name, with
                            // strUnit and strAverage left as they were passed in.
                            default:
                                {
                                   return "";
                                }
                        }
                    }
            }
            // Reached only when eTe breaks out of the switch. Every other case and the default
            // branch return earlier.
            return "";
        }

	    //Conversion of Instrument Identifier from DevInfo 2010 to DevInfo 2004 
	    public static uint ConvertIdent2010to2004(uint uIdent2010)
	    {
		    // Renumbers a 2010 identifier into the 2004 scheme. Area, temperature and dimension
		    // items and five other identifiers get their 2004 member. Everything else comes back
		    // unchanged and is not flagged, so GetIdentNameZIV2013 then reads it under the 2004
		    // enum.
		    switch (uIdent2010) 
            {
			    // Area items A to H map member for member. The right side is taken from the 2004
			    // enum, so the mapping holds even if the two enums number these items differently.
			    case  (uint)Ident350_2010.itemAAreaI	    : return (uint)Ident350_2004.itemAAreaI;
			    case  (uint)Ident350_2010.itemBAreaI		        : return (uint)Ident350_2004.itemBAreaI;
			    case  (uint)Ident350_2010.itemCAreaI		    : return (uint)Ident350_2004.itemCAreaI;
			    case  (uint)Ident350_2010.itemDAreaI		    : return (uint)Ident350_2004.itemDAreaI;
			    case  (uint)Ident350_2010.itemEAreaI		        : return (uint)Ident350_2004.itemEAreaI;
			    case  (uint)Ident350_2010.itemFAreaI		    : return (uint)Ident350_2004.itemFAreaI;
			    case  (uint)Ident350_2010.itemGAreaI		    : return (uint)Ident350_2004.itemGAreaI;
			    case  (uint)Ident350_2010.itemHAreaI		    : return (uint)Ident350_2004.itemHAreaI;
			    // Temperature items A to H, plus R, map the same way.
			    case  (uint)Ident350_2010.itemATempI1		    : return (uint)Ident350_2004.itemATempI1;
			    case  (uint)Ident350_2010.itemBTempI1		        : return (uint)Ident350_2004.itemBTempI1;
			    case  (uint)Ident350_2010.itemCTempI1		    : return (uint)Ident350_2004.itemCTempI1;
			    case  (uint)Ident350_2010.itemDTempI1		    : return (uint)Ident350_2004.itemDTempI1;
			    case  (uint)Ident350_2010.itemETempI1		        : return (uint)Ident350_2004.itemETempI1;
			    case  (uint)Ident350_2010.itemFTempI1		    : return (uint)Ident350_2004.itemFTempI1;
			    case  (uint)Ident350_2010.itemGTempI1		    : return (uint)Ident350_2004.itemGTempI1;
			    case  (uint)Ident350_2010.itemHTempI1		    : return (uint)Ident350_2004.itemHTempI1;
			    case  (uint)Ident350_2010.itemRTempI1		    : return (uint)Ident350_2004.itemRTempI1;
			    // The dimension items and itemRAreaI complete the item mapping.
			    case  (uint)Ident350_2010.itemHI			            : return (uint)Ident350_2004.itemHI;
		        case  (uint)Ident350_2010.itemBI	    		    : return (uint)Ident350_2004.itemBI;
			    case  (uint)Ident350_2010.itemTI1			        : return (uint)Ident350_2004.itemTI1;
			    case  (uint)Ident350_2010.itemRAreaI		    : return (uint)Ident350_2004.itemRAreaI;      		

			    // 2010 NOxDil maps to the 2004 CODil member, which changes the member and not only
			    // the number.
			    case  (uint)Ident350_2010.NOxDil	        : return (uint)Ident350_2004.CODil;					
			    case  (uint)Ident350_2010.Qf		                : return (uint)Ident350_2004.Qf;					
			    // qAAveraged maps to the 2004 eFl member, while Qf, YL and SurfaceLoss keep their
			    // names across the two enums.
			    case  (uint)Ident350_2010.qAAveraged	        : return (uint)Ident350_2004.eFl;
			    case  (uint)Ident350_2010.YL	                : return (uint)Ident350_2004.YL;
			    case  (uint)Ident350_2010.SurfaceLoss	        : return (uint)Ident350_2004.SurfaceLoss;
                
                default:
                    // Example: if 12 matches none of the cases above, 12 is returned as is.
                    return uIdent2010;
            }            
        }

        /// <summary>
        /// Turns a numeric measurement-type code into the name of its E_MEAS_TYPE member.
        /// </summary>
        public static string GetMeasurmentTypeZIV2013(uint uIdent2010)
        {
           // The uint is first narrowed to sbyte. In the default unchecked context this keeps only
           // the low eight bits as a signed value, so 0x105 becomes 5 and 200 becomes -56. Enum
           // format g gives the member name for a defined value and the decimal number otherwise,
           // unless the enum carries the Flags attribute, so an unknown code yields text such as
           // -56 instead of throwing.
           return ((E_MEAS_TYPE)(sbyte)uIdent2010).ToString("g");
        }

        /// <summary>
        /// Builds the output value by copying the number and its exponent and replacing the numeric
        /// unit code with its name. An unknown unit code leaves Unit as an empty string.
        /// </summary>
        public static ZivMeasValue GetZIV2013MeasValue(TMEASVALUE tMeasValue)
        {

            // A new ZivMeasValue is created on every call, so the result does not depend on
            // earlier calls.
            ZivMeasValue zivMeasValue = new ZivMeasValue();
            zivMeasValue.Value = tMeasValue.Value;
            // byExp is copied without being applied to Value, so the two fields have to be read
            // together to get the scaled number.
            zivMeasValue.byExp = tMeasValue.byExp;
            // wUnit goes through GetUnitNameZIV2013, which folds several Einheit members into one
            // name, for example every volume-percent member into UNIT_PERCENT.
            zivMeasValue.Unit = GetUnitNameZIV2013(tMeasValue.wUnit);
            return zivMeasValue;
        }


    }
}
