using System.Collections.Generic;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
///     The catalogue field type names.
/// </summary>
internal static class UploadFieldTypes
{
    /// <summary>
    ///     A Boolean field.
    /// </summary>
    public const string Boolean = nameof(Boolean);

    /// <summary>
    ///     A currency field.
    /// </summary>
    public const string Currency = nameof(Currency);

    /// <summary>
    ///     A date field.
    /// </summary>
    public const string Date = nameof(Date);

    /// <summary>
    ///     A date/time field.
    /// </summary>
    public const string DateTime = $"{nameof(Date)}/Time";

    /// <summary>
    ///     A number field.
    /// </summary>
    public const string Number = nameof(Number);

    /// <summary>
    ///     A string field.
    /// </summary>
    public const string String = nameof(String);

    /// <summary>
    ///     An object list catalogue field.
    /// </summary>
    public const string Object = nameof(Object);

    /// <summary>
    ///     All the catalogue types.
    /// </summary>
    public static IList<string> All => new[] { Boolean, Currency, Date, DateTime, Number, String, Object };

    /// <summary>
    ///     The Boolean field.
    /// </summary>
    public static IList<string> BooleanOnly => new[] { Boolean };

    /// <summary>
    ///     The string field.
    /// </summary>
    public static IList<string> StringOnly => new[] { String };

    /// <summary>
    ///     The number field.
    /// </summary>
    public static IList<string> NumberOnly => new[] { Number };
}
