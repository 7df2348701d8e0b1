namespace ElnoRex.Obbera350_2010
{
    /// <summary> Native unit codes, which are the Einheit values (UnitConverter3502010 reads them as such). </summary>
    internal enum E_UNIT : uint
    {
        U_LPM = Einheit.LiterPerMin,
    }
}
