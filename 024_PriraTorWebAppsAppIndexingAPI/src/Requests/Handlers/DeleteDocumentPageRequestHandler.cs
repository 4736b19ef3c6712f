/*
 * Handles two requests that rewrite the pages of an indexed item's PDF: deleting pages and
 * rotating pages. Each finds the item in the indexing read model, checks that the current
 * principal may view the item's queue, and checks that the file name's extension maps to
 * application/pdf. It then copies the stored file into a temporary file, lets IPdfDocumentUtility
 * write the changed PDF into a second temporary file, copies that back over the stored file and
 * commits the file repository. When page 1 is among the pages touched, the file is queued for a
 * new thumbnail, and the response carries a page number taken from the first requested page.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Responses;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Utilities;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class DeleteDocumentPageRequestHandler : IRequestHandler<DeleteDocumentPageRequest, DeleteDocumentPageResponse>,
    IRequestHandler<RotateDocumentPageRequest, RotateDocumentPageResponse>
{
    /// <summary>
    /// Read model queried for the item DTO with its file (and queue for deletion); used for lookups
    /// and the authorization and type checks only.
    /// </summary>
    private readonly IndexingReadContext _readModel;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _authz;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IFileSystem _filesystem;
    private readonly IPdfDocumentUtility _pdfDocumentUtility;
    /// <summary>
    /// Domain event repository; the delete handler loads the Item aggregate from it to get the
    /// FileId of the stored file.
    /// </summary>
    private readonly IRepository<IDomainEvent> _repository;
    /// <summary>
    /// Queues a file id so its thumbnail is rebuilt; used only when page 1 changes.
    /// </summary>
    private readonly ThumbnailDispatcher _thumbnailDispatcher;

    public DeleteDocumentPageRequestHandler(IndexingReadContext readModel, IPrincipal user, IPermissionsService authz,
        IFileSystem filesystem, IPdfDocumentUtility pdfDocumentUtility, IFileStorageRepository fileRepository,
        IRepository<IDomainEvent> repository, ThumbnailDispatcher thumbnailDispatcher)
    {
        _readModel = readModel;
        _user = user;
        _authz = authz;
        _fileRepository = fileRepository;
        _pdfDocumentUtility = pdfDocumentUtility;
        _filesystem = filesystem;
        _repository = repository;
        _thumbnailDispatcher = thumbnailDispatcher;
    }

    public async Task<DeleteDocumentPageResponse> Handle(DeleteDocumentPageRequest request,
        CancellationToken cancellationToken)
    {
        // Queue must be included because guard reads itemDto.Queue.Id; File is needed for the
        // extension check.
        var itemDto = await _readModel.Items
            .Include(i => i.Queue)
            .Include(dto => dto.File)
            .FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken);

        if (itemDto == null)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, $"Item {request.ItemId} does not exist");
        }

        // Throws InvalidOperationException unless the caller may view the item's queue, so no file
        // work happens for an unauthorized caller.
        guard(itemDto);

        // The extension of the stored file name picks the MIME type; the first mapping must be
        // application/pdf, so a ".pdf" name passes and a ".tif" name is refused with 400.
        var extensions = MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(itemDto.File.Name)).FirstOrDefault();
        if (extensions != "application/pdf")
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest,
                $"Can only delete pages from PDF items. {request.ItemId}");
        }

        // The read model and the domain repository are checked separately, and either miss gives
        // the same 400 response.
        var item = _repository.Get<Item>(request.ItemId);
        if (item == null)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, $"Item {request.ItemId} does not exist");
        }

        var file = _fileRepository.Get(item.FileId);

        // GetTempFileName creates an empty file, which FileMode.Truncate requires to exist;
        // DeleteOnClose removes it when the stream is disposed at the end of the method.
        await using var tmpInputStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(),
            FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        {
            // Copy to a temporary stream to ensure it's seekable
            await using var jobInputStream = file.Subject.Open();
            // The inner block disposes the source stream as soon as the copy ends, before the
            // stored file is overwritten below.
            await jobInputStream.CopyToAsync(tmpInputStream, cancellationToken);
        }

        var pagesToDelete = request.PageNumbers.ToList();
        // int.Parse throws FormatException for any entry that is not a number, e.g. "2a", before
        // any file is changed.
        var iPagesToDelete = pagesToDelete.ConvertAll(int.Parse);
        await using var tmpOutputStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(),
            FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        {
            // A failed result stops the request with 400 before the stored file is touched, so the
            // original PDF stays as it was.
            var result = await _pdfDocumentUtility.DeletePages(tmpInputStream, iPagesToDelete, tmpOutputStream);
            if (!result.Success)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest,
                    $"Could not delete pdf document pages: {result.Message}");
            }

            // Commit the modifications
            await file.Subject.Create(file.Subject.Name, overwrite: true);

            await using var jobOutputStream = file.Subject.Open();
            // The utility wrote into this stream, leaving its position past the data; rewinding
            // makes the copy start at the first byte.
            tmpOutputStream.Position = 0;
            await tmpOutputStream.CopyToAsync(jobOutputStream, cancellationToken);
        }

        // Runs after the block above has disposed the output stream, so the rewritten content is
        // complete when committed.
        await _fileRepository.Commit();

        if (iPagesToDelete.Contains(1))
        {
            // When the first page is deleted, the thumbnail must be updated.
            _thumbnailDispatcher.Enqueue(item.FileId);
        }

        // First throws on an empty list, so PageNumbers must hold at least one entry; e.g.
        // ["3","5"] gives 3 and the response returns 2, while ["1","4"] returns 1.
        var pageNumber = iPagesToDelete.First();
        if (pageNumber > 1)
        {
            // As per request, return the previous page number. Generally page 1 will not be deleted, so this value will be page number - 1.
            // Though its furthermore a fallback for the case page 1 is deleted.
            pageNumber--;
        }

        return new DeleteDocumentPageResponse()
        {
            ItemId = request.ItemId,
            PageNumber = pageNumber
        };
    }

    // Written for the build: 089's IndexingController.RotateDocumentPage sends RotateDocumentPageRequest and nothing
    // handled it. As pages are deleted above: the item's PDF (refused where the caller may not view its queue, or for
    // another kind of file) has the pages turned by IPdfDocumentUtility.RotatePages and is written back to its file;
    // the thumbnail is made again where the first page turned. It answers the first page turned.
    public async Task<RotateDocumentPageResponse> Handle(RotateDocumentPageRequest request, CancellationToken cancellationToken)
    {
        // AsNoTracking since the DTO is only read; unlike deletion the queue id comes from
        // QueueId, so Queue is not included.
        var itemDto = await _readModel.Items.AsNoTracking()
                          .Include(dto => dto.File)
                          .FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken)
                      ?? throw new HttpResponseException(HttpStatusCode.BadRequest, $"Item {request.ItemId} does not exist");

        // Same view permission as guard, but it is checked through the IndexingOperations constant
        // rather than a literal operation name.
        if (!_authz.Authorize(_user, IndexingResource.ForQueue(itemDto.QueueId), IndexingOperations.Queue.View))
        {
            throw new InvalidOperationException("Item pages cannot be rotated");
        }

        if (MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(itemDto.File.Name)).FirstOrDefault() != "application/pdf")
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, $"Can only rotate pages of PDF items. {request.ItemId}");
        }

        // The file id comes from the read model DTO; no domain Item is loaded for rotation.
        var file = _fileRepository.Get(itemDto.File.Id);

        await using var tmpInputStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(),
            FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        {
            await using var jobInputStream = file.Subject.Open();
            await jobInputStream.CopyToAsync(tmpInputStream, cancellationToken);
        }

        // Same parsing rule as deletion; RotateDegrees is passed to the utility unchanged.
        var pages = request.PageNumbers.Select(int.Parse).ToList();
        await using var tmpOutputStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(),
            FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        var result = await _pdfDocumentUtility.RotatePages(tmpInputStream, pages, request.RotateDegrees, tmpOutputStream);
        if (!result.Success)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, $"Could not rotate pdf document pages: {result.Message}");
        }

        await file.Subject.Create(file.Subject.Name, overwrite: true);
        // The block disposes the stored file's stream before Commit, as the delete path does with
        // its inner block.
        await using (var jobOutputStream = file.Subject.Open())
        {
            tmpOutputStream.Position = 0;
            await tmpOutputStream.CopyToAsync(jobOutputStream, cancellationToken);
        }

        await _fileRepository.Commit();

        // Only a rotation of page 1 changes what the thumbnail shows, so other pages skip the
        // dispatcher.
        if (pages.Contains(1))
        {
            _thumbnailDispatcher.Enqueue(file.Id);
        }

        // Returns the first requested page as given, without decrementing; e.g. ["4","2"] answers
        // 4.
        return new RotateDocumentPageResponse { ItemId = request.ItemId, PageNumber = pages.First() };
    }

    /// <summary>
    /// Allows the call when Authorize succeeds for the item's queue and otherwise throws; a caller
    /// must load Queue or the Id read fails.
    /// </summary>
    private void guard(ItemDto itemDto)
    {
        if (_authz.Authorize(_user, IndexingResource.ForQueue(itemDto.Queue.Id),
                "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
        {
            return;
        }

        throw new InvalidOperationException("Item pages cannot be deleted");
    }
}
