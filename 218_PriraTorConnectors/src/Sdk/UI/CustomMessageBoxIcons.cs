/*
 * Icons for the custom message box, each backed by the matching native MB_ICON constant, plus
 * DefaultIcon at -1, which is not a native value and leaves the icon to the box.
 */
namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Passed as icon_image to IFormTools.ShowCustomMessageBox.
/// </summary>
public enum CustomMessageBoxIcons
{
    /// <summary>
    /// Use MessageBox.Show() default icon based on context
    /// </summary>
    DefaultIcon = -1,
    /// <summary>
    /// Error message, X in a circle
    /// </summary>
    CriticalIcon = Native.NativeMethods.MB_ICONERROR,
    /// <summary>
    /// Question mark icon
    /// </summary>
    QuestionIcon = Native.NativeMethods.MB_ICONQUESTION,
    /// <summary>
    /// Warning exclamation icon
    /// </summary>
    ExclamationIcon = Native.NativeMethods.MB_ICONEXCLAMATION,
    /// <summary>
    /// Info icon (i)
    /// </summary>
    InformationIcon = Native.NativeMethods.MB_ICONINFORMATION
}
