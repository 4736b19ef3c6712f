using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Specifies the icon shown by a message box.
/// NOTE: In the absence of a native .NET hook for this, we've copied them from https://docs.microsoft.com/en-us/windows/desktop/Controls/message-box-icons
/// </summary>
public enum CustomMessageBoxIcons
{
    /// <summary>
    /// -1 is not one of the message-box icon flags and marks "no specific icon"; the others are the
    /// Windows values.
    /// </summary>
    DefaultIcon = -1,
    CriticalIcon = 0x00000010,
    QuestionIcon = 0x00000020,
    ExclamationIcon = 0x00000030,
    InformationIcon = 0x00000040,
}
