// Stand-in for the Infragistics group box view styles (not served); the WinForms group box draws one style.
namespace Infragistics.Win.Misc
{
  public enum GroupBoxViewStyle
  {
    Default,
    Office2003,
    Office2007,
    XP,
    VisualStudio2005
  }
}
