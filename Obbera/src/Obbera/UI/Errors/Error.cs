/*
 * Builds a message from a numbered text resource and shows it in a message box of a chosen kind.
 * Every public method funnels into ShowBox, which fetches the text through GetText, titles the box
 * with the product name and the number, and passes everything to the replaceable Show delegate.
 * Overloads without an owner pass null, so their box has no owner window.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Errors
{
  /// <summary>
  /// Numbered messages: the text is the module's resource "Error.&lt;number&gt;" (with {0} for an
  /// added text), shown in a message box of the matching kind.
  /// </summary>
  public static class Error
  {
    // Shows the box; the program's start leaves it at MessageBox.Show.
    internal static Func<IWin32Window, string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Show =
      (owner, text, caption, buttons, icon) => MessageBox.Show(owner, text, caption, buttons, icon);

    /// <summary>
    /// Looks up "Error.&lt;number&gt;" and merges the text in. With the message "Cannot open {0}."
    /// and the text "a.db" the result is "Cannot open a.db."; a message without {0} gets the text
    /// on a new line instead. Every {0} is replaced, and a null text leaves the message as looked
    /// up.
    /// </summary>
    public static string GetText(ResourceManager rm, int number, string text)
    {
      string message = Localize.GetText(rm, "Error." + number);
      if (null != text)
        message = message.Contains("{0}") ? message.Replace("{0}", text) : message + Environment.NewLine + text;
      return message;
    }

    private static DialogResult ShowBox(Control owner, ResourceManager rm, int number, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      // The caption ends in the number in brackets, e.g. "(12)" after the product name, so the box
      // shows which resource it came from.
      return Show(owner, GetText(rm, number, text), Application.ProductName + " (" + number + ")", buttons, icon);
    }

    public static void showError(ResourceManager rm, int number)
    {
      showError(null, rm, number);
    }

    public static void showError(Control owner, ResourceManager rm, int number)
    {
      ShowBox(owner, rm, number, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void showErrorText(ResourceManager rm, int number, string text)
    {
      showErrorText(null, rm, number, text);
    }

    public static void showErrorText(Control owner, ResourceManager rm, int number, string text)
    {
      ShowBox(owner, rm, number, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void showInfo(ResourceManager rm, int number)
    {
      showInfo(null, rm, number);
    }

    public static void showInfo(Control owner, ResourceManager rm, int number)
    {
      ShowBox(owner, rm, number, null, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static void showInfoText(ResourceManager rm, int number, string text)
    {
      ShowBox(null, rm, number, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static bool showQuestion(ResourceManager rm, int number)
    {
      return showQuestion(null, rm, number);
    }

    public static bool showQuestion(Control owner, ResourceManager rm, int number)
    {
      // True only for Yes; No or closing the box gives false.
      return DialogResult.Yes == ShowBox(owner, rm, number, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
    }

    public static bool showQuestionText(ResourceManager rm, int number, string text)
    {
      return showQuestionText(null, rm, number, text);
    }

    public static bool showQuestionText(Control owner, ResourceManager rm, int number, string text)
    {
      return DialogResult.Yes == ShowBox(owner, rm, number, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
    }

    public static DialogResult showYesNoCancel(ResourceManager rm, int number)
    {
      // Returns the raw result, so the caller must tell Yes, No and Cancel apart.
      return ShowBox(null, rm, number, null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
    }
  }
}
