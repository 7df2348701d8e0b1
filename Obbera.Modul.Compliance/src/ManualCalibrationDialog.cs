/*
 * Collects manual calibration readings for O2, CO, NO and NO2 in three columns of expected/actual
 * input groups (span, zero and interference), together with a device serial number. The
 * constructor places every control at absolute coordinates, putting each group below the previous
 * one by way of its BottomRight, and keys all groups in one dictionary by ExpAct. Pressing OK
 * checks every filled group and the serial number. Only when both pass does Fill copy the
 * readings, the current calibration gas, the serial number and a start time into the
 * CalibrationTestData and record which items were entered. Callers read those items through
 * EnteredItems after the dialog closes.
 */
namespace Obbera.Modul.Compliance
{
  using System.Collections.Generic;
  using System.Drawing;
  using System.Resources;
  using System.Windows.Forms;
  using Infragistics.Win.UltraWinToolbars;
  using Obbera.Base;
  using DalmeRex;
  using ElnoRex;
  using Obbera.UI;
  using Obbera.UI.Controls;
  using Obbera.UI.Errors;

  internal class ManualCalibrationDialog : System.Windows.Forms.Form
  {
    /// <summary>
    /// Kept for the error messages shown from OnOKButtonClick and for captions.
    /// </summary>
    private ResourceManager m_rm = null;

    private TButtonX m_okButton = null;

    /// <summary>
    /// One input group per test kind and gas, twelve entries once the constructor finishes;
    /// OnOKButtonClick validates them and Fill reads them.
    /// </summary>
    private Dictionary<ExpAct, ExpectedAndActualValue> expectedAndActual = null;

    private TComboBox m_comboSerialNumber = null;

    private CalibrationTestData m_calibrationTestData = null;

    /// <summary>
    /// Keys of the readings Fill copied, in Fill's order: zero, then span, then interference.
    /// </summary>
    private List<string> m_enteredItems = null;

    /// <summary>
    /// Fill looks the current calibration gas up here by name and attaches it to every reading it
    /// stores.
    /// </summary>
    private CalibrationGasList m_gasList = null;

