/*
 * Holds the target folder an upload must be given.
 */
namespace PriraTor.Connectors.Sftp.Common;

internal record DocumentUploadFields
{
    public required string Folder { get; init; }
}
