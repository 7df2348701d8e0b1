/*
 * Holds a measured value that carries a text association code instead of a float. The constructor
 * keeps the value only when the ident marks a non-float channel and the exponent byte marks text;
 * otherwise it throws NotImplementedException. ToString and AssociateText read that code from
 * fValue cast to sbyte.
 */
using System;

namespace ElnoRex.Obbera350_2010
{
	class NoFloat
	{
		TMEASVALUE m_tm;
		DeviceType m_deviceType;

		public NoFloat(TVIEWVALUE tv, DeviceType deviceType)
		{
			Validate(tv.tMeasValue, tv.tChannelInfo.dwIdent);
			m_deviceType = deviceType;

		}

		void Validate(TMEASVALUE tm, UInt32 dwIdent)
		{
			if (!ContainsFloatValues(dwIdent))
			{
				if (IsText(tm))
				{
					m_tm = tm;
					return;
				}
				else
				{
					throw new NotImplementedException("this no-float type is not supported, yet");
				}
			}
			throw new NotImplementedException("NoFloat ident " + dwIdent + " (0x" + dwIdent.ToString("X") + " ) contains float values");
		}

		public override string ToString()
		{
			return IdToString.GetAssociate(m_deviceType, (sbyte)m_tm.Value.fValue);
		}

		internal E_ASSOCIATE_TXT AssociateText
		{
			get
			{
				return (E_ASSOCIATE_TXT)((sbyte)m_tm.Value.fValue);//conversion is necessary because associate handling is not yet implemented completely
			}
		}
		public static bool IsText(TMEASVALUE tm)
		{
			var expo = (E_INTERPRETER)tm.byExp;
			return expo == E_INTERPRETER.Text;
		}

		public static bool ContainsFloatValues(uint ident)
		{
			// When this bit is set the channel has no floats, so ident 0x00040001 returns false.
			UInt32 bitMask = 0x00040000;
			if ((ident & bitMask) == bitMask)
			{
				return false;
			}
			return true;
		}
	}
}
