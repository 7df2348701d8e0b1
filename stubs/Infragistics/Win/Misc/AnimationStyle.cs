// Stand-in for the Infragistics desktop alert animations (not served); the stand-in alert shows at once.
namespace Infragistics.Win.Misc
{
  public enum AnimationStyle
  {
    None,
    Fade,
    Scroll,
    FadeAndScroll
  }
}
