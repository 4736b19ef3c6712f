/*
 * The paged reply to a browse for one upload field's values. While HasMorePages is true, the
 * caller passes NextPageDescriptor back as the next request's PageDescriptor. TotalPages is
 * nullable, so a provider can leave the page count unknown.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public sealed class BrowseUploadFieldValueResult
{
    public required StatusCode StatusCode { get; init; }
    public required IReadOnlyList<StaticValueBrowseItem> Items { get; init; }
    public required bool HasMorePages { get; init; }
    public required int? TotalPages { get; init; }
    public required StaticValueBrowsePageDescriptor CurrentPageDescriptor { get; init; }
    public required StaticValueBrowsePageDescriptor NextPageDescriptor { get; init; }
    public required IReadOnlyList<string> Errors { get; init; }
    public required bool InteractiveAuthorisationRequired { get; init; }
}
