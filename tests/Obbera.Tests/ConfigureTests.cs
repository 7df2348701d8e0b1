/*
 * Opens the Configure module in a MainWindow over a test database, edits its pages through
 * controls found by type and caption, and checks what Config stores and which messages appear.
 * TestEnvironment records message texts in Messages and answers message boxes with Answer, so a
 * test sets Answer before the step that asks. Leaving the module, through Ready or by opening
 * module 1, brings up the save question and the save; the stored values are read with a new Config
 * afterwards. The list editor dialog and a row count helper are tested alongside.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using DalmeRex;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.Modul.Service;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// xUnit runs the tests of one collection one at a time, so tests of the UI collection do not run
  /// in parallel with each other.
  /// </summary>
  [Collection("UI")]
  public class ConfigureTests
  {
    private static MainWindow Start(Database database, ProgramType programType)
    {
      new Config(database).setValueMachine("UsageCount", "1");
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      // Both Open's result and the type of the active module are checked, so a failed open stops
      // the test here.
      Assert.True(window.Open((int)ModulIndex.Configure));
      Assert.IsType<Configure>(window.ActualModul);
      return window;
    }

    private static UltraTabControl Tabs(MainWindow window)
    {
      // Single fails if the module panel holds no tab control or more than one.
      return All<UltraTabControl>(window.ModulPanel).Single();
    }

    private static UltraTab Page(MainWindow window, string text)
    {
      // Matched by tab caption; Single fails on a missing or repeated caption.
      return Tabs(window).Tabs.Cast<UltraTab>().Single(t => t.Text == text);
    }

    // Sets the text entry that follows the label on a page.
    private static void SetText(MainWindow window, string page, string label, string value)
    {
      // Each page is expected to hold exactly one entry mask with its labels and text boxes.
      Control mask = All<TEntryMask>(Page(window, page).TabPage).Single();
      Label caption = All<Label>(mask).First(l => l.Text == label);
      // Takes the first text box, in the order All yields them, whose top lies at most 5 pixels
      // above the label's: with the label at Top 100, a box at 97 qualifies and one at 94 does
      // not.
      All<TextBox>(mask).First(t => t.Top >= caption.Top - 5).Text = value;
    }

    private static void Ready(MainWindow window)
    {
      All<TButtonX>(window.ModulPanel).Single(b => b.Text == "Ready").PerformClick();
    }

    [Theory]
    [InlineData(ProgramType.Services, 9)]
    [InlineData(ProgramType.EasyEmission, 11)]
    [InlineData(ProgramType.ServicesRefrigerant, 10)]
    [InlineData(ProgramType.Heizungscheck, 8)]
    public void ChangedSettingsAreStoredOnReady(ProgramType programType, int pages)
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database, programType))
        {
          // The count includes the vendor page, hidden here: Services has 9 pages, so 10 tabs.
          Assert.Equal(pages + 1, Tabs(window).Tabs.Count);
          Assert.False(Page(window, "Program (vendor)").Visible);
          SetText(window, "Owner", "Company", "Heating Ltd");
          // The Updates page holds one check box; cleared, it is stored as AutoUpdateCheck false.
          All<CheckBox>(Page(window, "Updates").TabPage).Single().Checked = false;
          Ready(window);
          // Saving valid values shows no message at all.
          Assert.Empty(env.Messages);
          // The switch to module index 1 is polled for up to 3 s, as it can happen after the click
          // returns.
          Assert.True(TestEnvironment.WaitFor(() => window.ActualModul.GetIndex() == 1, 3000));
        }
        // A new Config reads the stored values from the database after the window is disposed.
        Config config = new Config(database);
        Assert.Equal("Heating Ltd", config.OwnerCompany);
        Assert.False(config.AutoUpdateCheck);
      }
    }

    [Fact]
    public void PreferredUnitIsStored()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        using (MainWindow window = Start(database, ProgramType.EasyEmission))
        {
          // The third combo box on the Units page (ElementAt counts from 0) sets the pressure
          // unit.
          ComboBox pressure = All<ComboBox>(Page(window, "Units").TabPage).ElementAt(2);
          // FindIndex gives -1 if psi is missing, which would clear the selection instead of
          // failing here.
          pressure.SelectedIndex = pressure.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "psi");
          Ready(window);
        }
        // The psi choice is stored as the string 4.
        Assert.Equal("4", new Config(database).PreferedPressure);
      }
    }

    [Fact]
    public void LeavingWithChangesAsksAndInvalidValuesOrRestartsAreReported()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Config config = new Config(database);
        using (MainWindow window = Start(database, ProgramType.Services))
        {
          SetText(window, "Owner", "Company", "First");
          // Cancel on the save question keeps the module open, so Open returns false.
          env.Answer = DialogResult.Cancel;
          Assert.False(window.Open(1));
          Assert.Equal("The configuration has changed. Save the changes?", env.Messages.Last());
          // No leaves without saving: the typed company is dropped and OwnerCompany stays empty.
          env.Answer = DialogResult.No;
          Assert.True(window.Open(1));
          Assert.Equal(string.Empty, config.OwnerCompany);

          Assert.True(window.Open((int)ModulIndex.Configure));
          SetText(window, "Owner", "Email", "no address");
          Ready(window);
          // Ready with an invalid email reports it and selects the page that holds the bad value.
          Assert.Equal("A value on this page is not valid; please correct it.", env.Messages.Last());
          Assert.Equal("Owner", Tabs(window).SelectedTab.Text);
          // Yes on the save question tries to save the invalid page, which fails, so the module
          // stays open.
          env.Answer = DialogResult.Yes;
          Assert.False(window.Open(1));
          Assert.Equal("The configuration could not be saved.", env.Messages.Last());

          SetText(window, "Owner", "Email", "office@heating.example");
          ComboBox language = All<ComboBox>(Page(window, "Language").TabPage).Single();
          language.SelectedIndex = language.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "German");
          // Answer is still Yes, so leaving saves both changes, and the language change brings the
          // restart notice.
          Assert.True(window.Open(1));
          Assert.Equal("Some changes take effect at the next start of the program.", env.Messages.Last());
        }
        Assert.Equal("office@heating.example", config.OwnerEmail);
        // German is stored as the code de.
        Assert.Equal("de", config.Language);
      }
    }

    [Fact]
    public void SecretTabChangesTheModulListAndFillsTheDatabase()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Config config = new Config(database);
        // With this owner email and HasFolder set before start, the vendor page is visible, unlike
        // in the other tests.
        config.OwnerEmail = "secret@vendor.example";
        config.HasFolder = true;
        using (MainWindow window = Start(database, ProgramType.Services))
        {
          Assert.Contains(window.Moduls, m => m.GetIndex() == (int)ModulIndex.ActionCustomerImport);
          UltraTab secret = Page(window, "Program (vendor)");
          Assert.True(secret.Visible);
          All<CheckBox>(secret.TabPage).ElementAt(7).Checked = false;    // customer management
          Tabs(window).SelectedTab = secret;
          All<TButtonX>(secret.TabPage).Single(b => b.Text == "Fill database").PerformClick();
          Ready(window);
        }
        // Fill database inserted 10 customers and 100 systems, counted straight from the tables.
        Assert.Equal(10, Count(database, "Customer"));
        Assert.Equal(100, Count(database, "System"));
        // A second window over the same database reads the stored module list, so the customer
        // import module is gone.
        using (MainWindow window = Start(database, ProgramType.Services))
          Assert.DoesNotContain(window.Moduls, m => m.GetIndex() == (int)ModulIndex.ActionCustomerImport);
      }
    }

    [Fact]
    public void BackupCopiesTheDatabaseIntoTheChosenFolder()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string folder = Directory.CreateDirectory(Path.Combine(env.Folder, "backup")).FullName;
        using (MainWindow window = Start(database, ProgramType.Services))
        {
          SetText(window, "Backup", "Backup folder", folder);
          Tabs(window).SelectedTab = Page(window, "Backup");
          // The Backup page holds one button, which backs up into the folder entered above.
          All<TButtonX>(Page(window, "Backup").TabPage).Single().PerformClick();
        }
        // Exactly one file matching Obbera_*.db must appear in the folder.
        Assert.Single(Directory.GetFiles(folder, "Obbera_*.db"));
        Assert.StartsWith("The database was backed up to", env.Messages.Last());
      }
    }

    [Fact]
    public void ListEditorEditsTheDollarSeparatedList()
    {
      ResourceManager rm = new ResourceManager("Obbera.Modul.Service.ModulService", typeof(Configure).Assembly);
      // The text a$b$c opens as three entries: a, b and c.
      using (ListEditorDialog dialog = new ListEditorDialog(rm, "a$b$c"))
      {
        dialog.Show();
        ListBox list = All<ListBox>(dialog).Single();
        list.SelectedIndex = 2;
        All<TButtonX>(dialog).Single(b => b.Text == "Up").PerformClick();
        All<TextBox>(dialog).Single().Text = "d";
        All<TButtonX>(dialog).Single(b => b.Text == "Add").PerformClick();
        list.SelectedIndex = 0;
        All<TButtonX>(dialog).Single(b => b.Text == "Delete").PerformClick();
        // Up on index 2 moves c above b (a, c, b); Add appends d (a, c, b, d); Delete on index 0
        // removes a, leaving c, b, d joined by $.
        Assert.Equal("c$b$d", dialog.List);
      }
    }

    private static int Count(Database database, string table)
    {
      using (System.Data.Common.DbCommand command = database.Connection.CreateCommand())
      {
        command.CommandText = "SELECT COUNT(*) FROM " + table;
        // Convert.ToInt32 accepts whichever numeric type the provider returns for COUNT(*).
        return System.Convert.ToInt32(command.ExecuteScalar());
      }
    }
  }
}
