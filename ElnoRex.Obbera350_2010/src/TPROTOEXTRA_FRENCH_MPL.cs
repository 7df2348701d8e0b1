/*
 * Mirrors a native record of a measuring place's boiler and burner details, so it can be
 * marshalled to and from unmanaged memory unchanged.
 */
using System.Runtime.InteropServices;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Boiler and burner data of a measuring place (French extras). Native layout (Pack=1, UTF-16 strings); the stand-in stubs/native/obbera350_types.h
    /// declares the same.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct TPROTOEXTRA_FRENCH_MPL
    {
        /// <summary>
        /// With Pack = 1 no padding is inserted, so the type and order of every field must match
        /// the native declaration exactly; any change shifts all later offsets.
        /// </summary>
        public TMEASEXTRAS tMeasExtra;
        public byte byBoilerType;
        public byte bySmokeOutletType;
        public float fPower;
        /// <summary>
        /// Each ByValTStr field is an inline block of 21 UTF-16 characters, so marshalling keeps at
        /// most 20 characters plus a terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecBoilerBrand;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecBoilerModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecSerialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecBurnerBrand;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecBurnerModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string ecInjectorType;
        public TDATE tStartUpBoiler;
        public TDATE tStartUpBurner;
        public TDATE tLastService;
        public TDATE tLastChimneyVisit;
        public byte byAdditionalData1;
        public byte byAdditionalData2;
        public byte byAdditionalData3;
        public byte byAdditionalData4;
        public byte byAdditionalData5;
        public byte byAdditionalData6;
    }
}
