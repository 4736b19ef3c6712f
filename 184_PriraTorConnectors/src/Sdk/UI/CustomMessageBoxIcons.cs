/*
 * Lists message box icon choices as numeric codes, with DefaultIcon set apart as -1.
 */
namespace PriraTor.Connectors.Sdk.UI;

public enum CustomMessageBoxIcons
{
    DefaultIcon = -1,
    CriticalIcon = 16,
    QuestionIcon = 32,
    ExclamationIcon = 48,
    InformationIcon = 64
}
