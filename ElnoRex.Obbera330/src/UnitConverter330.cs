/*
 * Converts measurement values between the unit stored in a TMEASVALUE's wUnit and one base unit
 * per quantity, for area, pressure, length and temperature. The Get...Value methods cast wUnit to
 * Einheit and turn fValue into the base unit, mostly through UnitConv.UserToISO, and return a
 * fixed fallback when the unit has no case. The GetCustom... methods go the other way: they take a
 * base-unit float and a template TMEASVALUE, copy its unit and exponent into a new value, and
 * convert with UnitConv.ISOToUser. When the template's unit has no case, they keep the base value
 * and relabel the unit. The class holds no state, so calls may come in any order.
 */
using ElnoRex.UnitConversion;

namespace ElnoRex.Obbera330
{
    /// <summary>
    /// For each quantity, a value read with a Get...Value method and written back with the matching
    /// GetCustom... method against a template with a handled unit ends up in the template's unit
    /// and exponent.
    /// </summary>
    internal class UnitConverter330
    {
        /// <summary>
        /// Returns m². An m² value passes through unchanged, and cm², mm², ft² and in² go through
        /// UserToISO. Any other unit returns 0, so an unsupported unit gives the same result as a
        /// real zero area.
        /// </summary>
        public float GetSquareMeterValue(TMEASVALUE value)
        {
            float fValueInSquareMeter = 0;
            switch ((Einheit)value.wUnit)
            {
                case Einheit.UNIT_CM2:
                    fValueInSquareMeter = UnitConv.UserToISO(value.Value.fValue, Units.SquareCentiMeter);
                    break;
                case Einheit.UNIT_MM2:
                    fValueInSquareMeter = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_AREA_MM2);
                    break;
                case Einheit.UNIT_M2:
                    fValueInSquareMeter = value.Value.fValue;
                    break;
                case Einheit.UNIT_SQUAREFOOT:
                    fValueInSquareMeter = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_AREA_IMPERIAL_SQUAREFOOT);
                    break;
                case Einheit.UNIT_SQUAREINCH:
                    fValueInSquareMeter = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_AREA_IMPERIAL_SQUAREINCH);
                    break;
                default:
                    fValueInSquareMeter = 0;
                    DefaultValueUsed(value, 0, "GetSquareMeter");
                    break;
            }
            return fValueInSquareMeter;
        }

        /// <summary>
        /// The case that passes the value through unchanged is hPa, and mbar, psi, Pa, inH2O, mmH2O
        /// and inHg go through UserToISO. GetCustomPressure's fallback also labels the ISO value as
        /// hPa, so both methods treat UnitConv's ISO pressure scale as hPa.
        /// </summary>
        public float GetHectoPascalValue(TMEASVALUE tmeasValue)
        {
            float fValueInHectoPascal = 0;
            switch ((Einheit)tmeasValue.wUnit)
            {
                case Einheit.UNIT_MBAR:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_MBAR);
                    break;
                case Einheit.UNIT_HPA:
                    fValueInHectoPascal = tmeasValue.Value.fValue;
                    break;
                case Einheit.UNIT_PSI:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_PSI);
                    break;
                case Einheit.eUNIT_PA:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_PASCAL);
                    break;
                case Einheit.eUNIT_PRESSUREH2O:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_INCHH2O);
                    break;
                case Einheit.eUNIT_PRESSUREMMH2O:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_MMH2O);
                    break;
                case Einheit.UNIT_PRESSUREHG:
                    fValueInHectoPascal = UnitConv.UserToISO(tmeasValue.Value.fValue, Units.UNIT_PHYS_PRESSURE_INCHHG);
                    break;
                default:
                    // Unlike the area, length and temperature getters, an unknown unit does not
                    // give 0 here. The fixed 920 is read as mbar and converted, so the caller gets
                    // that pressure.
                    fValueInHectoPascal = UnitConv.UserToISO(920, Units.UNIT_PHYS_PRESSURE_MBAR);
                    break;
            }
            return fValueInHectoPascal;
        }

        /// <summary>
        /// mm and cm are divided by hand, for example 250 mm gives 250 / 1000 = 0.25 m. Inch and
        /// foot go through UserToISO, and any other unit returns 0.
        /// </summary>
        public float GetMeterValue(TMEASVALUE value)
        {
            float fValueInMeter;
            switch ((Einheit)value.wUnit)
            {
                case Einheit.UNIT_METER:
                    fValueInMeter = value.Value.fValue;
                    break;
                case Einheit.eUNIT_MMETER:
                    fValueInMeter = value.Value.fValue / 1000;
                    break;
                case Einheit.UNIT_CM:
                    fValueInMeter = value.Value.fValue / 100;
                    break;
                case Einheit.UNIT_INCH:
                    fValueInMeter = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_LENGTH_INCH);
                    break;
                case Einheit.UNIT_FOOT:
                    fValueInMeter = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_LENGTH_FOOT);
                    break;
                default:
                    fValueInMeter = 0;
                    DefaultValueUsed(value, 0, "GetMeterValue");
                    break;
            }
            return fValueInMeter;
        }


        private void DefaultValueUsed(TMEASVALUE value, float fDefaultValue, string what) 
        {
        }

        /// <summary>
        /// °C passes through and °F goes through UserToISO. Any other unit returns 20, not 0.
        /// </summary>
        public float GetCelsiusValue(TMEASVALUE value)
        {
            float fValueCelsius;
            switch ((Einheit)value.wUnit)
            {
                case Einheit.UNIT_DEG_C:
                    fValueCelsius = value.Value.fValue;
                    break;
                case Einheit.UNIT_DEG_F:
                    fValueCelsius = UnitConv.UserToISO(value.Value.fValue, Units.UNIT_PHYS_TEMPERATURE_FAHRENHEIT);
                    break;               
                default:
                    fValueCelsius = 20;
                    DefaultValueUsed(value, 20, "GetCelsiusValue");
                    break;
            }
            return fValueCelsius;
        }

        /// <summary>
        /// Only wUnit and byExp of defaultMeasValue are used; its fValue is ignored. There is no
        /// hPa case, so hPa and every unrecognised unit take the default branch, which stores the
        /// base value unchanged, sets the unit to hPa and keeps the template's exponent.
        /// </summary>
        public TMEASVALUE GetCustomPressure(float fValueISO, TMEASVALUE defaultMeasValue)
        {
            // A new value is built, so the template itself is never written to.
            TMEASVALUE customValue = new TMEASVALUE();
            customValue.wUnit = defaultMeasValue.wUnit;
            customValue.byExp = defaultMeasValue.byExp;
            switch ((Einheit)defaultMeasValue.wUnit)
            {
                case Einheit.UNIT_MBAR:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_MBAR);
                    break;
                case Einheit.UNIT_PSI:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_PSI);
                    break;
                case Einheit.eUNIT_PRESSUREH2O:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_INCHH2O);
                    break;
                case Einheit.UNIT_PRESSUREHG:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_INCHHG);
                    break;
                case Einheit.eUNIT_PRESSUREMMH2O:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_MMH2O);
                    break;
                case Einheit.eUNIT_PA:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_PRESSURE_PASCAL);
                    break;
                default:
                    customValue.Value.fValue = fValueISO;
                    customValue.wUnit = (ushort)Einheit.UNIT_HPA;
                    break;
            }
            return customValue;
        }
        
        /// <summary>
        /// Only °F is converted. °C and any other unit keep the base value and are relabelled °C,
        /// so a template in another temperature unit, given base 25, comes back as 25 with
        /// UNIT_DEG_C.
        /// </summary>
        public TMEASVALUE GetCustomTemperature(float fValueISO, TMEASVALUE defaultMeasValue)
        {
            TMEASVALUE customValue = new TMEASVALUE();
            customValue.wUnit = defaultMeasValue.wUnit;
            customValue.byExp = defaultMeasValue.byExp;
            switch ((Einheit)defaultMeasValue.wUnit)
            {
                case Einheit.UNIT_DEG_F:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_TEMPERATURE_FAHRENHEIT);
                    break;
                default:
                    customValue.Value.fValue = fValueISO;
                    customValue.wUnit = (ushort)Einheit.UNIT_DEG_C;
                    break;
            }
            return customValue;
        }

        /// <summary>
        /// mm² and cm² are scaled by hand, so 0.0025 m² gives 0.0025 * 100 * 100 = 25 cm², or
        /// 0.0025 * 1000 * 1000 = 2500 mm². Square inch and square foot use ISOToUser. m² and any
        /// other unit keep the base value with the unit set to m².
        /// </summary>
        public TMEASVALUE GetCustomArea(float fValueISO, TMEASVALUE defaultMeasValue)
        {
            TMEASVALUE customValue = new TMEASVALUE();
            customValue.wUnit = defaultMeasValue.wUnit;
            customValue.byExp = defaultMeasValue.byExp;
            switch ((Einheit)defaultMeasValue.wUnit)
            {
                case Einheit.UNIT_MM2:
                    customValue.Value.fValue = fValueISO * 1000 * 1000;
                    break;
                case Einheit.UNIT_CM2:
                    customValue.Value.fValue = fValueISO * 100 * 100;
                    break;
                case Einheit.UNIT_SQUAREINCH:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_AREA_IMPERIAL_SQUAREINCH);
                    break;
                case Einheit.UNIT_SQUAREFOOT:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_AREA_IMPERIAL_SQUAREFOOT);
                    break;
                default:
                    customValue.Value.fValue = fValueISO;
                    customValue.wUnit = (ushort)Einheit.UNIT_M2;
                    break;
            }
            return customValue;
        }

        /// <summary>
        /// Reverse of GetMeterValue: 0.15 m gives 150 mm or 15 cm, and inch and foot use ISOToUser.
        /// Meters and any unknown unit keep the value, labelled UNIT_METER.
        /// </summary>
        public TMEASVALUE GetCustomLength(float fValueISO, TMEASVALUE defaultMeasValue)
        {
            TMEASVALUE customValue = new TMEASVALUE();
            customValue.wUnit = defaultMeasValue.wUnit;
            customValue.byExp = defaultMeasValue.byExp;
            switch ((Einheit)defaultMeasValue.wUnit)
            {
                case (Einheit.eUNIT_MMETER):
                    customValue.Value.fValue = fValueISO * 1000;
                    break;
                case (Einheit.UNIT_CM):
                    customValue.Value.fValue = fValueISO * 100;
                    break;
                case Einheit.UNIT_INCH:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_LENGTH_INCH);
                    break;
                case Einheit.UNIT_FOOT:
                    customValue.Value.fValue = UnitConv.ISOToUser(fValueISO, Units.UNIT_PHYS_LENGTH_FOOT);
                    break;
                default:
                    customValue.Value.fValue = fValueISO;
                    customValue.wUnit = (ushort)Einheit.UNIT_METER;
                    break;
            }
            return customValue;

        }
    }
}
