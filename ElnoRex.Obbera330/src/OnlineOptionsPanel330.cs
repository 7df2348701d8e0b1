using System;
using System.Windows.Forms;

namespace ElnoRex.Obbera330
{
	/// <summary>
	/// The online options of a 330/335/340: which measuring configuration the online measurement
	/// starts with. The configurations that need the pressure probe are offered only when the
	/// instrument has one (HasPressureProbe, set by the driver when it connects).
	/// </summary>
	internal class OnlineOptionsPanel330 : Panel
	{
		private static readonly MeasCfg[] s_pressureConfigurations = { MeasCfg.DeltaP, MeasCfg.Draught, MeasCfg.FluegasDraught, MeasCfg.FluegasDeltaP, MeasCfg.SpeedDraught };

		private Obbera330 m_obbera330;
		private ComboBox m_comboMeasCfg;
		private bool m_bHasPressureProbe;

		public OnlineOptionsPanel330(Obbera330 obbera330)
		{
			m_obbera330 = obbera330;
			Height = 40;
			m_comboMeasCfg = new ComboBox();
			m_comboMeasCfg.DropDownStyle = ComboBoxStyle.DropDownList;
			m_comboMeasCfg.SetBounds(8, 8, 200, 21);
			Controls.Add(m_comboMeasCfg);
			FillConfigurations();
		}

		public bool HasPressureProbe
		{
			get { return m_bHasPressureProbe; }
			set
			{
				m_bHasPressureProbe = value;
				FillConfigurations();
			}
		}

		public MeasCfg MeasCfg
		{
			get { return m_comboMeasCfg.SelectedItem == null ? MeasCfg.Fluegas : (MeasCfg)m_comboMeasCfg.SelectedItem; }
		}

		private void FillConfigurations()
		{
			object selected = m_comboMeasCfg.SelectedItem;
			m_comboMeasCfg.Items.Clear();
			m_comboMeasCfg.Items.Add(MeasCfg.Fluegas);
			if (m_bHasPressureProbe)
				foreach (MeasCfg measCfg in s_pressureConfigurations)
					m_comboMeasCfg.Items.Add(measCfg);
			m_comboMeasCfg.SelectedItem = selected != null && m_comboMeasCfg.Items.Contains(selected) ? selected : MeasCfg.Fluegas;
		}
	}
}
