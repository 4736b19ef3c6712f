namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

/// <remarks>
/// Underlying values must mirror MessageBoxIcon because they are used as a mask when calling Windows MessageBox function
/// </remarks>
internal enum CustomMessageBoxIcons
{
    /// <summary>
    /// These must match the Windows MessageBox icon flags, just like the icons enum in the SDK.
    /// </summary>
    Default = -1,
    Critical = 16,
    Question = 32,
    Exclamation = 48,
    Information = 64
}
