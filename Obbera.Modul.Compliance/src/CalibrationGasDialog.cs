/*
 * Edits a CalibrationGas in a small form, where a two-column table pairs eight caption labels with
 * eight inputs and adds a bottom row for OK and Cancel. Each input is named after a CalibrationGas
 * property. One shared change handler looks that property up by name through reflection, converts
 * the input's value and writes it straight into the edited object. It then re-evaluates the OK
 * button, which stays disabled while the gas's Name is blank. When the form closes, the change
 * handlers are unhooked, so edits are applied as they happen rather than on OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DalmeRex;
using ElnoRex;
using Obbera.UI.Controls;
using NValidate.Framework;

namespace Obbera.Modul.Compliance
{
  internal class CalibrationGasDialog : Form
  {
    /// <summary>
    /// The <see cref="CalibrationGas"/> to edit
    /// </summary>
    public CalibrationGas CalibrationGas { get; set; }

    /// <summary>
    /// Inputs in the same order as the captions, so the nth input lands in the row beside the nth
    /// label; the closing handler walks this list to unhook events.
    /// </summary>
    List<Control> InputCollection { get; set; }

    public CalibrationGasDialog(ResourceManager rm, CalibrationGas calibrationGas)
    {
      // Both checks run before anything is built, because CreateContentControls reads
      // CalibrationGas and every caption is resolved through rm.
      Demand.That(calibrationGas, "calibrationGas").IsNotNull();
      Demand.That(rm, "ResourceManager").IsNotNull();

      CalibrationGas = calibrationGas;
      var tableLayoutPanel1 = new TableLayoutPanel();
      SuspendLayout();
      tableLayoutPanel1.ColumnCount = 2;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      // Nine rows: the eight field rows 0 to 7 filled by CreateContentControls, plus the button
      // row at RowCount - 1 = 8.
      tableLayoutPanel1.RowCount = 9;
      for (int i = 0; i < tableLayoutPanel1.RowCount; i++)
      {
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      }

      CreateContentControls(rm, tableLayoutPanel1);
      var btn = new TButtonX(rm, "OK");
      btn.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      tableLayoutPanel1.Controls.Add(btn, 0, tableLayoutPanel1.RowCount - 1);
      btn.DialogResult = DialogResult.OK;
      AcceptButton = btn;

      btn = new TButtonX(rm, "Cancel");
      btn.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      tableLayoutPanel1.Controls.Add(btn, 1, tableLayoutPanel1.RowCount - 1);
      btn.DialogResult = DialogResult.Cancel;
      CancelButton = btn;

      FormClosing += new FormClosingEventHandler(CalibrationGasDialog_FormClosing);

      // Must come after AcceptButton is assigned, since OkButtonEnabled casts AcceptButton to
      // TButtonX; the initial state comes from the Name already stored, so a gas with an empty
      // Name opens with OK disabled.
      OkButtonEnabled();

      AutoScaleDimensions = new SizeF(6, 13);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(300, 300);
      Controls.Add(tableLayoutPanel1);
      Name = rm.GetString("Label.CalibrationGas.Text");
      Text = rm.GetString("Label.CalibrationGas.Text");
      ResumeLayout(false);


    }

    private void CalibrationGasDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      e.Cancel = false;
      // Unhooking here stops any further writes into CalibrationGas while the form is going away.
      FormClosing -= new FormClosingEventHandler(CalibrationGasDialog_FormClosing);

      foreach (var ctrl in InputCollection)
      {
        ctrl.TextChanged -= new EventHandler(txt_TextChanged);
      }
    }

    private void CreateContentControls(ResourceManager rm, TableLayoutPanel tableLayoutPanel1)
    {
      // The order labels are added sets their rows 0 to 7, and the inputs below must be added in
      // the same order to line up.
      Collection<TLabel> labelCollection = new Collection<TLabel>();
      TLabel label = new TLabel(rm.GetString("Column.FieldName.Text"), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(rm.GetString("Label.Manufacturer.Text"), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(rm.GetString("Label.ZylinderID.Text"), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(rm.GetString("Label.ExpiryDate.Text"), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(string.Format("{0} ({1})", rm.GetString("Label.O2.Text"), Unit.GetUnitName(Einheit.C_O2_Vol_Prozent)), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(string.Format("{0} ({1})", rm.GetString("Label.CO.Text"), Unit.GetUnitName(Einheit.C_CO_PPM)), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(string.Format("{0} ({1})", rm.GetString("Label.NO.Text"), Unit.GetUnitName(Einheit.C_CO_PPM)), 0, 0);
      labelCollection.Add(label);
      label = new TLabel(string.Format("{0} ({1})", rm.GetString("Label.NO2.Text"), Unit.GetUnitName(Einheit.C_CO_PPM)), 0, 0);
      labelCollection.Add(label);
      int colIndex = 0;
      int rowIndex = 0;
      foreach (TLabel l in labelCollection)
      {
        l.TextAlign = ContentAlignment.MiddleLeft;
        l.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
        tableLayoutPanel1.Controls.Add(l, colIndex, rowIndex++);
      }

      // Each input's Name has to match a public writable CalibrationGas property, because
      // txt_TextChanged finds the property by that name; if the names do not match, edits to that
      // field are dropped.
      InputCollection = new List<Control>();
      AddTextBox(InputCollection, CalibrationGas.Name, "Name", TTextBox.Mask.String);
      AddTextBox(InputCollection, CalibrationGas.Manufacturer, "Manufacturer", TTextBox.Mask.String);
      AddTextBox(InputCollection, CalibrationGas.CylinderID, "CylinderID", TTextBox.Mask.String);
      // The date uses a DateTimePicker and its ValueChanged event instead of a TTextBox, but it
      // shares the same handler, which takes the DateTime branch for it.
      var dtPicker = new DateTimePicker();
      dtPicker.Format = DateTimePickerFormat.Short;
      dtPicker.Value = CalibrationGas.ExpiryDate;
      InputCollection.Add(dtPicker);
      dtPicker.ValueChanged += new EventHandler(txt_TextChanged);
      dtPicker.Name = "ExpiryDate";
      AddTextBox(InputCollection, Convert.ToString(CalibrationGas.O2), "O2", TTextBox.Mask.Float);
      AddTextBox(InputCollection, Convert.ToString(CalibrationGas.CO), "CO", TTextBox.Mask.Float);
      AddTextBox(InputCollection, Convert.ToString(CalibrationGas.NO), "NO", TTextBox.Mask.Float);
      AddTextBox(InputCollection, Convert.ToString(CalibrationGas.NO2), "NO2", TTextBox.Mask.Float);

      colIndex = 1;
      rowIndex = 0;
      foreach (var c in InputCollection)
      {
        c.Dock = DockStyle.Fill;
        tableLayoutPanel1.Controls.Add(c, colIndex, rowIndex++);
      }
    }

    /// <summary>
    /// Text is assigned before TextChanged is subscribed, so showing the initial value does not
    /// write anything back into CalibrationGas.
    /// </summary>
    private void AddTextBox(List<Control> controlCollection, string value, string name, TTextBox.Mask msk)
    {
      TTextBox tb = new TTextBox();
      tb.Masked = msk;
      tb.Text = value;
      controlCollection.Add(tb);
      tb.TextChanged += new EventHandler(txt_TextChanged);
      tb.Name = name;
    }

    /// <summary>
    /// Only string, float and DateTime properties are written. If no public instance property
    /// matches the sender's Name, or it cannot be written, the handler returns without touching the
    /// object or the OK state.
    /// </summary>
    private void txt_TextChanged(object sender, EventArgs e)
    {
      Control tb = (Control)sender;
      string fieldName = tb.Name;
      Type t = typeof(CalibrationGas);
      PropertyInfo pi = t.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance |
          BindingFlags.SetProperty);

      if (pi != null && pi.CanWrite)
      {
        if (pi.PropertyType == typeof(string))
        {
          pi.SetValue(CalibrationGas, tb.Text, null);
        }
        else if (pi.PropertyType == typeof(float))
        {
          float f = (float)0;
          // Text that does not parse stores 0: both "1.5x" and an empty box write 0 into the
          // property. Parsing uses the current culture, the same culture Convert.ToString used to
          // show the value.
          if (!float.TryParse(tb.Text, out f))
          {
            f = (float)0;
          }

          pi.SetValue(CalibrationGas, f, null);
        }
        else if (pi.PropertyType == typeof(DateTime))
        {
          // The cast holds for the inputs built here because only the DateTimePicker carries the
          // name of a DateTime property.
          DateTimePicker dtp = (DateTimePicker)sender;
          pi.SetValue(CalibrationGas, dtp.Value, null);
        }

        OkButtonEnabled();
      }
    }

    private void OkButtonEnabled()
    {
      // Whitespace counts as blank, so a Name of "  " keeps OK disabled.
      if (string.IsNullOrWhiteSpace(CalibrationGas.Name))
      {
        ((TButtonX)AcceptButton).Enabled = false;
      }
      else
      {
        ((TButtonX)AcceptButton).Enabled = true;
      }
    }
  }
}
