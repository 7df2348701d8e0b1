using System.Resources;
using Obbera.Base;

namespace BrateVan
{
    /// <summary>
    /// captions and help texts of the data fields; a field is named by its table (Customer,
    /// System, Measurement, or empty when the name already holds it) and its column
    /// </summary>
    public static class Fieldname
    {
        private static ResourceManager s_rm = new ResourceManager ( "BrateVan.BrateVan", typeof ( Fieldname ).Assembly );

        /// <summary>
        /// resource "Field.&lt;table&gt;&lt;name&gt;.Text"; the name itself if there is none
        /// </summary>
        public static string GetLocalizedName ( string strCategory, string strName )
        {
            string strKey = "Field." + strCategory + strName + ".Text";
            string strText = Localize.GetText ( s_rm, strKey );
            return strText == strKey ? strName : strText;
        }

        /// <summary>
        /// resource "Field.&lt;table&gt;&lt;name&gt;.Info"; empty if there is none
        /// </summary>
        public static string GetFieldInformation ( string strCategory, string strName )
        {
            string strKey = "Field." + strCategory + strName + ".Info";
            string strText = Localize.GetText ( s_rm, strKey );
            return strText == strKey ? string.Empty : strText;
        }
    }
}
