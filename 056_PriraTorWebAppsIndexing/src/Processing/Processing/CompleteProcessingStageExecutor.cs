/*
 * Deletes the stored file of an indexing item at the end of processing. The stage reports
 * completed whether or not the delete succeeds. Loading the item still happens outside the try, so
 * a failure there escapes Execute.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using Serilog;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    internal class CompleteProcessingStageExecutor : IProcessorStageExecutor<CompleteIndexingProcessorStage>
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFileStorageRepository _storage;
        /// <summary>
        /// Log.ForContext tags every entry with this class as the source context. It uses whichever
        /// global Serilog logger is set when the executor is built.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<CompleteProcessingStageExecutor>();

        public CompleteProcessingStageExecutor(IRepository<IDomainEvent> repository, IFileStorageRepository storage)
        {
            _repository = repository;
            _storage = storage;
        }

        public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken ct)
        {
            var item = _repository.Get<Item>(context.ItemId);

            // Every exception from Delete is caught, including an OperationCanceledException
            // raised through ct. Such an exception only produces a warning, and execution falls
            // through to the completed result.
            try
            {
                await _storage.Delete(item.FileId, ct);
            }
            catch (Exception ex)
            {
                _logger.Warning(ex, "Failed to remove file {fileId}. Silently continuing", item.FileId);
            }

            return new ProcessorStageResult
            {
                Id = context.Stage.Id,
                State = StageStatus.Completed
            };
        }

        public CompleteIndexingProcessorStage Stage { get; }

        /// <summary>
        /// Rollback does no work and returns true.
        /// </summary>
        public bool Rollback(ProcessorStageContext context)
        {
            return true;
        }
    }
}
