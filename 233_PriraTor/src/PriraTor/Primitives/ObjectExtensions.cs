namespace PriraTor.Primitives;

/// <summary>
/// The extension form of ObjectConverter.ToNonNullString, as Core (110) calls it on query values,
/// and the conversion of a query value to a given type (added for the build).
/// </summary>
public static class ObjectExtensions
{
    public static string ToNonNullString(this object? value) => ObjectConverter.ToNonNullString(value!);

    /// <summary>
    /// A null or database-null value gives the type's default (for string, an empty string); any
    /// other value is converted with the invariant culture.
    /// </summary>
    public static T ConvertTo<T>(this object? value)
    {
        if (value is null || value is DBNull)
            return typeof(T) == typeof(string) ? (T)(object)string.Empty : default!;

        if (value is T typed)
            return typed;

        if (typeof(T) == typeof(string))
            return (T)(object)ObjectConverter.ToNonNullString(value);

        var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
    }
}
