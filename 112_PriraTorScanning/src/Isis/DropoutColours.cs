namespace PriraTor.Scanning.Isis;

/// <summary>
///  This sets the color to drop out of the image during scanning. The image will only include the color channels that are not dropped out.
/// </summary>
internal enum DropoutColours
{
    /// <summary>
    /// Zero means no channel is dropped.
    /// </summary>
    None = 0,
    Red = 1,
    Green = 2,
    Blue = 3
};
