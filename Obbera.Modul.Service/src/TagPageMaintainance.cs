/*
 * Provides the maintenance tab of the service configuration, which compacts the open database on
 * request. The constructor only sets the tab title. Init, called later, places an info box naming
 * the database file and, 20 pixels below it, the compact button. The button's click handler runs
 * the command and reports success or failure in a message box.
 */
using System;
using System.Data.Common;
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI.Errors;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: maintenance of the database (compacting the file).
  /// </summary>
  internal class TagPageMaintainance : TabPageConfigure
  {
    ResourceManager m_rm;
    Database m_database;

    public TagPageMaintainance(ResourceManager rm, Database database)
    {
      m_rm = rm;
      m_database = database;
      Text = Localize.GetText(m_rm, "Tab.Maintainance.Text");
    }

    public override void Init()
    {
      TInfoBox info = new TInfoBox(Localize.GetText(m_rm, "Infobox.Maintainance.Text") + Environment.NewLine + m_database.FileName, 10, 10, 400, 60);
      TabPage.Controls.Add(info);
      TButtonX buttonCompact = new TButtonX(m_rm, "CompactDatabase");
      buttonCompact.Left = 10;
      buttonCompact.Top = info.Bottom + 20;
      buttonCompact.Click += OnCompactClick;
      TabPage.Controls.Add(buttonCompact);
    }

    void OnCompactClick(object sender, EventArgs e)
    {
      // The command is created on the connection the rest of the program uses, and it is disposed
      // when the block ends, also after a failure.
      using (DbCommand command = m_database.Connection.CreateCommand())
      {
        command.CommandText = "VACUUM";
        try
        {
          command.ExecuteNonQuery();
        }
        catch (DbException ex)
        {
          // On a database error the message carries the exception's text and the method returns
          // early, so message 19002 appears only when the command has completed.
          Error.showErrorText(m_rm, 19003, ex.Message);
          return;
        }
      }
      Error.showInfo(m_rm, 19002);
    }
  }
}
