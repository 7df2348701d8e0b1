/*
 * Configuration page whose single line is the backup folder. Its button copies the database file
 * into the folder currently typed in, adding a date-and-time stamp to the file name. The folder is
 * written to the configuration right after a successful copy, as well as through the base page's
 * Apply.
 */
using System;
using System.IO;
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI.Errors;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: copies the database file into the folder the user picks (kept for the
  /// next backup).
  /// </summary>
  internal class TabPageBackup : TabPageConfigureMask
  {
    TButtonX m_buttonBackup;

    public TabPageBackup(ResourceManager rm, Database database) : base(rm, database, "Tab.Backup.Text")
    {
    }

    protected override void AddLines()
    {
      AddText("Label.BackupFolder.Text", "BackupFolder", () => m_config.BackupFolder, v => m_config.BackupFolder = v);
      m_buttonBackup = new TButtonX(m_rm, "Backup");
      m_buttonBackup.Left = 10;
      // Placed 20 pixels under the entry mask, which by now already holds the folder line added
      // above.
      m_buttonBackup.Top = m_entryMask.Bottom + 20;
      m_buttonBackup.Click += OnBackupClick;
      TabPage.Controls.Add(m_buttonBackup);
    }

    void OnBackupClick(object sender, EventArgs e)
    {
      FieldList list = new FieldList();
      // Reads the folder as typed, so a folder not yet applied can be used.
      m_entryMask.Read(list);
      string folder = list.GetField("BackupFolder");
      if (!Directory.Exists(folder))
      {
        Error.showErrorText(m_rm, 19007, folder);
        return;
      }
      // The date appears as yyyyMMdd and the time as HHmmss; for example, data.db copied at
      // 14:05:09 becomes data_<date>_140509.db. A copy made within the same second is overwritten.
      string file = Path.Combine(folder, Path.GetFileNameWithoutExtension(m_database.FileName) + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + Path.GetExtension(m_database.FileName));
      try
      {
        File.Copy(m_database.FileName, file, true);
      }
      catch (Exception ex)
      {
        // Any copy error shows the same message, 19007, as a missing folder, but carries the
        // exception's text.
        Error.showErrorText(m_rm, 19007, ex.Message);
        return;
      }
      m_config.BackupFolder = folder;
      Error.showInfoText(m_rm, 19008, file);
    }
  }
}
