/*
 * Binary byte-size multipliers, each 1024 times the one before: Kilo 1024, Mega 1048576.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

internal static class ByteSizes
{
    public const long Kilo = 1024;
    public const long Mega = Kilo * 1024;
    public const long Giga = Mega * 1024;
    public const long Tera = Giga * 1024;
}