    public ManualCalibrationDialog(ResourceManager rm, string[] strSerialNumbersAvailable, CalibrationTestData calibrationTestData, CalibrationGasList calibrationGases)
    {
      m_enteredItems = new List<string>();

      // Always true here, so the interference column and its four dictionary entries always exist,
      // which Fill relies on when it reads them without checking.
      bool showInterference = true;

      m_calibrationTestData = calibrationTestData;

      m_gasList = calibrationGases;

      // Starts as the top margin and is later reset to the bottom of the header labels.
      int iTop = 25;

      m_rm = rm;

      this.SuspendLayout();

      UltraToolbarsManager mgr = new UltraToolbarsManager();
      mgr.Office2007UICompatibility = true;
      mgr.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
      mgr.DockWithinContainer = this;

      // Preset to Cancel, so closing the window any way other than a passing OK reports Cancel.
      this.DialogResult = DialogResult.Cancel;

      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Text = rm.GetString("Header.ManualInput");
      this.ShowInTaskbar = false;

      this.MaximizeBox = false;
      this.MinimizeBox = false;

      this.BackColor = UIDefaults.BackColor;

      this.Icon = (Icon)rm.GetObject("ObberaIcon");

      this.Location = new Point(0, 0);
      this.StartPosition = FormStartPosition.CenterParent;
      this.Size = new Size(600, 300 + iTop);

      int iLeft1 = 20;

      // labelO2 and labelNO2 start at top 0 and are moved down once the group positions are known;
      // labelNO2 is created this early because its right edge decides where every group column
      // starts.
      TLabel labelO2 = new TLabel("O2", iLeft1, 0);
      this.Controls.Add(labelO2);

      TLabel labelNO2 = new TLabel("NO2", iLeft1, 0);
      this.Controls.Add(labelNO2);

      // Example: if labelNO2 ends at x = 50, the span groups start at x = 55.
      int iLeft2 = labelNO2.Right + 5;

      TLabel labelSpan = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.Span.Text"), iLeft2, iTop + 10);
      this.Controls.Add(labelSpan);

      TLabel labelExpectedValueSpan = new TLabel(Obbera.Base.Localize.GetText(rm, "Label.Expected.Text"), iLeft2, labelSpan.Bottom + 3);
      this.Controls.Add(labelExpectedValueSpan);

      // From here the first group of each column starts 10 px below iTop, and the gas row labels
      // sit 12 px below the matching group tops so they line up with the inputs.
      iTop = labelExpectedValueSpan.Bottom;

      labelO2.Top = iTop + 12;

      expectedAndActual = new Dictionary<ExpAct, ExpectedAndActualValue>();

      // Span column: each later group's TopLeft.Y is the previous group's BottomRight.Y + 10, so
      // the groups must be created in the order O2, CO, NO, NO2. Expected values come from the
      // current calibration gas settings.
      expectedAndActual.Add(ExpAct.SpanO2, new ExpectedAndActualValue("O2", Einheit.C_O2_Vol_Prozent, this, calibrationTestData.CalibrationSettings.RelMaxO2SpanAttribute, true));
      expectedAndActual[ExpAct.SpanO2].TopLeft = new Point(iLeft2, iTop + 10);
      expectedAndActual[ExpAct.SpanO2].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasO2;

      TLabel labelCO = new TLabel("CO", labelO2.Left, expectedAndActual[ExpAct.SpanO2].BottomRight.Y + 12);
      this.Controls.Add(labelCO);

      expectedAndActual.Add(ExpAct.SpanCO, new ExpectedAndActualValue("CO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxCoSpanAttribute, false));
      expectedAndActual[ExpAct.SpanCO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.SpanO2].BottomRight.Y + 10);
      expectedAndActual[ExpAct.SpanCO].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasCO;

      TLabel labelNO = new TLabel("NO", labelO2.Left, expectedAndActual[ExpAct.SpanCO].BottomRight.Y + 12);
      this.Controls.Add(labelNO);

      expectedAndActual.Add(ExpAct.SpanNO, new ExpectedAndActualValue("NO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNoSpanAttribute, false));
      expectedAndActual[ExpAct.SpanNO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.SpanCO].BottomRight.Y + 10);
      expectedAndActual[ExpAct.SpanNO].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasNO;

      labelNO2.Top = expectedAndActual[ExpAct.SpanNO].BottomRight.Y + 12;

      expectedAndActual.Add(ExpAct.SpanNO2, new ExpectedAndActualValue("NO2", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNo2SpanAttribute, false));
      expectedAndActual[ExpAct.SpanNO2].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.SpanNO].BottomRight.Y + 10);
      expectedAndActual[ExpAct.SpanNO2].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasNO2;

      // Align runs before the Actual header is placed, because that header's x is read from the
      // first group's TopSecondColumn.
      expectedAndActual[ExpAct.SpanO2].Align(expectedAndActual[ExpAct.SpanCO]);

      TLabel labelActualValueSpan = new TLabel(Obbera.Base.Localize.GetText(rm, "Label.Actual.Text"), expectedAndActual[ExpAct.SpanO2].TopSecondColumn.X, labelExpectedValueSpan.Top);
      this.Controls.Add(labelActualValueSpan);

      // The next column starts 50 px right of the span column's first group's BottomRight.X.
      iLeft2 = expectedAndActual[ExpAct.SpanO2].BottomRight.X + 50;

      TLabel labelZero = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.Zero.Text"), iLeft2, labelSpan.Top);
      this.Controls.Add(labelZero);

      TLabel labelExpectedValueZero = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.Expected.Text"), iLeft2, labelExpectedValueSpan.Top);
      this.Controls.Add(labelExpectedValueZero);

      // The zero column follows the span pattern with the Zero limit attributes; its expected
      // values come from the same current calibration gas settings as span.
      expectedAndActual.Add(ExpAct.ZeroO2, new ExpectedAndActualValue("O2", Einheit.C_O2_Vol_Prozent, this, calibrationTestData.CalibrationSettings.RelMaxO2ZeroAttribute, true));
      expectedAndActual[ExpAct.ZeroO2].TopLeft = new Point(iLeft2, iTop + 10);
      expectedAndActual[ExpAct.ZeroO2].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasO2;

      expectedAndActual.Add(ExpAct.ZeroCO, new ExpectedAndActualValue("CO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxCoZeroAttribute, false));
      expectedAndActual[ExpAct.ZeroCO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.ZeroO2].BottomRight.Y + 10);
      expectedAndActual[ExpAct.ZeroCO].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasCO;

      expectedAndActual.Add(ExpAct.ZeroNO, new ExpectedAndActualValue("NO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNoZeroAttribute, false));
      expectedAndActual[ExpAct.ZeroNO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.ZeroCO].BottomRight.Y + 10);
      expectedAndActual[ExpAct.ZeroNO].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasNO;

      expectedAndActual.Add(ExpAct.ZeroNO2, new ExpectedAndActualValue("NO2", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNo2ZeroAttribute, false));
      expectedAndActual[ExpAct.ZeroNO2].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.ZeroNO].BottomRight.Y + 10);

      expectedAndActual[ExpAct.ZeroO2].Align(expectedAndActual[ExpAct.ZeroNO2]);

      expectedAndActual[ExpAct.ZeroNO2].Expected = calibrationTestData.CalibrationSettings.CurrentCalibrationGasNO2;

      TLabel labelActualValueZero = new TLabel(Obbera.Base.Localize.GetText(rm, "Label.Actual.Text"), expectedAndActual[ExpAct.ZeroO2].TopSecondColumn.X, labelExpectedValueSpan.Top);
      this.Controls.Add(labelActualValueZero);

      // Bottom-right corner of the rightmost column's last group; it decides the info box width
      // below.
      Point iMaxSize = expectedAndActual[ExpAct.ZeroNO2].BottomRight;

      if (showInterference)
      {
        iLeft2 = expectedAndActual[ExpAct.ZeroO2].BottomRight.X + 50;

        TLabel labelInterference = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.Interference.Text"), iLeft2, labelSpan.Top);
        this.Controls.Add(labelInterference);

        TLabel labelActualValueInterference = new TLabel(Obbera.Base.Localize.GetText(m_rm, "Label.Actual.Text"), iLeft2, labelExpectedValueSpan.Top);
        this.Controls.Add(labelActualValueInterference);

        expectedAndActual.Add(ExpAct.InterferenceO2, new ExpectedAndActualValue("O2", Einheit.C_O2_Vol_Prozent, this, calibrationTestData.CalibrationSettings.RelMaxO2InterferenceAttribute, true));
        // Interference groups get HasExpectedValueAvailable set to false and no Expected value,
        // and their column header shows only the Actual caption.
        expectedAndActual[ExpAct.InterferenceO2].HasExpectedValueAvailable = false;
        expectedAndActual[ExpAct.InterferenceO2].TopLeft = new Point(iLeft2, iTop + 10);

        expectedAndActual.Add(ExpAct.InterferenceCO, new ExpectedAndActualValue("CO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxCoInterferenceAttribute, false));
        expectedAndActual[ExpAct.InterferenceCO].HasExpectedValueAvailable = false;
        expectedAndActual[ExpAct.InterferenceCO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.InterferenceO2].BottomRight.Y + 10);

        expectedAndActual.Add(ExpAct.InterferenceNO, new ExpectedAndActualValue("NO", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNoInterferenceAttribute, false));
        expectedAndActual[ExpAct.InterferenceNO].HasExpectedValueAvailable = false;
        expectedAndActual[ExpAct.InterferenceNO].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.InterferenceCO].BottomRight.Y + 10);

        expectedAndActual.Add(ExpAct.InterferenceNO2, new ExpectedAndActualValue("NO2", Einheit.C_CO_PPM, this, calibrationTestData.CalibrationSettings.RelMaxNo2InterferenceAttribute, false));
        expectedAndActual[ExpAct.InterferenceNO2].HasExpectedValueAvailable = false;
        expectedAndActual[ExpAct.InterferenceNO2].TopLeft = new Point(iLeft2, expectedAndActual[ExpAct.InterferenceNO].BottomRight.Y + 10);

        expectedAndActual[ExpAct.InterferenceO2].Align(expectedAndActual[ExpAct.InterferenceNO2]);

        iMaxSize = expectedAndActual[ExpAct.InterferenceNO2].BottomRight;
      }

