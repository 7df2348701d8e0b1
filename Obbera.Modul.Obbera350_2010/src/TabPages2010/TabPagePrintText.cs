/*
 * Shows the print text lines of a connected ST355 device in an editable mask, lets the user fill
 * them from the owner data in the database, and writes changed lines back to the device. Init
 * creates the owner button and the hidden mask. FillList shows the page only for an ST355 with at
 * least one line, then reads the line count and every line from m_device. OnTextChanged checks
 * each edit against the printer charset and sets IsDirty, and Apply writes the lines back only
 * while IsDirty is set. The last line gets the footer label and the others get numbered line
 * labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Obbera.UI.Controls;
using DalmeRex;
using Obbera.Base;
using ElnoRex;
using ElnoRex.Obbera350_2010;

namespace Obbera.Modul.Obbera350_2010.TabPages2010
{
	/// <summary>
	/// Tab page for PrintText
	/// </summary>
	internal class TabPagePrintText : TabPageConfig2010
	{
		private ResourceManager m_rm;
		private Database m_database;
		private TButtonX m_buttonOwner;
		private TEntryMask m_entryPrint;
		/// <summary>
		/// Concatenation of all mask lines as of the last text change. OnTextChanged compares its
		/// length with the new text to tell typing from deleting.
		/// </summary>
		private string m_strCurrentTexts;
		
		/// <summary>
		/// Readable list of allowed characters. It replaces '#' in the info box text and is passed
		/// to the invalid-character error message.
		/// </summary>
		string ALLOWED_CHARACTERS = "A-Z, a-z, 0-9, " + CharsetChecker.PRINTABLE_SPECIAL_CHARS;

		public TabPagePrintText(ResourceManager rm, Database database)
		{
			m_rm = rm;
			m_database = database;
			Text = Localize.GetText(m_rm, @"Tab.PrintText.Text");
		}
		
		public override void Init()
		{
			base.Init();
			
			TabPage.AutoScroll = true; // scrollbars when needed
			Visible = false;		
			
			m_buttonOwner = new TButtonX(m_rm, @"Owner");
			// Stays disabled until FillList has loaded lines from a connected device.
			m_buttonOwner.Enabled = false;
			m_buttonOwner.Click += new EventHandler(OnButtonOwnerClicked);
			Buttons.Add(m_buttonOwner);
			TabPage.Controls.Add(m_buttonOwner);
			
			m_entryPrint = new TEntryMask();
			// Stays hidden until FillList finds at least one print text line.
			m_entryPrint.Hide();
			TabPage.Controls.Add(m_entryPrint);
			
			TabPage.Resize += new EventHandler(OnResizePage);
			
			InfoBox.Text = Localize.GetText(m_rm, @"Infobox.PrintText.Text").Replace("#", ALLOWED_CHARACTERS);
		}
	
		void OnResizePage(object sender, EventArgs e)
		{
			Resize();
			// After the base layout runs, the mask is moved to a fixed offset on every resize.
			m_entryPrint.Location = new Point(10, 20);
		}
		
		protected override void FillList()
		{
			// Visibility is decided first: only a connected ST355 shows the page. Any other
			// connected device type returns here without touching the mask or the button.
			if (Messbox != null && Connected) {
				DeviceType devicetype = Messbox.DeviceType;							
				if (devicetype == DeviceType.ST355) {
					Visible = true;
				} else {
					Visible = false;
					return;
				}
			} else {
				Visible = false;
			}
			
			// When disconnected or without a Messbox, the mask is emptied and the owner button
			// disabled, so stale lines can't be edited.
			if (!Connected || Messbox == null) {
				m_entryPrint.Clear();
				m_buttonOwner.Enabled = false;
				return;
			}
			
			// The device object is pointed at the Messbox's CAN id before any line is read.
			m_device.CanID = Messbox.CanID;
			
			int lines = m_device.GetPrintTextNumber();
			// A device reporting zero or a negative number of lines hides the page.
			if (lines < 1) {
				m_entryPrint.Hide();
				Visible = false;
				return;
			}
			
			Visible = true;
			m_entryPrint.Clear();
			m_entryPrint.Show();
			
			FieldList printFields = new FieldList();
			// Field names are 1-based line numbers as text, while GetPrintText takes the 0-based
			// index. For example, with 4 lines, index 3 becomes field "4" and gets the footer
			// label.
			for (int i = 0; i != lines; ++i) {
				string labelLine = Localize.GetText(m_rm, @"Label.Line.Text");
				int lineNumber = i + 1;
				printFields.AddField(lineNumber.ToString(), m_device.GetPrintText(i));
				if (i < lines - 1) {
					m_entryPrint.AddLineText(labelLine + " " + lineNumber.ToString(),
                                             lineNumber.ToString(), 200, Constants350.MAX_PRINT_TEXT_LENGTH);
				} else {
					m_entryPrint.AddLineText(Localize.GetText(m_rm, @"Label.Footer.Text"),
											lineNumber.ToString(), 200, Constants350.MAX_PRINT_TEXT_LENGTH);
				}
			}
			m_entryPrint.Fill(printFields);	
			m_entryPrint.TextChanged += new EventHandler(OnTextChanged);
			m_buttonOwner.Enabled = true;
			m_entryPrint.Focus();
			// Freshly loaded lines count as unchanged, so Apply sends nothing until the user
			// edits.
			IsDirty = false;
		}
		
		private void OnTextChanged(object sender, EventArgs e)
		{
			// The previous snapshot is kept for comparison. A null snapshot, as on the first
			// change, counts as empty.
			string oldText = string.Empty;
			if (m_strCurrentTexts != null) {
				oldText = m_strCurrentTexts;
			}
			m_strCurrentTexts = "";
			FieldList fl = new FieldList();
			m_entryPrint.Read(fl);
			
			bool unvalidCharFound = false;
			for (int i = 0; i < fl.Count; i++) {
				string line = fl.GetField(i);
				m_strCurrentTexts += line;
				
				// Every line is checked, and a single invalid line marks the whole mask invalid.
				if (!CharsetChecker.IsPrintableWithObberaPrinters(line)) {
					unvalidCharFound = true;
				}
			}
			
			if (unvalidCharFound) {
				// The error appears only when the combined text changed and got longer. For
				// example, old text of 10 characters and new text of 11 after typing an invalid
				// character.
				if ((oldText != m_strCurrentTexts) && 
					(m_strCurrentTexts.Length > oldText.Length)) {
					// No error when deleting unvalid chars.
					Obbera.UI.Errors.Error.showErrorText(m_rm, 28134, ALLOWED_CHARACTERS);
				}
				// Invalid content clears IsDirty, so Apply writes nothing while any line holds a
				// disallowed character.
				IsDirty = false;
			} else {
				IsDirty = true;
			}
		}
		
		public override ApplyStatus Apply()
		{
			ApplyStatus result = ApplyStatus.OK;
			if (IsDirty) {
				m_device.CanID = Messbox.CanID;	
				FieldList fl = new FieldList();
				m_entryPrint.Read(fl);
				try {
					for (int i = 0; i < fl.Count; i++) {
						// The field name is the 1-based line number, so subtracting 1 gives the
						// device index. For example, field "2" writes line index 1.
						string line = fl.GetFieldName(i);
						if (CharsetChecker.IsPrintableWithObberaPrinters(line)) {
							m_device.SetPrintText((Convert.ToInt32(line) - 1), fl.GetField(i));
						}
					}
					IsDirty = false;
				} catch (ElnoRex.DeviceException ex) {
					result = ApplyStatus.Failed;
					Device.OnLogMessage(Log.LogType.Error, 0, Format.Exception(ex));
				}
			}		
			return result;
		}
		
		private void OnButtonOwnerClicked(object sender, EventArgs e)
		{
			Config config = new Config(m_database);
			FieldList mask = new FieldList();
			// Company, street, city and homepage go into fields "1" to "4", that is, the first
			// four lines of the mask.
			mask.AddField("1", config.OwnerCompany);
			mask.AddField("2", config.OwnerStreet);
			mask.AddField("3", config.OwnerCity);
			mask.AddField("4", config.OwnerHomepage);
			m_entryPrint.Fill(mask);
		}
	}
}
