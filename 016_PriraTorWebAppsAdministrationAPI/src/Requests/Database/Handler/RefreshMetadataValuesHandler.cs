/*
 * Asks the metadata service to refresh all values, passing true, and answers true once that call
 * completes. A failure surfaces as an exception, never as false.
 */
using PriraTor.WebApps.Indexing.Metadata;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Database.Handler;

public class RefreshMetadataValuesHandler : IRequestHandler<RefreshMetadataValuesRequest, bool>
{
    private readonly IMetadataService _metadataService;

    public RefreshMetadataValuesHandler(IMetadataService metadataService)
    {
        _metadataService = metadataService;
    }

    public async Task<bool> Handle(RefreshMetadataValuesRequest request, CancellationToken cancellationToken)
    {
        await _metadataService.RefreshAll(true);

        return true;
    }
}
