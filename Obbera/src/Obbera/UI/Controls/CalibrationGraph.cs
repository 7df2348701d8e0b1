/*
 * Draws a sensor's calibration factors as a line chart. Setting Factors (null becomes an empty
 * array) repaints the control. OnPaint scales the y axis so that it covers 100 and every factor,
 * draws the dashed 100 line, then joins the points from left to right and marks each one with a
 * dot.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// The calibration factors of a sensor (in %, 100: no correction) as a line over the
  /// calibrations, with the 100 % line dashed.
  /// </summary>
  public class CalibrationGraph : Control
  {
    private float[] m_factors = new float[0];

    public CalibrationGraph()
    {
      BackColor = Color.White;
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
    }

    public float[] Factors
    {
      get { return m_factors; }
      set
      {
        m_factors = value ?? new float[0];
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      g.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
      // The scale takes in 100 % and every factor, with a margin of 5 %.
      float fMin = 95f, fMax = 105f;
      foreach (float f in m_factors)
      {
        fMin = System.Math.Min(fMin, f - 5f);
        fMax = System.Math.Max(fMax, f + 5f);
      }
      // Ten pixels stay free above and below the plot. Example: factors 90 and 110 give the range
      // 85 to 115, so a 230-pixel-high control has (230 − 20) / 30 = 7 pixels per percent. The 100
      // line then lies at 10 + 15 × 7 = 115.
      float fScale = (Height - 20) / (fMax - fMin);
      float yNominal = 10 + (fMax - 100f) * fScale;
      using (Pen dashed = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
        g.DrawLine(dashed, 5, yNominal, Width - 5, yNominal);
      if (m_factors.Length == 0)
        return;
      // With a single factor the step is 0: its dot sits at x = 10 and no line is drawn.
      float fStep = m_factors.Length > 1 ? (Width - 20f) / (m_factors.Length - 1) : 0f;
      PointF[] points = new PointF[m_factors.Length];
      for (int i = 0; i < m_factors.Length; i++)
        points[i] = new PointF(10 + i * fStep, 10 + (fMax - m_factors[i]) * fScale);
      if (points.Length > 1)
        g.DrawLines(Pens.Blue, points);
      foreach (PointF p in points)
        g.FillEllipse(Brushes.Blue, p.X - 3, p.Y - 3, 6, 6);
    }
  }
}
