/*
 * Inclusive range checks for double values.
 */
namespace PriraTor.Primitives.Extensions;

public static class DoubleExtensions
{
    public static bool IsBetween(this double input, double value1, double value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    /// <summary>
    /// Unlike IsBetween, this returns false whenever min exceeds max, so 5.0.IsBetweenMinMax(10, 1)
    /// is false.
    /// </summary>
    public static bool IsBetweenMinMax(this double input, double min, double max) => (input >= min) && (input <= max);
}
