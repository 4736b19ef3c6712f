namespace PriraTor.WebApps.Ocr.Tesseract.Extensions;

public static class Int32Extensions
{
    /// <summary>
    /// Determines whether the value is inclusive between two other integer values.
    /// </summary>
    public static bool IsBetween(this int input, int value1, int value2)
    {
        // Bounds may come in either order; both ends count as inside, e.g. 5.IsBetween(7, 3) is
        // true.
        return value1 < value2
          ? input >= value1 && input <= value2 // value1..value2
          : input >= value2 && input <= value1; // value2..value1
    }

    /// <summary>
    /// Determines whether the value is inclusive between minimum and maximum integer values.
    /// </summary>
    public static bool IsBetweenMinMax(this int input, int min, int max)
    => input >= min && input <= max;
}
