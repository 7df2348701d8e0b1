using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using DalmeRex;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using Obbera.UI.Forms;

// Error.Show is one static hook: tests that answer message boxes must not run at the same time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Obbera.Tests
{
  /// <summary>
  /// A fresh database in its own folder, and the message boxes of Obbera.UI.Errors.Error
  /// answered by the test instead of a user.
  /// </summary>
  public sealed class TestEnvironment : IDisposable
  {
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "ObberaTest" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Messages = new List<string>();
    public DialogResult Answer = DialogResult.Yes;
    private readonly List<IDisposable> m_open = new List<IDisposable>();

    public TestEnvironment()
    {
      Directory.CreateDirectory(Folder);
      Error.Show = (owner, text, caption, buttons, icon) => { Messages.Add(text); return Answer; };
    }

    public string DatabaseFile
    {
      get { return Path.Combine(Folder, "Obbera.db"); }
    }

    public Database OpenDatabase()
    {
      Database database = new Database(DatabaseFile);
      m_open.Add(database);
      return database;
    }

    // Runs the window's message loop until the condition holds or the time is up.
    public static bool WaitFor(Func<bool> condition, int milliseconds)
    {
      DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
      while (!condition() && DateTime.Now < end)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(20);
      }
      return condition();
    }

    // Clicks OK in the first dialog of that type that opens while the action runs, after the
    // choice (if any) is made in it.
    public static void WithDialog<T>(Action action, Action<T> choose = null) where T : Form
    {
      using (Timer timer = new Timer { Interval = 50 })
      {
        timer.Tick += (sender, e) =>
        {
          T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
          if (null == dialog)
            return;
          timer.Stop();
          choose?.Invoke(dialog);
          All<TButtonX>(dialog).Single(b => b.Text == "OK").PerformClick();
        };
        timer.Start();
        action();
      }
    }

    // The search dialog's first row.
    public static void ChooseTheFirstListed(SearchLocationDialog dialog)
    {
      All<TDataList>(dialog).Single().Items[0].Selected = true;
    }

    // The controls of that type in the control, at any depth.
    public static IEnumerable<T> All<T>(Control parent) where T : Control
    {
      foreach (Control child in parent.Controls)
      {
        if (child is T)
          yield return (T)child;
        foreach (T inner in All<T>(child))
          yield return inner;
      }
    }

    // The rows of the query, each as its values joined by "|".
    public static List<string> Query(Database database, string sql)
    {
      List<string> rows = new List<string>();
      using (DbCommand command = database.Connection.CreateCommand())
      {
        command.CommandText = sql;
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? "" : reader.GetValue(i).ToString())));
        }
      }
      return rows;
    }

    public void Dispose()
    {
      foreach (IDisposable item in m_open)
        item.Dispose();
      try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
  }
}
