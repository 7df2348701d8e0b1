using System.Collections;
using System.Drawing;

namespace Obbera.UI.Graph
{
  /// <summary>
  /// One curve of a TGraph: its points (x and y in turn in Graph), its Y scale, colour,
  /// legend and optional limit lines.
  /// </summary>
  public class TGraphItem
  {
    public TGraphItem()
    {
      Color = Color.Black;
      Curve = 1;
      Max = 1.0;
    }

    // The points: x, y, x, y … (x in minutes from the start of the X scale).
    public ArrayList Graph { get; set; }

    // The Y scale of the curve.
    public double Min { get; set; }
    public double Max { get; set; }

    // The lowest and highest value that the curve holds.
    public double MinValue { get; set; }
    public double MaxValue { get; set; }

    public string Legend { get; set; }
    public string Unit { get; set; }

    // Line width of the curve in pixels.
    public int Curve { get; set; }

    // 1: the curve has its own Y scale, drawn at the left axis; 0: it is drawn on the scale of
    // the first curve that has one.
    public int UseScale { get; set; }

    public Color Color { get; set; }

    // The Y scale is widened to hold every point of the curve.
    public bool Autoscale { get; set; }

    // Horizontal lines at LowerLimit and UpperLimit.
    public bool ShowLimits { get; set; }
    public double LowerLimit { get; set; }
    public double UpperLimit { get; set; }

    // The Y scale runs from dMin to dMax; the grid lines follow TGraph.TicksY, not dStep.
    public void SetYScale(double dMin, double dMax, double dStep)
    {
      Min = dMin;
      Max = dMax;
    }
  }
}
