/*
 * Splits a PDF item at a requested page into a new item, as a MediatR request handler. It loads
 * the item with its queue and file and checks the user's permission on that queue. It then
 * requires a ".pdf" file name and an indexing page that serves the item's queue type and has
 * splitting enabled. After calling the split service, it sends a SplitSecondary hook action tagged
 * with where the split came from. It returns a link back to the source item's detail view plus the
 * new item's id and name.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.AspNetCore.Mvc;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class SplitDocumentRequestHandler : IRequestHandler<SplitDocumentRequest, SplitDocumentResponse>
    {
        private readonly IUrlHelper _urlHelper;

        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _authz;
        private readonly ISplitService _splitService;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IMediator _mediator;

        private readonly ILogger _logger = Log.ForContext<SplitDocumentRequestHandler>();

        public SplitDocumentRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement, IUrlHelper urlHelper,
            IPrincipal user, IPermissionsService authz, ISplitService splitService, IFileStorageRepository fileRepository,
            IMediator mediator)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _urlHelper = urlHelper;
            _user = user;
            _authz = authz;
            _splitService = splitService;
            _fileRepository = fileRepository;
            _mediator = mediator;
        }

        public async Task<SplitDocumentResponse> Handle(SplitDocumentRequest request, CancellationToken cancellationToken)
        {
            // Queue and File are loaded eagerly because guard, the extension check and the page
            // lookup all read them; FirstOrDefaultAsync yields null when no item has the id.
            var itemDto = await _readModel.Items
                .Include(i => i.Queue)
                .Include(dto => dto.File)
                .FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken);

            // Authorization runs before any file is fetched or split, so a denied user causes no
            // storage access.
            guard(itemDto);

            var bundle = _fileRepository.Get(itemDto.File.Id);

            // Path.GetExtension takes only the last extension and the comparison ignores case, so
            // "scan.PDF" passes while "scan.pdf.zip" yields ".zip" and is rejected.
            if (!string.Equals(Path.GetExtension(bundle.Subject.File.Info.Name), ".pdf",
                    StringComparison.InvariantCultureIgnoreCase))
            {
                var ex = new Exception("Can only split PDF items");
                _logger.Error(ex, "Failed to split document: {0}. Invalid mime type: {1}", itemDto.Id,
                    bundle.Subject.File.Info.Name);

                throw ex;
            }

            // First throws InvalidOperationException when no indexing page serves the item's queue
            // type; when several do, the earliest in GetPages order wins, and its Id goes into the
            // returned URL.
            var page = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .First(p => p.QueueTypes.Any(t =>t.Id == itemDto.Queue.TypeId));

            if (!page.Transform.Split)
            {
                var ex = new Exception("Split not enabled");
                _logger.Error(ex, "Failed to split document: {0}", itemDto.Id);

                throw ex;
            }

            // With CopyMetadata false, the new item gets an empty collection rather than the
            // source file's metadata.
            var metaData = request.CopyMetadata ? _fileRepository.Get(itemDto.File.Id).Metadata : MetadataCollection.Empty;

            // A single target is passed, so the result describes one new item, whose ItemId and
            // NewItemName go into the response.
            var splitItems = await _splitService.Split(request.ItemId, new SplitTargets(new[]
            {
                new SplitTarget { Index = request.PageNumber, Metadata = metaData, Name = request.NewDocumentName }
            }), _user);

            // Records the split's origin for the hook, e.g. page 3 with copyMetadata "False", and
            // the source item's id and file name.
            var metadata = new MetadataCollection()
            {
                new SingleMetadataItem("splitPageNumber", request.PageNumber.ToString(),null),
                new SingleMetadataItem("copyMetadata", request.CopyMetadata.ToString(),null),
                new SingleMetadataItem("fromItemId", request.ItemId.ToString(),null),
                new SingleMetadataItem("fromItemName", itemDto.File.Name.ToString(),null)
            };

            await HandleSplitSecondary(splitItems, metadata);

            // The URL leads back to the source item in its own queue, not to the new item, and
            // carries the caller's filter through.
            var response = new SplitDocumentResponse
            {
                ActionUrl = _urlHelper.Action("Detail", "Indexing", new
                {
                    pageId = page.Id,
                    queueId = itemDto.Queue.Id,
                    itemId = itemDto.Id.ToString("D"),
                    filter = request.Filter
                }),
                SplitDocumentItemId = splitItems.ItemId,
                SplitDocumentName = splitItems.NewItemName
            };

            return response;
        }

        /// <summary>
        /// Awaited so that a failing hook handler surfaces as an exception before any response is
        /// built.
        /// </summary>
        private async Task HandleSplitSecondary(SplitItemResult splitItem, IMetadataCollection metadata)
        {
            await _mediator.Send(new
                HandleHookActionRequest(splitItem.ItemId, HookActionType.SplitSecondary, null,
                    metadata));
        }

        /// <summary>
        /// Throws InvalidOperationException when authorization is denied; it reads itemDto.Queue,
        /// so the item must already be loaded.
        /// </summary>
        private void guard(ItemDto itemDto)
        {
            var canSplit = _authz.Authorize(_user, IndexingResource.ForQueue(itemDto.Queue.Id),
                IndexingOperations.Queue.View);

            if (!canSplit)
                throw new InvalidOperationException("Item cannot be split");
        }
    }
}
