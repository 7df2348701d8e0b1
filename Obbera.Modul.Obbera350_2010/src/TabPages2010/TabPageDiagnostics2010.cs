/*
 * Shows the error states the connected measurement box reports, and lets the user confirm them or
 * start a gas path check. Init builds a hidden two-column list and three buttons. FillList decides
 * whether the page is visible, reads the error states, builds a DataSet from them and shows the
 * list. Confirm and Refresh both rebuild the list through FillList. Device errors raised by the
 * confirm or gas path actions are ignored. Any other failure while filling is logged through the
 * device, and the page is hidden.
 */
using System;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using ElnoRex;
using Obbera.UI;
using Obbera.UI.Controls;

namespace Obbera.Modul.Obbera350_2010.TabPages2010
{
    /// <summary>
    /// The TabPageDiagnostics shows the error states reported by the measurement equipment.
    /// </summary>
    class TabPageDiagnostics2010 : TabPageConfig2010
    {
        /// <summary>
        /// Translation table
        /// </summary>
        private ResourceManager m_rm;
        /// <summary>
        /// Used only in Init, to read the stored list preferences.
        /// </summary>
        private DalmeRex.Database m_database;

        private TDataList m_dataList;
        /// <summary>
        /// FillList enables this button only when the device reports at least one error state.
        /// </summary>
        private TButtonX m_buttonConfirm;
        private TButtonX m_buttonGasPathCheck;

        #region Constructor, Initialisation PreInit/Init
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rm">Translation table</param>
        /// <param name="database">Database reference</param>
        public TabPageDiagnostics2010(ResourceManager rm, DalmeRex.Database database)
        {
            m_rm = rm;
            m_database = database;
            this.Text = Localize.GetText(m_rm, "Tab.Diagnostics.Text");
        }
        /// <summary>
        /// Initialize the tab page
        /// </summary>
        public override void Init()
        {
            base.Init();
            // The page stays hidden until FillList finds a connected measurement box.
            this.Visible = false;
            DalmeRex.Config dbConfig = new DalmeRex.Config(m_database);
            m_dataList = new Obbera.UI.Controls.TDataList();
            // Column preferences are stored under this config key; an empty string is the fallback
            // when none are stored.
            m_dataList.Preferences = dbConfig.getValueLong("TDataList.Diagnostics350", string.Empty);

            m_dataList.Location = new System.Drawing.Point(10, 10);
            m_dataList.MultiSelect = false;
            // This is only a starting size; OnResizePage later sizes the list to the page's user
            // area.
            m_dataList.Size = new System.Drawing.Size(TabPage.Width - 16, TabPage.
            Height - 110);

            // Column keys must match the DataTable column names built in FillList, or the cells
            // stay empty.
            m_dataList.AddColumn(m_rm, "ErrorNumber", -20, "ErrorNumber", TColumnOrder.ASCENDING);
            m_dataList.AddColumn(m_rm, "ErrorText", -60, "ErrorText", TColumnOrder.NONE);
            m_dataList.OrderColumn = "ErrorNumber";

            // The list stays hidden until FillList has filled it.
            m_dataList.Hide();
            TabPage.Controls.Add(m_dataList);

            TButtonX buttonRefresh = new TButtonX(m_rm, "Refresh");
            this.Buttons.Add(buttonRefresh);
            TabPage.Controls.Add(buttonRefresh);
            buttonRefresh.Click += new System.EventHandler(this.OnRefresh);

            m_buttonConfirm = new TButtonX(m_rm, "ConfirmAll");
            this.Buttons.Add(m_buttonConfirm);
            TabPage.Controls.Add(m_buttonConfirm);
            m_buttonConfirm.Click += new System.EventHandler(this.OnConfirm);

            m_buttonGasPathCheck = new TButtonX(m_rm, "GasPathCheck");
            this.Buttons.Add(m_buttonGasPathCheck);
            TabPage.Controls.Add(m_buttonGasPathCheck);
            m_buttonGasPathCheck.Click += new System.EventHandler(this.OnGasPathCheck);

            TabPage.Resize += new System.EventHandler(this.OnResizePage);

            InfoBox.Text = Localize.GetText(m_rm, "Infobox.Diagnostics.Text");

            IsDirty = false;
        }
        #endregion

