// Stand-in for Infragistics.Win.GradientStyle (not served): how an appearance blends its two colours.
namespace Infragistics.Win
{
  public enum GradientStyle
  {
    Default,
    None,
    Vertical,
    Horizontal,
    ForwardDiagonal,
    BackwardDiagonal
  }
}
