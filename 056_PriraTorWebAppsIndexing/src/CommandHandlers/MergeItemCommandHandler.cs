using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers
{
    /// <summary>
    /// Merges source items into a target item
    ///
    /// 1) the target must be enqueued
    /// 2) mark the source items as merged (events updates)
    /// 3) delete the source items from storage
    /// </summary>
    public class MergeItemCommandHandler : IRequestHandler<MergeItemCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFileStorageRepository _fileStorage;

        public MergeItemCommandHandler(IRepository<IDomainEvent> repository,
            IFileStorageRepository fileStorage)
        {
            _repository = repository;
            _fileStorage = fileStorage;
        }

        public async Task Handle(MergeItemCommand request, CancellationToken cancellationToken)
        {
            // check the target exists and is enqueued
            var target = _repository.Get<Domain.Item.Item>(request.TargetId);
            // Every source is merged into this target, so it must still be enqueued before any
            // source is touched.
            if (target.Status != ItemStatus.Enqueued) throw new InvalidOperationException("Target item is not enqueued");

            var deleteIds = new List<Guid>();

            foreach (var sourceId in request.Sources)
            {
                // check the source exists and is enqueued
                var source = _repository.Get<Domain.Item.Item>(sourceId);
                // One bad source throws before the commit, so none of the merges in this request
                // are saved.
                if (source.Status != ItemStatus.Enqueued) throw new InvalidOperationException("Source item is not enqueued");

                // mark it as merged
                source.Merge(target.Id);
                // File ids are only collected here; deleting them waits until the merge events are
                // committed.
                deleteIds.Add(source.FileId);
            }

            // commit events
            await _repository.UnitOfWork.Commit(cancellationToken);

            // delete the source items from storage
            foreach (var pendingDelete in deleteIds)
            {
                // Runs after the commit and ignores cancellation, so a cancelled request cannot
                // leave merged items whose files are half deleted.
                await _fileStorage.Delete(pendingDelete, CancellationToken.None);
            }

            // commit file storage
            await _fileStorage.Commit();
        }
    }
}
