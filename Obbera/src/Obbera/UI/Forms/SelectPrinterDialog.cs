/*
 * Fills a fixed drop-down list with the installed printer names, preselects the system's default
 * printer and closes with DialogResult.OK once a printer is chosen. SelectedPrinter reads the
 * choice straight from the combo box.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.UI.Forms
{
  /// <summary>
  /// Chooses one of the installed printers, the default printer first chosen.
  /// </summary>
  public class SelectPrinterDialog : Form
  {
    private readonly ComboBox m_comboPrinter;

    public SelectPrinterDialog()
    {
      ResourceManager rm = new ResourceManager("Obbera.Modul.HeatingSystem.ModulHeatingSystem", GetType().Assembly);
      Text = Localize.GetText(rm, "SelectPrinter.Title");
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(400, 100);

      TLabel labelPrinter = new TLabel(Localize.GetText(rm, "SelectPrinter.Printer"), 10, 14);
      Controls.Add(labelPrinter);
      m_comboPrinter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 10), Width = 270 };
      foreach (string printer in PrinterSettings.InstalledPrinters)
        m_comboPrinter.Items.Add(printer);
      // A new PrinterSettings names the default printer. If that name is not in the list, nothing
      // is selected and the first printer is taken instead; with no printers at all the selection
      // stays empty.
      m_comboPrinter.SelectedItem = new PrinterSettings().PrinterName;
      if (m_comboPrinter.SelectedIndex < 0 && m_comboPrinter.Items.Count > 0)
        m_comboPrinter.SelectedIndex = 0;
      Controls.Add(m_comboPrinter);

      AcceptButton = DialogButtons.Add(this, rm, OnOK);
    }

    public string SelectedPrinter
    {
      get { return m_comboPrinter.SelectedItem as string; }
    }

    private void OnOK(object sender, EventArgs e)
    {
      // With no printer selected, OK does nothing and the dialog stays open.
      if (SelectedPrinter == null)
        return;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
