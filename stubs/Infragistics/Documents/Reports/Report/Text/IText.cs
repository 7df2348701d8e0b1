// Stand-in for Infragistics.Documents.Reports.Report.Text.IText (not served): a text placed on a page.
namespace Infragistics.Documents.Reports.Report.Text
{
  public interface IText
  {
    FixedWidth Width { get; set; }

    FixedHeight Height { get; set; }

    Style Style { get; set; }

    TextAlignment Alignment { get; }

    void AddContent(string text);
  }
}
