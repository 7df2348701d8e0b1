using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using System.Resources;

using Obbera.Base;
using DalmeRex;
using Obbera.UI;
using Obbera.UI.Controls;

namespace Obbera.Modul.Obbera324.TabPagesConfig
{
  class TabPagePrintText : TabPageConfig
  {
    ResourceManager m_rm = null;   // Ressource manager zum Laden der Texte
    Database m_database = null;    // Instanz für den Datenbank-Lese-/Schreibzugriff

    bool m_bConnected = false;     // Besteht eine Verbindung zum Instrument?

    TEntryMask m_entryPrint = null;
    bool m_bIsReadingText = false;   // Flag ob der Text aktuell eingelesen wird

    public TabPagePrintText(ResourceManager rm, Database database)
    {
      // Übergabeparameter zwischenspeichern
      m_rm = rm;
      m_database = database;
      m_bIsReadingText = false;

      // Text für das Tab setzen
      base.Text = Localize.GetText(m_rm, "Tab.PrintText.Text");
    }

    public override void Init(ElnoRex.Obbera350_2010.Obbera324 obbera324)
    {
      // Instrument ebenfalls zwischenspeichern
      this.Device = obbera324;

      // Eventhandler anmelden, um beim Seitenwechsel die Daten neu einzulesen
      this.TabControl.SelectedTabChanged += new SelectedTabChangedEventHandler(OnSelectedTabChanged);

      // In dieser Seite ein AutoScroll zulassen, damit bei entsprechender Fenstergröße die vertikale Scrollbar angezeigt wird
      TabPage.AutoScroll = true;

      // Editfeld für den Druckertext anlegen
      m_entryPrint = new TEntryMask();
      m_entryPrint.Left = 10;
      m_entryPrint.Top = 20;
      // Edits raise OnValuesChanged only outside a read.
      m_entryPrint.TextChanged += OnTextChanged;
      TabPage.Controls.Add(m_entryPrint);

      TabPage.Resize += OnResizePage;

      // Standardmäßig nicht verbunden
      Connected = false;   // Dieser Aufruf hat zusätzlich den Seiteninhalt gelesen
    }

    private void OnResizePage(Object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Setting the state also rereads the page, but only when this page is selected.
    /// </summary>
    public override bool Connected
    {
      set
      {
        m_bConnected = value;

        // Seite sichtbar machen, wenn Verbindung zum Gerät steht
        base.Visible = value;

        // Aktuelle Daten einlesen
        ReadActualData();
      }
    }

    private void ReadActualData()
    {
      // Cleared before the connection check, so a disconnected or unselected page shows no lines,
      // and a reread does not add its lines twice.
      m_entryPrint.Clear();
      
      // Nur verbundene Geräte erlauben das Einlesen der Werte
      if (!m_bConnected || !Selected)
        return;

      // Suppresses change notifications while Fill writes the device text into the fields, so
      // loading is not reported as a user edit.
      m_bIsReadingText = true;

      try
      {
        // Druckertext einlesen:  max. 3 Druckzeilen + Footer
        int zahl = Device.Printer.GetPrintTextNumber();
        // A count above four is treated as never configured and leaves the page empty. This return
        // skips the reset of the reading flag further down.
        if (zahl > 4)  // Wurde noch nie so konfiguriert
          return;

        FieldList texte = new FieldList();
        // Field names "PrintLine0" to "PrintLine3" must match the names Apply reads back.
        for (int i = 0; i < zahl; i++)
        {
          texte.AddField("PrintLine" + i.ToString(), Device.Printer.GetPrintText(i));
          // Indices 0 to 2 are shown as print lines 1 to 3, and index 3 is the footer.
          if (i < 3)
            m_entryPrint.AddLineText(Localize.GetText(m_rm, "Label.PrintLine.Text") + " " + (i + 1).ToString(), "PrintLine" + i.ToString(), 200, 24);
          else
            m_entryPrint.AddLineText(Localize.GetText(m_rm, "Label.Footer.Text"), "PrintLine" + i.ToString(), 200, 24);
        }
        
        m_entryPrint.Fill(texte);
      }
      catch (ElnoRex.DeviceException e)
      {
        Obbera.UI.Errors.Error.showErrorText(m_rm, 29003, e.Message);
      }

      m_bIsReadingText = false;
    }

    private void OnTextChanged(Object sender, EventArgs e)
    {
      if (!m_bIsReadingText)
        OnValuesChanged();
    }

    public override bool Apply()
    {
      bool bOK = true;
      FieldList vText = new FieldList();
      m_entryPrint.Read(vText);

      // A page that holds no lines (never read, or cleared since) keeps the instrument's texts.
      if (vText.Count == 0)
        return bOK;

      try
      {
        // All four slots are written whatever count the device reported on the last read.
        Device.Printer.SetPrintText(0, vText.GetField("PrintLine0"));
        Device.Printer.SetPrintText(1, vText.GetField("PrintLine1"));
        Device.Printer.SetPrintText(2, vText.GetField("PrintLine2"));
        Device.Printer.SetPrintText(3, vText.GetField("PrintLine3"));
      }
      catch (ElnoRex.DeviceException e)
      {
        // Any device error makes Apply report failure to the caller.
        bOK = false;
        Obbera.UI.Errors.Error.showErrorText(m_rm, 29004, e.Message);
      }

      return bOK;
    }

    private void OnSelectedTabChanged(Object sender, SelectedTabChangedEventArgs e)
    {
      // Tab changes are ignored while selection is disabled.
      if (!EnableSelect)
        return;
      // tabPage ist _diese_ Seite?  Daten neu laden
      if ((e.Tab == this) && m_bConnected)
      {
        // Aktuelle Daten einlesen (nicht anwenden)
        ReadActualData();
      }
    }

  }
}
