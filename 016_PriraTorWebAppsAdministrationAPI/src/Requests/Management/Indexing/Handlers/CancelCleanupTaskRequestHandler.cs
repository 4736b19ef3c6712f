/*
 * Handles the cancel-cleanup request by calling Cancel on the injected cleanup service and
 * returning its boolean result unchanged; neither the request's contents nor the cancellation
 * token are used.
 */
using PriraTor.WebApps.Indexing.Cleaner;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Handlers
{
    internal class CancelCleanupTaskRequestHandler : IRequestHandler<CancelCleanupTaskRequest, bool>
    {
        private readonly IndexingCleanupService _indexingCleanupService;

        public CancelCleanupTaskRequestHandler(IndexingCleanupService indexingCleanupService)
        {
            _indexingCleanupService = indexingCleanupService;
        }

        public async Task<bool> Handle(CancelCleanupTaskRequest request, CancellationToken cancellationToken)
        {
            return await _indexingCleanupService.Cancel();
        }
    }
}
