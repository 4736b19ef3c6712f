/*
 * Icon choices for a custom message box, with DefaultIcon set apart as -1.
 */
namespace PriraTor.Connectors.Sdk.UI
{

    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 0x10,
        QuestionIcon = 0x20,
        ExclamationIcon = 0x30,
        InformationIcon = 0x40,
    }
}
