/*
 * Builds a printable calibration report for a device and its sensors with the Infragistics report
 * API. The constructor only stores the inputs, and MakeReport does all the work: it creates one
 * section, writes a centered header and the date, device name and serial number, then writes a
 * block for each sensor with optional detail lines and a table of its older calibrations. The
 * vertical position is kept in the fY property, whose setter adds a page when text would run past
 * the bottom. The setter reads the current Page, so a page must exist before fY is first assigned.
 */
namespace Obbera.Modul.Obbera350_2010.TabPages2010
{
    using System;
    using Infragistics.Documents.Reports.Graphics;
    using Infragistics.Documents.Reports.Report;
    using Infragistics.Documents.Reports.Report.Section;
    using Infragistics.Documents.Reports.Report.Text;
    using System.Collections.Generic;
    using System.Resources;
    using System.Data;
    using Obbera.Base;
    using BrateVan;
    using BrateVan.Printing;
    using BrateVan.iTextSharpProducer;
    using ElnoRex;

    /// <summary>
    /// Kalibrierbericht der Sensoren.
    /// </summary>
    public class CalibrationReport
    {
        /// <summary>
        /// Von Infragistics vorgegebener Wert: Höhe einer Textzeile bei 12 pt Font.
        /// </summary>
        private const int ONE_LINE_HEIGHT = 14;


        private ResourceManager m_rm;

        /// <summary>
        /// aktuelle Seite, die beschrieben wird
        /// </summary>
        private ISectionPage m_page;

        /// <summary>
        /// Seriennummer des dargestellten Objektes
        /// </summary>
        private string m_strSerial;

        /// <summary>
        /// Name des dargestellten Objektes
        /// </summary>
        private string m_strName;

        /// <summary>
        /// Backing field of fY. Assign the position only through fY, because writing this field
        /// directly skips the page-break check.
        /// </summary>
        private float m_fy;

        /// <summary>
        /// Section that receives new pages. It is set in MakeReport before any page is added or fY
        /// is assigned.
        /// </summary>
        private ISection m_section;

        /// <summary>
        /// Report page
        /// </summary>
        private ISectionPage Page
        {
            get { return m_page; }
            set { m_page = value; }
        }

        /// <summary>
        /// Calibration data per sensor. Sensor blocks appear in the order in which this dictionary
        /// enumerates its keys.
        /// </summary>
        private System.Collections.Generic.Dictionary<Sensor350_2010, ElnoRex.Obbera350_2010.SensorCalData350> m_calData;

        /// <summary>
        /// Aktueller vertikaler Print-Offset.
        /// Wird die Seitenhöhe überschritten, wird eine neue Seite hinzugefügt.
        /// </summary>
        private float fY
        {
            get
            {
                return m_fy;
            }
            set
            {
                m_fy = value;
                // Breaks when the position comes within 34 points of the bottom. For example, on a
                // page 800 high, a value of 767 exceeds 766, so a page is added and the position
                // restarts at 2. Only the assignment is checked, so a block that was already
                // placed is never split.
                if (m_fy > Page.Height - 34)
                {
                    Page = m_section.AddPage();
                    // Same top offset that MakeReport uses for the first page.
                    m_fy = 2;
                }
            }
        }

        /// <summary>
        /// Initialisiert den Bericht.
        /// </summary>
        /// <param name="rm">Resource der aktuellen Sprache</param>
        /// <param name="calData">Enthält alle wichtigen Kalibrierungs-Informationen</param>
        /// <param name="strActualSerial">Seriennummer des dargestellten Sensor- bzw. Group- Objektes</param>
        /// <param name="strName">Namen des dargestellten Sensor- bzw. Group- Objektes</param>
        public CalibrationReport(ResourceManager rm,
                     Dictionary<ElnoRex.Sensor350_2010,
                                ElnoRex.Obbera350_2010.SensorCalData350> calData,
                     string strActualSerial, string strName)
        {
            // Only references are stored and nothing is rendered yet. Changes made to the
            // dictionary before MakeReport is called will appear in the report.
            this.m_rm = rm;
            this.m_strSerial = strActualSerial;
            this.m_strName = strName;
            this.m_calData = calData;
        }

        /// <summary>
        /// Erstellt den PDF-Bericht.
        /// </summary>
        /// <returns>Das Report-Object, das entweder gedruckt oder exportiert werden kann.</returns>
        public Infragistics.Documents.Reports.Report.Report MakeReport()
        {
            // Each call builds a new report and replaces m_section and m_page, so earlier reports
            // keep their own pages.
            Infragistics.Documents.Reports.Report.Report report = new Infragistics.Documents.Reports.Report.Report();
            m_section = report.AddSection();

            // LCID 1033 is English (United States), which gets Letter paper. Every other culture
            // gets A4.
            if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1033) // eng USA //-V112
            {
                m_section.PageSize = PageSizes.Letter;
            }
            else
            {
                // default is A4
                m_section.PageSize = PageSizes.A4;
            }
            // With zero margins all coordinates are absolute. The fixed offset of 20 in AddText
            // and AddHeader acts as the margin.
            m_section.PageMargins.All = 0; // don't use PMF margins here

