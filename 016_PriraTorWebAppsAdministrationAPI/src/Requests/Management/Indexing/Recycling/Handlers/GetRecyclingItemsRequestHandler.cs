/*
 * Returns one page of files that are marked for deletion but not yet deleted, each joined with its
 * indexing item, queue name and app page name. The file query is narrowed through indexing items,
 * then sorted and counted, and only then paged. The page's file IDs are used to load the matching
 * indexing items, and their queue types select the app pages. A file with no indexing item is
 * still returned, with an empty ItemId and null names.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers
{
    public class GetRecyclingItemsRequestHandler : IRequestHandler<GetRecyclingItemsRequest, GetRecyclingItemsResponse>
    {
        private readonly FileStorageContext _fileContext;
        private readonly IndexingReadContext _indexingReadContext;
        private readonly SettingsModel _settingsModel;

        public GetRecyclingItemsRequestHandler(FileStorageContext fileContext, IndexingReadContext indexingReadContext, SettingsModel settingsModel)
        {
            _fileContext = fileContext;
            _indexingReadContext = indexingReadContext;
            _settingsModel = settingsModel;
        }

        public async Task<GetRecyclingItemsResponse> Handle(GetRecyclingItemsRequest request, CancellationToken cancellationToken)
        {
            var queueTypes = new List<Guid>();
            var fileIds = new List<Guid>();
            var pageSize = request.PageSize;
            // Page numbers start at one, so PageNumber 3 with PageSize 20 skips 40 files.
            var skipping = (request.PageNumber - 1) * pageSize;

            // A file qualifies only if it is not deleted and has a MarkedForDeletion value, so the
            // later `!.Value` on that field holds for every loaded file.
            IQueryable<StoredFileDto> filesQuery = _fileContext.Files.Where(y => !y.Deleted && y.MarkedForDeletion != null).AsNoTracking();
            filesQuery = await filterQuery(request, filesQuery);

            filesQuery = sortQuery(request, filesQuery);

            // Count is taken before Skip and Take, so it reports the whole filtered set rather
            // than the size of this page.
            var totalCount = await filesQuery.CountAsync();

            var pagedQuery = filesQuery
                .Skip(skipping)
                .Take(pageSize);

            var files = await pagedQuery
                .ToListAsync();

            fileIds = files.Select(y => y.Id).ToList();

            // Only items whose file is on the current page are loaded, which keeps this lookup
            // bounded by the page size.
            var items = await _indexingReadContext.Items
                .Include(dto => dto.File)
                .Include(dto => dto.Queue).AsNoTracking()
                .Where(y => fileIds.Contains(y.File.Id))
                .ToListAsync();

            queueTypes = items.Select(y => y.Queue.TypeId).Distinct().ToList();

            // The pages are narrowed to those whose queues include a queue type seen on this page,
            // so the lookup per file below scans a short list.
            var pages = _settingsModel.AppPages
                .Where(y => y is RIAPage)
                .Cast<RIAPage>()
                .Where(y => y.Queues.Any(q => queueTypes.Contains(q.Id)))
                .ToList();

            var results = new GetRecyclingItemsResponse()
            {
                Count = totalCount
            };

            foreach (var file in files)
            {
                var model = new RecycleItemModel
                {
                    FileId = file.Id,
                    Created = file.Created,
                    DeletedOn = file.MarkedForDeletion!.Value,
                };

                // If several items reference the same file, the first one in the loaded list
                // supplies the item and queue fields.
                var item = items.FirstOrDefault(y => y.File.Id == file.Id);
                model.ItemId = item?.Id ?? Guid.Empty;
                model.QueueName = item?.Queue?.Name;
                model.ItemName = item?.File?.Name;

                if (item != null)
                {
                    // The first page that lists the item's queue type gives PageName. PageName
                    // stays null when no page lists that type.
                    var riaPage = pages.Where(y => y.Queues.Any(q => q.Id == item.Queue.TypeId)).FirstOrDefault();
                    model.PageName = riaPage?.Name;
                }
                results.Results.Add(model);
            }

            return results;
        }

        /// <summary>
        /// Narrows the files through indexing items. It starts from the items indexed after the
        /// retention cutoff and adds page and search conditions. The files are restricted only when
        /// at least one condition was added, so a filter with no usable page or search leaves the
        /// file query unchanged and the cutoff has no effect.
        /// </summary>
        private async Task<IQueryable<StoredFileDto>> filterQuery(
            GetRecyclingItemsRequest request,
            IQueryable<StoredFileDto> query)
        {
            if (request.Filter == null)
            {
                return query;
            }

            // Records whether any page or search condition was added, which decides whether the
            // item query is applied at all.
            var anything = false;
            var lowerRecycleDate = CalculateDate();

            var possibleItems = _indexingReadContext.Items
                .Include(dto => dto.Queue)
                .Include(dto => dto.File).AsNoTracking()
                .Where(y => y.Indexed.HasValue && y.Indexed > lowerRecycleDate);

            if (!string.IsNullOrEmpty(request.Filter.PageId))
            {
                var page = _settingsModel.AppPages
                    .Where(y => y.Id == request.Filter.PageId).Cast<RIAPage>().FirstOrDefault();
                // An unknown PageId, or a page with no queues, leaves queueTypeIds null or empty,
                // so no page condition is added.
                var queueTypeIds = page?.Queues.Select(q => q.Id).ToList();
                if (queueTypeIds != null && queueTypeIds.Any())
                {
                    anything = true;
                    possibleItems = possibleItems.Where(y => queueTypeIds.Contains(y.Queue.TypeId));
                }
            }

            if (!string.IsNullOrEmpty(request.Filter.Search))
            {
                anything = true;
                // A search containing ';' is treated as a list of item IDs compared exactly
                // against each item's ID text. For example, "a;b" matches only items whose ID
                // string is "a" or "b", and no name matching happens.
                if (request.Filter.Search.Contains(';'))
                {
                    var splitFilters = request.Filter.Search!.Split(";");
                    possibleItems = possibleItems.Where(y => splitFilters.Contains(y.Id.ToString()));
                }
                else
                {
                    // When the search text parses as a Guid, an exact item ID match is accepted in
                    // addition to substring matches on the queue and file names.
                    var success = Guid.TryParse(request.Filter.Search, out var searchItemId);
                    if (success)
                    {
                        possibleItems = possibleItems.Where(y =>
                        EF.Functions.Like(y.Queue.Name, $"%{request.Filter.Search}%") ||
                        y.Id == searchItemId ||
                        EF.Functions.Like(y.File.Name, $"%{request.Filter.Search}%"));
                    }
                    else
                    {
                        possibleItems = possibleItems.Where(y =>
                        EF.Functions.Like(y.Queue.Name, $"%{request.Filter.Search}%") ||
                        EF.Functions.Like(y.File.Name, $"%{request.Filter.Search}%"));
                    }
                }
            }

            if (anything)
            {
                // The matching file IDs are loaded into memory first, then used as an IN list
                // against the files.
                var fileIds = await possibleItems.Select(y => y.File.Id).ToListAsync();

                query = query.Where(y => fileIds.Contains(y.Id));
            }

            return query;
        }

        private DateTimeOffset CalculateDate()
        {
            // `.Date` drops the time of day, so the cutoff falls on midnight of the current date.
            // With KeepForXDays set to 30, items indexed later than midnight 30 days ago pass.
            var today = DateTimeOffset.Now.Date;
            var recycleDate = today.AddDays(_settingsModel.IndexingRecyclingConfiguration.KeepForXDays * -1);
            return recycleDate;
        }

        /// <summary>
        /// Sort keys are compared case-insensitively. A missing or unrecognised key sorts by newest
        /// deletion mark first. "itemname" orders files by their Subject name.
        /// </summary>
        private IQueryable<StoredFileDto> sortQuery(GetRecyclingItemsRequest request, IQueryable<StoredFileDto> query)
        {
            if (request.Filter?.Sort == null || string.IsNullOrEmpty(request.Filter.Sort.By))
            {
                return query.OrderByDescending(y => y.MarkedForDeletion);
            }

            var by = request.Filter.Sort.By;

            var descending = request.Filter.Sort.Descending;

            switch (by.ToLower())
            {
                case "deletedon":
                    return descending ? query.OrderByDescending(y => y.MarkedForDeletion) : query.OrderBy(y => y.MarkedForDeletion);
                case "created":
                    return descending ? query.OrderByDescending(y => y.Created) : query.OrderBy(y => y.Created);
                case "itemname":
                    return descending ? query.OrderByDescending(y => y.Subject.Name) : query.OrderBy(y => y.Subject.Name);
                default: return query.OrderByDescending(y => y.MarkedForDeletion);
            }
        }
    }
}
