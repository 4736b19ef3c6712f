/*
 * Immutable upload field values from DocumentUpload.LoadFields; Folder is trimmed or null.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

internal record DocumentUploadFields
{
    public string Folder { get; init; }
}
