using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// API response model returned by <c>POST /api/integrations/folders/uploadfieldvalue</c> for browse operations requested by an upload metadata template.
/// </summary>
public sealed class BrowseUploadFieldValueResponse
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
    /// Gets the browse results for the current page.
    /// </summary>
    public required IReadOnlyList<StaticValueBrowseItemModel> Items { get; init; }

    /// <summary>
    /// Gets a value indicating whether more pages are available.
    /// </summary>
    public required bool HasMorePages { get; init; }

    /// <summary>
    /// Gets the total number of browse pages. <c>null</c> when unknown.
    /// </summary>
    public required int? TotalPages { get; init; }

    /// <summary>
    /// Gets a descriptor for the current browse page.
    /// </summary>
    public required StaticValueBrowsePageDescriptorModel CurrentPageDescriptor { get; init; }

    /// <summary>
    /// Gets a descriptor for the next browse page. <c>null</c> when no more pages are available.
    /// </summary>
    public required StaticValueBrowsePageDescriptorModel NextPageDescriptor { get; init; }
}
