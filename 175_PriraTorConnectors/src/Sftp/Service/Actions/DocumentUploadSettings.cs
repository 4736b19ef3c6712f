/*
 * Selected upload option text, which DocumentUpload maps to document and index-file flags.
 */
namespace PriraTor.Connectors.Sftp.Service.Actions;

internal record DocumentUploadSettings
{
    public required string StoreType { get; init; }
}
