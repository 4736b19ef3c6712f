/*
 * Icon choices for a custom message box, with fixed numeric values.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 16,
        QuestionIcon = 32,
        ExclamationIcon = 48,
        InformationIcon = 64
    }
}
