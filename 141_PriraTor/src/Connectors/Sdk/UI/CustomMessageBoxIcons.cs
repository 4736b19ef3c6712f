namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
///     Defines constants for icons that can be displayed with native message boxes
/// </summary>
public enum CustomMessageBoxIcons
{
    ///<summary>
    ///     No icon, default icon is displayed
    /// </summary>
    DefaultIcon = -1,

    ///<summary>
    ///     Critical Icon is displayed
    /// </summary>
    CriticalIcon = 0x10,

    ///<summary>
    ///     Question Icon is displayed
    /// </summary>
    QuestionIcon = 0x20,

    ///<summary>
    ///     Exclamation Icon is displayed
    /// </summary>
    ExclamationIcon = 0x30,

    ///<summary>
    ///     Information Icon is displayed
    /// </summary>
    InformationIcon = 0x40
}
