using System;
using System.Drawing;
using System.Resources;

using Infragistics.Win.UltraWinTabControl;

using Obbera.Base;
using Obbera.UI.Controls;
using DalmeRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// An extra tab of SystemMask: an entry mask of system fields on its page. Init builds the
	/// mask and fills it with the stored system's values, FillEntryMask fills it from another
	/// list (copy from), Apply stores its fields into the system with the given ID. Every edit
	/// raises ValuesChanged with the tab as sender.
	/// </summary>
	internal abstract class TabPageSystem : UltraTab
	{
	#region Variablen

		protected Database m_database;
		protected ResourceManager m_rm;
		protected ProgramType m_programType;
		protected string m_strSystemID;
		protected TEntryMask m_entryMask;

		public event EventHandler ValuesChanged;

	#endregion

	#region Konstruktor

		protected TabPageSystem(Database database, ResourceManager rm, ProgramType programType, string systemID, string textKey)
		{
			m_database = database;
			m_rm = rm;
			m_programType = programType;
			m_strSystemID = systemID ?? string.Empty;
			Text = Localize.GetText(m_rm, textKey);
			TabPage.AutoScroll = true;
		}

	#endregion

	#region funktionen

		// The lines of the tab's mask.
		protected abstract void AddLines(TEntryMask entryMask);

		public virtual void Init()
		{
			m_entryMask = new TEntryMask();
			m_entryMask.Location = new Point(10, 10);
			TabPage.Controls.Add(m_entryMask);
			AddLines(m_entryMask);
			if (m_strSystemID.Length > 0)
			{
				DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);
				m_entryMask.Fill(system.GetSystemDetails(m_strSystemID, false));
			}
			m_entryMask.TextChanged += new EventHandler(this.OnValuesChanged);
		}

		public virtual void FillEntryMask(FieldList fields)
		{
			m_entryMask.Fill(fields);
		}

		public virtual void Apply(string systemID)
		{
			FieldList fields = new FieldList();
			m_entryMask.Read(fields);
			fields.SetField("SystemID", systemID);
			DalmeRex.HeatingSystem system = new DalmeRex.HeatingSystem(m_database);
			system.Update(fields);
		}

		protected void OnValuesChanged(object sender, EventArgs e)
		{
			if (ValuesChanged != null)
				ValuesChanged(this, e);
		}

	#endregion
	}
}
