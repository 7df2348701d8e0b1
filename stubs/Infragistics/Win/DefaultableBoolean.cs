// Stand-in for Infragistics.Win.DefaultableBoolean (not served): a boolean that may be left to its default.
namespace Infragistics.Win
{
  public enum DefaultableBoolean
  {
    Default,
    True,
    False
  }
}
