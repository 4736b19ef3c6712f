using PriraTor.Primitives.Formatting;

namespace PriraTor.Primitives.Extensions;

/// <summary>
/// The KFI placeholder handlers call 233's ObjectConverter.ToNonNullString and
/// Int32Formatting.PluraliseWithNumber as extension methods; these hand the calls on to them.
/// </summary>
internal static class PrimitiveCallExtensions
{
    public static string ToNonNullString(this object value) => ObjectConverter.ToNonNullString(value);

    public static string PluraliseWithNumber(this int the_amount, string the_word, string singular_suffix = "", string plural_suffix = "s")
        => Int32Formatting.PluraliseWithNumber(the_amount, the_word, singular_suffix, plural_suffix);
}
