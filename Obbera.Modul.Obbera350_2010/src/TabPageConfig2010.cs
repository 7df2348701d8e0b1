using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Obbera.UI.Controls;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010
{
    /// <summary>
    /// Base of the configuration pages of a 350: the host hands each page the instrument, the box
    /// to configure and whether the instrument answers; FillList reads the box into the page,
    /// Apply writes the changes back. The page's buttons and its info box stand at the bottom;
    /// the controls above use WidthUserArea and BottomUserArea.
    /// </summary>
    public abstract class TabPageConfig2010 : UltraTab
    {
        protected ElnoRex.Obbera350_2010.Obbera350_2010 m_device;

        private Messbox m_messbox;
        private bool m_bConnected;
        private bool m_bIsDirty;
        private List<Control> m_buttons;
        private TInfoBox m_infoBox;

        /// <summary>
        /// Builds the info box and the button row; a page adds its controls after this.
        /// </summary>
        public virtual void Init()
        {
            m_buttons = new List<Control>();
            m_infoBox = new TInfoBox();
            TabPage.Controls.Add(m_infoBox);
        }

        /// <summary>
        /// Reads the box into the page and decides whether the page is shown.
        /// </summary>
        protected abstract void FillList();

        /// <summary>
        /// The host's call of FillList, when the instrument answers and when the page is chosen.
        /// </summary>
        internal void Fill()
        {
            FillList();
        }

        /// <summary>
        /// Writes the page's changes to the instrument.
        /// </summary>
        public virtual ApplyStatus Apply()
        {
            return ApplyStatus.OK;
        }

        public bool IsDirty
        {
            get { return m_bIsDirty; }
            set { m_bIsDirty = value; }
        }

        public bool Connected
        {
            get { return m_bConnected; }
            set { m_bConnected = value; }
        }

        public Messbox Messbox
        {
            get { return m_messbox; }
            set { m_messbox = value; }
        }

        public virtual ElnoRex.Obbera350_2010.Obbera350_2010 Device
        {
            get { return m_device; }
            set { m_device = value; }
        }

        public List<Control> Buttons
        {
            get { return m_buttons; }
        }

        public TInfoBox InfoBox
        {
            get { return m_infoBox; }
        }

        /// <summary>
        /// Places the buttons in a row at the bottom left and the info box above them.
        /// </summary>
        public void Resize()
        {
            int iLeft = 10;
            foreach (Control button in m_buttons)
            {
                button.Left = iLeft;
                button.Top = TabPage.ClientSize.Height - 10 - button.Height;
                iLeft = button.Right + 15;
            }
            m_infoBox.Left = 10;
            m_infoBox.Width = WidthUserArea;
            m_infoBox.Height = 60;
            m_infoBox.Top = TabPage.ClientSize.Height - 10 - m_infoBox.Height - (m_buttons.Count > 0 ? m_buttons[0].Height + 10 : 0);
        }

        public int WidthUserArea
        {
            get { return TabPage.ClientSize.Width - 20; }
        }

        public int BottomUserArea
        {
            get { return m_infoBox.Top - 10; }
        }
    }
}
