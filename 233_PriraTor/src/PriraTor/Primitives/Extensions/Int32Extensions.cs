namespace PriraTor.Primitives.Extensions;

public static class Int32Extensions
{
    /// <summary>
    /// Bounds may come in either order; both inclusive.
    /// </summary>
    public static bool IsBetween(this int input, int value1, int value2) =>
        ((value1 < value2) && (input >= value1) && (input <= value2)) ||
        ((input >= value2) && (input <= value1));

    public static bool IsBetweenMinMax(this int input, int min, int max) => (input >= min) && (input <= max);

    /// <summary>
    /// The value held within min and max, both inclusive (Core's grid code keeps row indexes in range with it).
    /// </summary>
    public static int Clamp(this int value, int min, int max) => Math.Clamp(value, min, max);

    /// <summary>
    /// The number followed by its English ordinal suffix, e.g. 1st, 22nd (Core's upload messages name rows with it).
    /// </summary>
    public static string WithOrdinalSuffix(this int value) => Formatting.Int32Formatting.WithOrdinalSuffix(value);

    /// <summary>
    /// Rounds the value to the nearest value.
    ///
    /// e.g. 17.RoundToNearest(5) = 15
    /// </summary>
    /// <param name="value">The value to round</param>
    /// <param name="nearest_value">Rounds up/down to the nearest multiple of nearest_value</param>
    public static int RoundToNearest(this int value, int nearest_value)
    {
        // A negative step behaves like its absolute value; zero throws DivideByZeroException.
        nearest_value = Math.Abs(nearest_value);
        var remainder = value % nearest_value;
        if (remainder != 0)
        {
            var negative = value < 0 ? -1 : 1;
            remainder = Math.Abs(remainder);
            value = Math.Abs(value) - remainder;
            // Ties round away from zero: 10 to nearest 4 gives 12, -10 gives -12.
            if (nearest_value - remainder > remainder)
            {
                return value * negative;
            }

            return (value + nearest_value) * negative;
        }

        return value;
    }
}
