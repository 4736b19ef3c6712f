/*
 * Answers a search request by collecting the indexing pages the current user may access,
 * optionally narrowed to the requested page ids, and gathering every queue id those permissions
 * grant. It runs the search term over those queues, then loads the matching items read-only from
 * the read context, sorts them and cuts out one page. File details for that page are fetched in
 * one batch. Each item is then combined with its queue and owning page into a result, with a
 * thumbnail and filtered metadata, through the private mapping helpers below.
 */
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Search;
using PriraTor.WebApps.Seedwork.API.Mime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

internal class SearchRequestHandler(IPageManagementService pageManagement, IndexingReadContext readContext,
        IFileStorageRepository fileManagement, IPrincipal user,
        IMimeMappingService mimeMapper, Administration.Infrastructure.SettingsManager settingsManager,
        SearchService searchService, IIndexingPermissionCache indexingPermissionCache)
    : IRequestHandler<SearchRequest, SearchRequestResponse>
{
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IndexingReadContext _readContext = readContext;
    private readonly IIndexingPermissionCache _indexingPermissionCache = indexingPermissionCache;
    private readonly IFileStorageRepository _fileManagement = fileManagement;
    private readonly Administration.Infrastructure.SettingsManager _settingsManager = settingsManager;
    private readonly SearchService _searchService = searchService;
    private readonly IPrincipal _user = user;
    private readonly IMimeMappingService _mimeMapper = mimeMapper;
    private readonly ILogger _logger = Log.ForContext<SearchRequestHandler>();

    /// <summary>
    /// Metadata entry ids that are left out of every result's metadata; a new list is built on each
    /// access.
    /// </summary>
    private List<string> IgnoredMetadataColumns => new List<string> { "reject.comments", "moveFileField", "preprocessing.stages" };

    /// <summary>
    /// Built once and shared by all handler instances, configured only with the metadata profile.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        MapperConfiguration mcfg = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<MetadataProfile>();
        });

        return mcfg.CreateMapper();
    }

    public async Task<SearchRequestResponse> Handle(SearchRequest request, CancellationToken cancellationToken)
    {
        List<Guid> queueIds = new List<Guid>();
        SearchRequestModel message = request.Model;
        SearchRequestResponse response = new SearchRequestResponse();

        IEnumerable<IIndexingPage> pages = _pageManagement.GetPages().OfType<IIndexingPage>();

        // filter pages
        if (message.PageIds.Any())
        {
            // An empty PageIds list means no filtering, so all indexing pages are considered.
            pages = pages.Where(p => message.PageIds.Contains(p.Id));
        }

        var indexingPermissions = await _indexingPermissionCache.GetOrAddPermissions(_user, false);

        // Keeps only pages the user holds a permission entry for, so later lookups of a page's
        // permission always find one.
        pages = pages.Where(p => indexingPermissions.PagePermissions.Any(perm => perm.PageId == p.Id));

        foreach (IIndexingPage page in pages)
        {
            var pagePermission = indexingPermissions.PagePermissions.FirstOrDefault(p => p.PageId == page.Id);
            // Flattens the queue ids from every queue type permission of the page; ids from all
            // permitted pages are added to one list for the search.
            var pageQueueIds = pagePermission.QueueTypePermissions.SelectMany(qt => qt.QueuePermissions.Select(q => q.QueueId)).ToList();
            queueIds.AddRange(pageQueueIds);
        }

        var results = await _searchService.ExecuteSearch(message.SearchTerm, queueIds);
        // Counts all search hits, including items that later match no permitted page and are left
        // out of Results.
        response.TotalCount = results.Count;

        // Guid.Parse throws if a hit's ItemId is not a valid Guid.
        var itemIds = results.Select(r => Guid.Parse(r.ItemId)).ToList();
        // File and Queue are included because sorting and result mapping both read them.
        var query = _readContext.Items
            .AsNoTracking()
            .Include(y => y.File)
            .Include(y => y.Queue)
            .Where(i => itemIds.Contains(i.Id));

        // With no sort given, the default "-timestamp" matches no named key and so sorts by Added,
        // newest first.
        query = orderItems(query, !string.IsNullOrEmpty(request.Model.Sort) ? request.Model.Sort : "-timestamp");

        // Page is 1-based; for Page 3 and PageSize 20, pageNumber is 2, skip is 40 and items 41 to
        // 60 are taken.
        int pageNumber = request.Model.Page - 1;
        int skip = request.Model.PageSize * pageNumber;
        var paginatedItems = query.Skip(skip).Take(request.Model.PageSize);

        // Loads file details for all items on the page in one call rather than per item.
        var files = await _fileManagement.Get(paginatedItems.Select(i => i.File.Id).ToArray(), FileDetailInclusions.All, cancellationToken);

        foreach (var item in paginatedItems)
        {
            // Picks the first permitted page whose queue types include the item's queue type;
            // items with no such page are skipped.
            var page = pages.FirstOrDefault(page => page.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

            if (page != null)
            {
                SearchResult result = new SearchResult(
                    getItemModel(item, files.ToList()),
                    getQueueResult(item.Queue, page),
                    getPageResult(page)
                );
                response.Results.Add(result);
            }
        }

        return response;
    }

    /// <summary>
    /// Sorts the source by the supplied query
    /// </summary>
    private IQueryable<ItemDto> orderItems(IQueryable<ItemDto> source, string sort)
    {
        // A leading '-' or '+' picks the direction and is stripped from the key: "-size" sorts by
        // file size descending, "+name" by file name ascending.
        var parsedSort = sort?.TrimStart('-', '+');
        var desc = sort?.FirstOrDefault() == '-';

        return parsedSort switch
        {
            "size" => desc ? source.OrderByDescending(y => y.File.Size) : source.OrderBy(y => y.File.Size),
            "name" => desc ? source.OrderByDescending(y => y.File.Name) : source.OrderBy(y => y.File.Name),
            "queue" => desc ? source.OrderByDescending(y => y.Queue.Name) : source.OrderBy(y => y.Queue.Name),
            _ => desc ? source.OrderByDescending(y => y.Added) : source.OrderBy(y => y.Added)
        };
    }

    private RIAQueueResult getQueueResult(QueueDto queue, IIndexingPage page)
    {
        return new RIAQueueResult
        {
            Id = queue.Id.ToString(),
            Name = queue.ResolveName(page.QueueTypes),
            Type = page.QueueTypes.FirstOrDefault(qt => qt.Id == queue.TypeId).ResolveType()
        };
    }

    private RIAPageResult getPageResult(IIndexingPage page)
    {
        return new RIAPageResult { Id = page.Id, Name = page.Name };
    }

    private RIAItemResult getItemModel(ItemDto item, List<IFile> fileList)
    {
        RIAItemResult result = new RIAItemResult
        {
            Created = item.Added,
            Id = item.Id.ToString(),
            Name = item.File.Name,
            Size = item.File.Size,
            IsIndexed = item.Status == PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Indexed,
            Modified = item.Modified
        };

        // When the file repository returned no files, the item gets a thumbnail from its file
        // name's MIME type and no metadata.
        if (fileList.Any())
        {
            var f = fileList.FirstOrDefault(f => f.Id == item.File.Id);
            result.Thumbnail = f != null ? getThumbnail(item.Id, f) : new MimeThumbnail(_mimeMapper.Map(item.File.Name));
            // Metadata is taken from the matched file, minus the ignored ids, mapped to models and
            // sorted by name.
            result.Metadata = Mapper.Map<MetadataItemModel[]>(f?.Metadata.AsEnumerable()
                    .Where(md => !IgnoredMetadataColumns.Contains(md.Id)).ToList())
                .OrderBy(y => y.Name).ToArray();
        }
        else
        {
            result.Thumbnail = new MimeThumbnail(_mimeMapper.Map(item.File.Name));
        }

        return result;
    }

    private Thumbnail getThumbnail(Guid itemId, IFile file)
    {
        // Files without a thumbnail artefact get a MIME-type icon instead of a preview.
        if (!hasThumbnail(file))
        {
            return getMimeThumbnail(file);
        }

        return getPreviewThumbnail(itemId, file);
    }

    /// <summary>
    /// The preview is keyed by the item id and carries a MIME thumbnail as its fallback.
    /// </summary>
    private PreviewThumbnail getPreviewThumbnail(Guid itemId, IFile file) => new PreviewThumbnail(itemId)
    {
        Fallback = getMimeThumbnail(file)
    };
    
    /// <summary>
    /// A file has a thumbnail when any of its artefacts has this type identifier.
    /// </summary>
    private static bool hasThumbnail(IFile file) => file.Artefacts.Any(artefact => artefact.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail");

    private Thumbnail getMimeThumbnail(IFile file)
    {
        // Without an existing subject there is no name to map, so the generic binary MIME type is
        // used.
        if (file.Subject.Exists)
        {
            return new MimeThumbnail(_mimeMapper.Map(file.Subject?.Name));
        }

        return new MimeThumbnail("application/octet-stream");
    }
}
