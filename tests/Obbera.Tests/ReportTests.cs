/*
 * Tests the report engine: designing a template in the report module, storing and reading
 * templates of each kind, filling data fields for preview, PDF and printing, and the data fields
 * dialog. MakeTemplate builds a three-field template that several tests fill with Data's single
 * FieldList, and the output is checked either as PDF text or as dark pixels in the preview image.
 * Modal dialogs are answered by WhenShown, a UI-thread timer registered before the blocking call,
 * which ModulObbera330Tests also uses. Find searches nested controls, because the module and its
 * dialogs place their controls inside panels.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrateVan;
using BrateVan.iTextSharpProducer;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.ReportDesign;
using Xunit;

namespace Obbera.Tests
{
  [Collection("UI")]
  public class ReportTests
  {
    /// <summary>
    /// The template name each test here creates and reads back.
    /// </summary>
    private const string TEMPLATE = "MeasureData.Test";

    // Acts on the first visible form that matches, once it is shown (a modal dialog included).
    internal static void WhenShown(Func<Form, bool> match, Action<Form> act)
    {
      // A Windows Forms timer ticks on the UI thread, so it keeps firing inside a modal dialog's
      // message loop and can act on that dialog.
      Timer timer = new Timer { Interval = 100 };
      timer.Tick += (sender, e) =>
      {
        // Forms are checked in the order OpenForms lists them; the first visible match wins.
        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
        if (null == form)
          return;
        // Stopped and disposed before acting, so the action runs once and the same form is not
        // matched again.
        timer.Stop();
        timer.Dispose();
        act(form);
      };
      timer.Start();
    }

    private static T Find<T>(Control parent, string name = null) where T : Control
    {
      foreach (Control control in parent.Controls)
      {
        // Depth-first in control order: a control is tested before its children, and a null name
        // accepts any control of the type.
        if (control is T && (null == name || control.Name == name))
          return (T)control;
        T found = Find<T>(control, name);
        if (null != found)
          return found;
      }
      return null;
    }

    private static void PickField(string field)
    {
      // Set up before the click that opens the dialog; the field is chosen and OK pressed.
      WhenShown(f => f is DataFieldsDialog, f => { ((DataFieldsDialog)f).ActualField = field; f.AcceptButton.PerformClick(); });
    }

    // A template with a static text and two data fields, a customer's name and a measured value.
    private static TReport MakeTemplate(Database database)
    {
      TReport report = new TReport(database);
      Assert.True(report.GenerateNewTemplate(TEMPLATE, "Test report", ProgramType.EasyHeat));
      Assert.True(report.ReadTemplate(TEMPLATE, ReportType.PrintReport, ProgramType.EasyHeat));
      // Fields are added in this order, so the name field is index 1 and the value field index 2,
      // which the preview test relies on.
      TReportField title = report.ReportFields.Add(1, 100, 50, 1500, 60);
      title.Text = "Service report";
      TReportField name = report.ReportFields.Add(1, 100, 200, 800, 60);
      name.Type = TReportFieldType.dataField;
      // The Text of a data field is the name looked up in the FieldList when filling.
      name.Text = "CustomerNameComplete";
      TReportField value = report.ReportFields.Add(1, 100, 300, 800, 60);
      value.Type = TReportFieldType.dataField;
      value.Text = "MeasurementCheckPressure";
      return report;
    }

    private static FieldList[] Data()
    {
      FieldList fields = new FieldList();
      fields.AddField("CustomerNameComplete", "Jane Doe");
      // WaterHardness is not in the template and goes along unused.
      fields.AddField("WaterHardness", "12");
      fields.AddField("MeasurementCheckPressure", "42.5 hPa");
      return new[] { fields };
    }

    private static string PdfText(string file)
    {
      using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
        return string.Join(" ", pdf.GetPages().Select(p => p.Text));
    }

    [Fact]
    public void DesignedTemplateWithTwoFieldsIsListedAfterARestart()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        using (Database database = new Database(env.DatabaseFile))
        using (Form host = new Form { Size = new Size(1100, 900) })
        {
          // Channels are listed so the dialog offers channel fields, such as the O2 average picked
          // below.
          new Config(database).AvailableChannels = "O2$CO$";
          ModulReportDesign modul = new ModulReportDesign();
          Assert.True(modul.ShowModul(ProgramType.EasyHeat, Program.DEFAULT_USER_RIGHTS, new Config(database)));
          Panel panel = new Panel { Dock = DockStyle.Fill };
          host.Controls.Add(panel);
          host.Show();
          modul.Activate(panel, database);

          Find<TextBox>(panel, "TemplateName").Text = TEMPLATE;
          // New asks for a description, and this answer is the one checked after reopening.
          WhenShown(f => f is SimpleEntry, f => { ((SimpleEntry)f).TextEntry = "My report"; f.AcceptButton.PerformClick(); });
          Find<Button>(panel, "New").PerformClick();
          Assert.Equal(TEMPLATE, Find<ListBox>(panel, "Templates").SelectedItem);

          PickField("CustomerNameComplete");
          Find<Button>(panel, "AddField").PerformClick();
          // The second field is placed at Y 300, while the first keeps the Y 100 asserted later.
          Find<TextBox>(panel, "Y").Text = "300";
          PickField("MeasurementChannel.Avg.O2");
          Find<Button>(panel, "AddField").PerformClick();
          // Save must finish without any message.
          Find<Button>(panel, "Save").PerformClick();
          Assert.Empty(env.Messages);
        }

        // Opening the file again with a new Database shows what was stored, not what was held in
        // memory.
        using (Database database = new Database(env.DatabaseFile))
        {
          Assert.Equal("My report", new TReport(database).AvailableTemplates().GetField(TEMPLATE));
          TReport report = new TReport(database);
          Assert.True(report.ReadTemplate(TEMPLATE, ReportType.PrintReport, ProgramType.EasyHeat));
          Assert.Equal(new[] { "CustomerNameComplete", "MeasurementChannel.Avg.O2" },
            report.ReportFields.Where(f => f.Type == TReportFieldType.dataField).Select(f => f.Text).ToArray());
          Assert.Equal(new[] { 100, 300 }, report.ReportFields.Select(f => f.Rectangle.Y).ToArray());
        }
      }
    }

    // Dark pixels in the part of the page image where the field lies.
    private static int Ink(Image page, TReport report, TReportField field)
    {
      Bitmap bitmap = new Bitmap(page);
      int ink = 0;
      // Scales the field's rectangle from report units to pixels with integer math, multiplying
      // before dividing: with page width 2100, bitmap width 850 and X 100, x0 = 100 * 850 / 2100 =
      // 40.
      int x0 = field.Rectangle.X * bitmap.Width / report.PageWidth, x1 = field.Rectangle.Right * bitmap.Width / report.PageWidth;
      int y0 = field.Rectangle.Y * bitmap.Height / report.PageHeight, y1 = field.Rectangle.Bottom * bitmap.Height / report.PageHeight;
      for (int x = x0; x < x1; x++)
        for (int y = y0; y < y1; y++)
          if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
            ink++;
      return ink;
    }

    [Fact]
    public void PreviewShowsTheFieldsFilledFromTheData()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        TReport report = MakeTemplate(env.OpenDatabase());
        TReportField nameField = report.ReportFields[1];
        int filled = -1, empty = -1;
        WhenShown(f => f is PrintPreviewDialog, f =>
        {
          // The dialog's document is printed again through a PreviewPrintController to get the
          // page as an image.
          PrintDocument document = ((PrintPreviewDialog)f).Document;
          PreviewPrintController controller = new PreviewPrintController();
          document.PrintController = controller;
          document.Print();
          filled = Ink(controller.GetPreviewPageInfo()[0].Image, report, nameField);
          // Closing ends the modal preview, so the PreviewDialog call returns.
          f.Close();
        });
        report.PreviewDialog(Data(), null);
        Assert.True(report.NewFieldsFound);

        WhenShown(f => f is PrintPreviewDialog, f =>
        {
          PrintDocument document = ((PrintPreviewDialog)f).Document;
          PreviewPrintController controller = new PreviewPrintController();
          document.PrintController = controller;
          document.Print();
          empty = Ink(controller.GetPreviewPageInfo()[0].Image, report, nameField);
          f.Close();
        });
        report.PreviewDialog(new[] { new FieldList() }, null);

        // Data leaves ink in the name field's area; an empty FieldList leaves none at all.
        Assert.True(filled > 20, "the filled name shows: " + filled);
        Assert.Equal(0, empty);
        Assert.Empty(env.Messages);
      }
    }

    [Fact]
    public void SavePdfWritesTheFilledFieldsAndTheTableOnA4Pages()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        TReport report = MakeTemplate(env.OpenDatabase());
        // A table field across the page below the data fields, filled from the DataTable.
        report.ReportFields.Add(1, 100, 400, 1800, 1000).Type = TReportFieldType.tableField;
        DataTable table = new DataTable();
        table.Columns.Add("Time");
        table.Columns.Add("O2");
        for (int i = 0; i < 120; i++)
          table.Rows.Add("10:" + i.ToString("00"), (3.0 + i / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        string file = Path.Combine(env.Folder, "report.pdf");

        new PDFWriter(report).SavePDF(Data(), table, file);

        Assert.Empty(env.Messages);
        string text = PdfText(file);
        Assert.Contains("Service report", text);
        Assert.Contains("Jane Doe", text);
        Assert.Contains("42.5 hPa", text);
        Assert.Contains("3.00", text);
        // 4.19 is the last row, so the whole table was written.
        Assert.Contains("4.19", text);
        using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
        {
          Assert.True(pdf.NumberOfPages > 1, "the long table goes on on a next page");
          // 595 × 842 points is A4 in PDF units, compared after rounding to whole points.
          Assert.Equal(595, pdf.GetPage(1).Width, 0);
          Assert.Equal(842, pdf.GetPage(1).Height, 0);
        }
      }
    }

    // The printer stand-in: CUPS with the cups-pdf backend, which writes each job as a PDF
    // file into ~/PDF (.ci/run installs and starts it).
    [Fact]
    public void PrintSendsTheFilledPageToThePrinter()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        // A printer must be installed for the job to go anywhere.
        Assert.NotEmpty(PrinterSettings.InstalledPrinters.Cast<string>());
        string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        Directory.CreateDirectory(folder);
        string[] before = Directory.GetFiles(folder, "*.pdf");
        TReport report = MakeTemplate(env.OpenDatabase());

        // Accepts whichever form shows first, here the print dialog.
        WhenShown(f => true, f => f.AcceptButton.PerformClick());
        report.Print(Data(), null, false);

        string printed = null;
        // The job is the first PDF not present before the print.
        Assert.True(TestEnvironment.WaitFor(() => null != (printed = Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault()), 30000));
        // The condition never holds, so this only pauses a second before the file is opened.
        TestEnvironment.WaitFor(() => false, 1000);
        // The job is the report's one A4 page, with its texts.
        using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(printed))
        {
          Assert.Equal(1, pdf.NumberOfPages);
          Assert.InRange(pdf.GetPage(1).Width, 594, 596);
        }
        string text = PdfText(printed);
        Assert.Contains("Service report", text);
        Assert.Contains("Jane Doe", text);
        Assert.Empty(env.Messages);
      }
    }

    [Fact]
    public void DataFieldsDialogEnablesOkOnlyForADataField()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        new Config(database).AvailableChannels = "O2$CO$";
        TReport report = MakeTemplate(database);
        using (DataFieldsDialog dialog = new DataFieldsDialog(0, ProgramType.EasyHeat, report, database))
        {
          dialog.Show();
          Button ok = (Button)dialog.AcceptButton;
          TreeView tree = Find<TreeView>(dialog);
          Label info = Find<Obbera.UI.Controls.TInfoBox>(dialog);
          // With no field chosen, OK is disabled and no name is reported.
          Assert.False(ok.Enabled);
          Assert.Null(dialog.InternationalName);

          dialog.ActualField = "CustomerNameComplete";
          Assert.True(ok.Enabled);
          Assert.Equal("CustomerNameComplete", dialog.InternationalName);
          Assert.Equal("Customer name complete", dialog.LocalizedName);
          Assert.Equal("First and last name of the customer.", info.Text);

          dialog.ActualField = "CustomerStreet";
          // A field without description text shows a fixed notice.
          Assert.Equal("No information on this field.", info.Text);

          // Selecting a category node instead of a field disables OK again.
          tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Name == "Customer");
          Assert.False(ok.Enabled);
          Assert.Null(dialog.InternationalName);

          // Hidden fields and fields of the other editions get no node; channels get five each.
          dialog.ActualField = "CustomerCustomerID";
          // Setting a field that has no node selects nothing.
          Assert.Null(dialog.InternationalName);
          dialog.ActualField = "MeasurementChannel.Max.CO";
          Assert.Equal("CO_maximum", dialog.LocalizedName);
        }
      }
    }

    [Theory]
    [InlineData(ProgramType.EasyHeat, false, "SystemBoilerManufacturer", "SystemSpecial01")]
    [InlineData(ProgramType.KOOL, false, "SystemRefrigerant", "VAR0")]
    [InlineData(ProgramType.MEASUREMENTS, false, "SystemSpecial01", "CustomerComplThirdPCompanyName")]
    [InlineData(ProgramType.MEASUREMENTS, true, "CustomerComplThirdPCompanyName", "SystemSpecial01")]
    public void NewTemplatesGetTheDefaultFieldsOfTheEdition(ProgramType programType, bool compliance, string present, string absent)
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // The compliance flag switches the MEASUREMENTS defaults: the third-party company field
        // with it, the special field without it.
        new Config(database).HasComplianceTest = compliance;
        TReport report = new TReport(database);
        Assert.True(report.GenerateNewTemplate("New", "Description", programType));
        Assert.True(report.ReadTemplate("New", ReportType.Standard, programType));
        Assert.True(report.DataFields.IsAvailable(present));
        Assert.False(report.DataFields.IsAvailable(absent));
        // New templates are 2100 × 2970 units, which the paper-size conversion below treats as
        // tenths of a millimetre.
        Assert.Equal(2100, report.PageWidth);
        Assert.Equal(2970, report.PageHeight);
        Assert.Equal(9, report.FontSize);
      }
    }

    [Fact]
    public void TemplatesOfEachKindAreReadFromTheirPlace()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        TReport report = MakeTemplate(database);
        // Swapped to landscape before saving, so reading it back proves the size was stored.
        report.PageWidth = 2970;
        report.PageHeight = 2100;
        Assert.True(report.SaveTemplate(ReportType.Page, null));

        // A print report comes from the database, with its fields, captions and paper size.
        TReport read = new TReport(database);
        Assert.True(read.ReadTemplate(TEMPLATE, ReportType.PrintReport, ProgramType.EasyHeat));
        Assert.Equal(3, read.ReportFields.Count);
        Assert.Equal("Customer name complete", read.ReportFields[1].LocalizedText);
        Assert.Equal(2970, read.PageWidth);
        using (PrintPreviewControl preview = new PrintPreviewControl())
        {
          read.PrintPreview(preview);
          // Tenths of a millimetre to hundredths of an inch: 2970 / 2.54 = 1169.3, truncated to
          // 1169.
          Assert.Equal((int)(2970 / 2.54), preview.Document.DefaultPageSettings.PaperSize.Width);
          Assert.Equal((int)(2100 / 2.54), preview.Document.DefaultPageSettings.PaperSize.Height);
        }

        // A missing print report is offered for creation; refused, nothing is read.
        env.Answer = DialogResult.No;
        // Reading a missing print report asks whether to create it; after No it returns false, and
        // that question is the only message.
        Assert.False(read.ReadTemplate("Missing", ReportType.PrintReport, ProgramType.EasyHeat));
        Assert.Single(env.Messages);

        // An entry form is a file in the database folder; its entry fields are the form's fields.
        Assert.True(read.GenerateNewEntryTemplate("Boiler"));
        Assert.True(read.ReadTemplate("Boiler", ReportType.DataEntryForm, ProgramType.EasyHeat));
        // A new entry form has no report fields.
        Assert.Equal(0, read.ReportFields.Count);

        // A data sheet that does not exist yet starts empty under its file name.
        Assert.True(read.ReadTemplate(Path.Combine(env.Folder, "D000000Sheet.xml"), ReportType.DataSheet, ProgramType.EasyHeat));
        Assert.Equal(0, read.ReportFields.Count);
        Assert.Equal(0, read.DataFields.Count);
      }
    }
  }
}
