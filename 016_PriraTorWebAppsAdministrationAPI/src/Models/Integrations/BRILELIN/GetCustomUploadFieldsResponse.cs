using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;


/// <summary>
/// API response model returned by <c>POST /api/integrations/folders/customuploadfields</c> for retrieving custom upload metadata fields.
/// </summary>
public class GetCustomUploadFieldsResponse
{
    /// <summary>
    /// Gets any errors that occurred while processing the request.
    /// </summary>
    public required IReadOnlyList<string> Errors { get; init; }

    /// <summary>
    /// Gets a value indicating whether interactive authorisation is required.
    /// </summary>
    public required bool InteractiveAuthorisationRequired { get; init; }

    /// <summary>
    /// Gets the status code that reflects the outcome of the request.
    /// </summary>
    public required StatusCode StatusCode { get; init; }

    /// <summary>
    /// Gets the uploadFields returned by the operation.
    /// </summary>
    public required IReadOnlyList<UploadMetadataTemplateModel> UploadFields { get; init; }
}
