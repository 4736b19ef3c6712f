/*
 * Handles a MediatR request that lists the items of one indexing queue a page at a time. Handle
 * checks view permission on the queue first. With no filter text it counts and orders every
 * visible item in the queue. With filter text it first collects the ids of items whose file name
 * or any metadata value contains that text, then narrows the query to those ids. Both paths look
 * up the queue's indexing page, order the query through orderItems (which also records the sort
 * for the current user), apply offset and limit, and pass the query to createModel. createModel
 * loads the items, fetches their files from storage, maps them with a shared static mapper, and
 * fills in file data, stage names, claim user names and pre-processor parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Helpers;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Extensions;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    /// <summary>
    /// The injected IPrincipal is the caller. It is used for the permission check in guard and as
    /// the user key when the chosen sort is stored.
    /// </summary>
    public class GetItemsInQueueRequestHandler : IRequestHandler<GetItemsInQueueRequest, GetItemsInQueueResponse>
    {
        /// <summary>
        /// Built once from three mapping profiles and shared by every instance of the handler, so
        /// mapping setup is not repeated for each request.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private readonly IFileStorageRepository _fileService;
        private readonly HistoryDecorator _historyDecorator;
        private readonly ILogger _logger;
        private readonly IMimeMappingService _mimeMapper;
        private readonly IPageManagementService _pageService;
        private readonly IPermissionsService _permissions;
        private readonly IndexingReadContext _readModel;
        private readonly IPrincipal _user;
        private readonly IProfileService _profileService;
        /// <summary>
        /// Only written to here: each call to orderItems stores the requested sort for this queue
        /// and user, even when the sort is null.
        /// </summary>
        private readonly IIndexingSortCache _sortCache;

        public GetItemsInQueueRequestHandler(
            IPermissionsService permissions, IndexingReadContext readModel, IFileStorageRepository fileService,
            IPageManagementService pageService,
            HistoryDecorator historyDecorator,
            ILogger<GetItemsInQueueRequestHandler> logger, IPrincipal user,
            IMimeMappingService mimeMapper, IProfileService profileService,
            IIndexingSortCache sortCache)
        {
            _permissions = permissions;
            _readModel = readModel;
            _fileService = fileService;
            _pageService = pageService;
            _logger = logger;
            _user = user;
            _mimeMapper = mimeMapper;
            _profileService = profileService;
            _historyDecorator = historyDecorator;
            _sortCache = sortCache;
        }

        /// <summary>
        /// guard completes before any query runs. Its faulted task makes the await throw
        /// UnauthorizedAccessException. A filter that is null, empty or whitespace selects the
        /// unfiltered path.
        /// </summary>
        public async Task<GetItemsInQueueResponse> Handle(GetItemsInQueueRequest request, CancellationToken cancellationToken)
        {
            await guard(request);

            return request.Parameters.Filter.IsNullOrWhitespace()
                ? await executeNonFiltered(request, cancellationToken)
                : await executeFiltered(request, cancellationToken);
        }

        private static IMapper createMapper()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<MetadataProfile>();
                cfg.AddProfile<ThumbnailProfile>();
                cfg.AddProfile<IndexingListProfile>();
            }).CreateMapper();
        }

        /// <summary>
        /// Count is taken from a separate query before ordering and paging, so it reports every
        /// visible item in the queue rather than the page size. Example: with 250 items, offset 200
        /// and limit 100, Count is 250 and 50 items come back.
        /// </summary>
        private async Task<GetItemsInQueueResponse> executeNonFiltered(GetItemsInQueueRequest request, CancellationToken cancellationToken)
        {
            var page = await getPage(request.QueueId, cancellationToken);

            var offset = getOffset(request);
            var limit = getLimit(request);

            // buildItemQuery is called twice, and each call works out its own 30-minute cutoff
            // from the clock at the moment it is called.
            var total = await buildItemQuery(request.QueueId).CountAsync(cancellationToken);
            var itemsQuery = buildItemQuery(request.QueueId);

            // Ordering must be applied before Skip and Take so that offsets page through a defined
            // sequence. Each ordering breaks ties by Added.
            var withLimits = orderItems(itemsQuery, request, page);

            // An offset of 0 or -1 skips nothing.
            if (offset > 0)
            {
                withLimits = withLimits.Skip(offset);
            }

            // A limit of 0 or -1 adds no Take, so the whole ordered set is passed to createModel.
            if (limit > 0)
            {
                withLimits = withLimits.Take(limit);
            }

            return new GetItemsInQueueResponse
            {
                Limit = limit,
                Offset = offset,
                Count = total,
                Items = await createModel(withLimits, page, cancellationToken, request),
            };
        }

        /// <summary>
        /// Matching takes two database round trips, one for file names and one for metadata values.
        /// The two id lists are merged in memory, and the query is then rebuilt from the merged
        /// ids.
        /// </summary>
        private async Task<GetItemsInQueueResponse> executeFiltered(GetItemsInQueueRequest request, CancellationToken cancellationToken)
        {
            var page = await getPage(request.QueueId, cancellationToken);

            var offset = getOffset(request);
            var limit = getLimit(request);

            var itemsQuery = buildItemQuery(request.QueueId);

            var total = 0;

            if (!request.Parameters.Filter.IsNullOrWhitespace())
            {
                // The filter can appear anywhere in the file name. For example, "inv" matches
                // "draft_invoice.pdf".
                var itemsWithMatchingFileNames = await itemsQuery
                    .Where(i => EF.Functions.Like(i.File.Name, $"%{request.Parameters.Filter}%"))
                    .Select(y => y.Id).ToListAsync(cancellationToken);

                // An item matches when at least one of its metadata values contains the filter
                // text.
                var itemsWithMatchingMetadata = await itemsQuery.Where(i => i.MetadataValues.Any(mdv => EF.Functions.Like(mdv.FieldValue, $"%{request.Parameters.Filter}%")))
                    .Select(y => y.Id).ToListAsync(cancellationToken);
                // Union already drops duplicates, so an item that matches on both name and
                // metadata is counted once. Example: names give {A,B} and metadata gives {B,C},
                // which merge to {A,B,C} and a total of 3.
                var matchingItemIds = itemsWithMatchingFileNames.Union(itemsWithMatchingMetadata).Distinct().ToList();

                // Because the query is rebuilt from the matched ids, ordering and paging still run
                // in the database, over the matched items only.
                itemsQuery = buildFilteredQuery(request.QueueId, matchingItemIds);
                // The total is the number of matches before paging, so it can be larger than the
                // number of items returned.
                total = matchingItemIds.Count();

                itemsWithMatchingFileNames = null;
            }
            else
            {
                total = await itemsQuery.CountAsync(cancellationToken);
            }

            var query = orderItems(itemsQuery, request, page);

            if (offset > 0)
            {
                query = query.Skip(offset);
            }

            if (limit > 0)
            {
                query = query.Take(limit);
            }

            return new GetItemsInQueueResponse
            {
                Limit = limit,
                Offset = offset,
                Count = total,
                Items = await createModel(query, page, cancellationToken, request)
            };
        }

        /// <summary>
        /// Items are loaded in two steps. First the ordered, paged query yields only ids, which
        /// fixes both which items appear and their order. Then the full rows are loaded with their
        /// related data for those ids.
        /// </summary>
        private async Task<ItemDetail[]> createModel(
            IQueryable<ItemDto> itemQuery, IIndexingPage page, CancellationToken cancellationToken, GetItemsInQueueRequest request)
        {
            var includeHistory = shouldIncludeHistory(request);
            var includeMetadata = shouldIncludeMetadata(request);

            var itemIds = await itemQuery.Select(i => i.Id).ToListAsync(cancellationToken);

            // A Contains query returns rows in the database's own order, not in page order, so the
            // next step restores the page order.
            var items = await includeItemData(_readModel.Items.Where(i => itemIds.Contains(i.Id))).ToListAsync(cancellationToken);

            // Restores page order by each id's position in the id list. Example: ids [c,a,b]
            // loaded as [a,b,c] are sorted back to [c,a,b].
            items = items
                .OrderBy(i => itemIds.IndexOf(i.Id))
                .ToList();

            // One batched storage call fetches the files for all items. Metadata and history are
            // requested only when the response will use them. The dictionary lets each detail find
            // its file by id.
            var files = (await _fileService.Get(items.Select(i => i.File.Id).ToArray(), getInclusions(includeMetadata, includeHistory), cancellationToken))
                .ToDictionary(f => f.Id, f => f);

            foreach (var dto in items)
            {
                // Stages are sorted by Order before mapping, so the mapped details list them in
                // that order.
                foreach (var processor in dto.ProcesorsV2)
                {
                    processor.Stages = processor.Stages.OrderBy(dto => dto.Order).ToList();
                }
            }

            // Mapping the already ordered list keeps the details array in page order.
            var details = Mapper.Map<ItemDetail[]>(items);

            foreach (var detail in details)
            {
                // A detail whose file was not returned keeps only what the mapper produced from
                // the item, with no thumbnail or MIME type set.
                if (files.TryGetValue(detail.File.Id, out var file))
                {
                    await populateFileData(
                        page: page,
                        request: request,
                        detail: detail,
                        file: file,
                        includeHistory: includeHistory,
                        includeMetadata: includeMetadata);
                }
            }

            // The three steps below each work on the mapped details. Stage names come from page
            // configuration, claim ids are replaced by names, and parents are attached to
            // pre-processors.
            populateProcessorStages(details);
            await populateUsers(details);
            await populatePreProcessorParents(details);

            return details.ToArray();
        }

        /// <summary>
        /// Runs one query for each pre-processor that has a ParentId. It follows job, then stage,
        /// then pre-processor, then item, then file to find the item the processor came from. The
        /// attached parent carries only the item id and the file's id and name.
        /// </summary>
        private async Task populatePreProcessorParents(ItemDetail[] details)
        {
            var processors =
                details.Select(y => y.PreProcessing).SelectMany(y => y.Processors).Where(y => y.ParentId.HasValue)
                    .ToList();

            foreach (var processor in processors)
            {
                var parentJob = await _readModel.Jobs
                    .Where(y => y.Id == processor.ParentId)
                    .Include(y => y.Stage)
                    .ThenInclude(y => y.PreProcessor)
                    .ThenInclude(y => y.Item)
                    .ThenInclude(y=>y.File)
                    .FirstOrDefaultAsync();

                // If any link in the chain is missing, Parent is left unset for that processor.
                var parent = parentJob?.Stage?.PreProcessor?.Item;
                
                if (parent is not null)
                {
                    processor.Parent = new ItemDetail
                    {
                        Id = parent.Id,
                        File = new()
                        {
                            Name = parent.File.Name,
                            Id = parent.File.Id
                        }
                    };
                }
            }
        }

        /// <summary>
        /// On entry, Claim.User holds an identity id. All distinct ids are resolved in one profile
        /// call, and each is replaced by the profile name when one is found. An id with no matching
        /// profile stays as the id, and a debug message is logged.
        /// </summary>
        private async Task populateUsers(ItemDetail[] details)
        {
            var userIds = details.Where(d => d.Claim != null).Select(c => c.Claim.User).Distinct();
            var users = (await _profileService.GetSummary(userIds.ToArray()))
                .ToDictionary(p => p.IdentityId, p => p);

            foreach (var item in details)
            {
                if (item.Claim != null)
                {
                    if (users.ContainsKey(item.Claim.User))
                    {
                        item.Claim.User = users[item.Claim.User].Name;
                    }
                    else
                    {
                        _logger.LogDebug($"Claim user '{item.Claim.User}' not available in profiles list");
                    }
                }
            }
        }

        /// <summary>
        /// Matches each processor id against the actions of every indexing page. For a matching
        /// action, each stage takes its name, and the full type name of its configuration object,
        /// from the action stage with the same id. Processors with no matching action are left
        /// unchanged.
        /// </summary>
        private void populateProcessorStages(ItemDetail[] details)
        {
            var actions = _pageService.GetPages().OfType<IIndexingPage>().SelectMany(page => page.Actions).ToList();
            foreach (var detail in details)
            {
                foreach (var processor in detail.Processing.Processors)
                {
                    var action = actions.FirstOrDefault(y => y.Id == processor.Id);

                    if (action is null)
                    {
                        continue;
                    }

                    foreach (var stage in processor.Stages)
                    {
                        var page = action.Stages.FirstOrDefault(s => s.Id == stage.Details.Id);
                        if (page != null)
                        {
                            stage.Details.Name = page.Name;
                            stage.Details.Type = page.GetType().FullName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The sort string is an optional sign followed by a property name. A leading "-" means
        /// descending, and "+" or no sign means ascending. Example: "-size" orders by file size,
        /// largest first. Named properties use item columns. Other names are looked up as page
        /// fields and sorted by that field's metadata value.
        /// </summary>
        private IQueryable<ItemDto> orderItems(IQueryable<ItemDto> baseQuery, GetItemsInQueueRequest request, IIndexingPage page)
        {
            _sortCache.SetSort(request.QueueId, _user.GetUserId(), request.Parameters.Sort);

            // TrimStart removes every leading sign, but desc looks only at the first character. So
            // "+-size" sorts by size ascending and "--size" sorts by size descending.
            var property = request.Parameters.Sort?.TrimStart('-', '+');

            // A null sort gives a null property and ascending order, which falls through to
            // ordering by Added.
            var desc = request.Parameters.Sort?.FirstOrDefault() == '-';
            {
                switch (property)
                {
                    case "size":
                        return desc
                            ? baseQuery.OrderByDescending(dto => dto.File.Size).ThenBy(dto => dto.Added)
                            : baseQuery.OrderBy(dto => dto.File.Size).ThenBy(dto => dto.Added);

                    case "name":
                        return desc
                            ? baseQuery.OrderByDescending(dto => dto.File.Name.ToLower()).ThenBy(dto => dto.Added)
                            : baseQuery.OrderBy(dto => dto.File.Name.ToLower()).ThenBy(dto => dto.Added);

                    case "modified":
                        return desc
                            ? baseQuery.OrderByDescending(dto => dto.Modified).ThenBy(dto => dto.Added)
                            : baseQuery.OrderBy(dto => dto.Modified).ThenBy(dto => dto.Added);

                    case "inQueueSince":
                        return desc
                            ? baseQuery.OrderByDescending(dto => dto.InQueueSince).ThenBy(dto => dto.Added)
                            : baseQuery.OrderBy(dto => dto.InQueueSince).ThenBy(dto => dto.Added);

                    // "timestamp" and any unrecognised name leave the switch and are handled by
                    // the checks below.
                    case "timestamp":
                    default:
                        break;
                }

                // An empty property or "timestamp" orders by the time the item was added.
                if (string.IsNullOrWhiteSpace(property) || property == "timestamp")
                {
                    return desc
                        ? baseQuery.OrderByDescending(dto => dto.Added).ThenBy(dto => dto.Added)
                        : baseQuery.OrderBy(dto => dto.Added).ThenBy(dto => dto.Added);
                }
                
                // The property is matched to a page field by FieldName. The sort key is the first
                // metadata value whose FieldKey equals the property.
                var queryOrderBy = page.Fields.FirstOrDefault(y => y.FieldName == property);
                // Numeric fields sort on the first value for that key that the database reports as
                // numeric, read as a double. Example: 9 then sorts before 10, whereas as text "10"
                // would sort before "9".
                if (queryOrderBy is NumericField)
                {
                    return desc
                        ? baseQuery
                            .OrderByDescending(
                                dto => double.Parse(
                                    dto.MetadataValues
                                        .FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue))
                                        .FieldValue
                                )
                            )
                            .ThenBy(dto => dto.Added)
                        : baseQuery
                            .OrderBy(
                                dto => double.Parse(
                                    dto.MetadataValues
                                        .FirstOrDefault(mdv => mdv.FieldKey == property && EF.Functions.IsNumeric(mdv.FieldValue))
                                        .FieldValue
                                )
                            )
                            .ThenBy(dto => dto.Added);
                }

                // A date field is converted to a date only on SQL Server and only when the field
                // supplies a convert format. Otherwise it falls through to plain text ordering.
                if (queryOrderBy is DateField { } dateField)
                {
                    if (_readModel.Database.IsSqlServer())
                    {
                        var dateFormat = dateField.GetSqlConvertFormat();
                        if (dateFormat.HasValue)
                        {
                            return desc
                            ? baseQuery
                                .OrderByDescending(
                                    dto => dto.MetadataValues
                                        .FirstOrDefault(mdv => mdv.FieldKey == property)
                                        .FieldValue.ToDateTime(dateFormat.Value))
                                .ThenBy(dto => dto.Added)
                            : baseQuery
                                .OrderBy(
                                    dto => dto.MetadataValues
                                        .FirstOrDefault(mdv => mdv.FieldKey == property)
                                        .FieldValue.ToDateTime(dateFormat.Value)
                                )
                                .ThenBy(dto => dto.Added);
                        }
                    }
                    
                    // Raw text comparison, so date values are ordered by their string form here.
                    return desc
                        ? baseQuery
                            .OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue)
                            .ThenBy(dto => dto.Added)
                        : baseQuery
                            .OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue)
                            .ThenBy(dto => dto.Added);
                }
                else
                {
                    // Names that match no page field are still ordered by metadata text. Items
                    // without that key get null, and where they land depends on how the database
                    // orders nulls.
                    return desc
                        ? baseQuery
                            .OrderByDescending(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue)
                            .ThenBy(dto => dto.Added)
                        : baseQuery
                            .OrderBy(dto => dto.MetadataValues.FirstOrDefault(mdv => mdv.FieldKey == property).FieldValue)
                            .ThenBy(dto => dto.Added);
                }
            }
        }

        /// <summary>
        /// Keeps list rows whose split job time is unset or falls within the last 30 minutes, then
        /// takes their items for the given queue. Example: at 10:00 UTC, a row stamped 09:45 is
        /// kept and one stamped 09:15 is dropped. Queries are untracked.
        /// </summary>
        private IQueryable<ItemDto> buildItemQuery(Guid queueId)
        {
            var oldestTime = DateTimeOffset.UtcNow - TimeSpan.FromMinutes(30);
            return _readModel.ListItems.AsNoTracking()
                .Where(q => q.SplitJobTime == null || q.SplitJobTime > oldestTime)
                .Select(dto => dto.Item)
                .Where(i => i.QueueId == queueId);
        }

        /// <summary>
        /// Applies the same time window and queue filter as buildItemQuery, then keeps only the
        /// given ids.
        /// </summary>
        private IQueryable<ItemDto> buildFilteredQuery(Guid queueId, List<Guid> itemIds)
        {
            var oldestTime = DateTimeOffset.UtcNow - TimeSpan.FromMinutes(30);
            return _readModel.ListItems.AsNoTracking()
                .Where(q => q.SplitJobTime == null || q.SplitJobTime > oldestTime)
                .Select(dto => dto.Item)
                .Where(i => i.QueueId == queueId)
                .Where(i => itemIds.Contains(i.Id));
        }

        /// <summary>
        /// Loads the related data that mapping and the later steps read: the file, processors with
        /// their stages, pre-processors with their stages and jobs, the claim and the notes.
        /// </summary>
        private static IQueryable<ItemDto> includeItemData(IQueryable<ItemDto> baseQuery)
        {
            return baseQuery
                .Include(dto => dto.File)
                .Include(dto => dto.ProcesorsV2)
                .ThenInclude(dto => dto.Stages)
                .Include(dto => dto.PreProcessors)
                .ThenInclude(dto => dto.Stages)
                .ThenInclude(dto => dto.Jobs)
                .Include(dto => dto.Claimed)
                .Include(dto => dto.Notes);
        }

        /// <summary>
        /// Walks a metadata tree and returns the first single value that contains the filter,
        /// ignoring case. A single value that does not match gives an empty string, and null gives
        /// null. Collections and objects return the result of their first child with a non-empty
        /// result, or null if no child has one. Example: values ["red","Blue"] with filter "blu"
        /// give "Blue".
        /// </summary>
        private string getMetadataSortValue(MetadataItemModel? arg, string filter)
        {
            switch (arg)
            {
                case null:
                    return null;
                case CollectionMetadataModel { } collection:
                    return getMetadataSortValue(collection.Values.FirstOrDefault(y => !string.IsNullOrEmpty(getMetadataSortValue(y, filter))), filter);

                case ObjectMetadataModel { } obj:
                    return getMetadataSortValue(obj.Values.FirstOrDefault(y => !string.IsNullOrEmpty(getMetadataSortValue(y, filter))), filter);

                case SingleMetadataModel { Value: { } value}:
                    return value.ToLowerInvariant().Contains(filter.ToLowerInvariant()) ? value : string.Empty;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// FirstOrDefaultAsync yields Guid.Empty when no queue row exists, which is reported as
        /// InvalidOperationException. Otherwise the configured page for the queue's type is
        /// returned.
        /// </summary>
        private async Task<IIndexingPage> getPage(Guid queueId, CancellationToken cancellationToken)
        {
            var typeId = await _readModel.Queues.AsNoTracking()
                .Where(q => q.Id == queueId)
                .Select(dto => dto.TypeId)
                .FirstOrDefaultAsync(cancellationToken);

            if (typeId == Guid.Empty)
            {
                throw new InvalidOperationException("Queue not found");
            }

            return _pageService.GetPages().GetPageWithQueueType(typeId);
        }

        /// <summary>
        /// A filter forces metadata to be included, matching the filtered path, which searches
        /// metadata values.
        /// </summary>
        private static bool shouldIncludeMetadata(GetItemsInQueueRequest request) =>
            !request.Parameters.Filter.IsNullOrWhitespace() || request.Parameters.IncludeMetadata;

        private static bool shouldIncludeHistory(GetItemsInQueueRequest request) => request.Parameters.IncludeHistory;

        private async Task<IEnumerable<IFile>> getItemFiles(List<ItemDto> items,
            CancellationToken cancellationToken = default(CancellationToken), bool includeMetadata = false,
            bool includeHistory = false)
        {
            var files = await _fileService.Get(
                items.Select(d => d.File.Id).ToArray(),
                getInclusions(includeMetadata, includeHistory),
                cancellationToken
            );

            return files;
        }

        /// <summary>
        /// Artefacts are always requested because hasPreview reads them to pick the thumbnail.
        /// Attachments are never requested.
        /// </summary>
        private static FileDetailInclusions getInclusions(bool includeMetadata, bool includeHistory)
        {
            return new FileDetailInclusions
            {
                Artefacts = true,
                History = includeHistory,
                Metadata = includeMetadata,
                Attachments = false
            };
        }

        /// <summary>
        /// Replaces detail.File with the mapping of the stored file. Parts not requested are set to
        /// null, so the response leaves them out. Thumbnail and MIME type are always set.
        /// </summary>
        private async Task populateFileData(
            IIndexingPage page,
            GetItemsInQueueRequest request,
            ItemDetail detail,
            IFile file,
            bool includeHistory = true, bool includeMetadata = true)
        {
            detail.File = Mapper.Map<FileInformation>(file);

            if (includeHistory)
            {
                await this.includeHistory(file, detail.File, request);
            }
            else
            {
                detail.File.History = null;
            }

            if (includeMetadata)
            {
                this.includeMetadata(page, file, detail.File);
            }
            else
            {
                detail.File.Metadata = null;
            }

            detail.File.Thumbnail = getThumbnail(detail.Id, file);
            detail.File.MimeType = getMimeType(file);
        }

        /// <summary>
        /// Returns a preview thumbnail when the bundle holds a thumbnail artefact, and a MIME-based
        /// thumbnail otherwise.
        /// </summary>
        private Thumbnail getThumbnail(Guid itemId, IFile file)
        {
            if (hasPreview(file))
            {
                _logger.LogTrace("File {fileId} contains a preview. Returning preview thumbnail", file.Id);
                return getPreviewThumbnail(itemId, file);
            }

            _logger.LogTrace("File {fileId} does not contain a preview. Returning mime thumbnail", file.Id);
            return getMimeThumbnail(file);
        }

        /// <summary>
        /// A missing subject or subject name falls back to the generic binary type. Otherwise the
        /// type is mapped from the subject name.
        /// </summary>
        private string getMimeType(IFile file)
        {
            return file.Subject?.Name is null ? "application/octet-stream" : _mimeMapper.Map(file.Subject.Name);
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

        /// <summary>
        /// Compares each artefact's type against a fixed identifier for thumbnail artefacts.
        /// </summary>
        private static bool hasPreview(IBundle file)
        {
            return file.Artefacts.Any(artefact => artefact.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail");
        }

        /// <summary>
        /// When the subject does not exist, the generic binary type is used instead of mapping its
        /// name.
        /// </summary>
        private Thumbnail getMimeThumbnail(IFile file)
        {
            return file.Subject.Exists
                ? new MimeThumbnail(_mimeMapper.Map(file.Subject.Name))
                : new MimeThumbnail("application/octet-stream");
        }

        /// <summary>
        /// History is replaced by decorated events only when the request asked for it. Otherwise
        /// the mapped value is kept.
        /// </summary>
        private async Task includeHistory(IFile file, FileInformation modelFile, GetItemsInQueueRequest request)
        {
            if (request.Parameters.IncludeHistory)
            {
                modelFile.History = await _historyDecorator.GetDecoratedEvents(file);
            }
        }

        /// <summary>
        /// When the page uses a custom metadata selection, only entries whose id is a page field
        /// name not listed in HiddenFields are kept. A null HiddenFields hides nothing. The kept
        /// entries are mapped, then reshaped by the page's fields.
        /// </summary>
        private void includeMetadata(IIndexingPage page, IFile file, FileInformation target)
        {
            var metadata = file.Metadata.AsEnumerable().ToList();

            if (page.Display.List.Content.CustomMetaDataSelection)
            {
                var fields = page.Fields
                    .Where(field => page.Display.List.Content.HiddenFields?.Contains(field.FieldName) != true);

                var metadataFields = fields.ToList();

                // Example: with fields [title, date] and date hidden, stored entries [title,
                // author, date] reduce to [title].
                metadata = metadata.Where(md => metadataFields.Select(mdf => mdf.FieldName).Contains(md.Id)).ToList();
            }

            target.Metadata = Mapper.Map<MetadataItemModel[]>(metadata);

            usePageMetadata(page, target);
        }

        private void usePageMetadata(IIndexingPage page, FileInformation target)
        {
            var fields = page.Fields;
            var inputMetadata = target.Metadata;

            target.Metadata = useFieldsInMetadata(inputMetadata, fields, page).ToArray();
        }

        /// <summary>
        /// The output follows page field order, not stored order. Disabled fields, and entries with
        /// no field, are dropped, and each kept entry takes its field's display name. Custom
        /// metadata columns configured on the detail view are then appended, named by their key. An
        /// entry matched by both a field and a column is added once for each.
        /// </summary>
        private static List<MetadataItemModel> useFieldsInMetadata(IEnumerable<MetadataItemModel> inputMetadata, IEnumerable<Field> fields, IIndexingPage page)
        {
            var result = new List<MetadataItemModel>();
            var inputList = inputMetadata.ToList();

            foreach (var field in fields.Where(f => !f.Disabled))
            {
                var metadataItem = inputList.FirstOrDefault(m => m.Id == field.FieldName);
                if (metadataItem is not null)
                {
                    // For grid fields, each row object keeps only the configured columns, in
                    // column order. Example: columns [qty, price] applied to a row [price, note,
                    // qty] give [qty, price].
                    if (field is IGridField { } grid && metadataItem is CollectionMetadataModel { } collection)
                    {
                        foreach (var item in collection.Values)
                        {
                            if (item is ObjectMetadataModel objectMetadata)
                            {
                                var filtered = new List<MetadataItemModel>();

                                foreach (var col in grid.Columns)
                                {
                                    var column = objectMetadata.Values
                                        .FirstOrDefault(c => c.Id == col.FieldName);

                                    if (column is not null)
                                    {
                                        // A column is named by its display name, falling back to
                                        // the entry's existing name and then to its id.
                                        column.Name = col.DisplayName ?? column.Name ?? column.Id;
                                        filtered.Add(column);
                                    }
                                }

                                objectMetadata.Values = filtered.ToArray();
                            }
                        }
                    }

                    metadataItem.Name = field.DisplayName;
                    result.Add(metadataItem);
                }
            }
            
            var customMetadataColumns = page.Display.List.Detail.Columns?.Where(y=>y is IMetadataColumn).ToList();

            if (customMetadataColumns?.Any() == true)
            {
                foreach (IMetadataColumn customMetadataColumn in customMetadataColumns)
                {
                    var metadataItem = inputList.FirstOrDefault(m => m.Id == customMetadataColumn.Metadata);
                    if (metadataItem is not null)
                    {
                        metadataItem.Name = customMetadataColumn.Metadata;
                        result.Add(metadataItem);
                    }
                }
            }
            
            return result;
        }

        private int getLimit(GetItemsInQueueRequest request)
        {
            // Limits above 100 are capped at 100 and a null limit means 100; values below -1 are
            // raised to -1, and -1 or 0 lets both paths return everything.
            return Math.Max(-1, Math.Min(100, request.Parameters.Limit ?? 100));
        }

        private int getOffset(GetItemsInQueueRequest request)
        {
            // A null offset means 0; negative values are raised to -1, which both paths treat as
            // no offset.
            return Math.Max(-1, request.Parameters.Offset ?? 0);
        }

        /// <summary>
        /// Returns a faulted task instead of throwing, so the exception surfaces where Handle
        /// awaits it. The check asks whether the caller may view this queue's resource.
        /// </summary>
        private Task guard(GetItemsInQueueRequest request)
        {
            if (!_permissions.Authorize(
                _user,
                IndexingResource.ForQueue(request.QueueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                return Task.FromException(new UnauthorizedAccessException());
            }

            return Task.CompletedTask;
        }
    }
}
