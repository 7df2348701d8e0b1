using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI.Forms;

namespace Obbera.Modul.Obbera330
{
    /// <summary>
    /// Asks for the instrument's password (CheckForPassword).
    /// </summary>
    public class PasswordDialog : Form
    {
        private TextBox m_textPassword;

        public PasswordDialog(ResourceManager rm)
        {
            Text = Localize.GetText(rm, "Dialog.Password.Text");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 110);

            TLabel label = new TLabel(Localize.GetText(rm, "Label.Password.Text"), 10, 15);
            Controls.Add(label);
            m_textPassword = new TextBox();
            m_textPassword.UseSystemPasswordChar = true;
            m_textPassword.SetBounds(label.Right + 10, 12, 150, 20);
            Controls.Add(m_textPassword);

            AcceptButton = DialogButtons.Add(this, rm, new EventHandler(OnOK));
        }

        public string Password
        {
            get { return m_textPassword.Text; }
            set { m_textPassword.Text = value; }
        }

        private void OnOK(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
