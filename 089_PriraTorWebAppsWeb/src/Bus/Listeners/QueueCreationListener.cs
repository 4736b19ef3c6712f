/*
 * Reacts to queue-created bus messages. It waits until the new queue is visible in the indexing
 * read model, then clears the cached permissions for the queue's type and name and purges the
 * cached counts for that queue type. The caches are cleared only after the queue has appeared in
 * the read model.
 */
using PriraTor.WebApps.Indexing.Domain.Queue.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Bus.Listeners
{
    internal class QueueCreationListener : IConsumer<Created>
    {
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IIndexingCountCache _indexingCountCache;
        private readonly IndexingReadContext _readModel;

        public QueueCreationListener(IIndexingPermissionCache indexingPermissionCache, IndexingReadContext readModel, IIndexingCountCache indexingCountCache)
        {
            _indexingPermissionCache = indexingPermissionCache;
            _readModel = readModel;
            _indexingCountCache = indexingCountCache;
        }

        public async Task Consume(ConsumeContext<Created> context)
        {
            Guid queueTypeId = context.Message.QueueType;
            string queueName = context.Message.Name;

            // The consumer's cancellation token is not passed on; the wait gets a default token.
            await waitForRead(context.Message.QueueId, default);
            await _indexingPermissionCache.ClearQueueTypePermissions(queueTypeId, queueName);
            await _indexingCountCache.PurgeQueueTypeId(queueTypeId);
        }

        private async Task waitForRead(Guid queueId, CancellationToken cancellationToken)
        {
            // Polls for the queue row without change tracking. The helper is given a predicate
            // that is true while the row is still missing, a 30-second timeout, and a delay of 100
            // ms times the attempt number, so attempt 3 gives 300 ms.
            await PollyHelpers.PollWithTimeout<bool>(
                async token => await _readModel.Queues.AsNoTracking().AnyAsync(dto => dto.Id == queueId, token),
                exists => !exists,
                TimeSpan.FromSeconds(30),
                attempt => TimeSpan.FromMilliseconds(attempt * 100),
                cancellationToken,
                null);
        }
    }
}
