namespace Obbera.Base
{
  /// <summary> Shared constants of the instrument drivers. </summary>
  public static class TesterBase
  {
    public static class Constants
    {
      /// <summary> Filters of an instrument's error log. </summary>
      public static class MemoryMode
      {
        /// <summary> The entries of the measuring (online) part: warnings and errors (filter 0x0F). </summary>
        public const byte MB_ONLINE = 0x0F;
      }
    }
  }
}
