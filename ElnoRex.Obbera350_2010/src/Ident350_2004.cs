/*
 * Declares a uint enumeration of 43 idents numbered without gaps from 1 to 43. No member has the
 * value 0, so a default value of this type matches no name.
 */
namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// The idents of the older 350 (2004), to which ZIV.ConvertIdent2010to2004 maps a 2010 ident
    /// it has no name for (numbers chosen here).
    /// </summary>
    internal enum Ident350_2004 : uint
    {
        /// <summary>
        /// Every value is given explicitly, so reordering these lines keeps the numbers. A new
        /// member needs an unused number, such as 44, to avoid a duplicate value.
        /// </summary>
        CODil = 1,
        Dschornstein = 2,
        FlueLossPoints = 3,
        FlueLossPoints2 = 4,
        Lambda = 5,
        O2 = 6,
        Oil = 7,
        PWG = 8,
        QFL = 9,
        Qf = 10,
        SmokeNo1 = 11,
        SmokeNo2 = 12,
        SmokeNo3 = 13,
        SootAV = 14,
        SurfaceLoss = 15,
        SurfaceLossPoints = 16,
        TAir = 17,
        TFlue = 18,
        YL = 19,
        eFl = 20,
        eH = 21,
        itemAAreaI = 22,
        itemATempI1 = 23,
        itemBAreaI = 24,
        itemBI = 25,
        itemBTempI1 = 26,
        itemCAreaI = 27,
        itemCTempI1 = 28,
        itemDAreaI = 29,
        itemDTempI1 = 30,
        itemEAreaI = 31,
        itemETempI1 = 32,
        itemFAreaI = 33,
        itemFTempI1 = 34,
        itemGAreaI = 35,
        itemGTempI1 = 36,
        itemHAreaI = 37,
        itemHI = 38,
        itemHTempI1 = 39,
        itemRAreaI = 40,
        itemRTempI1 = 41,
        itemTI1 = 42,
        v_Dust = 43,
    }
}
