namespace PriraTor.Connectors.Sdk.UI;

/// <remarks>
/// Underlying values must mirror MessageBoxIcon because they are used as a mask when calling Windows MessageBox function
/// </remarks>
public enum CustomMessageBoxIcons
{
    /// <summary>
    /// The values match the Windows MessageBox icon flags, so changing them alters the icon shown.
    /// DefaultIcon is -1, which is not a MessageBox flag.
    /// </summary>
    DefaultIcon = -1,
    CriticalIcon = 16, //MessageBoxIcon.Error
    QuestionIcon = 32,
    ExclamationIcon = 48,
    InformationIcon = 64
}
