/*
 * A small fixed-size modal dialog that shows a caption, one text box and OK and Cancel buttons,
 * and returns one line of text. Callers set TextLabel, and PasswordChar for hidden input, before
 * ShowDialog, then read TextEntry once the dialog returns OK.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.UI.Controls;

namespace BrateVan
{
    /// <summary>
    /// small dialog that asks the user for one line of text
    /// </summary>
    public class SimpleEntry : Form
    {
        private TLabel m_label;
        private TTextBox m_textBox;
        private TButtonX m_buttonOK;
        private TButtonX m_buttonCancel;

        public SimpleEntry ()
        {
            // Both buttons below receive this resource manager together with a key string.
            ResourceManager rm = new ResourceManager ( "BrateVan.BrateVan", this.GetType ().Assembly );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // The client area is a fixed 360 by 110 pixels; the child bounds below are absolute
            // positions within it.
            this.ClientSize = new Size ( 360, 110 );

            m_label = new TLabel ();
            m_label.SetBounds ( 10, 10, 340, 20 );
            Controls.Add ( m_label );

            m_textBox = new TTextBox ();
            m_textBox.SetBounds ( 10, 35, 340, 22 );
            Controls.Add ( m_textBox );

            m_buttonOK = new TButtonX ( rm, "OK" );
            m_buttonOK.Location = new Point ( 10, 70 );
            // A button with a DialogResult closes the modal dialog with that result when clicked,
            // so neither button needs a click handler.
            m_buttonOK.DialogResult = DialogResult.OK;
            Controls.Add ( m_buttonOK );

            m_buttonCancel = new TButtonX ( rm, "Cancel" );
            // Cancel sits 15 pixels to the right of OK's right edge, so its position follows
            // whatever width OK has.
            m_buttonCancel.Location = new Point ( m_buttonOK.Right + 15, 70 );
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add ( m_buttonCancel );

            // The Enter key clicks OK and the Escape key clicks Cancel.
            this.AcceptButton = m_buttonOK;
            this.CancelButton = m_buttonCancel;
        }

        /// <summary>
        /// the question above the entry
        /// </summary>
        public string TextLabel
        {
            get { return m_label.Text; }
            set { m_label.Text = value; }
        }

        /// <summary>
        /// the character shown for each one entered (a password); '\0': the text itself
        /// </summary>
        public char PasswordChar
        {
            // The value goes straight to the text box, so it can be changed while the dialog is
            // showing.
            get { return m_textBox.PasswordChar; }
            set { m_textBox.PasswordChar = value; }
        }

        /// <summary>
        /// the text the user entered
        /// </summary>
        public string TextEntry
        {
            get { return m_textBox.Text; }
            set { m_textBox.Text = value; }
        }
    }
}
