/*
 * Writes the default start-page favorites into the configuration database as numbered slots, each
 * a pair of stored values holding a module number and a localized caption. SetDefault picks the
 * slot layout by program type. The fixed layouts use literal slot numbers, while the Obbera_350
 * layout counts slots as it goes, so skipped devices leave no gaps; the EasyHeat layout is handed
 * to SetInitialPageEasyheat. That method collects candidate pressure and flue-gas entries from the
 * two AddPotential helpers, assigns them slots within 3 to 8 and blanks the slots left over. Every
 * slot goes through AddFavoriteConfig, and SetDefault ends by setting the Favorites flag to 1,
 * which InitialPage.Activate checks before calling it again.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using Obbera.Base;
using DalmeRex;

namespace Obbera.Modul.Service
{
  internal class InitStartPage
  {
    /// <summary>
    /// Laden der Favoriten-Defaulteinstellungen
    /// </summary>
    public static void SetDefault(ProgramType programType, Database database, ResourceManager rm)
    {
      // One Config over the given database serves every slot write below and the final Favorites
      // flag.
      Config config = new Config(database);

      // A program type without a case here writes no slots, but the Favorites flag below is still
      // set.
      switch (programType)
      {
        case ProgramType.EasyHeat:
          SetInitialPageEasyheat(rm, config);
          break;
        case ProgramType.Obbera_560:
          AddFavoriteConfig(config, 1, (int)ModulIndex.SearchCustomerSS, Localize.GetText(rm, "Modul.SearchCustomer.Text"));
          AddFavoriteConfig(config, 2, (int)ModulIndex.Easyheat_SearchMeasurement, Localize.GetText(rm, "Modul.SearchMeasurement.Text"));
          AddFavoriteConfig(config, 3, (int)ModulIndex.T560_ReadObbera560, Localize.GetText(rm, "Modul.ReadObbera560.Text"));
          AddFavoriteConfig(config, 4, (int)ModulIndex.T560_OnlineObbera560, Localize.GetText(rm, "Modul.OnlineObbera560.Text"));
          AddFavoriteConfig(config, 5, (int)ModulIndex.T560_ConfigureObbera560, Localize.GetText(rm, "Modul.ConfigureObbera560.Text"));
          AddFavoriteConfig(config, 6, (int)ModulIndex.T560_MeasurementPointsRefrigerantStock, Localize.GetText(rm, "Modul.RefrigerantStock.Text"));
          AddFavoriteConfig(config, 7, (int)ModulIndex.T560_MeasurementPointsRefrigerantConsumption, Localize.GetText(rm, "Modul.RefrigerantConsumption.Text"));
          AddFavoriteConfig(config, 8, (int)ModulIndex.Configure, Localize.GetText(rm, "Modul.Configure.Text"));
          break;
        case ProgramType.Obbera_350:
          // This flag is true only when all three device flags are on. In that case the online 335
          // entry and every configure entry are left out: 330 adds only its read entry, while 350
          // and 350_2010 add read and online, giving seven slots in all.
          bool bIsOnlyObbera350_2010 = false;
          if ((true == config.IsObbera330) && (true == config.IsObbera350) && (true == config.IsObbera350_2010))
          {
            bIsOnlyObbera350_2010 = true;
          }
          // This is the running slot number. Each added entry takes the current value and then
          // advances it. Example: with only IsObbera350 set, slots 1 and 2 hold the searches and
          // slots 3 to 5 hold read, online and configure 350.
          int iCountFavorites = 1;

          AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.SearchCustomerSS, Localize.GetText(rm, "Modul.SearchCustomerSS.Text"));
          ++iCountFavorites;

          AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_SearchMeasurement, Localize.GetText(rm, "Modul.SearchMeasurement.Text"));
          ++iCountFavorites;

          if (true == config.IsObbera330)
          {
            AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_ReadObbera330, Localize.GetText(rm, "Modul.ReadObbera335.Text"));
            ++iCountFavorites;
            if (false == bIsOnlyObbera350_2010)
            {
              AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_OnlineObbera335, Localize.GetText(rm, "Modul.OnlineObbera335.Text"));
              ++iCountFavorites;
              AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.EasyHeat_Config_330, Localize.GetText(rm, "Modul.ConfigureObbera335.Text"));
              ++iCountFavorites;
            }
          }

          if (true == config.IsObbera350)
          {
            AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_ReadObbera350, Localize.GetText(rm, "Modul.ReadObbera350.Text"));
            ++iCountFavorites;
            AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_OnlineObbera350, Localize.GetText(rm, "Modul.OnlineObbera350.Text"));
            ++iCountFavorites;
            if (false == bIsOnlyObbera350_2010)
            {
              AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_ConfigureObbera350, Localize.GetText(rm, "Modul.ConfigureObbera350.Text"));
              ++iCountFavorites;
            }
          }

          if (true == config.IsObbera350_2010)
          {
            AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_ReadObbera350_2010, Localize.GetText(rm, "Modul.ReadObbera350_2010.Text"));
            ++iCountFavorites;
            AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_OnlineObbera350_2010, Localize.GetText(rm, "Modul.OnlineObbera350_2010.Text"));
            ++iCountFavorites;
            if (false == bIsOnlyObbera350_2010)
            {
              AddFavoriteConfig(config, iCountFavorites, (int)ModulIndex.Easyheat_ConfigureObbera350_2010, Localize.GetText(rm, "Modul.ConfigureObbera350_2010.Text"));
              ++iCountFavorites;
            }
          }
          break;
        case ProgramType.Logger:
          // With the logger flag set, five slots are written; without it, only search measurement
          // and configuration are written, in slots 1 and 2.
          if (config.IsLogger)
          {
            AddFavoriteConfig(config, 1, (int)ModulIndex.Easyheat_ReadLogger, rm.GetString("Modul.ReadLogger.Text"));
            AddFavoriteConfig(config, 2, (int)ModulIndex.SearchCustomerSS, Localize.GetText(rm, "Modul.SearchCustomer.Text"));
            AddFavoriteConfig(config, 3, (int)ModulIndex.T300_ManageForms, Localize.GetText(rm, "Modul.ManageForms.Text"));
            AddFavoriteConfig(config, 4, (int)ModulIndex.Easyheat_SearchMeasurement, rm.GetString("Modul.SearchMeasurement.Text"));
            AddFavoriteConfig(config, 5, (int)ModulIndex.Configure, rm.GetString("Modul.ConfigureEM.Text"));
          }
          else
          {
            AddFavoriteConfig(config, 1, (int)ModulIndex.Easyheat_SearchMeasurement, rm.GetString("Modul.SearchMeasurement.Text"));
            AddFavoriteConfig(config, 2, (int)ModulIndex.Configure, rm.GetString("Modul.ConfigureEM.Text"));
          }
          break;
      }

      // Favoriten sind nun vorbereitet...
      config.setValue("Favorites", "1");
    }

    /// <summary>
    /// Slots 1 and 2 hold the two search modules. Slots 3 to lastFavoriteIndex are shared: pressure
    /// entries come first, up to numberReservedPressure, and flue-gas entries fill the rest.
    /// </summary>
    private static void SetInitialPageEasyheat(ResourceManager rm, DalmeRex.Config config)
    {
      AddFavoriteConfig(config, 1, (int)ModulIndex.SearchCustomerSS, Localize.GetText(rm, "Modul.SearchCustomer.Text"));
      AddFavoriteConfig(config, 2, (int)ModulIndex.Easyheat_SearchMeasurement, Localize.GetText(rm, "Modul.SearchMeasurement.Text"));

      int index = 3;
      int lastFavoriteIndex = 8;
      // By default pressure entries may use slots 3 to 5, which keeps slots 6 to 8 for up to three
      // flue-gas entries.
      int numberReservedPressure = 5;
      List<InitialPageEntry> fluegasAnalyzers = AddPotentialFluegasAnalyzers(rm, config);
      List<InitialPageEntry> pressureAnalyzers = AddPotentialPressureAnalyzers(rm, config);
      // With fewer than three flue-gas entries, the pressure limit rises so that exactly the
      // flue-gas count stays free. One flue-gas entry gives a limit of 7; none gives 8.
      if (fluegasAnalyzers.Count < 3)
      {
        // flue gas: less than 3 analyzers so 'free' reserved slots can be used by pressure analyzers
        numberReservedPressure = 8 - fluegasAnalyzers.Count;
      }

      // Either condition ends the loop, and index carries on into the flue-gas loop. Example: four
      // pressure entries and one flue-gas entry give pressure slots 3 to 6 and flue-gas slot 7.
      for (int i = 0; i < pressureAnalyzers.Count && index <= numberReservedPressure; i++, index++)
      {
        // InitialPageEntry is a struct, so the list indexer returns a copy. The changed copy must
        // be written back, or the slot number is lost.
        InitialPageEntry entry = pressureAnalyzers[i];
        entry.index = index;
        pressureAnalyzers[i] = entry;
      }
      // Flue-gas entries take the next free slots up to 8. Example: with five pressure and four
      // flue-gas entries, pressure gets 3 to 5 and flue-gas gets 6 to 8; the fourth flue-gas entry
      // and the last two pressure entries keep index -1.
      for (int i = 0; i < fluegasAnalyzers.Count && index <= lastFavoriteIndex; i++, index++)
      {
        InitialPageEntry entry = fluegasAnalyzers[i];
        entry.index = index;
        fluegasAnalyzers[i] = entry;
      }

      foreach (InitialPageEntry entry in pressureAnalyzers)
      {
        // Entries that got no slot still hold the constructor's -1 and are not written.
        if (entry.index > 0)
        {
          AddFavoriteConfig(config, entry);
        }
      }
      foreach (InitialPageEntry entry in fluegasAnalyzers)
      {
        if (entry.index > 0)
        {
          AddFavoriteConfig(config, entry);
        }
      }

      // Slots left up to 8 are written with module 0 and an empty caption, overwriting whatever
      // was stored there before. InitialPage.Activate skips slots whose module is 0.
      for (; index <= lastFavoriteIndex; index++)
      {
        AddFavoriteConfig(config, index, 0, "");
      }
    }

    /// <summary>
    /// Returns read entries for each present pressure tester in the order 324, 312, 314, then
    /// configure entries for 324 and 312. Entries near the end of this order are the first to lose
    /// out when slots run short.
    /// </summary>
    private static List<InitialPageEntry> AddPotentialPressureAnalyzers(ResourceManager rm, Config config)
    {
      List<InitialPageEntry> pressureEntries = new List<InitialPageEntry>();
      // Drucktester 324
      if (config.IsObbera324)
      {
        pressureEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Messwerte_324, Localize.GetText(rm, "Modul.ReadObbera324.Text")));
      }
      // Drucktester 312
      if (config.IsObbera312)
      {
        pressureEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Messwerte_312, Localize.GetText(rm, "Modul.ReadObbera312.Text")));
      }
      // Drucktester 314
      if (config.IsObbera314)
      {
        pressureEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Messwerte_314, Localize.GetText(rm, "Modul.ReadObbera314.Text")));
      }
      // Konfiguration 324
      if (config.IsObbera324)
      {
        pressureEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Config_324, Localize.GetText(rm, "Modul.ConfigureObbera324.Text")));
      }
      // Konfiguration 312
      if (config.IsObbera312)
      {
        pressureEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Config_312, Localize.GetText(rm, "Modul.ConfigureObbera312.Text")));
      }
      return pressureEntries;
    }

    /// <summary>
    /// Returns read entries first, then configure entries, then the 330_380 configure entry and the
    /// heating-check entry. The 300_2018 and 330_380 entries need both their present flag and their
    /// allowed flag.
    /// </summary>
    private static List<InitialPageEntry> AddPotentialFluegasAnalyzers(ResourceManager rm, Config config)
    {
      List<InitialPageEntry> fluegasEntries = new List<InitialPageEntry>();

      // Abgasgerät 300 2018
      if (config.IsObbera300_2018 && config.IsObbera300_2018_Allowed)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Messwerte_300_2018, Localize.GetText(rm, "Modul.ReadObbera300_2018.Text")));
      }

      // Abgasmessgerät 330i
      if (config.IsObbera330)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.Easyheat_ReadObbera330, Localize.GetText(rm, "Modul.ReadObbera330.Text")));
      }

      // Abgasmessgerät 320
      if (config.IsObbera320)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.Easyheat_Messwerte_320, Localize.GetText(rm, "Modul.ReadObbera320.Text")));
      }

      // Abgas 300 2018
      if (config.IsObbera300_2018_Allowed && config.IsObbera300_2018)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Config_300_2018, Localize.GetText(rm, "Modul.ConfigureObbera300_2018.Text")));
      }
      
      // Abgasmessung 330i
      if (config.IsObbera330)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Config_330, Localize.GetText(rm, "Modul.ConfigureObbera330.Text")));
      }

      // Abgasmessung 320
      if (config.IsObbera320)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.Easyheat_ConfigObbera320, Localize.GetText(rm, "Modul.ConfigureObbera320.Text")));
      }

      if (config.IsObbera330_380_Allowed && config.IsObbera330_380)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.EasyHeat_Config_330_380, Localize.GetText(rm, "Modul.ConfigureObbera330_380.Text")));
      }

      if (config.HasHeizungscheck)
      {
        fluegasEntries.Add(new InitialPageEntry(ModulIndex.UrlHeatingCheck, Localize.GetText(rm, "Modul.Heatingcheck.Text")));
      }
      return fluegasEntries;
    }

    /// <summary>
    /// Stores the module number under FavoriteIndexN and the caption under FavoriteDescriptionN;
    /// slot 3, for example, uses FavoriteIndex3 and FavoriteDescription3. These are the keys
    /// InitialPage.Activate reads back.
    /// </summary>
    private static void AddFavoriteConfig(Config config, int iIndex, int iModulIndex, String strDescription)
    {
      config.setValue("FavoriteIndex" + iIndex, iModulIndex.ToString());
      config.setValue("FavoriteDescription" + iIndex, strDescription);
    }

    /// <summary>
    /// Writes the entry to the slot number that SetInitialPageEasyheat assigned to it.
    /// </summary>
    private static void AddFavoriteConfig(Config config, InitialPageEntry entry)
    {
      AddFavoriteConfig(config, entry.index, entry.modulIndexInt, entry.strDescription);
    }
  }
}
