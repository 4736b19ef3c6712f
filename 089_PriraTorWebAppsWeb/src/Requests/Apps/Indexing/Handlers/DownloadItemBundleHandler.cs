/*
 * Serves an item's file as an indexed bundle download. Handle loads the item through the mediator
 * and checks that the injected user may view the item's queue. It then fetches the stored file and
 * requires its subject to exist; any missing piece ends in a 404 HttpResponseException, and a
 * denied check ends in a 403. The file is imported into an IndexedBundle over a new temp file,
 * which is reopened read-only with DeleteOnClose. The download name goes through
 * FilterHelper.MaintainFileExtension with ".ewb".
 */
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;
using System.Net;
using System.Security.Principal;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

public class DownloadItemBundleHandler : IRequestHandler<DownloadItemBundle, DownloadItemResponse>
{
    private readonly IMediator _mediator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly IFileStorageRepository _fileService;
    private readonly IFileSystem _fileSystem;
    private readonly ILogger<DownloadItemBundleHandler> _logger;

    public DownloadItemBundleHandler(
        IMediator mediator,
        IPermissionsService authz,
        IPrincipal user,
        IFileStorageRepository fileService,
        IFileSystem fileSystem,
        ILogger<DownloadItemBundleHandler> logger)
    {
        _mediator = mediator;
        _authz = authz;
        _user = user;
        _fileService = fileService;
        _fileSystem = fileSystem;
        _logger = logger;
    }

    public async Task<DownloadItemResponse> Handle(DownloadItemBundle request, CancellationToken cancellationToken)
    {
        var item = await _mediator.Send(new ItemQuery(request.ItemId), cancellationToken);

        if (item is null)
        {
            _logger.LogWarning("Item {debug} was not found", request.ItemId);
            throw notFound();
        }

        // Authorization runs before the file lookup, so a user without view rights gets 403 even
        // when the file is missing.
        guard(item);

        var file = _fileService.Get(item.FileId);

        if (file is null)
        {
            _logger.LogDebug("File {fileId} was not found", item.FileId);
            throw notFound();
        }

        // A file record can exist while its subject is null or no longer exists; both cases are
        // reported as 404.
        if (!hasSubject(file))
        {
            _logger.LogDebug("File {fileId} has no subject to download", file.Id);
            throw notFound();
        }

        _logger.LogDebug("File successfully found. Returning payload");

        // Subject is known to be non-null here because of hasSubject, which is what makes the
        // null-forgiving Name access hold.
        return new DownloadItemResponse
        {
            Name = FilterHelper.MaintainFileExtension(file.Subject?.Name!, ".ewb"),
            Stream = await getTempStream(file)
        };
    }

    private async Task<Stream> getTempStream(IFile file)
    {
        var tempFile = Path.GetTempFileName();

        _logger.LogDebug("Created temp file {path}", tempFile);

        // Disposing the bundle at the end of this block completes its writes and releases its
        // handle before the temp file is reopened for reading.
        using (var bundle = new IndexedBundle(tempFile))
        {
            await bundle.Import(file);
        }

        _logger.LogDebug("Successfully written {fileId} file data to temporary file {path}", file.Id, tempFile);
        _logger.LogDebug("Returning \"Delete On Close\" file stream for {path}", tempFile);

        // DeleteOnClose ties the temp file's lifetime to the returned stream, so disposing
        // DownloadItemResponse deletes it. FileShare.Read lets other readers open it meanwhile,
        // and 4096 is the buffer size in bytes.
        return _fileSystem.FileStream.Create(
            tempFile,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read,
            4096,
            FileOptions.DeleteOnClose
        );
    }

    private bool hasSubject(IFile file)
    {
        return file.Subject is not null &&
               file.Subject.Exists;
    }

    private void guard(IItem item)
    {
        if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.Queue.Id), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
        {
            _logger.LogDebug("Access to queue {queueId} is denied", item.Queue.Id);
            throw accessDenied();
        }

        _logger.LogDebug("Access to item {itemId} is granted", item.Id);
    }

    private static Exception notFound()
    {
        return new HttpResponseException(HttpStatusCode.NotFound, "File not found");
    }

    private static Exception accessDenied()
    {
        return new HttpResponseException(HttpStatusCode.Forbidden, "Access to file is denied");
    }
}
