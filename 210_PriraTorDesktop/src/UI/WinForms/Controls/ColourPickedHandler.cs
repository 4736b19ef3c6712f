/*
 * Event delegate carrying the sender and ColourPickerEventArgs for a picked colour.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal delegate void ColourPickedHandler(object sender, ColourPickerEventArgs e);
}
