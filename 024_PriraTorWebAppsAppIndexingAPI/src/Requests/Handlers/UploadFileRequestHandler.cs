/*
 * Handles an upload request by storing the incoming file stream and turning it into an indexing
 * item, then returns the item's id. Handle first runs guardUpload, which can refuse the file by
 * extension, then upload, which chooses one path from the request's target: reactivate an indexed
 * item, resume a pre-processing job, or create a new item in a queue found by queue id, queue type
 * or page. Queue paths share addFileToQueue, which checks the queue, creates the file through the
 * capture or file facade and sends CreateItemCommand. Because commands update the read model
 * asynchronously, several paths poll IndexingReadContext with PollyHelpers until the projection
 * appears.
 */
using System.Diagnostics;
using System.Net;
using System.Security.Claims;
using System.Security.Principal;

using AutoMapper;

using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;

using MediatR;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using Polly;
using Polly.Timeout;
using QueueStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;
using Status = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using NotePriority = PriraTor.WebApps.Indexing.Domain.Item.NotePriority;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

/// <summary>
/// Resolves upload requests by writing through MediatR commands and the file, capture and
/// pre-processing services, and reading state back from IndexingReadContext.
/// </summary>
internal class UploadFileRequestHandler(
    IndexingReadContext readModel,
    IMediator mediator,
    IQueueService queueService,
    IFileCreationFacade filesystemFacade,
    ICaptureFacade captureFacade,
    PriraTor.WebApps.Indexing.Processing.PreProcessing.IPreProcessingService preProcessingService,
    ILogger<UploadFileRequestHandler> logger,
    IPrincipal user,
    IPageManagementService pageService,
    IFileStorageRepository fileStorageRepository)
    : IRequestHandler<UploadFileRequest, UploadItemResponseModel>
{
    private readonly ICaptureFacade _captureFacade = captureFacade;
    private readonly IFileCreationFacade _filesystemFacade = filesystemFacade;
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Built once per handler instance from MetadataProfile alone; mapMetadata uses it to turn
    /// request metadata models into domain metadata items.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(cfg => { cfg.AddProfile<MetadataProfile>(); })
        .CreateMapper();

    private readonly IMediator _mediator = mediator;
    private readonly PriraTor.WebApps.Indexing.Processing.PreProcessing.IPreProcessingService _preProcessingService = preProcessingService;
    private readonly IQueueService _queueService = queueService;
    private readonly IndexingReadContext _readModel = readModel;
    private readonly IPrincipal _user = user;
    private readonly IPageManagementService _pageService = pageService;
    private readonly IFileStorageRepository _fileStorageRepository = fileStorageRepository;

    public async Task<UploadItemResponseModel> Handle(UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        // A non-null result is a refusal and is returned as is, so nothing is stored or sent for a
        // refused file.
        var result = await guardUpload(message, cancellationToken);
        if (result is not null)
            return result;

        var itemId = await upload(message, cancellationToken);

        // Runs after every successful upload path, including reactivation and resume; if the item
        // never shows a file, the warning is logged and success is still returned.
        await waitForQuery(itemId, cancellationToken);

        return new UploadItemResponseModel
        {
            ItemId = itemId,
            Success = true
        };
    }

    /// <summary>
    /// Returns a failure response when the file's extension is not allowed by the target page, or
    /// null to let the upload go ahead. The page is chosen in the same order as upload uses, so
    /// QueueId beats QueueTypeId, which beats PageId.
    /// </summary>
    private async Task<UploadItemResponseModel> guardUpload(UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        // Stays null when only ItemId or StageId is set, or when no enabled indexing page matches,
        // and a null page means no extension check.
        IIndexingPage? page = null;
        
        if (message.Payload.Target.QueueId.HasValue(out var queueId))
        {
            var typeId = await _readModel.Queues.Where(y => y.Id == queueId).Select(y => y.TypeId)
                .FirstOrDefaultAsync();

            // A queue that is not found gives the default Guid, so no page is looked up and the
            // file is let through here; addFileToQueue still rejects the missing queue later.
            if (typeId != Guid.Empty)
            {
                page = _pageService.GetPages().Where(p => p.Enabled)
                    .OfType<IIndexingPage>()
                    .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == typeId));
            }
        }

        else if (message.Payload.Target.QueueTypeId.HasValue(out var queueTypeId))
            page = _pageService.GetPages().Where(p => p.Enabled)
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queueTypeId));

        else if (!message.Payload.Target.PageId.IsNullOrWhitespace())
            page = _pageService.GetPages().GetPage<IIndexingPage>(message.Payload.Target.PageId!);

        if (page is not null)
        {
            // A null or empty whitelist places no limit on file types.
            var whitelist = page.Display.General.FileTypeWhitelist;
            if (whitelist is not null && whitelist.Any())
            {
                // Path.GetExtension keeps the leading dot, so "scan.PDF" gives ".PDF" and then
                // "PDF", which matches a whitelist entry "pdf" because the comparison ignores
                // case. A name with no extension gives an empty string, which passes only if the
                // whitelist holds an empty entry.
                var extension = Path.GetExtension(message.Payload.Filename).Replace(".", "");

                if (!whitelist.Any(y => string.Equals(y, extension, StringComparison.InvariantCultureIgnoreCase)))
                    return new UploadItemResponseModel
                    {
                        Success = false,
                        Response = "This file type isn't permitted"
                    };
            }
        }

        return null;
    }

    private async Task waitForQuery(Guid itemId, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Polling for projection of {itemId} to query model", itemId);

        try
        {
            var sw = Stopwatch.StartNew();

            // The query is true once the item exists with a file attached, and polling goes on
            // while it is false. The delay function gets the attempt number, so attempt 1 waits
            // 100 ms and attempt 5 waits 500 ms, inside an overall limit of 30 seconds.
            await PollyHelpers.PollWithTimeout(
                async token => await _readModel.Set<ItemDto>()
                    .AsNoTracking()
                    .Include(dto => dto.File)
                    .AnyAsync(i => i.Id == itemId && i.File != null, token),
                dto => !dto,
                TimeSpan.FromSeconds(30),
                i => TimeSpan.FromMilliseconds(i * 100),
                cancellationToken,
                (result, i, delay) =>
                    _logger.LogTrace("Item {itemId} not yet ready. Trying again (attempt {attempt})", itemId, i));
            sw.Stop();

            _logger.LogDebug("Item {itemId} projected in {elapsed}", itemId, sw.Elapsed);

            _logger.LogInformation("Item uploaded, and present in queue. Returning id {itemId}", itemId);
        }
        catch (TimeoutRejectedException)
        {
            // Only this wait swallows the timeout; the polls in resumePipeline and reactivateItem
            // let TimeoutRejectedException propagate to the caller.
            _logger.LogWarning("Item {itemId} failed to project to query model in expected time. Continuing",
                itemId);
        }
    }

    /// <summary>
    /// Chooses the first target that is set, in this order: ItemId, StageId, QueueId, QueueTypeId,
    /// PageId. guardUpload picks the page in the same order from QueueId on.
    /// </summary>
    private async Task<Guid> upload(UploadFileRequest message, CancellationToken cancellationToken)
    {
        // Exactly one path runs even if several targets are set: for example a request with both
        // ItemId and QueueId reactivates the item, and QueueId is then only used by getBestQueue
        // as the item's new queue.
        if (message.Payload.Target.ItemId.HasValue(out var itemId))
            return await reactivateItem(itemId, message, cancellationToken);

        if (message.Payload.Target.StageId.HasValue(out var jobId))
            return await resumePipeline(jobId, message, cancellationToken);

        if (message.Payload.Target.QueueId.HasValue(out var queueId))
            return await uploadToQueue(queueId, message, cancellationToken);

        if (message.Payload.Target.QueueTypeId.HasValue(out var queueTypeId))
            return await uploadToQueueType(queueTypeId, message, cancellationToken);

        if (!message.Payload.Target.PageId.IsNullOrWhitespace())
            return await uploadToPage(message.Payload.Target.PageId, message, cancellationToken);

        // Reached when no target is set at all, or only a blank PageId.
        throw new InvalidOperationException("No valid targets have been provided to upload the file");
    }

    private async Task<Guid> uploadToQueueType(Guid queueTypeId, UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received upload request to queueType {queueTypeId}", queueTypeId);

        _logger.LogDebug("Checking for queue existence: {queueId}", queueTypeId);
        // The lookup is scoped to the injected principal, and a null result means no queue of this
        // type can be used.
        var queueId = await _queueService.GetQueueForType(queueTypeId, cancellationToken, _user);
        if (!queueId.HasValue)
            throw new InvalidOperationException("Queue could not be found for type");

        var itemId = await addFileToQueue(message, cancellationToken, queueId.Value, getNotes(message));
        return itemId;
    }

    private IEnumerable<NoteCreator> getNotes(UploadFileRequest message)
    {
        // A null notes list gives an empty sequence. Select is deferred, so metadata and priority
        // mapping run each time the command's consumer enumerates the notes, not here.
        return message.Payload.Notes?.Select(note =>
            new NoteCreator(
                new NoteContent
                {
                    Message = note.Message,
                    Metadata = mapMetadata(note.Metadata),
                    Priority = mapPriority(note),
                    Title = note.Title,
                    Type = note.Type,
                    Icon = note.Icon
                },
                note.Sticky
            )) ?? [];
    }

    private static NotePriority mapPriority(ItemNote note)
    {
        // Any priority value not listed, including values added later, falls back to Information.
        return note.Priority switch
        {
            ItemNotePriority.Hidden => NotePriority.Hidden,
            ItemNotePriority.Information => NotePriority.Information,
            ItemNotePriority.Success => NotePriority.Success,
            ItemNotePriority.Warning => NotePriority.Warning,
            ItemNotePriority.Danger => NotePriority.Danger,
            _ => NotePriority.Information
        };
    }

    private async Task<Guid> addFileToQueue(UploadFileRequest message, CancellationToken cancellationToken,
        Guid queueId,
        IEnumerable<NoteCreator> notes)
    {
        // Runs before any file is created, so a missing or closed queue throws without storing the
        // stream.
        await checkQueueExists(queueId, cancellationToken);

        _logger.LogDebug("Adding file stream to a queue: {queueId}", queueId);

        IFile file;
        // Principals that carry the capture-device claim go through the capture subsystem, which
        // needs the device id from that same claim; everyone else goes through the file creation
        // facade.
        if (message.User is ClaimsPrincipal principal &&
            principal.HasClaim(claim => claim.Type == "http://claims.example/security/claims/captureDevice"))
        {
            _logger.LogDebug("Principal is a capture device, using capture subsystem to create file");
            file = await captureFile(message);
        }
        else
            file = await createFile(message);

        _logger.LogDebug("Enqueueing file {fileId} to queue {queueId}", file.Id, queueId);
        // The item is created for the request's user, with the name and length taken from the
        // stored file's subject rather than from the request.
        var itemId = await _mediator.Send(new CreateItemCommand(message.User.GetUserId(), queueId, file.Id,
                file.Subject.Name,
                file.Subject.Length)
            { Notes = notes }, cancellationToken);
        _logger.LogDebug("Enqueued file {fileId} as item {itemId}", file.Id, itemId);

        return itemId;
    }

    private async Task<IFile> createFile(UploadFileRequest message)
    {
        // The extension test is case-sensitive and exact, so "x.ewb" goes to ImportBundle and
        // ignores the request metadata, while "x.EWB" is created as an ordinary file.
        if (Path.GetExtension(message.Payload.Filename).Equals(".ewb"))
            return await _filesystemFacade.ImportBundle(message.Stream, _user);

        return await _filesystemFacade.Create(message.Stream, message.Payload.Filename,
            mapMetadata(message.Payload.Metadata), _user);
    }

    private async Task<IFile> captureFile(UploadFileRequest message)
    {
        if (message.User is not ClaimsPrincipal principal)
            throw new InvalidOperationException("Cannot use capture for current user");

        // addFileToQueue only calls this after finding the claim, so FindFirst returns it on that
        // path; its value is cast to DeviceId.
        var deviceId = principal.FindFirst("http://claims.example/security/claims/captureDevice");

        _logger.LogDebug("Principal is for capture device {deviceId}", deviceId.Value);

        var file = await _captureFacade.Capture((DeviceId)deviceId.Value, message.Payload.Filename, message.Stream,
            message.User.Identity!.Name!, mapMetadata(message.Payload.Metadata));

        _logger.LogDebug("Created file {fileId} and captured as device {deviceId}", file, deviceId.Value);
        return file;
    }

    private async Task<Guid> uploadToPage(string pageId, UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received upload request to page {pageId}", pageId);

        // Unlike the queue-type path, the default queue is looked up with the request's principal
        // rather than the injected one.
        var queueId = await _queueService.GetDefaultQueueForPage(pageId, cancellationToken, message.User);
        if (!queueId.HasValue)
            throw new InvalidOperationException();

        _logger.LogDebug("Checking for queue existence: {queueId}", queueId.Value);

        var itemId = await addFileToQueue(message, cancellationToken, queueId.Value, getNotes(message));

        return itemId;
    }

    private async Task<Guid> uploadToQueue(Guid queueId, UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received upload request to queue {queueId}", queueId);

        _logger.LogDebug("Checking for queue existence: {queueId}", queueId);

        var itemId = await addFileToQueue(message, cancellationToken, queueId, getNotes(message));
        return itemId;
    }

    private async Task checkQueueExists(Guid queue, CancellationToken cancellationToken)
    {
        // Read without tracking, so each call sees the current projection.
        var dto = await _readModel.Set<QueueDto>().AsNoTracking().FirstOrDefaultAsync(dto => dto.Id == queue, cancellationToken);
        if (dto is null)
            throw new InvalidOperationException($"Queue {queue} does not exist, or cannot be uploaded to");

        // An existing queue in any status other than Open is refused with the same exception type
        // as a missing queue.
        if (dto.Status != QueueStatus.Open)
            throw new InvalidOperationException("Queue is not open, and accepting items");
    }

    private async Task<Guid> resumePipeline(Guid jobId, UploadFileRequest message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received upload request to resume processing/pre-processing job {jobId}",
            message.Payload.Target.StageId);

        _logger.LogDebug("Extracting updated metadata");
        var metadata = mapMetadata(message.Payload.Metadata);
        _logger.LogTrace("Metadata {@metadata}", metadata);

        // The job takes the new stream, file name and metadata; no new item is created on this
        // path.
        await _preProcessingService.Resume(jobId, message.Stream, message.Payload.Filename, metadata,
            cancellationToken);

        // Polls until the job is visible in the read model, then follows stage, pre-processor and
        // item to return the id of the item that owns the job.
        var result = await PollyHelpers.PollWithTimeout(
            async token =>
                await _readModel.Set<PreProcessorJobDto>().AsNoTracking().Include(dto => dto.Stage.PreProcessor.Item)
                    .FirstOrDefaultAsync(dto => dto.Id == jobId, token),
            dto => dto == null,
            TimeSpan.FromSeconds(30),
            i => TimeSpan.FromMilliseconds(i * 100),
            cancellationToken
        );

        return result.Stage.PreProcessor.Item.Id;
    }

    private async Task<Guid> reactivateItem(Guid itemId, UploadFileRequest message,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Received upload request to reactive item {itemId}", itemId);

        _logger.LogDebug("Extracting updated metadata");
        var metadata = mapMetadata(message.Payload.Metadata);
        _logger.LogTrace("Metadata {@metadata}", metadata);

        var item = await _readModel.Items
            .Select(i => new
            {
                Id = i.Id,
                Status = i.Status,
                FileId = i.File!.Id,
                Name = i.File!.Name
            })
            .FirstOrDefaultAsync(i => i.Id == itemId, cancellationToken);

        // Only this path reports HTTP statuses: 404 for an unknown item, 409 for an item whose
        // status is not Indexed.
        if (item is null)
            throw new HttpResponseException(HttpStatusCode.NotFound, "Item does not exist");

        if (item!.Status != Status.Indexed)
            throw new HttpResponseException(HttpStatusCode.Conflict, "Item is not marked as indexed");

        // Resolved and checked before the file is overwritten, so a bad target throws while the
        // stored file and item are still unchanged.
        var queueId = await getBestQueue(message.Payload.Target, cancellationToken);

        await updateFile(item.FileId, message);
        // Uses the file name read before updateFile ran as the old name for the rename command.
        await updateItemName(itemId, item.Name!, message);

        var cmd = new ReactivateItemCommand(itemId, _user.GetUserId())
        {
            Notes = getNotes(message)
        };

        // With no usable target, QueueId stays unset on the command.
        if (queueId.HasValue)
            cmd.QueueId = queueId;

        await _mediator.Send(cmd, cancellationToken);

        // Restores the item's file in storage after the reactivation command is sent.
        await _fileStorageRepository.Restore(item.FileId, cancellationToken);

        // Waits until the read model shows the item as Processing; the dequeue and pre-processor
        // commands below are sent only after that, or not at all if the 30-second poll times out.
        var result = await PollyHelpers.PollWithTimeout(async token => await _readModel.Set<ItemDto>().AsNoTracking()
                .Select(i => new
                {
                    Id = i.Id,
                    Status = i.Status
                })
                .FirstOrDefaultAsync(i => i.Id == itemId, token),
            dto => dto == null || dto.Status != Status.Processing,
            TimeSpan.FromSeconds(30),
            i => TimeSpan.FromMilliseconds(i * 100),
            cancellationToken
        );

        await _mediator.Send(new DequeueItemCommand(itemId), cancellationToken);

        await _mediator.Send(new CreatePreProcessorCommand(itemId), cancellationToken);

        return result.Id;
    }

    private async Task<Guid?> getBestQueue(UploadTarget? target, CancellationToken cancellationToken)
    {
        // Null means reactivation keeps no new queue; this also happens when the target holds only
        // an ItemId.
        if (target is null)
            return null;

        Guid? queueId;
        // An explicit QueueId is used as given, then checked like the resolved ids below.
        if (target.QueueId.HasValue)
            queueId = target.QueueId;
        else if (target.QueueTypeId.HasValue)
            queueId = await _queueService.GetQueueForType(target.QueueTypeId.Value, cancellationToken, _user);
        else if (!target.PageId.IsNullOrWhitespace())
            queueId = await _queueService.GetDefaultQueueForPage(target.PageId!, cancellationToken, _user);
        else
            return null;

        // A type or page with no resolvable queue is an error here, not a fallback to no queue.
        if (!queueId.HasValue(out var id))
            throw new InvalidOperationException("Matching queue could not be found");

        await checkQueueExists(id, cancellationToken);
        
        return queueId;
    }

    private async Task updateItemName(Guid itemId, string itemName, UploadFileRequest message)
    {
        var newName = message.Payload.Filename;
        // The comparison is ordinal, so a change of letter case alone, such as "a.pdf" to "A.pdf",
        // sends a rename.
        if (!string.Equals(itemName, newName))
            await _mediator.Send(new RenameItemCommand(itemId, newName, itemName));
    }

    private async Task updateFile(Guid fileId, UploadFileRequest message)
    {
        var metadata = mapMetadata(message.Payload.Metadata);
        var filename = message.Payload.Filename;
        // Replaces the content, metadata and name of the existing file in place, keeping its id.
        var file = await _filesystemFacade.Update((FileId)fileId, message.Stream, metadata, filename);
    }

    private IMetadataCollection mapMetadata(IEnumerable<MetadataItemModel> requestMetadata)
    {
        // A null or empty request list is handed to AutoMapper as is, and its mapped items are
        // wrapped in a new MetadataCollection.
        return new MetadataCollection(_mapper.Map<IEnumerable<IMetaDataItem>>(requestMetadata));
    }
}
