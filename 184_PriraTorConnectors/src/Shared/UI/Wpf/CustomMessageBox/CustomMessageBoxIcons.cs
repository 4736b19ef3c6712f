/*
 * WPF-side icon codes with the same numbers as the SDK's CustomMessageBoxIcons, under shorter
 * names.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

enum CustomMessageBoxIcons
{
    Default = -1,
    Critical = 16,
    Question = 32,
    Exclamation = 48,
    Information = 64
}
