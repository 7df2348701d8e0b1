using System.IO;
using PdfSharp.Fonts;

namespace BrateVan.iTextSharpProducer
{
    /// <summary>
    /// gives PDFsharp the DejaVu Sans TrueType files (Debian fonts-dejavu-core) for every font
    /// name a report uses, in its bold and oblique faces
    /// </summary>
    public class DejaVuFontResolver : IFontResolver
    {
        public const string FONT_FOLDER = "/usr/share/fonts/truetype/dejavu";

        public FontResolverInfo ResolveTypeface ( string familyName, bool bold, bool italic )
        {
            string strFace = "DejaVuSans";
            if ( bold && italic )
                strFace += "-BoldOblique";
            else if ( bold )
                strFace += "-Bold";
            else if ( italic )
                strFace += "-Oblique";
            return new FontResolverInfo ( strFace );
        }

        public byte[] GetFont ( string faceName )
        {
            return File.ReadAllBytes ( Path.Combine ( FONT_FOLDER, faceName + ".ttf" ) );
        }
    }
}
