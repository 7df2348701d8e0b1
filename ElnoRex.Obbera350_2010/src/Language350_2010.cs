using System;
using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Represents a language.
    /// </summary>
    /// <remarks>
    /// <note>
    /// language does not include a classification (like unit) itself.
    /// Classification should be used to differ between instrument and pc language.
    /// </note>
    /// </remarks>
    public struct Language350_2010
    {
        public UInt16 ID;

        public string strDisplayName;

        /// <summary>
        /// Create a Language object
        /// </summary>
        /// <param name="deviceType">Devicetype of the instrument.</param>
        /// <param name="uID">ID of the language.</param>
        public Language350_2010(DeviceType deviceType, UInt16 uID)
        {
            ID = uID;
            // Only the short form is stored as the display name, and it is looked up once when the
            // language is created.
            strDisplayName = IdToString.GetLanguageShort(deviceType, uID);
        }
    }
}
