/*
 * Answers an indexing search for the current user and returns a page of item results, each with
 * its queue and page. It keeps only the indexing pages the user has permissions on and collects
 * the queue IDs those permissions grant. It then builds an EF Core query over read-model items,
 * filtered by status and by text constraints. On the first page it counts the matches, then sorts
 * and pages the query. After the query runs it loads file details for all returned items in one
 * call and maps each item, with a thumbnail chosen between a preview and a MIME icon.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using NJsonSchema;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    /// <summary>
    /// MediatR handler for IndexingSearchRequest; its request-scoped state comes from the injected
    /// services and user.
    /// </summary>
    internal class IndexingSearchRequestHandler : IRequestHandler<IndexingSearchRequest, IndexingSearchRequestResponse>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IndexingReadContext _readContext;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IPermissionsService _permissionService;
        private readonly IFileStorageRepository _fileManagement;
        private readonly SettingsManager _settingsManager;
        private readonly System.Security.Principal.IPrincipal _user;
        private readonly IMimeMappingService _mimeMapper;
        /// <summary>
        /// Built once per type and shared by every handler instance; the MetadataProfile
        /// configuration is what getItemModel relies on to map file metadata into MetadataItemModel
        /// arrays.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();
        private readonly ILogger _logger = Log.ForContext<SearchRequestHandler>();

        /// <summary>
        /// A new list is created on each access; metadata entries whose Id exactly matches one of
        /// these keys are left out of item results.
        /// </summary>
        private List<string> IgnoredMetadataColumns => new() { "reject.comments", "moveFileField", "preprocessing.stages" };

        public IndexingSearchRequestHandler(IPageManagementService pageManagement, IndexingReadContext readContext, IPermissionsService permissionService, IFileStorageRepository fileManagement, System.Security.Principal.IPrincipal user, IMimeMappingService mimeMapper, SettingsManager settingsManager, IIndexingPermissionCache indexingPermissionCache)
        {
            _pageManagement = pageManagement;
            _readContext = readContext;
            _permissionService = permissionService;
            _fileManagement = fileManagement;
            _user = user;
            _mimeMapper = mimeMapper;
            _settingsManager = settingsManager;
            _indexingPermissionCache = indexingPermissionCache;
        }

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration((IMapperConfigurationExpression cfg) =>
            {
                cfg.AddProfile<MetadataProfile>();
            });

            return config.CreateMapper();
        }



        public async Task<IndexingSearchRequestResponse> Handle(IndexingSearchRequest request, CancellationToken cancellationToken)
        {
            var queueIds = new List<Guid>();

            var message = request.Model;
            var response = new IndexingSearchRequestResponse();

            // Lazy sequence: the filters below are applied each time it is enumerated, including
            // in the result loop where items are matched back to their page.
            var pages = _pageManagement.GetPages().OfType<IIndexingPage>();

            // An empty PageIds list means every indexing page is searched.
            if (message.PageIds.Any())
            {
                pages = pages.Where(p => message.PageIds.Contains(p.Id));
            }


            var indexingPermissions = await _indexingPermissionCache.GetOrAddPermissions(_user, false);

            // Drops pages with no permission entry, so the FirstOrDefault lookup inside the loop
            // always finds a match.
            pages = pages.Where(p => indexingPermissions.PagePermissions.Any(perm => perm.PageId == p.Id));

            foreach (var page in pages)
            {
                var userPageQueuePermissions = indexingPermissions.PagePermissions.FirstOrDefault(p => p.PageId == page.Id);
                // Flattens queue types into their queue IDs; the same ID may be added more than
                // once, which Contains tolerates.
                var pageQueueTypes = userPageQueuePermissions.QueueTypePermissions.SelectMany(qt => qt.QueuePermissions.Select(q => q.QueueId)).ToList();
                queueIds.AddRange(pageQueueTypes);
            }

            // add a dummy entry just in case the list is empty
            // to prevent it returning all
            queueIds.Add(Guid.NewGuid());
            // Read-only query; File and Queue are included because later filters, sorting and
            // result mapping read their fields.
            var query = _readContext.Items.AsNoTracking().Include(y => y.File).Include(y => y.Queue).Where(i => queueIds.Contains(i.QueueId));

            if (!message.IncludeProcessed)
            {
                // Unless processed items are requested, only Incomplete items remain.
                query = query.Where(i => i.Status == Enums.Status.Incomplete);
            }

            // Each "All" constraint adds its own AND filter, and a match may be in the file name
            // or in any metadata value. With the values "inv" and "paid", an item must contain
            // both, in either place.
            var allConstraints = message.Constraints.Where(con => con.Type == "All").ToList();
            if (allConstraints.Any())
            {
                foreach (var allConstraint in allConstraints)
                {
                    var allSearch = $"%{allConstraint.Value}%";

                    query = query.Where(i => EF.Functions.Like(i.File.Name, allSearch) || i.MetadataValues.Any(m => EF.Functions.Like(m.FieldValue, allSearch)));
                }
            }

            var nameConstraints = message.Constraints.Where(con => con.Type == "ItemName").ToList();
            if (nameConstraints.Any())
            {
                foreach (var nameConstraint in nameConstraints)
                {
                    var nameSearch = $"%{nameConstraint.Value}%";

                    query = query.Where(i => EF.Functions.Like(i.File.Name, nameSearch));
                }
            }

            var metadataConstraints = message.Constraints.Where(con => con.Type == "Metadata").ToList();
            if (metadataConstraints.Any())
            {
                // If every metadata constraint is empty, none is applied. If at least one has
                // text, all are applied, and an empty one becomes "%%", which matches any value
                // but still requires that field key on the item.
                if (metadataConstraints.Any(mdc => !string.IsNullOrEmpty(mdc.Value)))
                {
                    foreach (var metadataConstraint in metadataConstraints)
                    {
                        var metadataSearch = $"%{metadataConstraint.Value}%";
                        query = query.Where(y => y.MetadataValues.Any(mdv => mdv.FieldKey == metadataConstraint.Id && EF.Functions.Like(mdv.FieldValue, metadataSearch)));
                    }
                }
            }



            // TotalCount is only computed for page 1; later pages leave it at its default. A zero
            // count returns before any sorting or loading.
            if (message.Page == 1)
            {
                response.TotalCount = query.LongCount();

                if (response.TotalCount == 0)
                {
                    return response;
                }
            }

            // Without a sort key the results are newest first by Added.
            if (!string.IsNullOrEmpty(message.Sort))
            {
                query = orderItems(query, message.Sort);
            }
            else
            {
                query = orderItems(query, "-timestamp");
            }

            if (message.Page > 0 && message.PageSize > 0)
            {
                // Skips the earlier pages: Page 3 with PageSize 20 gives 20*3-20 = 40 rows
                // skipped. A page or size of zero or less skips nothing.
                var rows = message.PageSize * message.Page - message.PageSize;
                query = query.Skip(rows);
            }
            // A PageSize of zero or less returns every matching row.
            if (message.PageSize > 0)
            {
                query = query.Take(message.PageSize);
            }



            // The database query runs here.
            var items = await query.ToListAsync();
            // getting the files in bulk keeps the performance
            var filesTask = _fileManagement.Get(items.Select(i => i.File.Id).ToArray(), FileDetailInclusions.All, cancellationToken);

            // File details are requested with all inclusions and matched to items by file Id in
            // getItemModel.
            var files = await filesTask;

            foreach (var item in items)
            {
                // Finds the page whose queue types include this item's queue type, which supplies
                // the queue naming and the page details.
                var page = pages.FirstOrDefault(page => page.QueueTypes.Any(t => t.Id == item.Queue.TypeId));
                
                var result = new IndexingSearchResult(getItemModel(item, files.ToList()), getQueueResult(item.Queue, page), getPageResult(page));
                response.Results.Add(result);
            }

            return response;
        }

        /// <summary>
        /// A leading '-' sorts descending; '+' or no sign sorts ascending. For example "-size"
        /// orders by file size, largest first, and "name" orders by file name A to Z. Unknown or
        /// null keys fall back to Added.
        /// </summary>
        private IQueryable<ItemDto> orderItems(IQueryable<ItemDto> source, string sort)
        {
            var column = sort?.TrimStart('-', '+');
            var descending = sort?.FirstOrDefault() == '-';
            switch (column)
            {
                case "size":
                    return descending
                                ? source.OrderByDescending(y => y.File.Size)
                                : source.OrderBy(y => y.File.Size);
                case "name":
                    return descending
                               ? source.OrderByDescending(y => y.File.Name)
                               : source.OrderBy(y => y.File.Name);
                case "queue":
                    return descending
                               ? source.OrderByDescending(y => y.Queue.Name)
                               : source.OrderBy(y => y.Queue.Name);
                case "timestamp":
                default:
                    return descending
                               ? source.OrderByDescending(y => y.Added)
                               : source.OrderBy(y => y.Added);
            }
        }

        /// <summary>
        /// The display name is resolved against all of the page's queue types, and the type against
        /// the one whose Id matches the queue's TypeId.
        /// </summary>
        private RIAQueueResult getQueueResult(QueueDto queue, IIndexingPage page)
        {
            var queueModel = new RIAQueueResult
            {
                Id = queue.Id.ToString(),
                Name = queue.ResolveName(page.QueueTypes),
                Type = queue.ResolveType(page.QueueTypes.FirstOrDefault(qt => qt.Id == queue.TypeId))
            };
            return queueModel;
        }


        private RIAPageResult getPageResult(IIndexingPage page)
        {
            var pageModel = new RIAPageResult
            {
                Id = page.Id,
                Name = page.Name
            };
            return pageModel;
        }

        /// <summary>
        /// IsIndexed is true only for Complete items. When no file details came back, the thumbnail
        /// is derived from the item's file name and Metadata is left unset.
        /// </summary>
        private RIAItemResult getItemModel(ItemDto item, List<IFile> fileList)
        {
            var itemModel = new RIAItemResult
            {
                Created = item.Added,
                Id = item.Id.ToString(),
                Name = item.File.Name,
                Size = item.File.Size,
                IsIndexed = item.Status == Enums.Status.Complete,
                Modified = item.Modified
            };
            if (fileList.Any())
            {


                // An item whose file is absent from the bulk result falls back to a MIME thumbnail
                // from its own file name.
                var file = fileList.FirstOrDefault(f => f.Id == item.File.Id);
                itemModel.Thumbnail = file != null
                    ? getThumbnail(item.Id, file)
                    : new MimeThumbnail(_mimeMapper.Map(item.File.Name));

                // Ignored keys are removed before mapping, and the mapped entries are sorted by
                // Name.
                itemModel.Metadata = Mapper.Map<MetadataItemModel[]>(file != null ? file.Metadata.AsEnumerable().Where(md => !IgnoredMetadataColumns.Contains(md.Id)).ToList() : null).OrderBy(y => y.Name).ToArray();
            }
            else
            {
                itemModel.Thumbnail = new MimeThumbnail(_mimeMapper.Map(item.File.Name));
            }
            return itemModel;
        }

        /// <summary>
        /// A preview is offered only when the file has a thumbnail artefact; otherwise its MIME
        /// icon is used.
        /// </summary>
        private Thumbnail getThumbnail(Guid itemId, IFile file)
        {
            if (!hasThumbnail(file))
            {
                return getMimeThumbnail(file);
            }

            return getPreviewThumbnail(itemId, file);
        }


        /// <summary>
        /// The preview carries a MIME thumbnail as its fallback.
        /// </summary>
        private PreviewThumbnail getPreviewThumbnail(Guid itemId, IFile file)
        {
            return new PreviewThumbnail(itemId)
            {
                Fallback = getMimeThumbnail(file)
            };
        }

        private static bool hasThumbnail(IFile file)
        {
            // A file counts as having a thumbnail when any artefact's type equals this fixed type
            // identifier.
            return file.Artefacts.Any(artefact => artefact.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail");
        }

        /// <summary>
        /// Maps Small, Medium and Large to the codes "s", "m" and "l"; any other value throws.
        /// </summary>
        private string getPreviewSize(ThumbnailSize thumbnailSize) =>
            thumbnailSize switch
            {
                ThumbnailSize.Small => "s",
                ThumbnailSize.Medium => "m",
                ThumbnailSize.Large => "l",
                _ => throw new ArgumentOutOfRangeException(nameof(thumbnailSize), thumbnailSize, null)
            };

        /// <summary>
        /// The MIME type comes from the subject's name when the subject exists, otherwise the
        /// generic "application/octet-stream" is used.
        /// </summary>
        private Thumbnail getMimeThumbnail(IFile file)
        {
            if (file.Subject.Exists)
            {
                return new MimeThumbnail(_mimeMapper.Map(file.Subject?.Name));
            }

            return new MimeThumbnail("application/octet-stream");
        }

        /// <summary>
        /// Returns null when the dictionary has no entry for the item's file Id.
        /// </summary>
        private IFile getFileForItem(ItemDto item, IDictionary<Guid, IFile> files)
        {
            if (!files.TryGetValue(item.File.Id, out var file))
            {
                return null;
            }

            return file;
        }

        /// <summary>
        /// Immutable pairing of a read-model item with its file details.
        /// </summary>
        private class ResultPair
        {
            public ResultPair(ItemDto item, IFile file)
            {
                Item = item;
                File = file;
            }

            public ItemDto Item { get; }

            public IFile File { get; }
        }
    }
}
