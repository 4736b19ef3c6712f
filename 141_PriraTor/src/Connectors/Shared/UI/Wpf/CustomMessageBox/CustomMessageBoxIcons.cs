namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

/// <summary>
///     Defines constants for icons that can be displayed with native message boxes
/// </summary>
internal enum CustomMessageBoxIcons
{
    ///<summary>
    ///     No icon, default icon is displayed
    /// </summary>
    Default = -1,

    ///<summary>
    ///     Critical Icon is displayed
    /// </summary>
    Critical = 0x10,

    ///<summary>
    ///     Question Icon is displayed
    /// </summary>
    Question = 0x20,

    ///<summary>
    ///     Exclamation Icon is displayed
    /// </summary>
    Exclamation = 0x30,

    ///<summary>
    ///     Information Icon is displayed
    /// </summary>
    Information = 0x40
}
