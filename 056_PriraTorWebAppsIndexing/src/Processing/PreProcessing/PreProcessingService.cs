/*
 * Resumes a paused pre-processing job, taking new file contents from the caller. A job in Split
 * status produces a new file, built from the original file's metadata merged with any supplied
 * metadata, plus a split item created through MediatR; the new item's id is returned. A Running
 * job instead has its existing file overwritten, its item renamed when a different name is given,
 * and the job completed; the original item id is returned. Any other status, or an unknown job,
 * throws InvalidOperationException.
 */
using MediatR;

using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Query;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Indexing.Processing;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;

using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using PriraTor.WebApps.Util.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class PreProcessingService : IPreProcessingService
    {
        private readonly Serilog.ILogger _logger = Log.ForContext<PreProcessingService>();

        
        private readonly IMediator _mediator;
        private readonly IFileStorageRepository _fileStore;
        private readonly IFileCreationFacade _filesystemFacade;
        private readonly IPrincipal _user;

        public PreProcessingService(IMediator mediator, IFileStorageRepository fileStore, IPrincipal user, IFileCreationFacade filesystemFacade)
        {
            _mediator = mediator;
            _fileStore = fileStore;
            _user = user;
            _filesystemFacade = filesystemFacade;
        }

        public async Task<Guid> Resume(Guid jobId, Stream data, string? name = null, IMetadataCollection? metadata = null, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetPreProcessingJobQuery(jobId), cancellationToken);
            if (response == null)
            {
                _logger.Error("Failed to find job {jobId}", jobId);
                throw new InvalidOperationException("Failed to find Job");
            }

            var fileId = response.Item.FileId;
            
            // Split is tested before Running, so a split job never reaches the overwrite path.
            if (response.Stage.Status == StageStatus.Split) return await startNewSplit(name, data, response, cancellationToken, metadata);
            if (response.Stage.Status != StageStatus.Running) throw new InvalidOperationException("Job is not running, and cannot be resumed");


            await updateFile(fileId, data, name, metadata);
            await updateItemName(response.Item.Id, response.Item.Name, name);
            await finishProcessingJob(response.Processor.Id, response.Stage.StageId, response.Job.Id);

            return response.Item.Id;
        }

        private async Task<Guid> startNewSplit(string? name, Stream data, GetPreProcessingJobResponse job, CancellationToken cancellationToken, IMetadataCollection? metadata)
        {

            var queue = job.Queue;

            // The stored metadata is deep-cloned before merging, so the supplied values do not
            // alter the original file's metadata.
            var m = getExistingMetadata(job.Item.FileId).Merge(metadata);

            // Creates the split file as the current user, with the requested name, which may be
            // null.
            var file = await _filesystemFacade.Create(data, name, m, _user);

            //Queue is included for legacy reasons.
            return await _mediator.Send(new CreateSplitItemCommand(_user.Identity!.Name!, job.Item.Id, file.Id, job.Job.Id, job.Stage.NextStage), cancellationToken);


            
        }

        private IMetadataCollection getExistingMetadata(Guid fileId)
        {
            return _fileStore.Get(fileId).Metadata.CloneDeep();
        }

        private async Task updateItemName(Guid itemId, string oldName, string? newName)
        {
            // Skips when no new name is given or when it matches the old one exactly (ordinal,
            // case-sensitive), so no rename command is sent for an unchanged name.
            if (string.IsNullOrEmpty(newName) || string.Equals(newName, oldName)) return;

            await _mediator.Send(new RenameItemCommand(itemId, newName, oldName));
     
        }

        /// <summary>
        /// Rewrites the stored file in place. The subject is created again under the given name, or
        /// its current name when name is null, with the flag true. The data stream is then copied
        /// in from its current position. Supplied metadata is merged into the file's own metadata,
        /// and Commit runs after both the copy and the merge.
        /// </summary>
        private async Task updateFile(Guid fileId, Stream data, string? name = null, IMetadataCollection? metadata = null)
        {
            var file = _fileStore.Get(fileId);

            await file.Subject.Create(name ?? file.Subject.Name, true);

            // The using block disposes the opened stream before the metadata merge and the commit.
            using (var fs = file.Subject.Open())
            {
                await data.CopyToAsync(fs);
            }    

            if (metadata is not null)
            {
                file.Metadata.Merge(metadata);
            }
     
            await _fileStore.Commit();
            
        }

        private async Task finishProcessingJob(Guid processorId, Guid stageId, Guid jobId)
        {
            await _mediator.Send(new CompletePreProcessingJobCommand(processorId, stageId, jobId));
        }
    }

}
