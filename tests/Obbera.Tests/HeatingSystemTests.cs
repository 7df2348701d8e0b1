using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;
using Obbera.Modul.HeatingSystem;
using Obbera.UI.Controls;
using Xunit;
using static Obbera.Tests.TestEnvironment;

namespace Obbera.Tests
{
  [Collection("UI")]
  public class HeatingSystemTests
  {
    // A customer stored as the import module stores one; the main window shown with it as the
    // actual customer.
    private static MainWindow Start(Database database, out string customerID, ProgramType programType = ProgramType.Heating)
    {
      new Config(database).setValueMachine("UsageCount", "1");
      FieldList customer = new FieldList();
      customer.AddField("CustomerID", "100");
      customer.AddField("LastName", "Müller");
      customer.AddField("Street", "Hauptstr. 1");
      customer.AddField("ZIPCode", "50667");
      customer.AddField("City", "Köln");
      Assert.Equal(DatabaseError.NoError, new Customer(database).Insert(programType, customer));
      customerID = Query(database, "SELECT CustomerID FROM Customer").Single();
      MainWindow window = new MainWindow(database, programType, Program.DEFAULT_USER_RIGHTS);
      window.Show();
      foreach (Interface modul in window.Moduls)
        modul.SetActualCustomer(customerID, "Müller");
      return window;
    }


    // Types the values into the entries of those names, on every tab of the mask.
    private static void Enter(MainWindow window, params string[] nameValue)
    {
      FieldList fields = new FieldList();
      for (int i = 0; i < nameValue.Length; i += 2)
        fields.AddField(nameValue[i], nameValue[i + 1]);
      foreach (TEntryMask mask in All<TEntryMask>(window.ModulPanel))
        mask.Fill(fields);
    }

    private static void Click(MainWindow window, string text)
    {
      All<TButtonX>(window.ModulPanel).Single(b => b.Text == text).PerformClick();
    }

    [Fact]
    public void ApplyStoresANewSystemForTheActualCustomer()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Database database = env.OpenDatabase();
        string customerID;
        using (MainWindow window = Start(database, out customerID))
        {
          Assert.True(window.Open((int)ModulIndex.Cust_Systems));
          Assert.IsType<ChangeSystem>(window.ActualModul);
          Enter(window, "SystemIDShown", "17", "Identifier", "Keller", "BoilerManufacturer", "Vitola");
          Click(window, "Apply");

          Assert.Empty(env.Messages);
          Assert.Equal(new[] { customerID + "|17|Keller|Vitola|Hauptstr. 1|Köln" },
            Query(database, "SELECT CustomerID, SystemIDShown, Identifier, BoilerManufacturer, Street, City FROM System"));
          Assert.Equal(Query(database, "SELECT SystemID FROM System").Single(), window.ActualSystemID);
        }
      }
    }
  }
}
