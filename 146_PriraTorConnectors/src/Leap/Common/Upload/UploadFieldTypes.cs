/*
 * Names the field type strings used for upload fields and groups them into arrays, one per kind of
 * value.
 */
namespace PriraTor.Connectors.Leap.Common.Upload;

internal static class UploadFieldTypes
{
    public const string FIELD_TYPE_BOOLEAN = "Boolean";
    public const string FIELD_TYPE_DATE = "Date";
    public const string FIELD_TYPE_DECIMAL = "Decimal";
    public const string FIELD_TYPE_DOC_TYPE = "DocTypeIdEnum";
    public const string FIELD_TYPE_GUID = "Guid";
    public const string FIELD_TYPE_INTEGER = "Integer";
    public const string FIELD_TYPE_STRING = "String";

    /// <summary>
    /// Each group holds a single name, so membership in a group is the same as equality with that
    /// name.
    /// </summary>
    public static readonly string[] BOOLEAN_FIELD_TYPES = [FIELD_TYPE_BOOLEAN];
    public static readonly string[] DATE_FIELD_TYPES = [FIELD_TYPE_DATE];
    public static readonly string[] DECIMAL_FIELD_TYPES = [FIELD_TYPE_DECIMAL];
    public static readonly string[] DOC_TYPE_FIELD_TYPES = [FIELD_TYPE_DOC_TYPE];
    public static readonly string[] GUID_FIELD_TYPES = [FIELD_TYPE_GUID];
    public static readonly string[] INTEGER_FIELD_TYPES = [FIELD_TYPE_INTEGER];
    /// <summary>
    /// Holds only the integer name; Decimal appears only in DECIMAL_FIELD_TYPES.
    /// </summary>
    public static readonly string[] NUMBER_FIELD_TYPES = [FIELD_TYPE_INTEGER];
    public static readonly string[] STRING_FIELD_TYPES = [FIELD_TYPE_STRING];
}