      // The serial number row sits 10 px below the span column's last group.
      TLabel labelComboSerialNumber = new TLabel(Obbera.Base.Localize.GetText(rm, "Column.DeviceSN.Text"), labelO2.Left, expectedAndActual[ExpAct.SpanNO2].BottomRight.Y + 10);
      this.Controls.Add(labelComboSerialNumber);

      m_comboSerialNumber = new TComboBox();
      m_comboSerialNumber.DropDownStyle = ComboBoxStyle.DropDown;
      foreach (string sSerialNumer in strSerialNumbersAvailable)
      {
        if (sSerialNumer != string.Empty)
          m_comboSerialNumber.Items.Add(sSerialNumer);
      }

      // A single supplied serial number is preselected; the DropDown style also lets the user type
      // one that is not in the list.
      if (strSerialNumbersAvailable.Length == 1)
        m_comboSerialNumber.Text = strSerialNumbersAvailable[0];

      m_comboSerialNumber.Top = labelComboSerialNumber.Top;
      m_comboSerialNumber.Left = labelComboSerialNumber.Right + 10;

      this.Controls.Add(m_comboSerialNumber);

      // The width spans from the row labels to the right edge of the last column: with iMaxSize.X
      // = 560 and labelO2.Left = 20 it is 540.
      TInfoBox infoBox = new TInfoBox(Obbera.Base.Localize.GetText(rm, "Info.ManualInput.Text"), labelO2.Left, labelComboSerialNumber.Bottom + 10, iMaxSize.X - labelO2.Left, 70);

