// Written for the build: the search index rebuild that AdministrationGeneralController starts (not shipped).
// The rebuild indexes every item again and runs on past the request (the controller does not wait for it);
// its progress is read through GetSearchServiceStatusRequest.
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.SearchService;

public class StartRebuildRequest : IRequest
{
}

internal class StartRebuildRequestHandler : IRequestHandler<StartRebuildRequest>
{
    private readonly global::PriraTor.WebApps.Search.SearchService _searchService;

    public StartRebuildRequestHandler(global::PriraTor.WebApps.Search.SearchService searchService) => _searchService = searchService;

    public Task Handle(StartRebuildRequest request, CancellationToken cancellationToken)
    {
        _ = Task.Run(_searchService.IndexAllItems, CancellationToken.None);
        return Task.CompletedTask;
    }
}