        private void OnGasPathCheck(object sender, EventArgs e)
        {
            // The dialog gets the same translation table and device. A DeviceException while it
            // runs is ignored and leaves the page as it was.
            GasPathCheck gasPathCheck = new GasPathCheck(this.m_rm, this.m_device);
            try 
            {
                gasPathCheck.ShowDialog();
            }
            catch (DeviceException) { }
        }

        private void OnConfirm(object sender, EventArgs e)
        {
            try
            {
                // The list is refreshed only after a successful confirm; a DeviceException skips
                // both steps.
                this.Device.ConfirmLogMessages();
                OnRefresh(this, EventArgs.Empty);
            }
            catch (DeviceException) { }
        }

        /// <summary>
        /// Page has been resized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResizePage(object sender, System.EventArgs e)
        {
            base.Resize();
            // The list takes the full user-area width and reaches down to the bottom of the user
            // area.
            m_dataList.Width = this.WidthUserArea;
            m_dataList.Height = this.BottomUserArea - m_dataList.Top;
        }

        /// <summary>
        /// Fill the controls
        /// </summary>
        protected override void FillList()
        {
            if (Messbox != null && Connected)
                this.Visible = true;
            else
                this.Visible = false;

            // This check runs before the connection check, so an Oxy1 device always hides the page
            // and leaves the list untouched.
            switch (Device.DeviceType)
            {
                case ElnoRex.DeviceType.Oxy1:
                    this.Visible = false;
                    return;
            }

            if (!Connected || Messbox == null)
            {
                m_dataList.Hide();
                return;
            }
            // Old rows are cleared before the device is queried, so a failed read shows no stale
            // errors.
            m_dataList.Items.Clear();
            m_dataList.Enabled = true;

            try
            {
                // The device is pointed at the selected box's CAN ID before it is queried.
                m_device.CanID = Messbox.CanID;

                // The column names match the keys given to AddColumn in Init.
                DataSet dataSet = new DataSet("DataSetRead");
                DataTable dataTable = new DataTable("Read");
                dataTable.Columns.Add("ErrorText", typeof(string));
                dataTable.Columns.Add("ErrorNumber", typeof(string));
                dataSet.Tables.Add(dataTable);
                ErrorState[] state = m_device.GetErrorState();

                if (state != null)
                {
                    // If the state array is null, the list keeps its old DataSet and this button
                    // keeps its old state.
                    m_buttonConfirm.Enabled = state.Length > 0;
                    for (int i = 0; i < state.Length; ++i)
                    {
                        DataRow dataRow = dataTable.NewRow();
                        dataRow["ErrorNumber"] = state[i].Number.ToString();
                        // Error texts containing "Err_" are put into the localized unknown-error
                        // template in place of "#", and "Err_" is then removed from the whole
                        // result. For example, with a template "Unknown #" and the text "Err_42",
                        // the cell shows "Unknown 42".
                        if ((state[i].Text != null) && (state[i].Text.Contains("Err_")))
                            dataRow["ErrorText"] = Localize.GetText(m_rm, "UnknownError.Text").Replace("#", state[i].Text).Replace("Err_", "");
                        else
                            dataRow["ErrorText"] = (state[i].Text ?? string.Empty).Replace(@"\-", string.Empty);

                        dataTable.Rows.Add(dataRow);
                    }

                    m_dataList.DataSet = dataSet;
                }
                m_dataList.Show();
                this.Visible = true;
            }
            catch (Exception exc)
            {
                // The exception is written to the device log and the page is hidden.
                Device.OnLogMessage(Obbera.Base.Log.LogType.ERROR, 0, Obbera.Base.Format.Exception(exc));
                this.Visible = false;
            }
        }

        /// <summary>
        /// Refresh list view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefresh(object sender, System.EventArgs e)
        {
            FillList();
        }
    }
}
