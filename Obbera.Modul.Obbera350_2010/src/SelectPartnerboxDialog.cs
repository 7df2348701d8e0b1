namespace Obbera.Modul.Obbera350_2010
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinToolbars;
    using Obbera.Base;
    using Obbera.UI;
    using Obbera.UI.Controls;
    using Obbera.UI.Errors;

    using ElnoRex;
    using ElnoRex.Obbera350_2010;
    /// <summary>
    /// Dialog zum Auswählen der Partnerboxen
    /// </summary>
    class SelectPartnerboxDialog : Form
    {
        private ResourceManager m_rm;

        private TComboBox m_comboBefore;

        private TComboBox m_comboAfter;

        private TButtonX m_okButton;

        private ElnoRex.Obbera350_2010.Obbera350_2010 m_device;

        /// <summary>
        /// Current CanID (cannot be selected)
        /// </summary>
        private int m_iCanId;

        /// <summary>
        /// Get the CanId selected for "Connected before"
        /// </summary>
        public int CanIdBefore
        {
            get
            {
                // Throws if nothing is selected; read this only after OK, which requires both
                // selections.
                int iSelectedBefore = int.Parse(m_comboBefore.SelectedItem.ToString());
                return iSelectedBefore;
            }
        }

        /// <summary>
        /// Get the CanId selected for "Connected after"
        /// </summary>
        public int CanIdAfter
        {
            get
            {
                int iSelectedAfter = int.Parse(m_comboAfter.SelectedItem.ToString());
                return iSelectedAfter ;
            }
        }

        /// <summary>
        /// Get the CanId for the other box, which is not connected
        /// </summary>
        public int CanIdOther
        {
                get
                {
                    int iNoMesssbox=CanIdAfter;
                    if (m_iCanId == iNoMesssbox)
                    {
                        iNoMesssbox=CanIdBefore;
                    }
                    return iNoMesssbox;
                }
        }


        /// <summary>
        /// Dialog zum Auswählen der CanIDs für den Partnerbox-Test
        /// </summary>
        /// <param name="rm">Die zentrale Ressourcendatei</param>
        /// <param name="device">Das verwendete Messgerät</param>
        /// <param name="byCanId">Treansfer the current canid</param>
        public SelectPartnerboxDialog(ResourceManager rm, ElnoRex.Obbera350_2010.Obbera350_2010 device, byte byCanId)
        {
            int iTipTopOffset = 25;
            m_rm = rm;
            m_iCanId = byCanId;
            m_device = device;
            this.SuspendLayout();
            // The toolbar manager is only attached to this form and not kept in a field; it
            // supplies the rounded Office 2007 frame.
            UltraToolbarsManager m_toolbarManager = new UltraToolbarsManager();
            m_toolbarManager.Office2007UICompatibility = true;
            m_toolbarManager.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
            m_toolbarManager.DockWithinContainer = this;

            // Cancel is the default result, so closing by any path other than OK reports Cancel to
            // the caller.
            this.DialogResult = DialogResult.Cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = rm.GetString("PartnerBox.Header");
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.BackColor = UIDefaults.BackColor;
            this.Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
            this.Location = new System.Drawing.Point(0, 0);
            this.StartPosition = FormStartPosition.CenterParent;
            // Provisional size only; the final height is set at the end of the constructor once
            // the button positions are known.
            this.Size = new Size(501, 200 + iTipTopOffset);

            // Info über Auswahl
            TInfoBox infoPartnersSelected = new TInfoBox(rm.GetString("Info.PartnerBox.Text"),
                                                         10, 10 + iTipTopOffset, 475, 70);
            Controls.Add(infoPartnersSelected);

            // Selection of before connected box
            TLabel labelBefore = new TLabel(rm.GetString("Label.BeforeCat.Text"), 10, infoPartnersSelected.Bottom + 10);
            Controls.Add(labelBefore);

            // Selection of after connected box
            TLabel labelAfter = new TLabel(rm.GetString("Label.AfterCat.Text"), 10, labelBefore.Bottom + 10);
            Controls.Add(labelAfter);

            // Offset for combo boxex
            int iComboOffsetX = Math.Max(labelAfter.Width, labelBefore.Width) + 10 ;

            m_comboBefore = new TComboBox();
            m_comboAfter = new TComboBox();

            // Both combos share one handler, because the OK state depends on the pair of
            // selections, not on either alone.
            m_comboBefore.SelectedIndexChanged += new EventHandler(ComboBoxChanged);
            m_comboAfter.SelectedIndexChanged += new EventHandler(ComboBoxChanged);

            // Stays -1 if the current CanID is not among the listed boxes; both combos then start
            // with no selection and OK stays disabled.
            int iSelection = -1;
            foreach (ElnoRex.Obbera350_2010.Messbox box in device.Messboxes.Values)
            {
                // Only boxes of type Messbox350 are offered as partners.
                if (box.DeviceType == DeviceType.Messbox350)  // nur Schadstoffe (360, Common)
                {
                    // Dilution is read through the device's current CanID, so the device is
                    // switched to each box in turn before its dilution factors are queried.
                    device.CanID = box.CanID;
                    // A box is listed only if it offers more than one dilution factor.
                    if (device.Dilution.AvailableFactors.Length > 1)
                    {
                        m_comboAfter.Items.Add(box.CanID);
                        m_comboBefore.Items.Add(box.CanID);
                        if (box.CanID == m_iCanId)
                        {
                            // Both combos receive the same items in the same order, so this index
                            // is valid for either of them.
                            iSelection = m_comboBefore.Items.Count - 1;
                        }
                    }
                }
            }
            // Restores the device to the current box after the loop switched it to each candidate.
            m_device.CanID = m_iCanId;


            // Arrange combo boxes
            m_comboAfter.Left = iComboOffsetX + 10;
            m_comboAfter.Top = labelAfter.Top - 2;
            m_comboBefore.Left = iComboOffsetX + 10;
            m_comboBefore.Top = labelBefore.Top - 2;
            m_comboBefore.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboAfter.DropDownStyle = ComboBoxStyle.DropDownList;

            // Display them in dialog
            Controls.Add(m_comboAfter) ;
            Controls.Add(m_comboBefore) ;

            // OK button
            m_okButton = new TButtonX(rm, "OK");
            m_okButton.TabIndex = 1;
            m_okButton.Location = new System.Drawing.Point(10, m_comboAfter.Bottom+10);
            m_okButton.Enabled = false;
            m_okButton.Click += new EventHandler(OnOKButtonClick);
            Controls.Add(m_okButton);

            // Cancel button
            TButtonX cancelButton = new TButtonX(rm, "Cancel");
            cancelButton.TabIndex = 2;
            cancelButton.Location = new System.Drawing.Point(25 + m_okButton.Width, m_comboAfter.Bottom+10);
            cancelButton.Click += new EventHandler(OnCancelButtonClick);
            Controls.Add(cancelButton);


            this.AcceptButton = m_okButton;
            this.CancelButton = cancelButton;

            // Select the current CanID
            m_comboAfter.SelectedIndex = iSelection;
            m_comboBefore.SelectedIndex = iSelection;

            // The dialog height follows the OK button's final position plus a 50 pixel margin.
            this.Size = new Size(501, m_okButton.Bottom + 50); // size accessable after full initialisation
            this.ResumeLayout();
        }

        /// <summary>
        /// OK is enabled only when the two selections differ, both are non-empty, and one of them
        /// is the current box. Example: current box 3, before 3, after 5 enables OK; before 4,
        /// after 5 disables it.
        /// </summary>
        private void ComboBoxChanged(object sender, EventArgs e)
        {
            if (   m_comboBefore.SelectedIndex == m_comboAfter.SelectedIndex
                || m_comboAfter.Text == ""
                || m_comboBefore.Text == "" )
            {
                m_okButton.Enabled = false;
            }
            else
            {
                if (   m_iCanId.ToString() == m_comboBefore.Text
                    || m_iCanId.ToString() == m_comboAfter.Text)
                {
                    // connect after current is OK
                    m_okButton.Enabled = true;
                }
                else
                {
                    // current is not connected
                    m_okButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Bei klick auf OK wird der Dialog mit DialogResult.OK geschlossen.
        /// </summary>
        /// <param name="sender">Das Objekt, von dem das Ereignis ausging</param>
        /// <param name="e">Die Eventargs</param>
        private void OnOKButtonClick(object sender, EventArgs e)
        {
            // The device is switched to the "before" box and then back, while the dilution check
            // below still reads the current box.
            int iCurrentCanId = m_device.CanID;
            m_device.CanID = CanIdBefore;
            m_device.CanID = iCurrentCanId;
            // If the current box can only dilute all sensors together, the user must confirm
            // question 28127 first; declining leaves the dialog open.
            if (   !m_device.Dilution.OnlyHasDilutionOverAll
                || Error.showQuestionText(m_rm, 28127,
                                          Localize.GetText(m_rm, "Error.28127_2").Trim()))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Bei klick auf Cancel wird der Dialog mit DialogResult.Cancel geschlossen.
        /// </summary>
        /// <param name="sender">Das Objekt, von dem das Ereignis ausging</param>
        /// <param name="e">Die Eventargs</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

    }

    /// <summary>
    /// DilutionDialog
    /// Description of DilutionDialog.
    /// </summary>
    class DilutionDialog2010 : Obbera.Modul.Obbera350_2010.DilutionDialog
    {
        private int m_iCanId;
        private ElnoRex.Obbera350_2010.Obbera350_2010 m_t350;

        /// <summary>
        /// Initialisiert den Dialog.
        /// </summary>
        public DilutionDialog2010 (ResourceManager rm, ElnoRex.IDilutive dillution)
            : base (rm, dillution) {
        }

        /// <summary>
        /// CanId
        /// </summary>
        public int CanId
        {
            get { return m_iCanId; }
            set { m_iCanId = value; }
        }

        /// <summary>
        /// Obbera350
        /// </summary>
        public ElnoRex.Obbera350_2010.Obbera350_2010 t350
        {
            get { return m_t350; }
            set { m_t350 = value; }
        }

        /// <summary>
        /// Verdünnung für alle Sensoren einstellen (falls möglich)
        /// </summary>
        /// <param name="iFactor"></param>
        protected override void SetDilutionFactor(int iFactor)
        {
            m_t350.CanID = m_iCanId;
            base.SetDilutionFactor(iFactor);
        }
    }
}
