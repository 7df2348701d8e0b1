using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base;

[assembly: InternalsVisibleTo("Obbera.Tests")]

namespace Obbera
{
  /// <summary>
  /// The program's start: reads Obbera.exe.config, opens the database (created from the schema
  /// on first start) and shows the main window.
  /// </summary>
  public static class Program
  {
    // The edition and rights that show the most modules of the program.
    public const ProgramType DEFAULT_PROGRAM_TYPE = ProgramType.EasyHeat;
    public const UserRights DEFAULT_USER_RIGHTS = UserRights.ShowData | UserRights.Data | UserRights.READ
      | UserRights.ReadInstruments | UserRights.Installer | UserRights.CanIndirectlyGetMinMax;

    [STAThread]
    public static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      using (Database database = new Database(DatabaseFile))
      {
        // The language chosen in the configuration (none: the system's).
        string language = new Config(database).Language;
        if (language.Length > 0)
          Localize.Language = new System.Globalization.CultureInfo(language);
        Application.Run(new MainWindow(database, ProgramTypeSetting, UserRightsSetting));
      }
    }

    public static string DatabaseFile
    {
      get
      {
        string file = ConfigurationManager.AppSettings["Database"];
        if (string.IsNullOrEmpty(file))
          file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obbera", "Obbera.db");
        return file;
      }
    }

    public static ProgramType ProgramTypeSetting
    {
      get { return ReadEnum(ConfigurationManager.AppSettings["ProgramType"], DEFAULT_PROGRAM_TYPE); }
    }

    public static UserRights UserRightsSetting
    {
      get { return ReadEnum(ConfigurationManager.AppSettings["UserRights"], DEFAULT_USER_RIGHTS); }
    }

    private static T ReadEnum<T>(string value, T defaultValue) where T : struct
    {
      T result;
      if (string.IsNullOrEmpty(value) || !Enum.TryParse(value, false, out result))
        return defaultValue;
      return result;
    }
  }
}
