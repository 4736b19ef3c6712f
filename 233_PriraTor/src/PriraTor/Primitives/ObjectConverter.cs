namespace PriraTor.Primitives;

/// <summary>
/// for converting various objects that could be any type
/// </summary>
public class ObjectConverter
{
    /// <summary>
    /// allows converting an object that might be null to a string without throwing a null ref
    /// </summary>
    public static string ToNonNullString(object value) => (value?.ToString() ?? string.Empty);

    /// <summary>
    /// this handles the conversion and avoids cast issues when a decimal may be a double or value being represented as a string
    /// </summary>
    public static decimal ToDecimal(object value) => value is decimal t? t: value is double d ? (decimal)d : decimal.Parse((string)value);
}
