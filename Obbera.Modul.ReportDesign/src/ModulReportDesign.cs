/*
 * Activate builds the module's panel: a template list, name and position entries, five buttons and
 * a print preview. It also creates the TReport that every handler then shares. Selecting a
 * template reads it into that report and previews it. New, Save As and Add Field change the
 * report, then refresh the list or the preview. Activate must run before any handler, because the
 * report, the database and the controls are set only there. ShowModul supplies the program type
 * used when templates are read and created.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using BrateVan;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.ReportDesign {
    /// <summary>
    /// Report design: lists the report templates, shows the chosen one's page, creates new
    /// templates, adds data fields chosen in DataFieldsDialog at a position on the page, saves
    /// and prints the template.
    /// </summary>
    public class ModulReportDesign : Interface {
        /// <summary>
        /// Size of a new data field in 1/10 mm.
        /// </summary>
        private const int FIELD_WIDTH = 600;
        /// <summary>
        /// With FIELD_WIDTH, every new field is 60 mm wide and 5 mm high.
        /// </summary>
        private const int FIELD_HEIGHT = 50;

        private ResourceManager m_rm;
        private ProgramType m_programType;
        private Database m_database;
        private TReport m_report;
        private ListBox m_listTemplates;
        private PrintPreviewControl m_preview;
        private TTextBox m_textName;
        private TTextBox m_textX;
        private TTextBox m_textY;

        public ModulReportDesign() {
            m_rm = new ResourceManager("Obbera.Modul.ReportDesign.ModulReportDesign", GetType().Assembly);
        }

        #region Interface
        /// <summary>
        /// Returns true whatever the user's rights or configuration; the only state kept is the
        /// program type.
        /// </summary>
        public override bool ShowModul(ProgramType programType, UserRights userRights, Config config) {
            m_programType = programType;
            return true;
        }

        public override string GetCategory() {
            return Localize.GetText(m_rm, "Category");
        }

        public override string GetName() {
            return Localize.GetText(m_rm, "Name");
        }

        public override int GetIndex() {
            return (int)ModulIndex.ReportDesign;
        }

        public override Bitmap GetBitmap() {
            return (Bitmap)m_rm.GetObject("Bitmap");
        }

        public override int Activate(Panel panel, Database database) {
            m_database = database;
            // One TReport serves every handler while the module is active, and each call to
            // Activate replaces it.
            m_report = new TReport(database);
            OnModulHeader(GetName());

            panel.SuspendLayout();
            m_listTemplates = new ListBox();
            m_listTemplates.Name = "Templates";
            // The left column is 220 pixels wide, starting at 10, and holds the list, the entries
            // and the buttons; the preview starts at 240.
            m_listTemplates.SetBounds(10, 10, 220, 300);
            m_listTemplates.SelectedIndexChanged += new EventHandler(OnTemplateSelected);
            panel.Controls.Add(m_listTemplates);

            m_textName = AddEntry(panel, "TemplateName", "Label.TemplateName", 320);
            m_textX = AddEntry(panel, "X", "Label.X", 370);
            m_textY = AddEntry(panel, "Y", "Label.Y", 420);
            m_textX.Text = "100";
            m_textY.Text = "100";

            // The buttons are 32 pixels apart, since each += yields the new value: New at 470, Add
            // Field at 502, Save at 534, Save As at 566 and Print at 598.
            int iTop = 470;
            AddButton(panel, "New", iTop, new EventHandler(OnNew));
            AddButton(panel, "AddField", iTop += 32, new EventHandler(OnAddField));
            AddButton(panel, "Save", iTop += 32, new EventHandler(OnSave));
            AddButton(panel, "SaveAs", iTop += 32, new EventHandler(OnSaveAs));
            AddButton(panel, "Print", iTop += 32, new EventHandler(OnPrint));

            m_preview = new PrintPreviewControl();
            m_preview.Name = "Preview";
            // The preview fills the panel to the right of the column but never shrinks below 300
            // by 400; for example, a 1000 by 700 panel gives 750 by 680.
            m_preview.SetBounds(240, 10, Math.Max(300, panel.Width - 250), Math.Max(400, panel.Height - 20));
            m_preview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            panel.Controls.Add(m_preview);
            panel.ResumeLayout();

            // Null selects nothing, so the preview stays empty until the user picks a template.
            FillTemplates(null);
            return 0;
        }

        public override bool Deactivate() {
            return true;
        }
        #endregion

        /// <summary>
        /// Places a label at iTop and its text box 20 pixels below it; the entries are 50 pixels
        /// apart, so the label-and-box pairs never overlap.
        /// </summary>
        private TTextBox AddEntry(Panel panel, string strName, string strLabelKey, int iTop) {
            panel.Controls.Add(new TLabel(Localize.GetText(m_rm, strLabelKey), 10, iTop));
            TTextBox textBox = new TTextBox();
            textBox.Name = strName;
            textBox.SetBounds(10, iTop + 20, 220, 22);
            panel.Controls.Add(textBox);
            return textBox;
        }

        private void AddButton(Panel panel, string strKey, int iTop, EventHandler handler) {
            // strKey also names the control.
            TButtonX button = new TButtonX(m_rm, strKey);
            button.Name = strKey;
            button.SetBounds(10, iTop, 220, 26);
            button.Click += handler;
            panel.Controls.Add(button);
        }

        /// <summary>
        /// Lists the templates by name and selects the given one.
        /// </summary>
        private void FillTemplates(string strSelect) {
            // The list shows the names of the FieldList entries. Setting SelectedItem afterwards
            // raises OnTemplateSelected, which reads and previews that template.
            FieldList templates = m_report.AvailableTemplates();
            m_listTemplates.Items.Clear();
            for (int i = 0; i < templates.Count; i++) {
                m_listTemplates.Items.Add(templates.GetFieldName(i));
            }
            if (strSelect != null) {
                m_listTemplates.SelectedItem = strSelect;
            }
        }

        private void OnTemplateSelected(object sender, EventArgs e) {
            // With no selection there is no template to read.
            if (m_listTemplates.SelectedItem == null) {
                return;
            }
            // The preview is redrawn only when reading succeeded; otherwise the previously shown
            // page stays.
            if (m_report.ReadTemplate((string)m_listTemplates.SelectedItem, ReportType.PrintReport, m_programType)) {
                m_report.PrintPreview(m_preview);
            }
        }

        private void OnNew(object sender, EventArgs e) {
            string strName = m_textName.Text.Trim();
            // A blank or whitespace-only name creates no template.
            if (strName.Length == 0) {
                return;
            }
            // The report asks the user for the template's description.
            if (m_report.GenerateNewTemplate(strName, String.Empty, m_programType)) {
                // Reloading the list and selecting the new name reads and previews the new
                // template through OnTemplateSelected.
                FillTemplates(strName);
            }
        }

        private void OnAddField(object sender, EventArgs e) {
            // Fields go into the template chosen in the list, so without a selection nothing is
            // added.
            if (m_listTemplates.SelectedItem == null) {
                return;
            }
            DataFieldsDialog dialog = new DataFieldsDialog(0, m_programType, m_report, m_database);
            // The chosen field is read while the dialog closes: Mono drops the tree's selection
            // once the dialog is closed.
            string strName = null;
            string strLocalizedName = null;
            dialog.FormClosing += delegate {
                strName = dialog.InternationalName;
                strLocalizedName = dialog.LocalizedName;
            };
            // A null name, whatever the dialog's result, adds no field.
            if (dialog.ShowDialog() != DialogResult.OK || strName == null) {
                return;
            }
            int iX, iY;
            // Text that is not a whole number leaves the coordinate 0; for example, X "250" and Y
            // "abc" place the field at 250, 0.
            int.TryParse(m_textX.Text, out iX);
            int.TryParse(m_textY.Text, out iY);
            // The field goes on the page the report currently has as its actual page.
            TReportField field = m_report.ReportFields.Add(m_report.ActualPage, iX, iY, FIELD_WIDTH, FIELD_HEIGHT);
            field.Type = TReportFieldType.dataField;
            field.Text = strName;
            field.LocalizedText = strLocalizedName;
            // The name is registered among the report's data fields only once, so adding the same
            // field twice keeps a single entry there.
            if (!m_report.DataFields.IsAvailable(field.Text)) {
                m_report.DataFields.AddField(field.Text, field.LocalizedText);
            }
            // Redraws the preview so the new field shows at once.
            m_report.PrintPreview(m_preview);
        }

        private void OnSave(object sender, EventArgs e) {
            m_report.SaveTemplate(ReportType.PrintReport, null);
        }

        private void OnSaveAs(object sender, EventArgs e) {
            string strName = m_textName.Text.Trim();
            if (strName.Length == 0 || m_listTemplates.SelectedItem == null) {
                return;
            }
            // The copy takes over the description of the template selected in the list, read
            // through a separate Report on the same database.
            string strDescription = new Report(m_database).GetDescription((string)m_listTemplates.SelectedItem);
            if (m_report.SaveTemplateAs(strName, strDescription, ReportType.PrintReport)) {
                // Reloading and selecting the copy also reads and previews it through
                // OnTemplateSelected.
                FillTemplates(strName);
            }
        }

        private void OnPrint(object sender, EventArgs e) {
            m_report.PrintTemplate();
        }
    }
}
