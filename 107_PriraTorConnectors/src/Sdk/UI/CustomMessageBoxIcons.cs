/*
 * Icons a custom message box can show; DefaultIcon selects the default.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum CustomMessageBoxIcons
{
    DefaultIcon = -1,
    CriticalIcon = 16,
    QuestionIcon = 32,
    ExclamationIcon = 48,
    InformationIcon = 64,
}
