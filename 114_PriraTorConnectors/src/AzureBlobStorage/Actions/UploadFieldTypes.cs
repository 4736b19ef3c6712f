/*
 * Defines the String field type name and a one-item string types list.
 */
namespace PriraTor.Connectors.AzureBlobStorage.Actions;

internal static class UploadFieldTypes
{
    public const string STRING = "String";

    public static readonly string[] STRING_TYPES = [STRING];
}
