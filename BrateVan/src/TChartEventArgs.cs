using System;
using System.Drawing;

namespace BrateVan
{
    /// <summary>
    /// asks the handler of TReport.ChartNeeded for the chart named by Parameter
    /// </summary>
    public class TChartEventArgs : EventArgs
    {
        private bool m_bColor;
        private string m_strParameter;
        private Bitmap m_chart;

        public TChartEventArgs ( bool bColor, string strParameter )
        {
            m_bColor = bColor;
            m_strParameter = strParameter;
            m_chart = null;
        }

        /// <summary>
        /// true, if the chart may be drawn in colour
        /// </summary>
        public bool Color
        {
            get { return m_bColor; }
        }

        /// <summary>
        /// text of the chart field
        /// </summary>
        public string Parameter
        {
            get { return m_strParameter; }
        }

        /// <summary>
        /// chart set by the handler; null prints nothing
        /// </summary>
        public Bitmap Chart
        {
            get { return m_chart; }
            set { m_chart = value; }
        }
    }
}
