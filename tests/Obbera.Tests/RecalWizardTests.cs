/*
 * Drives the recalibration wizards through their real forms. Each test builds a sensor and a fake
 * instrument, shows a wizard, clicks its buttons by caption, and checks the selected tab, button
 * state, info text and the instrument calls. The fake records every command in Calls, so the tests
 * can assert on the order of what the wizards sent. The TestEnvironment lives for one test and
 * finds controls inside a form; its message count is checked in the password test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElnoRex;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Modul.Instrument;
using Obbera.UI.Controls;
using Xunit;

namespace Obbera.Tests
{
  /// <summary>
  /// xUnit runs tests of one collection one after another, so these forms never share the UI thread
  /// with other UI tests.
  /// </summary>
  [Collection("UI")]
  public class RecalWizardTests
  {
    // The instrument as the wizards see it: what they call is recorded, readings are fixed.
    private class Instrument : ICalibratable, IDilutive
    {
      /// <summary>
      /// Entries are "StartOnline", "StopOnline", "Cross" or "Recal " plus the mode. The list only
      /// grows unless a test clears it, and the tests read the order through Last and Skip.
      /// </summary>
      public readonly List<string> Calls = new List<string>();
      public int CanID { get; set; }
      public string Password { get; set; }
      /// <summary>
      /// Returns itself, so one object serves as both the calibratable instrument and its dilution.
      /// </summary>
      public IDilutive Dilution { get { return this; } }
      public int[] AvailableFactors { get { return new[] { 1 }; } }
      public int CurrentFactor { get; set; }
      public int Auto { get { return 0; } }
      public int OverAll { get { return 0; } }
      public bool OnlyHasDilutionOverAll { get { return false; } }
      public SensorRecalValue GetSensorRecalValue(CellTypes cellType, bool dilutionFlag, Einheit unitSensor)
      {
        // The same reading of 100 for every cell type and unit.
        return new SensorRecalValue { fOutChannel = 100f, fViewValue = 100f };
      }
      public void StartOnline() { Calls.Add("StartOnline"); }
      public void StopOnline() { Calls.Add("StopOnline"); }
      /// <summary>
      /// Always ready, so a wizard waiting for online data goes on at once.
      /// </summary>
      public bool IsOnlineReady() { return true; }
      public Sensor350_2010[] GetSensorData() { return new Sensor350_2010[0]; }
      public void DoCrossAdjustement(int iPosition, int nCoeffIndex, float fValue) { Calls.Add("Cross"); }
      /// <summary>
      /// The mode is part of the entry, so "Recal 4" proves mode 4 was sent.
      /// </summary>
      public void SetSensorRecalData(CellTypes cellType, float fSoll, float fIst, byte byMode) { Calls.Add("Recal " + byMode); }
      public bool IsCO2IRDirty() { return false; }
    }

    /// <summary>
    /// Single throws unless the wizard holds exactly one tab control.
    /// </summary>
    private static int SelectedTab(Form wizard)
    {
      return TestEnvironment.All<UltraTabControl>(wizard).Single().SelectedIndex;
    }

    /// <summary>
    /// Single throws unless exactly one button carries this caption.
    /// </summary>
    private static Button Button(Form wizard, string text)
    {
      return TestEnvironment.All<TButtonX>(wizard).Single(b => b.Text == text);
    }

    // The third wrong password cancels the wizard; the right one opens the test value page.
    [Fact]
    public void PasswordGuardsTheRecalibration()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Sensor350_2010 sensor = new Sensor350_2010 { SensorType = SensorType2010.CO, CellType = CellTypes.COH2, Number = 1 };
        Instrument instrument = new Instrument { Password = "4711" };
        RecalWizard wizard = new RecalWizard(sensor, new List<SensorType2010>(), instrument);
        wizard.Show();
        // The password box is taken to be the first text box.
        TTextBox password = TestEnvironment.All<TTextBox>(wizard).First();
        Assert.Equal(0, SelectedTab(wizard));

        password.Text = "1234";
        Button(wizard, "Next").PerformClick();
        Button(wizard, "Next").PerformClick();
        // Two wrong passwords leave the wizard open.
        Assert.True(wizard.Visible);
        password.Text = "4711";
        Button(wizard, "Next").PerformClick();
        Assert.Equal(1, SelectedTab(wizard));
        // Two messages after two rejected attempts and one accepted one.
        Assert.Equal(2, env.Messages.Count);

        // Shares the instrument, so Calls holds this wizard's commands too.
        RecalWizard other = new RecalWizard(sensor, new List<SensorType2010>(), instrument);
        other.Show();
        TestEnvironment.All<TTextBox>(other).First().Text = "1";
        for (int i = 0; i < 3; i++)
          Button(other, "Next").PerformClick();
        // Accepts a wizard that was either disposed or only hidden.
        Assert.True(other.IsDisposed || !other.Visible);
        Assert.Contains("StopOnline", instrument.Calls);
        wizard.Close();
      }
    }

    // A cross gas is offered where the instrument has it or a variant of it; an SO2 cell tested
    // against CO takes at most 1500.
    [Fact]
    public void CrossGasOptionsAndTestValueLimits()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Sensor350_2010 sensor = new Sensor350_2010 { SensorType = SensorType2010.SO2, CellType = CellTypes.SO2, Number = 2 };
        sensor.CrossGasses = new List<SensorType2010> { SensorType2010.CO, SensorType2010.NO2 };
        // An empty password means no password page.
        RecalWizard wizard = new RecalWizard(sensor, new List<SensorType2010> { SensorType2010.COH2 }, new Instrument { Password = "" });
        wizard.Show();
        Assert.Equal(1, SelectedTab(wizard));   // no password set: straight to the test value

        RadioButton[] options = TestEnvironment.All<RadioButton>(wizard).ToArray();
        // The CO option is enabled because the instrument has COH2. NO2 has no match in the
        // instrument's list, so its option stays disabled.
        Assert.Equal(new[] { true, true, false }, options.Select(o => o.Enabled).ToArray());
        // The test value box is taken to be the last text box.
        TTextBox value = TestEnvironment.All<TTextBox>(wizard).Last();
        value.Text = "2000";
        Assert.True(Button(wizard, "Next").Enabled);     // the sensor's own recalibration has no upper limit

        // Tested against CO, a value of 2000 is above the 1500 limit, so Next is disabled. A value
        // of 1000 enables it again.
        options[1].Checked = true;
        Assert.False(Button(wizard, "Next").Enabled);
        // The texts of all info boxes are joined, so the limit may appear in any of them.
        Assert.Contains("1500", TestEnvironment.All<TInfoBox>(wizard).Select(b => b.Text).Aggregate((a, b) => a + b));
        value.Text = "1000";
        Assert.True(Button(wizard, "Next").Enabled);
        wizard.Close();
      }
    }

    // Cancelling a CO2 recalibration that has started tells the sensor to drop it (step 4).
    [Fact]
    public void CancelledCo2RecalibrationIsDroppedInTheSensor()
    {
      using (TestEnvironment env = new TestEnvironment())
      {
        Sensor350_2010 sensor = new Sensor350_2010 { SensorType = SensorType2010.COMM, CellType = CellTypes.CO2_IR, Number = 4 };
        Instrument instrument = new Instrument { Password = Constants350.PWD_EMPTY };
        RecalWizardCO2IR wizard = new RecalWizardCO2IR(sensor, new List<SensorType2010>(), instrument);
        wizard.Show();
        Button(wizard, "Cancel").PerformClick();
        // Cancelling before Next sends nothing to the sensor.
        Assert.DoesNotContain("Recal 4", instrument.Calls);    // nothing sent yet

        wizard = new RecalWizardCO2IR(sensor, new List<SensorType2010>(), instrument);
        wizard.Show();
        Button(wizard, "Next").PerformClick();
        Assert.Contains("StartOnline", instrument.Calls);
        Button(wizard, "Cancel").PerformClick();
        // The drop must be the very last command, after anything sent on Next.
        Assert.Equal("Recal 4", instrument.Calls.Last());
        Assert.Equal(DialogResult.Cancel, wizard.DialogResult);

        // closed by the window's X while it measures: dropped as well
        instrument.Calls.Clear();
        wizard = new RecalWizardCO2IR(sensor, new List<SensorType2010>(), instrument);
        wizard.Show();
        Button(wizard, "Next").PerformClick();
        wizard.Close();
        // Online stops first, then the drop.
        Assert.Equal(new[] { "StopOnline", "Recal 4" }, instrument.Calls.Skip(instrument.Calls.Count - 2));
      }
    }
  }
}
