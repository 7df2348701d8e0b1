/*
 * Defines the delegates the main window listens on and the abstract base of every module. A module
 * answers the main window's queries: whether it is shown for the edition and rights, its category,
 * name and index, its bitmaps and its enabled state. It gets the panel and database on Activate
 * and gives them back on Deactivate. It is told the actual customer, system and measurement
 * whenever any module changes them. Its protected raisers fire the events below and do nothing
 * while no handler is attached.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DalmeRex;
using Obbera.Base.Log;

namespace Obbera.Base
{
  public delegate void ModulHeaderEventHandler(object sender, string header);
  public delegate void LinkModulEventHandler(object sender, int modulIndex);
  /// <summary>
  /// The main window hides its progress bar when visible is false or maximum is not above zero, and
  /// it clamps actual into 0..maximum.
  /// </summary>
  public delegate void ProgressEventHandler(object sender, int actual, int maximum, bool visible);
  public delegate void StatusTextEventHandler(object sender, StatusTextEventArgs e);
  public delegate void CustomerChangedEventHandler(object sender, string customerID, string customerName);
  public delegate void IDChangedEventHandler(object sender, string id);
  public delegate void ModulStateChangedEventHandler(object sender, bool activated);

  /// <summary>
  /// The contract of a module: the main window creates one of each, asks ShowModul whether it is
  /// shown, lists it by category, name and bitmap, and calls Activate/Deactivate when the user
  /// switches. The raisers below tell the main window what the module wants.
  /// </summary>
  public abstract class Interface
  {
    public event ModulHeaderEventHandler ModulHeader;
    public event LinkModulEventHandler LinkModul;
    public event ProgressEventHandler Progress;
    public event StatusTextEventHandler StatusText;
    public event LogEvent LogMessage;
    public event CustomerChangedEventHandler CustomerChanged;
    public event IDChangedEventHandler SystemChanged;
    public event IDChangedEventHandler MeasurementChanged;
    public event IDChangedEventHandler TaskChanged;
    public event ModulStateChangedEventHandler ModulStateChanged;

    #region overridden by the modules
    /// <summary>
    /// Called once, right after the main window creates the instance. Returning false drops the
    /// module for the whole run, so it gets no events and no tree node.
    /// </summary>
    public abstract bool ShowModul(ProgramType programType, UserRights userRights, Config config);
    public abstract string GetCategory();
    public abstract string GetName();
    /// <summary>
    /// Shown as the tooltip of the module's tree node.
    /// </summary>
    public virtual string GetNameHelp()
    {
      return GetName();
    }
    /// <summary>
    /// Key of the module: the main window sorts by it, finds link targets by it, and uses its text
    /// as tree node key and image key.
    /// </summary>
    public abstract int GetIndex();
    public abstract Bitmap GetBitmap();
    /// <summary>
    /// The module tree shows this image.
    /// </summary>
    public virtual Bitmap GetSmallBitmap()
    {
      return GetBitmap();
    }
    /// <summary>
    /// False greys the tree node and makes clicks on it do nothing; the main window asks again
    /// after each change of customer, system or measurement.
    /// </summary>
    public virtual bool IsEnabled()
    {
      return true;
    }
    public virtual void Init()
    {
    }
    /// <summary>
    /// Receives, once at start-up, one info entry per admitted module in index order, including
    /// this module's own entry.
    /// </summary>
    public virtual void AllAvailableModuls(ArrayList arrayModuls)
    {
    }
    /// <summary>
    /// Before this call the panel is cleared and the header is preset to GetName; a module may
    /// replace the header through OnModulHeader.
    /// </summary>
    public abstract int Activate(Panel panel, Database database);
    /// <summary>
    /// Returning false keeps this module active: the main window then neither opens another module
    /// nor closes.
    /// </summary>
    public abstract bool Deactivate();
    /// <summary>
    /// Called on every admitted module, the raising one included, whenever any module reports a new
    /// customer.
    /// </summary>
    public virtual void SetActualCustomer(string actualID, string actualName)
    {
    }
    public virtual void SetActualSystem(string actualID)
    {
    }
    public virtual void SetActualMeasurement(string actualID)
    {
    }
    #endregion

    #region raisers
    protected void OnModulHeader(string header)
    {
      if (null != ModulHeader)
        ModulHeader(this, header);
    }

    /// <summary>
    /// Only casts to the int index, so both overloads raise the same event.
    /// </summary>
    protected void OnLinkModul(ModulIndex modulIndex)
    {
      OnLinkModul((int)modulIndex);
    }

    protected void OnLinkModul(int modulIndex)
    {
      if (null != LinkModul)
        LinkModul(this, modulIndex);
    }

    protected void OnProgress(int actual, int maximum, bool visible)
    {
      if (null != Progress)
        Progress(this, actual, maximum, visible);
    }

    /// <summary>
    /// Passes the given sender on unchanged, unlike the other raisers, which send this module.
    /// </summary>
    protected void OnStatusText(object sender, StatusTextEventArgs e)
    {
      if (null != StatusText)
        StatusText(sender, e);
    }

    /// <summary>
    /// Wraps the three values into LogEventArgs with this module as sender.
    /// </summary>
    protected void OnLogMessage(LogType logType, int number, string text)
    {
      OnLogMessage(this, new LogEventArgs(logType, number, text));
    }

    protected void OnLogMessage(object sender, LogEventArgs e)
    {
      if (null != LogMessage)
        LogMessage(sender, e);
    }

    protected void OnCustomerChanged(string customerID, string customerName)
    {
      if (null != CustomerChanged)
        CustomerChanged(this, customerID, customerName);
    }

    protected void OnSystemChanged(string systemID)
    {
      if (null != SystemChanged)
        SystemChanged(this, systemID);
    }

    protected void OnMeasurementChanged(string measurementID)
    {
      if (null != MeasurementChanged)
        MeasurementChanged(this, measurementID);
    }

    protected void OnTaskChanged(string taskID)
    {
      if (null != TaskChanged)
        TaskChanged(this, taskID);
    }

    protected void OnModulStateChanged(bool activated)
    {
      if (null != ModulStateChanged)
        ModulStateChanged(this, activated);
    }
    #endregion
  }
}
