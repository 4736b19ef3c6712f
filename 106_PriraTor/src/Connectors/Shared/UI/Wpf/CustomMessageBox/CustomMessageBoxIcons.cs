/*
 * Same numeric icon values as the SDK enum, with Default at -1.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox
{
    internal enum CustomMessageBoxIcons
    {
        Default = -1,
        Critical = 0x10,
        Question = 0x20,
        Exclamation = 0x30,
        Information = 0x40,
    }
}
