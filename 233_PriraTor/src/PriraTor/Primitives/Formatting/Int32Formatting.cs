namespace PriraTor.Primitives.Formatting;

/// <summary>
/// useful methods for formatting integers like ordinal suffix conversions
/// </summary>
public static class Int32Formatting
{
    public static string WithOrdinalSuffix(int value) => $"{value}{OrdinalSuffix(value)}";

    public static string OrdinalSuffix(int value)
    {
        if (value < 1)
        {
            throw new ArgumentOutOfRangeException($"value {value} for {nameof(value)} is not valid - must 1 or greater");
        }

        // 112 reduces to 12 and takes "th"; 122 reduces to 22, then 2, taking "nd".
        value %= 100;
        // these are < 20 and the last single digit was dealt with, so now all 11, 12 and 13 are special cases
        if (value is > 3 and < 21)
        {
            return "th";
        }

        value %= 10;

        return value switch
               {
                   1 => "st",
                   2 => "nd",
                   3 => "rd",
                   _ => "th"
               };
    }

    /// <summary>
    /// Pad width is a minimum: 255 with 4 gives "00FF"; longer values aren't cut.
    /// </summary>
    public static string ToHexPadded(this int value, int pad_width) => value.ToString("X" + pad_width);

    /// <summary>
    /// Only exactly 1 is singular; 0 and -1 take plural_suffix.
    /// </summary>
    public static string PluraliseWithNumber(int the_amount, string the_word, string singular_suffix = "", string plural_suffix = "s") => $"{the_amount} {the_word}{(the_amount == 1 ? singular_suffix : plural_suffix)}";
}
