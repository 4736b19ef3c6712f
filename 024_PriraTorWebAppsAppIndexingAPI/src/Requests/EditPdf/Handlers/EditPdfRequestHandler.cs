/*
 * Applies the page edits requested for an indexing item's PDF (rotations, deletions, moves and
 * splits) and reports them through hook actions. Handle loads the item, checks that the user may
 * view its queue and that the matching indexing page allows PDF editing, then runs HandleEdit and
 * sends the edit hook. HandleEdit loads the PDF, either the subject file or a subject artefact,
 * into an Aspose document. It applies rotations, then deletes, then moves, renumbering the
 * remaining modification models in place, and writes the result back over the same stored file.
 * Only then does it run splits through the split service. Because those models are mutated, every
 * later step, including split targets, thumbnail checks and hook metadata, reads the adjusted page
 * numbers.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.EditPdf;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;
using Path = System.IO.Path;
using System.Net;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Indexing.API.Requests.EditPdf.Handlers;

public class EditPdfRequestHandler : IRequestHandler<EditPdfRequest, HookActionResponse?>
{
    private readonly PriraTor.WebApps.FileManagement.IFileStorageRepository _fileStorage;
    /// <summary>
    /// Queues thumbnail regeneration, used only when an edit touches the first page.
    /// </summary>
    private readonly ThumbnailDispatcher _thumbnailDispatcher;
    private readonly System.IO.Abstractions.IFileSystem _filesystem;
    private readonly IndexingReadContext _readModel;
    private readonly ILogger<EditPdfRequestHandler> _logger;
    private readonly IMediator _mediator;
    private readonly ISplitService _splitService;
    private readonly PriraTor.WebApps.Authorization.PermissionService.IPermissionsService _authz;
    /// <summary>
    /// The current user is used for the queue permission check, for the split service call and as
    /// the author of split history events.
    /// </summary>
    private readonly System.Security.Principal.IPrincipal _user;
    private readonly IPageManagementService _pageService;

    public EditPdfRequestHandler(IndexingReadContext readModel, IFileStorageRepository fileStorage, ILogger<EditPdfRequestHandler> logger, IMediator mediator, System.Security.Principal.IPrincipal user, ISplitService splitService, System.IO.Abstractions.IFileSystem filesystem, ThumbnailDispatcher thumbnailDispatcher, PriraTor.WebApps.Authorization.PermissionService.IPermissionsService authz, PriraTor.WebApps.Administration.Pages.IPageManagementService pageService)
    {
        _readModel = readModel;
        _fileStorage = fileStorage;
        _logger = logger;
        _mediator = mediator;
        _user = user;
        _splitService = splitService;
        _filesystem = filesystem;
        _thumbnailDispatcher = thumbnailDispatcher;
        _authz = authz;
        _pageService = pageService;
    }

    public async Task<HookActionResponse?> Handle(EditPdfRequest request, CancellationToken cancellationToken)
    {
        // The read is untracked and includes File and Queue, because guard needs the queue's Id
        // and TypeId and HandleEdit needs the file Id.
        var item = await _readModel.Items
            .AsNoTracking()
            .Include(x => x.File)
            .Include(x => x.Queue)
            .Where(y => y.Id == request.ItemId)
            .FirstOrDefaultAsync();
        if (item is null)
        {
            throw new KeyNotFoundException("Unable to find item");
        }
        // Permission and feature checks run before any file is opened, so a rejected request
        // leaves storage untouched.
        await guard(item);
        HookActionResponse? result = null;

        try
        {
            await HandleEdit(item, request, cancellationToken);
            // The edit hook is only sent once the edit has completed. It runs after HandleEdit,
            // so its metadata shows page numbers that shiftPages has already changed.
            result = await pushEditHook(request);
        }
        catch (Exception e)
        {
            // The error is logged and rethrown unchanged; a PDF save already committed by
            // HandleEdit stays in place.
            _logger.LogError(e, "An error occurred while editing pdf");
            throw;
        }

        return result;
    }

    private async Task guard(ItemDto item)
    {
        // A user who cannot view the queue gets 404 rather than 403, so the item appears not to
        // exist.
        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.Queue.Id), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, "File not found");
        }
        // The first indexing page listing the item's queue type decides the outcome. Because the
        // check uses "is false", only an explicit false value blocks editing.
        var indexingPage = _pageService.GetPages().OfType<IIndexingPage>().FirstOrDefault(page => page.QueueTypes.Any(queueType => queueType.Id == item.Queue.TypeId));
        if (indexingPage!.Display.General.EditPdfEnabled is false)
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, "Unable to edit pdf as it is not enabled");
        }
    }

    private async Task HandleEdit(ItemDto item, EditPdfRequest request, CancellationToken cancellationToken)
    {
        // The PDF is opened and rewritten only when some modification carries a non-Split action.
        // A request made purely of splits goes straight to the split step below.
        if (request.Payload.Modifications
            .Any(y => y.Action.Any(a => a != PdfModificationTypeModel.Split)))
        {
            // No stream if attempting to split
            var fileStream = guardFileType(item.File!.Id);
            if (fileStream is null)
            {
                throw new InvalidOperationException("Unable to find a supported pdf file to edit");
            }

            try
            {
                using MemoryStream tempStream = new MemoryStream();
                // The whole source is buffered in memory and the source stream is disposed, so it
                // is closed before savePdf reopens the same stored file to write the result.
                await fileStream!.CopyToAsync(tempStream, cancellationToken);
                fileStream?.Dispose();
                using (var pdf = new Aspose.Pdf.Document(tempStream))
                {
                    //Work down in line. Earlier numbers are going to be changed and effect the rest of the looped data

                    var modifications = request.Payload.Modifications;
                    // Rotations run first, while every OriginalPageNumber still matches the
                    // unedited document.
                    foreach (var rotation in modifications.Where(y => y.Action.Any(a => a == PdfModificationTypeModel.Rotate)))
                    {
                        await HandleRotate(pdf, rotation);
                    }

                    var deletes = modifications.Where(y =>
                        y.Action.Any(a => a == PdfModificationTypeModel.Delete)).ToList();
                    // Deletes run from the highest page down, so deleting one page never moves a
                    // lower page that is still to be deleted. For example, with deletes at 2 and 5
                    // and a split at 7, deleting 5 turns the split into 6. Deleting 2 then turns
                    // it into 5, which is where the original page 7 now sits.
                    foreach (var delete in deletes.OrderByDescending(y => y.OriginalPageNumber))
                    {
                        await HandleDelete(pdf, delete);
                        // Only modifications above the deleted page shift down by one; pages below
                        // it keep their number.
                        var pagesAffected = modifications.Where(y => y.OriginalPageNumber > delete.OriginalPageNumber && y.Action.Any(a => a is
                            PdfModificationTypeModel.Delete or PdfModificationTypeModel.Move
                                or PdfModificationTypeModel.Rotate or PdfModificationTypeModel.Split));
                        shiftPages(-1, pagesAffected);
                    }

                    // Ordering by a bool descending puts moves whose target differs from their
                    // source first. Within each group, moves run by ascending source page, and
                    // no-op moves come last.
                    var moves = modifications.Where(y => y.Action.Any(a => a == PdfModificationTypeModel.Move))
                        .OrderByDescending(y => y.MoveTargetPageNumber != y.OriginalPageNumber)
                        .ThenBy(y => y.OriginalPageNumber).ToList();
                    List<Guid> movesProcessed = new List<Guid>();
                    foreach (var move in moves)
                    {
                        // Do the move action here
                        var newp = await HandleMove(pdf, move);
                        // newp is the insertion index returned by HandleMove, which is one past
                        // the requested target for a forward move.
                        var oldp = move.OriginalPageNumber;
                        var lowerPage = 0;
                        var upperPage = 0;

                        // Forward move from 2 to 4: newp is 5, so sources 3 and 4 lie in the open
                        // range (2,5) and drop to 2 and 3. Backward move from 4 to 2: newp is 2,
                        // so the range is (1,4), and sources 2 and 3 rise to 3 and 4.
                        if (oldp < newp)
                        {
                            lowerPage = oldp;
                            upperPage = newp;
                        }
                        else
                        {
                            // Using newp - 1 as the lower bound makes the open range include the
                            // target page itself, which is pushed down by the insert.
                            lowerPage = newp - 1;
                            upperPage = oldp;
                        }

                        movesProcessed.Add(move.Id);

                        // Pages between source and destination are renumbered, including the target
                        // page for a backward move. Moves
                        // that are already processed are excluded, so none is shifted twice.
                        var pagesAffected = modifications.Where(y => y.Action.Any(a => a == PdfModificationTypeModel.Split || a == PdfModificationTypeModel.Move)
                                                                     && !movesProcessed.Contains(y.Id)
                                                                     && y.OriginalPageNumber > lowerPage &&
                                                                     y.OriginalPageNumber < upperPage).ToList();
                        if (oldp < newp)
                        {
                            shiftPages(-1, pagesAffected);
                        }
                        else
                        {
                            shiftPages(1, pagesAffected);
                        }
                    }

                    //This is a risky place. We want to be able to cut down on size of pdf to avoid going over the
                    //pdf read limits, but we dont want to cause the original pdf to be in a broken state by going only in here.
                    try
                    {
                        // GetTempFileName has already created an empty file, so Truncate can open
                        // it. DeleteOnClose removes it when the stream is disposed at the end of
                        // this block, after savePdf has copied from it.
                        await using var outputStream = _filesystem.FileStream.Create(
                            _filesystem.Path.GetTempFileName(),
                            System.IO.FileMode.Truncate,
                            System.IO.FileAccess.ReadWrite,
                            System.IO.FileShare.None,
                            4096,
                            System.IO.FileOptions.DeleteOnClose
                        );
                        pdf.Save(outputStream);
                        await savePdf(item.File!.Id, outputStream);
                    }
                    catch (Exception e)
                    {
                        // Overcome some aspose issues by attempting to repair data first
                        _logger.LogError(e.ToString(), e);
                        _logger.LogWarning("PDF might be corrupted. Attempting repair before retrying optimisations");

                        // The second attempt repairs and optimises the document and saves it to a
                        // fresh temp file. If that also fails, the outer catch logs the message
                        // and rethrows.
                        pdf.Repair(null!);
                        pdf.OptimizeResources();

                        await using var outputStream = _filesystem.FileStream.Create(
                            _filesystem.Path.GetTempFileName(),
                            System.IO.FileMode.Truncate,
                            System.IO.FileAccess.ReadWrite,
                            System.IO.FileShare.None,
                            4096,
                            System.IO.FileOptions.DeleteOnClose
                        );

                        pdf.Save(outputStream);
                        await savePdf(item.File!.Id, outputStream);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                throw;
            }
        }

        // Splits are read after the in-place renumbering, so their OriginalPageNumber already
        // accounts for any deletes and moves applied above.
        var splits = request.Payload.Modifications
            .Where(y => y.Action.Any(a => a == PdfModificationTypeModel.Split));
        if (splits.Any())
        {
            await HandleSplit(splits, request, item.File!.Id);
        }

        // This also uses the adjusted numbers. Any modification that has an action and has page 1
        // as its source or move target queues a new thumbnail for the file.
        var isReorderingTopPage = request.Payload.Modifications.Any(y =>
                                      y is { OriginalPageNumber: 1 } or { MoveTargetPageNumber: 1 } &&
                                      y.Action.Any());

        if (isReorderingTopPage)
            _thumbnailDispatcher.Enqueue(item.File!.Id);
    }

    /// <summary>
    /// Builds one comma-separated entry per action kind from the current model values, for example
    /// movedPages "3-&gt;5, 7-&gt;1" or deletedPages "2, 5". The split and pageNumber arguments add
    /// origin details, and they are supplied only for split hooks.
    /// </summary>
    private MetadataCollection calculateMetadata(EditPdfRequest request,
        SplitItemResult? split = null,
        int? pageNumber = null)
    {
        var metadata = new MetadataCollection();

        var moves = request.Payload.Modifications
            .Where(y => y.Action.Any(x => x == PdfModificationTypeModel.Move));
        var deletes = request.Payload.Modifications
            .Where(y => y.Action.Any(x => x == PdfModificationTypeModel.Delete));
        var rotations = request.Payload.Modifications
            .Where(y => y.Action.Any(x => x == PdfModificationTypeModel.Rotate));
        var splits = request.Payload.Modifications
            .Where(y => y.Action.Any(x => x == PdfModificationTypeModel.Split));

        if (moves.Any())
        {
            metadata.Add(new SingleMetadataItem("movedPages",
                string.Join(", ", moves.Select(y => y.OriginalPageNumber + "->" + y.MoveTargetPageNumber))));
        }

        if (deletes.Any())
        {
            metadata.Add(new SingleMetadataItem("deletedPages",
                string.Join(", ", deletes.Select(y => y.OriginalPageNumber))));
        }

        if (rotations.Any())
        {
            metadata.Add(new SingleMetadataItem("rotatedPages",
                string.Join(", ", rotations.Select(y => y.OriginalPageNumber))));
        }

        if (splits.Any())
        {
            metadata.Add(new SingleMetadataItem("splitPages",
                string.Join(", ", splits.Select(y => y.OriginalPageNumber))));
        }

        if (split != null)
        {
            metadata.Add(new SingleMetadataItem("fromItemId", request.ItemId.ToString()));
            metadata.Add(new SingleMetadataItem("fromItemName", split.OriginalItemName));
        }

        if (pageNumber.HasValue)
        {
            // ToString on the nullable int yields the plain page number, such as "6".
            metadata.Add(new SingleMetadataItem("splitPageNumber", pageNumber.ToString()));
        }

        return metadata;
    }

    private async Task pushSplitHook(EditPdfRequest request, SplitItemResult split, int? pageNumber = null)
    {
        var metadata = calculateMetadata(request, split, pageNumber);
        // The split hook targets the newly created item, not the item being edited; its metadata
        // still describes the whole edit request.
        await _mediator.Send(new HandleHookActionRequest(split.ItemId, HookActionType.EditPdfSplit, null, metadata));
    }

    private async Task<HookActionResponse?> pushEditHook(EditPdfRequest request)
    {
        var metadata = calculateMetadata(request);
        // The hook's response is returned by Handle as the request's result.
        var result = await _mediator.Send(new HandleHookActionRequest(request.ItemId, HookActionType.EditPdf, null, metadata));
        return result;
    }

    /// <summary>
    /// Mutates the request's models in place, so every stage after this one, including hook
    /// metadata, sees the shifted numbers.
    /// </summary>
    private void shiftPages(int count, IEnumerable<PdfModificationModel> modifications)
    {
        foreach (PdfModificationModel affectedMove in modifications)
        {
            affectedMove.OriginalPageNumber += count;
        }
    }

    private async Task HandleDelete(Aspose.Pdf.Document pdf, PdfModificationModel model)
    {
        // Aspose page collections are 1-based, so OriginalPageNumber is used directly as the
        // index.
        pdf.Pages.Delete(model.OriginalPageNumber);
    }

    private async Task<int> HandleMove(Aspose.Pdf.Document pdf, PdfModificationModel model)
    {
        int pageNumber = model.OriginalPageNumber;
        int location = model.MoveTargetPageNumber!.Value;
        var page = pdf.Pages[pageNumber];

        //If source page at 2 has to move to page 4, it would insert at page 4 and shift things 1 because source page exists before target
        //If source page 4 has to move to page 2 it would insert at page 2 and shift things 1 because it shifts all pages after the insert
        int actualDestinationNumber = location;
        if (pageNumber < actualDestinationNumber)
            actualDestinationNumber += 1;
        // A target past the end is clamped to Count + 1, which appends the page after the last
        // one.
        if (actualDestinationNumber > pdf.Pages.Count() + 1)
        {
            actualDestinationNumber = pdf.Pages.Count() + 1;
        }

        // The page is inserted at the destination first and then removed from its old position by
        // its Number, which gives the net effect of a single move.
        pdf.Pages.Insert(actualDestinationNumber, page);
        pdf.Pages.Delete(page.Number);

        return actualDestinationNumber;
    }

    private async Task HandleRotate(Aspose.Pdf.Document pdf, PdfModificationModel model)
    {
        // Example: a page already at on270 rotated by 180 gives 450, and 450 % 360 is 90, so the
        // page becomes on90. Any result after the modulo that is not 90, 180 or 270 maps to None.
        var additional = model.RotateDegrees!.Value;
        var page = pdf.Pages[model.OriginalPageNumber];
        var current = page.Rotate switch
        {
            Aspose.Pdf.Rotation.on90 => 90,
            Aspose.Pdf.Rotation.on180 => 180,
            Aspose.Pdf.Rotation.on270 => 270,
            _ => 0
        };

        current += additional;
        current %= 360;
        page.Rotate = current switch
        {
            90 => Aspose.Pdf.Rotation.on90,
            180 => Aspose.Pdf.Rotation.on180,
            270 => Aspose.Pdf.Rotation.on270,
            _ => Aspose.Pdf.Rotation.None,
        };
    }

    private async Task HandleSplit(
        IEnumerable<PdfModificationModel> splits,
        EditPdfRequest request,
        Guid primaryFileId)
    {
        // splitCount counts every split modification, including duplicates for the same page. It
        // sets the SplitNumber of the first target and then counts down.
        var splitCount = splits.Count();
        IMetadataCollection metadata = MetadataCollection.Empty;
        // Without CopyMetadata the new items receive the empty collection; with it, they receive
        // the primary file's metadata.
        if (request.Payload.CopyMetadata)
        {
            var primaryFile = _fileStorage.Get(primaryFileId)!;
            metadata = primaryFile!.Metadata;
        }

        // Splits are grouped by page and handled from the highest page down, so several
        // modifications on the same page produce only one split.
        foreach (var pageSplit in splits.OrderByDescending(y => y.OriginalPageNumber)
                     .GroupBy(y => y.OriginalPageNumber))
        {
            // A split at page 1 has no earlier pages to separate from, so it is skipped and does
            // not decrement splitCount.
            if (pageSplit.Key is 1)
                continue;

            // Do the split action here
            //1. Get existing metadata from the split to pass onto the new item
            //2. Pass whole split to our current split service
            //3. Remove split page from the pdf
            var splitTarget = new SplitTargets([new SplitTarget { Index = pageSplit.Key, Metadata = metadata }]);
            // With splits at pages 3 and 6, splitCount is 2, so page 6 gets SplitNumber 2 and page
            // 3 gets SplitNumber 1.
            splitTarget.Targets.First().SplitNumber = splitCount;
            var result = await _splitService.Split(request.ItemId, splitTarget, _user);
            await pushSplitHook(request, result, pageSplit.Key);
            // The split is recorded twice: a hook on the new item, and a history event on the
            // primary file that names the new item and the split page.
            await logSplitEvent(primaryFileId, getMetadataPrimary(pageSplit.Key, result.NewItemName, result.ItemId));
            splitCount--;
        }
    }

    /// <summary>
    /// Builds the history payload stored on the primary file, linking it to the new item by name
    /// and item Id.
    /// </summary>
    private IMetadataCollection getMetadataPrimary(int pageNumber, string newDocumentName, Guid splitDocumentItemId)
    {
        var metadataPayload = new MetadataCollection()
        {
            new SingleMetadataItem("splitPageNumber", pageNumber.ToString()),
            new SingleMetadataItem("copyMetadata", true.ToString()),
            new SingleMetadataItem("newDocumentName", newDocumentName.ToString()),
            new SingleMetadataItem("splitItemId", splitDocumentItemId.ToString())
        };

        return metadataPayload;
    }

    private async Task logSplitEvent(Guid fileId, IMetadataCollection metadata)
    {
        // The file is fetched again and committed for each split, so each history event is saved
        // as soon as its split finishes.
        var primaryFile = _fileStorage.Get(fileId)!;

        primaryFile!.History.Add(new IndexingItemSplitEvent(_user.GetUserId(), metadata));

        await _fileStorage.Commit();
    }

    /// <summary>
    /// Returns an open stream for the first usable PDF: the subject when its name ends in .pdf
    /// (case-insensitive), otherwise the first subject artefact that is not a thumbnail. It returns
    /// null if no such artefact exists. The caller owns and disposes the stream.
    /// </summary>
    private Stream? guardFileType(Guid fileId)
    {
        // Fetch file
        var file = _fileStorage.Get(fileId);

        //Load correct file
        IArtefact? artefact = null;
        //Check if subject is a pdf? If not, look through artefacts
        if (!Path.GetExtension(file!.Subject.File.Info.Name).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");
            // getGeneratedParent returns the file's own Id only for artefacts whose name has no
            // '/', so only subject artefacts qualify. The type check excludes the thumbnail
            // artefact type.
            artefact = file.Artefacts.Where(y =>
                    getGeneratedParent(file, y) == file.Id &&
                    y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail")
                .FirstOrDefault();
            if (artefact is null)
            {
                _logger.LogInformation("Unable to find supported pdf subject file artefact. Skipping stage");
                // Returns null when no usable PDF exists, and the caller must handle that.
                return null;
            }
        }

        Stream? fileStream = null;
        if (artefact is not null)
        {
            fileStream = artefact!.Open();
        }
        else
        {
            fileStream = file.Subject.Open();
        }

        _logger.LogInformation("PDF file found for splitting");
        return fileStream;
    }

    /// <summary>
    /// Repeats guardFileType's lookup so the edited PDF is written back to the same subject or
    /// artefact it was read from. If nothing matches, it returns without writing.
    /// </summary>
    private async Task savePdf(Guid fileId, Stream outputStream)
    {
        // Fetch file
        var file = _fileStorage.Get(fileId);

        //Load correct file
        IArtefact? artefact = null;
        //Check if subject is a pdf? If not, look through artefacts
        if (!Path.GetExtension(file!.Subject.File.Info.Name).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");
            artefact = file.Artefacts.Where(y =>
                    getGeneratedParent(file, y) == file.Id &&
                    y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail")
                .FirstOrDefault();
            if (artefact is null)
            {
                _logger.LogInformation("Unable to find supported pdf subject file artefact. Skipping stage");
                return;
            }
        }

        // This should not delete the existing contents
        if (artefact is not null)
        {
            await using (var overwriteSourceStream = artefact!.Open())
            {
                // pdf.Save leaves the temp stream at its end, so it is rewound before being
                // copied.
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
            }
        }
        else
        {
            // The subject is recreated under its existing name before being opened for writing.
            await file.Subject.Create(file.Subject.Name, true);
            await using (var overwriteSourceStream = file.Subject.Open())
            {
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
            }
        }

        // Commit persists the rewritten file through the storage repository.
        await _fileStorage.Commit();
    }

    /// <summary>
    /// Derives an artefact's parent from its '/'-separated name: a name with no '/' belongs to the
    /// file itself. For "a/b/c" the parent name is "a/b", and the result is the Id of the
    /// attachment with that name, or null if none matches.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var splitName = attachment.Info.Name.Split('/');
        if (splitName.Count() is 1)
        {
            // Is a subject artefact and not an attachment, thus it has no parent
            return file.Id;
        }
        var parentName = string.Join('/', splitName.Take(splitName.Count() - 1));
        var parentId = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

        return parentId is null ? null : Guid.Parse(parentId);
    }
}
