/*
 * Inclusive range checks for decimal values.
 */
namespace PriraTor.Primitives.Extensions;

public static class DecimalExtensions
{
    /// <summary>
    /// Either bound order works: 5m.IsBetween(10m, 1m) fails the first clause but passes the
    /// second.
    /// </summary>
    public static bool IsBetween(this decimal input, decimal value1, decimal value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    public static bool IsBetweenMinMax(this decimal input, decimal min, decimal max) => (input >= min) && (input <= max);
}
