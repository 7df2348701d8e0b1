namespace Obbera.Base
{
  /// <summary>
  /// Kinds of stored protocols that the readers treat apart, as the number Protocol.Type holds
  /// (chosen here, outside the instruments' own measuring-type numbers).
  /// </summary>
  public static class ProtocolType
  {
    public const int TG_Unknown = 1000;
    public const int Fmo = 1001;
    public const int Ref_Comparison = 1002;
    public const int Ref_Suction_Line = 1003;
  }
}
