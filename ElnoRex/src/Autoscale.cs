using System;

namespace ElnoRex
{
	/// <summary>
	/// Scale of a graph axis: the range min..max widened to whole steps.
	/// </summary>
	public class Autoscale
	{
		private double m_dMin;
		private double m_dMax;

		public Autoscale(double dMin, double dMax, double dStep)
		{
			m_dMin = Math.Floor(dMin / dStep) * dStep;
			m_dMax = Math.Ceiling(dMax / dStep) * dStep;
			if (m_dMax <= m_dMin)
				m_dMax = m_dMin + dStep;
		}

		public double Min
		{
			get { return m_dMin; }
		}

		public double Max
		{
			get { return m_dMax; }
		}
	}
}
