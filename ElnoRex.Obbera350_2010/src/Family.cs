using ElnoRex.Obbera330General;

namespace ElnoRex.Obbera350_2010
{
    /// <summary> The 330 family a 2010 driver belongs to, as its Obbera330Family value. </summary>
    internal enum Family
    {
        obbera330LL = Obbera330Family.obbera330_2010,
    }
}
