/*
 * Exports measurement data to Excel workbooks with the Infragistics Excel library. Export loads a
 * measurement, its heating system and its customer from the database and writes them as
 * label/value sheets. It also reads the measurement's XML protocol and writes one row per
 * measurement block onto the first sheet. ExportOnline and ExportOnline360 instead copy a ListView
 * or a DataTable into a single sheet. Every date is stored as an Excel serial day count from
 * 1899-12-30 and displayed with the culture-based pattern from GetDateTimeFormat. Each public
 * method returns true only after the workbook is saved; on an exception it shows the message and
 * returns false.
 */
using System;

namespace ElnoRex
{
    public class ImportExportXLS
    {
        /// <summary>
        /// Writes the measurement's fields as label/value rows, with the label in column 0 and the
        /// value in column 1. Skipped fields use no row, so the rows stay packed. A date or
        /// O2Ref/CO2max value that fails to parse throws here; the exception reaches the catch in
        /// Export, and the workbook is then not saved.
        /// </summary>
        private static void WriteMeasurementData(Obbera.Base.ProgramType programType, DalmeRex.Database database, Infragistics.Documents.Excel.Worksheet worksheetInformation, Obbera.Base.FieldList measurementDetails)
        {
            // Excel's serial day zero. Subtracting this from a DateTime gives the number Excel
            // shows as that date: one day after it is 1.0, and a time of noon adds 0.5.
            DateTime dtRef = new DateTime(1899, 12, 30);
            // The label and value columns get the same width.
            worksheetInformation.Columns[0].Width = 7680;
            worksheetInformation.Columns[1].Width = 7680;
            int nRow = 0;
            for (int i = 0; i < measurementDetails.Count; i++)
            {
                // The localized label is looked up once per field, before the switch, and every
                // branch that writes a row uses it.
                string text = BrateVan.Fieldname.GetLocalizedName("Measurement", measurementDetails.GetFieldName(i));
                switch (measurementDetails.GetFieldName(i))
                {
                    // These fields are left out of the sheet. The break comes before nRow++, so
                    // they leave no blank row.
                    case "Ranges":
                    case "Protocol":
                    case "LastChange":
                    case "ReplikID":
                    case "Signature":
                    case "ApplicationData":
                    case "MeasurementRanges":
                    case "SystemID":
                        break;
                    case "Type":
                        {
                            // Maps the stored type value to a display name through the field list
                            // from MeasureTypes.TranslateNames; the raw value is not written.
                            Obbera.Base.FieldList fields = ElnoRex.MeasureTypes.TranslateNames(database, programType);
                            string field = fields.GetField(measurementDetails.GetField(i));
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = field;
                            nRow++;
                            break;
                        }
                    case "MeasureTime":
                    case "EndTime":
                        // The date format is set on the cell at nRow before the value is written
                        // into that same cell.
                        worksheetInformation.Rows[nRow].Cells[1].CellFormat.FormatString = GetDateTimeFormat();
                        {
                            // Parsed with the invariant culture because stored values are
                            // culture-neutral. There is no try here, so a bad value ends the whole
                            // export.
                            DateTime dateTime = System.DateTime.Parse(measurementDetails.GetField(i), System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
                            TimeSpan timeSpan = dateTime - dtRef;
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            // The value is a number of days, not text, so Excel can sort and
                            // calculate with it and shows it through the format set above.
                            worksheetInformation.Rows[nRow].Cells[1].Value = timeSpan.TotalDays;
                            nRow++;
                            break;
                        }
                    case "O2Ref":
                    case "CO2max":
                        {
                            // An unparsable value throws out of this method; unlike the default
                            // case, there is no text fallback.
                            float value = float.Parse(measurementDetails.GetField(i), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            // A negative value counts as not set. The cells stay empty, but nRow
                            // is still advanced, so a blank row appears.
                            if (value >= 0f)
                            {
                                worksheetInformation.Rows[nRow].Cells[0].Value = text;
                                // The stored value is a percentage. For example, 21 becomes 0.21,
                                // and Excel's "%" format shows it as "21.0 %". Rounding to 4
                                // places removes float noise from the division.
                                worksheetInformation.Rows[nRow].Cells[1].Value = System.Math.Round((double)(value / 100f), 4);
                                worksheetInformation.Rows[nRow].Cells[1].CellFormat.FormatString = "0.0 %";
                            }
                            nRow++;
                            break;
                        }
                    default:
                        // The value is stored as a number when it parses, otherwise as the
                        // original text. An empty field fails the parse and is written as empty
                        // text.
                        try
                        {
                            float value = float.Parse(measurementDetails.GetField(i), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = value;
                        }
                        catch
                        {
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = measurementDetails.GetField(i);
                        }
                        nRow++;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the heating system's fields as label/value rows, in the same way as
        /// WriteMeasurementData. For the SmokeAndComfort program type it drops the power text
        /// fields and relabels the boiler fields from this assembly's resources.
        /// </summary>
        private static void WriteLocationData(Obbera.Base.ProgramType programType, Infragistics.Documents.Excel.Worksheet worksheetInformation, Obbera.Base.FieldList fieldsSystem)
        {
            DateTime dtRef = new DateTime(1899, 12, 30);
            worksheetInformation.Columns[0].Width = 7680;
            worksheetInformation.Columns[1].Width = 7680;
            int nRow = 0;
            for (int i = 0; i < fieldsSystem.Count; i++)
            {
                string text = BrateVan.Fieldname.GetLocalizedName("System", fieldsSystem.GetFieldName(i));
                switch (fieldsSystem.GetFieldName(i))
                {
                    // These fields get no row, and nRow is not advanced.
                    case "LastChange":
                    case "ReplikID":
                    case "Selection":
                    case "DataSheet":
                    case "SystemID":
                    case "CustomerID":
                    case "BoilerPower":
                    case "FurnacePower":
                    case "ComplThirdPSameasFolder":
                        break;
                    // Only a field named exactly "abc" takes this date branch. Its value is
                    // converted to a serial day count like the measurement times.
                    case "abc":
                        worksheetInformation.Rows[nRow].Cells[1].CellFormat.FormatString = GetDateTimeFormat();
                        {
                            DateTime dateTime = System.DateTime.Parse(fieldsSystem.GetField(i), System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
                            TimeSpan timeSpan = dateTime - dtRef;
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = timeSpan.TotalDays;
                            nRow++;
                            break;
                        }
                    default:
                        {
                            if (programType == Obbera.Base.ProgramType.SmokeAndComfort)
                            {
                                // Resources come from the "ElnoRex.ElnoRex" base name in the
                                // assembly that holds this class, the same set Export uses for its
                                // captions.
                                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", System.Reflection.Assembly.GetAssembly(System.Type.GetType("ElnoRex.ImportExportXLS")));
                                // This break leaves the switch before nRow++, so these two fields
                                // take no row at all.
                                if (fieldsSystem.GetFieldName(i) == "FurnacePowerText" || fieldsSystem.GetFieldName(i) == "BoilerPowerText")
                                    break;
                                // These resource labels replace the text from GetLocalizedName
                                // only for the SmokeAndComfort program type.
                                if (fieldsSystem.GetFieldName(i) == "BoilerManufacturer")
                                    text = Obbera.Base.Localize.GetText(rm, "Label.BoilerManufacturer.Text");
                                if (fieldsSystem.GetFieldName(i) == "BoilerType")
                                    text = Obbera.Base.Localize.GetText(rm, "Label.BoilerType.Text");
                                if (fieldsSystem.GetFieldName(i) == "BoilerYear")
                                    text = Obbera.Base.Localize.GetText(rm, "Label.BoilerYear.Text");

                            }
                            // Numeric text is stored as a number and anything else as text, as in
                            // the other writers.
                            try
                            {
                                float value = float.Parse(fieldsSystem.GetField(i), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                worksheetInformation.Rows[nRow].Cells[0].Value = text;
                                worksheetInformation.Rows[nRow].Cells[1].Value = value;
                            }
                            catch
                            {
                                worksheetInformation.Rows[nRow].Cells[0].Value = text;
                                worksheetInformation.Rows[nRow].Cells[1].Value = fieldsSystem.GetField(i);
                            }
                            nRow++;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Writes the customer's (or folder's) fields as label/value rows, following the same
        /// pattern as the location writer but with a shorter skip list.
        /// </summary>
        private static void WriteCustomerData(Obbera.Base.ProgramType programType, Infragistics.Documents.Excel.Worksheet worksheetInformation, Obbera.Base.FieldList fieldsCustomer)
        {
            DateTime dtRef = new DateTime(1899, 12, 30);
            worksheetInformation.Columns[0].Width = 7680;
            worksheetInformation.Columns[1].Width = 7680;
            int nRow = 0;
            for (int i = 0; i < fieldsCustomer.Count; i++)
            {
                string text = BrateVan.Fieldname.GetLocalizedName("Customer", fieldsCustomer.GetFieldName(i));
                switch (fieldsCustomer.GetFieldName(i))
                {
                    // Database keys and bookkeeping fields are left out and take no row.
                    case "LastChange":
                    case "ReplikID":
                    case "CustomerID":
                        break;
                    // Only a field named exactly "abc" is treated as a date here.
                    case "abc":
                        worksheetInformation.Rows[nRow].Cells[1].CellFormat.FormatString = GetDateTimeFormat();
                        {
                            DateTime dateTime = System.DateTime.Parse(fieldsCustomer.GetField(i), System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
                            TimeSpan timeSpan = (dateTime - dtRef);
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = timeSpan.TotalDays;
                            nRow++;
                            break;
                        }
                    // Any other field is written as a number if it parses with the invariant
                    // culture, otherwise as its text.
                    default:
                        try
                        {
                            float value = float.Parse(fieldsCustomer.GetField(i), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = value;
                        }
                        catch
                        {
                            worksheetInformation.Rows[nRow].Cells[0].Value = text;
                            worksheetInformation.Rows[nRow].Cells[1].Value = fieldsCustomer.GetField(i);
                        }
                        nRow++;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds and saves a workbook for one measurement. The order matters: system details must
        /// be read before the customer, because the customer is found through the system's
        /// CustomerID. The protocol must be parsed before the information sheet is written, because
        /// parsing adds instrument and fuel fields to measurementDetails. Returns false, without
        /// saving, when the measurement is not found, the protocol fails to parse (error 18000) or
        /// anything else throws.
        /// </summary>
        public static bool Export(Obbera.Base.ProgramType programType, DalmeRex.Database database, string strFileName, string strMeasurementID, bool bCheckSignature, bool bIgnoreSecret, Obbera.Base.FieldList fieldsAdd)
        {
            try
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", System.Reflection.Assembly.GetAssembly(System.Type.GetType("ElnoRex.ImportExportXLS")));
                DateTime dtRef = new DateTime(1899, 12, 30);

                Infragistics.Documents.Excel.Workbook workbook = new Infragistics.Documents.Excel.Workbook();
                // The extension is compared without regard to case. Only ".xlsx" selects the 2007
                // format; every other name is written in the 97–2003 format.
                if (strFileName.ToUpperInvariant().EndsWith(".XLSX"))
                    workbook.SetCurrentFormat(Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                else
                    workbook.SetCurrentFormat(Infragistics.Documents.Excel.WorkbookFormat.Excel97To2003);


                // For the Folder program type, the customer sheet is captioned as a folder
                // instead.
                string strCustomerCaption = Obbera.Base.Localize.GetText(rm, "Worksheet.Customer.Text");
                if (programType == Obbera.Base.ProgramType.Folder)
                    strCustomerCaption = Obbera.Base.Localize.GetText(rm, "Worksheet.Folder.Text");

                // The worksheets are created in tab order, with the measurement sheet first. The
                // input-fields sheet, if any, is appended later as the fifth sheet.
                Infragistics.Documents.Excel.Worksheet worksheetMeasurement = workbook.Worksheets.Add("obbera");
                Infragistics.Documents.Excel.Worksheet worksheetInformation = workbook.Worksheets.Add(Obbera.Base.Localize.GetText(rm, "Worksheet.Information.Text"));
                Infragistics.Documents.Excel.Worksheet worksheetCustomer = workbook.Worksheets.Add(strCustomerCaption);
                Infragistics.Documents.Excel.Worksheet worksheetLocation = workbook.Worksheets.Add(Obbera.Base.Localize.GetText(rm, "Worksheet.Location.Text"));

                DalmeRex.Measurement measurement = new DalmeRex.Measurement(database);
                // If this returns null, nothing is written or saved, and control falls through to
                // the final return false.
                Obbera.Base.FieldList measurementDetails = measurement.GetMeasurementDetails(strMeasurementID, bCheckSignature, true);
                if (measurementDetails != null)
                {
                    DalmeRex.Config config = new DalmeRex.Config(database);
                    string type = measurementDetails.GetField("Type");
                    // The configuration supplies default ranges per measurement type, under the
                    // key "MeasureRanges.<type>".
                    string keyrange = "MeasureRanges." + type;
                    string ranges = config.getValueLong(keyrange, String.Empty);
                    int[] iRanges = null;
                    // The measurement's own Ranges field takes priority; the configured default is
                    // used only when that field is empty.
                    string strRanges = measurementDetails.GetField("Ranges");
                    if (strRanges.Length == 0)
                        strRanges = ranges;
                    if (strRanges.Length > 0)
                    {
                        // The ranges are '$'-separated integers. They are read in pairs below, as
                        // a start row and a row count, to color blocks. A non-integer entry makes
                        // Convert.ToInt32 throw, which ends the export.
                        string[] astrRanges = strRanges.Split('$');
                        if (astrRanges != null)
                        {
                            iRanges = new int[astrRanges.Length];
                            for (int i = 0; i < astrRanges.Length; i++)
                            {
                                if (i < iRanges.Length)
                                    iRanges[i] = System.Convert.ToInt32(astrRanges[i]);
                            }
                        }
                    }


                    DalmeRex.HeatingSystem systems = new DalmeRex.HeatingSystem(database);
                    // Both the location sheet and the customer lookup depend on these system
                    // details.
                    Obbera.Base.FieldList fieldsSystem = systems.GetSystemDetails(measurementDetails.GetField("SystemID"), true);

                    WriteLocationData(programType, worksheetLocation, fieldsSystem);

                    DalmeRex.Customer customer = new DalmeRex.Customer(database);
                    Obbera.Base.FieldList fieldsCustomer = customer.GetCustomerDetails(fieldsSystem.GetField("CustomerID"), true);

                    WriteCustomerData(programType, worksheetCustomer, fieldsCustomer);

                    // "InputFields.<type>" holds groups of four '$'-separated entries. Only the
                    // first entry (the label) and the second (a key into the application data) are
                    // used. Integer division drops any incomplete trailing group: for example, 9
                    // entries give 2 rows.
                    string strInputKey = "InputFields." + type;
                    string strInputFields = config.getValueLong(strInputKey, String.Empty);
                    if (strInputFields.Length > 0)
                    {
                        Infragistics.Documents.Excel.Worksheet worksheetInput;
                        worksheetInput = workbook.Worksheets.Add(Obbera.Base.Localize.GetText(rm, "Worksheet.InputFields.Text"));
                        worksheetInput.Columns[0].Width = 7680;
                        worksheetInput.Columns[1].Width = 7680;

                        Obbera.Base.FieldList fields = new Obbera.Base.FieldList();
                        // GetApplicationData fills the empty list passed in; its values are then
                        // looked up by the second entry of each group.
                        measurement.GetApplicationData(strMeasurementID, fields);
                        string[] astrInput = strInputFields.Split('$');
                        for (int i = 0; i < (astrInput.Length / 4); i++)
                        {
                            worksheetInput.Rows[i].Cells[0].Value = astrInput[i * 4];
                            worksheetInput.Rows[i].Cells[1].Value = fields.GetField(astrInput[(i * 4) + 1]);
                        }
                    }

                    // The protocol is XML held as a string. It is read as a forward-only stream
                    // rather than loaded as a document.
                    string protocol = measurementDetails.GetField("Protocol");
                    // iBlock counts measurement blocks (M1, M2 ...), iChannel counts channel values within
                    // the current block (Ch1, Ch2 ...), and iChannelInfo counts channel headers
                    // (ChannelInfo1 ...). Each element name is matched only while its counter
                    // points at it.
                    int iBlock = 1;
                    int iChannel = 1;
                    int iChannelInfo = 1;

                    // Set by a Diluted="1" attribute on the element currently open. It is cleared
                    // at every element start and after each channel value, so it only affects the
                    // next channel value written.
                    bool bDiluted = false;

                    // Holds the most recent text node. End-element handlers read it as the content
                    // of the element just closed.
                    string strValue = String.Empty;
                    // The name of the next block element expected; it advances to M2, M3 and so on
                    // as each block closes. strKeyValue is the next channel element expected
                    // inside the current block.
                    string strKey = "M1";
                    string strKeyValue = String.Empty;
                    string strChannelInfo = "ChannelInfo1";
                    string strUnit = String.Empty;
                    string strName = String.Empty;

                    DateTime dtStart = DateTime.MinValue;
                    // Row 0 is the header row. Each block start increments row, so block n is
                    // written to row n.
                    int row = 0;
                    String strInstrument = String.Empty;
                    string strInstrumentID = String.Empty;
                    string strFuel = String.Empty;
                    string strO2Ref = String.Empty;
                    string strCO2Max = String.Empty;

                    string sDateTimeFormat = GetDateTimeFormat();

                    // title row
                    worksheetMeasurement.Rows[0].CellFormat.Font.Bold = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;
                    // Column 0 holds the timestamp and column 1 the seconds since the first
                    // timestamp. Channel n goes to column n + 1, where its ChannelInfo n header is
                    // also written.
                    worksheetMeasurement.Columns[0].Width = 5120;
                    worksheetMeasurement.Rows[0].Cells[0].Value = Obbera.Base.Localize.GetText(rm, "Column.DateTime.Text");
                    worksheetMeasurement.Rows[0].Cells[1].Value = Obbera.Base.Localize.GetText(rm, "Column.SecRuntime.Text");

                    System.IO.StringReader strReader = new System.IO.StringReader(protocol);
                    try
                    {
                        var color = System.Drawing.Color.Black;
                        System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(strReader);
                        // With no resolver, the reader does not load external DTDs or entities
                        // referenced by the protocol.
                        textReader.XmlResolver = null;
                        // A start element marks a block start and the diluted flag, a text node
                        // stores the value, and each end element is dispatched by name using that
                        // stored value.
                        while (textReader.Read())
                        {
                            System.Xml.XmlNodeType nType = textReader.NodeType;
                            switch (nType)
                            {
                                case System.Xml.XmlNodeType.Element:
                                    bDiluted = false;
                                    if (textReader.HasAttributes)
                                    {
                                        for (int i = 0; i < textReader.AttributeCount; i++)
                                        {
                                            textReader.MoveToAttribute(i);
                                            if (textReader.Name == "Diluted" && textReader.Value == "1")
                                                bDiluted = true;
                                        }
                                        // Moves back from the attributes to the element, so that
                                        // Name below refers to the element and not to the last
                                        // attribute read.
                                        textReader.MoveToElement();
                                    }
                                    // When a block opens, the channel count restarts at Ch1 and
                                    // the block's color is chosen from the ranges.
                                    if (textReader.Name.Equals(strKey))  // next measurement block
                                    {
                                        row++;
                                        iChannel = 1;
                                        strKeyValue = "Ch1";
                                        color = System.Drawing.Color.Black;
                                        if (iRanges != null)
                                        {
                                            // The pairs are (start, count), and a row matches when
                                            // start < row <= start + count. The first pair gives
                                            // red and the second green, both ending the search.
                                            // The third gives blue, and later pairs give yellow.
                                            // For example, [0,5,5,10] colors rows 1–5 red, rows
                                            // 6–15 green and leaves the rest black.
                                            for (int i = 0; i < iRanges.Length; i += 2)
                                            {
                                                if (row > iRanges[i] && row <= (iRanges[i] + iRanges[i + 1]))
                                                {
                                                    color = System.Drawing.Color.Yellow;
                                                    if (i == 0)
                                                    {
                                                        color = System.Drawing.Color.Red;
                                                        break;
                                                    }
                                                    else if (i == 2)
                                                    {
                                                        color = System.Drawing.Color.Green;
                                                        break;
                                                    }
                                                    else if (i == 4)
                                                    {
                                                        color = System.Drawing.Color.Blue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;

                                case System.Xml.XmlNodeType.EndElement:
                                    // Header elements outside the blocks are captured here for the
                                    // information sheet.
                                    if (textReader.Name.Equals("Instrument"))
                                        strInstrument = strValue;
                                    else if (textReader.Name.Equals("SerialNumber"))
                                        strInstrumentID = strValue;
                                    else if (textReader.Name.Equals("CO2max"))
                                        strCO2Max = strValue;
                                    else if (textReader.Name.Equals("O2Ref"))
                                        strO2Ref = strValue;
                                    else if (textReader.Name.Equals("Fuel"))
                                        strFuel = strValue;
                                    else if (textReader.Name.Equals("Channels"))
                                    {
                                    }
                                    else if (textReader.Name.Equals(strKey))
                                    {
                                        // When a block closes, the key moves to the next block's
                                        // name: after M1, the key becomes M2. strKeyValue takes
                                        // the last text value until the next block start resets it
                                        // to Ch1.
                                        strKeyValue = strValue;
                                        iBlock++;
                                        strKey = "M" + iBlock.ToString();

                                    }
                                    else if (textReader.Name.Equals(strKeyValue))
                                    {
                                        // A value with a ':' after its first character is tried as
                                        // a date first. If parsing fails, it is handled as a
                                        // number.
                                        int endIndex = -1;
                                        bool bDateWritten = false;
                                        endIndex = strValue.IndexOf(":");
                                        if (endIndex > 0)
                                        {
                                            try
                                            {
                                                DateTime dtTime = System.DateTime.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
                                                // The date is written as text in the current
                                                // culture's general format, not as a serial number.
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].Value = dtTime.ToString("G", System.Globalization.DateTimeFormatInfo.CurrentInfo);
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.FormatString = sDateTimeFormat;
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.Font.ColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(color);
                                                bDateWritten = true;
                                            }
                                            catch { }
                                        }
                                        // Values that are not dates get a number format whose
                                        // decimal places match the source text; the color is set
                                        // first, whether or not the parse succeeds.
                                        if (!bDateWritten)
                                        {

                                            endIndex = strValue.IndexOf(".");
                                            worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.Font.ColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(color);
                                            if (endIndex > 0)
                                            {
                                                // The decimal places shown match those in the source
                                                // text. For example, "12.345" gives 3 places and the
                                                // format "0.000", since Excel format strings always
                                                // use '.' as the decimal separator.
                                                int iDecimalPlaces = strValue.Length - (endIndex + 1);
                                                string strFormatString = "0.";
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.FormatString = strFormatString.PadRight(2 + iDecimalPlaces, '0');
                                            }
                                            else
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.FormatString = "0";
                                            // Diluted values are shown in italics. Parsing as
                                            // decimal with the invariant culture keeps the digits
                                            // exactly; text that does not parse is written as it
                                            // stands.
                                            try
                                            {
                                                if (bDiluted)
                                                    worksheetMeasurement.Rows[row].Cells[iChannel + 1].CellFormat.Font.Italic = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;
                                                decimal value = decimal.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].Value = value;
                                            }
                                            catch
                                            {
                                                worksheetMeasurement.Rows[row].Cells[iChannel + 1].Value = strValue;
                                            }
                                        }

                                        // Moves to the next channel name, for example from Ch1 to
                                        // Ch2, so the next matching end element fills the next
                                        // column.
                                        bDiluted = false;
                                        iChannel++;
                                        strKeyValue = "Ch" + iChannel.ToString();

                                    }
                                    else if (textReader.Name.Equals(strChannelInfo))
                                    {
                                        // The header is built as unit then name, for example unit
                                        // "ppm" and name "CO" give "ppm CO". A channel named
                                        // "Endtime" gets the localized end label instead, and its
                                        // unit is dropped.
                                        if (strName == "Endtime")
                                            strUnit = Obbera.Base.Localize.GetText(rm, "Label.End.Text");
                                        else if (strName.Length > 0)
                                            strUnit = (strUnit + " " + strName);
                                        worksheetMeasurement.Rows[0].Cells[iChannelInfo + 1].Value = Obbera.Base.Unicode.VisibleChars(strUnit.Trim());
                                        // Unit and name are cleared so they do not carry over into
                                        // the next channel header.
                                        strName = String.Empty;
                                        strUnit = String.Empty;
                                        iChannelInfo++;
                                        strChannelInfo = "ChannelInfo" + iChannelInfo.ToString();
                                    }

                                    else if (textReader.Name.Equals("Time"))
                                    {
                                        try
                                        {
                                            DateTime dateTime = System.DateTime.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
                                            if (dtStart == DateTime.MinValue)
                                                dtStart = dateTime;
                                            TimeSpan timeSpan1 = dateTime - dtRef;
                                            worksheetMeasurement.Rows[row].Cells[0].Value = timeSpan1.TotalDays;
                                            worksheetMeasurement.Rows[row].Cells[0].CellFormat.FormatString = sDateTimeFormat;
                                            worksheetMeasurement.Rows[row].Cells[0].CellFormat.Font.ColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(color);
                                            TimeSpan timeSpan2 = dateTime - dtStart;
                                            worksheetMeasurement.Rows[row].Cells[1].Value = (int)timeSpan2.TotalSeconds;
                                            worksheetMeasurement.Rows[row].Cells[1].CellFormat.Font.ColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(color);
                                        }
                                        catch
                                        {
                                        }
                                        strValue = String.Empty;
                                    }

                                    else if (textReader.Name.Equals("Unit"))
                                    {
                                        // Unit and Name are held here until their ChannelInfo
                                        // element closes and the header is written.
                                        strUnit = strValue;
                                        strValue = String.Empty;
                                    }
                                    else if (textReader.Name.Equals("Name"))
                                    {
                                        strName = strValue;
                                        strValue = String.Empty;
                                    }
                                    break;

                                case System.Xml.XmlNodeType.Text:
                                    // Only the last text node before an end element is kept.
                                    strValue = textReader.Value;
                                    break;
                                case System.Xml.XmlNodeType.Attribute:
                                    break;
                                default:
                                    break;
                            }
                        }
                        textReader.Close();
                    }
                    catch (System.Exception ex)
                    {
                        // A protocol error is reported as error 18000 with the exception message,
                        // and the export stops without saving.
                        strReader.Close();
                        Obbera.UI.Errors.Error.showErrorText(rm, 18000, ex.Message);
                        return false;
                    }
                    strReader.Close();
                    // The instrument and serial number are always added, even when empty. Fuel,
                    // O2Ref and CO2max are added only when the protocol contains them.
                    measurementDetails.AddField("Instrument", strInstrument);
                    measurementDetails.AddField("SerialNumber", strInstrumentID);

                    if (strFuel != String.Empty)
                        measurementDetails.AddField("Fuel", strFuel);
                    if (strO2Ref != String.Empty)
                        measurementDetails.AddField("O2Ref", strO2Ref);
                    if (strCO2Max != String.Empty)
                        measurementDetails.AddField("CO2max", strCO2Max);

                    // The information sheet is written only now, so that the fields taken from the
                    // protocol appear on it and O2Ref/CO2max get the percent formatting.
                    WriteMeasurementData(programType, database, worksheetInformation, measurementDetails);
                    workbook.Save(strFileName, null);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Obbera.UI.TMessageBox.Show(ex.Message);
                return false;
            }
            // Reached only when the measurement details are not found.
            return false;
        }

        /// <summary>
        /// Copies a ListView into one sheet. Sheet column 1 is inserted for the runtime in seconds,
        /// so list column i &gt; 0 maps to sheet column i + 1. Rows from listViewResult, if given,
        /// are appended below the data rows.
        /// </summary>
        public static bool ExportOnline(DalmeRex.Database database, System.Windows.Forms.ListView listView, System.Windows.Forms.ListView listViewResult, string strFilename)
        {
            try
            {
                Infragistics.Documents.Excel.Workbook workbook = new Infragistics.Documents.Excel.Workbook();
                if (strFilename.ToUpperInvariant().EndsWith(".XLSX"))
                    workbook.SetCurrentFormat(Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                else
                    workbook.SetCurrentFormat(Infragistics.Documents.Excel.WorkbookFormat.Excel97To2003);


                Infragistics.Documents.Excel.Worksheet worksheet = workbook.Worksheets.Add("obbera");
                // title row
                worksheet.Rows[0].CellFormat.Font.Bold = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;
                worksheet.Columns[0].CellFormat.FormatString = GetDateTimeFormat();
                worksheet.Columns[0].Width = 5120;
                DateTime dtRef = new DateTime(1899, 12, 30);

                int columnCount = listView.Columns.Count;


                // The subscript-two character is replaced by a plain "2" in captions: "CO₂"
                // becomes "CO2".
                string replace = Convert.ToString('\u2082', System.Globalization.NumberFormatInfo.InvariantInfo);

                for (int i = 0; i < columnCount; i++)
                {
                    // List column 0 maps to sheet column 0, and list columns from 1 on shift right
                    // by one, leaving column 1 free for the runtime.
                    int idx = i;
                    if (idx > 0)
                        idx++;
                    worksheet.Rows[0].Cells[idx].Value = listView.Columns[i].Text.Replace(replace, "2");
                }

                var rm = new System.Resources.ResourceManager("ElnoRex.ElnoRex", System.Reflection.Assembly.GetAssembly(typeof(ImportExportXLS)));
                worksheet.Rows[0].Cells[1].Value = Obbera.Base.Localize.GetText(rm, "Column.SecRuntime.Text");

                int itemCount = listView.Items.Count;
                if (itemCount > 0)
                {
                    // Number formats are taken from the first item's text. For example, "12,34"
                    // under a ',' decimal separator gives pos 2 and PadRight(4), which is "0.00";
                    // Excel formats always use '.'.
                    worksheet.Columns[1].CellFormat.FormatString = "0";
                    for (int col_idx = 1; col_idx < columnCount; col_idx++)
                    {
                        // measurement data
                        string value = listView.Items[0].SubItems[col_idx].Text;
                        int pos = value.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                        string strFormat = "0";
                        if (pos >= 0)
                        {
                            strFormat += ".";
                            strFormat = strFormat.PadRight(value.Length - pos +1, '0');
                        }
                        worksheet.Columns[col_idx+1].CellFormat.FormatString = strFormat; 
                        // The column width grows with the length of the header text, 330 units per
                        // character.
                        worksheet.Columns[col_idx+1].Width = listView.Columns[col_idx].Text.Length *330;
                    }
                }
                // Data starts at row 1, just below the header row.
                int count = 1;
                DateTime dtStart = DateTime.MinValue;
                foreach (System.Windows.Forms.ListViewItem item in listView.Items)
                {
                    try
                    {
                        // The list shows culture-formatted text, so it is parsed with the current
                        // culture. On failure, columns 0 and 1 stay empty but the row is still
                        // written.
                        DateTime dtTime = System.DateTime.Parse(item.SubItems[0].Text, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                        if (dtStart == DateTime.MinValue)
                            dtStart = dtTime;
                        TimeSpan timeSpan1 = dtTime - dtRef;
                        worksheet.Rows[count].Cells[0].Value = timeSpan1.TotalDays;
                        TimeSpan timeSpan2 = dtTime - dtStart;
                        worksheet.Rows[count].Cells[1].Value = (int)timeSpan2.TotalSeconds;
                    }
                    catch
                    {
                    }

                    for (int idx = 1; idx < columnCount; ++idx)
                    {
                        try
                        {
                            double value = Convert.ToDouble(item.SubItems[idx].Text);
                            worksheet.Rows[count].Cells[idx + 1].Value = value;
                            if (item.SubItems[idx].Font.Italic)
                                worksheet.Rows[count].Cells[idx + 1].CellFormat.Font.Italic = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;

                        }
                        catch
                        {
                            worksheet.Rows[count].Cells[idx + 1].Value = item.SubItems[idx].Text;
                        }
                    }
                    count++;
                }
                // Result rows copy column 0 as plain text instead of a date and leave the runtime
                // column empty.
                if (listViewResult != null && listViewResult.Items.Count > 0)
                {
                    foreach (System.Windows.Forms.ListViewItem item in listViewResult.Items)
                    {
                        try
                        {
                            worksheet.Rows[count].Cells[0].Value = item.SubItems[0].Text;
                        }
                        catch
                        {
                        }

                        for (int idx = 1; idx < columnCount; ++idx)
                        {
                            try
                            {
                                double value = Convert.ToDouble(item.SubItems[idx].Text);
                                worksheet.Rows[count].Cells[idx + 1].Value = value;
                                if (item.SubItems[idx].Font.Italic)
                                    worksheet.Rows[count].Cells[idx + 1].CellFormat.Font.Italic = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;

                            }
                            catch
                            {
                                worksheet.Rows[count].Cells[idx + 1].Value = item.SubItems[idx].Text;
                            }
                        }
                        count++;
                    }
                }
                workbook.Save(strFilename, null);
                return true;
            }
            catch (Exception ex)
            {
                Obbera.UI.TMessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds an Excel format from the current culture's short date and long time patterns.
        /// "tt" becomes Excel's "AM/PM" token: for example, "h:mm:ss tt" becomes "h:mm:ss AM/PM".
        /// </summary>
        private static string GetDateTimeFormat()
        {
            return System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern.Replace("tt", "AM/PM");
        }
        /// <summary>
        /// Copies a DataTable into one sheet. The columns map one to one, with no runtime column.
        /// Column 0 is parsed as a date, and cells that are not numbers are written as "-".
        /// </summary>
        public static bool ExportOnline360(DalmeRex.Database database, System.Data.DataTable dataTable, string strFilename)
        {
            try
            {
                Infragistics.Documents.Excel.Workbook workbook = new Infragistics.Documents.Excel.Workbook();
                Infragistics.Documents.Excel.Worksheet worksheet = workbook.Worksheets.Add("Online");
                // title row
                worksheet.Rows[0].CellFormat.Font.Bold = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;
                worksheet.Columns[0].CellFormat.FormatString = GetDateTimeFormat();
                worksheet.Columns[0].Width = 5120;
                DateTime dtRef = new DateTime(1899, 12, 30);

                int columnCount = dataTable.Columns.Count;

                string replace = Convert.ToString('\u2082', System.Globalization.NumberFormatInfo.InvariantInfo);

                for (int i = 0; i < columnCount; i++)
                {
                    // The headers are the column captions, with subscript two replaced by "2".
                    worksheet.Rows[0].Cells[i].Value = dataTable.Columns[i].Caption.Replace(replace, "2");
                }

                int itemCount = dataTable.Rows.Count;
                if (itemCount > 0)
                {
                    System.Data.DataRow row = dataTable.Rows[0];
                    for (int col_idx = 1; col_idx < columnCount; col_idx++)
                    {
                        // measurement data
                        string value = row[col_idx] as string;
                        int pos = value.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                        string strFormat = "0";
                        if (pos >= 0)
                        {
                            strFormat += ".";
                            strFormat = strFormat.PadRight(value.Length - pos + 1, '0');
                        }
                        worksheet.Columns[col_idx].CellFormat.FormatString = strFormat;
                    }
                }

                for (int idx = 0; idx < itemCount; ++idx)
                {
                    System.Data.DataRow row = dataTable.Rows[idx];
                    try
                    {
                        // The date text is parsed with the current culture and stored as a serial
                        // day count. If parsing fails, the cell is left empty.
                        DateTime dtTime = System.DateTime.Parse(row[0] as string, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                        TimeSpan timeSpan1 = dtTime - dtRef;
                        worksheet.Rows[idx + 1].Cells[0].Value = timeSpan1.TotalDays;
                    }
                    catch
                    {
                    }
                    for (int col_idx = 1; col_idx < columnCount; ++col_idx)
                    {
                        try
                        {
                            double value = Convert.ToDouble(row[col_idx] as string);
                            worksheet.Rows[idx + 1].Cells[col_idx].Value = value;

                        }
                        catch
                        {
                            worksheet.Rows[idx + 1].Cells[col_idx].Value = "-";
                        }
                    }
                }

                workbook.Save(strFilename, null);
                return true;
            }
            catch (Exception ex)
            {
                // The message is shown, and execution then falls through to return false.
                Obbera.UI.TMessageBox.Show(ex.Message);
            }
            return false;
        }
    }
}
