/*
 * Returns the dilution factor only for gas channels, whose ident has both bits 0x100 and 0x800
 * set; every other channel gets 1.
 */
using System;

namespace ElnoRex.Obbera350_2010
{
	static class TVIEWVALUE_Extension
	{
		public static float GetDilutionFactorGasOnly(this TVIEWVALUE tv)
		{
			if (IsGas(tv.tChannelInfo.dwIdent))
			{
				return tv.fDilutionFactor;
			}
			else
			{
				return 1.0f;
			}
		}

		static bool IsGas(uint ident)
		{
			UInt32 bitMask = 0x900;
			if ((ident & bitMask) == bitMask)
			{
				return true;
			}
			return false;
		}
	}
}
