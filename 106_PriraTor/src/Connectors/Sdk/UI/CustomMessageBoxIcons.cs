/*
 * Message box icon choices, with DefaultIcon at -1 and the rest in steps of 0x10.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    public enum CustomMessageBoxIcons
    {
        DefaultIcon = -1,
        CriticalIcon = 0x10,
        QuestionIcon = 0x20,
        ExclamationIcon = 0x30,
        InformationIcon = 0x40
    }
}
