// Stand-in font source for the Infragistics report writer (not served): PDFsharp gets the DejaVu Sans TrueType
// files (Debian fonts-dejavu-core) for every font name, in the regular and bold faces.
using System.IO;
using PdfSharp.Fonts;

namespace Infragistics.Documents.Reports.Report
{
  public class DejaVuFontResolver : IFontResolver
  {
    public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
    {
      return new FontResolverInfo(bold ? "DejaVuSans-Bold" : "DejaVuSans");
    }

    public byte[] GetFont(string faceName)
    {
      return File.ReadAllBytes(Path.Combine("/usr/share/fonts/truetype/dejavu", faceName + ".ttf"));
    }
  }
}
