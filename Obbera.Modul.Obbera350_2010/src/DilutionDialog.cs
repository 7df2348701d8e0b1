/*
 * Modal dialog that lists the dilution factors an IDilutive offers, preselects its current factor,
 * and on OK passes the chosen factor to SetDilutionFactor before closing with DialogResult.OK.
 * Closing any other way leaves both the factor and the result unchanged. Subclasses can override
 * SetDilutionFactor to change how the choice is applied.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Forms;
using ElnoRex;

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// Chooses the dilution factor of a box among those it offers; OK sets it.
    /// </summary>
    class DilutionDialog : Form
    {
        private IDilutive m_dilution;
        private TComboBox m_comboFactor;

        public DilutionDialog(ResourceManager rm, IDilutive dilution)
        {
            m_dilution = dilution;

            this.SuspendLayout();
            // Cancel is set first so that closing through the window's close box reports no
            // change; only OnOKButtonClick sets OK.
            DialogResult = DialogResult.Cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = Localize.GetText(rm, "Dilution.Header");
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.BackColor = UIDefaults.BackColor;
            this.StartPosition = FormStartPosition.CenterParent;

            TLabel labelFactor = new TLabel(Localize.GetText(rm, "Label.Dilution.Text"), 10, 20);
            Controls.Add(labelFactor);

            m_comboFactor = new TComboBox();
            m_comboFactor.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboFactor.Left = labelFactor.Right + 10;
            m_comboFactor.Top = labelFactor.Top - 2;
            foreach (int iFactor in dilution.AvailableFactors)
            {
                m_comboFactor.Items.Add(iFactor);
            }
            // An item is selected only when the current factor equals one of the listed values;
            // with no selection, OK leaves the factor as it is.
            m_comboFactor.SelectedItem = dilution.CurrentFactor;
            Controls.Add(m_comboFactor);

            // The width is at least 220 pixels and otherwise 10 past the list: a list ending at
            // 150 gives 220, one ending at 300 gives 310. The 60 pixels below the list hold the
            // dialog buttons added next.
            this.ClientSize = new Size(Math.Max(m_comboFactor.Right + 10, 220), m_comboFactor.Bottom + 60);
            this.AcceptButton = DialogButtons.Add(this, rm, new EventHandler(OnOKButtonClick));
            this.ResumeLayout();
        }

        /// <summary>
        /// Sets the box's dilution factor.
        /// </summary>
        protected virtual void SetDilutionFactor(int iFactor)
        {
            m_dilution.CurrentFactor = iFactor;
        }

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            // The cast to int holds because the loop above adds only ints to the list.
            if (m_comboFactor.SelectedItem != null)
            {
                SetDilutionFactor((int)m_comboFactor.SelectedItem);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
