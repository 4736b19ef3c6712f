namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// Defines references for the commonly used units of computer storage measurement
/// </summary>
internal static class ByteSizes
{
    /// <summary>
    /// These are binary multiples, so Mega is 1,048,576 and Tera is 1024 to the power of four,
    /// 1,099,511,627,776.
    /// </summary>
    public const long Kilo = 1024L;
    public const long Mega = 1024 * Kilo;
    public const long Giga = 1024 * Mega;
    public const long Tera = 1024 * Giga;
}
