/*
 * Carries a status-bar text and an importance flag from a module to the main window.
 */
using System;

namespace Obbera.Base
{
  public class StatusTextEventArgs : EventArgs
  {
    public string StatusText { get; set; }
    public bool Important { get; set; }
  }
}
