/*
 * Returns the details of one indexing item. It loads the item from the read model together with
 * its processors, claim, queue and file, and throws a 404 when no matching row exists. It then
 * checks that the caller may view the item's queue, resolves the indexing page from the queue's
 * type, and maps the item into an ItemDetail. File storage details, page-filtered metadata,
 * optional history, a thumbnail and a MIME type are added to that model. The permission check runs
 * before any file storage call.
 */
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Indexing.Domain.Item;
// Written for the build: Item.Status below names the item states of ItemFilter.ItemStates (see there), whose namespace
// also brings the comparison of the read model's status with their numbers.
using Item = PriraTor.WebApps.App.Indexing.API.Requests.Handlers.ItemFilter.ItemStates;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers.ItemFilter;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class GetItemRequestHandler : IRequestHandler<GetItemRequest, ItemDetail>
    {
        private readonly IFileStorageRepository _fileService;
        private readonly ILogger _logger;
        private readonly IMimeMappingService _mimeMap;
        /// <summary>
        /// The mapper is built at construction from the metadata, thumbnail and indexing list
        /// profiles, and every mapping in this handler uses it.
        /// </summary>
        private readonly IMapper _mapper = createMapper();
        private readonly IPageManagementService _pageService;
        private readonly IPermissionsService _permissions;
        private readonly IndexingReadContext _readModel;
        private readonly IPrincipal _user;

        public GetItemRequestHandler(IPermissionsService permissions, IndexingReadContext readModel, IFileStorageRepository fileService,
            IPageManagementService pageService, ILogger<GetItemRequestHandler> logger, IPrincipal user, IMimeMappingService mimeMap)
        {
            _permissions = permissions;
            _readModel = readModel;
            _fileService = fileService;
            _pageService = pageService;
            _logger = logger;
            _user = user;
            _mimeMap = mimeMap;
        }

        public async Task<ItemDetail> Handle(GetItemRequest request, CancellationToken cancellationToken)
        {
            // The query carries the status filter, and the Id match is added here. An item that
            // exists but is excluded by status therefore also ends in the 404 below.
            var q = buildQuery(request, request.ItemId);

            var item = await q.FirstOrDefaultAsync(dto => dto.Id == request.ItemId, cancellationToken);

            if (item == null)
            {
                _logger.LogError("Could not find item {itemId}", request.ItemId);

                throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");
            }

            // guard reports denial as a faulted task, so awaiting it rethrows
            // UnauthorizedAccessException and no model or file lookup is built.
            await guard(item);

            // The page is resolved from the item's queue before the model is created, because the
            // metadata step needs that page's fields.
            var model = await createModel(item, getPage(item.Queue), cancellationToken, request);

            return model;
        }

        private static IMapper createMapper()
        {
            return new MapperConfiguration(cfg =>
                {
                    cfg.AddProfile<MetadataProfile>();
                    cfg.AddProfile<ThumbnailProfile>();
                    cfg.AddProfile<IndexingListProfile>();
                })
                .CreateMapper();
        }

        private IQueryable<ItemDto> buildQuery(GetItemRequest request, Guid parsedId)
        {
            // parsedId is used only for this log line.
            _logger.LogDebug("Getting details for item {itemId}", parsedId);

            // Eager loads every navigation that guard, getPage and the mapper read, so they all
            // come back in the single query.
            IQueryable<ItemDto> q = _readModel.Items
                .Include(dto => dto.PreProcessors)
                .ThenInclude(dto => dto.Stages)
                .ThenInclude(dto => dto.Jobs)
                .Include(dto => dto.ProcesorsV2)
                .ThenInclude(dto => dto.Stages)
                .Include(dto => dto.Claimed)
                .Include(dto => dto.Queue)
                .Include(dto => dto.File);

            if (!request.AllowIndexed)
            {
                // Status is held as an int in the read model, so the enum values are cast for the
                // comparison. With AllowIndexed false, only New or Claimed items can be returned.
                q = q.Where(dto => dto.Status == (int)Item.Status.New
                                   || dto.Status == (int)Item.Status.Claimed);
            }

            return q;
        }

        private IIndexingPage getPage(QueueDto queue)
        {
            var pages = _pageService.GetPages();

            // Picks, from all configured pages, the page tied to the queue's TypeId.
            return IndexingPageManagementExtensions.GetPageWithQueueType(pages, queue.TypeId);
        }

        private async Task<ItemDetail> createModel(ItemDto item, IIndexingPage page, CancellationToken ct,
            GetItemRequest request)
        {
            _logger.LogTrace("{@Item}", item);

            // Asks file storage for just this item's file, with all detail inclusions.
            var filesDtos = await _fileService.Get(new[] { item.File.Id }, FileDetailInclusions.All, ct);


               // An array result is reused as is, so the sequence is not enumerated twice.
               var files=filesDtos as IFile[] ?? filesDtos.ToArray();

               var model = _mapper.Map<ItemDetail>(item);

               var file = files.FirstOrDefault(f => f.Id == item.File.Id);
               // Maps onto the existing model.File, layering storage details over what was mapped
               // from the item.
               _mapper.Map(file, model.File);

            includeMetadata(page, file, model.File, request);
            includeHistory(file, model.File, request);

            model.File.Thumbnail = getThumbnail(item.Id, file);
            // The MIME type comes from the extension of the subject's name, and the first
            // candidate is taken.
            model.File.MimeType = MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(file.Subject?.Name)).FirstOrDefault();

            return model;
        }

        private Thumbnail getThumbnail(Guid itemId, IFile file)
        {
            // A file with a thumbnail artefact gets a preview thumbnail, and any other file gets a
            // thumbnail chosen by MIME type.
            if (hasPreview(file))
            {
                _logger.LogTrace("File {fileId} contains a preview. Returning preview thumbnail", file.Id);

                return getPreviewThumbnail(itemId, file);
            }

            _logger.LogTrace("File {fileId} does not contain a preview. Returning mime thumbnail", file.Id);

            return getMimeThumbnail(file);
        }

        private static bool hasPreview(IBundle file)
        {
            // A file counts as having a preview when at least one artefact's Info.Type equals the
            // thumbnail artefact type string.
            return file.Artefacts.Any(artefact => artefact.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail");
        }

        private Thumbnail getPreviewThumbnail(Guid itemId, IFile file)
        {
            // The MIME thumbnail is attached as Fallback, so a client still has an icon if the
            // preview cannot be shown.
            var thumbnail = new PreviewThumbnail(itemId)
            {
                Fallback = getMimeThumbnail(file)
            };

            return thumbnail;
        }

        private Thumbnail getMimeThumbnail(IFile file)
        {
            if (file.Subject == null)
            {
                // With no subject there is no name to map, so the generic binary type is used.
                return new MimeThumbnail("application/octet-stream");
            }

            return new MimeThumbnail(_mimeMap.Map(file.Subject.Name));
        }

        private void includeHistory(IFile file, FileInformation modelFile, GetItemRequest request)
        {
            // A null IncludeHistory means no history, so history is opt-in, unlike metadata.
            if (request.IncludeHistory ?? false)
            {
                modelFile.History = _mapper.Map<HistoryEvent[]>(file.History.Where(eventFilter).AsEnumerable());
            }
        }

        private bool eventFilter(Metadata.IHistoryEvent e)
        {
            return true;
        }

        private void includeMetadata(IIndexingPage page, IFile file, FileInformation model, GetItemRequest request)
        {
            // A null IncludeMetadata means include, so metadata is opt-out.
            if (request.IncludeMetadata.GetValueOrDefault(true))
            {
                usePageMetadata(page, model);
            }
        }

        private void usePageMetadata(IIndexingPage page, FileInformation modelFile)
        {
            var pageFields = page.Fields;

            var metadata = new List<MetadataItemModel>();

            // Only metadata whose Id matches a page field's FieldName is kept, renamed to that
            // field's DisplayName, in the model's order. For example, metadata ids A and B against
            // page fields holding only A give one item, A, under A's display name.
            foreach (var item in modelFile.Metadata)
            {
                var field = pageFields.FirstOrDefault(f => f.FieldName == item.Id);

                if (field == null)
                {
                    continue;
                }

                item.Name = field.DisplayName;

                metadata.Add(item);
            }

            modelFile.Metadata = metadata.ToArray();
        }

        /// <summary>
        /// Builds the queue resource from the item's queue Id and checks the view operation on it
        /// for the current principal.
        /// </summary>
        private Task guard(ItemDto item)
        {
            if (item.Queue == null)
            {
                _logger.LogError("Item {itemId} is not associated with a queue", item.Id);
                _logger.LogTrace("Item: {@itemId}", item);
            }

            var queueId = item.Queue.Id;
            var resource = IndexingResource.ForQueue(queueId);

            if (!_permissions.Authorize(_user, resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                return Task.FromException(new UnauthorizedAccessException());
            }

            return Task.CompletedTask;
        }
    }
}
