/*
 * The result of filling in custom upload fields: a status, the upload metadata items (fields or
 * field sets), any errors, and whether interactive sign-in is needed.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Integrations.Abstractions;

public class CustomFieldDefaultProperties
{
    public required StatusCode StatusCode { get; init; }

    public required IReadOnlyList<IUploadMetadataItem> CustomFields { get; init; }

    public required IReadOnlyList<string> Errors { get; init; }
    
    public required bool InteractiveAuthorisationRequired { get; init; }
}
