/*
 * Edits the HCT value of a connected ST350HH device. When the device reports oil fuel, it also
 * edits three smoke numbers, their mean, the oil derivative and the smoke pump number. FillList
 * builds the mask rows to match the fuel type and loads values from the device's RusszOelWTT
 * record and smoke pump number. It shows only a notice instead when a before/after-cat program is
 * active or a measurement is running. OnSmokenumberChanged recalculates the rounded mean and sets
 * IsDirty from the mask check, and Apply copies the mask into the cached record and writes it
 * back. Apply relies on m_russOel and m_bFuelIsOil as set by the last FillList.
 */
using System;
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
	/// Tab page for smoke number and HCT.
	/// </summary>
	internal class TabPageSmokeNumber2010 : TabPageConfig2010
	{
		private ResourceManager m_rm;	
		private Database m_database;
		private TEntryMask m_entryMask;

		/// <summary>
		/// Record read in FillList. Apply changes this same object and writes it back.
		/// </summary>
		private RusszOelWTT350 m_russOel;
		/// <summary>
		/// Fuel type as of the last load. It decides which rows exist and whether the mean is
		/// computed.
		/// </summary>
		private bool m_bFuelIsOil;
		/// <summary>
		/// Smoke pump number as loaded, so Apply writes a new one only when the user changed it.
		/// </summary>
		private string m_SmokePumpNumberOld;
	
		public TabPageSmokeNumber2010(ResourceManager rm, Database database)
		{
			m_rm = rm;
			m_database = database;
			Text = Localize.GetText(m_rm, @"Tab.SmokenumberHCT.Text");
		}
		
		public override void Init()
		{
			base.Init();						

			Visible = false;
			TabPage.AutoScroll = true;
				
			m_entryMask = new TEntryMask();
			m_entryMask.Left = 10;
			m_entryMask.Top = 10;
			m_entryMask.TextChanged += new EventHandler(OnSmokenumberChanged);
			TabPage.Controls.Add(m_entryMask);

			TabPage.Resize += new EventHandler(OnResizePage);
		
			// Counts as non-oil until FillList reads the fuel type.
			m_bFuelIsOil = false;

			// Standardtext, wird später ggf überschrieben mit Statusmeldung
			InfoBox.Text = Localize.GetText(m_rm, @"Infobox.SmokeHCT.Text");
		}
		
		void OnResizePage(object sender, EventArgs e)
		{
			Resize();
		}

		protected override void FillList()
		{	
			// Rows are rebuilt on every load, so the mask is cleared first.
			m_entryMask.Clear();
			if (Messbox != null && Connected) {
				DeviceType devicetype = Messbox.DeviceType;
				if (devicetype == DeviceType.ST350HH) {
					Visible = true;
				} else {
					Visible = false;
				}
			} else {
				Visible = false;
			}
			
			// Nothing is loaded when disconnected or while the page is not selected.
			if (!Connected || Messbox == null || !Selected)
			{
				return;
			}
			
			// Other device types get an empty but visible page.
			if (Messbox.DeviceType != DeviceType.ST350HH)
			{
				m_entryMask.Clear();
				Visible = true;
				return;
			}
			try
			{
				Device.CanID = Messbox.CanID;
				
				// addon 09 -09-05 not valid if messurement is during before after cat 
				if (m_device.CurrentMeasType.IsBeforeAfterCat
                    && m_device.ActivePrograme != Constants350.INACTIVE_MEASPROG_ID)
				{
                    InfoBox.Text = Localize.GetText(m_rm, @"Infobox.NotVKNK.Text");
					TabPage.Show();
					return;
				}					 
							
				// While a measurement runs, only the notice is shown and no rows are built.
				// IsDirty is still cleared below and the page made visible.
				if (Device.IsPerformingAnyMeasurements())
				{
					InfoBox.Text = Localize.GetText(m_rm, @"Infobox.MeasurementRunning.Text");
				}
				else
				{				
					m_bFuelIsOil = Device.IsFuelOil;
					if (m_bFuelIsOil)
					{
						InfoBox.Text = Localize.GetText(m_rm, @"Infobox.SmokeHCT.Text");
					}
					else
					{
						InfoBox.Text = Localize.GetText(m_rm, @"Infobox.HCTonly.Text");
					}
					m_entryMask.AddLineTextLabel(Localize.GetText(m_rm, @"Label.HCT.Text"),
												 "HCT",
												 100, 64, TEntryMaskFilter.Integer, true, "UnitHCT", 100);
					
					if (m_bFuelIsOil)
					{
						m_entryMask.AddLineNumericUpDown(Localize.GetText(m_rm, @"Label.Smokenumber1.Text"),
														 "Smokenumber1", 100, 0, 9);

						m_entryMask.AddLineNumericUpDown(Localize.GetText(m_rm, @"Label.Smokenumber2.Text"),
														 "Smokenumber2", 100, 0, 9);

						m_entryMask.AddLineNumericUpDown(Localize.GetText(m_rm, @"Label.Smokenumber3.Text"),
														 "Smokenumber3", 100, 0, 9);
						
						// Its value is computed by OnSmokenumberChanged from the three smoke
						// numbers.
						m_entryMask.AddLineNumericUpDown(Localize.GetText(m_rm, @"Label.SmokenumberMean.Text"),
														 "SmokenumberMean", 100, 0, 9, false);									 
											
						// only smokenumber
						FieldList deriValues = new FieldList();
						// One combo entry per OilDerivatives value. The key is the byte value as
						// text, and the display text is a localized label built from the enum
						// name.
						foreach (OilDerivatives deriValue in Enum.GetValues(typeof(OilDerivatives)))
						{
							 deriValues.AddField(((byte)deriValue).ToString(),
													  Localize.GetText(m_rm, @"Label.Oilderivat." + deriValue.ToString() + @".Text"));
						}
						string oilDerivativeText = Localize.GetText(m_rm, @"Label.Oilderivat.Text");
						m_entryMask.AddLineComboTranslate(oilDerivativeText,
														  "Oilderivat", 100, 255,
														  deriValues, TEntryMaskFilter.NONE);
																	 
						m_entryMask.AddLineText(Localize.GetText(m_rm, @"Label.SmokePumpNumber.Text"),
						                        "SmokePumpNumber", 100, Constants350.MAX_SMOKE_PUMP_NUM_LENGTH,
												 TEntryMaskFilter.Alphanumeric, false);
					}

					m_russOel = m_device.RusszOelWTT;
					
					FieldList values = new FieldList();
					values.AddField("Smokenumber1", m_russOel.SmokeNumber1.ToString());
					values.AddField("Smokenumber2", m_russOel.SmokeNumber2.ToString());
					values.AddField("Smokenumber3", m_russOel.SmokeNumber3.ToString());
					// HCT is shown with one decimal; for example, 65.27 becomes "65.3".
					values.AddField("HCT", m_russOel.WTT.ToString("F1"));
					values.AddField("UnitHCT", m_russOel.UnitWTT);
					values.AddField("Oilderivat", ((byte)m_russOel.OilDerivate).ToString());
                    m_SmokePumpNumberOld = m_device.SmokePumpNumber;
                    values.AddField("SmokePumpNumber", m_SmokePumpNumberOld);
					
					// The handler is detached during Fill and then called once by hand, so the
					// mean is computed once from the loaded values.
					m_entryMask.TextChanged -= new EventHandler(OnSmokenumberChanged);
					m_entryMask.Fill(values);
					
					OnSmokenumberChanged(this, EventArgs.Empty);
					m_entryMask.TextChanged += new EventHandler(OnSmokenumberChanged);
				}
				
				// This overrides the IsDirty set by the manual OnSmokenumberChanged call, so
				// freshly loaded values are not written back.
				this.IsDirty = false;
				Visible = true;
				
			} catch {
                Obbera.UI.Errors.Error.showError(m_rm, 28135);
				m_entryMask.Clear();
			}
		}
		
		private void OnSmokenumberChanged(object sender, EventArgs e)
		{
			if (m_bFuelIsOil)
			{
				FieldList fl = new FieldList();
				m_entryMask.Read(fl);
				
				int sn1 = 0;
				int sn2 = 0;
				int sn3 = 0;
				
				// All three smoke numbers must parse as integers. Otherwise IsDirty is cleared, so
				// Apply writes nothing.
				if (Int32.TryParse(fl.GetField("Smokenumber1"), out sn1) && 
				    Int32.TryParse(fl.GetField("Smokenumber2"), out sn2) &&
				    Int32.TryParse(fl.GetField("Smokenumber3"), out sn3)) {
					FieldList field = new FieldList();
					// The mean is rounded half up by adding 0.5 before truncating. For example, 2,
					// 3 and 3 give 8/3 = 2.67, plus 0.5 is 3.17, so 3. Likewise 1, 1 and 2 give
					// 1.33 + 0.5 = 1.83, so 1.
					int mean = (int)(((double)sn1 + (double)sn2 + (double)sn3) / 3 + 0.5);
					field.AddField("SmokenumberMean", mean.ToString());
					m_entryMask.Fill(field);
									
					// IsDirty follows the mask's own validity check, so invalid input keeps Apply
					// from writing.
					IsDirty = m_entryMask.Check();
				} else {
					IsDirty = false;
				}
			} else {
				IsDirty = m_entryMask.Check();			
			}
		}
		
		public override ApplyStatus Apply()
		{
			ApplyStatus result = ApplyStatus.OK;
			if (IsDirty) {
				FieldList fl = new FieldList();
				m_entryMask.Read(fl);
				try {
					Device.CanID = Messbox.CanID;
					// HCT text is converted using the current culture's number format.
					m_russOel.WTT = Convert.ToSingle(fl.GetField("HCT"));

					if (m_bFuelIsOil)
					{
						m_russOel.SmokeNumber1 = Convert.ToInt32(fl.GetField("Smokenumber1"));
						m_russOel.SmokeNumber2 = Convert.ToInt32(fl.GetField("Smokenumber2"));
						m_russOel.SmokeNumber3 = Convert.ToInt32(fl.GetField("Smokenumber3"));
						m_russOel.SmokeNumberMean = Convert.ToInt32(fl.GetField("SmokenumberMean"));
						m_russOel.OilDerivate = (OilDerivatives)Convert.ToByte(fl.GetField("Oilderivat"));
						
						string smokePumpNumNew = fl.GetField("SmokePumpNumber");
						// The pump number is sent only when it differs from the value loaded in
						// FillList.
						if (m_SmokePumpNumberOld != smokePumpNumNew)
						{
							Device.SmokePumpNumber = smokePumpNumNew;
						}
					}
						
					// The whole record is written in one assignment after all its fields are set.
					Device.RusszOelWTT = m_russOel;
		          }
				catch (DeviceException)
				{
					 result = ApplyStatus.Failed;
				}
			}			
			// IsDirty is cleared even after a failed write, so a later Apply sends nothing until
			// the user edits again.
			IsDirty = false;
			return result;
		}
	}
}
