/*
 * Wraps one TMEMCHAN channel descriptor, exposing its flags, exponent and ident, and tracks the
 * first and last value fed to it; IsValueDiluted uses the channel's flag to decide whether a given
 * dilution factor affects it.
 */
using System;

namespace ElnoRex.Obbera350_2010
{
    class ProtocolChannel
    {
        public int iIndex;
        
        /// <summary>
        /// DILUTION_ON channels are diluted when the factor's magnitude is not 1 (5 or -5 yes, -1
        /// no); DILUTION_ALL channels only when the factor is negative; all others never.
        /// </summary>
        public bool IsValueDiluted(float fDilutionFactor)
        {
            bool isDiluted;
            switch (Flags)
            {
                case E_CHAN_FLAGS.DILUTION_ON:
                    isDiluted = Math.Abs(fDilutionFactor) != 1;
                    break;
                case E_CHAN_FLAGS.DILUTION_ALL:
                    isDiluted = fDilutionFactor < 0;
                    break;
                default:
                    isDiluted = false;
                    break;
            }
            return isDiluted;
        }

        internal E_CHAN_FLAGS Flags
        {
            get { return (E_CHAN_FLAGS)m_memChannel.byFlags; }
        }

        internal sbyte byExponent
        {
            get { return m_memChannel.byExp; }
        }

        public bool bIsFloat
        {
            get { return NoFloat.ContainsFloatValues(m_memChannel.dwIdent); }
        }

        public Ident350_2010 dwIdent
        {
            get { return (Ident350_2010)m_memChannel.dwIdent; }
        }

        public float StartValue { get; set; }

        public float EndValue { get; set; }
        public string Unit { get; set; }

        TMEMCHAN m_memChannel;

        /// <summary>
        /// NaN marks an unset StartValue, so the first value sets both properties; later values
        /// only move EndValue.
        /// </summary>
        public void AddValue(float fValue)
        {
            EndValue = fValue;
            if (float.IsNaN(StartValue))
            {
                StartValue = fValue;
            }
        }

        public ProtocolChannel(TMEMCHAN chan)
        {
            Unit = string.Empty;
            StartValue = float.NaN;
            EndValue = float.NaN;
            m_memChannel = chan;
        }

        public static ProtocolChannel CreateDilutionChannel()
        {
            // Synthetic descriptor for the dilution factor column; all other fields keep their
            // default values.
            return new ProtocolChannel(new TMEMCHAN { byExp = 1, byFlags = (sbyte)E_CHAN_FLAGS.DILUTION_ON });
        }
    }
}
