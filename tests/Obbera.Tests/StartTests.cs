/*
 * These tests build a MainWindow on a fresh database from TestEnvironment and check what the start
 * shows: the open module, the favourites menu, opening a missing module, the first-start question,
 * a database that stays on disk, and the NONAME customer. Start stores a UsageCount of "1" before
 * building the window unless a test asks for a first start, so the first-start question appears
 * only where wanted. Error message boxes are answered with env.Answer and their texts collected in
 * env.Messages, which the tests inspect. Each window and environment is disposed by its using
 * block.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.Service;
using Obbera.UI.Favorites;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// xUnit runs the tests of one collection one after another, so only one window exists at a time.
  /// </summary>
  [Collection("UI")]
  public class StartTests
  {
    // Starts the program on the database; the first-start question only where a test asks for it.
    private static MainWindow Start(Database database, ProgramType programType, bool firstStart = false)
    {
      // The first-start test shows that a stored UsageCount of "1" means no first-start question,
      // so writing it here suppresses that question.
      if (!firstStart)
        new Config(database).setValueMachine("UsageCount", "1");
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      return window;
    }

    private static TFavorites Favorites(MainWindow window)
    {
      // The favourites control is reached through fixed nesting: first child of ModulPanel, then
      // its first child, then the one TFavorites; Single throws if there is none or more than one.
      return window.ModulPanel.Controls[0].Controls[0].Controls.OfType<TFavorites>().Single();
    }

    [Fact]
    public void StartOpensTheStartPageAndListsTheBuiltModules()
    {
      using (TestEnvironment env = new TestEnvironment())
      using (MainWindow window = Start(env.OpenDatabase(), Program.DEFAULT_PROGRAM_TYPE))
      {
        Assert.IsType<InitialPage>(window.ActualModul);
        Assert.Equal(1, window.ActualModul.GetIndex());
        Assert.Contains(window.Moduls, m => m is InitialPage);
        Assert.Equal("Start page", window.ModulHeader);
      }
    }

    [Fact]
    public void FavouritesShowOnlyBuiltModulesAndAClickOpensTheModule()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        Config config = new Config(database);
        config.setValue("Favorites", "1");
        config.setValue("FavoritesLanguage", Localize.Language.LCID.ToString());
        // 99999 names no built module, so this entry must be dropped; index 1 is the start page,
        // as the first test checks.
        config.setValue("FavoriteIndex1", "99999");
        config.setValue("FavoriteDescription1", "Missing module");
        config.setValue("FavoriteIndex2", "1");
        config.setValue("FavoriteDescription2", "Home again");
        using (MainWindow window = Start(database, ProgramType.Service))
        {
          TFavorites favorites = Favorites(window);
          Assert.Equal(1, favorites.Items.Count);
          Assert.Equal("Home again", favorites.Items[0].Text);

          Interface before = window.ActualModul;
          favorites.Items[0].PerformClick();
          // The click rebuilds the panel, seen as a new TFavorites instance; since the start page
          // is already open, the same module object stays active and no message appears.
          Assert.True(TestEnvironment.WaitFor(() => window.ModulPanel.Controls.Count > 0 && Favorites(window) != favorites, 3000));
          Assert.Same(before, window.ActualModul);
          Assert.Empty(env.Messages);
        }
      }
    }

    [Fact]
    public void LinkToAMissingModuleSaysSoAndKeepsTheActualModule()
    {
      using (TestEnvironment env = new TestEnvironment())
      using (MainWindow window = Start(env.OpenDatabase(), Program.DEFAULT_PROGRAM_TYPE))
      {
        Interface before = window.ActualModul;
        // Open reports false for an unknown index and shows a message through Error.Show instead
        // of switching modules.
        Assert.False(window.Open(99999));
        Assert.Same(before, window.ActualModul);
        Assert.Contains(env.Messages, m => m.Contains("not available"));
      }
    }

    [Fact]
    public void FirstStartAsksToConfigureOnlyOnceAndYesOpensConfigure()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        // The first-start question is answered Yes, which should lead to the Configure module.
        env.Answer = DialogResult.Yes;
        using (MainWindow window = Start(database, Program.DEFAULT_PROGRAM_TYPE, true))
        {
          Assert.True(TestEnvironment.WaitFor(() => window.ActualModul.GetIndex() == (int)ModulIndex.Configure, 5000));
          Assert.Contains("first start", env.Messages[0]);
          // The condition never holds, so this just pumps messages for 1.5 s, giving a repeated
          // question time to show before the count is checked.
          TestEnvironment.WaitFor(() => false, 1500);
          Assert.Single(env.Messages);
        }
        // After a first start the stored count is "1"; "0" would mean nothing was written.
        Assert.Equal("1", new Config(database).getValueMachine("UsageCount", "0"));

        env.Messages.Clear();
        // firstStart is true again, so only the stored count can keep the question away.
        using (MainWindow window = Start(database, Program.DEFAULT_PROGRAM_TYPE, true))
        {
          // Waits up to 1.5 s for a message that should never come.
          TestEnvironment.WaitFor(() => env.Messages.Count > 0, 1500);
          Assert.Empty(env.Messages);
          Assert.IsType<InitialPage>(window.ActualModul);
        }
      }
    }

    [Fact]
    public void DatabaseIsCreatedOnFirstStartAndKeptOnTheNext()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        // Each Database is disposed before the next opens the same file, so the second read comes
        // from disk.
        using (Database database = new Database(env.DatabaseFile))
          new Config(database).setValue("Kept", "yes");
        Assert.True(System.IO.File.Exists(env.DatabaseFile));
        using (Database database = new Database(env.DatabaseFile))
          Assert.Equal("yes", new Config(database).getValue("Kept", "no"));
      }
    }

    // Service keeps the NONAME customer under its shown ID, the other editions under its LastName.
    [Theory]
    [InlineData(Program.DEFAULT_PROGRAM_TYPE, "LastName")]
    [InlineData(ProgramType.Service, "CustomerIDShown")]
    public void WithoutFoldersTheStartPageMakesOneNonameCustomer(ProgramType programType, string nameField)
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string first;
        using (MainWindow window = Start(database, programType))
          first = window.ActualCustomerID;
        using (MainWindow window = Start(database, programType))
        {
          // The same ID on the second start shows no further NONAME customer was made; the row
          // count at the end confirms exactly one.
          Assert.Equal(first, window.ActualCustomerID);
          // the module list shows the modules that the NONAME customer enables, as Edit system, ungreyed
          TreeNode[] nodes = window.Controls.OfType<TreeView>().Single().Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).ToArray();
          Assert.Contains(nodes, n => n.Tag is Obbera.Modul.HeatingSystem.ChangeSystem);
          // Each second-level node's colour must follow IsEnabled of the module in its Tag.
          Assert.All(nodes, n => Assert.Equal(((Interface)n.Tag).IsEnabled() ? SystemColors.WindowText : SystemColors.GrayText, n.ForeColor));
        }

        Assert.NotEqual(string.Empty, first);
        Assert.Equal("NONAME", new Customer(database).GetCustomerDetails(first, true).GetField(nameField));
        Assert.Equal(1, database.FillDataSet("SELECT * FROM Customer").Tables[0].Rows.Count);
      }
    }
  }
}
