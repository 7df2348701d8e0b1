namespace ElnoRex.Obbera350_2010
{
    internal static class SByteExtensions
    {
        /// <summary> The byte of a signed id read as unsigned (-1 gives 255). </summary>
        public static uint TwosCompliment(this sbyte byID)
        {
            return (byte)byID;
        }
    }
}
