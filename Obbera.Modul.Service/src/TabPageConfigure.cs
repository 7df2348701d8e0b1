using System;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Base for configuration tabs: Init builds the controls, Dirty reports edits to the host, Apply
  /// saves and returns OK by default.
  /// </summary>
  internal abstract class TabPageConfigure : Infragistics.Win.UltraWinTabControl.UltraTab
  {
    // Initialisieren der Seite
    public abstract void Init();

    // Event-Methode, die beim Aktualisieren der Daten geschickt wird
    public virtual event EventHandler Dirty;
    protected virtual void OnDirty()
    {
      if( null != Dirty )
        Dirty( this, EventArgs.Empty );
    }

    public virtual ApplyResult Apply()
    {
      return ApplyResult.OK;
    }
  }
}
