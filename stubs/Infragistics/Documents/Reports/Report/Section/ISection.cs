// Stand-in for Infragistics.Documents.Reports.Report.Section.ISection (not served): pages of one size.
namespace Infragistics.Documents.Reports.Report.Section
{
  public interface ISection
  {
    PageSize PageSize { get; set; }

    Margins PageMargins { get; }

    ISectionPage AddPage();
  }
}
