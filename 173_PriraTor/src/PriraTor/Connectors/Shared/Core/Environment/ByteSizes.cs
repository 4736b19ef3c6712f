/*
 * Binary multiples, each 1024 times the one before, for example Mega = 1024 × 1024 = 1048576.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

static class ByteSizes
{
    public const long Kilo = 1024;
    public const long Mega = 1048576;
    public const long Giga = 1073741824;
    public const long Tera = 1099511627776;
}
