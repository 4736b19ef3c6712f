/*
 * Binary multiples: each is 1024 times the last, so Tera is 2^40.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;
internal static class ByteSizes {
  public const long Kilo = 1024;
  public const long Mega = 1024 * Kilo;
  public const long Giga = 1024 * Mega;
  public const long Tera = 1024 * Giga;
}
