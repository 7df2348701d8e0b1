/*
 * Modal dialog for editing a list of strings that is passed in and read back as one '$'-separated
 * string. The constructor builds a list box, a text box with an Add button, and Up, Down and
 * Delete buttons beside the list, then fills the list from the split string. Selection changes
 * enable or disable the move and delete buttons, text changes enable Add, and each button handler
 * edits the list box items in place. DialogResult starts as Cancel and becomes OK only through the
 * OK button; the caller then reads the List property, which joins the items again.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Obbera.Base;
using Obbera.UI.Controls;
using Infragistics.Win.UltraWinToolbars;

namespace Obbera.Modul.Service
{
  internal class ListEditorDialog : Form
  {
    // das parent-Panel im Dialog
    Panel m_panel;
    ListBox m_listBox;
    TTextBox m_textNew;
    TButtonX m_buttonAdd;
    TButtonX m_buttonDelete;
    TButtonX m_buttonUp;
    TButtonX m_buttonDown;

    public ListEditorDialog( ResourceManager rm, string strList )
    {
      SuspendLayout();

      UltraToolbarsManager ultraToolbarsManager = new UltraToolbarsManager();
			ultraToolbarsManager.Office2007UICompatibility = true;
      ultraToolbarsManager.FormDisplayStyle = FormDisplayStyle.RoundedFormWithSkinnedToolbars;

      ultraToolbarsManager.DockWithinContainer = this;

      // Closing through the title bar keeps this Cancel result; only OnOKButtonClick sets OK.
      DialogResult = DialogResult.Cancel;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Text = Localize.GetText( rm, "Header.ListEditor.Text" );
      ShowInTaskbar = false;
      MaximizeBox = false;
      MinimizeBox = false;
      Location = new System.Drawing.Point(0, 0);
      StartPosition = FormStartPosition.CenterParent;

      // das parent-Panel im Dialog
      m_panel = new Panel();
      m_panel.Dock = DockStyle.Fill;
      m_panel.BackColor = System.Drawing.Color.Transparent;
      Controls.Add( m_panel );

      // die ListBox
      m_listBox = new ListBox();
      m_listBox.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
      m_listBox.IntegralHeight = false;
      m_listBox.Top = 10;
      m_listBox.Left = 10;
      m_listBox.Width = 250;
      m_listBox.Height = 250;
      m_panel.Controls.Add( m_listBox );

      // das TextBox für den neuen Text
      m_textNew = new TTextBox();
      m_textNew.Left = m_listBox.Left;
      m_textNew.Width = m_listBox.Width;
      m_textNew.Top = m_listBox.Bottom + 15;
      m_panel.Controls.Add( m_textNew );

      // der Button Up
      m_buttonUp = new TButtonX( rm, "Up" );
      // Up, Delete and Add start disabled. OnSelectedIndexChanged and OnTextChanged set their real
      // states later.
      m_buttonUp.Enabled = false;
      m_buttonUp.Left = m_listBox.Right+15;
      m_buttonUp.Click += new System.EventHandler(OnUpButton);
      m_panel.Controls.Add( m_buttonUp );
      // der Button Down
      m_buttonDown = new TButtonX( rm, "Down" );
      m_buttonDown.Left = m_listBox.Right+15;
      m_buttonDown.Click += new System.EventHandler(OnDownButton);
      m_panel.Controls.Add( m_buttonDown );
      // der Button Delete
      m_buttonDelete = new TButtonX( rm, "Delete" );
      m_buttonDelete.Enabled = false;
      m_buttonDelete.Left = m_listBox.Right+15;
      // Delete is aligned with the bottom of the list. Down and Up are stacked above it with 10 px
      // gaps, all in a column 15 px to the right of the list.
      m_buttonDelete.Top = m_listBox.Bottom-m_buttonDelete.Height;
      m_buttonDelete.Click += new System.EventHandler(OnDeleteButton);
      m_panel.Controls.Add( m_buttonDelete );
      // der Button Down ein wenig darüber platzieren
      m_buttonDown.Top = m_buttonDelete.Top - 10 - m_buttonDown.Height;
      // der Button Up ein wenig darüber platzieren
      m_buttonUp.Top = m_buttonDown.Top - 10 - m_buttonUp.Height;

      // der Button Add
      m_buttonAdd = new TButtonX( rm, "Add" );
      m_buttonAdd.Enabled = false;
      m_buttonAdd.Enabled = false;
      m_buttonAdd.Left = m_listBox.Right+15;
      m_buttonAdd.Top = m_textNew.Top;
      m_buttonAdd.Click += new System.EventHandler(OnAddButton);
      m_panel.Controls.Add( m_buttonAdd );

      // die üblichen OK/Cancel-Buttons
      TButtonX buttonOK = new TButtonX( rm, "OK" );
      buttonOK.Location = new Point( 10, m_textNew.Bottom + 25 );
      buttonOK.Click += new System.EventHandler(OnOKButtonClick);
      m_panel.Controls.Add( buttonOK );

      TButtonX buttonCancel = new TButtonX( rm, "Cancel" );
      buttonCancel.Location = new Point( 25 + buttonOK.Width, buttonOK.Top );
      buttonCancel.Click += new System.EventHandler(OnCancelButtonClick);
      m_panel.Controls.Add( buttonCancel );

      // The form size follows from the controls: the bottom of OK plus 75 px, and the right edge
      // of Add plus 24 px.
      Height = buttonOK.Bottom + 75;
      Width = m_buttonAdd.Right + 24;

      // An empty string gives an empty list. Otherwise each '$'-separated piece becomes an item,
      // so "a$$b" gives three items with an empty one in the middle.
      if( strList.Length > 0 )
      {
        string[] asInfo = strList.Split( '$' );
        for( int ii = 0; ii < asInfo.Length; ii++ )
        {
          m_listBox.Items.Add( asInfo[ii] as string );
        }
        if( 0 < m_listBox.Items.Count )
        {
          // Selecting the first item fires OnSelectedIndexChanged, which sets the states of Delete
          // and Down.
          m_listBox.SelectedIndex = 0;
        }
      }

      m_textNew.TextChanged += new System.EventHandler(OnTextChanged);
      ResumeLayout();
    }

    /// <summary>
    /// Joins the items with '$' between them and none at the ends: items a, b, c give "a$b$c". No
    /// items give an empty string, matching the constructor's empty input.
    /// </summary>
    public string List
    {
      get
      {
        string strList = string.Empty;
        for( int ii = 0; ii < m_listBox.Items.Count; ii++ )
        {
          if( 0 < ii )
          {
            strList += "$";
          }
          strList += m_listBox.Items[ii] as string;
        }
        return strList;
      }
    }

    #region Behandlung von Events
    private void OnOKButtonClick( object sender, System.EventArgs e )
    {
      DialogResult = DialogResult.OK;
      Close();    // Dialog mit OK schliessen
    }

    private void OnCancelButtonClick( object sender, System.EventArgs e )
    {
      DialogResult = DialogResult.Cancel;
      Close();    // Dialog mit Abbruch schliessen
    }

    /// <summary>
    /// A negative index means nothing is selected and disables all three buttons. Otherwise Up
    /// needs an item before the selection and Down needs one after it; with 3 items, index 2
    /// enables only Up.
    /// </summary>
    private void OnSelectedIndexChanged( object sender, System.EventArgs e )
    {
      int iIndex = m_listBox.SelectedIndex;
      if( 0 > iIndex )
      {
        m_buttonUp.Enabled = false;
        m_buttonDown.Enabled = false;
        m_buttonDelete.Enabled = false;
        return;
      }
      m_buttonDelete.Enabled = true;
      m_buttonUp.Enabled = ( 0 < iIndex );
      m_buttonDown.Enabled = ( iIndex < m_listBox.Items.Count-1 );
    }

    private void OnTextChanged( object sender, System.EventArgs e )
    {
      // Add is enabled only for non-empty text, and OnAddButton checks the length again.
      if( 0 < m_textNew.Text.Length )
      {
        m_buttonAdd.Enabled = true;
      }
      else
      {
        m_buttonAdd.Enabled = false;
      }
    }

    private void OnUpButton( object sender, System.EventArgs e )
    {
      int iIndex = m_listBox.SelectedIndex;
      // Does nothing when no item is selected or the first one is. Otherwise the item is removed
      // and reinserted one place earlier, then selected again so that the selection follows it and
      // the button states refresh.
      if( 1 > iIndex )
      {
        return;
      }
      string strText = m_listBox.Items[iIndex] as string;
      m_listBox.Items.RemoveAt(iIndex);
      m_listBox.Items.Insert(iIndex-1, strText );
      m_listBox.SelectedIndex = iIndex-1;
    }

    private void OnDownButton( object sender, System.EventArgs e )
    {
      int iIndex = m_listBox.SelectedIndex;
      // Does nothing when no item is selected or the last one is. The move mirrors OnUpButton, one
      // place later.
      if( 0 > iIndex || iIndex >= m_listBox.Items.Count-1 )
      {
        return;
      }
      string strText = m_listBox.Items[iIndex] as string;
      m_listBox.Items.RemoveAt(iIndex);
      m_listBox.Items.Insert(iIndex+1, strText );
      m_listBox.SelectedIndex = iIndex+1;
    }

    private void OnDeleteButton( object sender, System.EventArgs e )
    {
      int iIndex = m_listBox.SelectedIndex;
      if( 0 > iIndex )
      {
        return;
      }
      // After a deletion the first remaining item is selected, not the neighbour of the deleted
      // one; when none remain, nothing is selected.
      m_listBox.Items.RemoveAt(iIndex);
      if( 0 < m_listBox.Items.Count )
      {
        m_listBox.SelectedIndex = 0;
      }
    }

    private void OnAddButton( object sender, System.EventArgs e )
    {
      string strText = m_textNew.Text;
      if( 0 == strText.Length )
      {
        return;
      }
      // New text is appended at the end and selected, even if an item with the same text already
      // exists. Clearing the text box then disables Add through OnTextChanged.
      m_listBox.Items.Add( strText );
      m_listBox.SelectedIndex = m_listBox.Items.Count-1;
      m_textNew.Text = string.Empty;
    }
    #endregion
  }
}
