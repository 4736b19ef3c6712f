/*
 * Handles the search-service status request by awaiting the injected search service's GetStatus
 * and returning that status unchanged to the MediatR caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Search;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.SearchService
{
    public class GetSearchServiceStatusRequestHandler : IRequestHandler<Requests.Management.SearchService.GetSearchServiceStatusRequest, PriraTor.WebApps.Search.SearchService.SearchServiceStatus>
    {
        PriraTor.WebApps.Search.SearchService _searchService;

        public GetSearchServiceStatusRequestHandler(PriraTor.WebApps.Search.SearchService searchService)
        {
            _searchService = searchService;
        }

        public async Task<PriraTor.WebApps.Search.SearchService.SearchServiceStatus> Handle(Requests.Management.SearchService.GetSearchServiceStatusRequest request, CancellationToken cancellationToken)
        {
            // The handler reads nothing from the request; the status comes entirely from the
            // search service.
            return await _searchService.GetStatus();
        }
    }
}
