/*
 * Message box icon choices with the same numbers as the Sdk CustomMessageBoxIcons enum, under
 * shorter names.
 */
using PriraTor.Connectors.Shared.Core.Logging;
using PriraTor.Connectors.Shared.UI.Wpf.BindingHelpers;
using System.Windows;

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
