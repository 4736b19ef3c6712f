namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// Defines byte equivalent sizes for large storage containers
/// </summary>
internal static class ByteSizes
{
    /// <summary>
    /// Binary multiples, each 1024 times the one before: Mega is 1024 × 1024 and Tera is 1024⁴.
    /// </summary>
    public const long Kilo = 1_024L;
    public const long Mega = 1_048_576L;
    public const long Giga = 1_073_741_824L;
    public const long Tera = 1_099_511_627_776L;
}
