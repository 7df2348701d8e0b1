// Stand-in for Infragistics.Documents.Reports.Report.Report (not served): sections of pages with texts; Publish
// writes them into a real PDF file through PDFsharp, with the DejaVu fonts for every font a text names.
using System.Collections.Generic;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Infragistics.Documents.Reports.Report
{
  public class Report
  {
    private readonly List<ReportSection> m_sections = new List<ReportSection>();

    public ISection AddSection()
    {
      ReportSection section = new ReportSection();
      m_sections.Add(section);
      return section;
    }

    public void Publish(string fileName, FileFormat format)
    {
      if (GlobalFontSettings.FontResolver == null)
        GlobalFontSettings.FontResolver = new DejaVuFontResolver();
      using (PdfDocument document = new PdfDocument())
      {
        foreach (ReportSection section in m_sections)
        {
          foreach (SectionPage sectionPage in section.Pages)
          {
            PdfPage page = document.AddPage();
            page.Width = XUnit.FromPoint(sectionPage.Width);
            page.Height = XUnit.FromPoint(sectionPage.Height);
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
              foreach (PageText text in sectionPage.Texts)
                Draw(gfx, text);
            }
          }
        }
        document.Save(fileName);
      }
    }

    private static void Draw(XGraphics gfx, PageText text)
    {
      Graphics.Font font = text.Style.Font;
      XFontStyleEx style = font.Style == Graphics.FontStyle.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular;
      XFont xfont = new XFont(font.Name, font.Size, style);
      double width = text.Width == null ? gfx.PageSize.Width - text.X : text.Width.Value;
      float height = text.Height == null ? font.Size * 1.4f : text.Height.Value;
      XStringFormat format = XStringFormats.TopLeft;
      if (text.Alignment.Horizontal == Alignment.Center)
        format = XStringFormats.TopCenter;
      else if (text.Alignment.Horizontal == Alignment.Right)
        format = XStringFormats.TopRight;
      gfx.DrawString(text.Content, xfont, new XSolidBrush(XColor.FromArgb(text.Style.Brush.Color.ToArgb())),
        new XRect(text.X, text.Y, width, height), format);
    }
  }
}
