/*
 * Inclusive range checks for float values.
 */
namespace PriraTor.Primitives.Extensions;

public static class SingleExtensions
{
    /// <summary>
    /// If any argument is NaN, every comparison is false, so the result is false.
    /// </summary>
    public static bool IsBetween(this float input, float value1, float value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    public static bool IsBetweenMinMax(this float input, float min, float max) => (input >= min) && (input <= max);
}
