namespace PriraTor.Primitives;

/// <summary>
/// The extension form of ObjectConverter.ToNonNullString, as Core (110) calls it on query values.
/// </summary>
public static class ObjectExtensions
{
    public static string ToNonNullString(this object? value) => ObjectConverter.ToNonNullString(value!);
}
