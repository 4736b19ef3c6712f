/*
 * Appends an exception entry to the history of the file linked to an indexing item, then commits
 * file storage and reports the stage as completed. The entry carries the rejection comment taken
 * from the payload metadata, along with the payload user.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.History;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    internal class AddExceptionEventStageExecutor : IProcessorStageExecutor<AddExceptionEventStage>
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFileStorageRepository _storage;

        public AddExceptionEventStageExecutor(IRepository<IDomainEvent> repository, IFileStorageRepository storage)
        {
            _repository = repository;
            _storage = storage;
        }

        public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken ct)
        {
            var item = _repository.Get<Item>(context.ItemId);

            // The `as` cast gives null when the entry under "reject.comments" is not a
            // SingleMetadataItem. The null-conditional on the next line then passes a null comment
            // instead of throwing.
            var comments = context.Payload.Metadata["reject.comments"] as SingleMetadataItem;
            // The item's file id picks the stored file, and the history change is only saved by
            // the Commit below.
            _storage.Get(item.FileId).History.Add(new ExceptionedEvent(comments?.Value, context.Payload.User));
            await _storage.Commit();
            
            return new ProcessorStageResult {
                Id = context.Stage.Id,
                State = StageStatus.Completed
            };
        }

        public AddExceptionEventStage Stage { get; }

        /// <summary>
        /// Rollback does no work and returns true.
        /// </summary>
        public bool Rollback(ProcessorStageContext context)
        {
            return true;
        }
    }
}
