/*
 * Icon choices for the internal WPF message box, with Default set to -1.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox
{
    internal enum CustomMessageBoxIcons
    {
        Default = -1,
        Critical = 16,
        Question = 32,
        Exclamation = 48,
        Information = 64
    }
}
