/*
 * Inclusive range checks for DateTime values.
 */
namespace PriraTor.Primitives.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// Bound order doesn't matter; if value1 equals value2, only an input equal to both passes.
    /// </summary>
    public static bool IsBetween(this DateTime input, DateTime value1, DateTime value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    public static bool IsBetweenMinMax(this DateTime input, DateTime min, DateTime max) => (input >= min) && (input <= max);
}
