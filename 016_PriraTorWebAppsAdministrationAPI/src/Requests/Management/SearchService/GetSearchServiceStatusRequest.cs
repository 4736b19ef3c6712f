using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.SearchService;

/// <summary>
/// Asks the search service for its indexing status.
/// </summary>
public class GetSearchServiceStatusRequest : IRequest<PriraTor.WebApps.Search.SearchService.SearchServiceStatus>
{
}
