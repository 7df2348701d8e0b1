/*
 * Stores a customer, one of their systems and a measurement with a two-channel protocol in a test
 * database, exports the measurement with ImportExportXLS and reads the workbook back with NPOI to
 * check cells of the values, customer, location and input field sheets. The file extension chooses
 * the format, read back as XSSF for .xlsx and HSSF for .xls. Further tests export a measurement
 * that is not stored, and live values taken from ListViews and a DataTable, checking the returned
 * flag, the file and the messages TestEnvironment recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalmeRex;
using ElnoRex;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Obbera.Base;
using System.Windows.Forms;
using Xunit;

namespace Obbera.Tests
{
  public class ExportTests
  {
    // A stored measurement of a customer's system, with a protocol of two channels and two rows.
    private static string StoreMeasurement(Database database)
    {
      FieldList customer = new FieldList();
      customer.AddField("CustomerID", "7");
      customer.AddField("LastName", "Weber");
      customer.AddField("City", "Bern");
      // Customer 7 is inserted first, as the system below refers to it by CustomerID.
      new Customer(database).Insert(ProgramType.EasyHeat, customer);

      FieldList system = new FieldList();
      system.AddField("SystemID", "S1");
      // The id is taken from the customer's field list, so both records carry the same value.
      system.AddField("CustomerID", customer.GetField("CustomerID"));
      system.AddField("Identifier", "Boiler room");
      new DalmeRex.HeatingSystem(database).Insert(system);

      DateTime start = new DateTime(2024, 3, 1, 10, 0, 0);
      // The protocol spans one minute from start and carries the serial as a header value.
      XmlProtocol protocol = new XmlProtocol("Obbera 330", start, start.AddMinutes(1), new Dictionary<string, string> { { "SerialNumber", "00012345" } });
      protocol.AddChannel("CO", "ppm", 0);
      protocol.AddChannel("O2", "%", -1);
      // Rows at start and start + 30 s; each array holds one value per channel in the order added,
      // CO then O2.
      protocol.AddValues(start, new float[] { 12f, 20.9f }, null);
      protocol.AddValues(start.AddSeconds(30), new float[] { 15f, 20.8f }, null);

      FieldList measurement = new FieldList();
      measurement.AddField("MeasurementID", "1");
      measurement.AddField("SystemID", "S1");
      measurement.AddField("MeasureTime", "2024-03-01 10:00:00");
      measurement.AddField("EndTime", "2024-03-01 10:01:00");
      measurement.AddField("Type", "0");
      // Two input variables, VAR0 and VAR1, one per line, read back on the Input fields sheet.
      measurement.AddField("ApplicationData", "VAR0=Chimney north\nVAR1=42");
      // stored as the read modules store it: the protocol goes to the measurement's protocol file
      Assert.Equal(DatabaseError.NoError, new Measurement(database).Insert(measurement, protocol.FinalizeString()));
      // The MeasurementID inserted above, by which the export finds the measurement.
      return "1";
    }

    [Fact]
    public void MeasurementIsExportedToAWorkbookWithItsCustomerSystemAndInputFields()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string measurementID = StoreMeasurement(database);
        // A $-separated definition of the input fields that names VAR0 and VAR1.
        new Config(database).setValueLong("InputFields.0", "Chimney$VAR0$$$Count$VAR1$$");
        string file = Path.Combine(env.Folder, "export.xlsx");

        Assert.True(ImportExportXLS.Export(ProgramType.EasyHeat, database, file, measurementID, false, false, new FieldList()));

        using (FileStream stream = File.OpenRead(file))
        {
          IWorkbook workbook = new XSSFWorkbook(stream);
          ISheet values = workbook.GetSheet("obbera");
          // Row 2 holds the second record (start + 30 s) and column 2 the first channel, so CO
          // reads 15.
          Assert.Equal(15.0, values.GetRow(2).GetCell(2).NumericCellValue);
          // O2 is compared to 3 decimals because 20.8 stored as a float differs slightly from the
          // double 20.8.
          Assert.Equal(20.8, values.GetRow(2).GetCell(3).NumericCellValue, 3);

          // The second sheet (index 1) is named Information.
          Assert.Equal("Information", workbook.GetSheetName(1));
          ISheet customer = workbook.GetSheet("Customer");
          // Cells turns every cell into text, so any cell holding the name passes.
          Assert.Contains(Cells(customer), c => c == "Weber");
          ISheet location = workbook.GetSheet("Location");
          Assert.Contains(Cells(location), c => c == "Boiler room");
          ISheet input = workbook.GetSheet("Input fields");
          // Column 1 of the input sheet holds the values: row 0 for VAR0, row 1 for VAR1.
          Assert.Equal("Chimney north", input.GetRow(0).GetCell(1).StringCellValue);
          Assert.Equal("42", input.GetRow(1).GetCell(1).StringCellValue);
        }

        // any other name than .xlsx gives the 97-2003 format
        string fileXls = Path.Combine(env.Folder, "export.xls");
        Assert.True(ImportExportXLS.Export(ProgramType.EasyHeat, database, fileXls, measurementID, false, false, new FieldList()));
        using (FileStream stream = File.OpenRead(fileXls))
          Assert.Equal(15.0, new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheet("obbera").GetRow(2).GetCell(2).NumericCellValue);
        // Neither export showed a message.
        Assert.Empty(env.Messages);
      }
    }

    [Fact]
    public void AMeasurementThatDoesNotExistIsNotExported()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        string file = Path.Combine(env.Folder, "none.xlsx");
        // Id 99 was never stored, so Export returns false and writes no file.
        Assert.False(ImportExportXLS.Export(ProgramType.EasyHeat, env.OpenDatabase(), file, "99", false, false, new FieldList()));
        Assert.False(File.Exists(file));
        // the export's own path for a measurement that cannot be read: no protocol error shown
        Assert.Empty(env.Messages);
      }
    }

    [Fact]
    public void LiveValuesAreExportedFromTheListsAndFromATable()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        DateTime start = new DateTime(2024, 3, 1, 10, 0, 0);
        ListView values = new ListView();
        values.Columns.Add("Time");
        // The subscript two (U+2082) in this header comes out as a plain 2 in the sheet, as the
        // CO2 check below shows.
        values.Columns.Add("CO\u2082");
        values.Items.Add(new ListViewItem(new[] { start.ToString(), "9.5" }));
        values.Items.Add(new ListViewItem(new[] { start.AddSeconds(20).ToString(), "9.7" }));
        ListView results = new ListView();
        results.Columns.Add("Result");
        results.Columns.Add("CO\u2082");
        results.Items.Add(new ListViewItem(new[] { "Mean", "9.6" }));
        string file = Path.Combine(env.Folder, "online.xlsx");

        Assert.True(ImportExportXLS.ExportOnline(database, values, results, file));
        using (FileStream stream = File.OpenRead(file))
        {
          ISheet sheet = new XSSFWorkbook(stream).GetSheet("obbera");
          Assert.Equal("CO2", sheet.GetRow(0).GetCell(2).StringCellValue);
          // Sheet column 1 holds seconds since the first row: the second row, taken 20 s after
          // start, reads 20, and the value columns follow from column 2.
          Assert.Equal(20.0, sheet.GetRow(2).GetCell(1).NumericCellValue);
          Assert.Equal(9.7, sheet.GetRow(2).GetCell(2).NumericCellValue, 3);
          // The result rows follow the values directly: header in row 0, two value rows, then Mean
          // in row 3.
          Assert.Equal("Mean", sheet.GetRow(3).GetCell(0).StringCellValue);
        }

        System.Data.DataTable table = new System.Data.DataTable();
        table.Columns.Add("Time");
        table.Columns.Add("O2");
        table.Rows.Add(start.ToString(), "20.9");
        // The second row holds n/a, which is not a number.
        table.Rows.Add(start.AddSeconds(1).ToString(), "n/a");
        string file360 = Path.Combine(env.Folder, "online360.xls");

        Assert.True(ImportExportXLS.ExportOnline360(database, table, file360));
        using (FileStream stream = File.OpenRead(file360))
        {
          ISheet sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheet("Online");
          Assert.Equal(20.9, sheet.GetRow(1).GetCell(1).NumericCellValue, 3);
          // n/a is written as the text -; the header takes row 0, so the data rows are 1 and 2.
          Assert.Equal("-", sheet.GetRow(2).GetCell(1).StringCellValue);
        }
      }
    }

    private static IEnumerable<string> Cells(ISheet sheet)
    {
      // NPOI returns null for rows never created, so gaps between FirstRowNum and LastRowNum are
      // skipped.
      for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
      {
        IRow row = sheet.GetRow(r);
        if (null == row)
          continue;
        foreach (ICell cell in row.Cells)
          yield return cell.ToString();
      }
    }
  }
}
