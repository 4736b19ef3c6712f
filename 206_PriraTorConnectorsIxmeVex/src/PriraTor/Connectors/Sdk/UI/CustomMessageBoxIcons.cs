namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Custom icon images for displaying in the DisplayCustomMessageBox form.
/// </summary>
public enum CustomMessageBoxIcons
{
    /// <summary>
    /// -1 selects the default icon; the other values are the flag values used by standard message
    /// boxes.
    /// </summary>
    DefaultIcon = -1,
    CriticalIcon = 0x10,
    QuestionIcon = 0x20,
    ExclamationIcon = 0x30,
    InformationIcon = 0x40
}
