/*
 * Draws a time graph in OnPaint. The plot area sits below a legend that grows with the number of
 * items. The first item with a non-zero UseScale sets the Y grid labels and also the range of
 * every item without a scale of its own. Each item's Graph list is read as pairs of X minutes and
 * Y values, and SetScaleX fixes the X range that ToX and the X labels share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obbera.UI.Graph
{
  /// <summary>
  /// A line graph over time: the X axis runs from a start time over a span of minutes, each
  /// TGraphItem is drawn as a line through its points with its legend above the plot.
  /// </summary>
  public class TGraph : Control
  {
    private readonly List<TGraphItem> m_items = new List<TGraphItem>();
    private DateTime m_dateTimeStart = DateTime.Now;
    /// <summary>
    /// Span of the X axis in minutes; kept above zero because ToX divides by it.
    /// </summary>
    private double m_dSpanX = 1.0;

    public TGraph()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
               ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
      BackColor = Color.White;
      TicksX = 10;
      TicksY = 10;
    }

    public List<TGraphItem> Items
    {
      get { return m_items; }
    }

    // The X labels are minutes from the start.
    public bool ShowXMinutes { get; set; }

    // The X labels are clock times (start plus the minutes).
    public bool ShowAbsoluteTime { get; set; }

    public int TicksX { get; set; }
    public int TicksY { get; set; }

    /// <summary>
    /// The X axis runs from start over dSpan minutes.
    /// </summary>
    public void SetScaleX(DateTime start, double dSpan)
    {
      m_dateTimeStart = start;
      m_dSpanX = dSpan > 0 ? dSpan : 1.0;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      g.SmoothingMode = SmoothingMode.AntiAlias;

      // With a 13-pixel font and 3 items the legend takes 15 × 3 + 4 = 49 pixels. The plot then
      // starts at y 53 and 60 pixels from the left, and leaves 15 pixels on the right and 26 below
      // for the X labels.
      int iLegendHeight = (Font.Height + 2) * m_items.Count + 4;
      Rectangle plot = new Rectangle(60, iLegendHeight + 4, Width - 75, Height - iLegendHeight - 30);
      if (plot.Width <= 0 || plot.Height <= 0)
        return;

      TGraphItem scaleItem = m_items.Find(delegate(TGraphItem item) { return item.UseScale != 0; });
      double dMin = 0.0, dMax = 1.0;
      // Without such an item the grid range is 0 to 1, and no Y labels or unit are drawn.
      if (scaleItem != null)
        GetScaleY(scaleItem, out dMin, out dMax);

      using (Pen gridPen = new Pen(Color.LightGray))
      using (Brush textBrush = new SolidBrush(ForeColor))
      {
        #region axes and labels
        for (int i = 0; i <= TicksX; i++)
        {
          // Integer arithmetic spreads the ticks. Math.Max keeps TicksX = 0 from dividing by zero,
          // and then only the left edge is drawn.
          int x = plot.Left + plot.Width * i / Math.Max(TicksX, 1);
          g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
          g.DrawString(GetLabelX(m_dSpanX * i / Math.Max(TicksX, 1)), Font, textBrush, x - 15, plot.Bottom + 3);
        }
        for (int i = 0; i <= TicksY; i++)
        {
          int y = plot.Bottom - plot.Height * i / Math.Max(TicksY, 1);
          g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
          if (scaleItem != null)
            g.DrawString((dMin + (dMax - dMin) * i / Math.Max(TicksY, 1)).ToString("G4"), Font, textBrush, 2, y - Font.Height / 2);
        }
        g.DrawRectangle(Pens.Black, plot);
        if (scaleItem != null && !string.IsNullOrEmpty(scaleItem.Unit))
          g.DrawString(scaleItem.Unit, Font, textBrush, plot.Left + 2, plot.Top + 2);
        #endregion

        #region curves and legend
        int iLegendTop = 2;
        foreach (TGraphItem item in m_items)
        {
          double dItemMin = dMin, dItemMax = dMax;
          if (item.UseScale != 0)
            GetScaleY(item, out dItemMin, out dItemMax);

          using (Pen pen = new Pen(item.Color, Math.Max(item.Curve, 1)))
          {
            if (item.Graph != null)
            {
              List<PointF> points = new List<PointF>();
              // Graph alternates X in minutes and Y values, e.g. { 0, 3.0, 0.25, 3.1 }; an odd
              // last element is ignored.
              for (int i = 0; i + 1 < item.Graph.Count; i += 2)
              {
                points.Add(new PointF(ToX(plot, Convert.ToDouble(item.Graph[i])),
                                      ToY(plot, Convert.ToDouble(item.Graph[i + 1]), dItemMin, dItemMax)));
              }
              // Clipping cuts curves and limit lines that leave the range at the plot frame. It is
              // reset before the legend, which lies above the plot.
              g.SetClip(plot);
              if (points.Count > 1)
                g.DrawLines(pen, points.ToArray());
              else if (points.Count == 1)
                g.FillEllipse(new SolidBrush(item.Color), points[0].X - 2, points[0].Y - 2, 4, 4);

              if (item.ShowLimits)
              {
                using (Pen limitPen = new Pen(item.Color) { DashStyle = DashStyle.Dash })
                {
                  float yLower = ToY(plot, item.LowerLimit, dItemMin, dItemMax);
                  float yUpper = ToY(plot, item.UpperLimit, dItemMin, dItemMax);
                  g.DrawLine(limitPen, plot.Left, yLower, plot.Right, yLower);
                  g.DrawLine(limitPen, plot.Left, yUpper, plot.Right, yUpper);
                }
              }
              g.ResetClip();
            }
            g.DrawLine(pen, plot.Left, iLegendTop + Font.Height / 2, plot.Left + 20, iLegendTop + Font.Height / 2);
          }
          g.DrawString(item.Legend ?? "", Font, textBrush, plot.Left + 25, iLegendTop);
          iLegendTop += Font.Height + 2;
        }
        #endregion
      }
    }

    // The Y range of an item: its scale, widened to its points when it scales itself.
    private static void GetScaleY(TGraphItem item, out double dMin, out double dMax)
    {
      dMin = item.Min;
      dMax = item.Max;
      // Autoscaling only widens the stored Min..Max to the Y values at odd indices; it never
      // narrows it.
      if (item.Autoscale && item.Graph != null)
      {
        for (int i = 1; i < item.Graph.Count; i += 2)
        {
          double d = Convert.ToDouble(item.Graph[i]);
          if (d < dMin) dMin = d;
          if (d > dMax) dMax = d;
        }
      }
      // An empty or reversed range, e.g. Min = Max = 5, becomes 5 to 6, so ToY never divides by
      // zero.
      if (dMax <= dMin)
        dMax = dMin + 1.0;
    }

    private string GetLabelX(double dMinutes)
    {
      // Clock time wins when both flags are set; without either, 0.5 minutes is labelled "30 s".
      if (ShowAbsoluteTime)
        return m_dateTimeStart.AddMinutes(dMinutes).ToString("HH:mm:ss");
      if (ShowXMinutes)
        return dMinutes.ToString("0.#") + " min";
      return (dMinutes * 60.0).ToString("0") + " s";
    }

    private float ToX(Rectangle plot, double dMinutes)
    {
      return (float)(plot.Left + plot.Width * dMinutes / m_dSpanX);
    }

    private static float ToY(Rectangle plot, double dValue, double dMin, double dMax)
    {
      // dMin maps to the plot's bottom and dMax to its top. Values outside that range land beyond
      // the frame and are clipped.
      return (float)(plot.Bottom - plot.Height * (dValue - dMin) / (dMax - dMin));
    }
  }
}
