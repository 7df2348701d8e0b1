using System.Resources;
using Obbera.Base;

namespace BrateVan
{
    /// <summary>
    /// captions and help texts of the data fields; a field is named by its table (Customer,
    /// System, Measurement, or empty when the name already holds it) and its column. The report
    /// texts are "Field.&lt;table&gt;&lt;name&gt;.Text" in BrateVan.BrateVan, the export texts
    /// "Field.&lt;table&gt;.&lt;field&gt;" in ElnoRex.ElnoRex.
    /// </summary>
    public static class Fieldname
    {
        private static ResourceManager s_rm = new ResourceManager ( "BrateVan.BrateVan", typeof ( Fieldname ).Assembly );
        private static readonly ResourceManager s_rmExport = new ResourceManager ( "ElnoRex.ElnoRex", typeof ( Fieldname ).Assembly );

        /// <summary>
        /// resource "Field.&lt;table&gt;&lt;name&gt;.Text", else "Field.&lt;table&gt;.&lt;name&gt;"; the name itself if there is none
        /// </summary>
        public static string GetLocalizedName ( string strCategory, string strName )
        {
            string strKey = "Field." + strCategory + strName + ".Text";
            string strText = Localize.GetText ( s_rm, strKey );
            if ( strText != strKey )
                return strText;
            strKey = "Field." + strCategory + "." + strName;
            strText = Localize.GetText ( s_rmExport, strKey );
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
