/*
 * Editor control kinds: single-line text box, combo box, multiline text box.
 */
namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel
{
    internal enum EditorControlTypes
    {
        TextBox,
        ComboBox,
        MultilineTextBox
    }
}