            Page = m_section.AddPage();

            fY = 2;
            // The header starts at x = 20 and is Page.Width - 40 wide, which leaves 20 points on
            // each side.
            AddHeader(Page, Localize.GetText(m_rm, "Tab.Calibration.Text"),
                      0, fY, Page.Width - 40);

            // Caption und Table erstellen

            DataTable tableData = new DataTable("CalData");

            tableData.Columns.Add("Date", typeof (String));
            tableData.Columns.Add("Reference", typeof(String));
            tableData.Columns.Add("Actual", typeof(String));
            tableData.Columns.Add("CalFactor", typeof(String));

            tableData.Columns[0].Caption = Localize.GetText(m_rm, "Column.Date.Text");
            tableData.Columns[1].Caption = Localize.GetText(m_rm, "Column.Reference.Text");
            tableData.Columns[2].Caption = Localize.GetText(m_rm, "Column.Actual.Text");
            tableData.Columns[3].Caption = Localize.GetText(m_rm, "Column.Deviation.Text");

            // Width of the label column; both branches give 150. Values start at x = 150 and are
            // Page.Width - 170 wide, so after the offset of 20 they end at the page's right edge.
            float fColumnWidth;
            //LCID-Liste: http://www.microsoft.com/globaldev/reference/lcid-all.mspx

            // promt preference to english locale
            if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1033) // eng USA  //-V112
            {
                fColumnWidth = 150;
            }
            else
            {
                // default is 150
                fColumnWidth = 150;
            }

            // Allgemeine Informationen ausgeben

            fY += 40;
            AddText(Page, Localize.GetText(m_rm, "Column.Date.Text"),
                    0, fY, fColumnWidth);
            AddText(Page, DateTime.Now.ToString("d"), fColumnWidth, fY, Page.Width - fColumnWidth - 20);

            fY += ONE_LINE_HEIGHT;
            AddText(Page, Localize.GetText(m_rm, "Label.Device.Text"),
                    0, fY, fColumnWidth);
            AddText(Page, m_strName, fColumnWidth, fY, Page.Width - fColumnWidth - 20);

            fY += ONE_LINE_HEIGHT;
            AddText(Page, Localize.GetText(m_rm, "Label.SerialNumber.Text"),
                    0, fY, fColumnWidth);
            AddText(Page, m_strSerial, fColumnWidth, fY, Page.Width - fColumnWidth - 20);

            // Two line heights of space between the general information and the first sensor.
            fY += ONE_LINE_HEIGHT*2;

            // Sensoren ausgeben

            foreach (Sensor350_2010 sen in m_calData.Keys)
            {
                ElnoRex.Obbera350_2010.SensorCalData350 pSensorCalData = m_calData[sen];

                string strName = sen.Name;
                // A sensor named COH2 in any letter case is listed as CO.
                if (strName.ToUpperInvariant() == "COH2")
                {
                    strName = "CO";
                }

                // The subscript two is replaced with the ASCII digit, so "NO₂" prints as "NO2".
                AddText(Page, strName.Replace(System.Convert.ToString('₂'), "2"),
                        0, fY, fColumnWidth);
                fY += ONE_LINE_HEIGHT * 2;

                // Datensätze der letzten Kalibrierungen ausgeben
                int iOffset = 0;

                if (sen.SerialNumber > 0)
                {
                    AddText(Page, Localize.GetText(m_rm, "Label.SerialNumber.Text"),
                            0, fY, fColumnWidth);
                    AddText(Page, sen.SerialNumber.ToString(), fColumnWidth,
                            fY, Page.Width - fColumnWidth - 20);
                    fY += ONE_LINE_HEIGHT;
                    iOffset = ONE_LINE_HEIGHT;
                }

                if (pSensorCalData.CountRecal > 0)
                {
                    // Entry 0 supplies the date shown here. Entries 1 and above fill the table
                    // further down.
                    DateTime calibrationDate = pSensorCalData.Calibrations[0].Date;
                    // The date is printed only if it is later than 1 January 2010.
                    if (calibrationDate > new DateTime(2010,1,1))
                    {
                        AddText(Page, Localize.GetText(m_rm, "Label.CalibrationDate.Text"),
                                0, fY, fColumnWidth);
                        AddText(Page, calibrationDate.ToString("d"), fColumnWidth,
                                fY, Page.Width - fColumnWidth - 20);
                        fY += ONE_LINE_HEIGHT;

                        iOffset = ONE_LINE_HEIGHT;
                    }
                }

                if (pSensorCalData.CountRecal > 1)
                {
                    // interner Zähler triggert vor der Kalibrierung!
                    AddText(Page, Localize.GetText(m_rm, "Label.CountRecalibrations.Text"),
                            0, fY, fColumnWidth);
                    // The shown count is CountRecal minus one. For example, CountRecal 4 prints 3,
                    // and the table gets rows for entries 1, 2 and 3.
                    AddText(Page, (pSensorCalData.CountRecal - 1).ToString(), fColumnWidth,
                            fY, Page.Width - fColumnWidth - 20);
                    fY += ONE_LINE_HEIGHT;

                    iOffset = ONE_LINE_HEIGHT;
                }

                // Filter Lifetime
                if (sen.FilterLifeTime > 1.0f)
                {
                    AddText(Page, Localize.GetText(m_rm, "Label.ppmhMax.Text"),
                            0, fY, fColumnWidth);
                    AddText(Page, sen.FilterLifeTime.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh),
                            fColumnWidth, fY, Page.Width - fColumnWidth - 20);
                    fY += ONE_LINE_HEIGHT;
                    iOffset = ONE_LINE_HEIGHT;

                    // Filter Actual Usage
                    AddText(Page, Localize.GetText(m_rm, "Label.ppmhActual.Text"),
                            0, fY, fColumnWidth);
                    // Used amount is lifetime minus remaining. For example, 1000 - 250 gives 750
                    // ppmh, printed without decimals.
                    float filterUsage = sen.FilterLifeTime - sen.FilterRemaining;
                    AddText(Page, filterUsage.ToString("F0") + " " + Unit.GetUnitName(Einheit.ppmh),
                            fColumnWidth, fY, Page.Width - fColumnWidth - 20);
                    fY += ONE_LINE_HEIGHT;
                    iOffset = ONE_LINE_HEIGHT;
                }

