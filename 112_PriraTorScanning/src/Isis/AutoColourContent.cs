namespace PriraTor.Scanning.Isis;

/// <summary>
/// Custom and On share the value 1, so a value read back as 1 names both, and negative values pick
/// the preset levels.
/// </summary>
internal enum AutoColourContent
{
    /// <summary>
    /// The auto color detection feature is not being used.
    /// </summary>
    Off = 0,

    /// <summary>
    /// This is the generic mode. It determines at a low level whether to scan in color or monochrome.
    /// </summary>
    Low = -1,

    /// <summary>
    /// This is the generic mode. It determines at a medium level whether to scan in color or monochrome.
    /// </summary>
    Medium = -2,

    /// <summary>
    /// This is the generic mode. It determines at a high level whether to scan in color or monochrome.
    /// </summary>
    High = -3,

    /// <summary>
    /// This allows you to set a custom value between –100 and 100 to define what counts as color.
    /// </summary>
    Custom = 1,

    /// <summary>
    /// The feature is on when set to a positive number.
    /// </summary>
    On = 1,
}
