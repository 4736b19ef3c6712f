/*
 * Carries the upload action's hidden form-position setting and chosen Store option text.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sftp.Client.Actions;

internal record DocumentUploadSettings
{
    public required ISetting FormPosition { get; init; }
    public required string StoreType { get; init; }
}
