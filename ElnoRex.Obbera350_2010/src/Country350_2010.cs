using System;
using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Represents a country.
    /// </summary>
    public struct Country350_2010
    {
        /// <summary>Gets the id of the country.</summary>
        public UInt16 ID;

        /// <summary>Gets the long name of the selected country.</summary>
        public string strLongName;

        /// <summary>Gets the short name (2-digit iso code) of the selected country</summary>
        public string strShortName;        
        
        public string strCountryNameFromEnum
        {
            get
            {
                // Falls back to the number as text when the ID has no E_COUNTRY name.
                return ((E_COUNTRY)ID).ToString();
            }
        }

        /// <summary>
        /// Create a Country object from the uID
        /// </summary>
        /// <param name="deviceType">Devicetype of the instrument.</param>
        /// <param name="uID">The ID that specifies the country.</param>
        public Country350_2010(DeviceType deviceType, UInt16 uID)
        {
            ID = uID;
            // Both names are looked up in the native converter when the country is created, so the
            // constructor depends on the converter being available.
            strShortName = IdToString.GetCountryShort(deviceType, ID);
            strLongName = IdToString.GetCountryLong(deviceType, ID);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only the ID is compared, so two values with different cached names but the same ID
            // are equal.
            if (obj != null)
                if (obj.GetType() == typeof(Country350_2010))
                    if (((Country350_2010)obj).ID == ID)
                        return true;

            return false;
        }


        /// <summary>
        /// Implements <see cref="object.GetHashCode"/>
        /// </summary>
        /// <returns><see cref="object.GetHashCode"/></returns>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Determines if the country is Switzerland.
        /// </summary>
        public bool IsSwitzerland()
        {
            // 17 is the ID the instrument uses for Switzerland.
            if (ID == 17)
                return true;

            return false;
        }

        public bool IsNeutralCountry()
        {
            // ID 0 is the neutral setting that has no specific country.
            if (ID == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the country is maritim.
        /// </summary>
        public bool IsMaritime()
        {
            // 0x2200 is 8704, far outside the range of the other country IDs, and marks the
            // maritime setting.
            if (ID == 0x2200)
                return true;

            return false;
        }

        /// <summary>
        /// Determines if the country is Itlay.
        /// There are some measurement programms that are just
        /// available in Italy.
        /// </summary>
        /// <returns>true if the country is Italy, otherwise false</returns>
        public bool IsItaly()
        {
            // 8 is the ID the instrument uses for Italy.
            if (ID == 8)
                return true;

            return false;
        }
    }
}
