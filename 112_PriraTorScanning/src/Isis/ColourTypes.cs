namespace PriraTor.Scanning.Isis;

/// <summary>
/// Select from several colour types
/// </summary>
internal enum ColourTypes
{
    /// <summary>
    /// The numeric values are fixed and must stay as they are.
    /// </summary>
    Bitonal = 0,
    Grayscale = 1,
    Colour = 2
}