      this.Controls.Add(infoBox);

      m_okButton = new TButtonX(rm, "OK");
      m_okButton.TabIndex = 1;
      m_okButton.Location = new Point(infoBox.Left, infoBox.Bottom + 10);
      m_okButton.Click += new System.EventHandler(OnOKButtonClick);
      this.Controls.Add(m_okButton);

      TButtonX cancelButton = new TButtonX(rm, "Cancel");
      cancelButton.TabIndex = 2;
      // OK starts at infoBox.Left, which equals labelO2.Left = 20, so with an OK width of 75
      // Cancel starts at 100, a 5 px gap.
      cancelButton.Location = new Point(25 + m_okButton.Width, infoBox.Bottom + 10);
      cancelButton.Click += new System.EventHandler(OnCancelButtonClick);
      this.Controls.Add(cancelButton);

      this.AcceptButton = m_okButton;
      this.CancelButton = cancelButton;

      // Replaces the provisional 600 by 325 size with one fitted to the content, leaving 20 px on
      // the right and 50 px below the buttons.
      this.Size = new Size(infoBox.Right + 20, m_okButton.Bottom + 50);
      this.ResumeLayout();
    }

    /// <summary>
    /// Returns a copy, which stays empty unless OK passed validation and Fill ran.
    /// </summary>
    public string[] EnteredItems
    {
      get
      {
        return m_enteredItems.ToArray();
      }
    }

    private void OnOKButtonClick(object sender, System.EventArgs e)
    {
      // Only groups with WasFilledOut are checked, so empty groups never block OK. The first group
      // that fails HasValidValues or IsValueInRange shows its error and ends the loop, so only one
      // message appears.
      bool isOk = true;

      foreach (ExpectedAndActualValue expActValue in expectedAndActual.Values)
      {
        if (expActValue.WasFilledOut && !expActValue.HasValidValues)
        {
          Error.showError(m_rm, 31049);
          isOk = false;
          break;
        }

        if (expActValue.WasFilledOut && !expActValue.IsValueInRange)
        {
          Error.showError(m_rm, 31051);
          isOk = false;
          break;
        }
      }

      // Checked only when all groups passed. Only the length is tested, so any 8 characters pass
      // and 7 or 9 fail.
      if (isOk && m_comboSerialNumber.Text.Length != 8)
      {
        Error.showError(m_rm, 31050);
        isOk = false;
      }

      // On any failure the dialog stays open and nothing is written into the test data.
      if (isOk)
      {
        Fill(m_calibrationTestData);

        this.DialogResult = DialogResult.OK;
        this.Close();
      }
    }

