// Written for the build (not shipped): the text box helper the desktop client's (210) editors call to put a placeholder,
// a path or a tag where the user is typing.
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Extensions;

public static class TextBoxExtensions
{
    /// <summary>
    /// Puts <paramref name="text"/> in place of the selection (at the caret when nothing is selected) and leaves the
    /// caret after it.
    /// </summary>
    public static void InsertText(this TextBoxBase text_box, string text)
    {
        text ??= string.Empty;
        var start = text_box.SelectionStart;
        var current = text_box.Text ?? string.Empty;
        text_box.Text = current.Substring(0, start) + text + current.Substring(start + text_box.SelectionLength);
        text_box.SelectionStart = start + text.Length;
        text_box.SelectionLength = 0;
        text_box.Focus();
    }
}
