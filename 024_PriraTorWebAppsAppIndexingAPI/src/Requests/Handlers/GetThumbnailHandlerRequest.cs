/*
 * Serves a resized JPEG thumbnail for an indexing item. Handle looks up the item with its queue
 * and file, checks the user may view the queue and finds the file's thumbnail artefact. It reads
 * that artefact into memory, scales it so its longer side matches the requested size, and returns
 * it as a temporary file named icon.jpg.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    /// <summary>
    /// Handles a GetThumbnailRequest
    /// </summary>
    public class GetThumbnailHandlerRequest : IRequestHandler<GetThumbnailRequest, TempFileActionResult>
    {
        private readonly IndexingReadContext _read;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IFileStorageService _fileStorageService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IMimeMappingService _mimeService;

        public GetThumbnailHandlerRequest(IndexingReadContext read, IFileStorageRepository fileRepository, IPermissionsService authz, IFileStorageService fileStorageService, IPrincipal user, IMimeMappingService mimeService)
        {
            _read = read;
            _fileRepository = fileRepository;
            _authz = authz;
            _fileStorageService = fileStorageService;
            _user = user;
            _mimeService = mimeService;
        }

        public async Task<TempFileActionResult> Handle(GetThumbnailRequest request, CancellationToken cancellationToken)
        {
            var stream = await getThumbnail(request, cancellationToken);
            // The name and MIME type are fixed to icon.jpg because resize re-encodes the image as
            // JPEG, whatever the stored artefact's format.
            return new TempFileActionResult(new StreamTemporaryFile(stream, "icon.jpg"))
            {
                MimeType = getMimeType("icon.jpg"),
            };
        }

        private string getMimeType(string name)
        {
            return _mimeService.Map(name);
        }

        private async Task<Stream?> getThumbnail(GetThumbnailRequest request, CancellationToken cancellationToken)
        {
            var dto = await guardItem(request);

            var fileId = dto.File.Id;

            var file = getFile(fileId);
            // The artefact is picked by its type URI; if the file has several of that type, the
            // first one wins.
            var thumbnail = file.Artefacts.FirstOrDefault(t => t.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail");
            // With no thumbnail artefact this returns null rather than throwing.
            if (thumbnail == null)
                return null;
            return await getThumbnail(request, file, thumbnail, cancellationToken);
        }

        private async Task<Stream> getThumbnail(GetThumbnailRequest request, IFile file, IArtefact thumbnail, CancellationToken cancellationToken)
        {
            var original = new MemoryStream();
            var resized = new MemoryStream();

            // The artefact id is held as a string and parsed here; Guid.Parse throws
            // FormatException if it is not a GUID.
            await _fileStorageService.ReadArtefact(file.Id, Guid.Parse(thumbnail.Info.Id), original, cancellationToken);

            await resize(original, request, resized);

            // Rewinds the output so the caller reads the JPEG from its start.
            resized.Position = 0;
            return resized;
        }

        private async Task<ItemDto> guardItem(GetThumbnailRequest request)
        {
            // A malformed ItemId makes the Guid constructor throw FormatException before any query
            // runs.
            var id = new Guid(request.ItemId);

            var dto = await _read.Items
                .Include(dto => dto.Queue)
                .Include(dto => dto.File)
                .Where(i => i.Id == id)
                .FirstOrDefaultAsync();

            if (dto == null)
            {
                throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");
            }

            // A denied view on the item's queue gives the same 404 and message as a missing item,
            // so callers cannot tell whether the item exists.
            if (!_authz.Authorize(_user, IndexingResource.ForQueue(dto.Queue.Id), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");
            }

            return dto;
        }

        private static async Task resize(Stream original, GetThumbnailRequest request, Stream resized)
        {
            // The original buffer is disposed here once resizing ends, including on the early
            // return.
            await using (original)
            {
                original.Position = 0;

                // An empty artefact leaves resized empty instead of reaching Image.FromStream.
                if (original.Length == 0)
                    return;

                using (var image = Image.FromStream(original))
                {
                    var size = Math.Max(image.Height, image.Width);

                    var maxHeight = getSize(request);
                    if (maxHeight == 0)
                        throw new InvalidOperationException();

                    // Scaling by the longer side keeps the aspect ratio: a 1024x768 image at size
                    // "s" (64) gets factor 0.0625 and becomes 64x48, while a 100x50 image at "m"
                    // (128) is enlarged to 128x64.
                    var scaleFactor = (float)maxHeight / (float)size;
                    using (var thumbnail = new Bitmap(image, (int)(Math.Floor((image.Width * scaleFactor))),
                        (int)(Math.Floor((image.Height * scaleFactor)))))
                    {
                        thumbnail.Save(resized, ImageFormat.Jpeg);
                    }
                }
            }
        }

        /// <summary>
        /// Unrecognized or null Size values fall back to 512 pixels.
        /// </summary>
        private static int getSize(GetThumbnailRequest page)
        {
            return page.Size switch
            {
                "i" => 32,
                "s" => 64,
                "m" => 128,
                "l" => 256,
                _ => 512
            };
        }

        private IFile getFile(Guid fileId)
        {
            return _fileRepository.Get(fileId);
        }
    }
}
