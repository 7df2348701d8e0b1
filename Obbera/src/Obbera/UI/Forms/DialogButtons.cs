using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.UI.Controls;

namespace Obbera.UI.Forms
{
  /// <summary>
  /// The OK and Cancel buttons of a dialog, in its bottom right corner; Cancel closes it.
  /// </summary>
  public static class DialogButtons
  {
    // Adds both buttons to the form; OK calls onOK. Returns the OK button.
    public static TButtonX Add(Form form, ResourceManager rm, EventHandler onOK)
    {
      TButtonX buttonOK = new TButtonX(rm, "OK");
      buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      buttonOK.Click += onOK;
      TButtonX buttonCancel = new TButtonX(rm, "Cancel");
      buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      buttonCancel.DialogResult = DialogResult.Cancel;
      buttonCancel.Location = new Point(form.ClientSize.Width - 10 - buttonCancel.Width, form.ClientSize.Height - 10 - buttonCancel.Height);
      buttonOK.Location = new Point(buttonCancel.Left - 10 - buttonOK.Width, buttonCancel.Top);
      form.Controls.Add(buttonOK);
      form.Controls.Add(buttonCancel);
      form.CancelButton = buttonCancel;
      return buttonOK;
    }
  }
}
