/*
 * Edits the list of user-defined display lines on an Obbera350M. Each line pairs a measured value
 * (ident) with a unit. FillList reads the lines from Device.UserView into a fixed-length array,
 * shows one list row per line, and fills the channel combo with a blank entry followed by the
 * device's ident infos. Selecting a row syncs both combos to it. Combo changes write back into the
 * array and the row, and insert or delete shift the lines within the same array length. Apply
 * writes the array back to the device, but only while the box is idle. Editing is enabled only
 * while the status box is idle.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;

using Obbera.Base;
using Obbera.UI.Controls;
using Obbera.UI;
using Obbera.UI.Errors;
using ElnoRex;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010.TabPages2010
{
    /// <summary>
    /// The TabPageDisplay allow you to select user defined measured values for measurement equipment supporting this feature.
    /// </summary>
    class TabPageDisplay2010 : TabPageConfig2010
    {
        /// <summary>
        /// Translation table
        /// </summary>
        private ResourceManager m_rm;
        private DalmeRex.Database m_database;

        /// <summary>
        /// Sets of user define key views
        /// </summary>
        private UserView350[] m_userViews;

        /// <summary>
        /// Ident information's
        /// </summary>
        private IdentInfo350_2010[] m_identInfos;

        /// <summary>
        /// Selected index
        /// </summary>
        private int m_selectedIndex;

        private ListView m_listDisplay;
        private ComboBox m_comboChannel;
        private ComboBox m_comboUnit;
        private TButtonX m_buttonDelete;
        private TButtonX m_buttonInsert;
        private System.Collections.Generic.IDictionary<uint, uint[]> m_RelatedIdents;

        /// <summary>
        /// Stops re-entry when programmatic combo changes raise events during
        /// OnSelectedIndexChanged.
        /// </summary>
        private bool m_bSelectionChanges = false;
        /// <summary>
        /// Set in FillList from the status box. It enables the delete button, the combos and the
        /// insert button.
        /// </summary>
        private bool m_bIsIdle;

        #region Constructor, Initialisation PreInit/Init
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rm">Translation table</param>
        public TabPageDisplay2010(ResourceManager rm, DalmeRex.Database database)
        {
            m_rm = rm;
            m_database = database;
            this.Text = Localize.GetText(m_rm, "Tab.Display.Text");

            m_RelatedIdents = new System.Collections.Generic.Dictionary<uint, uint[]>();
        }
        /// <summary>
        /// Initialize the tab page
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Hidden until FillList confirms an Obbera350M is connected.
            this.Visible = false;
            m_identInfos = null;
            m_selectedIndex = -1;
            m_bSelectionChanges = false;

            m_listDisplay = new ListView();
            m_listDisplay.View = View.Details;
            m_listDisplay.FullRowSelect = true;
            m_listDisplay.GridLines = true;
            m_listDisplay.HideSelection = false; 
            m_listDisplay.Activation = ItemActivation.Standard;
            m_listDisplay.LabelEdit = false;
            m_listDisplay.MultiSelect = false;
            m_listDisplay.AllowColumnReorder = false;

            m_listDisplay.Font = UIDefaults.DialogFont;
            m_listDisplay.Columns.Add(Localize.GetText(m_rm, "Header.Channel.Text"),
                55, HorizontalAlignment.Left);
            m_listDisplay.Columns.Add(Localize.GetText(m_rm, "Header.Value.Text"),
                95, HorizontalAlignment.Left);
            m_listDisplay.Columns.Add(Localize.GetText(m_rm, "Header.Unit.Text"),
                95, HorizontalAlignment.Left);

            m_listDisplay.Left = 10;
            m_listDisplay.Top = 10;
            m_listDisplay.Width = 300;
            m_listDisplay.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            TabPage.Controls.Add(m_listDisplay);

            m_comboChannel = new TComboBox();
            m_comboChannel.DropDownStyle = ComboBoxStyle.DropDownList;
            // SelectedIndexChanged fires for programmatic and user changes, while
            // SelectionChangeCommitted fires only for user picks. So only user picks mark the page
            // dirty here.
            m_comboChannel.SelectedIndexChanged += new System.EventHandler(this.OnChannelChanged);
            m_comboChannel.SelectionChangeCommitted += new EventHandler(OnSelectionChangeCommitted);
            TabPage.Controls.Add(m_comboChannel);

            m_comboUnit = new TComboBox();
            m_comboUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboUnit.SelectedIndexChanged += new System.EventHandler(this.OnUnitChanged);
            m_comboUnit.SelectionChangeCommitted += new EventHandler(OnSelectionChangeCommitted);
            TabPage.Controls.Add(m_comboUnit);

            m_buttonDelete = new TButtonX(m_rm, "DeleteLine");
            m_buttonDelete.Click += new System.EventHandler(this.OnDeleteLineClicked);
            TabPage.Controls.Add(m_buttonDelete);
            // Both buttons stay disabled until FillList and the row selection enable them
            // according to the idle state.
            m_buttonDelete.Enabled = false;

            m_buttonInsert = new TButtonX(m_rm, "InsertLine");
            m_buttonInsert.Click += new System.EventHandler(this.OnInsertLineClicked);
            TabPage.Controls.Add(m_buttonInsert);
            m_buttonInsert.Enabled = false;

            // do this after creation of combo boxes to find them!
            TabPage.Resize += new System.EventHandler(this.OnResizePage);
            OnResizePage(this, EventArgs.Empty);
            
            InfoBox.Text = Localize.GetText(m_rm, "Infobox.Display.Text");
        }

        /// <summary>
        /// Fill the controls
        /// </summary>
        protected override void FillList()
        {
            int i;

            if (Messbox != null && Connected)
            {
                ElnoRex.DeviceType t = Messbox.DeviceType;
                switch (t)
                {
                    // Only the Obbera350M shows this page; every other device type hides it.
                    case ElnoRex.DeviceType.Obbera350M:
                        // Visibility is set before the early return, so a non-selected page still
                        // shows or hides correctly.
                        this.Visible = true;
                        break;
                    default:
                        this.Visible = false;
                        break;
                }
            }
            else
                this.Visible = false;

            //--- Show Tab and Fields
            if (!Connected || Messbox == null || !Selected)
                return;

            // Nothing is read from the device unless the page is connected, has a box and is
            // selected.
            try
            {
                m_selectedIndex = -1;
                Device.CanID = this.Messbox.CanID;
                // BeforeAfter FPro1.6 -> Window "Only in Vent valid"
                //in VKsNK's the DisplayFunction are not writable and more over its not useful to change it
                if (m_device.CurrentMeasType.IsBeforeAfterCat)
                {
                    // On a before/after measurement type with no active program, the device is
                    // switched to vent mode and editing continues. With an active program, the
                    // controls are hidden and only the info text is shown.
                    if (m_device.ActivePrograme == ElnoRex.Constants350.INACTIVE_MEASPROG_ID)
                    {
                        m_device.MeasMode = MeasMode.MEASMODE_VENT;
                    }
                    else
                    {
                        //hide for VKs and NKs 
                        this.InfoBox.Text = Localize.GetText(m_rm, "Infobox.NotVKNK.Text");
                        HideControls();
                        TabPage.Show();
                        return;
                    }
                }

                // A device without user views hides all controls.
                m_userViews = Device.UserView;
                if (m_userViews == null)
                {
                    HideControls();
                    return;
                }
                // The channel combo is cleared before UpdateListDisplay selects a row. The
                // selection event therefore finds an empty combo and returns early, before the
                // idents are loaded.
                m_comboChannel.Items.Clear();
                m_listDisplay.Show();
                m_comboChannel.Show();
                m_comboUnit.Show();
                m_buttonInsert.Show();
                m_buttonDelete.Show();

                // Read before UpdateListDisplay and before the selection sync, because both use it
                // to enable controls.
                m_bIsIdle = m_device.StatusBox == StatusBox.StatusBox_idle;
                m_buttonInsert.Enabled = m_bIsIdle;
                UpdateListDisplay();
                m_identInfos = this.Device.GetIdentInfo();

                // Blank entry at index 0; selecting it turns a line into a blank line.
                m_comboChannel.Items.Add(string.Empty);
                for (i = 0; i < m_identInfos.Length; i++)
                {
                    m_comboChannel.Items.Add(Unicode.VisibleChars(m_identInfos[i].strViewIdent));
                }

                // Explicit sync, now that the combo is filled, so both combos match the row that
                // UpdateListDisplay selected.
                OnSelectedIndexChanged(this, EventArgs.Empty);

                m_listDisplay.Focus();
            }
            catch
            {
                // Any failure marks the page disconnected and reports the error through
                // Error.showInfo.
                this.Connected = false;
                Error.showInfo(m_rm, 28009);
            }
        }

        /// <summary>
        /// hide the controls
        /// </summary>
        private void HideControls()
        {
            m_listDisplay.Hide();
            m_comboChannel.Hide();
            m_comboUnit.Hide();
            m_buttonInsert.Hide();
            m_buttonDelete.Hide();
        }

        /// <summary>
        /// Page has been resized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResizePage(object sender, System.EventArgs e)
        {
            base.Resize();
            m_buttonInsert.Left = 10;
            // Layout from the bottom up. Insert sits 10 above the user-area bottom, with Delete 15
            // to its right. The channel and unit combos sit 15 above them with matching widths.
            // The list runs from its top to 15 above the combos and from its left edge to Delete's
            // right edge.
            m_buttonInsert.Top = this.BottomUserArea - 10 - m_buttonInsert.Height;
            m_buttonDelete.Left = m_buttonInsert.Right + 15;
            m_buttonDelete.Top = m_buttonInsert.Top;
            m_comboChannel.Top = m_buttonInsert.Top - m_comboChannel.Height - 15;
            m_comboChannel.Left = m_buttonInsert.Left;
            m_comboChannel.Width = m_buttonInsert.Width;

            m_comboUnit.Top = m_comboChannel.Top;
            m_comboUnit.Left = m_buttonDelete.Left;
            m_comboUnit.Width = m_buttonDelete.Width;
            m_listDisplay.Width = m_buttonDelete.Right - m_listDisplay.Left;
            m_listDisplay.Height = m_comboChannel.Top - 15 - m_listDisplay.Top;
        }
        #endregion

        #region Apply changes
        /// <summary>
        /// Adopt users changes
        /// </summary>
        /// <returns></returns>
        public override ApplyStatus Apply()
        {
            ApplyStatus applyStatus = ApplyStatus.OK;

            // Returns OK without touching the device when nothing was changed.
            if (IsDirty)
            {
                // While a measurement runs, the edits stay dirty so a later Apply can write them.
                if (Device.StatusBox != StatusBox.StatusBox_idle)
                {
                    applyStatus = ApplyStatus.MeasurementRunning;
                }
                else
                {
                    try
                    {
                        // If the write throws, IsDirty stays true and Failed is returned.
                        Device.UserView = m_userViews;
                        IsDirty = false;
                    }
                    catch
                    {
                        applyStatus = ApplyStatus.Failed;
                    }
                }
            }
            return applyStatus;
        }
        #endregion

        #region User defined kviews handling
        /// <summary>
        /// Refresh Exchanged list
        /// </summary>
        private void UpdateListDisplay()
        {
            // Keeps the current selection across the rebuild; with no selection, the first row is
            // selected.
            int index = m_selectedIndex;
            if (index < 0)
                index = 0;

            m_listDisplay.Items.Clear();

            if (m_userViews == null)
                return;

            for (int i = 0; i < m_userViews.Length; i++)
            {
                int viewNr = i + 1;
                ListViewItem listViewItem = new ListViewItem();
                listViewItem.Text = viewNr.ToString();

                listViewItem.Selected = false;

                // Blank lines show empty value and unit cells.
                if (m_userViews[i].dwIdent == Constants350.IDENT_OF_BLANK_LINE)
                {
                    listViewItem.SubItems.Add(string.Empty);
                    listViewItem.SubItems.Add(string.Empty);
                }
                else
                {
                    string ident = m_userViews[i].strViewIdent;

                    listViewItem.SubItems.Add(Unicode.VisibleChars(ident));
                    listViewItem.SubItems.Add(Device.GetUnitName350((int)(m_userViews[i].unit)));
                }

                m_listDisplay.Items.Add(listViewItem);
            }

            // Setting Selected raises the list's SelectedIndexChanged, so OnSelectedIndexChanged
            // runs and syncs the combos once they are filled. An empty array selects nothing and
            // leaves m_selectedIndex unchanged.
            if (m_userViews.Length > index)
            {
                m_listDisplay.Items[index].Selected = true;
                m_selectedIndex = index;
            }
        }

        /// <summary>
        /// Insert empty line
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInsertLineClicked(object sender, EventArgs e)
        {
            // Without a selected row there is no insert position.
            if (m_selectedIndex < 0)
                return;

            // The array length stays fixed. For example, with [A,B,C,D] and row 1 selected, the
            // result is [A,blank,B,C] and D is dropped.
            int length = m_userViews.Length;
            UserView350[] userViews = new UserView350[length];
            int i;

            for (i = 0; i < m_selectedIndex; i++)
                userViews[i] = m_userViews[i];

            // The new blank entry uses the blank-line ident, empty strings and unit 0.
            userViews[m_selectedIndex] = new UserView350();
            userViews[m_selectedIndex].dwIdent = Constants350.IDENT_OF_BLANK_LINE;
            userViews[m_selectedIndex].strViewIdent = string.Empty; ;
            userViews[m_selectedIndex].unit = (Einheit)0;
            userViews[m_selectedIndex].strUnit = string.Empty;

            // Entries from the selected row onward move down by one; the last entry falls off the
            // end.
            for (i = m_selectedIndex + 1; i < length; i++)
                userViews[i] = m_userViews[i - 1];

            m_userViews = userViews;

            // The same row stays selected, now on the new blank line.
            UpdateListDisplay();
            IsDirty = true;
            m_listDisplay.Focus();
        }

        /// <summary>
        /// Delele selected line
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeleteLineClicked(object sender, EventArgs e)
        {
            if (m_selectedIndex < 0)
                return;

            // The array length stays fixed. For example, with [A,B,C,D] and row 1 selected, the
            // result is [A,C,D,blank].
            int length = m_userViews.Length;
            UserView350[] userViews = new UserView350[length];
            int i;

            for (i = 0; i < m_selectedIndex; i++)
                userViews[i] = m_userViews[i];

            for (i = m_selectedIndex; i < length - 1; i++)
                userViews[i] = m_userViews[i + 1];

            // A blank line fills the slot freed at the end.
            userViews[length - 1] = new UserView350();
            userViews[length - 1].dwIdent = Constants350.IDENT_OF_BLANK_LINE;
            userViews[length - 1].strViewIdent = string.Empty;
            userViews[length - 1].unit = (Einheit)0;
            userViews[length - 1].strUnit = string.Empty;

            m_userViews = userViews;

            UpdateListDisplay();
            IsDirty = true;
            m_listDisplay.Focus();
        }
        #endregion

        #region Select UseView (OnSelectedIndexChanged)
        /// <summary>
        /// One of the user defined keys has been selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            string item;
            int i;

            // Returns before the combos exist or are filled, and during re-entry caused by the
            // combo changes below.
            if (m_comboChannel == null)
                return;
            if (m_comboChannel.Items.Count == 0)
                return;

            if (m_bSelectionChanges)
                return;

            m_bSelectionChanges = true;

            m_selectedIndex = -1;

            // Scans downward so that the lowest selected index is the one kept.
            for (i = m_listDisplay.Items.Count - 1; i >= 0; i--)
            {
                if (m_listDisplay.Items[i].Selected)
                    m_selectedIndex = i;
            }

            if (m_selectedIndex != -1)
            {
                // Saved so the channel handler can be called by hand when the combo index does not
                // change.
                int old = m_comboChannel.SelectedIndex;

                // Delete and channel editing are allowed only while the box is idle.
                m_buttonDelete.Enabled = m_bIsIdle;
                m_comboChannel.Enabled = m_bIsIdle;

                // Sub-item 1 holds the visible ident text, the same form used for the channel
                // combo items.
                item = m_listDisplay.Items[m_selectedIndex].SubItems[1].Text;

                if (item != null && 0 < item.Length)
                {
                    int index = m_comboChannel.FindStringExact(item);
                    // If the row's ident is not offered by the device, the row becomes blank and
                    // the page is marked dirty, so Apply writes the change.
                    if (index < 0)
                    {
                        // remove all unmatching User display entries
                        IsDirty = true;
                        index = 0;
                    }

                    m_comboChannel.SelectedIndex = index;
                }
                else
                {
                    m_comboChannel.SelectedIndex = 0;
                }

                // Setting the same SelectedIndex raises no event, so the channel handler is called
                // here to reload the unit combo for the new row.
                if (old == m_comboChannel.SelectedIndex)
                    OnChannelChanged(this, EventArgs.Empty);
            }
            else
            {
                // Setting index 0 raises OnChannelChanged, which returns because no row is
                // selected.
                m_buttonDelete.Enabled = false;
                m_comboChannel.SelectedIndex = 0;
            }
            m_bSelectionChanges = false;
        }
        #endregion

        #region changed Identifier (values to display) or unit
        /// <summary>
        /// If something changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        void OnSelectionChangeCommitted(object sender, EventArgs e)
        {
            // Only user picks reach here, so programmatic combo syncing does not mark the page
            // dirty.
            IsDirty = true;
        }
        
        /// <summary>
        /// Units have been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnitChanged(object sender, EventArgs e)
        {
            // This handler runs when a selection is set programmatically, so callers that want the
            // combo disabled must disable it afterwards.
            m_comboUnit.Enabled = m_bIsIdle;
            int nSelectedChannel = m_comboChannel.SelectedIndex;
            // donot set seleceted index here to avoid call of OnUnitChanged
            if (nSelectedChannel == 0) // -Blank-
            {
                // A blank channel clears the unit cell and sets the unit to 0.
                m_listDisplay.Items[m_selectedIndex].SubItems[2].Text = string.Empty;
                m_userViews[m_selectedIndex].unit = 0;
                return;
            }

            // Channel combo index n maps to ident info n - 1.
            Einheit[] units = m_identInfos[nSelectedChannel - 1].units;

            if (units == null)
                return;

            int unitIndex = m_comboUnit.SelectedIndex;
            // Writes the chosen unit into the selected row and its array entry.
            if (units.Length > unitIndex)
            {
                int indexList;
                m_listDisplay.Items[m_selectedIndex].SubItems[2].Text =  (string)m_comboUnit.Items[unitIndex];
                m_userViews[m_selectedIndex].unit = units[unitIndex];
            
                // Each other line whose ident the device lists as related to this one gets the
                // same unit. For example, if A is related to B, choosing a unit for A also updates
                // B's row.
                uint[] aRelationIdentsToFillList = Device.GetRelatedIdents(m_identInfos[nSelectedChannel - 1].dwIdent);
            
                foreach (uint identRelatedToFillList in aRelationIdentsToFillList)
                {
                    // Uses the list row count to index m_userViews; this relies on
                    // UpdateListDisplay building exactly one row per array entry.
                    for (indexList = 0; indexList < m_listDisplay.Items.Count; indexList++)
                    {
                        if (identRelatedToFillList == m_userViews[indexList].dwIdent)
                        {
                            m_userViews[indexList].unit = units[unitIndex];

                            m_listDisplay.Items[indexList].SubItems[2].Text = (string)m_comboUnit.Items[unitIndex];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ident has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChannelChanged(object sender, EventArgs e)
        {
            // Called with no selected row when the combo is reset, so nothing is written.
            if (m_selectedIndex < 0)
                return;
            
            int nSelectedIdent = m_comboChannel.SelectedIndex;
            // donot set seleceted index here to avoid call of OnChannelChanged

            Device.CanID = this.Messbox.CanID; // EG7601 muss gesetzt werden
			
			// A blank channel turns the line into a blank line and disables the unit combo.
			if (nSelectedIdent == 0) // -Blank-
            {
                m_userViews[m_selectedIndex].dwIdent = Constants350.IDENT_OF_BLANK_LINE;
                m_userViews[m_selectedIndex].unit = 0;
                m_listDisplay.Items[m_selectedIndex].SubItems[1].Text = string.Empty;
                m_listDisplay.Items[m_selectedIndex].SubItems[2].Text = string.Empty;
                m_comboUnit.Items.Clear();
                m_comboUnit.Enabled = false;
                return;
            }
            //take Ident from combobox  
            m_userViews[m_selectedIndex].dwIdent = m_identInfos[nSelectedIdent - 1].dwIdent;
            // Only the ident and its display name are copied; strUnit is not changed here.
            m_userViews[m_selectedIndex].strViewIdent =  m_identInfos[nSelectedIdent - 1].strViewIdent;
            string strViewIdent = m_userViews[m_selectedIndex].strViewIdent;
            m_listDisplay.Items[m_selectedIndex].SubItems[1].Text =  Unicode.VisibleChars(strViewIdent);
            // Clearing the unit combo resets its selection, so the SelectedIndex set below raises
            // OnUnitChanged.
            m_comboUnit.Items.Clear();
            
            //Fill comboboxunit
            for (int i = 0; i < m_identInfos[nSelectedIdent - 1].units.Length; i++)
            {
                // One combo item per unit of the chosen ident, in the ident info's order, so combo
                // index i maps to units[i].
                m_comboUnit.Items.Add(Device.GetUnitName350((int)(m_identInfos[nSelectedIdent - 1].units[i])));
            }
            //activate combobox & index
            switch(m_identInfos[nSelectedIdent - 1].units.Length)
            {
                //Ident without unit
                //and deactivate combo
                case 0:
                    // An ident without units stores unit 0 and leaves the unit cell empty.
                    m_userViews[m_selectedIndex].unit = 0;
                    m_listDisplay.Items[m_selectedIndex].SubItems[2].Text = string.Empty;
                    m_comboUnit.Enabled = false;
                    return;
                //Ident with 1 unit
                //set combo index 0 (first entry) and deactivate combo
                case 1:
                    // Selecting index 0 runs OnUnitChanged, which writes the only unit and enables
                    // the combo. It is disabled afterwards, because a single unit leaves nothing
                    // to choose.
                    m_comboUnit.SelectedIndex = 0;
                    m_comboUnit.Enabled = false;
                    return;
                //Ident with more than one unit - enable combo box
                default:

                    m_comboUnit.Enabled = m_bIsIdle;
             
                    //set first entry - standard case
                    //select the index (unit) from combobox -  default selection
                    string strSelectedUnit = m_listDisplay.Items[m_selectedIndex].SubItems[2].Text;
                    // Keeps the unit already shown in the row if the new ident offers it.
                    // Otherwise the first unit is used and the page is marked dirty.
                    int index = m_comboUnit.FindStringExact(strSelectedUnit);
                    if (index < 0)
                    {
                        // remove all unmatching User display entries
                        IsDirty = true;
                        index = 0;
                    }
                    m_comboUnit.SelectedIndex = index;
                    return;
            }
        }
        #endregion
    }
}
