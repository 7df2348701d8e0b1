namespace ElnoRex.Obbera350_2010
{
    /// <summary> The measurement a box is set to (the managed form of E_MEAS_TYPE). </summary>
    public enum MeasMode
    {
        Other,
        Fluegas,
        PressureDiff,
        FineDraught,
        HCT,
        SmokeNumber,
        /// <summary> Ventilation (fresh air); the instrument has no measurement type of its own for it. </summary>
        MEASMODE_VENT,
    }
}
