/*
 * Handler signature taking a sender and ColourPickerEventArgs when a colour is picked.
 */
using PriraTor.Desktop.UI.WinForms.Controls;
namespace PriraTor.Desktop.Controls
{
    internal delegate void ColourPickedHandler(object sender, ColourPickerEventArgs e);
}
