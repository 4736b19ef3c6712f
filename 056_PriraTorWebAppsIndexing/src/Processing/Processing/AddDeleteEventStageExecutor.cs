/*
 * Appends a deletion entry to the history of the file linked to an indexing item, then commits
 * file storage and reports the stage as completed. The item is loaded from the event repository by
 * the context's item id, and its file id selects the stored file.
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

namespace PriraTor.WebApps.Indexing.Processing.Processing {
    [Obsolete("Replaced with Processing V2")]
    internal class AddDeleteEventStageExecutor : IProcessorStageExecutor<AddDeleteEventStage> {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFileStorageRepository _storage;

        public AddDeleteEventStageExecutor(IRepository<IDomainEvent> repository, IFileStorageRepository storage) {
            _repository = repository;
            _storage = storage;
        }

        public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken ct) {
            var item = _repository.Get<Item>(context.ItemId);

            // The new history entry records the payload user, and it is only saved by the Commit
            // that follows, so Commit must stay after the Add.
            _storage.Get(item.FileId).History.Add(new DeletedEvent(context.Payload.User));
            await _storage.Commit();
            
            // The result echoes the stage id from the context, with the state always set to
            // completed once the commit has returned.
            return new ProcessorStageResult {
                Id = context.Stage.Id,
                State = StageStatus.Completed
            };
        }

        public AddDeleteEventStage Stage { get; }

        /// <summary>
        /// Rollback does no work and returns true, leaving any added history entry in place.
        /// </summary>
        public bool Rollback(ProcessorStageContext context) {
            return true;
        }
    }
}
