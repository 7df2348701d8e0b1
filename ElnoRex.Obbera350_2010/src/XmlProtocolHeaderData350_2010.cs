using System;
using System.Collections.Generic;
using System.Globalization;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Adds protocol extras to the header entries of a protocol's XML. Each TryAdding* adds its
    /// key only when the key is not there yet and the value is set (no empty text, no NaN, no
    /// empty date or value), and says whether it added it.
    /// </summary>
    internal class XmlProtocolHeaderData350_2010
    {
        private readonly Dictionary<string, string> m_headerData;
        private readonly DeviceType m_deviceType;

        public XmlProtocolHeaderData350_2010(ref Dictionary<string, string> headerData, DeviceType deviceType)
        {
            m_headerData = headerData;
            m_deviceType = deviceType;
        }

        private bool TryAdding(string strKey, string strValue)
        {
            if (string.IsNullOrEmpty(strValue) || m_headerData.ContainsKey(strKey))
                return false;
            m_headerData.Add(strKey, strValue);
            return true;
        }

        public bool TryAddingText(string strKey, string strValue)
        {
            return TryAdding(strKey, strValue == null ? null : strValue.Trim());
        }

        /// <summary> A negative value (the drivers' -1) or NaN means the value is not set. </summary>
        public bool TryAddingFloat(string strKey, float fValue, string strFormat)
        {
            return !float.IsNaN(fValue) && fValue >= 0 && TryAdding(strKey, fValue.ToString(strFormat, NumberFormatInfo.InvariantInfo));
        }

        public bool TryAddingFlagAsBool(string strKey, uint dwFlags, uint dwMask)
        {
            return TryAdding(strKey, ((dwFlags & dwMask) != 0).ToString());
        }

        public bool TryAddingTDate(string strKey, TDATE tDate)
        {
            if (tDate.wYear == 0 || tDate.byMonth == 0 || tDate.byDay == 0)
                return false;
            return TryAdding(strKey, Helper2010.DateTimeFromTDate(tDate).ToString("d", DateTimeFormatInfo.InvariantInfo));
        }

        public bool TryAddingTMeasValue(string strKey, TMEASVALUE tMeasValue)
        {
            if (Helper2010.IsEmptyMeasValue(tMeasValue))
                return false;
            return TryAdding(strKey, tMeasValue.Value.fValue.ToString("F" + Math.Max(0, -tMeasValue.byExp), NumberFormatInfo.InvariantInfo));
        }

        /// <summary> The text of an associate id (a choice the instrument offers). </summary>
        public bool TryAddingAssociateText(string strKey, sbyte byID)
        {
            return byID >= 0 && TryAdding(strKey, IdToString.GetAssociate(m_deviceType, byID));
        }

        /// <summary> The printed text of an associate id. </summary>
        public bool TryAddingAssociatePrintText(string strKey, sbyte byID)
        {
            return byID >= 0 && TryAdding(strKey, IdToString.GetAssociatePrint(m_deviceType, byID));
        }

        /// <summary> The text and the printed text of an associate id, joined by the separator. </summary>
        public bool TryAddingAssociateTextsBoth(string strKey, string strSeparator, sbyte byID)
        {
            return byID >= 0 && TryAdding(strKey, IdToString.GetAssociate(m_deviceType, byID) + strSeparator + IdToString.GetAssociatePrint(m_deviceType, byID));
        }
    }
}
