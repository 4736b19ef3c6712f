/*
 * Merges the processor payload's metadata into the metadata of the stored file behind the item and
 * commits file storage. Execute checks the stage type, stores it in Stage and returns success once
 * the commit finishes.
 */
using System;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using System.Threading.Tasks;
using System.Threading;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Processing.Processor;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
   [Obsolete("Replaced with Processing V2")]
   internal class UpdateMetadataProcessorStageExecutor : IProcessorStageExecutor<UpdateMetadataProcessorStage>
   {
      private readonly IRepository<IDomainEvent> _repository;
      private readonly IFileStorageRepository _fileStorage;

      public UpdateMetadataProcessorStageExecutor(IRepository<IDomainEvent> repository, IFileStorageRepository fileStorage)
      {
         _repository = repository;
         _fileStorage = fileStorage;
      }

      public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken ct)
      {
         var stage = context.Stage as UpdateMetadataProcessorStage;
         // Any other stage type is rejected with an InvalidOperationException that has no message.
         if (stage is null) throw new InvalidOperationException();

         Stage = stage;
         
         await execute(stage, context);
         return new ProcessorStageResult { Id = stage.Id, State = StageStatus.Success };
      }

      private async Task execute(UpdateMetadataProcessorStage stage, ProcessorStageContext context)
      {
         var item = _repository.Get<Item>(context.ItemId);
         // The item is loaded only to get the FileId of the stored file.
         var file = _fileStorage.Get(item!.FileId);
         
         // The payload metadata is merged into the file's existing metadata collection, and Commit
         // persists the change.
         file!.Metadata.Merge(context.Payload.Metadata);

         await _fileStorage.Commit();
      }

      public UpdateMetadataProcessorStage Stage { get; set; }

      public bool Rollback(ProcessorStageContext context)
      {
         // Nothing is undone here; the merged metadata stays committed.
         return true;
      }
   }
}
