/*
 * Base for configuration pages built from one entry mask. A subclass's AddLines calls the Add
 * helpers; each adds a mask line and records a Setting that pairs the line's name with a getter
 * and a setter on Config. Init builds the mask, calls AddLines, fills the mask from the getters
 * and keeps those values in m_listInit. Apply sends each value read back to its setter. It
 * compares lines flagged for restart against their last applied value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using Obbera.Base;
using DalmeRex;
using Obbera.UI.Controls;
using Obbera.UI.Errors;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// A configuration page whose settings are lines of one entry mask: each line reads its value
  /// from DalmeRex.Config on Init and writes it back on Apply. An entry that fails its check makes
  /// Apply fail with message 19001; a changed line marked so asks for a restart.
  /// </summary>
  internal abstract class TabPageConfigureMask : TabPageConfigure
  {
    protected ResourceManager m_rm;
    protected Database m_database;
    protected Config m_config;
    protected TEntryMask m_entryMask;
    /// <summary>
    /// Set by any text change in the mask and cleared only after a successful Apply; while it is
    /// false, Apply writes nothing.
    /// </summary>
    bool m_bDirty;
    /// <summary>
    /// Each line's value as last filled or applied; the restart check compares against it.
    /// </summary>
    FieldList m_listInit;

    class Setting
    {
      public string Name;
      public Func<string> Get;
      public Action<string> Set;
      public bool Restart;
    }
    /// <summary>
    /// Filled in the order AddLines adds lines; Init and Apply both walk it in that order.
    /// </summary>
    List<Setting> m_settings = new List<Setting>();

    protected TabPageConfigureMask(ResourceManager rm, Database database, string textKey)
    {
      m_rm = rm;
      m_database = database;
      // Each page has its own Config over the shared database.
      m_config = new Config(database);
      Text = Localize.GetText(m_rm, textKey);
    }

    // Adds the page's lines (through the Add* methods).
    protected abstract void AddLines();

    public override void Init()
    {
      m_entryMask = new TEntryMask();
      m_entryMask.Location = new Point(10, 10);
      TabPage.AutoScroll = true;
      TabPage.Controls.Add(m_entryMask);
      // AddLines must run after the mask exists, since the helpers add lines to it, and before the
      // fill below, which reads m_settings.
      AddLines();
      m_listInit = new FieldList();
      foreach (Setting setting in m_settings)
        m_listInit.AddField(setting.Name, setting.Get());
      m_entryMask.Fill(m_listInit);
      // Subscribed after Fill, so filling in the initial values does not mark the page dirty.
      m_entryMask.TextChanged += OnTextChanged;
    }

    void OnTextChanged(object sender, EventArgs e)
    {
      m_bDirty = true;
      OnDirty();
    }

    public override ApplyResult Apply()
    {
      if (!m_bDirty)
        return ApplyResult.OK;
      // Nothing is written when the check fails, and the dirty flag stays set so a later Apply
      // tries again.
      if (!m_entryMask.Check())
      {
        Error.showError(m_rm, 19001);
        return ApplyResult.Failed;
      }
      FieldList list = new FieldList();
      m_entryMask.Read(list);
      ApplyResult result = ApplyResult.OK;
      foreach (Setting setting in m_settings)
      {
        // A name the mask did not return is skipped and keeps its stored value.
        if (!list.IsAvailable(setting.Name))
          continue;
        string value = list.GetField(setting.Name);
        // For example, a language filled as de and applied as fr gives RestartRequired; applying
        // fr again later does not, because m_listInit is updated below.
        if (setting.Restart && value != m_listInit.GetField(setting.Name))
          result = ApplyResult.RestartRequired;
        setting.Set(value);
        m_listInit.SetField(setting.Name, value);
      }
      m_bDirty = false;
      return result;
    }

    #region lines
    protected void AddCheck(string labelKey, string name, Func<bool> get, Action<bool> set)
    {
      m_entryMask.AddLineCheckBox(Localize.GetText(m_rm, labelKey), name, 300, null, false);
      // Check boxes carry "1" or "0"; any other value is set as false.
      m_settings.Add(new Setting { Name = name, Get = () => get() ? "1" : "0", Set = v => set(v == "1") });
    }

    protected void AddText(string labelKey, string name, Func<string> get, Action<string> set, TEntryMaskFilter filter = TEntryMaskFilter.FilterNone, bool mandatory = false)
    {
      m_entryMask.AddLineText(Localize.GetText(m_rm, labelKey), name, 250, 255, filter, mandatory);
      m_settings.Add(new Setting { Name = name, Get = get, Set = set });
    }

    // A choice among values (key: stored value, value: resource key of its text).
    protected void AddChoice(string labelKey, string name, FieldList values, Func<string> get, Action<string> set, bool restart = false)
    {
      FieldList texts = new FieldList();
      for (int i = 0; i < values.Count; i++)
        texts.AddField(values.GetFieldName(i), Localize.GetText(m_rm, values.GetField(i)));
      // The combo shows each value's translated text against its stored key.
      m_entryMask.AddLineComboTranslate(Localize.GetText(m_rm, labelKey), name, 250, 255, texts, string.Empty);
      m_settings.Add(new Setting { Name = name, Get = get, Set = set, Restart = restart });
    }

    // Values "0" … of a unit setting, each shown as the resource text Unit.<kind>.<value>.
    protected void AddUnit(string kind, int count, Func<string> get, Action<string> set)
    {
      FieldList values = new FieldList();
      // For example, kind Temperature with count 3 gives values 0, 1 and 2, with texts
      // Unit.Temperature.0 to Unit.Temperature.2, on the line PreferedTemperature.
      for (int i = 0; i < count; i++)
        values.AddField(i.ToString(), "Unit." + kind + "." + i);
      AddChoice("Label.Prefered" + kind + ".Text", "Prefered" + kind, values, get, set);
    }

    protected void AddNumber(string labelKey, string name, int minimum, int maximum, Func<string> get, Action<string> set)
    {
      // The mask line allows minimum to maximum; the value passes to and from Config as a string.
      m_entryMask.AddLineNumericUpDown(Localize.GetText(m_rm, labelKey), name, 100, minimum, maximum);
      m_settings.Add(new Setting { Name = name, Get = get, Set = set });
    }
    #endregion
  }
}
