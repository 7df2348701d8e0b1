/*
 * Drives the system mask of the main window: a customer is inserted and made the actual customer,
 * the mask is opened, its entries are filled by name and a button is clicked by its text. The
 * outcome is checked in the System table and in the messages the environment collects. Query
 * returns each row as one string, with the columns joined by "|".
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.HeatingSystem;
using Obbera.UI.Controls;
using Obbera.UI.Forms;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  /// <summary>
  /// Shares the "UI" collection, so it never runs in parallel with other classes in that
  /// collection, which use the same windows and process-wide settings.
  /// </summary>
  [Collection("UI")]
  public class HeatingSystemTests
  {
    // A customer stored as the import module stores one; the main window shown with it as the
    // actual customer.
    private static MainWindow Start(TestEnvironment env, Database database, out string customerID, ProgramType programType = ProgramType.Heating)
    {
      // Links that windows of earlier tests posted would otherwise open during this test.
      Application.DoEvents();
      // Cleared so that each test's message asserts see only its own messages.
      env.Messages.Clear();
      new Config(database).setValueMachine("UsageCount", "1");
      FieldList customer = new FieldList();
      customer.AddField("CustomerID", "100");
      customer.AddField("LastName", "Müller");
      customer.AddField("Street", "Hauptstr. 1");
      customer.AddField("ZIPCode", "50667");
      customer.AddField("City", "Köln");
      Assert.Equal(DatabaseError.NoError, new Customer(database).Insert(programType, customer));
      // Single holds because this is the only customer the test inserts.
      customerID = Query(database, "SELECT CustomerID FROM Customer").Single();
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      // Every module is told the customer, so the mask stores new systems under it.
      foreach (Interface modul in window.Moduls)
        modul.SetActualCustomer(customerID, "Müller");
      return window;
    }


    // Types the values into the entries of those names, on every tab of the mask.
    private static void Enter(MainWindow window, params string[] nameValue)
    {
      FieldList fields = new FieldList();
      // Reads name/value pairs, so an odd count throws at i + 1.
      for (int i = 0; i < nameValue.Length; i += 2)
        fields.AddField(nameValue[i], nameValue[i + 1]);
      // Each mask is filled, because the entries lie on different tabs.
      foreach (TEntryMask mask in All<TEntryMask>(window.ModulPanel))
        mask.Fill(fields);
    }

    private static void Click(MainWindow window, string text)
    {
      // Single throws unless exactly one button carries the text.
      All<TButtonX>(window.ModulPanel).Single(b => b.Text == text).PerformClick();
    }

    // A system stored as the import module stores one.
    private static string InsertSystem(Database database, string customerID, params string[] nameValue)
    {
      FieldList fields = new FieldList();
      fields.AddField("CustomerID", customerID);
      for (int i = 0; i < nameValue.Length; i += 2)
        fields.AddField(nameValue[i], nameValue[i + 1]);
      Assert.Equal(DatabaseError.NoError, new DalmeRex.HeatingSystem(database).Insert(fields));
      // Insert puts the new SystemID into the field list, and this returns it.
      return fields.GetField("SystemID");
    }

    private static void OpenMask(MainWindow window)
    {
      // Open must succeed and leave ChangeSystem as the actual module.
      Assert.True(window.Open((int)ModulIndex.Cust_Systems));
      Assert.IsType<ChangeSystem>(window.ActualModul);
    }

    [Fact]
    public void ApplyStoresANewSystemForTheActualCustomerAndThenItsChanges()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(env, database, out customerID))
        {
          OpenMask(window);
          Enter(window, "SystemIDShown", "17", "Identifier", "Keller", "BoilerManufacturer", "Vitola");
          Click(window, "Apply");

          Assert.Empty(env.Messages);
          // Street and city are not entered, yet they are stored: they come from the customer.
          Assert.Equal(new[] { customerID + "|17|Keller|Vitola|Hauptstr. 1|Köln" },
            Query(database, "SELECT CustomerID, SystemIDShown, Identifier, BoilerManufacturer, Street, City FROM System"));
          Assert.Equal(Query(database, "SELECT SystemID FROM System").Single(), window.ActualSystemID);

          // The actual system opens for editing; its own shown ID is no duplicate.
          OpenMask(window);
          Enter(window, "Identifier", "Dach");
          Click(window, "Apply");
          Assert.Empty(env.Messages);
          // Still one row: the second Apply changed the system rather than adding one.
          Assert.Equal(new[] { "17|Dach|Vitola" }, Query(database, "SELECT SystemIDShown, Identifier, BoilerManufacturer FROM System"));
        }
      }
    }

    [Fact]
    public void AUsedSystemIDAndAnAbsolutePressureOutOfRangeEndInTheMasksMessagesAndStoreNothing()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(env, database, out customerID))
        {
          // Makes "17" a shown ID already used by another system.
          InsertSystem(database, customerID, "SystemIDShown", "17");
          OpenMask(window);
          Enter(window, "SystemIDShown", "17");
          Click(window, "Apply");
          Assert.Equal("This system ID is already used by another system.", env.Messages.Single());

          env.Messages.Clear();
          // 120000 Pa lies above 110000, so the range message appears and the row count stays at
          // one.
          Enter(window, "SystemIDShown", "18", "AbsPressure", "120000");
          Click(window, "Apply");
          Assert.Equal("The value of 'Abs pressure' lies outside the permitted range.", env.Messages.Single());
          Assert.Single(Query(database, "SELECT SystemID FROM System"));

          // Within 59000 ... 110000 Pa (the unit without a preference) it is stored in hPa.
          env.Messages.Clear();
          Enter(window, "AbsPressure", "95000");
          Click(window, "Apply");
          Assert.Empty(env.Messages);
          // 95000 Pa is stored as 950.0000 hPa. The first system's pressure stays empty.
          Assert.Equal(new[] { "17|", "18|950.0000" }, Query(database, "SELECT SystemIDShown, AbsPressure FROM System ORDER BY SystemIDShown"));
        }
      }
    }

    [Fact]
    public void CopyFromFillsTheMaskWithTheChosenSystemsDataButNotItsIDs()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(env, database, out customerID))
        {
          InsertSystem(database, customerID, "SystemIDShown", "17", "Identifier", "Keller", "BoilerManufacturer", "Buderus", "NozzleSize", "0.60", "AbsPressure", "950.0000");
          OpenMask(window);

          // The dialog's first listed system is the one inserted above. The result shows that its
          // identifier and shown ID are not copied.
          WithDialog<SearchLocationDialog>(() => Click(window, "Copy from"), ChooseTheFirstListed);

          Enter(window, "SystemIDShown", "18");
          Click(window, "Apply");
          Assert.Empty(env.Messages);
          // The stored hPa are shown in the user's unit (Pa) and stored back unchanged.
          Assert.Equal(new[] { "17|Keller|Buderus|0.60|950.0000", "18||Buderus|0.60|950.0000" },
            Query(database, "SELECT SystemIDShown, Identifier, BoilerManufacturer, NozzleSize, AbsPressure FROM System ORDER BY SystemIDShown"));
        }
      }
    }

    [Fact]
    public void ACondensateSystemEditedAfterACopyIsSavedUnderItsOwnShownID()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(env, database, out customerID, ProgramType.Condensate))
        {
          // The same flow, run under the condensate program type.
          InsertSystem(database, customerID, "SystemIDShown", "17", "BoilerManufacturer", "Buderus");
          OpenMask(window);
          Enter(window, "SystemIDShown", "18");
          Click(window, "Apply");
          Assert.Empty(env.Messages);

          // The new system opens for editing; the copy leaves its shown ID as it is.
          OpenMask(window);
          // No shown ID is entered after the copy, so the edited system keeps 18.
          WithDialog<SearchLocationDialog>(() => Click(window, "Copy from"), ChooseTheFirstListed);
          Click(window, "Apply");
          Assert.Empty(env.Messages);
          Assert.Equal(new[] { "17|Buderus", "18|Buderus" }, Query(database, "SELECT SystemIDShown, BoilerManufacturer FROM System ORDER BY SystemIDShown"));
        }
      }
    }

    [Fact]
    public void ThePressurePreferenceGivesTheUnitTheMaskShowsAndReads()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(env, database, out customerID))
        {
          // Preference "2" makes the mask show and read pressures in mmHg: 920 hPa shows as 690.
          new Config(database).PreferedPressure = "2";
          OpenMask(window);
          // The default of 920 hPa shows in mmHg.
          Assert.Contains(All<TextBox>(window.ModulPanel), t => t.Text == "690");
          Enter(window, "SystemIDShown", "17", "AbsPressure", "750");
          Click(window, "Apply");
          Assert.Empty(env.Messages);
          // 750 mmHg is about 999.9 hPa. The value is parsed with the invariant culture and
          // compared to one decimal.
          Assert.Equal(999.9, double.Parse(Query(database, "SELECT AbsPressure FROM System").Single(), System.Globalization.CultureInfo.InvariantCulture), 1);
        }
      }
    }
  }
}
