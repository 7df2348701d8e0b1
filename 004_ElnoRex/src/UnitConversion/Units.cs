namespace ElnoRex.UnitConversion
{
    /// <summary>
    /// Values are implicit from GradC = 0, so they differ from the Einheit numbers and inserting a
    /// member renumbers everything after it; add new units at the end.
    /// </summary>
    public enum Units : int
    {
        GradC = 0,
        GradF,
        Meter,
        Inch,
        Foot,
        SquareMeter,
        SquareMilliMeter,
        SquareCentiMeter,
        SquareInch,
        SquareFoot,
        bar,
        Pa,
        hPa,
        kPa,
        MPa,
        mbar,
        inHg,
        mmHg,
        inW,
        mmW,
        psi,
        Torr,
        MeterPerSecond,
        FootPerMinute,
        Kg,
        Lb,
        Ounce,
        Gramm,
        Liter,
        M3,
        Gallon,
        CubicFeet,
        USFluidOunce,
        KgPerM3,
        PoundsPerFoot3,
        gPerM3,
        mgPerM3
    }
}