    private void OnCancelButtonClick(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Each group whose HasValidValues is true stores its Actual value and the current gas into the
    /// matching zero, span or interference property and records its key. Groups that fail this
    /// leave their properties unchanged.
    /// </summary>
    private void Fill(CalibrationTestData calibrationTestData)
    {
      // Looked up once by the current gas name and shared by every reading stored below.
      CalibrationGas calibrationGas = m_gasList[calibrationTestData.CalibrationSettings.CurrentCalibrationGasName];

      if (expectedAndActual[ExpAct.ZeroO2].HasValidValues)
      {
        calibrationTestData.ZeroTestCalibrationGasO2 = calibrationGas;
        calibrationTestData.ZeroTestMeasuredO2 = expectedAndActual[ExpAct.ZeroO2].Actual;
        m_enteredItems.Add("ZeroO2");
      }

      if (expectedAndActual[ExpAct.ZeroCO].HasValidValues)
      {
        calibrationTestData.ZeroTestCalibrationGasCO = calibrationGas;
        calibrationTestData.ZeroTestMeasuredCO = expectedAndActual[ExpAct.ZeroCO].Actual;
        m_enteredItems.Add("ZeroCO");
      }

      if (expectedAndActual[ExpAct.ZeroNO].HasValidValues)
      {
        calibrationTestData.ZeroTestCalibrationGasNO = calibrationGas;
        calibrationTestData.ZeroTestMeasuredNO = expectedAndActual[ExpAct.ZeroNO].Actual;
        m_enteredItems.Add("ZeroNO");
      }

      if (expectedAndActual[ExpAct.ZeroNO2].HasValidValues)
      {
        calibrationTestData.ZeroTestCalibrationGasNO2 = calibrationGas;
        calibrationTestData.ZeroTestMeasuredNO2 = expectedAndActual[ExpAct.ZeroNO2].Actual;
        m_enteredItems.Add("ZeroNO2");
      }

      if (expectedAndActual[ExpAct.SpanO2].HasValidValues)
      {
        calibrationTestData.SpanTestCalibrationGasO2 = calibrationGas;
        calibrationTestData.SpanTestMeasuredO2 = expectedAndActual[ExpAct.SpanO2].Actual;
        m_enteredItems.Add("SpanO2");
      }

      if (expectedAndActual[ExpAct.SpanCO].HasValidValues)
      {
        calibrationTestData.SpanTestCalibrationGasCO = calibrationGas;
        calibrationTestData.SpanTestMeasuredCO = expectedAndActual[ExpAct.SpanCO].Actual;
        m_enteredItems.Add("SpanCO");
      }

      if (expectedAndActual[ExpAct.SpanNO].HasValidValues)
      {
        calibrationTestData.SpanTestCalibrationGasNO = calibrationGas;
        calibrationTestData.SpanTestMeasuredNO = expectedAndActual[ExpAct.SpanNO].Actual;
        m_enteredItems.Add("SpanNO");
      }

      if (expectedAndActual[ExpAct.SpanNO2].HasValidValues)
      {
        calibrationTestData.SpanTestCalibrationGasNO2 = calibrationGas;
        calibrationTestData.SpanTestMeasuredNO2 = expectedAndActual[ExpAct.SpanNO2].Actual;
        m_enteredItems.Add("SpanNO2");
      }

      if (expectedAndActual[ExpAct.InterferenceO2].HasValidValues)
      {
        calibrationTestData.InterferenceTestCalibrationGasO2 = calibrationGas;
        calibrationTestData.InterferenceTestMeasuredO2 = expectedAndActual[ExpAct.InterferenceO2].Actual;
        m_enteredItems.Add("InterferenceO2");
      }

      if (expectedAndActual[ExpAct.InterferenceCO].HasValidValues)
      {
        calibrationTestData.InterferenceTestCalibrationGasCO = calibrationGas;
        calibrationTestData.InterferenceTestMeasuredCO = expectedAndActual[ExpAct.InterferenceCO].Actual;
        m_enteredItems.Add("InterferenceCO");
      }

      if (expectedAndActual[ExpAct.InterferenceNO].HasValidValues)
      {
        calibrationTestData.InterferenceTestCalibrationGasNO = calibrationGas;
        calibrationTestData.InterferenceTestMeasuredNO = expectedAndActual[ExpAct.InterferenceNO].Actual;
        m_enteredItems.Add("InterferenceNO");
      }

      if (expectedAndActual[ExpAct.InterferenceNO2].HasValidValues)
      {
        calibrationTestData.InterferenceTestCalibrationGasNO2 = calibrationGas;
        calibrationTestData.InterferenceTestMeasuredNO2 = expectedAndActual[ExpAct.InterferenceNO2].Actual;
        m_enteredItems.Add("InterferenceNO2");
      }

      // The start time is the local time at which OK was accepted, and the serial number is the
      // combo text as typed or chosen.
      calibrationTestData.MeasureData.StartTime = System.DateTime.Now;
      calibrationTestData.MeasureData.SerialNumber = m_comboSerialNumber.Text;
    }
  }
}
