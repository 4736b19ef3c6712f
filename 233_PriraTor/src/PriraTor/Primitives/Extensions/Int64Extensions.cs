/*
 * Inclusive range checks for long values.
 */
namespace PriraTor.Primitives.Extensions;

public static class Int64Extensions
{
    /// <summary>
    /// Bounds may come in either order, and 3L.IsBetween(3, 3) accepts only 3.
    /// </summary>
    public static bool IsBetween(this long input, long value1, long value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    public static bool IsBetweenMinMax(this long input, long min, long max) => (input >= min) && (input <= max);
}
