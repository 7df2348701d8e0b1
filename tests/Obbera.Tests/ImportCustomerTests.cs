/*
 * Tests of the customer import module. Each test writes a Windows-1252 text file into the
 * environment's folder, opens the import module through Start, and picks the file. It then maps
 * the file's columns to fields in the mapping page and applies, checking the Customer and System
 * tables and the messages afterwards. The mapping and the first-line setting are kept in Config,
 * so a later import in the same database offers them again. The Access and Excel check runs in a
 * child process and reports back through its output.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.Customer;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// Tests of one xUnit collection never run in parallel, which keeps these shown windows apart
  /// from the other UI tests.
  /// </summary>
  [Collection("UI")]
  public class ImportCustomerTests
  {
    private static readonly string[] Header = { "Nr;Name;Vorname;Ort;Anlage;Kessel" };
    private static readonly string[] Rows = { "1;Müller;Hans;Köln;Keller;Vitola", "2;Schäfer;Eva;Bonn;Dach;Ecotec" };
    /// <summary>
    /// Field labels in the same order as the header's six columns.
    /// </summary>
    private static readonly string[] Mapping = { "Customer number", "Last name", "First name", "City", "System name", "Boiler manufacturer" };

    private static MainWindow Start(Database database, ProgramType programType = Program.DEFAULT_PROGRAM_TYPE)
    {
      Config config = new Config(database);
      // Written before the window is created, as is the folder setting.
      config.setValueMachine("UsageCount", "1");
      config.HasFolder = true;
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      Assert.True(window.Open((int)ModulIndex.ActionCustomerImport));
      Assert.IsType<ImportCustomer>(window.ActualModul);
      return window;
    }

    private static void Click(MainWindow window, string text)
    {
      All<TButtonX>(window.ModulPanel).Single(b => b.Text == text).PerformClick();
    }

    private static string WriteFile(TestEnvironment env, string name, params string[] lines)
    {
      string file = Path.Combine(env.Folder, name);
      // Lines end in CRLF, including the last one, and the text is written in code page 1252, so
      // the umlauts are single bytes.
      File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n", Encoding.GetEncoding(1252));
      return file;
    }

    // Chooses the source file, Next, and maps the file's columns to the fields of those labels
    // (null: column left as it is).
    private static void ChooseAndMap(MainWindow window, string file, params string[] labels)
    {
      // The first text box of the module is the source file's path.
      All<TTextBox>(window.ModulPanel).First().Text = file;
      Click(window, "Next");
      // One combo box per file column, in column order, inside the single entry mask.
      List<ComboBox> combos = All<ComboBox>(All<TEntryMask>(window.ModulPanel).Single()).ToList();
      for (int i = 0; i < labels.Length; i++)
      {
        if (null != labels[i])
          combos[i].SelectedIndex = combos[i].Items.Cast<object>().ToList().FindIndex(o => o.ToString() == labels[i]);
      }
    }


    private static void Import(TestEnvironment env, MainWindow window, string file, params string[] labels)
    {
      ChooseAndMap(window, file, labels);
      Click(window, "Apply");
    }

    [Fact]
    public void TextFileImportStoresCustomersWithTheirSystems()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
        {
          Import(env, window, WriteFile(env, "customers.csv", Header.Concat(Rows).ToArray()), Mapping);

          // no resource key shown raw (the column page's tab)
          Assert.DoesNotContain(All<Control>(window.ModulPanel), c => c.Text.EndsWith(".Text"));
          Assert.Equal(new[] { "1|Müller|Hans|Köln", "2|Schäfer|Eva|Bonn" },
            Query(database, "SELECT CustomerIDShown, LastName, FirstName, City FROM Customer ORDER BY CustomerIDShown"));
          // Imported systems are flagged to use their owner's address.
          Assert.Equal(new[] { "Müller|Keller|Vitola|1", "Schäfer|Dach|Ecotec|1" },
            Query(database, "SELECT c.LastName, s.Identifier, s.BoilerManufacturer, s.OwnerAddress FROM System s JOIN Customer c ON c.CustomerID = s.CustomerID ORDER BY c.LastName"));
          string result = env.Messages.Single();
          Assert.Contains("Customers added: 2", result);
          Assert.Contains("Systems added: 2", result);
          // After the import, the customer from the last row is the actual customer.
          Assert.Equal(Query(database, "SELECT CustomerID FROM Customer WHERE CustomerIDShown = '2'").Single(), window.ActualCustomerID);
        }
      }
    }

    [Fact]
    public void ImportingAgainUpdatesTheCustomersAndSystems()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
          Import(env, window, WriteFile(env, "customers.csv", Header.Concat(Rows).ToArray()), Mapping);
        env.Messages.Clear();
        using (MainWindow window = Start(database))
        {
          // The mapping of the first import is offered again.
          Import(env, window, WriteFile(env, "customers.csv", Header[0], "1;Müller;Hans;Aachen;Keller;Buderus", Rows[1]));

          Assert.Equal(new[] { "1|Aachen", "2|Bonn" }, Query(database, "SELECT CustomerIDShown, City FROM Customer ORDER BY CustomerIDShown"));
          Assert.Equal(new[] { "Keller|Buderus", "Dach|Ecotec" }, Query(database, "SELECT Identifier, BoilerManufacturer FROM System ORDER BY SystemID"));
          // Both rows count as changed, even the one whose values stayed the same.
          Assert.Contains("Customers changed: 2", env.Messages.Single());
          Assert.Contains("Systems changed: 2", env.Messages.Single());
        }
      }
    }

    [Fact]
    public void HarmlessMistakesEndInTheModulesMessagesAndStoreNothing()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
        {
          All<TTextBox>(window.ModulPanel).First().Text = Path.Combine(env.Folder, "missing.txt");
          Click(window, "Next");
          Assert.Equal("The file does not exist.", env.Messages.Single());
          // Next is still shown, so the module stayed on the file page.
          Assert.True(All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Next").Visible);

          env.Messages.Clear();
          // Both columns are mapped to the same field, so the import must refuse.
          Import(env, window, WriteFile(env, "twice.csv", Header.Concat(Rows).ToArray()), "Last name", "Last name");
          Assert.Equal("The field Last name is assigned to more than one column.", env.Messages[0]);
          Assert.Equal("Two columns are assigned to the same field; nothing was imported.", env.Messages.Last());
        }
        env.Messages.Clear();
        new Config(database).SetImportColumn(string.Empty, 0);
        using (MainWindow window = Start(database))
        {
          Import(env, window, WriteFile(env, "empty.csv", Header));
          Assert.Equal("The file holds no rows to import.", env.Messages.Single());
        }
        // None of the three attempts stored a customer or a system.
        Assert.Empty(Query(database, "SELECT * FROM Customer"));
        Assert.Empty(Query(database, "SELECT * FROM System"));
      }
    }

    // Run in a process of its own (csharp, Mono's C# shell): there, as in the program, an
    // exception from an object's cleanup ends the process, which the test host lets pass.
    [Fact]
    public void AccessAndExcelEndInTheModulesOwnMessagesWithoutTheProviders()
    {
      string folder = Path.GetDirectoryName(typeof(ImportCustomerTests).Assembly.Location);
      // Runs the static AccessAndExcel in a separate csharp process, which prints "done" only if
      // the call returns.
      ProcessStartInfo start = new ProcessStartInfo("csharp", "-r:Obbera.Tests.dll -e 'Obbera.Tests.ImportCustomerTests.AccessAndExcel(); System.Console.WriteLine(\"done\");'")
        { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
      // Lets the child process find the test assembly and what it references in the test folder.
      start.EnvironmentVariables["MONO_PATH"] = folder;
      using (Process process = Process.Start(start))
      {
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        // The collected output becomes the failure message.
        Assert.True(0 == process.ExitCode && output.Contains("done"), output);
      }
    }

    /// <summary>
    /// Public and static so the child process can call it by name.
    /// </summary>
    public static void AccessAndExcel()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
        {
          All<TRadioButton>(window.ModulPanel).Single(r => r.Text == "Access database").PerformClick();
          // Plain text with a database's extension, so opening it fails.
          All<TTextBox>(window.ModulPanel).First().Text = WriteFile(env, "customers.mdb", "no database");
          Click(window, "Next");
          All<TRadioButton>(window.ModulPanel).Single(r => r.Text == "Excel sheet").PerformClick();
          All<TTextBox>(window.ModulPanel).First().Text = WriteFile(env, "customers.xls", "no sheet");
          Click(window, "Next");

          Assert.Equal(2, env.Messages.Count);
          Assert.StartsWith("The Access database could not be opened", env.Messages[0]);
          Assert.StartsWith("Excel 97 or later is needed", env.Messages[1]);
          // After both failures, the module is still on its first page.
          Assert.True(All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Next").Visible);
        }
      }
      System.GC.Collect();
      // Runs pending finalizers inside the child, so an exception from a cleanup ends the process
      // before "done" is printed.
      System.GC.WaitForPendingFinalizers();
    }

    [Fact]
    public void DelimiterIsDetectedFromTheHeaderAndQuotedFieldsKeepTheirCommas()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
          Import(env, window, WriteFile(env, "tab.txt", "Nr\tName\tOrt", "7\tKlein\tUlm"), "Customer number", "Last name", "City");
        using (MainWindow window = Start(database))
          Import(env, window, WriteFile(env, "comma.csv", "Nr,Name,Ort", "8,\"Groß, Anna\",Hof"));
        using (MainWindow window = Start(database))
          Import(env, window, WriteFile(env, "quotes.txt", "Nr\tName, Vorname\tOrt", "9\t\"Groß \"\"Eva\"\"\"\tUlm"), "Customer number", "Last name", "City");
        Assert.Equal(new[] { "7|Klein|Ulm", "8|Groß, Anna|Hof", "9|Groß \"Eva\"|Ulm" }, Query(database, "SELECT CustomerIDShown, LastName, City FROM Customer ORDER BY CustomerIDShown"));
      }
    }

    [Fact]
    public void RowsWithoutCustomerNumberFindTheirCustomerByNameOnReimport()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // No customer number column, so rows can only be matched by name.
        string file = WriteFile(env, "names.csv", "Name;Ort", "Weber;Trier", "Becker;Speyer");
        // The same file is imported twice, each time in a new window.
        for (int i = 0; i < 2; i++)
        {
          using (MainWindow window = Start(database))
            Import(env, window, file, "Last name", "City");
        }
        // Only two customers exist after two imports, and numbers 1 and 2 were assigned to them.
        Assert.Equal(new[] { "1|Weber", "2|Becker" }, Query(database, "SELECT CustomerIDShown, LastName FROM Customer ORDER BY CustomerIDShown"));
        Assert.Contains("Customers changed: 2", env.Messages.Last());
      }
    }

    [Fact]
    public void FirstLineIsImportedWhenNotIgnored()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database))
        {
          ChooseAndMap(window, WriteFile(env, "noheader.csv", "3;Vogel", "4;Fink"), "Customer number", "Last name");
          // The module's only check box decides whether the first line is ignored; unchecking it
          // imports both lines.
          All<TCheckBox>(window.ModulPanel).Single().Checked = false;
          Click(window, "Apply");
        }
        Assert.Equal(new[] { "3|Vogel", "4|Fink" }, Query(database, "SELECT CustomerIDShown, LastName FROM Customer ORDER BY CustomerIDShown"));
        // The unchecked setting is stored in Config for later imports.
        Assert.False(new Config(database).IsFirstImportLineIgnored);
      }
    }
  }
}
