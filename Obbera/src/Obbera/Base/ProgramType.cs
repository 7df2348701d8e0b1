namespace Obbera.Base
{
  /// <summary>
  /// The edition of the program; Obbera.exe.config's ProgramType names one. Names that several
  /// versions of the code spell differently share one value.
  /// </summary>
  public enum ProgramType
  {
    EasyHeat = 0,
    easyHeat = 0,
    EasyKool,
    KOOL = EasyKool,
    Frigo = EasyKool,
    EasyEmission,
    Service,
    Services = Service,
    ServicesRefrigerant,
    Heizungscheck,
    Logger,
    Obbera_350,
    Obbera_560,
    Analysis,
    easyAnalysis = Analysis,
    Connect,
    Basic,
    Professional,
    Pro = Professional,
    Combustion,
    S5 = Combustion,
    Heating,
    Condensate = Heating,
    EMU,
    Pressure,
    HVAC,
    HeatingSystemEE = HVAC,
    Air,
    KLM,
    SanitarySystems,
    easyThermo,
    THERMO = easyThermo,
    easyComfort,
    SmokeAndComfort,
    EK,
    BA,
    Easy,
    Alrinor,
    Handheld,
    Folder,
    MEASUREMENTS,
    EasyRegAssistant,
    eMPROBook,
    pdaObbera175CapeCodPda
  }
}
