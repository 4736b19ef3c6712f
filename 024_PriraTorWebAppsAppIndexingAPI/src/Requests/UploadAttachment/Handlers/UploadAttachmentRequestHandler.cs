/*
 * Handles an attachment upload for an indexing item. It loads the item with its file and queue,
 * then checks that the user may view that queue and that the queue's indexing page enables
 * uploads. Next it checks the file extension against the page's whitelist, copies the upload into
 * a new attachment on the stored file, and commits. A rejected extension returns a failure model,
 * while a missing or unauthorised item or disabled uploads raise HTTP errors instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.UploadAttachment.Handlers
{
    public class UploadAttachmentRequestHandler : IRequestHandler<UploadAttachmentRequest, UploadAttachmentResponseModel>
    {
        private readonly IFileStorageRepository _fileStorageRepository;
        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageService;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;

        public UploadAttachmentRequestHandler(IFileStorageRepository fileStorageRepository, IndexingReadContext readModel, IPageManagementService pageService, IPermissionsService authz, IPrincipal user)
        {
            _fileStorageRepository = fileStorageRepository;
            _readModel = readModel;
            _pageService = pageService;
            _authz = authz;
            _user = user;
        }

        public async Task<UploadAttachmentResponseModel> Handle(UploadAttachmentRequest request, CancellationToken cancellationToken)
        {
            // Loads the item without tracking and includes File and Queue, because later steps
            // read item.File.Id and item.Queue; an unknown id yields null, which guard turns into
            // a 404.
            var item = await _readModel.Items.Where(y => y.Id == request.ItemId)
                .Include(dto => dto.File)
                .Include(dto => dto.Queue)
                .AsNoTracking()
                .FirstOrDefaultAsync();

            // guard must run before anything else, since every following line dereferences item.
            await guard(item);
            // Get file
            var file = _fileStorageRepository.Get(item.File.Id);

            // Takes the first indexing page whose queue types include this item's queue type, the
            // same lookup guard performs.
            var indexingPage = _pageService.GetPages().OfType<IIndexingPage>().FirstOrDefault(page => page.QueueTypes.Any(queueType => queueType.Id == item.Queue.TypeId));

            var whiteListedFileTypes = indexingPage.Display.General.FileTypeWhitelist;

            // A null or empty whitelist lets every extension through.
            if (whiteListedFileTypes != null && whiteListedFileTypes.Any())
            {
                // Strips the dot from the extension, so "report.PDF" gives "PDF", which then
                // matches a "pdf" entry because the comparison ignores case.
                var extension = Path.GetExtension(request.Attachment.FileName).Replace(".", "");

                if (whiteListedFileTypes.All(y => !string.Equals(y, extension, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return new UploadAttachmentResponseModel
                    {
                        Success = false,
                        Response = "This file type isn't permitted"
                    };
                }
            }

            // Creates the attachment entry first, then fills it through the stream that
            // attachment.Open returns.
            var attachment = file.Attachments.Create(request.Attachment.FileName);

            // Both using blocks close their streams before Commit is awaited.
            using (var s = request.Attachment.OpenReadStream())
            {
                using (var t = attachment.Open())
                {
                    s.CopyTo(t);
                }
            }

            await _fileStorageRepository.Commit();


            return new UploadAttachmentResponseModel
            {
                Success = true
            };
        }

        /// <summary>
        /// Sends a missing item and an item the user may not view to the same 404, so the two cases
        /// look identical to the caller.
        /// </summary>
        private async Task guard(ItemDto item)
        {
            if (item == null || !_authz.Authorize(_user, IndexingResource.ForQueue(item.Queue.Id), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, "File not found");
            }

            var indexingPage = _pageService.GetPages().OfType<IIndexingPage>().FirstOrDefault(page => page.QueueTypes.Any(queueType => queueType.Id == item.Queue.TypeId));

            // Uploads switched off on the page give 403, and this is checked only once the view
            // permission has passed.
            if (!indexingPage.Display.General.UploadAttachmentEnabled)
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden, "Unable to edit pdf as it is not enabled");
            }
        }
    }
}
