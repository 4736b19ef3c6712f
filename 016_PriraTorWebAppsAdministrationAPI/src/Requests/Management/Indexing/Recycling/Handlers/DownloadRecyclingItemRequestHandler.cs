/*
 * Serves a file's content for download by looking the file up by FileId, rejecting it with a 404
 * HttpResponseException when it has no existing subject, and otherwise copying the subject into a
 * fresh temporary file. The caller receives the subject's name and a read-only stream over that
 * temporary file opened with DeleteOnClose, so disposing the response removes the copy. The file
 * system goes through IFileSystem, so the temp file handling can be swapped out.
 */
using System.IO.Abstractions;
using System.Net;
using PriraTor.WebApps.FileManagement;
using IFile = PriraTor.WebApps.FileManagement.IFile;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class DownloadRecyclingItemRequestHandler : IRequestHandler<DownloadRecyclingItemRequest, DownloadRecyclingItemResponse>
{
    private readonly IFileStorageRepository _fileService;
    private readonly IFileSystem _fileSystem;
    private readonly ILogger<DownloadRecyclingItemRequestHandler> _logger;

    public DownloadRecyclingItemRequestHandler(IFileStorageRepository fileService, IFileSystem fileSystem, ILogger<DownloadRecyclingItemRequestHandler> logger)
    {
        _fileService = fileService;
        _fileSystem = fileSystem;
        _logger = logger;
    }
        
    public async Task<DownloadRecyclingItemResponse> Handle(DownloadRecyclingItemRequest request, CancellationToken cancellationToken)
    {
        var file = _fileService.Get(request.FileId);

        // A null subject or one that no longer exists both end in the same 404.
        if (!hasSubject(file))
        {
            _logger.LogDebug("File {fileId} has no subject to download", file.Id);
            throw notFound();
        }

        _logger.LogDebug("File successfully found. Returning payload");

        return new DownloadRecyclingItemResponse
        {
            Name = file.Subject?.Name,
            Stream = await getTempStream(file)
        };
    }

    private bool hasSubject(IFile file)
    {
        return file.Subject is not null && file.Subject.Exists;
    }

    private static Exception notFound()
    {
        return new HttpResponseException(HttpStatusCode.NotFound, "File not found");
    }

    private async Task<Stream> getTempStream(IFile file)
    {
        // GetTempFileName already creates an empty file, which is why the next open can use
        // FileMode.Truncate, a mode that requires the file to exist.
        var tempFile = _fileSystem.Path.GetTempFileName();
        _logger.LogDebug("Created temp file {path}", tempFile);

        // The writer is closed at the end of this block before reopening; an open write handle
        // would clash with the FileShare.Read requested below.
        await using (var fs = _fileSystem.FileStream.Create(tempFile, FileMode.Truncate))
        {
            await using var fileStream = file.Subject.Open();
            await fileStream.CopyToAsync(fs);
        }
            
        _logger.LogDebug("Successfully written {fileId} file data to temporary file {path}", file.Id, tempFile);

        _logger.LogDebug("Returning \"Delete On Close\" file stream for {path}", tempFile);

        // DeleteOnClose ties the temp file's lifetime to this stream: once
        // DownloadRecyclingItemResponse.Dispose closes it, the file is removed, and until then
        // others may only read it.
        return _fileSystem.FileStream.Create(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);
    }
}
