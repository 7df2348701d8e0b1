using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

//UIElements
using Infragistics.Win.UltraWinToolbars;
using Obbera.UI;
using Obbera.UI.Controls;

using Obbera.Base;
using ElnoRex;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// MessboxSelector
    /// </summary>
    class TargetMessboxSelector : Form
    {
        private ResourceManager m_rm;

        private TComboBox m_comboCanIds;

        private TButtonX m_okButton;

        public TargetMessboxSelector(ResourceManager rm, Messboxes boxes)
        {
            int iTipTopOffset = 25;

            m_rm = rm;

            this.SuspendLayout();
            UltraToolbarsManager m_toolbarManager = new UltraToolbarsManager();
            m_toolbarManager.Office2007UICompatibility = true;
            m_toolbarManager.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
            m_toolbarManager.DockWithinContainer = this;

            DialogResult = DialogResult.Cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = rm.GetString("MessboxSelector.Header");
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.BackColor = UIDefaults.BackColor;
            this.Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
            this.Location = new System.Drawing.Point(0, 0);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Size = new Size(501, 200 + iTipTopOffset);

            TInfoBox tipValuesAbove = new TInfoBox(rm.GetString("Info.MessboxSelector.Text"),
                                                   10, 10 + iTipTopOffset, 475, 70);
            this.Controls.Add(tipValuesAbove);

            TLabel CanIdComboText = new  TLabel(rm.GetString("Column.CANID.Text"), 10, tipValuesAbove.Bottom + 10);
            this.Controls.Add(CanIdComboText);

            m_comboCanIds = new TComboBox();

            // Only Messbox350 boxes are listed, in the order the collection returns them.
            foreach (Messbox box in boxes.Values)
            {
                if (box.DeviceType == DeviceType.Messbox350)  // nur Schadstoffe
                {
                    m_comboCanIds.Items.Add(box.CanID);
                }
            }
            // Index 0 requires at least one listed box; with none, this assignment throws.
            m_comboCanIds.SelectedIndex = 0; // first CanID

            m_comboCanIds.Left = CanIdComboText.Right + 10;
            m_comboCanIds.Top = CanIdComboText.Top - 2;
            m_comboCanIds.DropDownStyle = ComboBoxStyle.DropDownList;

            this.Controls.Add(m_comboCanIds);

            m_okButton = new TButtonX(rm, "OK");
            m_okButton.TabIndex = 1;
            m_okButton.Location = new  Point(10, m_comboCanIds.Bottom+10);
            // OK starts enabled because a box is always preselected.
            m_okButton.Enabled = true;
            m_okButton.Click += new EventHandler(OnOKButtonClick);
            Controls.Add(m_okButton);

            TButtonX cancelButton = new TButtonX(rm, "Cancel");
            cancelButton.TabIndex = 2;
            cancelButton.Location = new Point(25 + m_okButton.Width, m_comboCanIds.Bottom+10);
            cancelButton.Click += new EventHandler(OnCancelButtonClick);
            Controls.Add(cancelButton);

            this.AcceptButton = m_okButton;
            this.CancelButton = cancelButton;

            this.Size = new Size(501, m_okButton.Bottom + 50); // size accessable after full initialisation
            this.ResumeLayout();
        }


        /// <summary>
        /// Bei klick auf OK wird der Dialog mit DialogResult.OK geschlossen.
        /// </summary>
        /// <param name="sender">Das Objekt, von dem das Ereignis ausging</param>
        /// <param name="e">Die Eventargs</param>
        private void OnOKButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Bei klick auf Cancel wird der Dialog mit DialogResult.Cancel geschlossen.
        /// </summary>
        /// <param name="sender">Das Objekt, von dem das Ereignis ausging</param>
        /// <param name="e">Die Eventargs</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The selected CanId
        /// </summary>
        public int SelectedCanId
        {
            get
            {
                // The combo text is the selected CanID as typed into the list, so it parses back
                // to an int. With DropDownList style it cannot be free text.
                return Int32.Parse(m_comboCanIds.Text);
            }
        }
    }
    #region DeviceNameChangedEventArgs

    /// <summary>
    /// Stellt Eventargs für die DeviceNameChanged-Methode bereit.
    /// </summary>
    public class DeviceNameChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Die ID des Devices
        /// </summary>
        private int m_iCanID;

        /// <summary>
        /// Name des Devices
        /// </summary>
        private string m_strName;

        /// <summary>
        /// Initialisiert eine neue Intsanz der DeviceNameChangedEventArgs-Klasse.
        /// </summary>
        public DeviceNameChangedEventArgs()
        {
            m_iCanID = 0;
            m_strName = string.Empty;
        }

        /// <summary>
        /// Initialisiert eine neue Intsanz der DeviceNameChangedEventArgs-Klasse anhand einer CanID und des
        /// Devicenames.
        /// </summary>
        /// <param name="CanID">Die CanId</param>
        /// <param name="Name">Der Name des Device</param>
        public DeviceNameChangedEventArgs(int CanID, string Name)
        {
            this.m_iCanID = CanID;
            this.m_strName = Name;
        }

        /// <summary>
        /// Gibt die Id der Messbox zurück oder setzt diese.
        /// </summary>
        public int CanID
        {
            get { return m_iCanID; }
            set { m_iCanID = value; }
        }

        /// <summary>
        /// Gibt den Namen der Messbox zurück oder setzt diesen.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
    }
    #endregion
}
