/*
 * Moves one page of a PDF item to another position and overwrites the item's stored file with the
 * result. The item is first looked up in the read model to return 404 and check queue permissions,
 * and it is rejected unless its file name maps to PDF. The stored content is copied to a temporary
 * file, reordered into a second temporary file by the PDF utility, then copied back over the
 * original. File storage changes are committed, and a thumbnail refresh is queued when the page
 * lands first.
 */
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Utilities;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using MimeTypeMap.List;
using NodaTime;
using Path = System.IO.Path;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Item;
using System.IO.Abstractions;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class MoveItemPageRequestHandler : IRequestHandler<MoveItemPageRequest>
{
    /// <summary>
    /// Read-side EF context, used only to load the item with its queue and file for the existence,
    /// permission and type checks.
    /// </summary>
    private readonly IndexingReadContext _readModel;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _authz;
    private readonly IFileStorageRepository _fileRepository;
    /// <summary>
    /// File system abstraction used to create the temporary files that hold the PDF bytes before
    /// and after the move.
    /// </summary>
    private readonly IFileSystem _filesystem;
    private readonly IPdfDocumentUtility _pdfDocumentUtility;
    private readonly PriraTor.WebApps.Common.Infrastructure.EventStore.IRepository<
        PriraTor.WebApps.Common.Domain.IDomainEvent> _repository;
    private readonly ThumbnailDispatcher _thumbnailDispatcher;

    public MoveItemPageRequestHandler(
        IndexingReadContext readModel,
        IPrincipal user,
        IPermissionsService authz,
        IFileSystem filesystem,
        IPdfDocumentUtility pdfDocumentUtility,
        IFileStorageRepository fileRepository,
        IRepository<IDomainEvent> repository,
        ThumbnailDispatcher thumbnailDispatcher)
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

    public async Task Handle(MoveItemPageRequest request, CancellationToken cancellationToken)
    {
     
        // Queue is included because guard needs the queue id, and File because the type check
        // needs the file name; without them both would be null.
        var itemDto = await _readModel.Items
            .Include(i => i.Queue)
            .Include(dto => dto.File)
            .FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken);

        if (itemDto == null)
            throw new HttpResponseException(System.Net.HttpStatusCode.NotFound,
                $"Item {request.ItemId} does not exist");

        // Fails with InvalidOperationException, not an HTTP status, when the user lacks view
        // permission on the item's queue.
        guard(itemDto);

        var documentMimeType =
            MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(itemDto.File.Name)).FirstOrDefault();

        if (documentMimeType != "application/pdf")
        {
            throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest,
                $"Can only move pages on PDF items. {request.ItemId}");
        }

      
        // The read model row has been found, but the write-side aggregate is loaded again because
        // its FileId picks the stored file to overwrite.
        var source = _repository.Get<Item>(request.ItemId);
        if (source == null)
            throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest,
                    $"Item {request.ItemId} does not exist");

        var sourceFile = _fileRepository.Get(source.FileId);

       
        // GetTempFileName creates an empty file, so Truncate opens that existing file;
        // DeleteOnClose removes it from disk when the stream is disposed.
        var inputStream = this._filesystem.FileStream.Create(this._filesystem.Path.GetTempFileName(),
            FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        try
        {
            await using (var sourceStream = sourceFile.Subject.Open())
            {
                await sourceStream.CopyToAsync(inputStream, cancellationToken);
            }
            
            // Created only after the source copy succeeds; the nested try/finally blocks make sure
            // each temporary file that was created is disposed.
            var outputStream = this._filesystem.FileStream.Create(this._filesystem.Path.GetTempFileName(),
                FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            try
            {
                var result =
                    await _pdfDocumentUtility.MovePages(inputStream, request.SourcePageNumber, request.TargetPageNumber, outputStream);
                // A failed move throws before anything is written back, so the stored file stays
                // unchanged.
                if (!result.Success)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest,
                        "Could not move pdf document pages: " + result.Message);
                }

                await sourceFile.Subject.Create(sourceFile.Subject.Name, true);
                await using (var destinationStream = sourceFile.Subject.Open())
                {
                    // Rewinds to the start after MovePages has written the output, so all of it is
                    // copied back and not just what follows the write position.
                    outputStream.Position = 0;
                    await outputStream.CopyToAsync(destinationStream, cancellationToken);
                }

                // Persists the rewritten file content; the thumbnail request is queued only after
                // this commit succeeds.
                await this._fileRepository.Commit();
        
                // Generate new thumbnail
                if (request.TargetPageNumber == 1)
                {
                    _thumbnailDispatcher.Enqueue(source.FileId);
                }
            }
            finally
            {
                await outputStream.DisposeAsync();
            }
        }
        finally
        {
            await inputStream.DisposeAsync();
        }
        }

    /// <summary>
    /// Authorizes the queue view operation for the current user against the item's queue, returning
    /// on success and otherwise throwing.
    /// </summary>
    void guard( ItemDto itemDto)
    {
        if( _authz.Authorize(
            _user,
            IndexingResource.ForQueue( itemDto.Queue.Id ),
            "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
                return;
        throw new InvalidOperationException("Item pages cannot be deleted");
    }
}
