using System;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.UI.Errors;

namespace Obbera.Modul.Obbera330
{
    /// <summary>
    /// A page of the 330 family's configuration: the module hands it the device and the
    /// connection state, and applies it on Ready.
    /// </summary>
    public abstract class TabPageConfig : UltraTab
    {
        public event EventHandler ValuesChanged;

        /// <summary>
        /// Builds the controls; called once the tab is in its tab control.
        /// </summary>
        public abstract void Init();

        public virtual ElnoRex.Obbera330General.Obbera330General Device
        {
            get;
            set;
        }

        public virtual bool Connected
        {
            set {}
        }

        /// <summary>
        /// Sends the page's changes to the instrument; false: a value was refused (the page says
        /// which).
        /// </summary>
        public virtual bool Apply()
        {
            return true;
        }

        protected virtual void OnValuesChanged()
        {
            if (ValuesChanged != null)
                ValuesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks for the instrument's password; true only when it is the one the instrument
        /// reports. A wrong one is said.
        /// </summary>
        protected bool CheckForPassword(ResourceManager rm)
        {
            using (BrateVan.SimpleEntry dialog = new BrateVan.SimpleEntry())
            {
                dialog.Text = Localize.GetText(rm, "Dialog.Password.Text");
                dialog.TextLabel = Localize.GetText(rm, "Label.Password.Text");
                dialog.PasswordChar = '*';
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                if (dialog.TextEntry == Device.Password)
                    return true;
            }
            Error.showError(rm, 21033);
            return false;
        }
    }
}
