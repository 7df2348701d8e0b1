/*
 * Configuration tab with one check box for the automatic update check and an information box kept
 * at the bottom of the page. Init reads the current setting from Config, builds the controls and
 * hooks resizing. Changing the check box marks the page dirty and raises the base class's Dirty
 * event. Apply writes the check box state back to Config only when the page is dirty, and reports
 * OK whether or not it wrote anything.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Obbera.Base;
using DalmeRex;
using Obbera.UI.Controls;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid;

namespace Obbera.Modul.Service
{
  internal class TabPageAutoUpdate : TabPageConfigure
  {
    Database m_database;
    bool m_bDirty;
    ResourceManager m_rm;
    TCheckBox m_checkAutoUpdate;
    TInfoBox m_infoAutoUpdate;

    /// <summary>
    /// Only the tab caption is set here; the controls are created in Init.
    /// </summary>
    public TabPageAutoUpdate(ResourceManager rm, Database database)
    {
      m_bDirty = false;
      m_rm = rm;
      m_database = database;
      Text = Localize.GetText(m_rm, "Tab.AutoUpdate.Text");
    }

    /// Initialisieren der Seite
    public override void Init()
    {
      Config config = new Config(m_database);

			// Anlegen der Checkbox
			m_checkAutoUpdate = new TCheckBox();
			m_checkAutoUpdate.Left = 10;
			m_checkAutoUpdate.Top = 10;
			m_checkAutoUpdate.AutoSize = true;
			// The stored value is loaded before CheckedChanged is hooked, so loading it does not
			// mark the page dirty.
			m_checkAutoUpdate.Checked = config.AutoUpdateCheck;
      m_checkAutoUpdate.CheckedChanged += new EventHandler(OnTextChanged);
			m_checkAutoUpdate.Text = Localize.GetText( m_rm, "Label.AutoUpdate.Text" );
      TabPage.Controls.Add( m_checkAutoUpdate );

      m_infoAutoUpdate = new TInfoBox();
      m_infoAutoUpdate.Text = Localize.GetText(m_rm, "Infobox.AutoUpdate.Text");
      m_infoAutoUpdate.Left = 10;
      m_infoAutoUpdate.Height = 80;
      TabPage.Controls.Add(m_infoAutoUpdate);

      TabPage.Resize += new System.EventHandler(OnResize);

      // das erste Mal skalieren
      OnResize(this, EventArgs.Empty);
    }

    #region Behandlung der Aktionen
    private void OnResize(object sender, System.EventArgs e)
    {
      // Keeps the info box 90 px above the page bottom; with its height of 80, that leaves a 10 px
      // margin below it.
      m_infoAutoUpdate.Top = TabPage.Height - 90;
      m_infoAutoUpdate.Width = TabPage.Width - 24;
    }

    void OnTextChanged(object sender, System.EventArgs e)
		{
			// Any change counts as dirty, even a change back to the original state.
			m_bDirty = true;
			OnDirty();
		}
		#endregion Behandlung der Aktionen

		#region Verwaltung der Datensätze
    public override ApplyResult Apply()
		{
			// diese Seite des Tabs muss aktualisiert werden?
			if( true == m_bDirty )
			{
				// Only a dirty page writes to Config.
				Config config = new Config(m_database);
        config.AutoUpdateCheck = m_checkAutoUpdate.Checked;
			}
			return ApplyResult.OK;
		}
		#endregion Verwaltung der Datensätze
  }
}