                fY += iOffset;  // optional space

                // One DataTable is reused for all sensors, so it is cleared here to keep rows from
                // one sensor out of the next sensor's table.
                tableData.Rows.Clear();
                if (pSensorCalData.CountRecal > 1)
                {
                    for (int i = 1; i < pSensorCalData.CountRecal; i++)
                    {
                        // Each row holds the date, the reference and actual values in ppm, and
                        // NachKalfaktor minus 100 as a percentage. For example, 103 is printed as
                        // "3 %" in the column captioned as deviation.
                        DataRow row = tableData.NewRow();
                        row["Date"] = pSensorCalData.Calibrations[i].Date.ToString("d");
                        //Reference Value
                        row["Reference"] = pSensorCalData.Calibrations[i].Soll.ToString("F0") + " ppm";
                        // actual device reading
                        row["Actual"] = pSensorCalData.Calibrations[i].Ist.ToString("F0") + " ppm";
                        // deviation in percent
                        row["CalFactor"] = (pSensorCalData.Calibrations[i].NachKalfaktor - 100).ToString("F0") + " %";
                        tableData.Rows.Add(row);
                    }

                    // Leaves a line plus 6 points above the table.
                    fY += ONE_LINE_HEIGHT + 6;
                    DataTablePrinter printer = new DataTablePrinter(tableData, false, false);
                    // The printer may add pages. The page it returns becomes the current page, and
                    // later text is written there.
                    Page = printer.PrintPDF(m_section, Page, 20, fY, Page.Width - 40, Page.Height - fY);
                    // The next position is two lines below the table's end. Because it goes
                    // through the setter, this can itself start a new page.
                    fY = printer.GetYPos() + 2 * ONE_LINE_HEIGHT; // direct
                } // count >1
            } // all sensors of the group
            return report;
        }


        /// <summary>
        /// Writes one line of regular 10 pt text, shifted by 20 points right and down. The fY
        /// parameter hides the property, so this method never triggers a page break.
        /// </summary>
        private void AddText(ISectionPage page, string strText, float fX, float fY, float fWidth)
        {
            IText text = page.AddText(20 + fX, fY + 20);
            text.Width = new FixedWidth(fWidth);
            text.Height = new FixedHeight(ONE_LINE_HEIGHT);
            text.Style = new Infragistics.Documents.Reports.Report.Text.Style(
                new Infragistics.Documents.Reports.Graphics.Font(PDFWriter.GetEasternFontName(("Arial")), 10,
                                                       Infragistics.Documents.Reports.Graphics.FontStyle.Regular),
                                                       Brushes.Black);
            text.AddContent(strText);
        }

        /// <summary>
        /// Like AddText, but 20 pt bold and centered, in a box ten points taller than a text line.
        /// </summary>
        private void AddHeader(ISectionPage page, string strText, float fX, float fY, float fWidth)
        {
            IText text = page.AddText(20 + fX, fY + 20);
            text.Width = new FixedWidth(fWidth);
            text.Height = new FixedHeight(ONE_LINE_HEIGHT+10);
            text.Style = new Infragistics.Documents.Reports.Report.Text.Style(
                new Infragistics.Documents.Reports.Graphics.Font(PDFWriter.GetEasternFontName(("Arial")), 20,
                                                       Infragistics.Documents.Reports.Graphics.FontStyle.Bold),
                                                       Brushes.Black);
            text.Alignment.Horizontal = Alignment.Center;
            text.AddContent(strText);
        }
    }
}
