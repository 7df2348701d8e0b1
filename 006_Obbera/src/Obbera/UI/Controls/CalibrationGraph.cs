using System.Drawing;
using System.Windows.Forms;

namespace Obbera.UI.Controls
{
  /// <summary>
  /// The calibration factors of a sensor (percent, 100 = no change) as points joined by a line,
  /// one after another from the left, against the 100 % line.
  /// </summary>
  public class CalibrationGraph : Control
  {
    private float[] m_factors = new float[0];

    public CalibrationGraph()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
               ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
      BackColor = Color.White;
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
      Rectangle area = new Rectangle(10, 10, Width - 20, Height - 20);
      e.Graphics.DrawRectangle(Pens.Gray, area);
      // the scale reaches the largest deviation from 100 %, at least 10 %
      float fRange = 10f;
      foreach (float fFactor in m_factors)
        fRange = System.Math.Max(fRange, System.Math.Abs(fFactor - 100f));
      float fMiddle = area.Top + area.Height / 2f;
      e.Graphics.DrawLine(Pens.LightGray, area.Left, fMiddle, area.Right, fMiddle);
      if (m_factors.Length == 0)
        return;
      PointF[] points = new PointF[m_factors.Length];
      for (int i = 0; i < m_factors.Length; i++)
      {
        float fX = area.Left + area.Width * (i + 1f) / (m_factors.Length + 1f);
        float fY = fMiddle - (m_factors[i] - 100f) / fRange * (area.Height / 2f);
        points[i] = new PointF(fX, fY);
        e.Graphics.FillEllipse(Brushes.Blue, fX - 3, fY - 3, 6, 6);
      }
      if (points.Length > 1)
        e.Graphics.DrawLines(Pens.Blue, points);
    }
  }
}
