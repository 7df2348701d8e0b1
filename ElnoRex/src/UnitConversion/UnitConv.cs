/*
 * Converts float values between the base unit of each quantity and other display units, using a
 * table of linear factors and offsets. Both directions and the symbol lookup read the same table
 * entry, so converting one way and back returns the value up to float rounding. The arithmetic
 * runs in double and is cast back to float. A unit without an entry throws instead of passing its
 * value through.
 */
using System;
using System.Collections.Generic;

namespace ElnoRex.UnitConversion
{
    /// <summary>
    /// Converts values between the ISO units the program stores and the units the user or an
    /// instrument shows: °C, m, m², hPa, m/s, kg, l, kg/m³, mg/m³, l/m and µg/(m²·s). Every other
    /// unit is a factor (and, for °F, an offset) on its ISO unit.
    /// </summary>
    public static class UnitConv
    {
        /// <summary>
        /// One row of the table: Factor and Offset turn a user value into the base value, and Name
        /// is the symbol shown for the unit.
        /// </summary>
        private struct Conversion
        {
            /// <summary>
            /// Factor is the number of base units in one user unit; for example, it is 1000 for m³
            /// because the volume base is the litre.
            /// </summary>
            public double Factor;
            /// <summary>
            /// Offset is zero for every unit except °F.
            /// </summary>
            public double Offset;
            public string Name;

            public Conversion(double factor, double offset, string name)
            {
                Factor = factor;
                Offset = offset;
                Name = name;
            }
        }

        // ISO value = user value * Factor + Offset
        private static readonly Dictionary<Units, Conversion> s_conversions = new Dictionary<Units, Conversion>
        {
            { Units.GradC, new Conversion(1, 0, "°C") },
            { Units.GradF, new Conversion(5.0 / 9.0, -32.0 * 5.0 / 9.0, "°F") },
            { Units.Meter, new Conversion(1, 0, "m") },
            { Units.Centimeter, new Conversion(0.01, 0, "cm") },
            { Units.Inch, new Conversion(0.0254, 0, "in") },
            { Units.Foot, new Conversion(0.3048, 0, "ft") },
            { Units.Yard, new Conversion(0.9144, 0, "yd") },
            { Units.SquareMeter, new Conversion(1, 0, "m²") },
            { Units.UNIT_PHYS_AREA_DM2, new Conversion(0.01, 0, "dm²") },
            { Units.SquareCentiMeter, new Conversion(1e-4, 0, "cm²") },
            { Units.SquareMilliMeter, new Conversion(1e-6, 0, "mm²") },
            { Units.SquareInch, new Conversion(0.0254 * 0.0254, 0, "in²") },
            { Units.SquareFoot, new Conversion(0.3048 * 0.3048, 0, "ft²") },
            { Units.SquareYard, new Conversion(0.9144 * 0.9144, 0, "yd²") },
            { Units.areaKCirMil, new Conversion(5.067074790975e-7, 0, "kcmil") },
            { Units.hPa, new Conversion(1, 0, "hPa") },
            { Units.mbar, new Conversion(1, 0, "mbar") },
            { Units.bar, new Conversion(1000, 0, "bar") },
            { Units.Pa, new Conversion(0.01, 0, "Pa") },
            { Units.kPa, new Conversion(10, 0, "kPa") },
            { Units.MPa, new Conversion(10000, 0, "MPa") },
            { Units.inHg, new Conversion(33.8638866667, 0, "inHg") },
            { Units.mmHg, new Conversion(1.33322387415, 0, "mmHg") },
            { Units.Torr, new Conversion(1.33322368421, 0, "Torr") },
            { Units.inW, new Conversion(2.4908891, 0, "inH2O") },
            { Units.mmW, new Conversion(0.0980665, 0, "mmH2O") },
            { Units.psi, new Conversion(68.9475729318, 0, "psi") },
            { Units.Pounce, new Conversion(0.478802589804, 0, "psf") },
            { Units.Atm, new Conversion(1013.25, 0, "atm") },
            { Units.Pressure_KgcSquare, new Conversion(980.665, 0, "kgf/cm²") },
            { Units.MeterPerSecond, new Conversion(1, 0, "m/s") },
            { Units.FootPerMinute, new Conversion(0.3048 / 60.0, 0, "ft/min") },
            { Units.Kg, new Conversion(1, 0, "kg") },
            { Units.Gramm, new Conversion(0.001, 0, "g") },
            { Units.Lb, new Conversion(0.45359237, 0, "lb") },
            { Units.Ounce, new Conversion(0.028349523125, 0, "oz") },
            { Units.OunceUK, new Conversion(0.028349523125, 0, "oz") },
            { Units.Liter, new Conversion(1, 0, "l") },
            { Units.MilliliterCubic, new Conversion(0.001, 0, "ml") },
            { Units.M3, new Conversion(1000, 0, "m³") },
            { Units.Gallon, new Conversion(3.785411784, 0, "gal") },
            { Units.CubicFeet, new Conversion(28.316846592, 0, "ft³") },
            { Units.USFluidOunce, new Conversion(0.0295735295625, 0, "fl oz") },
            { Units.KgPerM3, new Conversion(1, 0, "kg/m³") },
            { Units.PoundsPerFoot3, new Conversion(16.01846337, 0, "lb/ft³") },
            { Units.mgPerM3, new Conversion(1, 0, "mg/m³") },
            { Units.gPerM3, new Conversion(1000, 0, "g/m³") },
            { Units.Litre_Per_Meter, new Conversion(1, 0, "l/m") },
            { Units.Litre_Per_Decimetre, new Conversion(10, 0, "l/dm") },
            { Units.Litre_Per_Centimeter, new Conversion(100, 0, "l/cm") },
            { Units.PartikelFlaechenstr, new Conversion(1, 0, "µg/(m²s)") },
            { Units.PartikelVolStr, new Conversion(1.0 / 60.0, 0, "µg/(m²min)") },
        };

        /// <summary>
        /// Looks up the unit's row, so all three public methods fail the same way for a unit
        /// without an entry: they throw ArgumentOutOfRangeException carrying the unit.
        /// </summary>
        private static Conversion Get(Units unit)
        {
            Conversion conversion;
            if (!s_conversions.TryGetValue(unit, out conversion))
                throw new ArgumentOutOfRangeException("unit", unit, "No conversion for this unit");
            return conversion;
        }

        /// <summary> The value in the given unit as ISO value. </summary>
        public static float UserToISO(float fValue, Units unit)
        {
            Conversion conversion = Get(unit);
            // For °F the factor is 5/9 and the offset −160/9, so 212 °F gives 212·5/9 − 17.78 =
            // 100 °C. For bar the factor is 1000, so 1.5 bar gives 1500 hPa.
            return (float)(fValue * conversion.Factor + conversion.Offset);
        }

        /// <summary> The ISO value in the given unit. </summary>
        public static float ISOToUser(float fValue, Units unit)
        {
            Conversion conversion = Get(unit);
            // Inverts the formula by removing the offset before dividing: 100 °C gives (100 +
            // 17.78) / (5/9) = 212 °F. Likewise, 60 µg/(m²s) shown in µg/(m²min) gives 60 / (1/60)
            // = 3600. No factor in the table is zero.
            return (float)((fValue - conversion.Offset) / conversion.Factor);
        }

        /// <summary> The unit's symbol (°C, hPa, ft …). </summary>
        public static string GetName(Units unit)
        {
            // Symbols are not unique: Ounce and OunceUK both give "oz", so a name alone cannot
            // tell those units apart.
            return Get(unit).Name;
        }
    }
}
